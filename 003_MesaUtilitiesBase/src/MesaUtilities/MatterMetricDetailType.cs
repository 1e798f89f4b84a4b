namespace MesaUtilities
{
    // Represents the different types of details questions users can ask on CB Metrics
    public enum MatterMetricDetailType
    {
        /// <summary>
        /// Invalid is 0, so an unassigned value reads as Invalid instead of a real metric.
        /// </summary>
        Invalid = 0,
        //Hours Worked techncially represents HOURS PRESONTED
        BillableHours = 1,  // (hours billed OR (hours presented on open invoice + hours written off on open invoice))
        Fees = 2,           // fees billed OR (fees on open invoice + fees written off on open invoice)
        Expenses = 3,       // expenses billed OR (expenses on open invoice + expenses written off on open invoice)
        BillableValue = 4,      // value of billable hours worked
        BilledHours = 5,       // hours billed
        BilledFees = 6,         // fees billed
        ProjectedFees = 7, // fees projected (includes WIP)
    }
}
