// Stand-in for the product's CB server (the real server is not rebuilt).
// What the export and report requests read: drop-down values of fields, billing groups, the payments allocated to
// timekeepers (fee receipts) and the invoices with their timekeepers' shares and originator (revenue and commissions).

using System;
using System.Collections.Generic;

namespace CBServer
{
    /// <summary>A payment amount allocated to a timekeeper's fees, on a matter with the given originators.</summary>
    public class StoredFeeReceipt
    {
        public DateTime Received { get; set; }
        public string TimeKeeper { get; set; }
        public decimal Amount { get; set; }
        public List<string> Originators { get; set; } = new List<string>();
    }

    /// <summary>A timekeeper's fees on an invoice and the share of the collected fees paid out to them.</summary>
    public class StoredTimekeeperShare
    {
        public string UserName { get; set; }
        public decimal Fees { get; set; }
        /// <summary>The payout percentage of the timekeeper (0.4 = 40 %).</summary>
        public decimal PayoutPercent { get; set; }
    }

    /// <summary>An invoice with what was collected on it, its timekeepers and its originator (if any).</summary>
    public class StoredRevenueInvoice
    {
        public int InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public bool Posted { get; set; }
        public string ClientName { get; set; }
        public string MatterName { get; set; }
        public decimal Fees { get; set; }
        public decimal Expenses { get; set; }
        public decimal FeesCollected { get; set; }
        public decimal ExpensesCollected { get; set; }
        public DateTime? PaymentDate { get; set; }
        public List<StoredTimekeeperShare> Timekeepers { get; set; } = new List<StoredTimekeeperShare>();
        public Guid OriginatorId { get; set; }
        public string OriginatorName { get; set; }
        /// <summary>The originator's commission on the collected fees (0.1 = 10 %).</summary>
        public decimal OriginationPercent { get; set; }
    }

    public partial class CBStore
    {
        /// <summary>The values of drop-down fields, keyed "objectType:itemType".</summary>
        public Dictionary<string, List<string>> DropDownValues { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>The names of the user rate (billing) groups.</summary>
        public List<string> BillingGroups { get; set; } = new List<string>();

        public List<StoredFeeReceipt> FeeReceipts { get; set; } = new List<StoredFeeReceipt>();

        public List<StoredRevenueInvoice> RevenueInvoices { get; set; } = new List<StoredRevenueInvoice>();
    }
}
