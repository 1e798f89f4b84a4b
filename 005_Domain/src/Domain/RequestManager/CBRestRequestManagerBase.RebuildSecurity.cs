/*
 * Manages security profiles and per-user security on the server. It reads a profile's level,
 * settings, permissions, users and object types, and saves a profile's grid. It also creates,
 * applies and deletes profiles, and changes a user's password. Each method builds a Get or Set
 * request, adds arguments in a fixed order and sends it. It passes the reply to HandleResponse
 * and, where a value is returned, then reads slot 0. Profiles are addressed by an int profileid
 * and users by a Guid.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Returns slot 0 parsed as a boolean through NorleNiaBase.ParseBoolean, with false as its
        /// second argument, rather than a numeric level.
        /// </summary>
        public bool GetSecurityLevel(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSecurityLevel" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// The whole list is sent in one request, followed by the profile id.
        /// </summary>
        public void SaveSecurityGrid(List<ObjectSecurity> security, int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveSecurityGrid" });
            request.Add(security);
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The user id goes first and the profile id second, and the rows come back as an
        /// ObjectSecurity array from slot 0.
        /// </summary>
        public ObjectSecurity[] LoadSecurity(Guid userid, int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_LoadSecurity" });
            request.Add(userid);
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ObjectSecurity>(0);
        }

        /// <summary>
        /// Takes no arguments. The object types come back in the same ObjectSecurity shape that
        /// LoadSecurity returns.
        /// </summary>
        public ObjectSecurity[] LoadObjectTypes()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_LoadObjectTypes" });

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ObjectSecurity>(0);
        }

        public ProfileList[] ViewSecurityProfileList(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_ViewSecurityProfileList" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ProfileList>(0);
        }

        public SecurityProfileUser[] ProfileUsers(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_ProfileUsers" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SecurityProfileUser>(0);
        }

        /// <summary>
        /// Sends the id, name, level flag and description in that order. Returns slot 0 parsed as
        /// an integer, with 0 passed as ParseInteger's second argument.
        /// </summary>
        public int SetSecurityProfile(int profileid, string Name, bool level, string description)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetSecurityProfile" });
            request.Add(profileid);
            request.Add(Name);
            request.Add(level);
            request.Add(description);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Sends the user ids, profile id, name and records count in one Set request, and nothing
        /// is read back after HandleResponse.
        /// </summary>
        public void ApplySecurityProfile(List<Guid> userids, int profileid, string name, int records)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ApplySecurityProfile" });
            request.Add(userids);
            request.Add(profileid);
            request.Add(name);
            request.Add(records);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Takes only the profile id and returns nothing.
        /// </summary>
        public void UpdateBillingEntriesSecurity(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateBillingEntriesSecurity" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Uses the same server method name, Get_GetSecurityProfileList, as the parameterless
        /// overload below. Only this overload adds a profile id, and it reads slot 0 as a single
        /// ProfileList instead of an array.
        /// </summary>
        public ProfileList GetSecurityProfileList(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSecurityProfileList" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ProfileList;
        }

        public DefaultSecurityByObject[] GetDefaultSecurityForUser(Guid userid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetDefaultSecurityForUser" });
            request.Add(userid);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<DefaultSecurityByObject>(0);
        }

        /// <summary>
        /// Same method name as the int overload but sent with no arguments, and it returns
        /// SecurityProfile records from slot 0.
        /// </summary>
        public SecurityProfile[] GetSecurityProfileList()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSecurityProfileList" });

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SecurityProfile>(0);
        }

        /// <summary>
        /// Sends only the profile id, and nothing is read from the reply.
        /// </summary>
        public void DeleteSecurityProfile(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSecurityProfile" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// GetCBUserSecuritySettings and GetProfileSecuritySettings return the same
        /// CBUserSecuritySettings type. One is keyed by a user Guid and the other by a profile id.
        /// </summary>
        public CBUserSecuritySettings GetCBUserSecuritySettings(Guid userid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetCBUserSecuritySettings" });
            request.Add(userid);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBUserSecuritySettings;
        }

        public CBUserSecuritySettings GetProfileSecuritySettings(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetProfileSecuritySettings" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBUserSecuritySettings;
        }

        /// <summary>
        /// The permissions for a profile come back as a UserPermission array from slot 0.
        /// </summary>
        public UserPermission[] GetProfilePermissions(int profileid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetProfilePermissions" });
            request.Add(profileid);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<UserPermission>(0);
        }

        /// <summary>
        /// IsNullOrEmpty treats a null password like an empty one, so either is sent as
        /// String.Empty. The old value is added before the new one in a single Set request.
        /// </summary>
        public void ChangePassword(string OldPassword, string NewPassword)
        {
            // Like Login: passwords go out as Base64(SHA1(UTF8(password))), never in plain text ("" for an empty password).
            string encryptedOldPassword = String.IsNullOrEmpty(OldPassword) ? String.Empty : NorleNiaBase.EncryptSHA1(OldPassword);
            string encryptedNewPassword = String.IsNullOrEmpty(NewPassword) ? String.Empty : NorleNiaBase.EncryptSHA1(NewPassword);

            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ChangePassword" });
            request.Add(encryptedOldPassword);
            request.Add(encryptedNewPassword);

            var response = Request(request);
            HandleResponse(response);
        }
    }
}
