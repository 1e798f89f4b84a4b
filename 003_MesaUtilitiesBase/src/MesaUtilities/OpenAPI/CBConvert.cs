/*
 * Holds the object type numbers of the billing objects. Invoice and InvoiceConsolidated follow the
 * InvoiceFields and ConsolidatedBillFields constants, and the rest are fixed numbers.
 */
namespace MesaUtilities
{
    /// <summary>
    /// Object types of the billing objects
    /// </summary>
    public static class CBConvert
    {
        public enum ObjectType
        {
            Invoice = InvoiceFields.ObjectType,
            VendorBill = 56,
            VendorBillPayment = 57,
            VendorBillPaymentDistribution = 59,
            Check = 61,
            InvoiceConsolidated = ConsolidatedBillFields.ObjectType,
            VendorBillCredit = 74,
            VendorBillCreditDistribution = 75
        }
    }
}
