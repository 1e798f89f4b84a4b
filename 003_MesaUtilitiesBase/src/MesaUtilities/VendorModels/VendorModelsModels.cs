/*
 * Defines vendor bill payment models: an unallocated payment with its distributions, and a
 * reference to one payment distribution.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.VendorModels
{
    public class VendorBillPaymentUnallocated
    {
        /// <summary>
        /// Id, ObjectId and AccountId are nullable, so each may be absent. PaymentId is a plain
        /// Guid and reads as Guid.Empty when unset.
        /// </summary>
        public int? Id { get; set; }
        public Guid PaymentId { get; set; }
        public Guid? ObjectId { get; set; }
        public int? AccountId { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public DateTime EntryDate { get; set; }
        public bool IsRefunded { get; set; }
        public bool IsUnallocationLocked { get; set; }
        public bool UpdatePrepaidAccountId { get; set; }
        /// <summary>
        /// Starts as an empty list, so items can be added without a null check.
        /// </summary>
        public List<VendorBillPaymentDistribution> Distributions { get; set; } = new List<VendorBillPaymentDistribution>();
    }

    public class PaymentVendorBill
    {
        public Guid PaymentDistributionId { get; set; }
    }
}
