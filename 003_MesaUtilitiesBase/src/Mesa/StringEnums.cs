/*
 * Implements string-valued enumerations. Each sealed subclass of StringEnum creates one instance
 * per key as a static property, and each instance's private constructor registers itself in a
 * dictionary for its class, keyed by its string. ToString returns the string, and an explicit cast
 * from string looks the registered instance up again, so stored text can be turned back into the
 * same object. Five subclasses follow this pattern, each with its own dictionary, so the same
 * string in two classes does not collide.
 */
using System;
using System.Collections.Generic;

namespace Mesa
{
    /// <summary>
    /// Holds the text and nothing else. It overrides neither Equals nor GetHashCode, so two values
    /// compare equal only when they are the same object. That works because each subclass makes one
    /// instance per string and its cast returns that instance.
    /// </summary>
    public abstract class StringEnum
    {
        /// <summary>
        /// Get-only and private, so the text is fixed at construction and can be read from outside
        /// only through ToString.
        /// </summary>
        private string Value { get; }

        /// <summary>
        /// Protected, so only subclasses can create values. The argument is stored unchecked, but
        /// each subclass here then adds it to a dictionary, which throws ArgumentNullException for
        /// a null value.
        /// </summary>
        protected StringEnum(string value)
        {
            Value = value;
        }
        /// <summary>
        /// Gives back the exact registered text. For example,
        /// MesaSysSettingsKeys.NumDaysOnUpdate.ToString() returns "NumDaysOnUpdate", which is the
        /// form to store and later cast back.
        /// </summary>
        public override string ToString() => Value;
    }
    /// <summary> 
    /// https://stackoverflow.com/questions/424366/string-enums-in-c-sharp
    /// </summary>
    public sealed class MesaSysSettingsKeys : StringEnum
    {
        #region Enum
        /// <summary>
        /// Maps each registered string to its one instance. It must stay declared above the key
        /// properties. Static initializers run in textual order, so if the keys came first, their
        /// constructors would call Add on a null dictionary and the type initializer would fail,
        /// leaving the whole class unusable.
        /// </summary>
        private static Dictionary<string, MesaSysSettingsKeys> InstanceDictionary { get; } = new Dictionary<string, MesaSysSettingsKeys>();
        /// <summary>
        /// Private, so the static properties below are the only instances. Registration happens
        /// here, so a second key reusing a string makes Dictionary.Add throw ArgumentException
        /// during type initialization, which breaks every member of the class, not just that key.
        /// </summary>
        private MesaSysSettingsKeys(string value) : base(value)
        {
            InstanceDictionary.Add(value, this);
        }

        /// <summary>
        /// Reverses ToString: (MesaSysSettingsKeys)"UsePrebills" returns the same object as
        /// MesaSysSettingsKeys.UsePrebills. Reading the dictionary forces the static initializers
        /// first, so every key is registered before the lookup. The default comparer is
        /// case-sensitive, so "useprebills" does not match. A null string makes TryGetValue throw
        /// ArgumentNullException rather than InvalidCastException.
        /// </summary>
        public static explicit operator MesaSysSettingsKeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out MesaSysSettingsKeys result))
            {
                return result;
            }
            // Any text that no key registered ends here, with no message naming the value, so
            // callers holding possibly unknown text must catch this exception.
            throw new InvalidCastException();
        }
        #endregion

        /// <summary>
        /// In this class each key's string equals its property name, so a key written out with
        /// ToString and cast back returns this same property's instance.
        /// </summary>
        public static MesaSysSettingsKeys IncludeOnlineBanking { get; } = new MesaSysSettingsKeys("IncludeOnlineBanking");
        public static MesaSysSettingsKeys NumDaysOnUpdate { get; } = new MesaSysSettingsKeys("NumDaysOnUpdate");
        /// <summary>
        /// This key and CB_Plaid_TransactionDateMatchRange further down are different strings, so
        /// both register and each cast finds its own instance. The same holds for NumDaysOnUpdate
        /// and CB_NumDaysOnUpdate.
        /// </summary>
        public static MesaSysSettingsKeys Plaid_TransactionDateMatchRange { get; } = new MesaSysSettingsKeys("Plaid_TransactionDateMatchRange");
        /// <summary>
        /// RegistryKeys has a DefaultBillingRate with the same text, but it lives in that class's
        /// own dictionary. There is no duplicate-key clash, and the two objects have different
        /// types and are never equal.
        /// </summary>
        public static MesaSysSettingsKeys DefaultBillingRate { get; } = new MesaSysSettingsKeys("DefaultBillingRate");
        public static MesaSysSettingsKeys UsePrebills { get; } = new MesaSysSettingsKeys("UsePrebills");
        public static MesaSysSettingsKeys CandidateFields_ObjectType { get; } = new MesaSysSettingsKeys("CandidateFields_ObjectType");
        public static MesaSysSettingsKeys PaymentClientType { get; } = new MesaSysSettingsKeys("PaymentClientType");
        public static MesaSysSettingsKeys EntryBillableLookup { get; } = new MesaSysSettingsKeys("EntryBillableLookup");
        public static MesaSysSettingsKeys BillableClientLookup { get; } = new MesaSysSettingsKeys("BillableClientLookup");
        public static MesaSysSettingsKeys ShowTransactionTab { get; } = new MesaSysSettingsKeys("ShowTransactionTab");
        public static MesaSysSettingsKeys EndpointTraceEnabled { get; } = new MesaSysSettingsKeys("EndpointTraceEnabled");
        public static MesaSysSettingsKeys EndpointTraceKey { get; } = new MesaSysSettingsKeys("EndpointTraceKey");
        public static MesaSysSettingsKeys AccountingHomeDataRefreshInterval { get; } = new MesaSysSettingsKeys("AccountingHomeDataRefreshInterval");
        public static MesaSysSettingsKeys IncludeAccounting { get; } = new MesaSysSettingsKeys("IncludeAccounting");
        public static MesaSysSettingsKeys TorlaroAccountNumberMinDigits { get; } = new MesaSysSettingsKeys("TorlaroAccountNumberMinDigits");
        public static MesaSysSettingsKeys OriginationEntryMethod { get; } = new MesaSysSettingsKeys("OriginationEntryMethod");

        // Office 365
        public static MesaSysSettingsKeys O365_Connect { get; } = new MesaSysSettingsKeys("O365_Connect");
        public static MesaSysSettingsKeys O365_AutoActivityToOutlook { get; } = new MesaSysSettingsKeys("O365_AutoActivityToOutlook");
        public static MesaSysSettingsKeys O365_AutoAppointmentToOutlook { get; } = new MesaSysSettingsKeys("O365_AutoAppointmentToOutlook");
        public static MesaSysSettingsKeys O365_AutoTaskToOutlook { get; } = new MesaSysSettingsKeys("O365_AutoTaskToOutlook");
        public static MesaSysSettingsKeys O365_App_Id { get; } = new MesaSysSettingsKeys("O365_App_Id");
        public static MesaSysSettingsKeys O365_App_Password { get; } = new MesaSysSettingsKeys("O365_App_Password");
        public static MesaSysSettingsKeys O365_App_AuthorityUrl { get; } = new MesaSysSettingsKeys("O365_App_AuthorityUrl");
        public static MesaSysSettingsKeys O365_App_GraphUrl { get; } = new MesaSysSettingsKeys("O365_App_GraphUrl");
        public static MesaSysSettingsKeys O365_App_SubscriptionUrl { get; } = new MesaSysSettingsKeys("O365_App_SubscriptionUrl");
        public static MesaSysSettingsKeys O365_AppRedirectUrl { get; } = new MesaSysSettingsKeys("O365_AppRedirectUrl");
        public static MesaSysSettingsKeys O365_EventNameFormat { get; } = new MesaSysSettingsKeys("O365_EventNameFormat");
        public static MesaSysSettingsKeys O365_EventFooter { get; } = new MesaSysSettingsKeys("O365_EventFooter");
        public static MesaSysSettingsKeys O365_DisconnectIfRestricted_Delete { get; } = new MesaSysSettingsKeys("O365_DisconnectIfRestricted_Delete");
        public static MesaSysSettingsKeys O365_DisconnectIfRestricted_Edit { get; } = new MesaSysSettingsKeys("O365_DisconnectIfRestricted_Edit");
        public static MesaSysSettingsKeys O365_CreateNewFromOffice { get; } = new MesaSysSettingsKeys("O365_CreateNewFromOffice");
        public static MesaSysSettingsKeys O365_CreateNewFromOfficePrefix { get; } = new MesaSysSettingsKeys("O365_CreateNewFromOfficePrefix");
        public static MesaSysSettingsKeys O365_EventsLoggingLevel { get; } = new MesaSysSettingsKeys("O365_EventsLoggingLevel");
        public static MesaSysSettingsKeys O365_ClearTime { get; } = new MesaSysSettingsKeys("O365_ClearTime");
        /// <summary>
        /// Plaid_ClearTime sits among the O365_ keys. A key's position in the class only sets its
        /// registration order and has no effect on lookup or ToString.
        /// </summary>
        public static MesaSysSettingsKeys Plaid_ClearTime { get; } = new MesaSysSettingsKeys("Plaid_ClearTime");
        public static MesaSysSettingsKeys O365_GetAccessToken_MaxFailedAttempts { get; } = new MesaSysSettingsKeys("O365_GetAccessToken_MaxFailedAttempts");
        public static MesaSysSettingsKeys O365_UseSystemSecurityEdit { get; } = new MesaSysSettingsKeys("O365_UseSystemSecurityEdit");

        /// <summary>
        /// The Invoice_, Interest_, Currency_ and TimeExpenseSettings_ keys register like the rest.
        /// A prefix is just part of the string; the cast does no grouping by prefix.
        /// </summary>
        public static MesaSysSettingsKeys Invoice_CollectTax { get; } = new MesaSysSettingsKeys("Invoice_CollectTax");
        public static MesaSysSettingsKeys Interest_ChargeInterest { get; } = new MesaSysSettingsKeys("Interest_ChargeInterest");
        public static MesaSysSettingsKeys Interest_AnnualRate { get; } = new MesaSysSettingsKeys("Interest_AnnualRate");
        public static MesaSysSettingsKeys Interest_ChargeAfterDays { get; } = new MesaSysSettingsKeys("Interest_ChargeAfterDays");
        public static MesaSysSettingsKeys Interest_GracePeriodDays { get; } = new MesaSysSettingsKeys("Interest_GracePeriodDays");
        public static MesaSysSettingsKeys Interest_MinimumInterest { get; } = new MesaSysSettingsKeys("Interest_MinimumInterest");
        public static MesaSysSettingsKeys Interest_CompoundInterest { get; } = new MesaSysSettingsKeys("Interest_CompoundInterest");
        public static MesaSysSettingsKeys Interest_ChargeInterestOnTaxes { get; } = new MesaSysSettingsKeys("Interest_ChargeInterestOnTaxes");
        public static MesaSysSettingsKeys Currency_DefaultCurrencyType { get; } = new MesaSysSettingsKeys("Currency_DefaultCurrencyType");
        public static MesaSysSettingsKeys TimeExpenseSettings_AlwaysShowAllTimeInputFields { get; } = new MesaSysSettingsKeys("TimeExpenseSettings_AlwaysShowAllTimeInputFields");
        public static MesaSysSettingsKeys EnableHistoryBillsAndStatements { get; } = new MesaSysSettingsKeys("EnableHistoryBillsAndStatements");
        
        /// <summary>
        /// CB_ is part of each of these strings, so (MesaSysSettingsKeys)"AccountingTurnedOn"
        /// without the prefix throws InvalidCastException, while "CB_AccountingTurnedOn" returns
        /// this key.
        /// </summary>
        public static MesaSysSettingsKeys CB_AccountingTurnedOn { get; } = new MesaSysSettingsKeys("CB_AccountingTurnedOn");
        public static MesaSysSettingsKeys CB_AccountingTrialStartDate { get; } = new MesaSysSettingsKeys("CB_AccountingTrialStartDate");
        public static MesaSysSettingsKeys CB_AccountingTrialStarted { get; } = new MesaSysSettingsKeys("CB_AccountingTrialStarted");
        public static MesaSysSettingsKeys CB_AccountingTrialStartedBy { get; } = new MesaSysSettingsKeys("CB_AccountingTrialStartedBy");

        public static MesaSysSettingsKeys CB_OnlineBankingTurnedOn { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTurnedOn");
        public static MesaSysSettingsKeys CB_NumDaysOnUpdate { get; } = new MesaSysSettingsKeys("CB_NumDaysOnUpdate");
        public static MesaSysSettingsKeys CB_Plaid_TransactionDateMatchRange { get; } = new MesaSysSettingsKeys("CB_Plaid_TransactionDateMatchRange");
        public static MesaSysSettingsKeys CB_OnlineBankingTrialStartDate { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTrialStartDate");
        public static MesaSysSettingsKeys CB_OnlineBankingTrialStarted { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTrialStarted");
        public static MesaSysSettingsKeys CB_OnlineBankingTrialStartedBy { get; } = new MesaSysSettingsKeys("CB_OnlineBankingTrialStartedBy");
        public static MesaSysSettingsKeys CB_OnlineBankingMaxAccounts { get; } = new MesaSysSettingsKeys("CB_OnlineBankingMaxAccounts");
        
        public static MesaSysSettingsKeys CB_LawToolBoxTurnedOn { get; } = new MesaSysSettingsKeys("CB_LawToolBoxTurnedOn");
        public static MesaSysSettingsKeys CB_SplitBillingTurnedOn { get; } = new MesaSysSettingsKeys("CB_SplitBillingTurnedOn");
        public static MesaSysSettingsKeys CB_MatterSeparator { get; } = new MesaSysSettingsKeys("CB_MatterSeparator");
        public static MesaSysSettingsKeys CB_ClientNumberField { get; } = new MesaSysSettingsKeys("CB_ClientNumberField");
        public static MesaSysSettingsKeys CB_MatterNumberField { get; } = new MesaSysSettingsKeys("CB_MatterNumberField");
        public static MesaSysSettingsKeys CB_MatterClientNumberField { get; } = new MesaSysSettingsKeys("CB_MatterClientNumberField");
        public static MesaSysSettingsKeys CB_MatterResultField { get; } = new MesaSysSettingsKeys("CB_MatterResultField");
        public static MesaSysSettingsKeys CB_EnableImportModeDate { get; } = new MesaSysSettingsKeys("CB_EnableImportModeDate");
        public static MesaSysSettingsKeys CB_ImportModeUsers { get; } = new MesaSysSettingsKeys("CB_ImportModeUsers");
        /// <summary>
        /// ConflictCheck_MaxRows and the keys after it carry no type or default value; the class
        /// records only the key text, and interpreting the stored value is up to the caller.
        /// </summary>
        public static MesaSysSettingsKeys ConflictCheck_MaxRows { get; } = new MesaSysSettingsKeys("ConflictCheck_MaxRows");
        public static MesaSysSettingsKeys EnableAutoTimeCapture { get; } = new MesaSysSettingsKeys("EnableAutoTimeCapture");

        public static MesaSysSettingsKeys EnableSecureChat { get; } = new MesaSysSettingsKeys("EnableSecureChat");
        public static MesaSysSettingsKeys SecureTextMessagesCluster { get; } = new MesaSysSettingsKeys("SecureTextMessagesCluster");
        public static MesaSysSettingsKeys BillableEventMinimumTimeEmail { get; } = new MesaSysSettingsKeys("BillableEventMinimumTimeEmail");
        public static MesaSysSettingsKeys BillableEventMinimumTimeTextMsg { get; } = new MesaSysSettingsKeys("BillableEventMinimumTimeTextMsg");
        public static MesaSysSettingsKeys BillableEventMinimumTimePhoneCall { get; } = new MesaSysSettingsKeys("BillableEventMinimumTimePhoneCall");
        public static MesaSysSettingsKeys SecureChatIntroMsg { get; } = new MesaSysSettingsKeys("SecureChatIntroMsg");
        public static MesaSysSettingsKeys SecureChatEndMsg { get; } = new MesaSysSettingsKeys("SecureChatEndMsg");
        public static MesaSysSettingsKeys SecureCallDefaultNumber { get; } = new MesaSysSettingsKeys("SecureCallDefaultNumber");
        public static MesaSysSettingsKeys OnlyForwardSecureDefault { get; } = new MesaSysSettingsKeys("OnlyForwardSecureDefault");

        public static MesaSysSettingsKeys BillableEventActivitiesContactField { get; } = new MesaSysSettingsKeys("BillableEventActivitiesContactField");
        public static MesaSysSettingsKeys BillableEventActivitiesDescField { get; } = new MesaSysSettingsKeys("BillableEventActivitiesDescField");
        public static MesaSysSettingsKeys BillableEventTaskDefaultDuration { get; } = new MesaSysSettingsKeys("BillableEventTaskDefaultDuration");
        public static MesaSysSettingsKeys BillableEventAllDayDefaultDuration { get; } = new MesaSysSettingsKeys("BillableEventAllDayDefaultDuration");
        
        /// <summary>
        /// A new key can be added anywhere after the dictionary declaration, as long as its string
        /// is not already used in this class.
        /// </summary>
        public static MesaSysSettingsKeys SystemLogExpirationLength { get; } = new MesaSysSettingsKeys("SystemLogExpirationLength");
    }
    /// <summary>
    /// https://stackoverflow.com/questions/424366/string-enums-in-c-sharp
    /// </summary>
    public sealed class RegistryKeys : StringEnum
    {
        #region Enum
        /// <summary>
        /// RegistryKeys has its own static dictionary, separate from every other class here, and
        /// the same rule applies: it must be declared before the key properties.
        /// </summary>
        private static Dictionary<string, RegistryKeys> InstanceDictionary { get; } = new Dictionary<string, RegistryKeys>();
        /// <summary>
        /// As with the other classes, reusing a string here throws ArgumentException when the type
        /// is first initialized.
        /// </summary>
        private RegistryKeys(string value) : base(value)
        {
            InstanceDictionary.Add(value, this);
        }
        
        /// <summary>
        /// Exact, case-sensitive lookup in the RegistryKeys dictionary only; text registered by
        /// another class, such as "NumDaysOnUpdate", throws InvalidCastException here.
        /// </summary>
        public static explicit operator RegistryKeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out RegistryKeys result))
            {
                return result;
            }
            throw new InvalidCastException();
        }
        #endregion

        /// <summary>
        /// Strings again equal their property names, so ToString on any of these keys can be cast
        /// back to RegistryKeys.
        /// </summary>
        public static RegistryKeys UserSettings { get; } = new RegistryKeys("UserSettings");
        public static RegistryKeys UserDeviceId { get; } = new RegistryKeys("UserDeviceId");
        public static RegistryKeys DeviceVerification { get; } = new RegistryKeys("DeviceVerification");
        /// <summary>
        /// (RegistryKeys)"DefaultBillingRate" yields this instance, never
        /// MesaSysSettingsKeys.DefaultBillingRate, because the cast's target type decides which
        /// dictionary is searched.
        /// </summary>
        public static RegistryKeys DefaultBillingRate { get; } = new RegistryKeys("DefaultBillingRate");
        public static RegistryKeys Office365 { get; } = new RegistryKeys("Office365");
        public static RegistryKeys Activities { get; } = new RegistryKeys("Activities");
        public static RegistryKeys UserMailServerSettings { get; } = new RegistryKeys("UserMailServerSettings");
        public static RegistryKeys Dashboard { get; } = new RegistryKeys("Dashboard");

    }
    /// <summary>
    /// https://stackoverflow.com/questions/424366/string-enums-in-c-sharp
    /// </summary>
    public sealed class RegistrySubkeys : StringEnum
    {
        #region Enum
        /// <summary>
        /// RegistrySubkeys keeps its own registry, so its strings need to be unique only within
        /// this class.
        /// </summary>
        private static Dictionary<string, RegistrySubkeys> InstanceDictionary { get; } = new Dictionary<string, RegistrySubkeys>();
        /// <summary>
        /// Registers each subkey at type initialization; a repeated string would stop the whole
        /// class from initializing.
        /// </summary>
        private RegistrySubkeys(string value) : base(value)
        {
            InstanceDictionary.Add(value, this);
        }
        public static explicit operator RegistrySubkeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out RegistrySubkeys result))
            {
                return result;
            }
            throw new InvalidCastException();
        }
        #endregion

        /// <summary>
        /// Each string equals its property name here too, so ToString and the cast round-trip for
        /// every subkey.
        /// </summary>
        public static RegistrySubkeys BillingRate { get; } = new RegistrySubkeys("BillingRate");
        public static RegistrySubkeys PhoneMobile { get; } = new RegistrySubkeys("PhoneMobile");
        public static RegistrySubkeys PhoneExtension { get; } = new RegistrySubkeys("PhoneExtension");
        public static RegistrySubkeys TimeZoneId { get; } = new RegistrySubkeys("TimeZoneId");
        public static RegistrySubkeys DisplayName { get; } = new RegistrySubkeys("DisplayName");
        public static RegistrySubkeys PersonalColor { get; } = new RegistrySubkeys("PersonalColor");
        public static RegistrySubkeys StaffCategory { get; } = new RegistrySubkeys("StaffCategory");
        public static RegistrySubkeys AddFollowup { get; } = new RegistrySubkeys("AddFollowup");
        public static RegistrySubkeys Email { get; } = new RegistrySubkeys("Email");
        public static RegistrySubkeys EmailSignature { get; } = new RegistrySubkeys("EmailSignature");
        public static RegistrySubkeys UseSupernovaForEmails { get; } = new RegistrySubkeys("UseSupernovaForEmails");
        public static RegistrySubkeys UseAutomaticTimers { get; } = new RegistrySubkeys("UseAutomaticTimers");
        /// <summary>
        /// LastWrite, CacheBits, IsExpired and the keys after them have Alias and SystemAdmin
        /// counterparts below. Each variant is a distinct string, so all of them register and a
        /// cast picks out exactly one.
        /// </summary>
        public static RegistrySubkeys LastWrite { get; } = new RegistrySubkeys("LastWrite");
        public static RegistrySubkeys CacheBits { get; } = new RegistrySubkeys("CacheBits");
        public static RegistrySubkeys IsExpired { get; } = new RegistrySubkeys("IsExpired");
        public static RegistrySubkeys SubscriptionId { get; } = new RegistrySubkeys("SubscriptionId");
        public static RegistrySubkeys SubscriptionExpiresOn { get; } = new RegistrySubkeys("SubscriptionExpiresOn");
        public static RegistrySubkeys OutlookUserId { get; } = new RegistrySubkeys("OutlookUserId");
        public static RegistrySubkeys OutlookUserName { get; } = new RegistrySubkeys("OutlookUserName");
        public static RegistrySubkeys OutlookEmail { get; } = new RegistrySubkeys("OutlookEmail");
        public static RegistrySubkeys RemainingAccessTokenGetAttempts { get; } = new RegistrySubkeys("RemainingAccessTokenGetAttempts");
        public static RegistrySubkeys AliasLastWrite { get; } = new RegistrySubkeys("AliasLastWrite");
        public static RegistrySubkeys AliasCacheBits { get; } = new RegistrySubkeys("AliasCacheBits");
        public static RegistrySubkeys IsAliasExpired { get; } = new RegistrySubkeys("IsAliasExpired");
        public static RegistrySubkeys AliasOutlookUserId { get; } = new RegistrySubkeys("AliasOutlookUserId");
        public static RegistrySubkeys AliasOutlookUserName { get; } = new RegistrySubkeys("AliasOutlookUserName");
        public static RegistrySubkeys AliasOutlookEmail { get; } = new RegistrySubkeys("AliasOutlookEmail");
        public static RegistrySubkeys AliasRemainingAccessTokenGetAttempts { get; } = new RegistrySubkeys("AliasRemainingAccessTokenGetAttempts");
        public static RegistrySubkeys SystemAdminEmailLastWrite { get; } = new RegistrySubkeys("SystemAdminEmailLastWrite");
        public static RegistrySubkeys SystemAdminEmailCacheBits { get; } = new RegistrySubkeys("SystemAdminEmailCacheBits");
        public static RegistrySubkeys IsSystemAdminEmailExpired { get; } = new RegistrySubkeys("IsSystemAdminEmailExpired");
        public static RegistrySubkeys SystemAdminOutlookUserId { get; } = new RegistrySubkeys("SystemAdminOutlookUserId");
        public static RegistrySubkeys SystemAdminOutlookUserName { get; } = new RegistrySubkeys("SystemAdminOutlookUserName");
        public static RegistrySubkeys SystemAdminOutlookEmail { get; } = new RegistrySubkeys("SystemAdminOutlookEmail");
        public static RegistrySubkeys SystemAdminEmailRemainingAccessTokenGetAttempts { get; } = new RegistrySubkeys("SystemAdminEmailRemainingAccessTokenGetAttempts");
        /// <summary>
        /// UserName, Password, Host, Port and the following entries hold only key names; no value
        /// is attached to any of them in this class.
        /// </summary>
        public static RegistrySubkeys UserName { get; } = new RegistrySubkeys("UserName");
        public static RegistrySubkeys Password { get; } = new RegistrySubkeys("Password");
        public static RegistrySubkeys OutboundEmailAddress { get; } = new RegistrySubkeys("OutboundEmailAddress");
        public static RegistrySubkeys Host { get; } = new RegistrySubkeys("Host");
        public static RegistrySubkeys Port { get; } = new RegistrySubkeys("Port");
        public static RegistrySubkeys UseTLS { get; } = new RegistrySubkeys("UseTLS");
        public static RegistrySubkeys TaskFrameUserFilter { get; } = new RegistrySubkeys("TaskFrameUserFilter");
        public static RegistrySubkeys TaskFrameCompletedFilter { get; } = new RegistrySubkeys("TaskFrameCompletedFilter");
        public static RegistrySubkeys TaskFrameLastVisitedBoard { get; } = new RegistrySubkeys("TaskFrameLastVisitedBoard");
        public static RegistrySubkeys DefaultDashboard { get; } = new RegistrySubkeys("DefaultDashboard");
        public static RegistrySubkeys EnableSigWithCBSign { get; } = new RegistrySubkeys("EnableSigWithCBSign");
        /// <summary>
        /// The string is matched exactly as written, so a lookup must use this same spelling,
        /// "ConfigureNotifcationInAlerts", for the cast to succeed.
        /// </summary>
        public static RegistrySubkeys ConfigureNotifcationInAlerts { get; } = new RegistrySubkeys("ConfigureNotifcationInAlerts");
        public static RegistrySubkeys NotificationDocumentFullySigned { get; } = new RegistrySubkeys("NotificationDocumentFullySigned");
        public static RegistrySubkeys NotificationSignatureRequest { get; } = new RegistrySubkeys("NotificationSignatureRequest");
        public static RegistrySubkeys NotificationEnvelope { get; } = new RegistrySubkeys("NotificationEnvelope");
    }
    /// <summary>
    /// A one-key string enum with its own dictionary, built the same way as the classes above.
    /// </summary>
    public sealed class UserPermissionsKeys : StringEnum
    {
        #region Enum
        private static Dictionary<string, UserPermissionsKeys> InstanceDictionary { get; } = new Dictionary<string, UserPermissionsKeys>();
        /// <summary>
        /// The private constructor registers the key, so GridSettings below is the only
        /// UserPermissionsKeys value that can exist.
        /// </summary>
        private UserPermissionsKeys(string value) : base(value)
        {
            InstanceDictionary.Add(value, this);
        }
        public static explicit operator UserPermissionsKeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out UserPermissionsKeys result))
            {
                return result;
            }
            throw new InvalidCastException();
        }
        #endregion

        /// <summary>
        /// Here the string differs from the property name: GridSettings.ToString() returns
        /// "Defaults", and (UserPermissionsKeys)"GridSettings" throws InvalidCastException because
        /// only "Defaults" is registered.
        /// </summary>
        public static UserPermissionsKeys GridSettings { get; } = new UserPermissionsKeys("Defaults");
    }
    /// <summary>
    /// Another one-key string enum, separate from UserPermissionsKeys and with its own dictionary.
    /// </summary>
    public sealed class UserPermissionsSubkeys : StringEnum
    {
        #region Enum
        private static Dictionary<string, UserPermissionsSubkeys> InstanceDictionary { get; } = new Dictionary<string, UserPermissionsSubkeys>();
        private UserPermissionsSubkeys(string value) : base(value)
        {
            InstanceDictionary.Add(value, this);
        }
        public static explicit operator UserPermissionsSubkeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out UserPermissionsSubkeys result))
            {
                return result;
            }
            throw new InvalidCastException();
        }
        #endregion

        /// <summary>
        /// The text is "GridSettings", not the property name, so that is what ToString writes and
        /// what the cast accepts. UserPermissionsKeys.GridSettings carries "Defaults", so the two
        /// are not interchangeable.
        /// </summary>
        public static UserPermissionsSubkeys SetSystemDefaultGridSettings { get; } = new UserPermissionsSubkeys("GridSettings");
    }
}
