using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// Represents a specific setting (i.e. Default Transaction Date) on Clio's preferences
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// The unique identifier for this setting
        /// </summary>
        public int SettingsId { get; set; }

        /// <summary>
        /// The key for the group in which this setting is stored
        /// </summary>
        public string GroupKey { get; set; }

        /// <summary>
        /// The key for the sub group in which this setting is stored
        /// </summary>
        public string SubGroupKey { get; set; }

        /// <summary>
        /// The key for this setting
        /// This is what you use to identify the setting.
        /// This is critical because it will be used in the database query that retrieves settings.
        /// </summary>
        public string SettingKey { get; set; }

        /// <summary>
        /// The value of the setting.
        /// Please be sure to convert this as needed when using this member.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// The datatype of this setting. This is used as part of the display mechanism.
        /// I.e. Checkbox, Textfield, etc
        /// </summary>
        public string Datatype { get; set; }

        /// <summary>
        /// Unique identifier for the UI
        /// - = sepearated concatenation of the store's Group.Sub-Group.Key+uid
        /// </summary>
        public string identifier { get; set; }

        /// <summary>
        /// Identifier parsed: Mainly used by PHP, so it can identify what property of the setting it should update
        /// </summary>
        public string objidentifier { get; set; }

        /// <summary>
        /// Any nested CBKeyValuePairs are likely values that should be used for drop downs
        /// </summary>
        public List<CBKeyValuePair> DropDownValues { get; set; }

        /// <summary>
        /// Represents the label that this setting should be shown under the mat
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Represents the tool tip that will be shown for this setting
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// The zero-based index order that this setting should be shown in the settings page
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Helper property that simply checks if the Value is of type String
        /// </summary>
        public bool IsValueStringType => Value != null && (Type.GetTypeCode(Value.GetType()) == TypeCode.String);
        /// <summary>
        /// Gets what should be shown on the checkbox, either checked or not
        /// </summary>
        /// <returns>HTML that'll represent whether is checked or not</returns>
        public string GetCheckedDisplay()
        {
            // Only a string Value can check the box. "True" and "TRUE" match after lowering, but a
            // bool true or the text "1" gives an empty result.
            if(IsValueStringType && ((string)Value).ToLower().Equals("true"))
            {
                return "checked='checked'";
            }

            // An empty result adds no attribute, so it can always be placed inside the tag.
            return "";
        }

        /// <summary>
        /// Gets whether each dropdown value should be selected or not
        /// </summary>
        /// <param name="dropdownValue">The value to check against</param>
        /// <returns>HTML that'll represent whether this dropdown value is selected or not</returns>
        public string GetDropdownValueSelectedDisplay(CBKeyValuePair dropdownValue)
        {
            // Throws if dropdownValue or its Key is null, even when Value is not a string.
            var valueToCheck = dropdownValue.Key.ToLower();

            // The match ignores case on both sides: Value "Monthly" selects a key "MONTHLY".
            if(IsValueStringType && ((string)Value).ToLower().Equals(valueToCheck))
            {
                return "selected='selected'";
            }

            return "";
        }

        /// <summary>
        /// Radio version of GetDropdownValueSelectedDisplay. It uses the same case-insensitive
        /// string match and the same null rule for radioValue and its Key, but emits the checked
        /// attribute.
        /// </summary>
        public string GetRadioValueCheckedDisplay(CBKeyValuePair radioValue)
        {
            var valueToCheck = radioValue.Key.ToLower();

            if(IsValueStringType && ((string)Value).ToLower().Equals(valueToCheck))
            {
                return "checked='checked'";
            }

            return "";
        }
    }
}
