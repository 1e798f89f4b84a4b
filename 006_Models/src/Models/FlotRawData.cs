namespace Models
{
    /// <summary>
    /// The raw values of one series, keyed by the category's stored value
    /// </summary>
    public class FlotRawData
    {
        public string label { get; set; }
        /// <summary>
        /// Typed as object, so the assigned shape is serialized as it stands.
        /// </summary>
        public object data { get; set; }
    }
}
