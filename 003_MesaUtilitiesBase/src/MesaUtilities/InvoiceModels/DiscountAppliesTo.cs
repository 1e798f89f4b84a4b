/*
 * Discount scope with Both at 0, so an unset value means Both.
 */
namespace MesaUtilities.InvoiceModels
{
    public enum DiscountAppliesTo
    {
        Both,
        Time,
        Expense
    }
}
