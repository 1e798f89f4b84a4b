/*
 * Fetches billing and quick-view data: invoices and matters for a matter id, the field layout of a
 * quick view, and a general quick-view operation that exchanges several typed inputs and outputs
 * in one request. Each method builds a Get request, adds its arguments in a fixed order and passes
 * the reply to HandleResponse. Only then does it read numbered slots from the reply.
 */
using System;
using System.Data;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// The nullable filters are added even when null, so every later argument keeps its
        /// position. If slot 0 yields null, the ?? turns it into an empty array, so this method
        /// never returns null to its callers.
        /// </summary>
        public Invoice[] GetInvoicesByMatter(Guid matterId, bool? hasBalance, bool noPrebills = false, DateTime? minDate = null, DateTime? maxDate = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoicesByMatter" });
            request.Add(matterId);
            request.Add(hasBalance);
            request.Add(noPrebills);
            request.Add(minDate);
            request.Add(maxDate);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<Invoice>(0) ?? new Invoice[0];
        }

        /// <summary>
        /// The nullable isBillable is added as given, and the matters are read from slot 0.
        /// </summary>
        public Matter[] Get_Matters(Guid matterId, bool? isBillable)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_Matters" });
            request.Add(matterId);
            request.Add(isBillable);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<Matter>(0);
        }

        /// <summary>
        /// Object and parent are each sent as an id followed by a type, with the form type between
        /// them.
        /// </summary>
        public FieldInformation[] GetQuickViewFields(Guid objectId, int objectType, QuickFormType formType, Guid parentId, int parentType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetQuickViewFields" });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(formType);
            request.Add(parentId);
            request.Add(parentType);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<FieldInformation>(0);
        }

        /// <summary>
        /// The four ref values are sent after the nine inputs and then overwritten from reply slots
        /// 1 to 4 as an integer, a Guid, a date and a string. Slot 0 is read as a string and
        /// converted to the returned DataSet by XmlToDataSet.
        /// </summary>
        public DataSet QuickViewOperation(int operation, int argint1, int argint2, Guid argguid1, Guid argguid2, DateTime argdate1, DateTime argdate2, string argvarchar1, string argvarchar2, ref int outint, ref Guid outguid, ref DateTime outdatetime, ref string outvarchar)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_QuickViewOperation" });
            request.Add(operation);
            request.Add(argint1);
            request.Add(argint2);
            request.Add(argguid1);
            request.Add(argguid2);
            request.Add(argdate1);
            request.Add(argdate2);
            request.Add(argvarchar1);
            request.Add(argvarchar2);
            request.Add(outint);
            request.Add(outguid);
            request.Add(outdatetime);
            request.Add(outvarchar);

            var response = Request(request);
            HandleResponse(response);

            // The ref values are assigned before the DataSet is built, so they already hold the
            // server's values even if the conversion of slot 0 fails.
            outint = NorleNiaBase.ParseInteger(response[1], 0);
            outguid = NorleNiaBase.ParseGuid(response[2]);
            outdatetime = NorleNiaBase.ParseDate(response[3]);
            outvarchar = NorleNiaBase.ParseString(response[4]);
            return NorleNiaBase.XmlToDataSet(NorleNiaBase.ParseString(response[0]));
        }
    }
}
