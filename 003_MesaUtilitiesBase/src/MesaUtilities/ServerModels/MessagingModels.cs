/*
 * Declares data shapes for messaging, notifications and secure chat; SecureChatMember is the only
 * type here with constructors that fill it.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class StatusMessage
    {
    }

    public class MessageModel
    {
    }

    public class MessageUserModel
    {
    }

    /// <summary>
    /// date is a string, so it is neither parsed nor validated here, and type is a plain int rather
    /// than an enum.
    /// </summary>
    public class Notification
    {
        public Guid objectId { get; set; }
        public int type { get; set; }
        public string date { get; set; }
    }

    public class NotificationSettings
    {
    }

    public class O365Notifications
    {
    }

    /// <summary>
    /// StatusMessages is an array that starts null. IsComplete is a separate flag and is not
    /// derived from the array.
    /// </summary>
    public class ReceivedMessageStatus
    {
        public StatusMessage[] StatusMessages { get; set; }
        public bool IsComplete { get; set; }
    }

    public class SecureCallUserInfo
    {
    }

    public class SecureChatDefinition
    {
    }

    public class SecureChatLinkedObjects
    {
    }

    public class SecureChatMember
    {
        /// <summary>
        /// Leaves every property at its default value, so the type can be built with an object
        /// initializer.
        /// </summary>
        public SecureChatMember()
        {
        }

        /// <summary>
        /// Copies each of the seven arguments into the property of the same name without checking
        /// it; DateAdded stays a string.
        /// </summary>
        public SecureChatMember(Guid id, Guid objectId, int objectType, string dateAdded, string phoneNumber, bool isMuted, string name)
        {
            Id = id;
            ObjectId = objectId;
            ObjectType = objectType;
            DateAdded = dateAdded;
            PhoneNumber = phoneNumber;
            IsMuted = isMuted;
            Name = name;
        }

        public Guid Id { get; set; }
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string DateAdded { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsMuted { get; set; }
        public string Name { get; set; }
    }

    public class SecureChatMemberInformation
    {
    }

    public class SecureChatMessages
    {
    }

    public class SecureChatPhoneNumberSelect
    {
    }

    public class SecureChatThreadInformation
    {
    }

    public class SecureChatUsersandLinkedContacts
    {
    }

    public class SecurePhoneNumberSettings
    {
    }
}
