/*
 * Looks up basic objects by phone number and lists roles of a given type. Each call sends its
 * arguments in order and reads slot 0 of the response as an array.
 */
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// phoneNumber is sent before objectType.
        /// </summary>
        public BasicObject[] GetObjectsByPhoneNumber(string phoneNumber, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetObjectsByPhoneNumber" });
            request.Add(phoneNumber);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<BasicObject>(0);
        }

        /// <summary>
        /// includeInactive is sent after the role type.
        /// </summary>
        public Role[] GetRoles(RoleType type, bool includeInactive)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetRoles" });
            request.Add(type);
            request.Add(includeInactive);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<Role>(0);
        }
    }
}
