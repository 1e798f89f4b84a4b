using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// The card a LawPay (AffiniPay) charge was made on
    /// </summary>
    public class LawPayChargeMethod
    {
        /// <summary>
        /// JsonProperty fixes the JSON names, so the C# properties can be renamed freely.
        /// </summary>
        [JsonProperty("number")]
        public string CardNumber { get; set; }
        [JsonProperty("card_type")]
        public string CardType { get; set; }
        [JsonProperty("name")]
        public string CardholderName { get; set; }
    }
}
