namespace MesaUtilities
{
    /// <summary>
    /// The budget of an account for one period
    /// </summary>
    public class GLBudgetDetails
    {
    }

    /// <summary>
    /// The budget amounts used to fill a new budget
    /// </summary>
    public class GLBudgetPrefillData
    {
    }

    /// <summary>
    /// Actual against budget amounts of an account for one period, as the server formats them
    /// </summary>
    public class GLActualVsBudgetValues
    {
        public int AccountId { get; set; }
        public Interval BudgetInterval { get; set; }
        public string MonthlyActual { get; set; }
        public string MonthlyBudget { get; set; }
        public string MonthlyOverBudget { get; set; }
        public string QuarterlyActual { get; set; }
        public string QuarterlyBudget { get; set; }
        public string QuarterlyOverbud { get; set; }
        public string YearlyActual { get; set; }
        public string YearlyBudget { get; set; }
        public string YearlyOverbud { get; set; }
        public string MonthlyPercentOfBudget { get; set; }
        public string QuarterlyPerOfBud { get; set; }
        public string YearlyPerOfBud { get; set; }
    }

    /// <summary>
    /// The totals of actual against budget amounts of an account for the whole report
    /// </summary>
    public class GLActualVsBudgetTotals
    {
        public int AccountId { get; set; }
        public string MonthlyActualTotal { get; set; }
        public string MonthlyBudgetTotal { get; set; }
        public string MonthlyOverBudTotal { get; set; }
        public string QuarterlyActualTotal { get; set; }
        public string QuarterlyBudgetTotal { get; set; }
        public string QuarterlyOverBudTotal { get; set; }
        public string YearlyActualTotal { get; set; }
        public string YearlyBudgetTotal { get; set; }
        public string YearlyOverBudTotal { get; set; }
        public string MonthlyPerOfBudTotal { get; set; }
        public string QuarterlyPerOfBudTotal { get; set; }
        public string YearlyPerOfBudTotal { get; set; }
    }

    /// <summary>
    /// Actual against budget totals of a parent account with its sub-accounts
    /// </summary>
    public class GLBudgetParentChildTotals
    {
        public decimal ActualTotal { get; set; }
        public decimal BudgetTotal { get; set; }
        public decimal OverBudgetTotal { get; set; }
        public decimal PerOfBudgetTotal { get; set; }
    }
}
