/*
 * Carries one row of an accounts receivable report page as received from the server. It has no
 * logic of its own. Its Guid, decimal, DateTime, int and bool properties cannot be null, so any
 * value the sender leaves out stays Guid.Empty, 0, DateTime.MinValue or false.
 */
using System;

namespace MesaUtilities
{
    /// <summary>
    /// A row of a page of the accounts receivable report, as the server sends it
    /// </summary>
    public class ARReportPartialRow
    {
        /// <summary>
        /// The Guid ids cannot be null, so an absent link shows up as Guid.Empty and has to be
        /// checked for that rather than for null.
        /// </summary>
        public Guid UniqueId { get; set; }
        public Guid InvoicePaymentId { get; set; }
        public int InvoicePaymentType { get; set; }
        public string Name { get; set; }
        public string Originators { get; set; }
        public decimal Balance { get; set; }
        public DateTime RelatedDate { get; set; }
        public int DaysDiff { get; set; }
        public bool IsPayment { get; set; }
        public Guid TimekeeperRowGuid { get; set; }
        public Guid MatterId { get; set; }
        public string Matter { get; set; }
        public Guid ClientId { get; set; }
        public string Client { get; set; }
        public decimal FeeTotal { get; set; }
        public decimal ExpenseTotal { get; set; }
        public decimal BillTotal { get; set; }
        public string Timekeeper { get; set; }
        public string Attourney { get; set; }
        public decimal Trust { get; set; }
        public decimal Retainer { get; set; }
    }
}
