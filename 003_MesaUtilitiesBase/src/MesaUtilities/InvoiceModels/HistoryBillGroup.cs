using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// Settings for Grouping on the History Bill (Exhibit B)
    /// </summary>
    public enum HistoryBillGroup
    {
        /// <summary>
        /// Numbering is implicit from 0, so inserting a member shifts every later value.
        /// </summary>
        [Description("History Bill")]
        TimeExpense,
        [Description("Exhibit B by Code")]
        TimeExpense_Code,
        [Description("Exhibit B by Date")]
        TimeExpense_Date,
    }
}
