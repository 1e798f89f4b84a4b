using System;
using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// A consolidated bill with the invoices it prints, and how it can be paid online
    /// </summary>
    public class ConsolidatedBillPrintModel
    {
        public Guid InvoiceId { get; set; }
        public bool IsPosted { get; set; }
        public List<InvoiceModel> Invoices { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalTrustReplenishment { get; set; }
        public decimal TotalRetainerReplenishment { get; set; }
        public PaymentProcessorSettings PaymentProcessor { get; set; }
        public bool ShowPaymentButton { get; set; }
        /// <summary>
        /// Only BillPaymentOptions starts as an empty list. Invoices and PaymentProcessor stay null
        /// until assigned, so check them before use.
        /// </summary>
        public List<BillPaymentOption> BillPaymentOptions { get; set; } = new List<BillPaymentOption>();
    }
}
