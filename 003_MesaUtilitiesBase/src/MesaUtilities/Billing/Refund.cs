using System;

namespace MesaUtilities
{
    /// <summary>
    /// A refund to a client
    /// </summary>
    public class Refund
    {
        public string RefundName { get; set; }
        public DateTime RefundDate { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// The part of a refund taken from one unallocated payment
    /// </summary>
    public class RefundDistribution
    {
        public decimal Amount { get; set; }
    }
}
