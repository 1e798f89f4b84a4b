/*
 * Holds what an online payment receipt shows: who processed the payment, card and bill details,
 * and itemized lines whose amounts add up to the total charged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;

namespace Domain.GalreTec
{
    public class OnlinePaymentReceipt
    {
        public PaymentProcessor ProcessedBy { get; set; }
        public string PaymentMethod { get; set; }
        public string LastFourOfCardNumber { get; set; }
        public DateTime Date { get; set; }
        public Guid CurrentBillId { get; set; }
        public string BillDescription { get; set; }
        public string ReferenceNumber { get; set; }
        public string CompanyName { get; set; }
        public string CompanyLogo { get; set; }
        public List<OnlinePaymentReceiptLine> Lines { get; set; }
        public decimal TotalChargeAmount
        {
            get
            {
                // Lines has a public setter and can be replaced, so it is checked before summing;
                // lines of 10.00 and 2.50 give a total of 12.50.
                if (Lines.CollectionIsNullOrEmpty())
                {
                    return 0;
                }
                return Lines.Sum(x => x.Amount);
            }
        }

        public string CardholderName { get; set; }
        public string PaymentStatus { get; set; }

        public OnlinePaymentReceipt()
        {
            // Date is the local clock time when the receipt is created, and Lines starts empty, so
            // the total reads 0 until lines are added.
            Date = DateTime.Now;
            CompanyLogo = "~/Content/images/CB_logo.png";
            Lines = new List<OnlinePaymentReceiptLine>();

        }
    }

    public class OnlinePaymentReceiptLine
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }
}
