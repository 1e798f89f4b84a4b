/*
 * Describes one billing rate table: its ids, name, default flag, effective dates held as strings,
 * who last changed it and its current version id. The constructor starts it as non-default and not
 * in use, with no current version.
 */
using System;

namespace MesaUtilities.RateTableModels {
    public class BillingRateTable {
        public int BillingRateTableId { get; set; }
        public Guid RateTableId { get; set; }
        public string Name { get; set; }
        public bool IsDefaultTable { get; set; }

        public string EffectiveStartDate { get; set; }
        public string EffectiveEndDate { get; set; }

        public string ModifiedOn { get; set; }
        public Guid ModifiedById { get; set; }
        public string ModifiedByName { get; set; }

        public Guid CurrentVersionId { get; set; }

        public bool IsInUse { get; set; }

        public BillingRateTable() {
            IsDefaultTable = false;
            CurrentVersionId = Guid.Empty;
            IsInUse = false;
        }

    }
}
