namespace MesaUtilities
{
    /// <summary>
    /// The LawPay (AffiniPay) keys of the firm's LawPay connection
    /// </summary>
    public class LawPayKeys
    {
        public string PublicKey { get; set; }
        /// <summary>
        /// Live and test secret keys are held apart; this class does not choose between them.
        /// </summary>
        public string SecretKeyLive { get; set; }
        public string SecretKeyTest { get; set; }
    }
}
