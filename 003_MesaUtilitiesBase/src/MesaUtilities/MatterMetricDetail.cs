namespace MesaUtilities
{
    /// <summary>
    /// One metric of a period (hours, fees or expenses, for a separator value or in total): actual against budget
    /// </summary>
    public class MatterMetricDetail
    {
        public MatterMetricDetailType DetailType { get; set; }
        public MatterMetricSeparatorType SeparatorType { get; set; }
        public string SeparatorValue { get; set; }
        public decimal ActualValue { get; set; }
        /// <summary>
        /// Actual and budget are held apart; any variance is left to the caller.
        /// </summary>
        public decimal BudgetValue { get; set; }
    }
}
