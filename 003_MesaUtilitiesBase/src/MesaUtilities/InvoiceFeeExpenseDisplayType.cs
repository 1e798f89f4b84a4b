/*
 * Chooses whether an invoice shows fees, expenses, both or separate bills.
 */
namespace MesaUtilities
{
    public enum InvoiceFeeExpenseDisplayType
    {
        FeesAndExpenses = 0,
        OnlyFees = 1,
        OnlyExpenses = 2,
        SeparateBills = 3
    }
}
