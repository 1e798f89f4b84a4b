using Newtonsoft.Json;

/*********************************************************************
* Purpose : This is what gets sent when a Token is requested 
*            
*********************************************************************/
namespace Models
{  
    public class WebFormTokenReponse : WebFormBaseResponse
    {
        /// <summary>
        /// Sent as token alongside the inherited success and error keys.
        /// </summary>
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
