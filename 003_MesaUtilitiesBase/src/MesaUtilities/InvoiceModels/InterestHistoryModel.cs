/*
 * Record of one interest charge, linking the invoice it was charged on to the invoice it was
 * charged against, with rate, balance, day count and total.
 */
using System;

namespace MesaUtilities.InvoiceModels {
    public class InterestHistoryModel {

        public Guid ChargedOnInvoiceId { get; set; }
        public string ChargedOnName { get; set; }

        public Guid ChargedAgainstInvoiceId { get; set; }
        public string ChargedAgainstName { get; set; }

        public int InvoiceNumber { get; set; }

        public string IssueDate { get; set; }
        /// <summary>
        /// Parses IssueDate on every read and caches nothing, so a change to the string shows up at
        /// once.
        /// </summary>
        public DateTime IssueDateAsDate {
            get {
                return NorleNiaBase.ParseDate(IssueDate);
            }
        }

        public decimal AnnualRate { get; set; }
        public decimal ApplicableBalance { get; set; }
        public int DaysOfInterest { get; set; }
        public decimal InterestTotal { get; set; }


    }
}
