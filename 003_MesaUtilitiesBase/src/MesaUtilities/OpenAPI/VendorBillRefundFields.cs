namespace MesaUtilities
{
    /// <summary>
    /// Item types of the vendor bill refund (object type 76) fields
    /// </summary>
    public enum VendorBillRefundFields
    {
        RefundAmount = 7601,
        RefundDate = 7602,
        VendorRefunds = 7603,
        RefundType = 7605,
        ReferenceNumber = 7606,
        Account = 7607,
        Check = 7608,
        Notes = GenericFields.Description,
        Print = RefundFields.ToBePrinted
    }
}
