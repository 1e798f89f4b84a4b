namespace Models
{
    /// <summary>
    /// Defines the types of fields that can appear in a workflow form.
    /// </summary>
    public enum CBWFfieldTypes
    {
        /// <summary>
        /// INVALID is -1 and LABEL is 0, so an unset field type reads as LABEL.
        /// </summary>
        INVALID = -1,
        LABEL = 0,
        TEXT = 1,
        DATE = 2,
        DATETIME = 3,
        RADIO = 4,
        CHECKBOX = 5,
        DROPDOWN = 6,
        LOOKUP = 7,
        MEMO = 8,
        LINK = 9,
        ACTION = 10
    }
}
