namespace Models
{
    /// <summary>
    /// What the page needs besides the Flot data: the chart type, object type, caption, axis labels and any error
    /// </summary>
    public class FlotAdditionalInfo
    {
        /// <summary>
        /// This is a plain string here, not a FlotChartType value.
        /// </summary>
        public string chartType { get; set; }
        public int objectType { get; set; }
        public string errorText { get; set; }
        public string chartLabel { get; set; }
        public string xLabel { get; set; }
        public string yLabel { get; set; }
    }
}
