using System;

namespace MesaUtilities
{
    /// <summary>
    /// An unallocated payment that a refund is drawn from
    /// </summary>
    public class RefundPayment
    {
        public int UnallocatedId { get; set; }
        public int PrepaidAccountId { get; set; }
        public string ObjectType { get; set; }
        public Guid VendorId { get; set; }
    }
}
