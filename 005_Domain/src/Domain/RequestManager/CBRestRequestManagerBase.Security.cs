/*
 * Checks and changes security for single objects and custom profiles. It verifies an owner, reads
 * and saves an object's SecuritySettings, creates or saves custom profiles from ProfileList
 * arrays, and saves or reads a profile's group list. Every call follows the GetRequest, Add,
 * Request, HandleResponse sequence and reads results only from slot 0.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Returns slot 0 parsed as a boolean, with false passed as ParseBoolean's second argument.
        /// </summary>
        public bool VerifyObjectOwnership(Guid objectId, Guid ownerId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_VerifyObjectOwnership" });
            request.Add(objectId);
            request.Add(ownerId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// The as cast gives null if slot 0 is not a SecuritySettings. SetSecurity sends the same
        /// type back.
        /// </summary>
        public SecuritySettings GetSecurityForObject(Guid objectId, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSecurityForObject" });
            request.Add(objectId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as SecuritySettings;
        }

        public void SetSecurity(SecuritySettings settings)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetSecurity" });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// CreateCustomSecurityProfile sends a name after the list, while SaveCustomSecurityProfile
        /// sends only the list.
        /// </summary>
        public void CreateCustomSecurityProfile(ProfileList[] list, string Name)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CreateCustomSecurityProfile" });
            request.Add(list);
            request.Add(Name);

            var response = Request(request);
            HandleResponse(response);
        }

        public void SaveCustomSecurityProfile(ProfileList[] list)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveCustomSecurityProfile" });
            request.Add(list);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The profile id goes first and the group ids second, the opposite of the data-then-id
        /// order used by the Kanban setters.
        /// </summary>
        public void SaveGroupList(int profileid, List<Guid> groups)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveGroupList" });
            request.Add(profileid);
            request.Add(groups);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The GroupInfo records are read from slot 0.
        /// </summary>
        public GroupInfo[] GetGroupList(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetGroupList" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<GroupInfo>(0);
        }
    }
}
