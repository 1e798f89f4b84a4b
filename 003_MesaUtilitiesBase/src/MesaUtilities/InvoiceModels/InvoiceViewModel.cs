using System;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// Which bill to show: a saved invoice, or the unbilled line items of a matter
    /// </summary>
    public class InvoiceViewModel
    {
        public Guid ParentId { get; set; }
        public int ParentType { get; set; }
        public Guid ParentParentId { get; set; }
        public int LineItemType { get; set; }
        /// <summary>
        /// Either end of the range may be null.
        /// </summary>
        public DateTime? LineItemDateRange_Start { get; set; }
        public DateTime? LineItemDateRange_End { get; set; }
    }
}
