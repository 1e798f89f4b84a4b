/*
 * Declares data shapes for outside integrations, such as document, calendar, accounting, bank-feed
 * and payment services; they hold settings and tokens and compute nothing.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class Activity_O365Event
    {
    }

    public class IManageUserTokenModel
    {
    }

    public class KanbanBoardModel
    {
    }

    public class KanbanChecklistModel
    {
    }

    public class KanbanUserModel
    {
    }

    public class LinkedInCompany
    {
    }

    public class LinkedInMember
    {
    }

    public class MapAddressModel
    {
    }

    public class NetDocumentsCustomAttribute
    {
    }

    public class NetDocumentsLookupTable
    {
    }

    /// <summary>
    /// Holds the access and refresh token pair as plain strings.
    /// </summary>
    public class NetDocumentsSettings
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }

    public class O365ApplicationSettings
    {
    }

    public class O365User
    {
    }

    public class O365Users
    {
    }

    public class Office365Info
    {
    }

    public class OutlookCreateResult
    {
    }

    public class OutlookEmail
    {
    }

    /// <summary>
    /// Matches one transaction, identified by PlaidTransactionId, to the account in
    /// MatchedAccountId. CBObjects lists related objects as NameGuidType entries and starts null.
    /// </summary>
    public class PlaidMatchModel
    {
        public string PlaidTransactionId { get; set; }
        public int MatchedAccountId { get; set; }
        public List<NameGuidType> CBObjects { get; set; }
    }

    public class PlaidTransactionExistsModel
    {
    }

    public class PlaidTransactionModel
    {
    }

    public class PluginInfo
    {
    }

    public class QuickBooksSettings
    {
    }

    public class QuickbooksAuthentication
    {
    }

    public class QuickbooksResult
    {
    }

    /// <summary>
    /// IsLive, UseTrustAccount and ValidateZipCode default to false, so a new StripeSettings starts
    /// with all three off until set. CompanyLogo is a string, not bytes.
    /// </summary>
    public class StripeSettings
    {
        public string UserId { get; set; }
        public string UserPublicKey { get; set; }
        public bool IsLive { get; set; }
        public bool UseTrustAccount { get; set; }
        public bool ValidateZipCode { get; set; }
        public string CompanyName { get; set; }
        public string CompanyLogo { get; set; }
    }
}
