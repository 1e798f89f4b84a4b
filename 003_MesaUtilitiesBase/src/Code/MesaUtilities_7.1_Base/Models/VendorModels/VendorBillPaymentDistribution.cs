namespace MesaUtilities.VendorModels
{
    public enum VBPaymentDistributionLockType
    {
        Invalid = -1,
        None = 0,
        ClosingDatePassed = 1,
        InactiveAccount = 2,
        IsReconciled = 3,
        VoidCheck = 4
    }
}
