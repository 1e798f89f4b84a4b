/*
 * Request to make another table the default, with flags for keeping old billable and client rate
 * tables and a date filter.
 */
using System;

namespace MesaUtilities.RateTableModels {
    public class ChangeDefaultRateTableModel {
        public Guid NewDefaultRateTableId { get; set; }
        public bool KeepOldBillableRateTables { get; set; }
        public bool KeepOldClientRateTables { get; set; }
        public DateTime BeforeDateFilter { get; set; }

        public ChangeDefaultRateTableModel() {

        }
    }
}
