using System;

namespace Models
{
    /// <summary>
    /// The billable object and the client of an invoice, which a payment is received for
    /// </summary>
    public class ClientAndBillableForPayment
    {
        public Guid BillableId { get; set; }
        public string BillableName { get; set; }
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
