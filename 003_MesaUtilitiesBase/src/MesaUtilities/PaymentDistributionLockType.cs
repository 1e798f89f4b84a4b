/*
 * Names why a payment distribution is locked, with None (0) for unlocked and -1 invalid.
 */
using System.Dynamic;

namespace MesaUtilities
{
    public enum PaymentDistributionLockType
    {
        Invalid = -1,
        None = 0,
        ClosingDatePassed = 1,
        IsPosted = 2,
        TrustDeposit = 3,
        UnallocatedToTrust = 4,
        PostedUnallocated = 5,
        Reversed = 6,
        InactiveAccount = 7
    }
}
