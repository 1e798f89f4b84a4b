/*
 * Binds a charge response's snake_case JSON keys to these properties through Newtonsoft.Json
 * attributes; a missing created value leaves CreateDate null.
 */
using System;
using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// A charge as LawPay (AffiniPay) answers it
    /// </summary>
    public class LawPayCharge
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("authorization_code")]
        public string AuthorizationCode { get; set; }
        [JsonProperty("created")]
        public DateTime? CreateDate { get; set; }
        [JsonProperty("method")]
        public LawPayChargeMethod PaymentMethod { get; set; }
    }
}
