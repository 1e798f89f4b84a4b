namespace Models
{
    /// <summary>
    /// A legacy chart as the Flot charting script draws it: its series, the raw values behind them, the options and the chart's own information
    /// </summary>
    public class FlotChartModel
    {
        /// <summary>
        /// Names are lowercase because they are serialized as they stand for the charting script.
        /// </summary>
        public FlotData[] flotData { get; set; }
        public FlotRawData[] flotRawData { get; set; }
        public FlotOptions flotOptions { get; set; }
        public FlotAdditionalInfo flotAdditionalInfo { get; set; }
    }
}
