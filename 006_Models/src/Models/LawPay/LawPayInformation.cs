/*
 * Newtonsoft.Json targets for LawPay account information: each JsonProperty attribute binds a
 * property to a snake_case JSON name, so the C# name can differ from the JSON one (SuccessEmail
 * reads email_success_to). The root object holds an application name, the user, the merchant and
 * separate arrays of test and live accounts. Each account can be reduced to a view model that
 * keeps only its id and name.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    public class LawPayInformation
    {
        [JsonProperty("application")]
        public string Application { get; set; }

        [JsonProperty("user")]
        public LawPayUserInformation User { get; set; }

        [JsonProperty("merchant")]
        public LawPayMerchantInformation Merchant { get; set; }

        /// <summary>
        /// Test and live accounts arrive as separate arrays; an array stays null when the JSON
        /// omits its key.
        /// </summary>
        [JsonProperty("test_accounts")]
        public LawPayAccount[] TestAccounts { get; set; }

        [JsonProperty("live_accounts")]
        public LawPayAccount[] LiveAccounts { get; set; }
    }

    public class LawPayUserInformation
    {
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("owner")]
        public bool Owner { get; set; }

        /// <summary>
        /// Abilities stay a raw string array; nothing here checks their values.
        /// </summary>
        [JsonProperty("abilities")]
        public string[] Abilities { get; set; }
    }

    public class LawPayMerchantInformation
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("additional_address")]
        public string AdditionalAddress { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("postal_code")]
        public string PostalCode { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("timezone")]
        public string TimeZone { get; set; }

        [JsonProperty("website")]
        public string WebSite { get; set; }

        [JsonProperty("support_email")]
        public string SupportEmail { get; set; }

        [JsonProperty("support_phone")]
        public string SupportPhone { get; set; }

        [JsonProperty("email_success_to")]
        public string SuccessEmail { get; set; }

        [JsonProperty("email_failure_to")]
        public string FailureEmail { get; set; }

        [JsonProperty("reference_required")]
        public bool RefrenceRequired { get; set; }

        [JsonProperty("reference_label")]
        public string ReferenceLable { get; set; }
    }

    public class LawPayAccount
    {
        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("recurring_charges_enabled")]
        public bool RecurringChargesEnabled { get; set; }

        /// <summary>
        /// Nullable, so a missing trust_account leaves null rather than false, unlike
        /// RecurringChargesEnabled.
        /// </summary>
        [JsonProperty("trust_account")]
        public bool? IsTrustAccount { get; set; }
        
        [JsonProperty("public_key")]
        public string PublicKey { get; set; }

        [JsonProperty("secret_key")]
        public string SecretKey { get; set; }

        /// <summary>
        /// Copies only ID and Name; type, currency, the flags and both keys are not carried over,
        /// so the view model holds no key values.
        /// </summary>
        public LawPayAccountViewModel ToViewModel()
        {
            return new LawPayAccountViewModel
            {
                id = this.ID,
                name = this.Name
            };
        }
    }
}
