using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class BankAccountSecuritySettings
    {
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
