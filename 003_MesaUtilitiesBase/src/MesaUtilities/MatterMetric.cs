using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// The metrics of one period (month or quarter number of a year) of a matter
    /// </summary>
    public class MatterMetric
    {
        public int Year { get; set; }
        public int DateRangeValue { get; set; }
        /// <summary>
        /// Starts empty, so it is never null unless set to null.
        /// </summary>
        public List<MatterMetricDetail> Details { get; set; } = new List<MatterMetricDetail>();
    }
}
