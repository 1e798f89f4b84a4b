/*
 * Holds the setup of the online payment processor through which bills can be paid. It records
 * whether the processor is active and live, which processor and account type it is, and its public
 * key. It also holds the fields and countries the processor takes, the company info and logo, and
 * the bill-level options in GeneralSettings.
 */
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
        public PaymentProcessor ActiveProcessor { get; set; }
        public string PublicKey { get; set; }
        public bool IsLive { get; set; }
        public string[] RequiredFields { get; set; }
        public string[] AllowedCountries { get; set; }
        public string CompanyInfo { get; set; }
        public string CompanyLogo { get; set; }
        public bool OnlyMakePaymentsFromTrust { get; set; }
        public bool DisburseFundsAccount { get; set; }
        public bool DisburseFundsBankAccount { get; set; }
    }
}
