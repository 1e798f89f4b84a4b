/*
 * Describes one workflow form field with its id, label, value, data type string, field type,
 * read-only and required flags, and dropdown choices.
 */
using MesaUtilities;

/*********************************************************************
* Purpose : This file serves to house the model for the main field 
*            
*********************************************************************/
namespace Models
{
    public class WF_Field
    {
        public string FieldId { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// CBWFfieldTypes puts INVALID at -1, so an unset FieldType defaults to 0, which is LABEL.
        /// </summary>
        public CBWFfieldTypes FieldType { get; set; }
        public bool Readonly { get; set; }
        public bool Required { get; set; }
        public DropDownValue[] DropDownValues { get; set; }
    }
}
