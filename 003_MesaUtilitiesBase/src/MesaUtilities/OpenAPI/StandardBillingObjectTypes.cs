namespace MesaUtilities
{
    /// <summary>
    /// Object types that checks are written for and to
    /// </summary>
    public enum StandardBillingObjectTypes
    {
        VendorGroup = CompanyFields.ObjectType,
        TrustTransaction = TransactionFields.ObjectType,
        Receipt = RefundFields.ObjectType,
        VendorBill = CBConvert.ObjectType.VendorBillPayment,
        Trust = 72,
        Vendor = 73
    }
}
