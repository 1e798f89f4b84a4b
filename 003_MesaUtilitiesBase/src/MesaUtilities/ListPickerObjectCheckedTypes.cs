namespace MesaUtilities
{
    /// <summary>
    /// List Picker entry's checked state. 
    /// </summary>
    public enum ListPickerObjectCheckedTypes
    {
        /// <summary>
        /// Invalid is -1, so the default 0 means None rather than an invalid state.
        /// </summary>
        Invalid = -1,
        /// <summary>
        /// None entries are selected
        /// </summary>
        None = 0,
        /// <summary>
        /// All entries are selected
        /// </summary>
        All = 1,
        /// <summary>
        /// Some entries are checked and some are unchecked
        /// </summary>
        Some = 2
    }
}
