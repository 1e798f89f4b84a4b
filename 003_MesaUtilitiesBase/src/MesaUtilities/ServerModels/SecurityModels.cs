/*
 * Declares the security models; only BankAccountSecuritySettings holds logic, ranking a user's
 * deposit and disbursement rights.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class BankAccountSecuritySettings
    {
        public AccessRightsLevel Deposits { get; set; }
        public AccessRightsLevel Disbursements { get; set; }

        /// <summary>
        /// Whether the user has at least the given level of the right
        /// </summary>
        public bool GetAccessRight(AccessRightType rightType, AccessRightsLevel level)
        {
            // Any rightType other than Deposits reads Disbursements, and >= compares the enum's
            // underlying values, so levels need rising values. With the granted level at value 2,
            // asking for 1 or 2 gives true and asking for 3 gives false.
            var granted = rightType == AccessRightType.Deposits ? Deposits : Disbursements;
            return granted >= level;
        }
    }

    public class CBUser
    {
    }

    public class CBUserSecuritySettings
    {
    }

    public class DatabasePartitionItem
    {
    }

    public class DefaultSecurityByObject
    {
    }

    public class GroupInfo
    {
    }

    public class ObjectSecurity
    {
    }

    public class ProfileList
    {
    }

    public class Role
    {
    }

    public class SecurityProfile
    {
    }

    public class SecurityProfileUser
    {
    }

    public class SecuritySettings
    {
    }

    public class UserActionRecordSecurityModel
    {
    }

    public class UserMailServerSettings
    {
    }

    public class UserPermission
    {
    }

    public class UserTitleHistory
    {
    }
}
