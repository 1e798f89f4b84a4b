/*
 * Asks for the collected-expenses invoice total matching a report filter and converts slot 0 with
 * NorleNiaBase.ParseDecimal, passing decimal.Zero as the second argument.
 */
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public decimal GetInvoiceTotalExpensesCollected(RevenueAndCommissionsReportFilter filter)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoiceTotalExpensesCollected" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseDecimal(response[0], decimal.Zero);
        }
    }
}
