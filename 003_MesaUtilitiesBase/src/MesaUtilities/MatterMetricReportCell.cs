namespace MesaUtilities
{
    /// <summary>
    /// A cell of the matter metrics report, as shown and as a number
    /// </summary>
    public class MatterMetricReportCell
    {
        public string DisplayValue { get; set; }
        /// <summary>
        /// DataValue holds the plain number; DisplayValue holds the text shown for it.
        /// </summary>
        public decimal DataValue { get; set; }
    }
}
