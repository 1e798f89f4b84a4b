/*
 * Holds payments grouped per case for a report: GetPaymentsByCaseSummary carries the case name,
 * client and billable id together with its list of Payment rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class GetPaymentsByCaseSummary
    {
        public string Name { get; set; }
        public string Client { get; set; }

        public Guid BillableId { get; set; }
        
        public List<Payment> Payments { get; set; }

        /// <summary>
        /// Summed from Payments on each read; a null list gives 0.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                decimal Tot = 0m;
                if (Payments != null)
                {
                    Tot = Payments.Sum(a => a.Amount);
                }
                return Tot;
            }
        }
    }

    public class Payment
    {
        public string Reference { get; set; }
        /// <summary>
        /// Date is stored as text, so nothing in this class parses, validates or orders it.
        /// </summary>
        public string Date { get; set; }
        public string Type { get; set; }
        public Guid PaymentId { get; set; }
        public decimal Amount { get; set; }
        public string Name { get; set; }
    }

}
