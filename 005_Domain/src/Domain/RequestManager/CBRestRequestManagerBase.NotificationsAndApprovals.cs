namespace Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MesaUtilities;

    /// <summary>
    /// Class CBRestRequestManagerBase.
    /// </summary>
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Gets the unread system notification list.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>Notification.</returns>
        public MesaUtilities.Notification[] GetUnreadSystemNotificationList(System.Guid userId)
        {
            // Every method in this part follows the same sequence. It builds the request by method
            // name, adds arguments in the order the remote method expects, sends it, passes the
            // response to HandleResponse, and only then reads result slots by index. Keep reads
            // after HandleResponse.
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetUnreadSystemNotificationList" });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The array from GetArray is returned without a null check, so callers receive exactly
            // what it yields. GetFeeArrangements shows the variant that never returns null.
            return response.GetArray<Notification>(0);
        }

        /// <summary>
        /// Gets the notification information.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Notification.</returns>
        public Notification GetNotificationInfo(Guid id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetNotificationInfo" });
            request.Add(id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // This is a direct cast: if slot 0 holds an object of another type it throws
            // InvalidCastException, unlike the NorleNiaBase parse calls used elsewhere in this
            // file.
            return (Notification)response[0];
        }

        /// <summary>
        /// Users tagged notification.
        /// </summary>
        /// <param name="user_id">The user id.</param>
        /// <param name="chat_id">The chat id.</param>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        /// <param name="date">The date.</param>
        /// <param name="sender_id">The sender id.</param>
        public void UserMentionedNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id)
        {
            // The six arguments are added in parameter order. The date is passed as the caller's
            // string, with no parsing or format check on this side.
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UserMentionedNotif" });
            request.Add(user_id);
            request.Add(chat_id);
            request.Add(type);
            request.Add(message);
            request.Add(date);
            request.Add(sender_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// New message notification.
        /// </summary>
        /// <param name="user_id">The user id.</param>
        /// <param name="chat_id">The chat id.</param>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        /// <param name="date">The date.</param>
        /// <param name="sender_id">The sender id.</param>
        public void NewMessageNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id)
        {
            // Same six positions as UserMentionedNotif; only the remote method name differs.
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_NewMessageNotif" });
            request.Add(user_id);
            request.Add(chat_id);
            request.Add(type);
            request.Add(message);
            request.Add(date);
            request.Add(sender_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Secures the chat notif.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="secureChatId">The secure chat identifier.</param>
        /// <param name="message">The message.</param>
        /// <param name="date">The date.</param>
        /// <param name="senderId">The sender identifier.</param>
        public void NewSecureChatNotif(Guid userId, Guid secureChatId, string message, string date, Guid senderId)
        {
            // This has no int type argument, so it sends five positions, not six. Callers copying
            // from NewMessageNotif must drop the type.
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_NewSecureChatNotif" });
            request.Add(userId);
            request.Add(secureChatId);
            request.Add(message);
            request.Add(date);
            request.Add(senderId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Notifs the read.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void NotifRead(Guid id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_NotifRead" });
            request.Add(id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Notifs the mark unread.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void NotifMarkUnread(Guid id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_NotifMarkUnread" });
            request.Add(id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Marks all notifs read.
        /// </summary>
        /// <param name="user_id">The user id.</param>
        public void MarkAllNotifsRead(Guid user_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_MarkAllNotifsRead" });
            request.Add(user_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Removes the notification.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="chat_id">The chat id.</param>
        /// <param name="user_id">The user id.</param>
        public void RemoveNotification(int type, Guid chat_id, Guid user_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_RemoveNotification" });
            // Here type comes first, ahead of chat_id and user_id, unlike the notification setters
            // above where the user id leads. Keep this order when editing.
            request.Add(type);
            request.Add(chat_id);
            request.Add(user_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Nums the of new notifs.
        /// </summary>
        /// <param name="user_id">The user id.</param>
        /// <returns>System.Int32.</returns>
        public int NumOfNewNotifs(Guid user_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_NumOfNewNotifs" });
            request.Add(user_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Reminders the notif.
        /// </summary>
        /// <param name="user_id">The user id.</param>
        /// <param name="activity_id">The activity id.</param>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        /// <param name="sender_id">The sender id.</param>
        public void ReminderNotif(Guid user_id, Guid activity_id, int type, string message, Guid sender_id)
        {
            // ReminderNotif sends five positions with no date argument; sender_id is last.
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_ReminderNotif" });
            request.Add(user_id);
            request.Add(activity_id);
            request.Add(type);
            request.Add(message);
            request.Add(sender_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Removes the reminder notifs.
        /// </summary>
        /// <param name="activity_id">The activity id.</param>
        /// <param name="type">The type.</param>
        public Guid[] RemoveReminderNotifs(Guid activity_id, int type)
        {
            // The remote name is Get_RemoveReminderNotifs and no RequestType is given; the string
            // must match the server method exactly, whatever the C# method is called.
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_RemoveReminderNotifs" });
            request.Add(activity_id);
            request.Add(type);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // GetArray may yield null here, and the check below turns that into an empty result,
            // so this method never returns null, only an empty array.
            string[] guidStrings = response.GetArray<string>(0);
            List<Guid> guidLists = new List<Guid>();
            if (guidStrings != null)
            {
                foreach (string id in guidStrings)
                {
                    // Guid.Parse throws FormatException on any entry that is not a Guid, and a
                    // null entry fails at ToString, so one bad string makes the whole call throw
                    // and no partial list is returned.
                    guidLists.Add(Guid.Parse(id.ToString()));
                }
            }

            return guidLists.ToArray();
        }

        /// <summary>
        /// Gets the upcoming reminders.
        /// </summary>
        /// <returns>Notification[].</returns>
        public Notification[] GetUpcomingReminders()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetUpcomingReminders" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Returned as GetArray yields it, with no null check, as in
            // GetUnreadSystemNotificationList.
            return response.GetArray<Notification>(0);
        }

        /// <summary>
        /// Gets the reminder data.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>Notification[].</returns>
        public Notification[] GetReminderData(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetReminderData" });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Returned as GetArray yields it, with no null check.
            return response.GetArray<Notification>(0);
        }

        /// <summary>
        /// Dismisses the reminder.
        /// </summary>
        /// <param name="reminder_id">The reminder id.</param>
        public void DismissReminder(Guid reminder_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_DismissReminder" });
            request.Add(reminder_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Snoozes the reminder.
        /// </summary>
        /// <param name="reminder_id">The reminder id.</param>
        /// <param name="snooze_time">The snooze time.</param>
        public void SnoozeReminder(Guid reminder_id, double snooze_time)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_SnoozeReminder" });
            request.Add(reminder_id);
            // snooze_time is sent as the double given, with no rounding or unit conversion on this
            // side.
            request.Add(snooze_time);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Gets the reminder object id.
        /// </summary>
        /// <param name="reminder_id">The reminder id.</param>
        /// <returns>Notification.</returns>
        public Notification GetReminderObjectId(Guid reminder_id)
        {
            // Only objectId, type and date are filled below; every other member keeps whatever the
            // parameterless constructor gives it. If Request or HandleResponse throws, this
            // instance is simply dropped.
            Notification notification = new Notification();
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetReminderObjectId" });
            request.Add(reminder_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The reply is read by position: slot 0 is the object id, slot 1 the type and slot 2
            // the date. If the reply order changes, these fields shift silently.
            notification.objectId = NorleNiaBase.ParseGuid(response[0]);
            // 3 is passed as the second argument to ParseInteger here, where every other integer
            // read in this file passes 0. Keep it distinct when copying this line.
            notification.type = NorleNiaBase.ParseInteger(response[1], 3);
            notification.date = NorleNiaBase.ParseString(response[2], false);
            return notification;
        }

        /// <summary>
        /// Multis the subscribe.
        /// </summary>
        /// <param name="totalRecords">The total records.</param>
        /// <param name="currentUser">The current user.</param>
        public void MultiSubscribe(Guid[] totalRecords, Guid currentUser)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_MultiSubscribe" });
            // ToList throws ArgumentNullException on a null array before any request is sent. The
            // ids travel as a List<Guid> in the caller's order, and duplicates are kept.
            List<Guid> tRecords = totalRecords.ToList();
            request.Add(tRecords);
            request.Add(currentUser);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Multis the unsubscribe.
        /// </summary>
        /// <param name="totalRecords">The total records.</param>
        /// <param name="currentUser">The current user.</param>
        public void MultiUnsubscribe(Guid[] totalRecords, Guid currentUser)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_MultiUnsubscribe" });
            // Same as MultiSubscribe: a null array throws ArgumentNullException before sending,
            // and the order and duplicates are preserved.
            List<Guid> tRecords = totalRecords.ToList();
            request.Add(tRecords);
            request.Add(currentUser);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Checks the reminder active.
        /// </summary>
        /// <param name="reminder_id">The reminder id.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckReminderActive(Guid reminder_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckReminderActive" });
            request.Add(reminder_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Checks the generate reminder active.
        /// </summary>
        /// <param name="reminder_id">The reminder id.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckGenerateReminderActive(Guid reminder_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckGenerateReminderActive" });
            request.Add(reminder_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Gets the user identifier from contact identifier.
        /// </summary>
        /// <param name="contact_id">The contact identifier.</param>
        /// <returns>Guid.</returns>
        public Guid GetUserIdFromContactId(Guid contact_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetUserIdFromContactId" });
            request.Add(contact_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Check if the contact is a user
        /// </summary>
        /// <param name="contact_id">The contact identifier.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckContactIsUser(Guid contact_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckContactIsUser" });
            request.Add(contact_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Resets the reminders.
        /// </summary>
        /// <param name="activity_id">The activity id.</param>
        public void ResetReminders(Guid activity_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_ResetReminders" });
            request.Add(activity_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Resets the generate reminders.
        /// </summary>
        /// <param name="objectid">The objectid.</param>
        public void ResetGenerateReminders(Guid objectid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_ResetGenerateReminders" });
            request.Add(objectid);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Checks for unread system message.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckForUnreadSystemMessages(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckForUnreadSystemMessages" });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Uploads the chat avatar.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="fileName">Name of the file.</param>
        public void UploadChatAvatar(Guid userId, string fileName)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UploadChatAvatar" });
            request.Add(userId);
            // Only the file name string is sent with the user id, not file content.
            request.Add(fileName);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Deletes the chat avatar.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>System.String.</returns>
        public string DeleteChatAvatar(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_DeleteChatAvatar" });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Gets the chat avatar.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>System.String.</returns>
        public string GetChatAvatar(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetChatAvatar" });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Gets the notification settings.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>NotificationSettings.</returns>
        public NotificationSettings GetNotificationSettings(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetNotificationSettings" });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Direct cast from slot 0; an object of another type throws InvalidCastException.
            return (NotificationSettings)response[0];
        }

        /// <summary>
        /// Sets the notif sound.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="notifsound">if set to <c>true</c> [notifsound].</param>
        public void SetNotifSound(Guid userId, bool notifsound)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_SetNotifSound" });
            request.Add(userId);
            request.Add(notifsound);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sets the close notification time.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="closeTime">The close time.</param>
        public void SetCloseNotificationTime(Guid userId, Decimal? closeTime)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_SetCloseNotificationTime" });
            request.Add(userId);
            // A null closeTime is added as null, and no default is substituted here.
            request.Add(closeTime);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Gets the name of the user name from id.
        /// </summary>
        /// <param name="user_id">The user_id.</param>
        /// <returns>System.String.</returns>
        public string GetUserNameFromId(Guid user_id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetUserNameFromId" });
            request.Add(user_id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Updates the approved status.
        /// </summary>
        /// <param name="approvedStatus">The approved status.</param>
        /// <param name="billingEntryId">The billing entry identifier.</param>
        /// <param name="approvedString">The time approval string.</param>
        public void UpdateApprovedStatus(int approvedStatus, Guid billingEntryId, string approvedString)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateApprovedStatus" });
            // approvedStatus leads, ahead of the entry id and the approval string, which is not
            // the order of the other billing entry setters below.
            request.Add(approvedStatus);
            request.Add(billingEntryId);
            request.Add(approvedString);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Updates the multiple approved status.
        /// </summary>
        /// <param name="approvedStatus">The approved status.</param>
        /// <param name="billingEntryIds">The billing entry identifiers.</param>
        /// <param name="approvedString">The time approval string.</param>
        public void UpdateMultipleApprovedStatus(int approvedStatus, Guid[] billingEntryIds, string approvedString)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateMultipleApprovedStatus" });
            request.Add(approvedStatus);
            // A null billingEntryIds throws ArgumentNullException from ToList, after the status
            // has been added but before anything is sent.
            request.Add(billingEntryIds.ToList());
            request.Add(approvedString);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Updates the billing entry description.
        /// </summary>
        /// <param name="billingEntryId">The billingEntry id.</param>
        /// <param name="currentDescr">The current descr.</param>
        public void UpdateBillingEntryDescription(Guid billingEntryId, string currentDescr)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateBillingEntryDescription" });
            request.Add(billingEntryId);
            request.Add(currentDescr);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Updates the billing entry actual.
        /// </summary>
        /// <param name="billingEntryId">The billingEntry id.</param>
        /// <param name="currentHours">The current hours.</param>
        /// <param name="totalPrice">The total price.</param>
        public void UpdateBillingEntryActual(Guid billingEntryId, Decimal currentHours, Decimal totalPrice)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateBillingEntryActual" });
            request.Add(billingEntryId);
            // Hours and total price are sent as given. Nothing here derives one from the other, so
            // the caller must keep them consistent.
            request.Add(currentHours);
            request.Add(totalPrice);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Updates the billing entry billable.
        /// </summary>
        /// <param name="billingEntryId">The billingEntry id.</param>
        /// <param name="currentHours">The current hours.</param>
        /// <param name="totalPrice">The total price.</param>
        /// <param name="isnonbillable">if set to <c>true</c> [isnonbillable].</param>
        public void UpdateBillingEntryBillable(Guid billingEntryId, Decimal currentHours, Decimal totalPrice, bool isnonbillable)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateBillingEntryBillable" });
            request.Add(billingEntryId);
            // currentHours, totalPrice and isnonbillable are sent as given; nothing here
            // recomputes totalPrice when isnonbillable is true.
            request.Add(currentHours);
            request.Add(totalPrice);
            request.Add(isnonbillable);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Updates the billing entry rate.
        /// </summary>
        /// <param name="billingEntryId">The billingEntry id.</param>
        /// <param name="currentPrice">The current price.</param>
        /// <param name="totalPrice">The total price.</param>
        /// <param name="isnonbillable">if set to <c>true</c> [isnonbillable].</param>
        public void UpdateBillingEntryRate(Guid billingEntryId, Decimal currentPrice, Decimal totalPrice, bool isnonbillable)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateBillingEntryRate" });
            request.Add(billingEntryId);
            // The rate and total are sent as given; nothing here multiplies hours by rate to check
            // totalPrice.
            request.Add(currentPrice);
            request.Add(totalPrice);
            request.Add(isnonbillable);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Removes the entries.
        /// </summary>
        /// <param name="billingEntryIds">The billing entry ids.</param>
        public void RemoveEntries(Guid[] billingEntryIds)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_RemoveEntries" });
            // A null array throws ArgumentNullException from ToList before the request is sent. An
            // empty array is sent as an empty list.
            request.Add(billingEntryIds.ToList());

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sets the billing entry inactive.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void SetBillingEntryInactive(Guid entry)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_SetBillingEntryInactive" });
            request.Add(entry);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Checks for unapproved time.
        /// </summary>
        /// <param name="matter">The matter.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckForUnapprovedTime(Guid matter, string startDate, string endDate)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckForUnapprovedTime" });
            request.Add(matter);
            // The start and end dates are passed as the caller's strings; nothing here checks that
            // the start is not after the end.
            request.Add(startDate);
            request.Add(endDate);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Gets the fee arrangements.
        /// </summary>
        /// <param name="matterId">The matter identifier.</param>
        /// <param name="feeArrangementId">The fee arrangement identifier.</param>
        /// <param name="feeArrangementIdList">The fee arrangement identifier list.</param>
        /// <returns>System.List&lt;FeeArrangement&gt;.</returns>
        public List<FeeArrangement> GetFeeArrangements(Guid matterId, int feeArrangementId = 0, int[] feeArrangementIdList = null)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() { MethodName = "Get_GetFeeArrangements" });
            request.Add(matterId);
            // Both optional filters are always added, so the argument count stays fixed at three.
            // When the caller omits them, they go out as 0 and as a null array.
            request.Add(feeArrangementId);
            request.Add(feeArrangementIdList);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            FeeArrangement[] results = response.GetArray<FeeArrangement>(0);

            List<FeeArrangement> feeArrangements = new List<FeeArrangement>();
            // A null or empty array from GetArray leaves the list empty, so callers always get a
            // new list and never null.
            if (results != null && results.Any())
            {
                feeArrangements.AddRange(results);
            }

            return feeArrangements;
        }

        /// <summary>
        /// Gets the active fee arrangement.
        /// </summary>
        /// <param name="matterId">The matter identifier.</param>
        /// <returns>FeeArrangement.</returns>
        public FeeArrangement GetActiveFeeArrangement(Guid matterId)
        {
            // This uses the string overload of GetRequest, which is given only the method name and
            // no RequestType.
            CBAPIRequest request = GetRequest("Get_GetActiveFeeArrangement");
            request.Add(matterId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Direct cast from slot 0; an object of another type throws InvalidCastException.
            return (FeeArrangement)response[0];
        }

        /// <summary>
        /// Saves the fee arrangement details.
        /// </summary>
        /// <param name="feeArrangement">The fee arrangement.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="skipValidation">if set to <c>true</c> [skip validation].</param>
        /// <returns>System.Int32.</returns>
        public int SaveFeeArrangementDetails(FeeArrangement feeArrangement, ref string errorMsg, bool skipValidation = false)
        {
            // The whole FeeArrangement is the first argument and skipValidation the second. The
            // reply uses slot 0 for the integer result and slot 1 for the message.
            CBAPIRequest request = this.GetRequest(new RequestMethod() { MethodName = "Set_SaveFeeArrangement", RequestType = RequestType.Set });
            request.Add(feeArrangement);
            request.Add(skipValidation);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // errorMsg is overwritten from slot 1 on every call that gets past HandleResponse. The
            // value the caller passed in by ref is never sent and is lost even when the save
            // succeeds.
            errorMsg = NorleNiaBase.ParseString(response[1], false);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Deletes the fee arrangement.
        /// </summary>
        /// <param name="arrangementId">The arrangement identifier.</param>
        /// <returns>System.String.</returns>
        public string DeleteFeeArrangement(int arrangementId)
        {
            // This uses the string overload of GetRequest, with RequestType.Set passed explicitly.
            CBAPIRequest request = GetRequest("Set_DeleteFeeArrangement", RequestType.Set);
            request.Add(arrangementId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Checks the matter time approved.
        /// </summary>
        /// <param name="resultId">The result identifier.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="rowCount">The row count.</param>
        /// <returns>System.Guid.</returns>
        public Guid CheckMatterTimeApproved(Guid resultId, BillingSettings settings, out int rowCount)
        {
            // Because an out parameter writes straight into the caller's variable, the caller
            // already sees 0 here if Request or HandleResponse throws afterwards.
            rowCount = 0;
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckMatterTimeApproved" });
            request.Add(resultId);
            // The settings object is sent whole as the second argument, after resultId.
            request.Add(settings);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            Guid resultApproved = NorleNiaBase.ParseGuid(response[0]);
            // Slot 0 carries the Guid result and slot 1 the row count. Both are read only after
            // HandleResponse.
            rowCount = NorleNiaBase.ParseInteger(response[1], 0);
            return resultApproved;
        }

        /// <summary>
        /// Checks the prebill time approved.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="onlyApproved">if set to <c>true</c> [only approved].</param>
        /// <param name="preBillApproval">if set to <c>true</c> [pre bill approval].</param>
        /// <returns>System.Guid.</returns>
        public Guid CheckPrebillTimeApproved(Guid result, bool onlyApproved, bool preBillApproval)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckPrebillTimeApproved" });
            // The result id is followed by the two flags in this order: onlyApproved, then
            // preBillApproval.
            request.Add(result);
            request.Add(onlyApproved);
            request.Add(preBillApproval);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Gets the time entry responsible type.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetTimeEntryResponsibleType()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetTimeEntryResponsibleType" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Gets the name of the responsible type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>System.String.</returns>
        public string GetResponsibleTypeName(int type)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetResponsibleTypeName" });
            request.Add(type);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Gets the billing entry matter.
        /// </summary>
        /// <param name="billingEntryId">The billing entry identifier.</param>
        /// <returns>Guid matter id</returns>
        public Guid GetBillingEntryMatterId(Guid billingEntryId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetBillingEntryMatterId" });
            request.Add(billingEntryId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Gets the billing entry matter name.
        /// </summary>
        /// <param name="matterId">The matter identifier.</param>
        /// <returns>System.String.</returns>
        public string GetBillingEntryMatterName(Guid matterId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetBillingEntryMatterName" });
            request.Add(matterId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Resets the billing entry invoice id.
        /// </summary>
        /// <param name="billingEntryId">The billing entry identifier.</param>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <returns>System.Int32.</returns>
        public int ResetBillingEntryInvoiceId(Guid billingEntryId, Guid invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_ResetBillingEntryInvoiceId" });
            request.Add(billingEntryId);
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Runs the flat fee allocations.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="arrangementId">The arrangement identifier.</param>
        public void RunFlatFeeAllocations(string startDate, string endDate, int arrangementId)
        {
            CBAPIRequest request = GetRequest("Set_RunFlatFeeAllocations", RequestType.Set);
            // arrangementId is added first, ahead of startDate and endDate, which is not the order
            // of this method's parameters. The request carries arguments in the order they are
            // added, so moving these lines changes which value lands in which position.
            request.Add(arrangementId);
            request.Add(startDate);
            request.Add(endDate);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Removes the allocations and activate.
        /// </summary>
        /// <param name="feeArrangement">The fee arrangement.</param>
        public void RemoveAllocationsAndActivate(FeeArrangement feeArrangement)
        {
            // The whole FeeArrangement is sent as the only argument.
            CBAPIRequest request = GetRequest("Set_RemoveAllocationsAndActivate", RequestType.Set);
            request.Add(feeArrangement);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Checks for unapproved time.
        /// </summary>
        /// <param name="invoiceId">The invoice Id.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckPrebillForUnapprovedTime(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckPrebillForUnapprovedTime" });
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Checks for unapproved entries.
        /// </summary>
        /// <param name="entryIds">The entry ids.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckForUnapprovedEntries(Guid[] entryIds)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckForUnapprovedEntries" });
            // A null array throws ArgumentNullException before sending. An empty array goes out as
            // an empty list, and nothing here short-circuits it.
            request.Add(entryIds.ToList());

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }
        
        /// <summary>
        /// Sets the entry position.
        /// </summary>
        /// <param name="entryIds">The entry ids.</param>
        public void SetEntryPosition(Guid[] entryIds)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetEntryPosition", RequestType = RequestType.Set });
            // Entries are sent in array order, which ToList preserves. To change the sequence
            // sent, reorder the array; a null array throws ArgumentNullException.
            request.Add(entryIds.ToList());

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Checks the fee arrangement.
        /// </summary>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <returns>System.Int32.</returns>
        public int CheckFeeArrangement(Guid? invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckFeeArrangement" });
            // invoiceId may be null and is added unchanged.
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Resets the invoice position.
        /// </summary>
        /// <param name="entryIds">The entry ids.</param>
        public void ResetInvoicePosition(Guid[] entryIds)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_ResetInvoicePosition", RequestType = RequestType.Set });
            // Array order is kept by ToList. A null array throws ArgumentNullException before the
            // request is sent.
            request.Add(entryIds.ToList());

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Updates the billing entry credit.
        /// </summary>
        /// <param name="billingEntryId">The billing entry id.</param>
        /// <param name="hours">The hours.</param>
        public void UpdateBillingEntryCredit(Guid billingEntryId, Decimal hours)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateBillingEntryCredit" });
            request.Add(billingEntryId);
            request.Add(hours);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Approves the posted entries.
        /// </summary>
        /// <param name="entryIds">The entry ids.</param>
        /// <param name="approvedString">The approved string.</param>
        public void ApprovePostedEntries(Guid[] entryIds, string approvedString)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_ApprovePostedEntries", RequestType = RequestType.Set });
            // The ids go first and approvedString second. A null array throws
            // ArgumentNullException before sending.
            request.Add(entryIds.ToList());
            request.Add(approvedString);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Checks For Prebill Snapshot.
        /// </summary>
        /// <param name="invoiceId">The invoice Id Guid.</param>
        /// <returns>Boolean.</returns>
        public bool CheckForPrebillSnapshot(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckForPrebillSnapshot" });
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Saves the prebill model for pre bill snapshot.
        /// </summary>
        /// <param name="invoiceId">The invoice id.</param>
        /// <param name="prebillModel">The prebill model.</param>
        public void SavePrebillModel(Guid invoiceId, string prebillModel)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SavePrebillModel", RequestType = RequestType.Set });
            request.Add(invoiceId);
            // prebillModel is sent whole as a single string argument after the invoice id.
            request.Add(prebillModel);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Gets the prebill model.
        /// </summary>
        /// <param name="invoiceId">The invoice id.</param>
        /// <param name="version">The version.</param>
        /// <returns>System.String.</returns>
        public string GetPrebillModel(Guid invoiceId, int version)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetPrebillModel" });
            // Both invoiceId and version are sent, so the reply in slot 0 is the model string for
            // that pair.
            request.Add(invoiceId);
            request.Add(version);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Gets the prebill snapshot history.
        /// </summary>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>PrebillSnapshotHistory.</returns>
        public PrebillSnapshotHistory GetPrebillSnapshotHistory(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetPrebillSnapshotHistory" });
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Direct cast from slot 0; an object of another type throws InvalidCastException.
            return (PrebillSnapshotHistory)response[0];
        }

        /// <summary>
        /// Updates the prebill model.
        /// </summary>
        /// <param name="invoiceId">The invoice id.</param>
        /// <param name="prebillModel">The prebill model.</param>
        /// <param name="version">The version.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userId">The user id.</param>
        public void UpdatePrebillModel(Guid invoiceId, string prebillModel, int version, string userName, Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_UpdatePrebillModel", RequestType = RequestType.Set });
            // This sends five positional arguments: the invoice id, the model string, the version,
            // the user name and the user id. The user is sent both as a name and as an id.
            request.Add(invoiceId);
            request.Add(prebillModel);
            request.Add(version);
            request.Add(userName);
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Gets the prebill approval invoice information.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="outsideApproval">if set to <c>true</c> [outside approval].</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>PrebillApprovalInvoiceInfo.</returns>
        public PrebillApprovalInvoiceInfo GetPrebillApprovalInvoiceInfo(Guid userId, bool outsideApproval, Guid invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetPrebillApprovalInvoiceInfo" });
            request.Add(userId);
            request.Add(outsideApproval);
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Direct cast from slot 0; an object of another type throws InvalidCastException.
            return (PrebillApprovalInvoiceInfo)response[0];
        }

        /// <summary>
        /// Gets the matter identifier and name.
        /// </summary>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <returns>System.String[].</returns>
        public string[] GetMatterIdandName(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetMatterIdandName" });
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The array is returned as is. Nothing here checks its length before callers index
            // into it.
            return response.GetArray<string>(0);
        }

        /// <summary>
        /// Updates the has approval action.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <param name="actionId">The action identifier.</param>
        /// <param name="approvalaction">if set to <c>true</c> [approvalaction].</param>
        /// <returns>System.Boolean.</returns>
        public Boolean UpdateHasApprovalAction(Int32 nodeId, Int32 actionId, bool approvalaction)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_UpdateHasApprovalAction" });
            // Although this is a Set request, it also reads a boolean reply from slot 0 after
            // HandleResponse.
            request.Add(nodeId);
            request.Add(actionId);
            request.Add(approvalaction);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Gets the current user color.
        /// </summary>
        /// <param name="userId">The user unique identifier.</param>
        /// <returns>System.String.</returns>
        public string GetCurrentUserColor(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetCurrentUserColor" });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Check HasApprovalAction value(true\false) for approval node (has button or tasks permision)
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckHasApprovalAction(Int32 nodeId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_CheckHasApprovalAction" });
            request.Add(nodeId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return NorleNiaBase.ParseBoolean(response[0], false);
        }
 
        /// <summary>
        /// Gets the name of the object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="plural">if set to <c>true</c> [plural].</param>
        /// <returns>System.String.</returns>
        public string GetObjectTypeName(int objectType, bool plural = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetObjectTypeName" });
            request.Add(objectType);
            // plural defaults to false, and it is always added, so the request always carries two
            // arguments.
            request.Add(plural);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Checks If Entry Is On Posted.
        /// </summary>
        /// <param name="billingEntryId">The billing entry id.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckIfEntryIsOnPosted(Guid billingEntryId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_CheckIfEntryIsOnPosted" });
            request.Add(billingEntryId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Checks If Entry Is Flat Rate.
        /// </summary>
        /// <param name="billingEntryId">The billing entry id.</param>
        /// <returns>System.Boolean.</returns>
        public bool CheckIfEntryFlatRate(Guid billingEntryId)
        {
            // The C# method is CheckIfEntryFlatRate but the remote name is
            // Get_CheckIfEntryIsFlatRate. Search by the string when tracing this call to the
            // server.
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_CheckIfEntryIsFlatRate" });
            request.Add(billingEntryId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }
    }
}
