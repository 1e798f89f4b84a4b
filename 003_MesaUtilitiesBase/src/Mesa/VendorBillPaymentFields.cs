namespace Mesa
{
    /// <summary>
    /// Fields (item types) of a vendor bill payment (object type 76)
    /// </summary>
    public enum VendorBillPaymentFields
    {
        VendorId = 7601,
        AccountId = 7602,
        Amount = 7603,
        ReferenceNumber = 7604,
        Notes = 7605
    }
}
