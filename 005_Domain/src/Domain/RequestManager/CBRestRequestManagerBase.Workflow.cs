/*
 * Client calls for workflows: listing tasks, listing the actions available on an object, starting,
 * killing and advancing a workflow, reading its history, and fetching action form fields and
 * definitions. Each call builds a named request, adds its arguments in order, sends it and passes
 * the response to HandleResponse. Calls that change a workflow return a WF_SubissionResult cast
 * from slot 0, or nothing. Reads return an array or a cast object from slot 0.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using Models;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public WorkflowMyTask[] GetWorkflowTasks()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetWorkflowTasks" });

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<WorkflowMyTask>(0);
        }

        /// <summary>
        /// objectId is sent before objectType; slot 0 is read as an array of action view models.
        /// </summary>
        public WorkflowActionViewModel[] GetWorkflowActions(Guid objectId, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetWorkflowActions" });
            request.Add(objectId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<WorkflowActionViewModel>(0);
        }

        /// <summary>
        /// Slot 0 is cast with as, so a response holding anything other than a WF_SubissionResult
        /// gives null instead of an exception.
        /// </summary>
        public WF_SubissionResult Set_Workflow_Kill(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_Workflow_Kill" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as WF_SubissionResult;
        }

        public WorkflowStatusLogItem[] Get_WorkflowHistory(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_WorkflowHistory" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<WorkflowStatusLogItem>(0);
        }

        /// <summary>
        /// Sends ObjectId and then WorkflowId; nothing is read from the response beyond
        /// HandleResponse.
        /// </summary>
        public void Workflow_Start(Guid ObjectId, int WorkflowId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_Workflow_Start" });
            request.Add(ObjectId);
            request.Add(WorkflowId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends the field list first, then the action id and the status node id; no object id is
        /// passed separately.
        /// </summary>
        public WF_SubissionResult Workflow_TakeAction(List<FieldInformation> fields, int actionId, int statusNodeId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_Workflow_TakeAction" });
            request.Add(fields);
            request.Add(actionId);
            request.Add(statusNodeId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as WF_SubissionResult;
        }

        /// <summary>
        /// actionId is sent before objectId, the reverse of GetWorkflowActions, which sends the
        /// object id first.
        /// </summary>
        public FieldInformation[] Get_Workflow_ActionFormFields(int actionId, Guid objectId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_Workflow_ActionFormFields" });
            request.Add(actionId);
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<FieldInformation>(0);
        }

        /// <summary>
        /// Slot 0 is cast with as, giving null when it is not a WorkflowDefinition.
        /// </summary>
        public WorkflowDefinition GetWorkflowDetails(int workflowId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetWorkflowDetails" });
            request.Add(workflowId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as WorkflowDefinition;
        }
    }
}
