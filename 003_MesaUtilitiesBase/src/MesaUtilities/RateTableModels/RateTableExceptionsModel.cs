/*
 * Exception entries of one rate table for one object, plus the ids of removed entries and a
 * use-default flag. The constructor creates both lists empty and sets UseDefault to true.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.RateTableModels {
    public class RateTableExceptionsModel {
        public Guid RateTableId { get; set; }
        public Guid ObjectId { get; set; }

        public List<BillingRateTableEntry> RateTableExceptions { get; set; }
        public List<Guid> RemovedEntryIds { get; set; }

        public bool UseDefault { get; set; }

        public RateTableExceptionsModel() {
            RateTableExceptions = new List<BillingRateTableEntry>();
            RemovedEntryIds = new List<Guid>();
            UseDefault = true;
        }
    }
}
