using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A part of a payment or credit applied to a bill
    /// </summary>
    public class PaymentCreditDistribution
    {
        public int PaymentUnallocatedId { get; set; }
        public decimal Amount { get; set; }
        public Guid Id { get; set; }
        public Guid PaymentCreditId { get; set; }
        public DateTime DistributionDate { get; set; }
        public decimal TaxAllocation { get; set; }
        public decimal InterestAllocation { get; set; }
        public bool IsManuallyAllocated { get; set; }
        public bool UpdateAllocations { get; set; }
        public bool SkipAutoAllocation { get; set; }
        public bool IsLocked { get; set; }
        public List<PaymentDistributionAllocation> Allocations { get; set; } = new List<PaymentDistributionAllocation>();
        public Guid InvoiceId { get; set; }
    }

    /// <summary>
    /// A payment or credit, or the part of it, not yet applied to a bill
    /// </summary>
    public class PaymentUnallocated
    {
        public int? Id { get; set; }
        public decimal Amount { get; set; }
        public bool IsCredit { get; set; }
        public Guid PaymentId { get; set; }
        public DateTime EntryDate { get; set; }
        public decimal Balance { get; set; }
        public bool IsRefunded { get; set; }
        public List<PaymentCreditDistribution> Distributions { get; set; } = new List<PaymentCreditDistribution>();
    }
}
