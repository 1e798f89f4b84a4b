// Stand-in for the product's CB server (the real server is not rebuilt).
// The store's payment-allocation state: the allocations kept for a client payment's distribution once they are saved
// (a distribution with kept allocations is manually allocated; one without is allocated automatically).

using System;
using System.Collections.Generic;
using System.Linq;

namespace CBServer
{
    /// <summary>A part of a payment distribution (object type 33) allocated by hand.</summary>
    public class StoredPaymentAllocation
    {
        public Guid Id { get; set; }
        public Guid DistributionId { get; set; }
        public decimal Amount { get; set; }
    }

    public partial class CBStore
    {
        public List<StoredPaymentAllocation> PaymentAllocations { get; set; } = new List<StoredPaymentAllocation>();

        /// <summary>The allocations kept for a distribution (a snapshot; empty when it is allocated automatically).</summary>
        public List<StoredPaymentAllocation> GetPaymentAllocations(Guid distributionId)
        {
            lock (SyncRoot)
            {
                return PaymentAllocations.Where(a => a.DistributionId == distributionId).ToList();
            }
        }
    }
}
