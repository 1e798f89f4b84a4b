/*
 * Rate settings for an optional client. Each flag is paired with an _OriginalValue property that
 * holds its earlier value beside the current one, and ClientId starts null.
 */
using System;

namespace MesaUtilities.RateTableModels {
    public class ManageRateSettings {
        public Guid? ClientId { get; set; }

        public bool UseDefaultConfiguration { get; set; }
        public bool UseDefaultConfiguration_OriginalValue { get; set; }
        public bool DisallowMatterTablesIfClientSet { get; set; }
        public bool DisallowMatterTablesIfClientSet_OriginalValue { get; set; }

        public ManageRateSettings() {
            ClientId = null;
        }
    }
}
