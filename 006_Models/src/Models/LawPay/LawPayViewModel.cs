/*
 * Settings view model for LawPay: it holds the chosen operating and trust account ids for test and
 * live modes, the accounts offered for each, and company branding, and converts to and from the
 * LawPaySettings server object. Neither conversion fills the account arrays. Two computed flags
 * report whether any live or test accounts are present and are kept out of JSON.
 */
using System.ComponentModel.DataAnnotations;
using MesaUtilities;
using Newtonsoft.Json;

namespace Models
{
    public class LawPayViewModel
    {
        public string errorMessage { get; set; }
        public bool isAuthorized { get; set; }
        public bool isLive { get; set; }
        public string operatingAccountTest { get; set; }
        public string operatingAccountLive { get; set; }
        public string trustAccountTest { get; set; }
        public string trustAccountLive { get; set; }
        public string publicKey { get; set; }
        public string CompanyName { get; set; }
        public string CompanyLogo { get; set; }

        public LawPayAccountViewModel[] testOperatingAccounts { get; set; }
        public LawPayAccountViewModel[] testTrustAccounts { get; set; }

        public LawPayAccountViewModel[] liveOperatingAccounts { get; set; }
        public LawPayAccountViewModel[] liveTrustAccounts { get; set; }

        public bool lawPayAccountIsChanging { get; set; }
        public bool hasObjectLevelSettings { get; set; }

        public bool onlyMakePaymentsFromTrust { get; set; }

        /// <summary>
        /// JsonIgnore keeps this computed flag out of Newtonsoft serialization. It is true when
        /// either live array holds accounts according to NorleNiaBase.CollectionIsNullOrEmpty, e.g.
        /// an empty operating array with one trust account gives true.
        /// </summary>
        [JsonIgnore]
        public bool HasLiveAccounts
        {
            get
            {
                return !NorleNiaBase.CollectionIsNullOrEmpty(liveOperatingAccounts) || !NorleNiaBase.CollectionIsNullOrEmpty(liveTrustAccounts);
            }
        }

        /// <summary>
        /// Same rule as HasLiveAccounts, applied to the two test arrays.
        /// </summary>
        [JsonIgnore]
        public bool HasTestAccounts
        {
            get
            {
                return !NorleNiaBase.CollectionIsNullOrEmpty(testOperatingAccounts) || !NorleNiaBase.CollectionIsNullOrEmpty(testTrustAccounts);
            }
        }

        /// <summary>
        /// Sends the live flag, the four chosen account ids, company name and logo and the
        /// trust-only flag; isAuthorized, errorMessage, publicKey, the account arrays and the two
        /// change and object-level flags are not included.
        /// </summary>
        public LawPaySettings ToServerSettings()
        {
            return new LawPaySettings
            {
                IsLive = this.isLive,
                OperatingAccountTest = this.operatingAccountTest,
                TrustAccountTest = this.trustAccountTest,
                OperatingAccountLive = this.operatingAccountLive,
                TrustAccountLive = this.trustAccountLive,
                CompanyName = this.CompanyName,
                CompanyLogo = this.CompanyLogo,
                OnlyMakePaymentsFromTrust = this.onlyMakePaymentsFromTrust
            };
        }

        /// <summary>
        /// serverSettings must not be null, because its IsAuthorized is read at once. When that is
        /// false, only isAuthorized is set and every other member keeps its default of false or
        /// null, so an unauthorized model shows no accounts or branding. When true, the fields that
        /// ToServerSettings writes are copied back, so the two methods round-trip those fields.
        /// </summary>
        public static LawPayViewModel FromServerSettings(LawPaySettings serverSettings)
        {
            LawPayViewModel model = new LawPayViewModel();
            model.isAuthorized = serverSettings.IsAuthorized;

            if (model.isAuthorized)
            {
                model.isLive = serverSettings.IsLive;
                model.operatingAccountTest = serverSettings.OperatingAccountTest;
                model.operatingAccountLive = serverSettings.OperatingAccountLive;
                model.trustAccountTest = serverSettings.TrustAccountTest;
                model.trustAccountLive = serverSettings.TrustAccountLive;
                model.CompanyLogo = serverSettings.CompanyLogo;
                model.CompanyName = serverSettings.CompanyName;
                model.onlyMakePaymentsFromTrust = serverSettings.OnlyMakePaymentsFromTrust;
            }

            return model;
        }
    }

    public class LawPayAccountViewModel
    {
        public string id { get; set; }

        public string name { get; set; }
    }
}
