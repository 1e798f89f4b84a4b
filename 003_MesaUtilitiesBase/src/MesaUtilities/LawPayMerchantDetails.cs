using System.Collections.Generic;
using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// The merchant as LawPay (AffiniPay) answers it, with its processing accounts
    /// </summary>
    public class LawPayMerchantDetails
    {
        /// <summary>
        /// Stays null when the answer has no merchant_accounts.
        /// </summary>
        [JsonProperty("merchant_accounts")]
        public List<LawPayProcessingAccount> MerchantAccounts { get; set; }
    }
}
