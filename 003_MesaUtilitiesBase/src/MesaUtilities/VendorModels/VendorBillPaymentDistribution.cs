using System;
using System.Collections.Generic;

namespace MesaUtilities.VendorModels
{
    /// <summary>
    /// The part of a vendor bill payment applied to one vendor bill
    /// </summary>
    public class VendorBillPaymentDistribution
    {
        public Guid Id { get; set; }
        public Guid VendorBillPaymentId { get; set; }
        public Guid VendorBillId { get; set; }
        public decimal Amount { get; set; }
        public decimal TaxAllocation { get; set; }
        public DateTime DistributionDate { get; set; }
        public bool IsCredit { get; set; }
        public bool IsManuallyAllocated { get; set; }
        public bool UpdateAllocations { get; set; }
        public bool SkipAutoAllocation { get; set; }
        /// <summary>
        /// Same nullable int type as VendorBillPaymentUnallocated.Id.
        /// </summary>
        public int? VendorBillPaymentUnallocatedId { get; set; }
        public List<PaymentDistributionAllocation> Allocations { get; set; } = new List<PaymentDistributionAllocation>();

        /// <summary>
        /// Item types of the vendor bill payment distribution (object type 59) and credit distribution (75) fields
        /// </summary>
        public enum Variable
        {
            /// <summary>
            /// Each value is the object type times 100 plus a field number: 5901 = 59 × 100 + 1.
            /// </summary>
            Amount = 5901,
            EntryDate = 5902,
            VendorBillId = 5903,
            VendorBillPaymentId = 5904,
            /// <summary>
            /// This one is object type 75, not 59: 7504 = 75 × 100 + 4.
            /// </summary>
            VendorBillCreditId = 7504
        }
    }

    public enum VBPaymentDistributionLockType
    {
        /// <summary>
        /// An unset field of this enum defaults to None (0), not Invalid.
        /// </summary>
        Invalid = -1,
        None = 0,
        ClosingDatePassed = 1,
        InactiveAccount = 2,
        IsReconciled = 3,
        VoidCheck = 4
    }
}
