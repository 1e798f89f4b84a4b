namespace MesaUtilities
{
    /// <summary>
    /// Object types of the billing tables
    /// </summary>
    public enum CBTableEnum
    {
        Invoice = InvoiceFields.ObjectType,
        BillingEntry = ProductLineItemFields.ObjectType,
        ConsolidatedBill = ConsolidatedBillFields.ObjectType
    }
}
