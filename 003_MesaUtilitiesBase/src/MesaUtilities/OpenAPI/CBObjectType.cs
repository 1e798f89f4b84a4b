namespace MesaUtilities
{
    /// <summary>
    /// Object types of the vendor bill refunds
    /// </summary>
    public static class CBObjectType
    {
        public const int VendorBillRefund = 76;
        public const int VendorBillRefundDistribution = 77;
    }
}
