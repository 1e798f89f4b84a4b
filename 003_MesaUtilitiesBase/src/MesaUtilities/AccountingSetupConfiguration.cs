/*
 * Plain containers with no behavior: account-number segment setup (segments, separator, position,
 * values) and a category record that carries both a Guid id and an integer id.
 */
using System.Collections.Generic;


namespace MesaUtilities
{

    public class AllSegmentInformation
    {
        public SegmentInformation[] SegmentList { get; set; }
        public string Seperator { get; set; }
        public int NumberPosition { get; set; }
    }

    public class AccountNumberSegmentModel
    {
        public string Seperator { get; set; }
        public List<SegmentInformation> SegmentList { get; set; }
        public List<SegmentInformation> SegmentOrder { get; set; }
        /// <summary>
        /// The full set of segment values, held as an array next to the list-based segment fields.
        /// </summary>
        public SegmentValues[] AllValues { get; set; }
    }

    public class CategoryModel
    {
        public System.Guid ObjectId { get; set; }
        public string ObjectName { get; set; }
        public string ObjectDescription { get; set; }
        public int ObjectIntId { get; set; }
    }
}
