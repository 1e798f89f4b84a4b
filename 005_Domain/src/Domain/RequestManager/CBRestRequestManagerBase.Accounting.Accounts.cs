/*
 * Client calls for accounting accounts, account types, balances and periods. Each method builds a
 * request for one named server method with GetRequest and adds its arguments in the order of its
 * own signature. It then sends the request with Request and gives the response to HandleResponse
 * before any slot of it is read. List results come from slot 0 through GetArray and are copied
 * into a new List, single objects are cast from slot 0 with as, and scalars pass through the
 * NorleNiaBase parsers. The methods keep no state of their own here; GetRequest, Request and
 * HandleResponse are all that links them.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Six values follow the method name, and the Add calls mirror the signature's order, so a
        /// new parameter needs its Add placed to match. filterChildren defaults to true and the
        /// status filter to Active. Every value is sent whether or not the caller set it, so
        /// omitted arguments go out as their defaults.
        /// </summary>
        public List<AccountModel> GetAccountingAccounts(AccountCategories accountCategory, bool filterChildren = true, bool orderByType = false, bool getOnlineOnly = false, bool isChartOfAccounts = false, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingAccounts" });
            request.Add(accountCategory);
            request.Add(filterChildren);
            request.Add(orderByType);
            request.Add(getOnlineOnly);
            request.Add(isChartOfAccounts);
            request.Add(accountStatusFilter);

            // HandleResponse runs on the response before slot 0 is touched, and every method in
            // these files keeps that order.
            var response = Request(request);
            HandleResponse(response);

            // GetArray on slot 0 may return null; the ?? swaps in an empty array so the caller
            // always gets a list and never null. Example: a null slot 0 yields a List with Count
            // 0.
            return new List<AccountModel>(response.GetArray<AccountModel>(0) ?? new AccountModel[0]);
        }

        /// <summary>
        /// Calls its own server method with five values; neither filterChildren nor getOnlineOnly
        /// is sent. The reply is read the same way as the full variant, into AccountModelLite
        /// items.
        /// </summary>
        public List<AccountModelLite> GetAccountingAccountsLite(AccountCategories accountCategory, bool orderByType = false, bool getSegmentValues = false, bool limitExpenseAccounts = false, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingAccountsLite" });
            request.Add(accountCategory);
            request.Add(orderByType);
            request.Add(getSegmentValues);
            request.Add(limitExpenseAccounts);
            request.Add(accountStatusFilter);

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountModelLite>(response.GetArray<AccountModelLite>(0) ?? new AccountModelLite[0]);
        }

        /// <summary>
        /// The as cast gives null instead of throwing when slot 0 holds anything other than a
        /// CheckInformation, so callers must handle a null result.
        /// </summary>
        public CheckInformation GetCheckInformation(int accountid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetCheckInformation" });
            request.Add(accountid);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CheckInformation;
        }

        /// <summary>
        /// This overload and the one taking accountIds use the same server method name but add
        /// different arguments: a category and a status filter here, a single id array there. Only
        /// the shape of the argument list tells the two requests apart.
        /// </summary>
        public List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(AccountCategories accountCategory, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountsAsCBKeyValuePairs" });
            request.Add(accountCategory);
            request.Add(accountStatusFilter);

            var response = Request(request);
            HandleResponse(response);

            return new List<CBKeyValuePair>(response.GetArray<CBKeyValuePair>(0) ?? new CBKeyValuePair[0]);
        }

        /// <summary>
        /// The id array is added as one value and is sent as given; a null or empty array is not
        /// checked here.
        /// </summary>
        public List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(int[] accountIds)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountsAsCBKeyValuePairs" });
            request.Add(accountIds);

            var response = Request(request);
            HandleResponse(response);

            return new List<CBKeyValuePair>(response.GetArray<CBKeyValuePair>(0) ?? new CBKeyValuePair[0]);
        }

        /// <summary>
        /// The type id and the status filter are sent in that order; like the other account
        /// queries, the filter is Active unless the caller passes another.
        /// </summary>
        public List<AccountModelLite> GetAccountingAccountsByType(int accountTypeId, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingAccountsByType" });
            request.Add(accountTypeId);
            request.Add(accountStatusFilter);

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountModelLite>(response.GetArray<AccountModelLite>(0) ?? new AccountModelLite[0]);
        }

        /// <summary>
        /// The account id goes first and the status filter second; the result is copied from slot 0
        /// like the other lite lists.
        /// </summary>
        public List<AccountModelLite> GetPossibleParentAccountsForAccount(int accountId, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetPossibleParentAccountsForAccount" });
            request.Add(accountId);
            request.Add(accountStatusFilter);

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountModelLite>(response.GetArray<AccountModelLite>(0) ?? new AccountModelLite[0]);
        }

        /// <summary>
        /// No Add calls: the request carries only the method name, and every type in slot 0's array
        /// is returned.
        /// </summary>
        public List<AccountTypeModel> GetAccountingAccountTypes()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingAccountTypes" });

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountTypeModel>(response.GetArray<AccountTypeModel>(0) ?? new AccountTypeModel[0]);
        }

        public List<AccountSubtypeModel> GetAccountingAccountSubtypes(int accountTypeId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingAccountSubtypes" });
            request.Add(accountTypeId);

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountSubtypeModel>(response.GetArray<AccountSubtypeModel>(0) ?? new AccountSubtypeModel[0]);
        }

        /// <summary>
        /// Slot 0 holds an untyped value, and ParseString turns it into the name returned;
        /// GetAccountDescription reads its text the same way.
        /// </summary>
        public string GetAccountName(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountName" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        public string GetAccountDescription(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountDescription" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        public int GetAccountDayOnFirstPull(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountDayOnFirstPull" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            // ParseInteger gets 0 as its second argument, as every integer reader in these files
            // does.
            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Two slots are read: slot 0 becomes startDate and slot 1 becomes endDate, so the response
        /// must carry them in that order. Both out values are set only after HandleResponse has
        /// returned.
        /// </summary>
        public void GetCurrentAccountingPeriod(out DateTime startDate, out DateTime endDate)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetCurrentAccountingPeriod" });

            var response = Request(request);
            HandleResponse(response);

            startDate = NorleNiaBase.ParseDate(response[0]);
            endDate = NorleNiaBase.ParseDate(response[1]);
        }

        /// <summary>
        /// The bounds go out as strings in whatever format the caller built. Three slots come back:
        /// period start in 0, period end in 1 and the period count in 2. Example: a reply of
        /// [start, end, 3] sets numberOfPeriods to 3.
        /// </summary>
        public void GetCurrentAccountingPeriodByDates(string startDate, string endDate, out DateTime periodStartDate, out DateTime periodEndDate, out int numberOfPeriods)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetCurrentAccountingPeriodByDates" });
            request.Add(startDate);
            request.Add(endDate);

            var response = Request(request);
            HandleResponse(response);

            periodStartDate = NorleNiaBase.ParseDate(response[0]);
            periodEndDate = NorleNiaBase.ParseDate(response[1]);
            numberOfPeriods = NorleNiaBase.ParseInteger(response[2], 0);
        }

        /// <summary>
        /// The account id is added before the proposed parent id, and swapping the two Add calls
        /// would swap their roles in the request. Slot 0 is parsed as a bool with false as the
        /// second argument.
        /// </summary>
        public bool GetAccountHasCircularParentage(int accountId, int parentAccountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountHasCircularParentage" });
            request.Add(accountId);
            request.Add(parentAccountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public string ValidateInactiveAccount(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_ValidateInactiveAccount" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        /// <summary>
        /// This check and the two after it differ only in the server method name. Each sends one
        /// account id and parses slot 0 with ParseBoolean, passing false.
        /// </summary>
        public bool GetAccountHasChildren(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountHasChildren" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public bool GetAccountHasActiveChildren(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountHasActiveChildren" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public bool GetAccountHasInactiveParents(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountHasInactiveParents" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Unlike the list readers in this file, this one returns GetArray's result directly,
        /// without copying it and without the empty-array fallback. Callers therefore get an array
        /// that can be null.
        /// </summary>
        public CBKeyValuePair[] GetAccountBalances(int[] accountIds)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountBalances" });
            request.Add(accountIds);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Sends no arguments and reads one bool from slot 0, with false as the second argument.
        /// </summary>
        public bool GetAccountingEnabled()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingEnabled" });

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public int GetAccountPlaidAccount(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountPlaidAccount" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        public int GetNumberOfAccountsConnectedToPlaid()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetNumberOfAccountsConnectedToPlaid" });

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Returns the AccountTypeModel in slot 0, or null if that slot holds another type.
        /// </summary>
        public AccountTypeModel GetAccountType(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountType" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as AccountTypeModel;
        }

        /// <summary>
        /// The balance is read with ParseDecimal, with decimal.Zero as the second argument, so it
        /// stays a decimal from end to end.
        /// </summary>
        public decimal GetAccountBalance(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountBalance" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseDecimal(response[0], decimal.Zero);
        }

        /// <summary>
        /// The next check number is read with ParseString, so it reaches the caller as text and not
        /// as a number.
        /// </summary>
        public string GetNextCheckNumberForAccount(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetNextCheckNumberForAccount" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        /// <summary>
        /// isCashBasis is a nullable bool sent as given, so null, true and false are three distinct
        /// requests. getSegmentValues defaults to false.
        /// </summary>
        public AccountModel GetAccountFullDetails(int accountId, bool getSegmentValues = false, bool? isCashBasis = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountFullDetails" });
            request.Add(accountId);
            request.Add(getSegmentValues);
            request.Add(isCashBasis);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as AccountModel;
        }

        /// <summary>
        /// The whole account is sent on a Set request. The value returned is the AccountModel found
        /// in slot 0 of the response, not the argument, and it is null when slot 0 holds another
        /// type.
        /// </summary>
        public AccountModel UpdateAccountingAccount(AccountModel account)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateAccountingAccount" });
            request.Add(account);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as AccountModel;
        }

        /// <summary>
        /// Nothing is read back from the response; HandleResponse is the only step after the call
        /// is sent.
        /// </summary>
        public void DeleteAccountingAccount(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteAccountingAccount" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);
        }
    }
}
