namespace MesaUtilities
{
    /// <summary>
    /// The options a bill offers for paying it online (part of PaymentProcessorSettings)
    /// </summary>
    public class GeneralPaymentSettings
    {
        public bool PayButtonByDefault { get; set; }
        public PaymentOptions SelectedOptions { get; set; }
        public bool OutstandingBalance { get; set; }
        public bool CurrentCharges { get; set; }
        public bool OtherAmount { get; set; }
        public bool DoConsolidatedBillTypeFirstPayments { get; set; }
        public bool AllowOverpaymentsToTrust { get; set; }
        public LawPaySettings LawPaySettings { get; set; }
        public PayrixSettings PayrixSettings { get; set; }
    }
}
