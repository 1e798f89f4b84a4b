/*
 * Builds the body of a Payrix transaction request from a dollar amount, which the constructor
 * converts once.
 */
using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// The body of a Payrix transaction (txns) request: total in cents
    /// </summary>
    public class PayrixChargeRequest
    {
        [JsonProperty("merchant")]
        public string Merchant { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("type")]
        public int Type { get; set; }
        [JsonProperty("origin")]
        public int Origin { get; set; }
        [JsonProperty("total")]
        public long Total { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// Newtonsoft's default settings write null items as a JSON null rather than leaving the
        /// key out.
        /// </summary>
        [JsonProperty("items")]
        public PayrixChargeItem[] Items { get; set; }

        public PayrixChargeRequest(string token, string merchant, int type, int origin, decimal amountInDollars, PayrixChargeItem[] items = null, string description = "")
        {
            Token = token;
            Merchant = merchant;
            Type = type;
            Origin = origin;
            // The decimal-to-long cast truncates toward zero: 12.34 becomes 1234, and 12.345 also
            // becomes 1234 rather than 1235. A result outside the long range throws
            // OverflowException.
            Total = (long)(amountInDollars * 100m);
            Items = items;
            Description = description;
        }
    }
}
