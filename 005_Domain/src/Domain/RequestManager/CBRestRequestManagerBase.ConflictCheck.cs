/*
 * Asks the server, through the shared request pipeline, whether an object type can be conflict
 * checked, and parses the boolean in slot 0.
 */
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public bool CanConflictCheck(int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_CanConflictCheck" });
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }
    }
}
