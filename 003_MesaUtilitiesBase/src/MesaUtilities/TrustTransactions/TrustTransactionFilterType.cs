/*
 * Filters for trust transactions numbered 0 to 3; an unset value means All.
 */
namespace MesaUtilities.TrustTransactions
{
    public enum TrustTransactionFilterType
    {
        All = 0,
        Client = 1,
        Billable = 2,
        TrustAccount = 3
    }
}
