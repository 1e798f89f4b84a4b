namespace Models
{
    /// <summary>
    /// One Flot series: its label and its data (a value, or an array of [x, y] points)
    /// </summary>
    public class FlotData
    {
        public string label { get; set; }
        /// <summary>
        /// Typed as object, so each value is serialized in whatever shape is assigned.
        /// </summary>
        public object data { get; set; }
        public object curvedLines { get; set; }
    }
}
