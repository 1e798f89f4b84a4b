using MesaUtilities;
using Newtonsoft.Json;

/*********************************************************************
* Purpose : This is what gets sent when a List of fields are
*        requested via an api witha JSON parameter.
*                    
*********************************************************************/
namespace Models
{
    public class WebFormFieldListResponse : WebFormBaseResponse
    {
        /// <summary>
        /// Fields is not created here, so it serializes as null unless set.
        /// </summary>
        [JsonProperty("fields")]
        public WebFormField[] Fields { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }
    }
}
