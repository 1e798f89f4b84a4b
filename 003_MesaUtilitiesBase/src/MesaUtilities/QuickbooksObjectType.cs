/*
 * Names QuickBooks object kinds; 0 is invalid and 1 means none.
 */
namespace MesaUtilities
{
    public enum QuickbooksObjectType
    {
        Invalid = 0,
        None = 1,
        Customer = 2,
        Item = 3,
        Invoice = 4,
        Payment = 5,
        CreditMemo = 6,
        PaymentMethod = 7,
        PaymentDistribution = 8
    }
}
