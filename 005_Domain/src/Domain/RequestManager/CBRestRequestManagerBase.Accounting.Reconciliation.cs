/*
 * Bank reconciliation calls. They read settings and history, list and filter unreconciled
 * transactions, save and delete reconciliations, and ask whether a transaction is reconciled or an
 * account inactive. Each goes through GetRequest, the Add calls, Request and HandleResponse in
 * that order. Lists are copied from slot 0 with a null array becoming empty, objects are cast with
 * as, and scalars are parsed with the NorleNiaBase helpers.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public List<Reconciliation> GetReconciliationSettings()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetReconciliationSettings" });

            var response = Request(request);
            HandleResponse(response);

            return new List<Reconciliation>(response.GetArray<Reconciliation>(0) ?? new Reconciliation[0]);
        }

        /// <summary>
        /// Five values are sent in this order: account id, filters, resultId, startIndex and
        /// pageSize. No bounds on startIndex or pageSize are checked here. The transactions are
        /// copied from slot 0 and the list is empty when that array is null.
        /// </summary>
        public List<AccountingTransaction> GetUnreconciledTransactions(int accountId, ReconcileTransactionFilters filters, Guid resultId, int startIndex, int pageSize)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetUnreconciledTransactions" });
            request.Add(accountId);
            request.Add(filters);
            request.Add(resultId);
            request.Add(startIndex);
            request.Add(pageSize);

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountingTransaction>(response.GetArray<AccountingTransaction>(0) ?? new AccountingTransaction[0]);
        }

        /// <summary>
        /// Sends the same account id and filters as GetUnreconciledTransactions but no paging
        /// values. Returns the FilterResult in slot 0, or null when that slot holds another type.
        /// </summary>
        public FilterResult GetFilteredUnreconciledResults(int accountId, ReconcileTransactionFilters filters)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetFilteredUnreconciledResults" });
            request.Add(accountId);
            request.Add(filters);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as FilterResult;
        }

        /// <summary>
        /// minDate and maxDate are sent as strings, in whatever format the caller built them.
        /// </summary>
        public List<Reconciliation> GetReconciliationHistory(int accountId, string minDate, string maxDate)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetReconciliationHistory" });
            request.Add(accountId);
            request.Add(minDate);
            request.Add(maxDate);

            var response = Request(request);
            HandleResponse(response);

            return new List<Reconciliation>(response.GetArray<Reconciliation>(0) ?? new Reconciliation[0]);
        }

        /// <summary>
        /// The reconciliation and resultsId go out on a Set request. Only the Guid parsed from slot
        /// 0 is returned; no reconciliation object comes back.
        /// </summary>
        public Guid SaveReconciliationNoWait(Reconciliation reconciliationToSave, Guid resultsId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveReconciliationNoWait" });
            request.Add(reconciliationToSave);
            request.Add(resultsId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        public void DeleteReconciliation(int reconciliationId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteReconciliation" });
            request.Add(reconciliationId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the ReconciliationReport in slot 0, or null when that slot holds another type.
        /// </summary>
        public ReconciliationReport GetReconciliationReport(int reconciliationId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetReconciliationReport" });
            request.Add(reconciliationId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ReconciliationReport;
        }

        /// <summary>
        /// statementDate is a string. The balance is parsed from slot 0 with decimal.Zero as the
        /// second argument.
        /// </summary>
        public decimal GetClientLedgerBalance(int accountId, string statementDate)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetClientLedgerBalance" });
            request.Add(accountId);
            request.Add(statementDate);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseDecimal(response[0], decimal.Zero);
        }

        /// <summary>
        /// The transaction is named by a Guid object id, unlike the int account ids used elsewhere.
        /// Slot 0 is parsed as a bool with false as the second argument.
        /// </summary>
        public bool IsTransactionReconciled(Guid transactionObjectId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_IsTransactionReconciled" });
            request.Add(transactionObjectId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public bool IsAccountInactive(int accountId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_IsAccountInactive" });
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }
    }
}
