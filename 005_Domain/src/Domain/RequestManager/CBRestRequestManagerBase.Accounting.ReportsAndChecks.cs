/*
 * Exposes accounting reports, dashboard tiles, budgets, checks, deposits, vendor-bill and
 * memorized-template data as calls to remote methods named by strings. Each method gets a request
 * from GetRequest and appends its arguments, if any, with Add in a fixed order. It then sends the
 * request with Request and hands the response to HandleResponse before reading anything from it.
 * Results come from the response's first slot, either by an as cast or by GetArray; the two paged
 * list methods also read a total row count from the second slot. Arguments are positional, so the
 * remote side sees the order of the Add calls, not the C# parameter order. Methods that change
 * data pass RequestType.Set.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using MesaUtilities.VendorModels;
namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Accounting

        /// <summary>
        /// Builds the profit-and-loss request from thirteen positional arguments.
        /// filteredCategories is appended last even though it is the fourth parameter, so a call
        /// that sets only filteredCategories still sends twelve values ahead of it. sortDirection
        /// arrives as an int whose default is the cast of ReportSortDirection.ASC, while the ledger
        /// and balance-sheet calls take the enum itself.
        /// </summary>
        public ProfitLossReport GetAccountingPLReport(DateTime? startDate = null, DateTime? endDate = null, string filteredAccountIds = "", string filteredCategories = "", PLComparePeriods pLComparePeriods = PLComparePeriods.None,
            int accountSegValueId = 0, bool isCashBasis = true, string sortBy = "Account Name", int sortDirection = (int)ReportSortDirection.ASC,
            bool isAdvanced = false, int advancedRange = 0, string endAdjust = "year", string dateRangeStr = "This Year")
        {
            var request = GetRequest("Get_AccountingPLReport");

            // A missing date is sent as an empty string, so the remote side gets a blank in the
            // date slot instead of a value; the present case uses ToIsoString.
            if (startDate.HasValue)
                request.Add(startDate.ToIsoString());
            else
                request.Add("");

            if (endDate.HasValue)
                request.Add(endDate.ToIsoString());
            else
                request.Add("");

            // From here the order is fixed by the remote method: the account filter, compare
            // periods, segment and basis come first, then the sort and advanced-range settings.
            request.Add(filteredAccountIds);
            request.Add(pLComparePeriods);
            request.Add(accountSegValueId);
            request.Add(isCashBasis);

            request.Add(sortBy);
            request.Add(sortDirection);
            request.Add(isAdvanced);
            request.Add(advancedRange);
            request.Add(endAdjust);
            request.Add(dateRangeStr);
            request.Add(filteredCategories);

            // The as cast on slot 0 yields null rather than throwing if the result is of another
            // type, so callers of these report methods must handle null.
            var response = Request(request);
            HandleResponse(response);

            return response[0] as ProfitLossReport;
        }

        /// <summary>
        /// Uses the same date-or-blank handling as the profit-and-loss call but sends only three
        /// values: start, end and the account filter string.
        /// </summary>
        public StatementIncomeReport GetAccountingSIReport(DateTime? startDate = null, DateTime? endDate = null, string filteredAccountIds = "")
        {
            var request = GetRequest("Get_AccountingSIReport");

            if (startDate.HasValue)
                request.Add(startDate.ToIsoString());
            else
                request.Add("");

            if (endDate.HasValue)
                request.Add(endDate.ToIsoString());
            else
                request.Add("");

            request.Add(filteredAccountIds);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as StatementIncomeReport;
        }

        /// <summary>
        /// endDate is already a string and is forwarded as given, with no conversion or blank
        /// substitution. showZeroBal, the filter and isCashBasis follow in that order.
        /// </summary>
        public TrialBalanceReport GetAccountingTrialBalanceReport(string endDate, bool showZeroBal = true, string filteredAccountIds = "", bool isCashBasis = true)
        {
            var request = GetRequest("Get_AccountingTrialBalanceReport");
            request.Add(endDate);
            request.Add(showZeroBal);
            request.Add(filteredAccountIds);
            request.Add(isCashBasis);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as TrialBalanceReport;
        }

        /// <summary>
        /// Dates are sent with ToShortDateString, whose text follows the current culture's short
        /// date pattern, rather than the ISO form used by the profit-and-loss and register calls.
        /// sortDirection is sent as the enum value.
        /// </summary>
        public GeneralLedgerReport GetAccountingGeneralLedger(DateTime? startDate, DateTime? endDate, bool showZeroBalance, string filteredAccountIds = "",
            bool isCashBasis = true, string sortBy = "", ReportSortDirection sortDirection = ReportSortDirection.ASC)
        {
            var request = GetRequest("Get_GeneralLedgerReport");

            if (startDate.HasValue)
                request.Add(startDate.Value.ToShortDateString());
            else
                request.Add("");

            if (endDate.HasValue)
                request.Add(endDate.Value.ToShortDateString());
            else
                request.Add("");

            request.Add(showZeroBalance);
            request.Add(filteredAccountIds);
            request.Add(isCashBasis);
            request.Add(sortBy);
            request.Add(sortDirection);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as GeneralLedgerReport;
        }

        /// <summary>
        /// Pages through one account's register, with start and take sent right after accountId. A
        /// null searchTerm is sent as an empty string, while a null isCashBasis is forwarded as
        /// null.
        /// </summary>
        public List<RegisterModel> GetAccountRegister(int accountId, int start, int take, DateTime? startDate = null, DateTime? endDate = null, string searchTerm = null, bool? isCashBasis = null)
        {
            var request = GetRequest("Get_AccountRegister");
            request.Add(accountId);
            request.Add(start);
            request.Add(take);
            if (startDate.HasValue)
                request.Add(startDate.ToIsoString());
            else
                request.Add("");
            if (endDate.HasValue)
                request.Add(endDate.ToIsoString());
            else
                request.Add("");

            if (searchTerm != null)
                request.Add(searchTerm);
            else
                request.Add("");

            request.Add(isCashBasis);

            var response = Request(request);
            HandleResponse(response);

            // A null array in slot 0 becomes an empty list, so callers can enumerate the result
            // without a null check.
            var returnVar = response.GetArray<RegisterModel>(0);
            if (returnVar == null) return new List<RegisterModel>();

            return returnVar.ToList();
        }

        /// <summary>
        /// The whole filter object is one argument. This summary call and the detail call below
        /// take the same filter type and differ only in the method name and the result type.
        /// </summary>
        public APReportSummary GetAPReport(APReportFilter filter)
        {
            var request = GetRequest("Get_GetAPReport");
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as APReportSummary;
        }

        public APReportDetail GetAPReportDetail(APReportFilter filter)
        {
            var request = GetRequest("Get_GetAPReportDetail");
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as APReportDetail;
        }

        /// <summary>
        /// The home-page filter is sent as a single object, and the model is read from slot 0 by an
        /// as cast.
        /// </summary>
        public AccountingHomeModel GetAccountingHomeData(AccountingHomeFilter filter)
        {
            var request = GetRequest("Get_GetAccountingHomeData");
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as AccountingHomeModel;
        }

        /// <summary>
        /// The nullable flags and date are added directly, without the blank-string substitution
        /// used by the report methods, so any null is left for the request layer to encode.
        /// </summary>
        public ClientTileData GetAccountingHomeClientData(bool? overdueOnly, DateTime? todaysDate, bool? includePrebills)
        {
            var request = GetRequest("Get_GetAccountingHomeClientData");
            request.Add(overdueOnly);
            request.Add(todaysDate);
            request.Add(includePrebills);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ClientTileData;
        }

        /// <summary>
        /// Takes no arguments, so the request carries only the method name; the trust tile call
        /// below works the same way.
        /// </summary>
        public VendorTileData GetAccountingHomeVendorData()
        {
            var request = GetRequest("Get_GetAccountingHomeVendorData");

            var response = Request(request);
            HandleResponse(response);

            return response[0] as VendorTileData;
        }

        public TrustTileData GetAccountingHomeTrustData()
        {
            var request = GetRequest("Get_GetAccountingHomeTrustData");

            var response = Request(request);
            HandleResponse(response);

            return response[0] as TrustTileData;
        }

        /// <summary>
        /// maxResults defaults to 5 and is sent after the byClient flag. Unlike GetAccountRegister,
        /// whatever GetArray yields is returned with no conversion of null to empty.
        /// </summary>
        public AccountsReceivableResult[] GetTopAccountsReceivable(bool? byClient, int maxResults = 5)
        {
            var request = GetRequest("Get_GetTopAccountsReceivable");
            request.Add(byClient);
            request.Add(maxResults);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<AccountsReceivableResult>(0);
        }

        /// <summary>
        /// Same pattern as the receivables call, with only maxResults sent.
        /// </summary>
        public AccountsPayableResult[] GetTopAccountsPayable(int maxResults = 5)
        {
            var request = GetRequest("Get_GetTopAccountsPayable");
            request.Add(maxResults);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<AccountsPayableResult>(0);
        }

        /// <summary>
        /// The net income filter is one argument, and the array from slot 0 is returned directly.
        /// </summary>
        public NetIncomeResult[] GetNetIncomeByDate(NetIncomeFilter filter)
        {
            var request = GetRequest("Get_GetNetIncomeByDate");
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<NetIncomeResult>(0);
        }

        /// <summary>
        /// Both bounds are non-nullable DateTime values and are added as they are, not formatted to
        /// strings.
        /// </summary>
        public ExpensesResult[] GetExpensesByAccount(DateTime minDate, DateTime maxDate)
        {
            var request = GetRequest("Get_GetExpensesByAccount");
            request.Add(minDate);
            request.Add(maxDate);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ExpensesResult>(0);
        }

        /// <summary>
        /// Of the four delete, save and default-setting calls here, all build a Set request and
        /// only SaveAccountingFilterReportSettings reads a result.
        /// </summary>
        public void DeleteAccountingFilterSetting(int settingId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteAccountingFilterSetting", RequestType = RequestType.Set });
            request.Add(settingId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// DeleteTemplate takes the template's Guid as its only argument.
        /// </summary>
        public void DeleteTemplate(Guid templateid)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteTemplate", RequestType = RequestType.Set });
            request.Add(templateid);

            var response = Request(request);
            HandleResponse(response);
        }

        public List<int> SaveAccountingFilterReportSettings(AccountingReportFilterSettingsList settings)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_SaveAccountingFilterSettings", RequestType = RequestType.Set });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);

            // Ids from slot 0 are copied into a new list; a null or empty array gives an empty
            // list, never null.
            var results = new List<int>();
            var raw = response.GetArray<int>(0);
            if (raw != null && raw.Any()) results.AddRange(raw);

            return results;
        }

        /// <summary>
        /// settingsId is sent first and reportActionKey second.
        /// </summary>
        public void SetAccountReportFilterSettingDefault(int settingsId, string reportActionKey)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_SaveAccountReportFilterSettingDefault", RequestType = RequestType.Set });
            request.Add(settingsId);
            request.Add(reportActionKey);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// interval, preFill and the optional preFillStart and preFillEnd range follow budgetId.
        /// Null range ends are added as null, not as blanks.
        /// </summary>
        public GLBudget GetAccountingGLBudget(int budgetId, Interval interval, int preFill, DateTime? preFillStart = null, DateTime? preFillEnd = null)
        {
            var request = GetRequest("Get_AccountingGLBudget");
            request.Add(budgetId);
            request.Add(interval);
            request.Add(preFill);
            request.Add(preFillStart);
            request.Add(preFillEnd);

            var response = Request(request);

            HandleResponse(response);

            return response[0] as GLBudget;
        }

        /// <summary>
        /// The Add order differs from the signature: the dates go before interval, then
        /// accountSegment and isCashBasis. It returns the same GLBudget type as
        /// GetAccountingGLBudget.
        /// </summary>
        public GLBudget GetAccountingGLActualVsBudgetReport(int budgetId, Interval interval, DateTime? startDate = null, DateTime? endDate = null, int accountSegment = 0, bool isCashBasis = true)
        {
            var request = GetRequest("Get_AccountingGLActualVsBudgetReport");
            request.Add(budgetId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(interval);
            request.Add(accountSegment);
            request.Add(isCashBasis);

            var response = Request(request);
            HandleResponse(response);


            return response[0] as GLBudget;
        }

        /// <summary>
        /// budgetId defaults to -1 and is sent as given. A null array becomes an empty list.
        /// </summary>
        public List<GLBudgetHeader> GetAccountingGLBudgetHeader(int budgetId = -1)
        {
            var request = GetRequest("Get_AccountingGLBudgetHeader");
            request.Add(budgetId);

            var response = Request(request);
            HandleResponse(response);

            var returnVar = response.GetArray<GLBudgetHeader>(0);
            if (returnVar == null) return new List<GLBudgetHeader>();

            return returnVar.ToList();
        }

        /// <summary>
        /// Header and details are sent as two arguments, with the details converted to an array.
        /// budgetDetails must not be null, because ToArray on a null list throws
        /// NullReferenceException.
        /// </summary>
        public void SaveGLBudget(GLBudgetHeader budgetHeader, List<GLBudgetDetails> budgetDetails)
        {
            var request = GetRequest("Set_SaveGLBudget", RequestType.Set);
            request.Add(budgetHeader);
            request.Add(budgetDetails.ToArray());

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Uses the GetRequest overload that takes a name and a RequestType instead of a
        /// RequestMethod object.
        /// </summary>
        public void DeleteGLBudget(int budgetId)
        {
            var request = GetRequest("Set_DeleteGLBudget", RequestType.Set);
            request.Add(budgetId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// isCashBasis is added before filteredAccountIds, the reverse of the parameter order. A
        /// missing endDate is sent as an empty string, and a present one as a culture-dependent
        /// short date.
        /// </summary>
        public BalanceSheetReport GetAccountingBalanceSheet(DateTime? endDate, string filteredAccountIds = "", bool isCashBasis = true
            , string sortBy = "", ReportSortDirection sortDirection = ReportSortDirection.ASC)
        {
            var request = GetRequest("Get_AccountingBalanceSheet");

            if (endDate.HasValue)
                request.Add(endDate.Value.ToShortDateString());
            else
                request.Add("");

            request.Add(isCashBasis);
            request.Add(filteredAccountIds);
            request.Add(sortBy);
            request.Add(sortDirection);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as BalanceSheetReport;
        }

        /// <summary>
        /// Every filter is forwarded unchanged, including nulls and the objectIds list.
        /// </summary>
        public CheckObjectModel[] GetCheckObjects(bool onlyGetToBePrinted = true,
                string dateFilter = null,
                int? objectType = null,
                int? accountId = null,
                List<Guid> objectIds = null,
                bool includeVoided = false)
        {
            var request = GetRequest("Get_GetCheckObjects");

            request.Add(onlyGetToBePrinted);
            request.Add(dateFilter);
            request.Add(objectType);
            request.Add(accountId);
            request.Add(objectIds);
            request.Add(includeVoided);

            var response = Request(request);
            HandleResponse(response);

            var returnVar = response.GetArray<CheckObjectModel>(0);

            // A null array becomes a zero-length array, so this method's result is never null.
            if (returnVar == null) return new CheckObjectModel[0];
            return returnVar;
        }

        /// <summary>
        /// A missing or wrongly typed slot 0 is replaced by a new default CheckObjectModel. Callers
        /// therefore get an object even when no check came back and cannot test for null to detect
        /// that.
        /// </summary>
        public CheckObjectModel GetCheckObject(Guid checkId, bool includeVoided = false)
        {
            var request = GetRequest("Get_GetCheckObject");
            request.Add(checkId);
            request.Add(includeVoided);

            var response = Request(request);
            HandleResponse(response);

            CheckObjectModel returnVar = response.Get(0) as CheckObjectModel;
            if (returnVar == null) return new CheckObjectModel();

            return returnVar;
        }

        /// <summary>
        /// Reads the check's line items from slot 0 and turns a null array into an empty list.
        /// </summary>
        public List<LineItemModel> GetCheckLineItems(Guid checkId)
        {
            var request = GetRequest("Get_GetCheckLineItems");
            request.Add(checkId);

            var response = Request(request);
            HandleResponse(response);

            var returnVar = response.GetArray<LineItemModel>(0);
            if (returnVar == null) return new List<LineItemModel>();

            return returnVar.ToList();
        }

        /// <summary>
        /// Same shape as GetCheckLineItems, but it calls the base line-item method.
        /// </summary>
        public List<LineItemModel> GetCheckBaseLineItems(Guid checkId)
        {
            var request = GetRequest("Get_GetCheckBaseLineItems");
            request.Add(checkId);

            var response = Request(request);
            HandleResponse(response);

            var returnVar = response.GetArray<LineItemModel>(0);
            if (returnVar == null) return new List<LineItemModel>();

            return returnVar.ToList();
        }

        /// <summary>
        /// accountId and checkNumber are sent in that order, and slot 0 is converted with
        /// ParseBoolean rather than cast.
        /// </summary>
        public bool DoesCheckNumberExist(int accountId, string checkNumber)
        {
            var request = GetRequest("Get_DoesCheckNumberExist");
            request.Add(accountId);
            request.Add(checkNumber);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseBoolean();
        }

        /// <summary>
        /// linkedObjectId may be null and is forwarded as such. A null array gives an empty list.
        /// </summary>
        public List<VendorBillForCheck> GetBillsOnCheck(Guid checkGuid, Guid? linkedObjectId)
        {
            var request = GetRequest("Get_GetBillsOnCheck");
            request.Add(checkGuid);
            request.Add(linkedObjectId);

            var response = Request(request);
            HandleResponse(response);

            var returnVar = response.GetArray<VendorBillForCheck>(0);
            if (returnVar == null) return new List<VendorBillForCheck>();

            return returnVar.ToList();
        }

        public List<Refund> GetRefundsLinkedToCheck(Guid checkGuid, Guid? linkedObjectId)
        {
            var request = GetRequest("Get_GetRefundsLinkedToCheck");
            request.Add(checkGuid);
            request.Add(linkedObjectId);

            var response = Request(request);
            HandleResponse(response);

            var returnVar = response.GetArray<Refund>(0);
            // refundlist only serves as the empty fallback; a non-null array is turned into a new
            // list instead.
            var refundlist = new List<Refund>();

            if (returnVar == null) return refundlist;
            return returnVar.ToList();
        }

        /// <summary>
        /// A Set request; nextCheckNum is a string, so it is sent exactly as the caller formats it.
        /// </summary>
        public void UpdateCheckNumber(Guid checkGuid, string nextCheckNum)
        {
            var request = GetRequest("Set_UpdateCheckNumber", RequestType.Set);
            request.Add(checkGuid);
            request.Add(nextCheckNum);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// multiLine defaults to true. The address text comes from slot 0 through ParseString
        /// rather than a cast.
        /// </summary>
        public string GetWithdrawBankAddress(int withdrawId, bool multiLine = true)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetWithdrawBankAddress", RequestType = RequestType.Get });
            request.Add(withdrawId);
            request.Add(multiLine);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// The date range and payment type arrive as strings and are forwarded unchanged, with
        /// fromAccount as the last argument.
        /// </summary>
        public PaymentsForDeposit GetPaymentsForDeposit(Guid depositId, string startDate, string endDate, string paymentType, int fromAccount)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentsForDeposit" });
            request.Add(depositId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(paymentType);
            request.Add(fromAccount);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentsForDeposit;
        }

        /// <summary>
        /// The date and type filters default to empty strings, so omitted filters are sent as
        /// blanks after the transfer id.
        /// </summary>
        public TransactionsForTrustBankTransfer GetTransactionsForTrustBankTransfer(Guid transferId, string startDate = "", string endDate = "",   string typeToGet = "")
        {
            CBAPIResponse response = null;
            var request = GetRequest("Get_GetTransactionsForTrustBankTransfer");
            request.Add(transferId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(typeToGet);
            response = Request(request);
            HandleResponse(response);
            return response.Get(0) as TransactionsForTrustBankTransfer;
        }
        #endregion Accounting

        #region Memorized

        /// <summary>
        /// Dates go through ToIsoString(true) without a HasValue check, so null handling is left to
        /// that extension, unlike the report methods that put blanks in their place. start and take
        /// page the line items after the vendor, matter and column arguments.
        /// </summary>
        public VendorBillModel GetVendorBillLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, 
            Guid? filterVendor, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetVendorBillLineItems" });
            request.Add(clickedInvoiceId);
            request.Add(startDate.ToIsoString(true));
            request.Add(endDate.ToIsoString(true));
            request.Add(filterVendor);
            request.Add(filterMatter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(start);
            request.Add(take);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillModel;
        }

        /// <summary>
        /// Same nine-argument layout as GetVendorBillLineItems, except that the invoice id is
        /// nullable.
        /// </summary>
        public VendorBillModel GetUnbilledVendorLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor,
            Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetUnbilledVendorLineItems" });
            request.Add(invoiceId);
            request.Add(startDate.ToIsoString(true));
            request.Add(endDate.ToIsoString(true));
            request.Add(filterVendor);
            request.Add(filterMatter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(start);
            request.Add(take);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillModel;
        }

        /// <summary>
        /// The bill id and the two column arrays are followed by groupPayments as the last
        /// argument.
        /// </summary>
        public VendorBillModel GetVendorBillModelDetails(Guid clickedVendorBillId, GridColumn[] additionalFields, GridColumn[] moreFieldIds, bool groupPayments)
        {
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetVendorBillModelDetails" });
            request.Add(clickedVendorBillId);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(groupPayments);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillModel;
        }

        /// <summary>
        /// lookupObjectId and isCredit are sent in that order. GetVendorBillCredit below also
        /// returns VendorBillPayment, so payments and credits share one model.
        /// </summary>
        public VendorBillPayment GetNewVendorBillPayment(Guid lookupObjectId, bool isCredit)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetNewVendorBillPayment" });
            request.Add(lookupObjectId);
            request.Add(isCredit);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillPayment;
        }

        public VendorBillPayment GetVendorBillPayment(Guid? paymentId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetVendorBillPayment" });
            request.Add(paymentId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillPayment;
        }

        public VendorBillPayment GetVendorBillCredit(Guid? creditId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetVendorBillCredit" });
            request.Add(creditId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillPayment;
        }

        /// <summary>
        /// A non-empty array from slot 0 is copied into a new list; null or empty yields an empty
        /// list.
        /// </summary>
        public List<PaymentHistoryByVendorBill> GetPaymentHistoryByVendorBill(Guid vendorBillId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentHistoryByVendorBill" });
            request.Add(vendorBillId);

            var response = Request(request);
            HandleResponse(response);

            var list = new List<PaymentHistoryByVendorBill>();
            var tempList = response.GetArray<PaymentHistoryByVendorBill>(0);
            if (tempList != null && tempList.Length > 0) list.AddRange(tempList);

            return list;
        }

        public PaymentVendorBill GetPaymentVendorBill(Guid billId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentVendorBill" });
            request.Add(billId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentVendorBill;
        }

        /// <summary>
        /// The preload and detail calls for a memorized template both take only the object id and
        /// differ in method name and result type.
        /// </summary>
        public TemplatePreloadDetail GetPreloadTemplate(Guid objectid)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_MemorizedTemplatePreloadDetails" });
            request.Add(objectid);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as TemplatePreloadDetail;
        }

        public TemplateDetail GetTemplateDetails(Guid objectid)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_MemorizedTemplateDetails" });
            request.Add(objectid);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as TemplateDetail;
        }

        public bool UpdateTemplateDetails(Guid objectid, string objectname, int recurrencenum, int recurrencetype, int remindernum, int reminderunit, bool reminderactive, Guid[] reminderlist)
        {
            // A null reminder list is replaced with an empty array because ToList on null throws
            // ArgumentNullException. The reminders are then sent as a List<Guid>.
            if (reminderlist == null) reminderlist = new Guid[0];

            var request = GetRequest(new RequestMethod() { MethodName = "Set_MemorizedTemplateDetails", RequestType = RequestType.Set });
            request.Add(objectid);
            request.Add(objectname);
            request.Add(recurrencenum);
            request.Add(recurrencetype);
            request.Add(remindernum);
            request.Add(reminderunit);
            request.Add(reminderactive);
            request.Add(reminderlist.ToList());

            var response = Request(request);
            HandleResponse(response);
            // The update's outcome is slot 0 converted with ParseBoolean.
            return response.Get(0).ParseBoolean();
        }

        /// <summary>
        /// totalRows is set to 0 before the request. It is then overwritten from slot 1, which
        /// holds the total row count separately from the page of rows in slot 0.
        /// </summary>
        public List<MemorizedModel> GetMemorizedVBForMemorizedCenter(DataTableRequestModel requestModel, out int totalRows)
        {
            totalRows = 0;
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetMemorizedVBForMemorizedCenter" });
            request.Add(requestModel);

            var response = Request(request);
            HandleResponse(response);

            var list = new List<MemorizedModel>();
            var tempList = response.GetArray<MemorizedModel>(0);
            // The total is independent of the page: for example, a page of 10 rows can come back
            // with a total of 250 for the table's pager.
            totalRows = response.Get(1).ParseInteger(0);
            if (tempList != null && tempList.Length > 0) list.AddRange(tempList);

            return list;
        }

        /// <summary>
        /// Same paging pattern as the memorized center call, with the AP center filter sent before
        /// the table request model and the total row count read from slot 1.
        /// </summary>
        public List<VendorViewModel> GetVendorsForAPCenter(APCenterFilter filter, DataTableRequestModel requestModel, out int totalRows)
        {
            totalRows = 0;
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetVendorsForAPCenter" });
            request.Add(filter);
            request.Add(requestModel);

            var response = Request(request);
            HandleResponse(response);

            var list = new List<VendorViewModel>();
            var tempList = response.GetArray<VendorViewModel>(0);
            totalRows = response.Get(1).ParseInteger(0);
            if (tempList != null && tempList.Length > 0) list.AddRange(tempList);

            return list;
        }

        #endregion
    }
}
