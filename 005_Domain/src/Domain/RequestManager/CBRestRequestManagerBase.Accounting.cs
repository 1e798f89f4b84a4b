/*
 * Asks about an entry's vendor bill status and reads three booleans, each parsed with false as the
 * second argument. Slot 0 is onVendorBill, slot 1 hasPayments and slot 2 billHasMultipleEntries.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public void CheckVendorBillExpenseEntryStatus(Guid entryId, out bool onVendorBill, out bool hasPayments, out bool billHasMultipleEntries)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_CheckVendorBillExpenseEntryStatus" });
            request.Add(entryId);

            var response = Request(request);
            HandleResponse(response);

            onVendorBill = NorleNiaBase.ParseBoolean(response[0], false);
            hasPayments = NorleNiaBase.ParseBoolean(response[1], false);
            billHasMultipleEntries = NorleNiaBase.ParseBoolean(response[2], false);
        }
    }
}
