using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/*********************************************************************
* Purpose : ModelBinder for fields that we want to send to the server
*            
*********************************************************************/
namespace Models
{
    public class WF_SaveFieldValues
    {
        public int ActionId { get; set; }
        public int StatusId { get; set; }
        /// <summary>
        /// Fields stays null when not set; ActionId and StatusId default to 0.
        /// </summary>
        public WF_Field[] Fields { get; set; }
    }
}
