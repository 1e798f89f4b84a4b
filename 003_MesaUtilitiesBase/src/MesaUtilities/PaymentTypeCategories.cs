namespace MesaUtilities
{
    /// <summary>
    /// Fixed Payment Types from the developers. Other payment types are decided by the accountant and have a payment type and category id greater than 1000
    /// </summary>
    public enum PaymentTypeCategories
    {
        Invalid = 0,
        Other = 1,
        Cash = 2,
        CreditCard = 3,
        Check = 4,
        Electronic = 5,
        TrustAccount = 6,
        /// <summary>
        /// Aliases share values: Retainer and TrustBankTransfer both equal TrustAccount (6), so
        /// ToString may give any of these names.
        /// </summary>
        Primary = Other,
        TrustBankTransfer = TrustAccount,
        Retainer = TrustAccount
    }
}
