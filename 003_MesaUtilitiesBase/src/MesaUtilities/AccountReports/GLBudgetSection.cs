using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A section of the budget against actual report and its accounts
    /// </summary>
    public class GLBudgetSection
    {
        public string AccountName { get; set; }
        public List<BudgetWithSubAccountsLineItem> LineItems { get; set; } = new List<BudgetWithSubAccountsLineItem>();
    }
}
