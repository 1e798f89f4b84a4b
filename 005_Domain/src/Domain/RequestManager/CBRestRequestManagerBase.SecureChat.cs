/*
 * Wraps server-side operations as one method each: secure chat threads and members, Plivo SMS and
 * call records, phone-number settings, charts and report columns, Exago data objects, bank account
 * security rights, duplicate-number checks, resource locks, web form tokens, and assorted report,
 * accounting and calendar lookups. Every method follows the same sequence: build a request with
 * GetRequest from a method name, often with a RequestType, append arguments with Add in a fixed
 * order, send it with Request, and pass the reply to HandleResponse before reading anything from
 * it. Results come back by position. Slot 0 holds the main value, read with an indexer, Get, a
 * cast or GetArray<T>. A few methods also read slots 1 and 2 into ref or out parameters. The
 * methods here read and write no fields directly, so each call stands on its own, apart from pairs
 * such as LockResources and ReleaseLocks that share a transaction id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RestSharp;
using MesaUtilities;
using Models;
using Newtonsoft.Json;

namespace Domain
{
    /// <summary>
    /// The global class with all regular methods. This class does not hold any specific object data (contact/bankaccount/matter etc)
    /// </summary>
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Send/Receive Plivo SMS

        ///<summary>
        /// This method enables sending sms through plivo messages api with data source
        /// @param src:string - The caller's number
        /// @param dst:string - The callee's number
        /// @param text:string - SMS's text
        /// @param clientSite:string - The url of the client's site
        /// @return void
        ///</summary>
        public void CBDSPlivoSendMessage(string src, string dst, string text, string clientSite)
        {
            // The request is marked Set and its four values are appended in the order src, dst,
            // text, clientSite; the order of these Add calls is the order the values travel in, so
            // swapping two of them swaps their positions in the request.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SendPlivoMessage" });
            request.Add(src);
            request.Add(dst);
            request.Add(text);
            request.Add(clientSite);

            // HandleResponse is called on the reply before the method returns; nothing is read
            // from the response afterwards, so the caller gets no result value.
            var response = Request(request);
            HandleResponse(response);
        }

        ///<summary>
        /// This method enables receiving sms through plivo messga api with data source
        /// @param src:string - The caller's number
        /// @param dst:string - The callee's number
        /// @param text:string - SMS's text
        /// @param totalAmount:string - The price of the call
        /// @param messageUid:sting - The sms id of the received sms
        /// @return void
        ///</summary>
        public void CBDSPlivoReceiveMessage(string src, string dst, string text, string totalAmount, string messageUid)
        {
            // Five values are sent in this order, with totalAmount kept as text: the price string
            // is passed through as the caller gave it and is not parsed on this side.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ReceivePlivoMessage" });
            request.Add(src);
            request.Add(dst);
            request.Add(text);
            request.Add(totalAmount);
            request.Add(messageUid);

            var response = Request(request);
            HandleResponse(response);
        }

        ///<summary>
        /// This method sends the sent sms information to the ds room so we can bill the client accordingly using the message bank, with data source
        /// @param messageUUID:string - Sms's id
        /// @param totalAmount:string - Price
        /// @param to:string - The receiver
        /// @param from:string - The sender
        /// @param date:string - Date of the sms
        /// @return void
        ///</summary>
        public void CBDSPlivoSendStatusUpdate(string messageUUID, string totalAmount, string to, string from, string date)
        {
            // Same shape as CBDSPlivoReceiveMessage but for outbound messages: message id first,
            // then price, receiver, sender and date, all as strings. UpdateSMSInSecureChatMessages
            // sends similar data with a Guid id and a double price instead.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_PlivoSendStatusUpdate" });
            request.Add(messageUUID);
            request.Add(totalAmount);
            request.Add(to);
            request.Add(from);
            request.Add(date);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion

        /// <summary>
        /// The two Guids are sent chat first, then currentObject, and slot 0 of the reply is cast
        /// to SecureChatUsersandLinkedContacts.
        /// </summary>
        public SecureChatUsersandLinkedContacts GetUsersAndLinkedContacts(Guid chatGuid, Guid currentObject)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatUsersAndLinkedContacts" });
            request.Add(chatGuid);
            request.Add(currentObject);

            var response = Request(request);
            HandleResponse(response);

            return (SecureChatUsersandLinkedContacts) response[0];
        }

        /// <summary>
        /// GetArray&lt;T&gt;(0) reads slot 0 as an array of SecureChatPhoneNumberSelect. The array
        /// is returned as it comes, with no null-to-empty step like the one in
        /// O365_GetResponsesByActivityId.
        /// </summary>
        public SecureChatPhoneNumberSelect[] GetPhoneNumbersByObject(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_PhoneNumbersByObject" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SecureChatPhoneNumberSelect>(0);
        }


        /// <summary>
        /// Four values come from the caller. A fifth, the current UTC time, is built here, so the
        /// request carries the moment of the call rather than a caller-supplied time. memberType is
        /// sent as a plain int.
        /// </summary>
        public void AddMemberToSecureChat(Guid chatGuid, Guid memberId, int memberType, string phoneNumber)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Crm_AddObjectsToSecureChat" });
            request.Add(chatGuid);
            request.Add(memberId);
            request.Add(memberType);
            request.Add(phoneNumber);
            // DateTime.ToString() with no format argument uses the current culture's default
            // pattern, so the text of this timestamp depends on the culture the process runs
            // under.
            request.Add(System.DateTime.UtcNow.ToString());

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// objectId is sent before objectType, and slot 0 is cast to SecureChatLinkedObjects.
        /// </summary>
        public SecureChatLinkedObjects GetSecureChatLinkedItems(Guid objectId, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSecureChatLinkedItems" });
            request.Add(objectId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return (SecureChatLinkedObjects) response[0];
        }



        ///<summary>
        /// This method sends delete request. Once the method is called 
        /// the SecureChat information to the DS and user will not be able
        ///to get secure chat data.
        /// @param chatGuid:Guid
        ///</summary>
        public bool DeleteSecureChatThread(Guid chatGuid)
        {
            // The result is slot 0 of the reply run through ParseBoolean. UnlinkSecureChatThread,
            // AssignNumberToNewMember and SecureChatUpdatePhoneNumber read their bool result the
            // same way.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSecureChat" });
            request.Add(chatGuid);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseBoolean();
        }

        ///<summary>
        /// This method sends a request to the DS to unlink the secure chat
        /// from its phone number.
        /// @param chatGuid:Guid
        ///</summary>
        public bool UnlinkSecureChatThread(Guid chatGuid)
        {
            // Only the chat id is sent, so the phone link to remove is identified by the chat
            // alone.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UnlinkSecureChatFromPhone" });
            request.Add(chatGuid);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseBoolean();
        }

        ///<summary>
        /// This method sends get request for Secure Chat Member information which holds information  
        ///about the secure chat
        /// @param chatGuid:Guid 
        ///</summary>
        public SecureChatMemberInformation[] GetSecureChatMemberList(Guid chatGuid)
        {
            // The request carries just the chat id, and slot 0 is returned as an array of member
            // records.
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatMemberList" });
            request.Add(chatGuid);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<SecureChatMemberInformation>(0);
        }


        ///<summary>
        /// This method sends set request which calls an DS code to assign number to the new member.
        /// @param chatGuid:Guid 
        /// @param memberId:Guid 
        ///</summary>
        public bool AssignNumberToNewMember(Guid chatGuid, Guid memberId)
        {
            // The chat id goes first and the member id second; slot 0 parsed as a boolean is
            // returned.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AssignNumberToNewMember" });
            request.Add(chatGuid);
            request.Add(memberId);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseBoolean();
        }

        ///<summary>
        ///This method sends set request to DS to remove the secure chat member
        ///@param chatGuid:Guid 
        ///@param memberId:Guid 
        ///</summary>
        public void SecureChatRemoveMember(Guid chatGuid, Guid memberId)
        {
            // Unlike its neighbouring Set methods, this one returns nothing, so any failure
            // reaches the caller only through what HandleResponse does with the reply.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SecureChatRemoveMember" });
            request.Add(chatGuid);
            request.Add(memberId);
            var response = Request(request);
            HandleResponse(response);
        }

        ///<summary>
        ///This method sends update request for the phone number
        /// @param chatGuid:Guid 
        /// @param memberId:Guid 
        /// @param phoneNumber:string 
        ///</summary>
        public bool SecureChatUpdatePhoneNumber(Guid chatGuid, Guid memberId, string phoneNumber)
        {
            // Chat id, member id and the new number are sent in that order, and slot 0 is returned
            // as a boolean.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SecureChatUpdatePhoneNumber" });
            request.Add(chatGuid);
            request.Add(memberId);
            request.Add(phoneNumber);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseBoolean();
        }

        /// <summary>
        /// The report is keyed by an integer id, not a Guid, and slot 0 is returned as a boolean.
        /// </summary>
        public bool GetReportRunOnOpen(int reportId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetReportRunOnOpen" });
            request.Add(reportId);
            
            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseBoolean();
        }

        /// <summary>
        /// ids.ToList() is the LINQ extension, so a null array throws ArgumentNullException before
        /// Request is reached, and an empty array is sent as an empty list. The whole set is
        /// checked in one round trip, and a single boolean comes back for all of it.
        /// </summary>
        public bool CheckEntriesForEditPermission(Guid[] ids)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_CheckEntriesForEditPermission" });
            request.Add(ids.ToList());
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// Same pattern as CheckEntriesForEditPermission: the ids travel as one list, and one
        /// boolean is returned for the whole set rather than one per invoice.
        /// </summary>
        public bool CheckInvoicesHasPayment(Guid[] ids)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_CheckInvoicesHasPayment" });
            request.Add(ids.ToList());
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// One chat id is sent, and slot 0 is cast to SecureChatDefinition.
        /// </summary>
        public SecureChatDefinition GetSecureChatDefinitionFromId(Guid chatId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatDefinitionFromId" });
            request.Add(chatId);

            var response = Request(request);
            HandleResponse(response);

            return (SecureChatDefinition) response[0];
        }


        /// <summary>
        /// No Add calls are made, so the request carries only its method name. Slot 0 is read as an
        /// array of SecurePhoneNumberSettings, the same type SaveSecureChatAssignedTimekeepers
        /// sends back.
        /// </summary>
        public SecurePhoneNumberSettings[] GetPhoneNumbersForSettings()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetPhoneNumbersForSettings" });
            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SecurePhoneNumberSettings>(0);
        }

        /// <summary>
        /// Slot 0 is returned through ParseGuid.
        /// </summary>
        public Guid GetSecureChatMatter(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatMatter" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseGuid();
        }

        /// <summary>
        /// fromDate is sent as text in whatever format the caller built it; no date parsing happens
        /// here before the request. Slot 0 is returned as a boolean.
        /// </summary>
        public bool UpdateAccountingSettingsCheckDate(string fromDate)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_UpdateAccountingSettingsCheckDate" });
            request.Add(fromDate);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// The reminder ids travel as one list. A null array throws from ToList after the request
        /// object is built but before it is sent.
        /// </summary>
        public void MarkDuplicateRemindersRead(Guid[] reminderIds)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MarkDuplicateRemindersRead" });
            request.Add(reminderIds.ToList());
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The user id is the only argument, and slot 0 is returned through ParseInteger.
        /// </summary>
        public int GetUpcomingPrebills(Guid currentUserId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetUpcomingPrebills" });
            request.Add(currentUserId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseInteger();
        }

        /// <summary>
        /// This method reads two slots: slot 1 goes into the ref flag success, and slot 0, a
        /// string, is returned. The value success held on entry is never read, only overwritten.
        /// For example, a reply whose slot 0 holds text T and slot 1 holds true sets success to
        /// true and returns T.
        /// </summary>
        public string AddSecureChatNumber(string phoneNumber, string url, ref bool success)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddSecureChatNumber" });
            request.Add(phoneNumber);
            request.Add(url);

            var response = Request(request);
            HandleResponse(response);
            success = response[1].ParseBoolean();
            return response[0].ParseString();
        }

        /// <summary>
        /// Mirrors AddSecureChatNumber: the same two arguments in the same order, and the same
        /// two-slot reply, with success overwritten from slot 1 and the slot 0 string returned.
        /// </summary>
        public string DeleteSecureChatNumber(string phoneNumber, string url, ref bool success)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSecureChatNumber" });
            request.Add(phoneNumber);
            request.Add(url);

            var response = Request(request);
            HandleResponse(response);

            success = response[1].ParseBoolean();

            return response[0].ParseString();
        }

        /// <summary>
        /// Uses the GetRequest overload that takes the method name and request type directly. The
        /// whole settings array is added as a single argument rather than element by element.
        /// </summary>
        public void SaveSecureChatAssignedTimekeepers(SecurePhoneNumberSettings[] settings)
        {
            var request = GetRequest("Set_SaveSecureChatAssignedTimekeepers", RequestType.Set);
            request.Add(settings);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Chat id, message text and url are sent in that order; nothing is read from the reply.
        /// </summary>
        public void SendAutoMessage(Guid chatGuid, string message, string url)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SendAutoMessage" });
            request.Add(chatGuid);
            request.Add(message);
            request.Add(url);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Uses the GetRequest overload that takes only a method name. objectId and objectType
        /// follow in that order, and slot 0 is the boolean answer.
        /// </summary>
        public bool CheckObjectForEditPermission(Guid objectId, int objectType)
        {
            var request = GetRequest("Get_CheckObjectForEditPermission");
            request.Add(objectId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// The single string argument is the lookup key, and slot 0 is cast to SecureCallUserInfo.
        /// </summary>
        public SecureCallUserInfo FindSecureCallUserInfo(string plivoNumber)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_FindSecureCallUserInfo" });
            request.Add(plivoNumber);

            var response = Request(request);
            HandleResponse(response);

            return (SecureCallUserInfo) response[0];
        }

        /// <summary>
        /// Source, destination and call id are sent in that order, and slot 0 of the reply is
        /// returned as a string.
        /// </summary>
        public string CBDSPlivoReceiveCall(string src, string dst, string callUid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ReceivePlivoCall" });
            request.Add(src);
            request.Add(dst);
            request.Add(callUid);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// Ten strings are sent in this fixed order. matterId and contactId go as text here,
        /// whereas CreateCallLogEntry takes matter and contact ids as Guids.
        /// </summary>
        public void CBDSSavePlivoCallMetaData(string to, string from, string startTime, string utcStartTime, string duration, string callUid,
            string callPrice, string plivoNumber, string matterId, string contactId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CBDSSavePlivoCallMetaData" });
            request.Add(to);
            request.Add(from);
            request.Add(startTime);
            request.Add(utcStartTime);
            request.Add(duration);
            request.Add(callUid);
            request.Add(callPrice);
            request.Add(plivoNumber);
            request.Add(matterId);
            request.Add(contactId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// No arguments are added; slot 0 of the reply is returned through ParseString.
        /// </summary>
        public string GetPlivoAssignedNumber()
        {
            var request = GetRequest("Crm_GetPlivoAssignedNumberForLoggedInUser");
            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// The five strings match the first five arguments of CBDSSavePlivoCallMetaData, in the
        /// same order: to, from, startTime, utcStartTime, duration.
        /// </summary>
        public void CreateCallBillableEvent(string to, string from, string startTime, string utcStartTime, string duration)
        {
            var request = GetRequest( new RequestMethod{ RequestType = RequestType.Set, MethodName = "Set_CreateCallBillableEvent"});
            request.Add(to);
            request.Add(from);
            request.Add(startTime);
            request.Add(utcStartTime);
            request.Add(duration);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Typed counterpart of CBDSPlivoSendStatusUpdate: the message id is a Guid and the price a
        /// double, while to, from and date stay strings.
        /// </summary>
        public void UpdateSMSInSecureChatMessages(Guid messageUid, double price, string to, string from, string date)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateSecureChatMessage" });
            request.Add(messageUid);
            request.Add(price);
            request.Add(to);
            request.Add(from);
            request.Add(date);

            var response = Request(request);
            HandleResponse(response);
        }
        
        /// <summary>
        /// Eight arguments are sent in a fixed order: the call id as a Guid, the price as a double,
        /// duration as an int, the date as a string, and matter and contact ids as Guids at the
        /// end.
        /// </summary>
        public void CreateCallLogEntry(Guid callUid, double price, string to, string from, string date, int duration, Guid matterId, Guid contactId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CreateCallLogEntry" });
            request.Add(callUid);
            request.Add(price);
            request.Add(to);
            request.Add(from);
            request.Add(date);
            request.Add(duration);
            request.Add(matterId);
            request.Add(contactId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The number and client site are sent, and slot 0 is returned as a string.
        /// CBDSDeletePhoneNumber takes the same two arguments in the same order and reads its reply
        /// the same way.
        /// </summary>
        public string CBDSAddPhoneNumber(string phoneNumber, string clientSite)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CBDSAddPhoneNumber" });
            request.Add(phoneNumber);
            request.Add(clientSite);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        public string CBDSDeletePhoneNumber(string phoneNumber, string clientSite)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CBDSDeletePhoneNumber" });
            request.Add(phoneNumber);
            request.Add(clientSite);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// This method and GetOutboundId each send only a phone number and return slot 0 as a
        /// string, but they name different server methods.
        /// </summary>
        public string CBDSGetOutboundCallerId(string phoneNumber)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_CBDSGetOutboundCallerId" });
            request.Add(phoneNumber);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        public string GetOutboundId(string phoneNumber)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetOutboundId" });
            request.Add(phoneNumber);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// The invoice ids travel as one list. A null array throws from ToList before Request is
        /// called, and nothing is returned.
        /// </summary>
        public void QueuePrebillApprovalUsers(Guid[] invoiceIds)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_QueuePrebillApprovalUsers" });
            request.Add(invoiceIds.ToList());
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// One activity id is sent, and slot 0 is returned as a boolean.
        /// </summary>
        public bool CheckIfActivityInOutlook(Guid activityId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_CheckIfActivityInOutlook" });
            request.Add(activityId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        public List<EventAttendeeResponse> O365_GetResponsesByActivityId(Guid activityId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetResponsesByActivityId" });
            request.Add(activityId);
            var response = Request(request);
            HandleResponse(response);

            // A null array in slot 0 becomes a new empty list, so callers always get a list
            // object. For example, if no responses exist, Count is 0 rather than a null reference.
            var arr = response.GetArray<EventAttendeeResponse>(0);
            return arr != null ? arr.ToList() : new List<EventAttendeeResponse>();
        }

        /// <summary>
        /// objectId is sent before objectType, and slot 0 is cast to Office365Info.
        /// </summary>
        public Office365Info GetOffice365Info(Guid objectId, int objectType)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetOffice365Info" });
            request.Add(objectId);
            request.Add(objectType);
            var response = Request(request);
            HandleResponse(response);
            return (Office365Info) response[0];
        }

        public AttachmentCollection AttachEmbeddedImages(int templateId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AttachEmbeddedImages" });
            request.Add(templateId);
            var response = Request(request);
            HandleResponse(response);
            var arr = response.GetArray<EmailAttachment>(0);
            // A new AttachmentCollection is always returned. It stays empty when slot 0 is null;
            // otherwise each EmailAttachment is added in the order of the reply's array.
            var attachments = new AttachmentCollection();
            if (arr != null)
            {
                foreach (var att in arr)
                {
                    attachments.Add(att);
                }
            }

            return attachments;
        }

        public bool SaveChartFromWizard(ChartWizardEditModel chartData, out string errMessage, out Guid chartId)
        {
            // Both out parameters get empty defaults before the request, then are overwritten from
            // the reply once HandleResponse has run.
            errMessage = string.Empty;
            chartId = Guid.Empty;

            var request = GetRequest("Set_SaveChartFromWizard", RequestType.Set);
            request.Add(chartData);

            var response = Request(request);
            HandleResponse(response);

            // Three slots are read. Slot 1 becomes errMessage, slot 2 becomes chartId, and slot 0
            // is the returned flag. For example, a reply of [true, empty text, a new chart Guid]
            // returns true with that Guid in chartId.
            errMessage = response.Get(1).ParseString();
            chartId = response.Get(2).ParseGuid();

            return response.Get(0).ParseBoolean();
        }

        /// <summary>
        /// The chart id is sent, and slot 0 is cast to ChartWizardEditModel, the type
        /// SaveChartFromWizard sends.
        /// </summary>
        public ChartWizardEditModel GetChartForWizard(Guid chartId)
        {
            var request = GetRequest("Get_GetChartForWizard");
            request.Add(chartId);
            var response = Request(request);
            HandleResponse(response);

            return (ChartWizardEditModel) response.Get(0);
        }

        /// <summary>
        /// The model goes first and resultSetId second. resultSetId defaults to null when omitted
        /// and is added either way. Slot 0 is cast to CBChartModel.
        /// </summary>
        public CBChartModel GetChartDataForWizard(CBChartModel model, Guid? resultSetId = null)
        {
            var request = GetRequest("Get_GetChartDataForWizard");
            request.Add(model);
            request.Add(resultSetId);
            var response = Request(request);
            HandleResponse(response);

            return (CBChartModel) response.Get(0);
        }

        /// <summary>
        /// The column array is added as one argument, and slot 0 is returned as a boolean.
        /// </summary>
        public bool SaveReportDefaultColumns(ObjectTypeDefaultColumnsModel[] model)
        {
            var request = GetRequest("Set_SaveReportDefaultColumns", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseBoolean();
        }

        /// <summary>
        /// objectType defaults to 0 when the caller omits it and is always added to the request.
        /// Slot 0 comes back as an array of ObjectTypeDefaultColumnsModel.
        /// </summary>
        public ObjectTypeDefaultColumnsModel[] GetReportDefaultColumns(int objectType = 0)
        {
            var request = GetRequest("Get_GetReportDefaultColumns");
            request.Add(objectType);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<ObjectTypeDefaultColumnsModel>(0);
        }

        /// <summary>
        /// No arguments are sent, and slot 0 is returned through ParseInteger.
        /// </summary>
        public int GetUncategorizedReportTabId()
        {
            var request = GetRequest("Get_GetUncategorizedReportTabId");
            var response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseInteger();
        }

        /// <summary>
        /// Keyed by the same integer report id as GetChartIdByReportId, and slot 0 is returned as a
        /// boolean.
        /// </summary>
        public bool GetReportHasChart(int reportId)
        {
            var request = GetRequest("Get_GetReportHasChart");
            request.Add(reportId);
            var response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseBoolean();
        }

        /// <summary>
        /// Slot 0 is returned through ParseGuid.
        /// </summary>
        public Guid GetChartIdByReportId(int reportId)
        {
            var request = GetRequest("Get_GetChartIdByReportId");
            request.Add(reportId);
            var response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseGuid();
        }

        /// <summary>
        /// The user id is the only argument, and slot 0 is returned through ParseGuid.
        /// </summary>
        public Guid GetContactIdFromUserId(Guid userId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetContactIdFromUserId"
            });
            request.Add(userId);
            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseGuid();
        }

        /// <summary>
        /// Bill id is sent first and tax item id second; nothing is read from the reply.
        /// </summary>
        public void UpdateTaxItemRateLog(Guid billId, Guid taxItemId)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_UpdateTaxItemRateLog"
            });
            request.Add(billId);
            request.Add(taxItemId);
            var response = Request(request);
            HandleResponse(response);
        }

        public string CheckLineItemsForValidDebitAccounts(List<MesaUtilities.InvoiceModels.LineItemModel> lineItemsToCheck)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Get,
                MethodName = "Get_CheckLineItemsForValidDebitAccounts"
            });
            // List<T>.ToArray is an instance method, so a null list throws NullReferenceException
            // here, after the request object is built but before it is sent.
            request.Add(lineItemsToCheck.ToArray());
            var response = Request(request);
            HandleResponse(response);
            // The reply's slot 0 is returned as a string, not a flag.
            return response[0].ParseString();
        }

        /// <summary>
        /// Bill number, vendor id and vendor bill id are sent in that order, and slot 0 is returned
        /// as a boolean.
        /// </summary>
        public bool CheckDuplicateVendorBillNumber(string billNumber, Guid vendorId, Guid vendorBillId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_CheckDuplicateVendorBillNumber",
                RequestType = RequestType.Get
            });
            request.Add(billNumber);
            request.Add(vendorId);
            request.Add(vendorBillId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// global is sent as a bool between clientId and objectId, so the four arguments must stay
        /// in this order. Slot 0 is the boolean result.
        /// </summary>
        public bool CheckDuplicateMatterNumber(string matterNumber, Guid clientId, bool global, Guid objectId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_CheckDuplicateMatterNumber",
                RequestType = RequestType.Get
            });
            request.Add(matterNumber);
            request.Add(clientId);
            request.Add(global);
            request.Add(objectId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        public bool CheckDuplicateClientNumber(string clientNum, Guid objectId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_CheckDuplicateClientNumber",
                RequestType = RequestType.Get
            });
            // Only the client number and object id are sent, in that order.
            request.Add(clientNum);
            
            request.Add(objectId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// Transaction id first, then the resource list as one argument. Slot 0 parsed as a boolean
        /// is returned.
        /// </summary>
        public bool LockResources(Guid transactionID, List<Guid> resources)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_LockResources"
            });
            request.Add(transactionID);
            request.Add(resources);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// Only the transaction id is sent, so the locks this call targets are identified by the
        /// same transactionID that was passed to LockResources.
        /// </summary>
        public void ReleaseLocks(Guid transactionID)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_ReleaseLocks"
            });
            request.Add(transactionID);
            var response = Request(request);
            HandleResponse(response);
        }
        
        /// <summary>
        /// The whole settings object is added as one argument; nothing is read back.
        /// </summary>
        public void SetBankAccountSecurityRights(BankAccountSecuritySettings settings)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Set_BankAccountSecurityRights", RequestType = RequestType.Set });
            request.Add(settings);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Keyed by an integer bank account id, and slot 0 is cast to BankAccountSecuritySettings.
        /// </summary>
        public BankAccountSecuritySettings GetBankAccountSecurityRights(int bankAccountId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_BankAccountSecurityRights", RequestType = RequestType.Get });
            request.Add(bankAccountId);
            var response = Request(request);
            HandleResponse(response);
            return (BankAccountSecuritySettings) response.Get(0);
        }

        /// <summary>
        /// Same argument and return type as GetBankAccountSecurityRights, but it names a different
        /// server method.
        /// </summary>
        public BankAccountSecuritySettings GetBankAccountSecurityRightsForUser(int bankAccountId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_BankAccountSecurityRightsForUser", RequestType = RequestType.Get });
            request.Add(bankAccountId);
            var response = Request(request);
            HandleResponse(response);
            return (BankAccountSecuritySettings) response.Get(0);
        }

        /// <summary>
        /// No arguments are sent. It returns the same BankAccountSecuritySettings type as the two
        /// single-account getters above.
        /// </summary>
        public BankAccountSecuritySettings GetAllBankAccountSecurityRightsForUser()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_AllBankAccountSecurityRightsForUser", RequestType = RequestType.Get });
            var response = Request(request);
            HandleResponse(response);
            return (BankAccountSecuritySettings) response.Get(0);
        }
        
        /// <summary>
        /// One entry Guid is sent, and slot 0 is returned as a boolean.
        /// </summary>
        public bool GetPaidInFullStatus(Guid entryGuid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Get_GetPaidInFullStatus"});
            request.Add(entryGuid);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// The xml path is the only argument, and slot 0 is read as an array of
        /// ExagoDataObjectModel.
        /// </summary>
        public ExagoDataObjectModel[] GetListOfExagoDataObjects(string xmlPath)
        {
            var request = GetRequest("Get_GetListOfExagoDataObjects");
            request.Add(xmlPath);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<ExagoDataObjectModel>(0);
        }

        public ExagoDataObjectFieldModel[] GetFieldsForExagoDataObject(string xmlPath, string dataObjectName, int objectType = 0)
        {
            var request = GetRequest("Get_GetFieldsForExagoDataObject");
            // The values are sent in a different order from the parameter list, with xmlPath last
            // at position 2. For example, a call with ("p.xml", "Obj") sends "Obj", 0, "p.xml".
            request.Add(dataObjectName); // 0
            request.Add(objectType); // 1
            request.Add(xmlPath);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<ExagoDataObjectFieldModel>(0);
        }

        public bool SaveExagoDataObjectSettings(ExagoDataObjectModel[] model, string xmlPath, string parentXmlPath, out string errorMessage)
        {
            errorMessage = string.Empty;

            var request = GetRequest("Set_SaveExagoDataObjectSettings", RequestType.Set);
            request.Add(model); // 0
            request.Add(xmlPath); // 1
            request.Add(parentXmlPath); // 2
            
            var response = Request(request);
            HandleResponse(response);

            // Slot 0 parsed as a boolean is returned as hasChanges, and slot 1 replaces the empty
            // errorMessage set above.
            var hasChanges = response.Get(0).ParseBoolean();
            errorMessage = response.Get(1).ParseString();

            return hasChanges;
        }

        public bool SaveExagoDataDomainSettings(ExagoDataObjectModel[] model, string xmlPath, out string errorMessage)
        {
            errorMessage = string.Empty;

            var request = GetRequest("Set_SaveExagoDataDomainSettings", RequestType.Set);
            request.Add(model); // 0
            request.Add(xmlPath); // 1 

            var response = Request(request);
            HandleResponse(response);

            // The returned flag is slot 0 of the reply.
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// One object id is sent, and slot 0 is returned as a boolean.
        /// </summary>
        public bool CheckObjectLookupsExists(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_CheckObjectLookupsExists", RequestType = RequestType.Get });
            request.Add(objectId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        public string GetWebFormToken(int webFormId, out DateTime generatedOn)
        {
            var request = GetRequest("Get_GetWebFormToken");
            request.Add(webFormId);

            var response = Request(request);
            HandleResponse(response);

            // The token is read from slot 0 and its generation time from slot 1 through ParseDate
            // into generatedOn.
            var token = response.Get(0).ParseString();
            generatedOn = response.Get(1).ParseDate();
            return token;
        }

        /// <summary>
        /// Same reply layout as GetWebFormToken: token in slot 0 and time in slot 1. The form is
        /// identified by name instead of integer id.
        /// </summary>
        public string GetWebFormTokenByName(string webFormName, out DateTime generatedOn)
        {
            var request = GetRequest("Get_GetWebFormTokenByName");
            request.Add(webFormName);

            var response = Request(request);
            HandleResponse(response);

            var token = response.Get(0).ParseString();
            generatedOn = response.Get(1).ParseDate();
            return token;
        }
    }
}
