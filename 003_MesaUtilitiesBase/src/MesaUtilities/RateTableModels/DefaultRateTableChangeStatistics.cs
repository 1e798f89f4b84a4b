/*
 * Counts reported for a default rate table change: matters keeping the old rate, matters getting
 * the new one, and billing entries affected.
 */
namespace MesaUtilities.RateTableModels {
    public class DefaultRateTableChangeStatistics {
        public KeepOldDefaultRateTableOptions KeepOldDefaultRateTableOption { get; set; }
        public int MattersKeepingOldRate { get; set; }
        public int MattersGettingNewRate { get; set; }
        public int BillingEntriesAffected { get; set; }

        public DefaultRateTableChangeStatistics() {

        }
    }
}
