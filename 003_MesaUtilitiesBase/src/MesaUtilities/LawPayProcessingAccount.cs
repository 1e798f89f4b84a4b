using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// A LawPay (AffiniPay) processing account: the payment fields it requires and the countries it accepts, comma separated
    /// </summary>
    public class LawPayProcessingAccount
    {
        [JsonProperty("id")]
        public string ID { get; set; }
        /// <summary>
        /// Both lists are kept as the raw comma-separated text; callers split them.
        /// </summary>
        [JsonProperty("required_payment_fields")]
        public string RequiredFieldsString { get; set; }
        [JsonProperty("accepted_countries")]
        public string AllowedCountries { get; set; }
    }
}
