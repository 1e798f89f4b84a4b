/*
 * Carries email lookups, address-to-record linking, and message creation through the shared
 * request pipeline. Arguments are added in a fixed order and results are read by slot position.
 * Array results are handled in two ways: the List-returning methods replace a null array with an
 * empty one, while the array-returning methods pass GetArray's result straight through.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public Email GetEmailInformation(Guid emailId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetEmailInformation" });
            request.Add(emailId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as Email;
        }

        public List<EmailAddress> GetEmailAddresses(List<Guid> linkedItems, bool primaryOnly)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetEmailAddresses" });
            request.Add(linkedItems);
            request.Add(primaryOnly);

            var response = Request(request);
            HandleResponse(response);

            // A null array from slot 0 becomes an empty list, so callers can enumerate the result
            // without a null check.
            return new List<EmailAddress>(response.GetArray<EmailAddress>(0) ?? new EmailAddress[0]);
        }

        /// <summary>
        /// The response carries three slots: 0 is the returned string, 1 is the link array, and 2
        /// is the duplicate flag. Both out parameters are assigned only after HandleResponse has
        /// run.
        /// </summary>
        public string EmailAddressGetLinkedItems(Guid emailId, List<string> emailList, out List<EmailAddress> linkInformation, out bool hasDuplicateResults)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_EmailAddressGetLinkedItems" });
            request.Add(emailId);
            request.Add(emailList);

            var response = Request(request);
            HandleResponse(response);

            // As in GetEmailAddresses, a missing array becomes an empty list.
            linkInformation = new List<EmailAddress>(response.GetArray<EmailAddress>(1) ?? new EmailAddress[0]);
            hasDuplicateResults = NorleNiaBase.ParseBoolean(response[2], false);

            return NorleNiaBase.ParseString(response[0]);
        }

        /// <summary>
        /// Both optional arguments are always sent. A null emailIds goes across as null, and the
        /// array from slot 0 is returned without a null fallback.
        /// </summary>
        public LinkedObject[] EmailAddress_GetAllLinkedItems(List<string> emailAddresses, List<int> linkedTypes, bool includeInactive = false, List<Guid> emailIds = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_EmailAddress_GetAllLinkedItems" });
            request.Add(emailAddresses);
            request.Add(linkedTypes);
            request.Add(includeInactive);
            request.Add(emailIds);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<LinkedObject>(0);
        }

        /// <summary>
        /// This method takes the same arguments as EmailAddress_GetAllLinkedItems but as arrays
        /// instead of lists, and it calls a different server method.
        /// </summary>
        public Attachable[] GetAttachables(string[] emailAddresses, int[] linkedTypes, bool includeInactive = false, List<Guid> emailIds = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAttachables" });
            request.Add(emailAddresses);
            request.Add(linkedTypes);
            request.Add(includeInactive);
            request.Add(emailIds);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<Attachable>(0);
        }

        public OutlookCreateResult CreateOutlookMail(OutlookEmail emailObject)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CreateOutlookMail" });
            request.Add(emailObject);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as OutlookCreateResult;
        }

        /// <summary>
        /// The email id is a string here, unlike the Guid ids used elsewhere in this file.
        /// </summary>
        public string LinkToEmail(string emailId, List<string> emailList)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_LinkToEmail" });
            request.Add(emailId);
            request.Add(emailList);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        public bool EmailAddressExists(List<string> emailList)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_EmailAddressExists" });
            request.Add(emailList);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// The new message's Guid is parsed from slot 0.
        /// </summary>
        public Guid AddEmailMessage(Email EmailInformation, int CrcId, DateTime CreateDate)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddEmailMessage" });
            request.Add(EmailInformation);
            request.Add(CrcId);
            request.Add(CreateDate);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }
    }
}
