/*
 * Service and Item equal Time (1) and Expense (2), and their Description labels match, so both
 * names show the same text.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum ProductTypes
    {
        [Description("Time")]
        Time = 1,
        [Description("Expense")]
        Expense = 2,
        [Description("Time")]
        Service = Time,
        [Description("Expense")]
        Item = Expense
    }
}
