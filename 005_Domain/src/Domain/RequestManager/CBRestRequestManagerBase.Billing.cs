/*
 * Exposes billing and trust-account queries as typed methods over one request pipeline. Each
 * method builds a request that names a single server method, adds its arguments in order, sends it
 * with Request, and passes the response to HandleResponse before reading slot 0. Scalar results go
 * through NorleNiaBase parse helpers. Object results are cast with as, so a slot that holds some
 * other type comes back as null rather than throwing.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Both dates are added even when they are null, so every call sends four arguments in the
        /// same order. Removing or reordering an Add shifts what the server method receives in each
        /// position.
        /// </summary>
        public MatterDashboard GetBillingEntrySummary(Guid BillableId, bool showPosted, DateTime? billingStartDate = null, DateTime? billingEndDate = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetBillingEntrySummary" });
            request.Add(BillableId);
            request.Add(showPosted);
            request.Add(billingStartDate);
            request.Add(billingEndDate);

            // HandleResponse runs before the return slot is read, and every method in this class
            // keeps that order.
            var response = Request(request);
            HandleResponse(response);

            return response[0] as MatterDashboard;
        }

        public decimal Get_RetainerAccountBalance(Guid matterId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_RetainerAccountBalance" });
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);

            // The slot is parsed rather than cast, with decimal.Zero passed as the second argument
            // to ParseDecimal. The two trust balance methods below follow the same pattern.
            return NorleNiaBase.ParseDecimal(response[0], decimal.Zero);
        }

        public decimal Get_TrustAccountBalance(Guid matterId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TrustAccountBalance" });
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseDecimal(response[0], decimal.Zero);
        }

        /// <summary>
        /// Unlike the two matter-based balance calls, this one is keyed by an integer trust account
        /// id.
        /// </summary>
        public decimal Get_TrustAccountBalanceByTrustAccount(int trustAccountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TrustAccountBalanceByTrustAccount" });
            request.Add(trustAccountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseDecimal(response[0], decimal.Zero);
        }

        public FilterResult FilterTrustTransactions(TrustTransactionFilter filter)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_FilterTrustTransactions" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as FilterResult;
        }

        public bool Get_TransactionIsAppliedDownstream(int trustAccountId, Guid paymentId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TransactionIsAppliedDownstream" });
            request.Add(trustAccountId);
            request.Add(paymentId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// The transfer id is sent first and the proposed amount second; the boolean answer is
        /// parsed from slot 0 with false as the second argument.
        /// </summary>
        public bool ImpendingNegativeBalanceForTrustAccount(Guid transferId, decimal amountToChangeTo)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_ImpendingNegativeBalanceForTrustAccount" });
            request.Add(transferId);
            request.Add(amountToChangeTo);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public Guid GetPaymentIdByTrustTransactionId(Guid transactionId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetPaymentIdByTrustTransactionId" });
            request.Add(transactionId);

            var response = Request(request);
            HandleResponse(response);

            // ParseGuid gets no second argument here, unlike the decimal and boolean parses in
            // this class.
            return NorleNiaBase.ParseGuid(response[0]);
        }

        public NameGuidType GetClientFromMatterId(Guid matterId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetClientFromMatterId" });
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as NameGuidType;
        }
    }
}
