/*
 * Builds a Guid-to-decimal map from an array of NameGuidType entries. Each entry's Name text is
 * parsed as the amount for its GuidId. A null array yields an empty dictionary.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public Dictionary<Guid, decimal> GetTrustTransactionBalances(Guid resultsId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTrustTransactionBalances" });
            request.Add(resultsId);

            var response = Request(request);
            HandleResponse(response);

            var result = new Dictionary<Guid, decimal>();
            var balances = response.GetArray<NameGuidType>(0) ?? new NameGuidType[0];
            foreach (var balance in balances)
            {
                if (balance != null)
                {
                    // Null entries are skipped. The indexer overwrites a repeated GuidId, so the
                    // last entry wins: entries (A,"10") then (A,"12.5") leave A mapped to 12.5.
                    result[balance.GuidId] = NorleNiaBase.ParseDecimal(balance.Name, decimal.Zero);
                }
            }

            return result;
        }
    }
}
