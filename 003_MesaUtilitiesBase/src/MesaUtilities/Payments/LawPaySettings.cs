namespace MesaUtilities
{
    /// <summary>
    /// The LawPay accounts that online payments are made to, as the server keeps them
    /// </summary>
    public class LawPaySettings
    {
        public bool IsAuthorized { get; set; }
        public bool IsLive { get; set; }
        public string OperatingAccountTest { get; set; }
        public string OperatingAccountLive { get; set; }
        public string TrustAccountTest { get; set; }
        public string TrustAccountLive { get; set; }
        public string CompanyName { get; set; }
        public string CompanyLogo { get; set; }
        public bool OnlyMakePaymentsFromTrust { get; set; }
        public LawPayKeys Keys { get; set; }
    }
}
