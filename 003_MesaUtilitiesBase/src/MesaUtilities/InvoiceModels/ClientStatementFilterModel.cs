/*
 * Filter values for a client statement: optional start and end dates and an integer bills option.
 * The three-argument constructor sets all of them, and the empty one leaves them at their
 * defaults.
 */
using System;

namespace MesaUtilities.InvoiceModels {
    public class ClientStatementFilterModel {

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int BillsOption { get; set; }

        public ClientStatementFilterModel() {

        }

        public ClientStatementFilterModel(DateTime? startDate, DateTime? endDate, int billsOption ) {
            StartDate = startDate;
            EndDate = endDate;
            BillsOption = billsOption;
        }
    }
}
