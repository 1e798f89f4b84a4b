/*
 * Gives twelve protected accounts fixed negative ids, from -1 down to -12 with no gaps.
 */
namespace MesaUtilities
{
    public enum ProtectedAccounts
    {
        UnallocatedFeesReceived = -12,
        FinanceChargeIncome = -11,
        SalesTaxLiability = -10,
        MatterExpensesAdvanced = -9,
        VendorBillOverpayments = -8,
        ClientOverpayments = -7,
        RetainedEarnings = -6,
        PendingTrustToOperating = -5,
        PendingOperatingToTrust = -4,
        TrustLiability = -3,
        UndepositedFundsTrust = -2,
        UndepositedFunds = -1
    }

}
