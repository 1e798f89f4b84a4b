/*
 * Declares plain data holders for a payment service: two settings classes and several records
 * whose properties Newtonsoft.Json maps to lower-case JSON keys. PayrixSettings and PayrixKeys
 * mark each property with a SettingData attribute carrying a string key, and they are joined
 * through PayrixSettings.Keys. PayrixCharge, PayrixFund, PayrixPayout and PayrixMerchant differ
 * only in which JSON fields they take and how each one is typed. None of them has constructors or
 * validation. Properties start at the language defaults (null, 0, false) until a serializer or
 * caller sets them.
 */
using Newtonsoft.Json;
using System;

namespace MesaUtilities
{
    /// <summary>
    /// Settings group for the payment integration; each SettingData attribute ties a property to
    /// its named setting key. Keys has no SettingData attribute of its own, because PayrixKeys is
    /// itself a separate SettingsDataObject, and IsAuthorized is computed rather than stored.
    /// </summary>
    [SettingsDataObject]
   public class PayrixSettings
    {
        [SettingData("Payrix_CompanyName")]
        public string CompanyName { get; set; }
        [SettingData("Payrix_CompanyLogo")]
        public string CompanyLogo { get; set; }
        [SettingData("Payrix_OperatingAccount")]
        public string  OperatingAccount{ get; set; }
        [SettingData("Payrix_OperatingGeneralLedgerAccount")]
        public string  OperatingGLAccount { get; set; }
        [SettingData("Payrix_TrustAccount")]
        public string TrustAccount { get; set; }
        [SettingData("Payrix_TrustGeneralLedgerAccount")]
        public string  TrustGLAccount { get; set; }
        [SettingData("Payrix_OnlyMakePaymentsFromTrust")]
        public bool OnlyMakePaymentsFromTrust { get; set; }
        [SettingData("Payrix_DisburseFundsAccount")]
        public bool DisburseFundsAccount { get; set; }
        [SettingData("Payrix_DisburseFundsBankAccount")]
        public bool DisburseFundsBankAccount { get; set; }
        /// <summary>
        /// Read-only and derived from Keys. It is false when Keys is null or MerchantApiKey is null
        /// or "", and true otherwise. For example, a key of " " gives true because IsNullOrEmpty
        /// does not trim whitespace. Setting the other keys alone never makes it true.
        /// </summary>
        public bool IsAuthorized { get { return (Keys == null || string.IsNullOrEmpty(Keys.MerchantApiKey)) ? false : true;} }
        /// <summary>
        /// May be null, which IsAuthorized treats as not authorized, so callers reading Keys
        /// members must check for null first.
        /// </summary>
        public PayrixKeys Keys { get; set; }
    }

    /// <summary>
    /// JSON shape of one transaction record; each JsonProperty name must match the incoming key
    /// exactly as written, or that value is left at its default.
    /// </summary>
    public class PayrixCharge
    {
        [JsonProperty("id")]
        public string Id { get; set; } 
        /// <summary>
        /// Non-nullable, so a JSON null here makes Newtonsoft throw while deserializing, whereas
        /// Modified below is nullable and accepts null.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; } 
        [JsonProperty("modified")]
        public DateTime? Modified { get; set; } 
        [JsonProperty("creator")]
        public string Creator { get; set; } 
        [JsonProperty("modifier")]
        public string Modifier { get; set; } 
        [JsonProperty("merchant")]
        public string Merchant { get; set; } 
        [JsonProperty("token")]
        public string Token { get; set; } 
        /// <summary>
        /// Lower-case C# name kept as is; the JsonProperty attribute, not the property name,
        /// decides the JSON key.
        /// </summary>
        [JsonProperty("payment")]
        public string payment { get; set; } 
        [JsonProperty("fortxn")]
        public string Fortxn { get; set; } 
        [JsonProperty("fromtxn")]
        public string Fromtxn { get; set; } 
        [JsonProperty("batch")]
        public string Batch { get; set; } 
        [JsonProperty("subscription")]
        public string Subscription { get; set; } 
        /// <summary>
        /// Enum-typed; Newtonsoft's default handling reads an enum from either its numeric value or
        /// its member name. A value with no matching member can still land as an undefined number.
        /// </summary>
        [JsonProperty("type")]
        public PayrixTransactionType Type { get; set; } 
        [JsonProperty("expiration")]
        public string Expiration { get; set; } 
        [JsonProperty("currency")]
        public string Currency { get; set; } 
        [JsonProperty("platform")]
        public string Platform { get; set; } 
        [JsonProperty("authDate")]
        public string AuthDate { get; set; } 
        [JsonProperty("authCode")]
        public string AuthCode { get; set; } 
        [JsonProperty("captured")]
        public string Captured { get; set; } 
        [JsonProperty("settled")]
        public string Settled { get; set; } 
        [JsonProperty("settledCurrency")]
        public string SettledCurrency { get; set; } 
        /// <summary>
        /// Amount fields here mix int?, int and long; nullable ones accept JSON null, while the
        /// non-nullable Total fails on null and holds larger values than the int fields.
        /// </summary>
        [JsonProperty("settledTotal")]
        public int? SettledTotal { get; set; } 
        [JsonProperty("allowPartial")]
        public int AllowPartial { get; set; } 
        [JsonProperty("order")]
        public string Order { get; set; } 
        [JsonProperty("description")]
        public string Description { get; set; } 
        [JsonProperty("descriptor")]
        public string Descriptor { get; set; } 
        [JsonProperty("terminal")]
        public string Terminal { get; set; } 
        [JsonProperty("terminalCapability")]
        public int? TerminalCapability { get; set; } 
        [JsonProperty("entryMode")]
        public int? EntryMode { get; set; } 
        [JsonProperty("origin")]
        public int Origin { get; set; } 
        [JsonProperty("tax")]
        public int? Tax { get; set; } 
        [JsonProperty("total")]
        public long Total { get; set; } 
        [JsonProperty("cashback")]
        public int? Cashback { get; set; } 
        [JsonProperty("authorization")]
        public string Authorization { get; set; } 
        [JsonProperty("approved")]
        public int? Approved { get; set; } 
        [JsonProperty("cvv")]
        public string Cvv { get; set; } 
        [JsonProperty("swiped")]
        public int Swiped { get; set; } 
        [JsonProperty("emv")]
        public int Emv { get; set; } 
        [JsonProperty("signature")]
        public int Signature { get; set; } 
        [JsonProperty("first")]
        public string First { get; set; } 
        [JsonProperty("middle")]
        public string Middle { get; set; } 
        [JsonProperty("last")]
        public string Last { get; set; } 
        [JsonProperty("company")]
        public string Company { get; set; } 
        [JsonProperty("email")]
        public string Email { get; set; } 
        [JsonProperty("address1")]
        public string Address1 { get; set; } 
        [JsonProperty("address2")]
        public string Address2 { get; set; } 
        [JsonProperty("city")]
        public string City { get; set; } 
        [JsonProperty("state")]
        public string State { get; set; } 
        [JsonProperty("zip")]
        public string Zip { get; set; } 
        [JsonProperty("country")]
        public string Country { get; set; } 
        [JsonProperty("phone")]
        public string Phone { get; set; } 
        [JsonProperty("status")]
        public PayrixTransactionStatus Status { get; set; } 
        [JsonProperty("refunded")]
        public int? Refunded { get; set; } 
        [JsonProperty("reserved")]
        public int? Reserved { get; set; } 
        /// <summary>
        /// Unlike PayrixMerchant, which keeps inactive and frozen as raw ints, this record types
        /// inactive as an enum.
        /// </summary>
        [JsonProperty("inactive")]
        public PayrixActiveStatus Inactive { get; set; }
        /// <summary>
        /// Has no JsonProperty attribute, so with default serializer settings it is still written
        /// and read under its own name "IsFirstCharge". Nothing in this class sets it.
        /// </summary>
        public bool IsFirstCharge { get; set; }
        [JsonProperty("funded")]
        public string Funded { get; set; }
    }

    /// <summary>
    /// Balance record for an entity. Reserved, Pending, Available and Total are separate long
    /// fields, and nothing here checks that they add up to one another.
    /// </summary>
    public class PayrixFund
    {
        [JsonProperty("id")]
        public string Id { get; set; } 
        [JsonProperty("created")]
        public DateTime Created { get; set; } 
        [JsonProperty("modified")]
        public DateTime? Modified { get; set; } 
        [JsonProperty("creator")]
        public string Creator { get; set; } 
        [JsonProperty("modifier")]
        public string Modifier { get; set; } 
        [JsonProperty("entity")]
        public string Entity { get; set; } 
        [JsonProperty("currency")]
        public string Currency { get; set; } 
        [JsonProperty("reserved")]
        public long Reserved { get; set; } 
        [JsonProperty("pending")]
        public long Pending { get; set; } 
        [JsonProperty("available")]
        public long Available { get; set; } 
        [JsonProperty("total")]
        public long Total { get; set; } 
        [JsonProperty("inactive")]
        public PayrixActiveStatus Inactive { get; set; } 
        /// <summary>
        /// Frozen is an enum here, alongside the enum-typed Inactive status.
        /// </summary>
        [JsonProperty("frozen")]
        public PayrixFrozenStatus Frozen { get; set; }
    }

    /// <summary>
    /// Describes a scheduled payout. Schedule is a raw int and Start a string, so the code does no
    /// date or schedule parsing and leaves that to the caller.
    /// </summary>
    public class PayrixPayout
    {
        [JsonProperty("id")]
        public string Id { get; set; } 
        [JsonProperty("created")]
        public DateTime Created { get; set; } 
        [JsonProperty("modified")]
        public DateTime? Modified { get; set; } 
        [JsonProperty("creator")]
        public string Creator { get; set; } 
        [JsonProperty("modifier")]
        public string Modifier { get; set; } 
        [JsonProperty("login")]
        public string Login { get; set; } 
        [JsonProperty("account")]
        public string Account { get; set; } 
        [JsonProperty("entity")]
        public string Entity { get; set; } 
        [JsonProperty("payoutFlow")]
        public string PayoutFlow { get; set; } 
        [JsonProperty("name")]
        public string Name { get; set; } 
        [JsonProperty("description")]
        public string Description { get; set; } 
        [JsonProperty("schedule")]
        public int Schedule { get; set; } 
        [JsonProperty("start")]
        public string Start { get; set; } 
        [JsonProperty("currency")]
        public string Currency { get; set; } 
        [JsonProperty("um")]
        public string Um { get; set; } 
        [JsonProperty("amount")]
        public long Amount { get; set; } 
        /// <summary>
        /// Long-valued field, mapped from the JSON key "float", which is a C# keyword only as a
        /// type name and so works fine as a key string.
        /// </summary>
        [JsonProperty("float")]
        public long Float { get; set; } 
        [JsonProperty("billing")]
        public string Billing { get; set; } 
        [JsonProperty("inactive")]
        public PayrixActiveStatus Inactive { get; set; } 
        [JsonProperty("frozen")]
        public PayrixFrozenStatus Frozen { get; set; }
    }

    /// <summary>
    /// Merchant record. Here Modified is a non-nullable DateTime, unlike the other records, so a
    /// null "modified" value fails to deserialize; only LastActivity allows null.
    /// </summary>
    public class PayrixMerchant
    {
        [JsonProperty("id")]
        public string Id { get; set; } 
        [JsonProperty("created")]
        public DateTime Created { get; set; } 
        [JsonProperty("modified")]
        public DateTime Modified { get; set; } 
        [JsonProperty("creator")]
        public string Creator { get; set; } 
        [JsonProperty("modifier")]
        public string Modifier { get; set; } 
        [JsonProperty("lastActivity")]
        public DateTime? LastActivity { get; set; } 
        /// <summary>
        /// Nested object, deserialized into PayrixEntity rather than kept as an id string as in the
        /// other records' entity fields.
        /// </summary>
        [JsonProperty("entity")]
        public PayrixEntity Entity { get; set; } 
        [JsonProperty("dba")]
        public string Dba { get; set; } 
        [JsonProperty("new")]
        public int New { get; set; } 
        [JsonProperty("established")]
        public string Established { get; set; } 
        [JsonProperty("annualCCSales")]
        public int AnnualCCSales { get; set; } 
        [JsonProperty("avgTicket")]
        public int AvgTicket { get; set; } 
        [JsonProperty("amex")]
        public string Amex { get; set; } 
        [JsonProperty("discover")]
        public string Discover { get; set; } 
        [JsonProperty("mcc")]
        public string Mcc { get; set; } 
        [JsonProperty("status")]
        public string Status { get; set; } 
        [JsonProperty("boarded")]
        public string Boarded { get; set; } 
        /// <summary>
        /// Inactive and Frozen are plain ints here rather than the status enums used by charges,
        /// funds and payouts, so comparisons must use numbers.
        /// </summary>
        [JsonProperty("inactive")]
        public int Inactive { get; set; } 
        [JsonProperty("frozen")]
        public int Frozen { get; set; } 
        [JsonProperty("environment")]
        public string Environment { get; set; } 
        [JsonProperty("visaMvv")]
        public string VisaMvv { get; set; } 
        [JsonProperty("chargebackNotificationEmail")]
        public string ChargebackNotificationEmail { get; set; } 
        [JsonProperty("statusReason")]
        public string StatusReason { get; set; } 
        [JsonProperty("totalApprovedSales")]
        public int TotalApprovedSales { get; set; }
    }

    /// <summary>
    /// Pairs a merchant object with an error text. Nothing here requires that only one of the two
    /// is set, so callers should check both.
    /// </summary>
    public class PayrixMerchantCommon
    {
        public PayrixMerchant PayrixMerchant { get; set; }
        public string ErrorMsg { get; set; }
    }
    /// <summary>
    /// Second settings group holding the credentials; PayrixSettings.IsAuthorized looks only at
    /// MerchantApiKey.
    /// </summary>
    [SettingsDataObject]
    public class PayrixKeys
    {
        [SettingData("Payrix_MerchantApiKey")]
        public string MerchantApiKey { get; set; }
        [SettingData("Payrix_TorlaroApiKey")]
        public string TorlaroApiKey { get; set; }
        /// <summary>
        /// Separate setting key from TorlaroApiKey, so each of the two keys is stored and loaded on
        /// its own.
        /// </summary>
        [SettingData("Payrix_TorlaroApiKey_TestMode")]
        public string TorlaroApiKeyForTestMode { get; set; }
        [SettingData("Payrix_PublicKey")]
        public string PublicKey { get; set; }
        [SettingData("Payrix_EntityId")]
        public string PayrixEntityId { get; set; }
    }

}
