using Newtonsoft.Json;
using System.Web;

/*********************************************************************
* Purpose : This is what gets sent when a Company Name lookup is done to
*        the URL webform api/company/GetCompanyNameFromCommonName?name={name}              
*                    
*********************************************************************/
namespace Models
{
    public class WebFormCompanyResponse : WebFormBaseResponse
    {
        /// <summary>
        /// Serialized as company, next to the success and error keys inherited from
        /// WebFormBaseResponse.
        /// </summary>
        [JsonProperty("company")]
        public string Company { get; set; }
    }
}
