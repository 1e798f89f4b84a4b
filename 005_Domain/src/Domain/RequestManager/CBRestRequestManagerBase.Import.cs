/*
 * Starts an import from a settings id and a file id, using the only Run request type in these
 * files, and returns the Guid parsed from slot 0.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public Guid RunImport(Guid settingsId, Guid importFileId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Run, MethodName = "Run_RunImport" });
            request.Add(settingsId);
            request.Add(importFileId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }
    }
}
