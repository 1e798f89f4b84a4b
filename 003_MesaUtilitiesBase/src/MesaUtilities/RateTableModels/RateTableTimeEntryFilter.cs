/*
 * Four optional ids used to filter time entries; all of them start as null.
 */
using System;

namespace MesaUtilities.RateTableModels {
    public class RateTableTimeEntryFilter {

        public Guid? ObjectId { get; set; }
        public Guid? UserId { get; set; }
        public Guid? GroupId { get; set; }
        public Guid? RateTableId { get; set; }

    }
}
