/*
 * Reads and updates the server-side status of a long-running process keyed by processId. It covers
 * progress and message updates, error reporting, cancel requests and checks, and clearing the
 * status. Every call goes through the same GetRequest, Request, HandleResponse sequence, and the
 * getters read slot 0 of the reply.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// details is forwarded as given. GetProcessStatusRepeat calls a separate server method and
        /// sends only the id.
        /// </summary>
        public ProcessStatus GetProcessStatus(Guid processId, bool details)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetProcessStatus" });
            request.Add(processId);
            request.Add(details);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ProcessStatus;
        }

        public ProcessStatus GetProcessStatusRepeat(Guid processId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetProcessStatusRepeat" });
            request.Add(processId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ProcessStatus;
        }

        /// <summary>
        /// No range check is done on currentPercent here; it is sent as given, between the id and
        /// the message.
        /// </summary>
        public void SetProcessStatus(Guid processId, int currentPercent, string message)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetProcessStatus" });
            request.Add(processId);
            request.Add(currentPercent);
            request.Add(message);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// CancelProcess and ProcessHasBeenCancelled pair up around the same processId: one sends
        /// Set_CancelProcess, the other reads a boolean back from slot 0.
        /// </summary>
        public void CancelProcess(Guid processId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CancelProcess" });
            request.Add(processId);

            var response = Request(request);
            HandleResponse(response);
        }

        public bool ProcessHasBeenCancelled(Guid processId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_ProcessHasBeenCancelled" });
            request.Add(processId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public void ClearProcessStatus(Guid processId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ClearProcessStatus" });
            request.Add(processId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Uses the same argument order as SetProcessStatus (id, percent, text) but targets
        /// Set_SetProcessException.
        /// </summary>
        public void SetProcessException(Guid processId, int percentComplete, string errorMessage)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetProcessException" });
            request.Add(processId);
            request.Add(percentComplete);
            request.Add(errorMessage);

            var response = Request(request);
            HandleResponse(response);
        }
    }
}
