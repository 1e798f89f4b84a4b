using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/*********************************************************************
* Purpose : This file serves to house the model for data in a WF field
*            
*********************************************************************/
namespace Models
{
    /// <summary>
    /// DisplayText and Value are separate, so the shown text can differ from the stored value.
    /// </summary>
    public class WF_FieldsData
    {
        public string DisplayText { get; set; }
        public string Value { get; set; }
        public bool IsSeparator { get; set; }
    }
}
