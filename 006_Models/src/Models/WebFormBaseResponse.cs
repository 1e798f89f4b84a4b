/*
 * Defines the JSON reply shapes for web form calls: a base with a success flag and error text, and
 * a derived response that also lists created and updated object results. JsonProperty attributes
 * fix the camelCase key names regardless of the C# property names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;
using System.Web.Hosting;

namespace Models
{
    public class WebFormBaseResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }
    }

    /*********************************************************************
   * Purpose : Main webform sumbitres back may contain multiple
   *          object saves.
   *                    
    *********************************************************************/
    public class WebFormResponse : WebFormBaseResponse
    {

        [JsonProperty("createdObjects")]
        public List<SavedObjectResult> CreatedObjects { get; set; }

        [JsonProperty("updatedObjects")]
        public List<SavedObjectResult> UpdatedObjects { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so results can be added directly and the JSON
        /// carries [] when nothing was saved.
        /// </summary>
        public WebFormResponse() : base()
        {
            this.CreatedObjects = new List<SavedObjectResult>();
            this.UpdatedObjects = new List<SavedObjectResult>();
        }

    }

}
