namespace MesaUtilities.VendorModels
{
    /// <summary>
    /// The part of a vendor bill payment applied to one vendor bill
    /// </summary>
    public class VendorBillPaymentDistribution
    {
    }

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
