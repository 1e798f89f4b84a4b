namespace Mesa
{
    /// <summary>
    /// Fields (item types) of a vendor (object type 73): its "doing business as" name and its bank account for ACH payments
    /// </summary>
    public enum VendorFields
    {
        DBA = 7301,
        AchType = 7302,
        BankRouting = 7303,
        BankAccount = 7304
    }
}
