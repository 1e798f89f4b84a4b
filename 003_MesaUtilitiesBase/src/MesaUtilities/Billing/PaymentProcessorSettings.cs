namespace MesaUtilities
{
    /// <summary>
    /// The online payment processor that a bill can be paid through
    /// </summary>
    public class PaymentProcessorSettings
    {
        public bool Active { get; set; }
        public PaymentProcessorAccountType AccountType { get; set; }
        public GeneralPaymentSettings GeneralSettings { get; set; }
    }
}
