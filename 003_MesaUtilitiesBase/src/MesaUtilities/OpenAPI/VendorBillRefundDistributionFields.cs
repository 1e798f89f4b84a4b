namespace MesaUtilities
{
    /// <summary>
    /// Item types of the vendor bill refund distribution (object type 77) fields
    /// </summary>
    public enum VendorBillRefundDistributionFields
    {
        Amount = 7704,
        VendorBillRefund = 7751,
        VendorBillPaymentUnallocated = 7752
    }
}
