/*
 * Shapes a Payrix JSON reply for Newtonsoft deserialization, mapping each property to its
 * lowercase key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// A Payrix answer: the records (data) or the errors of the request
    /// </summary>
    public class PayrixApiResponse<T>
    {
        [JsonProperty("response")]
        public PayrixApiResponseData<T> Response { get; set; }
        /// <summary>
        /// Errors can come at the top level or inside response, so both lists are read.
        /// </summary>
        [JsonProperty("errors")]
        public List<PayrixError> Errors { get; set; }
    }

    public class PayrixApiResponseData<T>
    {
        [JsonProperty("data")]
        public List<T> Data { get; set; }
        [JsonProperty("errors")]
        public List<PayrixError> Errors { get; set; }
    }

    /// <summary>
    /// The closed subclasses fix T to charges or merchants, so they can be named as deserialization
    /// targets.
    /// </summary>
    public class PayrixApiResponseCharge : PayrixApiResponse<PayrixCharge>
    {
    }

    public class PayrixApiResponseMerchant : PayrixApiResponse<PayrixMerchant>
    {
    }
}
