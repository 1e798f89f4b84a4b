using MesaUtilities;
using Newtonsoft.Json;

/*********************************************************************
* Purpose : Used to respond with the objectid and the any data that was
*         calculated upon save.
*                    
*********************************************************************/
namespace Models
{
    public class SavedObjectResult
    {
        /// <summary>
        /// JsonProperty keeps camel-case keys; SavedDataString goes out as savedData.
        /// </summary>
        [JsonProperty("objectId")]
        public string ObjectId { get; set; }

        [JsonProperty("savedData")]
        public string SavedDataString { get; set; }

        public SavedObjectResult() : base() { }

        /// <summary>
        /// A null saveResult throws NullReferenceException on the ObjectId read; FieldsString is
        /// taken as-is.
        /// </summary>
        public SavedObjectResult(WebFormObjectSaveResult saveResult)
        {
            this.ObjectId = saveResult.ObjectId.ToString();
            this.SavedDataString = saveResult.FieldsString;
        }
    }
}
