/*
 * Holds a refund to a client: its date, amount, client and matter, the account and check it is
 * paid through, and ReversalOf. Distributions give the amount taken from each unallocated payment,
 * and Payments name those payments with their prepaid account and vendor. Both lists start empty,
 * so entries can be added without a null check.
 */
using System;
using System.Collections.Generic;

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
        public Guid RefundId { get; set; }
        public decimal RefundAmount { get; set; }
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public Guid BillableObjectId { get; set; }
        public string BillableObjectName { get; set; }
        public string RefundType { get; set; }
        public int AccountId { get; set; }
        public bool HasBankAccount { get; set; }
        public string ReferenceNumber { get; set; }
        public Guid CheckId { get; set; }
        public bool ToBePrinted { get; set; }
        public Guid ReversalOf { get; set; }
        public List<RefundDistribution> Distributions { get; set; } = new List<RefundDistribution>();
        public List<RefundPayment> Payments { get; set; } = new List<RefundPayment>();
    }

    /// <summary>
    /// The part of a refund taken from one unallocated payment
    /// </summary>
    public class RefundDistribution
    {
        public decimal Amount { get; set; }
        public Guid Id { get; set; }
        /// <summary>
        /// Identifies the unallocated payment this part is drawn from, by the same kind of integer
        /// id that RefundPayment uses.
        /// </summary>
        public int UnallocatedId { get; set; }
    }
}
