using System;

namespace MesaUtilities
{
    /// <summary>
    /// A client's online payment of a bill, as the payment page hands it to the payment processor
    /// </summary>
    public class PaymentToProcess
    {
        public string MainInvoiceId { get; set; }
        /// <summary>
        /// Dollars; PayrixChargeRequest multiplies by 100 and drops anything below a cent.
        /// </summary>
        public decimal AmountInDollars { get; set; }
        public DateTime DateReceived { get; set; }
        public bool PayOnlyThisInvoice { get; set; }
        public string PaymentType { get; set; }
        public string Token { get; set; }
        public string Token2 { get; set; }
        public string CardNumber { get; set; }
        public PayrixPaymentMethod PaymentMethod { get; set; }
        public bool IsPayrixEcheckOrAch { get; set; }
        public bool PreparePayrixTransForACH { get; set; }
        public PayrixCharge PayrixAchCharged { get; set; }
    }
}
