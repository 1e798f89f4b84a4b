/*
 * Pairs a time entry filter with a rate table change option and a flag for overriding manual
 * rates; the filter starts null.
 */
namespace MesaUtilities.RateTableModels {
    public class UpdateTimeEntryRatesModel {
        public RateTableTimeEntryFilter TimeEntryFilter { get; set; }
        public RateTableChangeOption RateTableChangeOption { get; set; }
        public bool OverrideManual { get; set; }

        public UpdateTimeEntryRatesModel() {

        }
    }
}
