/*
 * Plain holder for completing one activity: its id, a status and status list, optional notes, and
 * flags for history and follow-up. Dates arrive as unparsed strings.
 */
using System;

namespace Models
{
    public class ActivityCompleteModel
    {
        public ActivityCompleteModel() { }

        //Member Properties
        public Guid ActivityId { get; set; }

        public string CompleteDate { get; set; }

        public string Status { get; set; }

        public string[] StatusList { get; set; }

        public bool AddHistory { get; set; }

        public string Notes { get; set; }

        public string FollowUpPrefix { get; set; }

        public bool AddFollowup { get; set; }

        public string OccurrenceDate { get; set; }

    }
}
