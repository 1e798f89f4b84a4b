/*
 * Plain data holder for a timer tied to a user, an entry and a billable record, with optional
 * start and end times, a decimal elapsed amount and an active flag. The constructor sets ids to
 * Guid.Empty, times to null and numbers to zero.
 */
using System;

namespace MesaUtilities.InvoiceModels {
    public class BillableTimer {
        public Guid TimerId { get; set; }
        public Guid UserId { get; set; }
        public Guid EntryGuid { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public decimal ElapsedTime { get; set; }
        public bool IsActive { get; set; }
        public Guid BillableId { get; set; }
        public string BillableName { get; set; }
        public string Description { get; set; }
        public bool IsDrap { get; set; }
        public int Tier { get; set; }
        public int Type { get; set; }


        /// <summary>
        /// BillableName, Description and IsDrap are not set here, so the strings stay null and
        /// IsDrap stays false.
        /// </summary>
        public BillableTimer() {

            TimerId = Guid.Empty;
            UserId = Guid.Empty;
            EntryGuid = Guid.Empty;
            StartTime = null;
            EndTime = null;
            ElapsedTime = decimal.Zero;
            IsActive = false;
            BillableId = Guid.Empty;
            Tier = 0;
            Type = 0;

        }
    }
}
