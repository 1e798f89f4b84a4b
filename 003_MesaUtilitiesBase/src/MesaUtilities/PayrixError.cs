using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// An error Payrix answers a request with
    /// </summary>
    public class PayrixError
    {
        /// <summary>
        /// Only msg is read; any other field in the error JSON is ignored.
        /// </summary>
        [JsonProperty("msg")]
        public string Message { get; set; }
    }
}
