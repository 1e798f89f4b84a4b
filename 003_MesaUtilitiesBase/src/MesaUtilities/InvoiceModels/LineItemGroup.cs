using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// Line items of a bill grouped by the value of a grid column, with the labels of the group's columns
    /// </summary>
    public class LineItemGroup
    {
        /// <summary>
        /// Both lists start empty and non-null. Groups nest through LineItemGroups, and one group
        /// may hold both items and subgroups.
        /// </summary>
        public LineItemGroup()
        {
            LineItems = new List<LineItemModel>();
            LineItemGroups = new List<LineItemGroup>();
        }

        public string GroupName { get; set; }
        public string GroupColumnName { get; set; }
        public string QtyColumnLabel { get; set; }
        public string PriceColumnLabel { get; set; }
        public string AmountColumnLabel { get; set; }
        public List<LineItemModel> LineItems { get; set; }
        public List<LineItemGroup> LineItemGroups { get; set; }
    }
}
