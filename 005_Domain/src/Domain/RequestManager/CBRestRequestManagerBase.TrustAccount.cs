/*
 * Saves and deletes trust accounts, sets the default trust account used for automatic payment on a
 * matter, and reads trust account transactions and summaries. Each call sends its arguments in
 * order, passes the response to HandleResponse and reads numbered slots.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Returns slot 0 converted to an integer and overwrites the ref argument with the
        /// TrustAccount from slot 1. If slot 1 is not a TrustAccount, the caller's variable becomes
        /// null.
        /// </summary>
        public int SaveTrustAccountDetails(ref TrustAccount trustAccount)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveTrustAccountDetails" });
            request.Add(trustAccount);

            var response = Request(request);
            HandleResponse(response);

            var result = NorleNiaBase.ParseInteger(response[0], 0);
            trustAccount = response[1] as TrustAccount;

            return result;
        }

        /// <summary>
        /// Returns slot 0 converted with NorleNiaBase.ParseBoolean, with false passed as the second
        /// argument.
        /// </summary>
        public bool DeleteTrustAccount(int trustAccountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteTrustAccount" });
            request.Add(trustAccountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Arguments go trustId, matterId, isRetainer; nothing is read from the response.
        /// </summary>
        public void SaveDefaultTrustAccountForAutoPayment(int trustId, Guid matterId, bool isRetainer)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveDefaultTrustAccountForAutoPayment" });
            request.Add(trustId);
            request.Add(matterId);
            request.Add(isRetainer);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// linkedType is sent before linkedId; slot 0 is read as an AccountTransaction array.
        /// </summary>
        public AccountTransaction[] Get_TrustAccountTransactions(int linkedType, Guid linkedId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TrustAccountTransactions" });
            request.Add(linkedType);
            request.Add(linkedId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<AccountTransaction>(0);
        }

        /// <summary>
        /// SearchId is the only argument. Slot 0 is cast with as, giving null when it is not an
        /// AccountSummaryInfo.
        /// </summary>
        public AccountSummaryInfo Get_TrustAccountSummary(Guid SearchId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TrustAccountSummary" });
            request.Add(SearchId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as AccountSummaryInfo;
        }
    }
}
