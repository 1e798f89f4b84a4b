/*
 * Client calls around billable events and the time/expense entries tied to them: paging events for
 * a dashboard, getting a TimeExpense from an event or an activity, linking an entry back, and
 * marking events excluded or included. Each call builds a named request, adds its arguments in
 * order, sends it and passes the response to HandleResponse. The two list-returning calls wrap
 * slot 0 in a new list with an empty-array fallback, so neither returns null.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using InvoiceModels = MesaUtilities.InvoiceModels;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public List<BillableEventModel> GetBillableEventsForDashboard(BillableEventsDashboardFilter filter, DataTableRequestModel requestModel, out int totalRows)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetBillableEventsForDashboard" });
            request.Add(filter);
            request.Add(requestModel);

            var response = Request(request);
            HandleResponse(response);

            // totalRows comes from slot 1, separately from the rows read from slot 0.
            totalRows = NorleNiaBase.ParseInteger(response[1], 0);
            return new List<BillableEventModel>(response.GetArray<BillableEventModel>(0) ?? new BillableEventModel[0]);
        }

        /// <summary>
        /// save and utcOffset, which defaults to 0, are sent after the object id. Slot 0 is cast
        /// with as, giving null when it is not a TimeExpense.
        /// </summary>
        public InvoiceModels.TimeExpense GetTimeExpenseFromBillableEvent(Guid objectId, bool save, int utcOffset = 0)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTimeExpenseFromBillableEvent" });
            request.Add(objectId);
            request.Add(save);
            request.Add(utcOffset);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as InvoiceModels.TimeExpense;
        }

        /// <summary>
        /// Like GetTimeExpenseFromBillableEvent, with the user id inserted between the object id
        /// and the save flag.
        /// </summary>
        public InvoiceModels.TimeExpense GetTimeExpenseFromActivity(Guid objectId, Guid userId, bool save, int utcOffset = 0)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTimeExpenseFromActivity" });
            request.Add(objectId);
            request.Add(userId);
            request.Add(save);
            request.Add(utcOffset);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as InvoiceModels.TimeExpense;
        }

        /// <summary>
        /// Four Guids go in the order objectId, entryGuid, userId, matterId. Because all four are
        /// Guids, swapping two compiles but sends them in the wrong positions.
        /// </summary>
        public void LinkTimeExpenseToBillableEvent(Guid objectId, Guid entryGuid, Guid userId, Guid matterId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_LinkTimeExpenseToBillableEvent" });
            request.Add(objectId);
            request.Add(entryGuid);
            request.Add(userId);
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Same as LinkTimeExpenseToBillableEvent without the matter id.
        /// </summary>
        public void LinkTimeExpenseToActivity(Guid objectId, Guid entryGuid, Guid userId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_LinkTimeExpenseToActivity" });
            request.Add(objectId);
            request.Add(entryGuid);
            request.Add(userId);

            var response = Request(request);
            HandleResponse(response);
        }

        public List<APCenterAtAGlanceModel> GetBillableEventsAtAGlance(BillableEventsDashboardFilter filter)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetBillableEventsAtAGlance" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return new List<APCenterAtAGlanceModel>(response.GetArray<APCenterAtAGlanceModel>(0) ?? new APCenterAtAGlanceModel[0]);
        }

        /// <summary>
        /// Sends objectId, objectType and userId in that order; nothing is read back.
        /// </summary>
        public void ExcludeBillableEvent(Guid objectId, int objectType, Guid userId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ExcludeBillableEvent" });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(userId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Batch form of ExcludeBillableEvent: the whole list goes as one argument in a single
        /// request, held in apiRequest because the parameter is named request.
        /// </summary>
        public void ExcludeBillableEvents(List<BillableEventsRequest> request)
        {
            var apiRequest = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ExcludeBillableEvents" });
            apiRequest.Add(request);

            var response = Request(apiRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// Mirror of ExcludeBillableEvent, with the same three arguments in the same order.
        /// </summary>
        public void IncludeBillableEvent(Guid objectId, int objectType, Guid userId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_IncludeBillableEvent" });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(userId);

            var response = Request(request);
            HandleResponse(response);
        }
    }
}
