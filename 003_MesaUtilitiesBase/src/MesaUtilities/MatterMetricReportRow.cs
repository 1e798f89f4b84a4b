using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A row of the matter metrics report: one cell a column
    /// </summary>
    public class MatterMetricReportRow
    {
        /// <summary>
        /// Starts as an empty list, so a new row never has a null Data.
        /// </summary>
        public List<MatterMetricReportCell> Data { get; set; } = new List<MatterMetricReportCell>();
    }
}
