namespace MesaUtilities
{
    /// <summary>
    /// A period of the matter metrics report: its label, year and month or quarter number
    /// </summary>
    public class MatterMetricPeriod
    {
        public string PeriodName { get; set; }
        public int Year { get; set; }
        /// <summary>
        /// Value is the month or quarter number within Year.
        /// </summary>
        public int Value { get; set; }
    }
}
