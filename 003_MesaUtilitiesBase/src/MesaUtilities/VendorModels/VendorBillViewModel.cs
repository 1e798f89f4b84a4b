using System;

namespace MesaUtilities.VendorModels
{
    /// <summary>
    /// Which vendor bill to show
    /// </summary>
    public class VendorBillViewModel
    {
        /// <summary>
        /// Meaningful only together with ParentType.
        /// </summary>
        public Guid ParentId { get; set; }
        public int ParentType { get; set; }
    }
}
