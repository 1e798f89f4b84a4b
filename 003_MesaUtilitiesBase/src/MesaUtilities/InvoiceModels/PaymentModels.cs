using System;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// A payment, credit, refund or transfer shown on a bill
    /// </summary>
    public class PaymentCreditModel
    {
        public Guid PaymentId { get; set; }
        public Guid InvoiceId { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// The flags are independent; nothing here stops more than one being set on a payment.
        /// </summary>
        public bool IsCredit { get; set; }
        public bool IsRefund { get; set; }
        public bool IsReversal { get; set; }
        public bool FromRetainer { get; set; }
        public bool ShouldPrint { get; set; }
    }

    /// <summary>
    /// A bill paid off from unallocated payments or credits
    /// </summary>
    public class PaymentUnallocatedPayoffModel
    {
    }

    /// <summary>
    /// A payment option offered on a bill
    /// </summary>
    public class BillPaymentOption
    {
        public PaymentOptions Option { get; set; }
        public string Name { get; set; }
        public decimal MaxAmount { get; set; }
        public bool CurrentBillOnly { get; set; }
    }

    /// <summary>
    /// An overpayment of a bill
    /// </summary>
    public class OverPayment
    {
    }
}
