/*
 * Reports the outcome of an activity-to-billing step: a success flag plus the affected object's
 * id, type, name and duration.
 */
namespace Models
{
    using System;

    public class ActivityToBillingModel
    {
        //Member Properties
        public bool Success { get; set; }
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string Name { get; set; }
        public decimal Duration { get; set; }

        /// <summary>
        /// Defaults describe an unsuccessful, empty result, with ObjectType starting at -1 rather
        /// than 0.
        /// </summary>
        public ActivityToBillingModel()
        {
            Success = false;
            ObjectId = Guid.Empty;
            ObjectType = -1;
            Name = "";
            Duration = 0.0M;
        }
    }
}
