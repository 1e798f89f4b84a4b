/*
 * Validates a card or ACH payment against a bill and splits it between operating invoice balances
 * and trust or retainer replenishments. It then charges through the configured processor (Stripe,
 * Lawpay or Payrix) and records the resulting payment credits and trust deposits. ChargeCard
 * drives the flow: ValidatePayment fills one PaymentProcessingDetails object with bill data,
 * account lists, settings and amounts. SendToPaymentProcessor charges, and its receipt builder
 * writes reference numbers and dates back into that same object. AddChargeToTorlaro then posts
 * records from it. The instance field _log collects messages across these steps and SaveLog
 * persists it, so calls on one instance share that log.
 */
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using Stripe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace Domain.GalreTec
{
    /// <summary>
    /// Relies on an ICBRequestManager for settings lookups, bill queries and record saves;
    /// GetSettings and GetTrustReplenishment are static and work from the manager passed to them.
    /// </summary>
    public class OnlinePaymentProcessor
    {
        /// <summary>
        /// Working state for one payment. ValidatePayment and GetCurrentBillDetails fill the bill,
        /// account and amount fields, and ConvFeeCalculations fills the fee fields. The processor
        /// receipt builders write reference numbers, funding dates and charge flags back in.
        /// AddChargeToTorlaro reads all of it and also changes the replenishment lists and amounts
        /// while posting, so the values after posting differ from those before.
        /// </summary>
        private class PaymentProcessingDetails
        {
            public string BillTypeSingularName { get; set; }
            public string BillTypePluralName { get; set; }

            public Guid BillableId { get; set; }
            public Guid ClientId { get; set; }

            public Guid CurrentBillId { get; set; }
            public string CurrentBillName { get; set; }
            public decimal CurrentBillBalance { get; set; }
            public bool CurrentBillIsPosted { get; set; }
            /// <summary>
            /// Set to true only by GetCurrentBillDetails when the bill's object type is 69; regular
            /// bills keep false.
            /// </summary>
            public bool CurrentBillIsConsolidated { get; set; } = false;

            /// <summary>
            /// Replenishment owed on the default trust account, or 0 when no default account was
            /// found; a TrustAccount owing 150 yields 150.
            /// </summary>
            public decimal TrustReplenishment
            {
                get 
                {
                    if (TrustAccount != null)
                        return TrustAccount.TrustReplenishmentRequired;
                    return 0;
                }
            }

            /// <summary>
            /// Chosen by GetDefaultTrustAccount: the account named by the billable's
            /// TorlaroTrustAccountToUse setting, else the one flagged IsDefault, else null.
            /// </summary>
            public InvoiceTrustModel TrustAccount { get; set; }

            /// <summary>
            /// Holds only accounts whose TrustReplenishmentRequired is above zero; for a
            /// consolidated bill the lists of every underlying invoice are concatenated.
            /// AddChargeToTorlaro removes entries that match the default trust account while
            /// posting.
            /// </summary>
            public List<InvoiceTrustModel> TrustAccountsForReplenishment { get; set; }

            /// <summary>
            /// Same filtering as the trust list, built from the retainer request; entries here are
            /// deposited with the retainer flag during posting.
            /// </summary>
            public List<InvoiceTrustModel> RetainerAccountsForReplenishment { get; set; }

            /// <summary>
            /// Set only when the two replenishment lists hold at most one entry between them: the
            /// trust entry when trust replenishment is owed, else the retainer entry. It stays null
            /// when several accounts owe money or none do.
            /// </summary>
            public InvoiceTrustModel TrustOrRetainerAccountOnBill { get; set; }

            /// <summary>
            /// Sum of TrustReplenishmentRequired over the trust list; stays 0 when the list is
            /// empty.
            /// </summary>
            public decimal TotalTrustReplenishmentRequired { get; set; }

            public decimal TotalRetainerReplenishmentRequired { get; set; }

            /// <summary>
            /// True when the two replenishment lists hold more than one entry together; one trust
            /// and one retainer account owing money already gives true. The senders and
            /// AddChargeToTorlaro read it after validation to choose their per-account paths.
            /// </summary>
            public bool hasMultipleAccounts { get; set; }

            /// <summary>
            /// Built as "Payment for " plus the bill name; used as the Stripe charge description
            /// and as each receipt's BillDescription.
            /// </summary>
            public string ChargeDescription { get; set; }

            public PaymentProcessorSettings Settings { get; set; }

            /// <summary>
            /// Invoice distributions for the operating part; AddChargeToTorlaro re-dates them to
            /// the payment date and attaches them to the payment credit.
            /// </summary>
            public List<PaymentCreditDistribution> BillsToPay { get; set; }

            /// <summary>
            /// OperatingChargeAmount is the part of the payment applied to invoices through
            /// BillsToPay. TrustChargeAmount is the payment amount minus that part: the money left
            /// for trust or retainer replenishment.
            /// </summary>
            public decimal OperatingChargeAmount { get; set; }
            public decimal TrustChargeAmount { get; set; }

            /// <summary>
            /// TotalChargeAmount is the payment amount without the convenience fee.
            /// AmountToDepositToTrust and AmountToOperating split the replenishment money: the
            /// first goes into trust accounts, the second into retainer accounts, and the Lawpay
            /// and Payrix senders route the latter through the operating charge.
            /// </summary>
            public decimal TotalChargeAmount { get; set; }
            public decimal AmountToDepositToTrust { get; set; }
            public decimal AmountToOperating { get; set; }

            /// <summary>
            /// Filled by GetLawPayReceipt or GetPayrixReceipt after the charge; AddChargeToTorlaro
            /// puts them on the payment credit and trust transactions, and Payrix tracking rows use
            /// them as transaction ids.
            /// </summary>
            public string PaymentReferenceNumber { get; set; }
            public string TrustReferenceNumber { get; set; }

            /// <summary>
            /// Set only by GetPayrixReceipt from the charge's Created time; posting copies them
            /// into the PayrixDateFunded fields of credits and transactions.
            /// </summary>
            public DateTime PaymentDateFunded { get; set; }
            public DateTime TrustDateFunded { get; set; }
            public string PaymentToBankAccount { get; set; }
            public string TrustToBankAccount { get; set; }

            /// <summary>
            /// Set by GetPayrixReceipt when the charge description contains "OperatingAccount"
            /// (HasCharge1) or "TrustAccount" (HasCharge2); ChargeCard writes two tracking rows
            /// only when both are true.
            /// </summary>
            public bool HasCharge1 { get; set; }

            public bool HasCharge2 { get; set; }

            /// <summary>
            /// Fee including any tax, as computed and rounded by ConvFeeCalculations; the senders
            /// add it on top of TotalChargeAmount.
            /// </summary>
            public decimal TotalConvenienceFeeWithTax { get; set; }
            /// <summary>
            /// Fee without its tax. ConvenienceFeeTax is computed from the total-with-tax value, so
            /// the tax is carved out of it rather than added. With a total of 15.00 and tax of 0.75
            /// on a taxable fee, this returns 14.25; when the fee is not taxable it returns 15.00.
            /// </summary>
            public decimal ConvenienceFee
            {
                get
                {
                    if (IsConvenienceFeeTaxable)
                        return TotalConvenienceFeeWithTax - ConvenienceFeeTax;
                    else
                        return TotalConvenienceFeeWithTax;
                }
            }
            /// <summary>
            /// Revenue and liability account ids come from stored account settings in
            /// ConvFeeCalculations; the tax account is read only when the fee is taxable.
            /// </summary>
            public int ConvenienceFeeAccountId { get; set; }

            public decimal ConvenienceFeeTax { get; set; }
            public int ConvenienceFeeTaxAccountId { get; set; }

            /// <summary>
            /// Starts from the ApplyConvenienceFee setting and is cleared by ConvFeeCalculations
            /// when the computed fee is zero. AddChargeToTorlaro puts fee fields on a payment
            /// credit only when it is true.
            /// </summary>
            public bool ApplyConvenienceFee { get; set; }
            public bool IsConvenienceFeeTaxable { get; set; }
            /// <summary>
            /// DateTime.MinValue means no date was supplied; the receipt builders then fall back to
            /// the processor's own date.
            /// </summary>
            public DateTime DateReceived { get; set; }
            /// <summary>
            /// Chosen in ConvFeeCalculations from the ConvenienceFeeApplyOptions setting; it
            /// decides which amount the fee rate multiplies.
            /// </summary>
            public ConvFeeApplyOptions option { get; set; }
        }

        /// <summary>
        /// Source of settings, bill data, account balances and record saves for all instance
        /// methods.
        /// </summary>
        private ICBRequestManager _requestManager;

        /// <summary>
        /// Secret keys for Stripe; SendToStripe uses the test one when the settings are not live.
        /// </summary>
        private const string STRIPE_LIVE_KEY = "<STRIPE_LIVE_SECRET_KEY>";
        private const string STRIPE_TEST_KEY = "<STRIPE_TEST_SECRET_KEY>";

        //used for logging
        private MesaUtilities.EntityFramework.PaymentProcessorLogItem _log = new PaymentProcessorLogItem();

        /// <summary>
        /// Keeps the request manager; no settings are loaded until a method needs them.
        /// </summary>
        public OnlinePaymentProcessor(ICBRequestManager requestManager)
        {
            _requestManager = requestManager;
        }

        #region Settings

        /// <summary>
        /// Loads the payment processor settings, optionally scoped to a bill, and then adjusts them
        /// from the active processor's server settings. It downgrades ActiveProcessor to None when
        /// keys or authorization are missing, and otherwise sets PublicKey, IsLive and the
        /// AccountType flags. For Lawpay it may also fetch required fields and allowed countries
        /// from the processor. ValidatePayment and GetConvFeeDetailsForPayment pass
        /// includeRequiredFields false, so a charge makes no remote field lookup.
        /// </summary>
        public static async Task<PaymentProcessorSettings> GetSettings(ICBRequestManager requestManager, bool includeRequiredFields = true, Guid? invoiceId = null, bool isConsolidated = false)
        {
            List<int> additionalFields = new List<int>();
            // Extra lookup fields are requested only for a real bill id; a null or empty id loads
            // the settings with none.
            if (invoiceId != null && invoiceId.Value != Guid.Empty)
            {
                if (isConsolidated == true) //if consolidated is true, then just add the consolidated bill's client field
                    additionalFields.Add(6908);
                else //else, for regular invoices, Lawpay uses the Billable and the InvoiceBillable, so add the InvoiceBillable and if that's not empty, then grab the billable and add that too
                {
                    // Both lookups are server settings that default to -1. A value at or below
                    // zero counts as not configured and is not requested, and the billable field
                    // is looked up only once the invoice field exists.
                    int invoiceLookup = requestManager.GetServerSettingInt("InvoiceBillableLookup", -1);
                    int billableLookup = -1;
                    if (invoiceLookup > 0)
                    {
                        additionalFields.Add(invoiceLookup);
                        billableLookup = requestManager.GetServerSettingInt("BillableClientLookup", -1);
                        if (billableLookup > 0)
                        {
                            additionalFields.Add(billableLookup);
                        }
                    }
                }
            }

            // GetObjectSettings receives the bill id and the extra field ids. The branches below
            // only read or overwrite the result, so a processor other than these three is returned
            // as loaded.
            PaymentProcessorSettings ret = requestManager.GetObjectSettings<PaymentProcessorSettings>(invoiceId, additionalFields.ToArray());
            if (ret.ActiveProcessor == PaymentProcessor.Stripe)
            {
                // Stripe keeps its keys and options in server settings, separate from the
                // object-scoped settings loaded above.
                StripeSettings stripeSettings = requestManager.GetServerSettings<StripeSettings>();
                ret.PublicKey = stripeSettings.UserPublicKey;
                // Stripe needs both the connected user id and a public key; if either is missing
                // the processor becomes None, and SendToPaymentProcessor then rejects any charge.
                if (string.IsNullOrEmpty(stripeSettings.UserId) || string.IsNullOrEmpty(ret.PublicKey))
                {
                    ret.ActiveProcessor = PaymentProcessor.None;
                }
                else
                {
                    ret.IsLive = stripeSettings.IsLive;
                    // Stripe assigns exactly one AccountType value rather than OR-ing flags, so a
                    // Stripe merchant in this branch is either trust-only or operating-only.
                    if (stripeSettings.UseTrustAccount)
                    {
                        ret.AccountType = PaymentProcessorAccountType.TrustAccount;
                    }
                    else
                    {
                        ret.AccountType = PaymentProcessorAccountType.OperatingAccount;
                    }

                    // When zip validation is off, RequiredFields keeps whatever GetObjectSettings
                    // loaded.
                    if (stripeSettings.ValidateZipCode)
                    {
                        ret.RequiredFields = new string[] { "postal_code" };
                    }

                    ret.CompanyInfo = stripeSettings.CompanyName;
                    ret.CompanyLogo = stripeSettings.CompanyLogo;
                }
            }
            else if (ret.ActiveProcessor == PaymentProcessor.Lawpay)
            {
                LawPaySettings settings = requestManager.GetServerSettings<LawPaySettings>();
                // An unauthorized Lawpay setup downgrades the processor to None, and none of the
                // key or account fields are set.
                if (!settings.IsAuthorized)
                {
                    ret.ActiveProcessor = PaymentProcessor.None;
                }
                else
                {
                    
                    ret.PublicKey = settings.Keys.PublicKey;
                    ret.IsLive = settings.IsLive;
                    // Live and test modes read separate account ids and secret keys but run the
                    // same steps. Each configured account id ORs its flag into AccountType, so
                    // with both ids set the result is OperatingAccount | TrustAccount. That
                    // combined value is what ValidatePayment and the senders compare against.
                    if (ret.IsLive)
                    {
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.TrustAccountLive))
                        {
                            ret.AccountType |= PaymentProcessorAccountType.TrustAccount;
                        }
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.OperatingAccountLive))
                        {
                            ret.AccountType |= PaymentProcessorAccountType.OperatingAccount;
                        }

                        // OnlyMakePaymentsFromTrust replaces the flags with TrustAccount alone
                        // even when an operating id is set. SendToLawPay still uses both ids in
                        // that case but routes the main amount to trust and only the fee to
                        // operating.
                        if(settings.OnlyMakePaymentsFromTrust)
                        {
                            ret.AccountType = PaymentProcessorAccountType.TrustAccount;
                        }

                        // The trust id is passed first and the operating id second, matching how
                        // GetLawPayRequiredFields labels its two result lists.
                        if (includeRequiredFields)
                        {
                            ret.RequiredFields = await GetLawPayRequiredFields(settings.Keys.SecretKeyLive, ret.GeneralSettings.LawPaySettings.TrustAccountLive, ret.GeneralSettings.LawPaySettings.OperatingAccountLive);
                        }

                        // Countries are fetched only when "country" is among the required fields;
                        // RequiredFields may be null here, which the null-conditional turns into
                        // false.
                        if (ret.RequiredFields?.Contains("country") == true)
                        {
                            ret.AllowedCountries = await GetLawPayAllowedCountries(settings.Keys.SecretKeyLive, ret.GeneralSettings.LawPaySettings.TrustAccountLive, ret.GeneralSettings.LawPaySettings.OperatingAccountLive);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.TrustAccountTest))
                        {
                            ret.AccountType |= PaymentProcessorAccountType.TrustAccount;
                        }
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.OperatingAccountTest))
                        {
                            ret.AccountType |= PaymentProcessorAccountType.OperatingAccount;
                        }

                        if (settings.OnlyMakePaymentsFromTrust)
                        {
                            ret.AccountType = PaymentProcessorAccountType.TrustAccount;
                        }

                        if (includeRequiredFields)
                        {
                            ret.RequiredFields = await GetLawPayRequiredFields(settings.Keys.SecretKeyTest, ret.GeneralSettings.LawPaySettings.TrustAccountTest, ret.GeneralSettings.LawPaySettings.OperatingAccountTest);
                        }

                        if (ret.RequiredFields?.Contains("country") == true)
                        {
                            ret.AllowedCountries = await GetLawPayAllowedCountries(settings.Keys.SecretKeyTest, ret.GeneralSettings.LawPaySettings.TrustAccountTest, ret.GeneralSettings.LawPaySettings.OperatingAccountTest);
                        }
                    }
                    // Company name, logo and the trust-only flag are copied in both modes; the
                    // senders read OnlyMakePaymentsFromTrust from these settings.
                    ret.CompanyInfo = settings.CompanyName;
                    ret.CompanyLogo = settings.CompanyLogo;
                    ret.OnlyMakePaymentsFromTrust = settings.OnlyMakePaymentsFromTrust;
                }
            }
            else if (ret.ActiveProcessor == PaymentProcessor.Payrix)
            {
                // Payrix repeats the Lawpay flag logic with a single pair of account ids. It takes
                // IsLive from the Payrix_IsLive server setting, which defaults to live, and it
                // does not fetch required fields.
                PayrixSettings settings = requestManager.GetServerSettings<PayrixSettings>();
                if (!settings.IsAuthorized)
                {
                    ret.ActiveProcessor = PaymentProcessor.None;
                }
                else
                {
                    ret.PublicKey = settings.Keys.MerchantApiKey;
                    // The same Payrix_IsLive setting is read again by SendToPayrix and
                    // PreparePayrixTransForACH to pick the host and API key.
                    ret.IsLive = requestManager.GetServerSettingBool("Payrix_IsLive", true);
                    if (!string.IsNullOrEmpty(ret.GeneralSettings.PayrixSettings.TrustAccount))
                    {
                        ret.AccountType |= PaymentProcessorAccountType.TrustAccount;
                    }
                    if (!string.IsNullOrEmpty(ret.GeneralSettings.PayrixSettings.OperatingAccount))
                    {
                        ret.AccountType |= PaymentProcessorAccountType.OperatingAccount;
                    }

                    if (settings.OnlyMakePaymentsFromTrust)
                    {
                        ret.AccountType = PaymentProcessorAccountType.TrustAccount;
                    }

                    ret.CompanyInfo = settings.CompanyName;
                    ret.CompanyLogo = settings.CompanyLogo;
                    ret.OnlyMakePaymentsFromTrust = settings.OnlyMakePaymentsFromTrust;
                    ret.DisburseFundsAccount = settings.DisburseFundsAccount;
                    ret.DisburseFundsBankAccount = settings.DisburseFundsBankAccount;
                }
            }

            return ret;
        }

        /// <summary>
        ///  This method retrieves the fields that lawpay requires
        /// </summary>
        /// <param name="secretKey"></param>
        /// <param name="account1"></param>
        /// <param name="account2"></param>
        /// <returns> The array of required fields </returns>
        private static async Task<string[]> GetLawPayRequiredFields (string secretKey, string account1, string account2)
        {
            // Set up a Rest Request.
            RestRequest request = new RestRequest(Method.GET);
            // Asks the merchant endpoint for its accounts, authenticating with the secret key as
            // the basic-auth user name and an empty password. Accounts whose ID matches account1
            // (the trust id) or account2 (the operating id) contribute their comma-separated
            // RequiredFieldsString. The two lists are merged with Union, which drops duplicates:
            // "postal_code,cvv" and "cvv,country" give postal_code, cvv, country.
            RestClientTls12 client = new RestClientTls12("https://api.chargeio.com/v1/merchant");
            client.Authenticator = new HttpBasicAuthenticator(secretKey, string.Empty);

            // Execute the request.
            IRestResponse response = await client.ExecuteTaskAsync(request);
            // Throw an error if we failed to get the data.
            if (MesaUtilities.NorleNiaBase.IsSuccessStatusCode(response.StatusCode))
            {
                var merchantDetails = JsonConvert.DeserializeObject<LawPayMerchantDetails>(response.Content);
                // A successful response with no merchant accounts falls through to the empty array
                // at the end.
                if (!MesaUtilities.NorleNiaBase.CollectionIsNullOrEmpty(merchantDetails.MerchantAccounts))
                {
                    string[] trustRequiredFields = new string[0];
                    string[] operatingRequiredFields = new string[0];
                    for (int i = 0; i < merchantDetails.MerchantAccounts.Count; i++)
                    {
                        LawPayProcessingAccount merchantAccount = merchantDetails.MerchantAccounts[i];
                        if (!string.IsNullOrEmpty(merchantAccount.RequiredFieldsString))
                        {
                            // The else-if counts an account once; if both ids named the same
                            // account, only the trust list would receive its fields. A later
                            // matching account overwrites an earlier one's list.
                            if (merchantAccount.ID == account1)
                            {
                                trustRequiredFields = merchantAccount.RequiredFieldsString.Split(',');
                            }
                            else if (merchantAccount.ID == account2)
                            {
                                operatingRequiredFields = merchantAccount.RequiredFieldsString.Split(',');
                            }
                        }
                    }

                    return trustRequiredFields.Union(operatingRequiredFields).ToArray();
                }
            }
            else
            {
                // If the failure was related to the API, throw an error containing that information.
                if (!string.IsNullOrEmpty(response.Content))
                {
                    throw new LawPayException("loading LawPay configuration", (int) response.StatusCode, response.Content);
                }
                // Otherwise, throw a basic error.
                else
                {
                    throw new LawPayException("loading LawPay configuration", response.ErrorMessage, response.ErrorException);
                }
            }

            // Reached only after a successful response with no accounts, since failures throw
            // above.
            return new string[0];
        }

        /// <summary>
        ///  This method retrieves the countries that lawpay allows
        /// </summary>
        /// <param name="secretKey"></param>
        /// <param name="account1"></param>
        /// <param name="account2"></param>
        /// <returns> The array of allowed countries </returns>
        private static async Task<string[]>GetLawPayAllowedCountries(string secretKey, string account1, string account2)
        {
            // Set up a Rest Request.
            RestRequest request = new RestRequest(Method.GET);
            // Same request and account matching as GetLawPayRequiredFields, but it collects each
            // matching account's comma-separated AllowedCountries; trust "US,CA" and operating
            // "US" merge to US, CA.
            RestClientTls12 client = new RestClientTls12("https://api.chargeio.com/v1/merchant");
            client.Authenticator = new HttpBasicAuthenticator(secretKey, string.Empty);

            // Execute the request.
            IRestResponse response = await client.ExecuteTaskAsync(request);
            // Throw an error if we failed to get the data.
            if (MesaUtilities.NorleNiaBase.IsSuccessStatusCode(response.StatusCode))
            {
                var merchantDetails = JsonConvert.DeserializeObject<LawPayMerchantDetails>(response.Content);
                if (!MesaUtilities.NorleNiaBase.CollectionIsNullOrEmpty(merchantDetails.MerchantAccounts))
                {
                    string[] trust = new string[0];
                    string[] operating = new string[0];
                    for (int i = 0; i < merchantDetails.MerchantAccounts.Count; i++)
                    {
                        LawPayProcessingAccount merchantAccount = merchantDetails.MerchantAccounts[i];
                        if (!string.IsNullOrEmpty(merchantAccount.AllowedCountries))
                        {
                            if (merchantAccount.ID == account1)
                            {
                                trust = merchantAccount.AllowedCountries.Split(',');
                            }
                            else if (merchantAccount.ID == account2)
                            {
                                operating = merchantAccount.AllowedCountries.Split(',');
                            }
                        }
                    }

                    return trust.Union(operating).ToArray();
                }
            }
            else
            {
                // If the failure was related to the API, throw an error containing that information.
                if (!string.IsNullOrEmpty(response.Content))
                {
                    throw new LawPayException("loading LawPay configuration", (int)response.StatusCode, response.Content);
                }
                // Otherwise, throw a basic error.
                else
                {
                    throw new LawPayException("loading LawPay configuration", response.ErrorMessage, response.ErrorException);
                }
            }

            return new string[0];
        }

        #endregion Settings

        #region Validate

        /// <summary>
        ///  This method validates a bills balance to ensure we will not overpay it
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <param name="settings"></param>
        /// <returns> True if the amount is valid and false if the payment needs to be split between trust and operating</returns>
        public async Task<bool> ValidateOverpaymentsToTrust(Guid invoiceId, PaymentProcessorSettings settings)
        {
            // Starts true and is cleared by each rule that forbids putting extra money into trust.
            // Those rules are: a single replenishment account that is a retainer, no account on
            // the bill while the default trust account is a retainer, a Lawpay setup without a
            // trust account id for the current mode, or AccountType lacking the TrustAccount
            // setting. A missing default trust account returns false at once, before the later
            // rules run.
            bool flag = true;

            // Get base information about the bill and matter.
            PaymentProcessingDetails details = new PaymentProcessingDetails();
            // GetCurrentBillDetails reads CurrentBillId and fills BillableId, ClientId, balance
            // and the posted and consolidated flags; the account lookups below need BillableId set
            // first.
            details.CurrentBillId = invoiceId.ParseGuid();
            GetCurrentBillDetails(ref details);

            bool multipleAccounts = false;
            // BillableId is Guid.Empty for a consolidated bill, since GetCurrentBillDetails sets
            // no billable for object type 69.
            details.TrustAccountsForReplenishment = TrustAccountsForReplenishment(details.BillableId, details.CurrentBillId);
            details.RetainerAccountsForReplenishment = RetainerAccountsForReplenishment(details.BillableId, details.CurrentBillId);

            // More than one owing account across both lists counts as multiple; two trust accounts
            // owing 100 and 50 set multipleAccounts, and the single-account checks below are then
            // skipped.
            if (details.TrustAccountsForReplenishment.Count() + details.RetainerAccountsForReplenishment.Count() > 1)
            {
                multipleAccounts = true;
            }
            if (details.TrustAccountsForReplenishment.Count() > 0)
            {
                details.TotalTrustReplenishmentRequired = details.TrustAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
            }
            if (details.RetainerAccountsForReplenishment.Count() > 0)
            {
                details.TotalRetainerReplenishmentRequired = details.RetainerAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
            }

            // With at most one owing account, that account becomes TrustOrRetainerAccountOnBill,
            // checking trust before retainer; with none it stays null.
            if (!multipleAccounts)
            {
                if (details.TotalTrustReplenishmentRequired > 0)
                    details.TrustOrRetainerAccountOnBill = details.TrustAccountsForReplenishment.FirstOrDefault();
                else if (details.TotalRetainerReplenishmentRequired > 0)
                    details.TrustOrRetainerAccountOnBill = details.RetainerAccountsForReplenishment.FirstOrDefault();
            }

            details.TrustAccount = GetDefaultTrustAccount(details.BillableId, details.CurrentBillId);

            if (!multipleAccounts && details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer)
            {
                flag = false;
            }

            if (details.TrustAccount == null)
            {
                return false;
            }

            if (!multipleAccounts && details.TrustOrRetainerAccountOnBill == null && details.TrustAccount.IsRetainer)
            {
                flag = false;
            }

            // For Lawpay only the trust id of the current mode counts: a live setup that has only
            // a test trust id fails this rule.
            if(settings.ActiveProcessor == PaymentProcessor.Lawpay && ((settings.IsLive && string.IsNullOrEmpty(settings.GeneralSettings.LawPaySettings.TrustAccountLive)) || (!settings.IsLive && string.IsNullOrEmpty(settings.GeneralSettings.LawPaySettings.TrustAccountTest))))
            {
                flag = false;
            }

            if (!MesaUtilities.NorleNiaBase.EnumHasSetting((int)settings.AccountType, PaymentProcessorAccountType.TrustAccount))
            {
                flag = false;
            }

            return flag;
        }

        #endregion

        #region Charge
        /// <summary>
        /// Charges the card provided, posting a payment to activity payments, utilizing the active payment processor
        /// </summary>
        /// <param name="payment">The payment details</param>
        /// <returns>A receipt of the charge for the client to view</returns>
        public async Task<OnlinePaymentReceipt> ChargeCard(PaymentToProcess payment)
        {
            // The order is validate, charge, record. ValidatePayment throws before any money
            // moves, SendToPaymentProcessor charges and returns the receipt, and
            // AddChargeToTorlaro posts records from the details the receipt step updated. Any
            // exception, including one after a successful charge, is appended to the log, saved
            // and rethrown; the ChargeWasSuccessful flag in the saved log tells those cases apart.
            try
            {
                // A fresh log per call, since the instance field would otherwise still hold
                // messages from an earlier charge on the same instance.
                _log = new PaymentProcessorLogItem();

                // Validate the payment is valid for charge.
                PaymentProcessingDetails details = await ValidatePayment(payment);
                // Process the charge with the specified processor.
                OnlinePaymentReceipt ret = await SendToPaymentProcessor(payment, details);

                //since the charge was successful, log that
                _log.ChargeWasSuccessful = true;

                // Payrix records are posted only for a captured transaction. One tracking row is
                // written when the operating and trust flags are not both set; otherwise each leg
                // gets a row, numbered 1 and 2. Tracking rows are written before
                // AddChargeToTorlaro because that method updates them by reference number with the
                // ids of the created payment and transactions.
                if (payment.PaymentType == "Payrix")
                {
                    if (ret.PaymentStatus == PayrixTransactionStatus.tcCaptured.ToString())
                    {
                        List<PaymentTransactionTrackingModel> liPaymentTransactionTrackingModel = new List<PaymentTransactionTrackingModel>();
                        if (!(details.HasCharge1 && details.HasCharge2))
                        {
                            liPaymentTransactionTrackingModel.Add(GetPaymentTransactionTrackingModel(payment, details, true, 1));
                        }
                        else
                        {
                            liPaymentTransactionTrackingModel.Add(GetPaymentTransactionTrackingModel(payment, details, false, 1));
                            liPaymentTransactionTrackingModel.Add(GetPaymentTransactionTrackingModel(payment, details, false, 2));
                        }

                        _requestManager.AddPayrixPaymentTransactionTracking(liPaymentTransactionTrackingModel.ToArray());
                        // The extra flags make AddChargeToTorlaro stamp Payrix funding dates and
                        // label credits as ACH or Credit Card.
                        AddChargeToTorlaro(details, ret.Date, ret.CardholderName, true, payment.IsPayrixEcheckOrAch);
                    }
                }
                else
                {
                    // Stripe and Lawpay charges are posted as soon as the charge call returns,
                    // with no status check.
                    AddChargeToTorlaro(details, ret.Date, ret.CardholderName);
                }
                //since the torlaro entries were successful, log that as well
                _log.TorlaroUpdated = true;

                SaveLog();

                return ret;
            }
            catch (Exception ex)
            {
                // The message is appended rather than replacing the log text, so posting details
                // logged before the failure are kept.
                _log.Messages += $" Exception: {ex.Message}";
                SaveLog();
                throw;
            }
        }

        /// <summary>
        ///  This method validates that a payment is valid before trying to process it
        /// </summary>
        /// <param name="payment"></param>
        /// <returns> The payment details information</returns>
        private async Task<PaymentProcessingDetails> ValidatePayment(PaymentToProcess payment)
        {
            // Establish the details object will be populated and used in the charge process.
            PaymentProcessingDetails ret = new PaymentProcessingDetails();
            // Checks the request, loads the bill and its accounts, and splits the payment into an
            // operating part paid to invoices and a trust part for replenishments. It throws
            // ValidationException with a user-facing message whenever the amount does not fit.
            // When payment.PreparePayrixTransForACH is set, logging and the token check are
            // skipped, which is how PreparePayrixTransForACH reuses this method.
            bool usePrebills = _requestManager.GetServerSettingBool(Mesa.MesaSysSettingsKeys.UsePrebills, false);
            // Verify data given to process a charge was provided.
            if (payment == null)
                throw new ArgumentNullException(nameof(payment), "Invalid payment details specified.");
            // Zero and negative amounts are rejected before any lookup.
            if (payment.AmountInDollars <= 0.0m)
                throw new ValidationException("Please enter a valid payment amount.");
            if (!payment.PreparePayrixTransForACH)
            {
                _log.TotalAmount = payment.AmountInDollars;
            }
            if (!payment.PreparePayrixTransForACH)
            {
                // A card token is required for a real charge; the check is skipped for an ACH
                // preparation run.
                if (string.IsNullOrEmpty(payment.Token))
                    throw new ArgumentNullException("token", "Missing payment token information.");
            }

            // Get the bill type data.
            SchemaObject invoiceType = _requestManager.GetObjectTypeList(true, new int[] { 30 })[0];
            // The names of object type 30 are used only in the error messages below.
            ret.BillTypeSingularName = invoiceType.SingularName;
            ret.BillTypePluralName = invoiceType.Name;

            // Parse out the bill details.
            ret.CurrentBillId = payment.MainInvoiceId.ParseGuid();
            // An empty bill id stops here, before any bill lookup.
            if (ret.CurrentBillId == Guid.Empty)
                throw new ValidationException($"Unable to determine the {ret.BillTypeSingularName.ToLower()} to pay.");
            // A supplied received date overrides the processor's date on the receipt and on the
            // posted records.
            if (payment.DateReceived != DateTime.MinValue)
                ret.DateReceived = payment.DateReceived;

            if (!payment.PreparePayrixTransForACH)
            {
                _log.BillId = ret.CurrentBillId;
            }

            // Get base information about the bill and matter.
            GetCurrentBillDetails(ref ret);
            // With pre-bills enabled, only posted bills may be paid.
            if (usePrebills && !ret.CurrentBillIsPosted)
                throw new ValidationException("Cannot apply payment to a pre bill");

            // If there is no matter, then just pay the bill.
            if (ret.BillableId == Guid.Empty && !ret.CurrentBillIsConsolidated)
                payment.PayOnlyThisInvoice = true;
            
            // check to see if we're paying a consolidated bill, if so, we need to pull apart the consolidated bill to split the credits accordingly.
            List<Invoice> consolidatedBillInvoices = new List<Invoice>();
            // The underlying invoices are needed to gather replenishment accounts per matter and
            // to spread the payment across them.
            if (ret.CurrentBillIsConsolidated)
            {
                consolidatedBillInvoices = _requestManager.Get_GetInvoicesByConsolidatedBill(ret.CurrentBillId.ToString());

                //we have to do this because the Invoice object we get back from _getInvoicesByConsolidatedBill doesn't have the matter guid in it.
                foreach (Invoice inv in consolidatedBillInvoices)
                {
                    inv.MatterId = (_requestManager.GetFieldValue(inv.InvoiceId, 30, 1000151)).ParseGuid();
                }
            }

            

            // Get trust account to be used for charge.
            ret.TrustAccount = GetDefaultTrustAccount(ret.BillableId, ret.CurrentBillId);

            bool multipleAccounts = false;
            // A regular bill reads the accounts for its billable. A consolidated bill concatenates
            // the lists returned for each underlying invoice's matter and invoice id, and
            // MatterId.Value relies on the matter set in the loop above.
            if (!ret.CurrentBillIsConsolidated)
            {
                ret.TrustAccountsForReplenishment = TrustAccountsForReplenishment(ret.BillableId, ret.CurrentBillId);
                ret.RetainerAccountsForReplenishment = RetainerAccountsForReplenishment(ret.BillableId, ret.CurrentBillId);
            }
            else
            {
                ret.TrustAccountsForReplenishment = new List<InvoiceTrustModel>();
                ret.RetainerAccountsForReplenishment = new List<InvoiceTrustModel>();
                foreach (Invoice inv in consolidatedBillInvoices)
                {
                    ret.TrustAccountsForReplenishment.AddRange(TrustAccountsForReplenishment(inv.MatterId.Value, inv.InvoiceId));
                    ret.RetainerAccountsForReplenishment.AddRange(RetainerAccountsForReplenishment(inv.MatterId.Value, inv.InvoiceId));
                }
            }

            if (ret.TrustAccountsForReplenishment.Count() + ret.RetainerAccountsForReplenishment.Count() > 1)
            {
                multipleAccounts = true;
            }

            // Stored on the details because the senders and AddChargeToTorlaro branch on it after
            // this method returns.
            ret.hasMultipleAccounts = multipleAccounts;

            if (ret.TrustAccountsForReplenishment.Count() > 0)
            {
                ret.TotalTrustReplenishmentRequired = ret.TrustAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
            }
            if (ret.RetainerAccountsForReplenishment.Count() > 0)
            {
                ret.TotalRetainerReplenishmentRequired = ret.RetainerAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
            }

            if (!multipleAccounts)
            {
                if (ret.TotalTrustReplenishmentRequired > 0)
                    ret.TrustOrRetainerAccountOnBill = ret.TrustAccountsForReplenishment.FirstOrDefault();
                else if (ret.TotalRetainerReplenishmentRequired > 0)
                    ret.TrustOrRetainerAccountOnBill = ret.RetainerAccountsForReplenishment.FirstOrDefault();
            }

            // Get payment processor settings
            ret.Settings = await GetSettings(_requestManager, false, ret.CurrentBillId, ret.CurrentBillIsConsolidated);

            if (!payment.PreparePayrixTransForACH)
            {
                // Set payment processor in log
                _log.ProcessorName = ret.Settings.ActiveProcessor.ToString();
                _log.AccountTypeName = ret.Settings.AccountType.ToString();
            }

            // Setup standard description of payment.
            ret.ChargeDescription = $"Payment for {ret.CurrentBillName}";

            //determines whether we will allow for overpayments (making a payment greater than the amount due) to be made to the trust account
            bool allowOverpaymentsToTrust = ((GeneralPaymentSettings)ret.Settings.GeneralSettings).AllowOverpaymentsToTrust;

            ret.OperatingChargeAmount = 0.0m;
            ret.TotalChargeAmount = payment.AmountInDollars;
            ret.BillsToPay = new List<PaymentCreditDistribution>();
            // Total replenishment due across both lists; trust 200 and retainer 50 give 250.
            decimal totalReplenishmentRequired = ret.TotalTrustReplenishmentRequired + ret.TotalRetainerReplenishmentRequired;
            // Consolidated bills with type-first payments take their distributions from
            // GetConsolidatedBillTypeFirstDistributions, and the operating part is their sum.
            // Whatever is left becomes TrustChargeAmount, and no balance ceiling is checked on
            // this path.
            if (ret.CurrentBillIsConsolidated && ((GeneralPaymentSettings)ret.Settings.GeneralSettings).DoConsolidatedBillTypeFirstPayments)
            {
                // get the list of bills we need to pay based on bill types if we are doing consolidated bill type first payments
                // really this should be the only situation we get here because the gui takes out operating amounts(fees) before the first payment gets called
                // this uses a bill-specific setting for the invoice type priority.
                List<PaymentCreditDistribution> distsToPay = _requestManager.GetConsolidatedBillTypeFirstDistributions(ret.CurrentBillId, payment.AmountInDollars, false);
                ret.BillsToPay.AddRange(distsToPay);
                ret.OperatingChargeAmount = distsToPay.Sum(d => d.Amount);
            }
            else if (payment.PayOnlyThisInvoice)
            {
                // Ensure that we are not paying more than the invoice balance to operating.
                if (payment.AmountInDollars > ret.CurrentBillBalance)
                    throw new ValidationException($"Unable to process your payment.  The payment amount exceeds the {ret.BillTypeSingularName.ToLower()}'s current balance of {ret.CurrentBillBalance:C2}.");

                if (!ret.CurrentBillIsConsolidated)
                {
                    // Pay just the invoice.
                    ret.BillsToPay.Add(new PaymentCreditDistribution() { InvoiceId = ret.CurrentBillId, Amount = payment.AmountInDollars });
                    ret.OperatingChargeAmount = payment.AmountInDollars;
                }
                else 
                {
                    // pay by going through the shares of each invoice, find out how much would be each invoice's share end create distributions for it
                    decimal paymentAmountLeft = payment.AmountInDollars; //This is how much of the payment we have left to go towards invoices
                    // Underlying invoices are paid in list order until the money runs out; 150
                    // against balances of 100 and 80 gives 100 and 50, and the loop ends with
                    // nothing left.
                    for (int i = 0; i < consolidatedBillInvoices.Count && paymentAmountLeft > 0; i++)
                    {
                        //this is the number that will be the amount we pay toward the current consolidated invoice in the below array as incremented by the consolidated bill
                        decimal currentInvoicePayment;
                        // The invoice in this iteration with a balance.
                        Invoice consolidatedBillInvoice = consolidatedBillInvoices[i];

                        //if the amount that is left to be paid toward invoices is greater or equal to the next Cons Bill's balance, 
                        //then we pay that invoice to zero, otherwise just give the rest of the payment amount to the invoice
                        currentInvoicePayment = (paymentAmountLeft >= consolidatedBillInvoice.Balance) ? consolidatedBillInvoice.Balance : paymentAmountLeft;

                        //Now we create a bill with the amount we calculated above and add it to the list of bills to pay.
                        ret.BillsToPay.Add(new PaymentCreditDistribution() { InvoiceId = consolidatedBillInvoice.InvoiceId, Amount = currentInvoicePayment });
                        ret.OperatingChargeAmount += currentInvoicePayment;

                        //lastly, we reduce the amount we have left until we go through the loop again.
                        paymentAmountLeft -= currentInvoicePayment;
                    }
                } 
            }
            else
            {
                if (!ret.CurrentBillIsConsolidated)
                {
                    // chain payments from the bill to the oldest past due bills

                    // Check that the balance to be paid is greater than 0
                    decimal arBalance = _requestManager.GetBillableArBalance(ret.BillableId);
                    decimal actualBalance = 0;

                    // A zero or negative AR balance adds nothing, so only replenishments count. AR
                    // 300 with 250 owed to trust allows up to 550, while AR -20 allows only 250.
                    if (arBalance > 0.0m)
                    {
                        actualBalance = arBalance + totalReplenishmentRequired;
                    }
                    else
                    {
                        actualBalance = totalReplenishmentRequired;
                    }

                    if (actualBalance <= 0.0m)
                        throw new ValidationException($"There are no outstanding {ret.BillTypePluralName.ToLower()} to pay.");

                    // Get the list of bills we will be chain making the payment to.

                    // Ensure that we are not paying more than the full balance to operating.
                    if (payment.AmountInDollars > actualBalance && !allowOverpaymentsToTrust)
                        throw new ValidationException($"Unable to process your payment.  The payment amount exceeds the outstanding balance of {actualBalance:C2}.");

                    decimal operatingPaid = 0;
                    // GetBillsToPay caps the invoice part at the AR balance and reports how much
                    // it distributed; the rest of the payment becomes TrustChargeAmount.
                    ret.BillsToPay = GetBillsToPay(ret.BillableId, arBalance, payment.AmountInDollars, out operatingPaid);
                    ret.OperatingChargeAmount = operatingPaid;
                }
                else
                {
                    // We have a consolidated bill so chain payment through the invoices distributing the payment appropriately.
                    decimal actualBalance = 0;
                    decimal paymentAmountLeft = payment.AmountInDollars; //This is how much of the payment we have left to go towards invoices

                    // First let's go through the invoices creating payment distributions.
                    decimal totalArBalance = 0;
                    // Each underlying invoice's matter gets its own chain through GetBillsToPay
                    // with whatever is still unpaid, and the amount left then drops by that
                    // matter's AR balance. A payment of 500 against matters with AR 300 and 400
                    // pays 300, then 200, and leaves 0. A negative AR balance raises the amount
                    // left.
                    for (int i = 0; i < consolidatedBillInvoices.Count && paymentAmountLeft > 0; i++)
                    {
                        Invoice consolidatedBillInvoice = consolidatedBillInvoices[i];

                        // See how much we can distribute to the invoice.
                        decimal arBalance = _requestManager.GetBillableArBalance(consolidatedBillInvoice.MatterId.Value);
                        totalArBalance += arBalance;
                        decimal operatingPaid = 0;
                        ret.BillsToPay.AddRange(GetBillsToPay(consolidatedBillInvoice.MatterId.Value, arBalance, paymentAmountLeft, out operatingPaid));
                        ret.OperatingChargeAmount += operatingPaid;

                        // Determine what is left over to be distributed and iterate.
                        paymentAmountLeft = arBalance >= paymentAmountLeft ? 0.0m : paymentAmountLeft - arBalance;
                    }

                    // Now make sure the remaining payment amount is not greater than what outstanding balances existed.
                    if (totalArBalance > 0)
                    {
                        actualBalance = totalArBalance + totalReplenishmentRequired;
                    }
                    else
                    {
                        actualBalance = totalReplenishmentRequired;
                    }
                    if (actualBalance <= 0.0m)
                        throw new ValidationException($"There are no outstanding {ret.BillTypePluralName.ToLower()} to pay.");
                    // This consolidated ceiling has no overpayment exception, unlike the
                    // single-bill branch.
                    if (payment.AmountInDollars > actualBalance)
                        throw new ValidationException($"Unable to process your payment.  The payment amount exceeds the outstanding balance of {actualBalance:C2}.");
                }
            }

            // With several owing accounts, the trust part cannot be split partially. Without
            // overpayments it must equal the total due exactly; with overpayments it must cover at
            // least that total. Paying 600 with 300 to invoices and 250 due leaves 300, which
            // fails the first rule but passes the second.
            if (multipleAccounts && !payment.PayOnlyThisInvoice)
            {
                if (!allowOverpaymentsToTrust && payment.AmountInDollars - ret.OperatingChargeAmount != totalReplenishmentRequired)
                    throw new ValidationException($"Unable to process your payment. Partial payments cannot be split among replenishments.");
                else if (allowOverpaymentsToTrust && (payment.AmountInDollars - ret.OperatingChargeAmount) < totalReplenishmentRequired)
                    throw new ValidationException($"Unable to process your payment. Partial payments cannot be split among replenishments.");
            }

            // A single retainer may take only what it is owed even when overpayments are allowed;
            // with 100 owed and 150 left after invoices, the payment is rejected.
            if (!multipleAccounts && allowOverpaymentsToTrust && ret.TrustOrRetainerAccountOnBill != null && ret.TrustOrRetainerAccountOnBill.IsRetainer && (payment.AmountInDollars - ret.OperatingChargeAmount) > totalReplenishmentRequired)
            {
                throw new ValidationException($"Unable to process your payment. Overpayments cannot be made to retainer accounts.");
            }

            // Determine the trust charge amounts from the total charge amount and operating charge amount
            ret.TrustChargeAmount = payment.AmountInDollars - ret.OperatingChargeAmount;

            // With several accounts, AmountToOperating takes the retainer total.
            // AmountToDepositToTrust takes the trust total, or with overpayments the whole trust
            // part less the retainer total: a trust part of 300 with retainers owed 50 deposits
            // 250. A trust-only merchant sets these even when TrustChargeAmount is zero, while the
            // combined type zeroes both in that case; an operating-only merchant sets neither.
            if (multipleAccounts)
            {
                if (ret.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    ret.AmountToOperating = ret.TotalRetainerReplenishmentRequired;
                    if (!allowOverpaymentsToTrust)
                    {
                        ret.AmountToDepositToTrust = ret.TotalTrustReplenishmentRequired;
                    }
                    else
                    {
                        ret.AmountToDepositToTrust = (ret.TrustChargeAmount - ret.TotalRetainerReplenishmentRequired);
                    }
                }
                else if (ret.Settings.AccountType == (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                {
                    ret.AmountToOperating = ret.TrustChargeAmount > 0.0m ? ret.TotalRetainerReplenishmentRequired : 0;
                    if (!allowOverpaymentsToTrust)
                    {
                        ret.AmountToDepositToTrust = ret.TrustChargeAmount > 0.0m ? ret.TotalTrustReplenishmentRequired : 0;
                    }
                    else
                    {
                        ret.AmountToDepositToTrust = ret.TrustChargeAmount > 0.0m ? (ret.TrustChargeAmount - ret.TotalRetainerReplenishmentRequired) : 0;
                    }
                }
            }

            if(!payment.PreparePayrixTransForACH)
            {
                _log.OperatingAmount = ret.OperatingChargeAmount;
                _log.TrustAmount = ret.TrustChargeAmount;
            }
            

            // With one owing account or none: a retainer on a trust-only merchant gets the whole
            // payment as AmountToOperating, and on a combined merchant only the trust part.
            // Otherwise a trust-only merchant deposits the whole payment to trust and a combined
            // merchant deposits the trust part. Paying 400 with 300 to invoices on a combined
            // merchant sends 100 to trust.
            if (!multipleAccounts)
            {
                if (ret.TrustOrRetainerAccountOnBill != null && ret.TrustOrRetainerAccountOnBill.IsRetainer && ret.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    ret.AmountToOperating = ret.TotalChargeAmount;
                }
                else if (ret.TrustOrRetainerAccountOnBill != null && ret.TrustOrRetainerAccountOnBill.IsRetainer && ret.Settings.AccountType == (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                {
                    ret.AmountToOperating = ret.TrustChargeAmount;
                }
                else if (ret.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    ret.AmountToDepositToTrust = ret.TotalChargeAmount;
                }
                else if (ret.Settings.AccountType == (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                {
                    ret.AmountToDepositToTrust = ret.TrustChargeAmount;
                }
            }

            // If charging trust make sure the merchant can process trust payments
            if (ret.TrustChargeAmount > 0.0m || ret.AmountToDepositToTrust > 0.0m || ret.AmountToOperating > 0.0m)
            {
                if (!MesaUtilities.NorleNiaBase.EnumHasSetting((int)ret.Settings.AccountType, PaymentProcessorAccountType.TrustAccount))
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                // Money left after invoices needs a destination unless overpayments to trust are
                // allowed; in that case posting sends it to the default trust account.
                if (!ret.hasMultipleAccounts && ret.TrustChargeAmount > 0.0m && ret.TrustOrRetainerAccountOnBill == null && !allowOverpaymentsToTrust)
                    throw new ValidationException("Unable to determine the trust or retainer replenishment to add your payment to.");
                if (ret.hasMultipleAccounts && ret.TrustChargeAmount > 0.0m && ret.TrustAccountsForReplenishment.Count() == 0 && ret.RetainerAccountsForReplenishment.Count() == 0 && (!allowOverpaymentsToTrust))
                    throw new ValidationException("Unable to determine the trust or retainer replenishment to add your payment to.");

                // A trust-only merchant needs a default trust account, because posting deposits
                // the invoice part there before paying the invoices out of trust.
                if (ret.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && ret.TrustAccount == null)
                    throw new ValidationException("Unable to determine the trust or retainer account to add your payment to.");
            }

            // grab convenience fee settings
            ConvFeeCalculations(payment, ref ret);

            return ret;
        }

        /// <summary>
        ///  This method sends the payment to the processer the merchant uses
        /// </summary>
        /// <param name="payment"></param>
        /// <param name="details"></param>
        /// <returns> Returns a receipt of the payment processor </returns>
        private async Task<OnlinePaymentReceipt> SendToPaymentProcessor(PaymentToProcess payment, PaymentProcessingDetails details)
        {
            // Dispatches on the active processor; None, which GetSettings sets when keys or
            // authorization are missing, falls through to the exception.
            if (details.Settings.ActiveProcessor == PaymentProcessor.Stripe)
            {
                return SendToStripe(details, payment);
            }
            else if (details.Settings.ActiveProcessor == PaymentProcessor.Lawpay)
            {
                var receipt = await SendToLawPay(details, payment);
                return receipt;
            }
            else if (details.Settings.ActiveProcessor == PaymentProcessor.Payrix)
            {
                return await SendToPayrix(details, payment);
            }

            throw new Exception("This merchant has not authorized credit card transactions.");
        }

        #region Stripe

        private OnlinePaymentReceipt SendToStripe(PaymentProcessingDetails details, PaymentToProcess payment)
        {

            // Set up a Stripe Charge Object.
            StripeChargeCreateOptions stripeCharge = new StripeChargeCreateOptions();
            // Stripe takes the amount in cents, including the convenience fee; 125.50 plus 3.76
            // gives 12926. The int cast truncates any fraction of a cent.
            stripeCharge.Amount = (int) ((details.TotalChargeAmount + details.TotalConvenienceFeeWithTax) * 100m);
            stripeCharge.Currency = "usd";
            stripeCharge.Description = details.ChargeDescription;
            stripeCharge.SourceTokenOrExistingSourceId = payment.Token;

            // Set up the Stripe Authentication Object.
            string userID = _requestManager.GetServerSetting("Stripe_UserId");
            // Use the test key when the processor is not live.
            string apiKey = STRIPE_LIVE_KEY;
            if (!details.Settings.IsLive) 
            {
                apiKey = STRIPE_TEST_KEY;
            }
           

            StripeRequestOptions requestOptions = new StripeRequestOptions();
            requestOptions.ApiKey = apiKey;
            requestOptions.StripeConnectAccountId = userID;

            // Create a stripe Charge Service.
            StripeChargeService service = new StripeChargeService();

            // Specify the TLS versions allowed, including TLS 1.2 as stripe has required.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            // Attempt to submit the charge.
            // Note we need to use the synchronous method here because we cannot be sure that the server settings value exists prior to the charge being attempted during usage.
            //  it is possible for the settings to have not been retrieved in the calling method at a higher level.
            // There is an associated Task wait or behavior that prevents async charges from occurring also for this.
            StripeCharge result = service.Create(stripeCharge, requestOptions);

            // Throw an error if an error occurred on the Stripe side.
            if (!string.IsNullOrEmpty(result.FailureMessage))
                throw new Exception(result.FailureMessage);

            //get the date received if available
            DateTime receiptDate = details.DateReceived;


            // A supplied received date takes precedence over Stripe's creation time.
            if (details.DateReceived == DateTime.MinValue)
            {
                receiptDate = result.Created;
            }

            // Create the result OnlinePaymentReceipt Object.
            OnlinePaymentReceipt ret = new OnlinePaymentReceipt()
            {
                ProcessedBy = PaymentProcessor.Stripe,
                Date = receiptDate,
                BillDescription = details.ChargeDescription,
                LastFourOfCardNumber = result.Source?.Card?.Last4,
                PaymentMethod = result.Source?.Card?.Brand,
                CurrentBillId = details.CurrentBillId,
                Lines = GetLines(details),
                CompanyLogo = details.Settings.CompanyLogo
            };

            // Return the result.
            return ret;
        }

        /// <summary>
        ///  This method retrieves the payment lines of a payment
        /// </summary>
        /// <param name="details"></param>
        /// <returns> list of payment lines </returns>
        private List<OnlinePaymentReceiptLine> GetLines(PaymentProcessingDetails details)
        {
            // Builds receipt lines from the split amounts. When both parts are positive on a
            // merchant that is not the combined type, the card money went to one account, so a
            // single line for TotalChargeAmount covers both. For example, 300 operating and 250
            // trust on a trust-only merchant give one 550 line, while a combined merchant gets two
            // lines.
            List<OnlinePaymentReceiptLine> ret = new List<OnlinePaymentReceiptLine>();

            if (details.TrustChargeAmount > 0.0m && details.OperatingChargeAmount > 0.0m && details.Settings.AccountType != (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                ret.Add(new OnlinePaymentReceiptLine() { Description = "Outstanding Balance and Trust Replenishment", Amount = details.TotalChargeAmount });
            else
            {
                if (details.OperatingChargeAmount > 0.0m)
                    ret.Add(new OnlinePaymentReceiptLine() { Description = "Outstanding Balance", Amount = details.OperatingChargeAmount }); 
                if (details.TrustChargeAmount > 0.0m)
                    ret.Add(new OnlinePaymentReceiptLine() { Description = "Trust Replenishment", Amount = details.TrustChargeAmount }); 
            }

            // A fee line is added only for Lawpay and Payrix receipts.
            if (details.TotalConvenienceFeeWithTax > 0.0m)
            {
                if (details.Settings.ActiveProcessor == PaymentProcessor.Lawpay || details.Settings.ActiveProcessor == PaymentProcessor.Payrix)
                    ret.Add(new OnlinePaymentReceiptLine() { Description = "Convenience Fee", Amount = details.TotalConvenienceFeeWithTax });
            }

            return ret;
        }

        #endregion

        #region Lawpay

        /// <summary>
        ///  This method sends a payment to the lawpay processor and handles trust
        /// </summary>
        /// <param name="details"></param>
        /// <param name="payment"></param>
        /// <returns></returns>
        private async Task<OnlinePaymentReceipt> SendToLawPay(PaymentProcessingDetails details, PaymentToProcess payment)
        {
            // Get the key settings.
            LawPayKeys keys = _requestManager.GetServerSettings<LawPayKeys>();
            // Works out which Lawpay account ids to charge, checks them against the settings, and
            // sends one or two charges. The local token2 holds the trust account id, while
            // payment.Token2 is the second card token used with it.
            string secretKey = string.Empty;
            string operatingAccount = string.Empty;
            string trustAccount = string.Empty;
            string token2 = string.Empty;
            bool useMoreThanOneAcc = details.hasMultipleAccounts;

            // Figure out the account numbers to use based on how the Mesa deployment is setup.
            bool useTrustOnly = false;
            // The mode selects the key and ids. An empty operating id means trust only, and an
            // empty trust id means operating only. With both present, operatingAccount and token2
            // are set for a two-charge split.
            if (details.Settings.IsLive)
            {
                secretKey = keys.SecretKeyLive;
                if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.OperatingAccountLive))
                {
                    trustAccount = details.Settings.GeneralSettings.LawPaySettings.TrustAccountLive;
                    useTrustOnly = true;
                }
                else if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.TrustAccountLive))
                {
                    operatingAccount = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountLive;
                }
                else
                {
                    operatingAccount = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountLive;
                    token2 = details.Settings.GeneralSettings.LawPaySettings.TrustAccountLive;

                }
            }
            else
            {
                secretKey = keys.SecretKeyTest;
                if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.OperatingAccountTest))
                {
                    trustAccount = details.Settings.GeneralSettings.LawPaySettings.TrustAccountTest;
                    useTrustOnly = true;
                }
                else if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.TrustAccountTest))
                {
                    operatingAccount = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountTest;
                }
                else
                {
                    operatingAccount = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountTest;
                    token2 = details.Settings.GeneralSettings.LawPaySettings.TrustAccountTest;

                }
            }

            // Ensure we have account information to process the charge.
            if (string.IsNullOrEmpty(secretKey))
                throw new Exception("This merchant has not authorized credit card transactions.");
            else if (!string.IsNullOrEmpty(operatingAccount) && !string.IsNullOrEmpty(token2))
            {
                // Two ids require the combined AccountType, unless the merchant pays from trust
                // only; that case requires TrustAccount alone, and any other value is a
                // configuration mismatch.
                if (details.Settings.AccountType != (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount) && !details.Settings.OnlyMakePaymentsFromTrust)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (details.Settings.OnlyMakePaymentsFromTrust && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                // The trust charge uses a second card token, so the client must have supplied one.
                if (string.IsNullOrEmpty(payment.Token2))
                    throw new Exception("Unable to process payment to trust.");
                // Single account: the operating charge carries the fee, plus the whole payment
                // when the account on the bill is a retainer, or the invoice part otherwise. A
                // trust-only merchant with no retainer on the bill puts only the fee on operating.
                // With 300 to invoices, 250 to trust and a fee of 9, the normal setup charges 309
                // to operating and 250 to trust.
                if (!useMoreThanOneAcc)
                {
                    // Send the operating portion of funds to the service.
                    LawPayCharge charge1 = null;
                    if (details.Settings.OnlyMakePaymentsFromTrust  && (details.TrustOrRetainerAccountOnBill == null|| !details.TrustOrRetainerAccountOnBill.IsRetainer))
                        charge1 = await SendToLawPay(secretKey, payment.Token, operatingAccount, details.TotalConvenienceFeeWithTax);
                    else if (details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer)
                        charge1 = await SendToLawPay(secretKey, payment.Token, operatingAccount, (details.TotalChargeAmount + details.TotalConvenienceFeeWithTax));
                    else
                        charge1 = await SendToLawPay(secretKey, payment.Token, operatingAccount, (details.OperatingChargeAmount + details.TotalConvenienceFeeWithTax));
                    // Send the trust portion of funds to the service.
                    // Wrap in a try catch block so if the trust charge fails we can no longer return so that the operating transaction can be voided.
                    try
                    {
                        // The trust charge is the whole payment on a trust-only merchant, or the
                        // trust part when it is positive and the account is not a retainer;
                        // otherwise none is sent. SendToLawPay returns null for a zero amount, so
                        // with no fee the operating charge can be null and the receipt falls back
                        // to this one.
                        LawPayCharge charge2 = null;
                        if (details.Settings.OnlyMakePaymentsFromTrust && (details.TrustOrRetainerAccountOnBill == null || !details.TrustOrRetainerAccountOnBill.IsRetainer))
                            charge2 = await SendToLawPay(secretKey, payment.Token2, token2, details.TotalChargeAmount);
                        else if (details.TrustChargeAmount > 0.0m && (details.TrustOrRetainerAccountOnBill == null || !details.TrustOrRetainerAccountOnBill.IsRetainer))
                            charge2 = await SendToLawPay(secretKey, payment.Token2, token2, details.TrustChargeAmount);

                        OnlinePaymentReceipt ret = GetLawPayReceipt(details, charge1, charge2);
                        return ret;
                    }
                    catch (Exception)
                    {
                        // Void the operating funds transaction if the trust charge fails.
                        if (charge1 != null)
                            await VoidLawPayTransaction(secretKey, charge1.Id, "Voiding operating charge because trust charge failed.");

                        // Let the error continue.
                        throw;
                    }
                }
                else
                {
                    // Send the operating portion of funds to the service.
                    LawPayCharge charge1 = null;
                    // Multiple accounts key off the default TrustAccount rather than the account
                    // on the bill. Operating carries invoices, retainer money and the fee, and
                    // trust carries AmountToDepositToTrust: invoices 300, retainers 50, fee 10 and
                    // trust 200 give charges of 360 and 200.
                    if (details.Settings.OnlyMakePaymentsFromTrust && (details.TrustAccount == null || !details.TrustAccount.IsRetainer))
                        charge1 = await SendToLawPay(secretKey, payment.Token, operatingAccount, details.TotalConvenienceFeeWithTax);
                    else
                        charge1 = await SendToLawPay(secretKey, payment.Token, operatingAccount, (details.OperatingChargeAmount + details.AmountToOperating + details.TotalConvenienceFeeWithTax));
                    // Send the trust portion of funds to the service.
                    // Wrap in a try catch block so if the trust charge fails we can no longer return so that the operating transaction can be voided.
                    try
                    {
                        LawPayCharge charge2 = null;
                        if (details.Settings.OnlyMakePaymentsFromTrust && (details.TrustAccount == null || !details.TrustAccount.IsRetainer))
                            charge2 = await SendToLawPay(secretKey, payment.Token2, token2, details.TotalChargeAmount);
                        else if (details.TrustAccount == null || !details.TrustAccount.IsRetainer)
                            charge2 = await SendToLawPay(secretKey, payment.Token2, token2, details.AmountToDepositToTrust);

                        OnlinePaymentReceipt ret = GetLawPayReceipt(details, charge1, charge2);
                        return ret;
                    }
                    catch (Exception)
                    {
                        // Void the operating funds transaction if the trust charge fails.
                        if (charge1 != null)
                            await VoidLawPayTransaction(secretKey, charge1.Id, "Voiding operating charge because trust charge failed.");

                        // Let the error continue.
                        throw;
                    }
                }
                    
            }
            // Charge a single account.
            else if (!string.IsNullOrEmpty(operatingAccount))
            {
                // If we have a trust charge make sure the client can accept trust funds
                if (details.TrustChargeAmount > 0.0m && !useTrustOnly)
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                // In this branch useTrustOnly is false, since it is set only when the operating id
                // is empty. A positive trust part is therefore rejected, the merchant must be
                // operating-only, and only invoices plus the fee are charged.
                if (useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (!useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.OperatingAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (useTrustOnly && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && details.TotalConvenienceFeeWithTax > 0.0m)
                    throw new Exception("This merchant needs to setup an Operating Account in order to process Credit Card Convenience Fee.");

                // Send the request to the service.
                LawPayCharge charge = await SendToLawPay(secretKey, payment.Token, operatingAccount, (useTrustOnly)? (details.TotalChargeAmount + details.TotalConvenienceFeeWithTax) : (details.OperatingChargeAmount + details.TotalConvenienceFeeWithTax));
                OnlinePaymentReceipt ret = GetLawPayReceipt(details, charge, null);
                return ret;
            }
            // Charge a single account.
            else if (!string.IsNullOrEmpty(trustAccount))
            {
                // If we have a trust charge make sure the client can accept trust funds
                if (details.TrustChargeAmount > 0.0m && !useTrustOnly)
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                // Here useTrustOnly is true, so the merchant must be trust-only and may not charge
                // a fee; the whole payment goes to the trust account id.
                if (useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (!useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.OperatingAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (useTrustOnly && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && details.TotalConvenienceFeeWithTax > 0.0m)
                    throw new Exception("This merchant needs to setup an Operating Account in order to process Credit Card Convenience Fee.");

                // Send the request to the service.
                LawPayCharge charge = await SendToLawPay(secretKey, payment.Token, trustAccount, (useTrustOnly) ? (details.TotalChargeAmount + details.TotalConvenienceFeeWithTax) : (details.OperatingChargeAmount + details.TotalConvenienceFeeWithTax));
                OnlinePaymentReceipt ret = GetLawPayReceipt(details, charge, null);
                return ret;
            }
            else
                throw new Exception("Unable to determine the account to use for this transaction.");
        }

        /// <summary>
        /// The operating charge is the basis when present, else the trust charge; if both are null,
        /// reading charge.PaymentMethod throws a NullReferenceException. The date is DateReceived
        /// if supplied, else the charge's CreateDate, else the current UTC time.
        /// </summary>
        private OnlinePaymentReceipt GetLawPayReceipt(PaymentProcessingDetails details, LawPayCharge charge1, LawPayCharge charge2)
        {
            // usually we'll want to use charge1, the operating charge, as the charge basis to use, unless charge one is null
            LawPayCharge charge = null;
            if (charge1 != null)
                charge = charge1;
            else
                charge = charge2;

            // Create the result OnlinePaymentReceipt Object.
            OnlinePaymentReceipt ret = new OnlinePaymentReceipt()
            {
                ProcessedBy = PaymentProcessor.Lawpay,
                BillDescription = details.ChargeDescription,
                CurrentBillId = details.CurrentBillId,
                LastFourOfCardNumber = charge.PaymentMethod.CardNumber,
                CompanyLogo = details.Settings.CompanyLogo,
                PaymentMethod = charge.PaymentMethod.CardType,
                Lines = GetLines(details),
                CardholderName = charge.PaymentMethod.CardholderName
            };

            // Set the payment reference numbers.
            if (charge1 != null && charge2 != null)
            {
                // Two charges keep separate authorization codes for the payment credit and the
                // trust deposits, and the receipt lists both; a single charge's code fills both
                // fields.
                details.PaymentReferenceNumber = charge1.AuthorizationCode;
                details.TrustReferenceNumber = charge2.AuthorizationCode;
                ret.ReferenceNumber = $"{charge1.AuthorizationCode}, {charge2.AuthorizationCode}";
            }
            else
            {
                details.PaymentReferenceNumber = charge.AuthorizationCode;
                details.TrustReferenceNumber = charge.AuthorizationCode;
                ret.ReferenceNumber = charge.AuthorizationCode;
            }

            // Set the payment date.
            if (details.DateReceived != DateTime.MinValue)
                ret.Date = details.DateReceived;
            else if (charge.CreateDate != null)
                ret.Date = charge.CreateDate.Value;
            else
                ret.Date = DateTime.UtcNow;

            // Return the result.
            return ret;
        }

        /// <summary>
        /// Sends one Lawpay charge. An amount of zero or less sends nothing and returns null, which
        /// the callers rely on to skip an empty operating or trust leg.
        /// </summary>
        private async Task<LawPayCharge> SendToLawPay(string secretKey, string token, string accountId, decimal amountInDollars)
        {
            if (amountInDollars > 0.0m)
            {
                // Initalize a charge request.
                RestRequest request = new RestRequest(Method.POST);
                LawPayChargeRequest requestParams = new LawPayChargeRequest(token, accountId, amountInDollars);
                // The request object built from token, account and amount is serialized as the
                // JSON body.
                request.AddJsonBody(requestParams);

                // Initialize the rest client.
                RestClientTls12 client = new RestClientTls12("https://api.chargeio.com/v1/charges");
                // Basic auth with the secret key as user name; a non-success status throws
                // LawPayException carrying the status and body.
                client.Authenticator = new HttpBasicAuthenticator(secretKey, string.Empty);

                // Execute the request.
                IRestResponse response = await client.ExecuteTaskAsync(request);

                // Deserialize the response.
                if (!response.StatusCode.IsSuccessStatusCode())
                    throw new LawPayException("charging your card", (int) response.StatusCode, response.Content);

                LawPayCharge ret = JsonConvert.DeserializeObject<LawPayCharge>(response.Content);

                return ret;
            }

            return null;
        }

        /// <summary>
        /// Voids a charge by id. When a reason is given it goes in a JSON body; otherwise only a
        /// JSON content-type header is sent, with no body.
        /// </summary>
        private async Task<bool> VoidLawPayTransaction(string secretKey, string transactionid, string reference = "")
        {
            // Throw an error if we don't have an id to reference in our void request.
            if (string.IsNullOrEmpty(transactionid))
                throw new ArgumentNullException(nameof(transactionid), "Unable to void the transaction without an ID.");

            // Throw in an error if we don't have API key information.
            if (string.IsNullOrEmpty(secretKey))
                throw new Exception("This merchant has not authorized credit card transactions.");

            // Set the request URL.
            string url = $"https://api.chargeio.com/v1/transactions/{transactionid}/void";

            // Build the request.
            RestRequest request = new RestRequest(Method.POST);
            if (!string.IsNullOrEmpty(reference))
            {
                request.AddJsonBody(new { reference = reference });
            }
            else
            {
                request.AddHeader("Content-Type", "application/json");
            }

            // Send the request.
            RestClientTls12 client = new RestClientTls12(url);
            client.Authenticator = new HttpBasicAuthenticator(secretKey, string.Empty);

            IRestResponse response = await client.ExecuteTaskAsync(request);

            // Throw an error if the request fails.
            if (!response.StatusCode.IsSuccessStatusCode())
                throw new LawPayException("voiding a transaction", (int)response.StatusCode, response.Content);

            return true;
        }

        #endregion

        #region Payrix

        /// <summary>
        /// This method sends the payment to Payrix
        /// </summary>
        /// <param name="details"></param>
        /// <param name="payment"></param>
        /// <returns> Returns a receipt for a payrix payment </returns>
        private async Task<OnlinePaymentReceipt> SendToPayrix(PaymentProcessingDetails details, PaymentToProcess payment)
        {
            // Get the key settings.
            PayrixKeys keys = _requestManager.GetServerSettings<PayrixKeys>();

            // The Torlaro API key differs between live and test mode, while the merchant key is
            // the same in both; the mode comes from Payrix_IsLive, defaulting to live.
            bool payrixIsLive = _requestManager.GetServerSettingBool("Payrix_IsLive", true);
            string merchantApiKey = keys.MerchantApiKey;
            string torlaroApiKey = payrixIsLive ? keys.TorlaroApiKey : keys.TorlaroApiKeyForTestMode;

            // Figure out the account numbers to use based on how the Mesa deployment is setup.
            string operatingAccount = string.Empty;
            string trustAccount = string.Empty;
            string token2 = string.Empty;
            bool useMoreThanOneAcc = details.hasMultipleAccounts;

            bool useTrustOnly = false;
            // Same account selection as the Lawpay path; token2 again holds the trust account id.
            if (string.IsNullOrEmpty(details.Settings.GeneralSettings.PayrixSettings.OperatingAccount))
            {
                trustAccount = details.Settings.GeneralSettings.PayrixSettings.TrustAccount;
                useTrustOnly = true;
            }
            else if (string.IsNullOrEmpty(details.Settings.GeneralSettings.PayrixSettings.TrustAccount))
            {
                operatingAccount = details.Settings.GeneralSettings.PayrixSettings.OperatingAccount;
            }
            else
            {
                operatingAccount = details.Settings.GeneralSettings.PayrixSettings.OperatingAccount;
                token2 = details.Settings.GeneralSettings.PayrixSettings.TrustAccount;
            }


            // Ensure we have account information to process the charge.
            if (string.IsNullOrEmpty(torlaroApiKey))
                throw new Exception("This merchant has not authorized credit card transactions.");
            if (!string.IsNullOrEmpty(operatingAccount) && !string.IsNullOrEmpty(token2))
            {
                if (details.Settings.AccountType != (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount) && !details.Settings.OnlyMakePaymentsFromTrust)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (details.Settings.OnlyMakePaymentsFromTrust && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                // With both accounts, card payments are sent as one charge on payment.Token2, and
                // this check also applies to ACH.
                if (string.IsNullOrEmpty(payment.Token2))
                    throw new Exception("Unable to process payment to trust.");                

                PayrixCharge charge1 = null;
                decimal amount1, amount2;
                amount1 = amount2 = 0.0m;
                string description1, description2, description;
                description1 = description2 = string.Empty;

                // Unlike Lawpay, Payrix sends one combined charge. The operating and trust amounts
                // from GetChargeAmountAndDescription are added and their descriptions merged, so
                // 309 and 250 become one 559 charge described "OperatingAccount&TrustAccount". For
                // ACH no request is made here: the existing payment.PayrixAchCharged becomes
                // charge1 or charge2 depending on IsFirstCharge.
                if (!useMoreThanOneAcc)
                {
                    // Determine the operating portion of the charge, or use the ACH charge if it was the first one.
                    if (payment.IsPayrixEcheckOrAch)
                    {
                        if (payment.PayrixAchCharged.IsFirstCharge)
                        {
                            charge1 = payment.PayrixAchCharged;
                        }
                    }
                    else
                    {
                        GetChargeAmountAndDescription(details, ref amount1, ref description1, 1);
                    }
                    // Send the operating and trust portions of funds to the service as one charge.
                    // Wrap in a try catch block so if the charge fails the first transaction can be voided.
                    try
                    {
                        PayrixCharge charge2 = null;
                        if (payment.IsPayrixEcheckOrAch && !payment.PayrixAchCharged.IsFirstCharge)
                        {
                            charge2 = payment.PayrixAchCharged;
                        }
                        else
                        {
                            GetChargeAmountAndDescription(details, ref amount2, ref description2, 2);
                        }

                        if (!payment.IsPayrixEcheckOrAch)
                        {
                            amount1 += amount2;
                            description = MergeDescriptionOfTwoCharge(description1, description2);
                            charge2 = await SendToPayrix(torlaroApiKey, merchantApiKey, payment.Token2, amount1, payment.IsPayrixEcheckOrAch, payrixIsLive, description);
                        }
                        else
                        {
                            // For ACH only one of charge1 and charge2 is set, and GetPayrixReceipt
                            // uses whichever is present.
                            OnlinePaymentReceipt ret1 = GetPayrixReceipt(details, charge1, charge2, payment);

                            return ret1;
                        }

                        // The combined card charge is passed as charge2 with charge1 null, so the
                        // receipt reads its description and id.
                        OnlinePaymentReceipt ret = GetPayrixReceipt(details, null, charge2, payment);
                        return ret;
                    }
                    catch (Exception)
                    {
                        // Void the first transaction if the charge fails.
                        if (charge1 != null)
                            await VoidPayrixTransaction(torlaroApiKey, charge1.Id, "Voiding operating charge because trust charge failed.");

                        // Let the error continue.
                        throw;
                    }
                }
                else
                {
                    // Determine the operating portion of the charge, or use the ACH charge if it was the first one.
                    if (payment.IsPayrixEcheckOrAch)
                    {
                        // Same steps as the single-account branch; the amounts differ only because
                        // GetChargeAmountAndDescription branches on hasMultipleAccounts.
                        if (payment.PayrixAchCharged.IsFirstCharge)
                        {
                            charge1 = payment.PayrixAchCharged;
                        }
                    }
                    else
                    {
                        GetChargeAmountAndDescription(details, ref amount1, ref description1, 1);
                    }
                    // Send the operating and trust portions of funds to the service as one charge.
                    // Wrap in a try catch block so if the charge fails the first transaction can be voided.
                    try
                    {
                        PayrixCharge charge2 = null;
                        if (payment.IsPayrixEcheckOrAch && !payment.PayrixAchCharged.IsFirstCharge)
                        {
                            charge2 = payment.PayrixAchCharged;
                        }
                        else
                        {
                            GetChargeAmountAndDescription(details, ref amount2, ref description2, 2);
                        }

                        if (!payment.IsPayrixEcheckOrAch)
                        {
                            amount1 += amount2;
                            description = MergeDescriptionOfTwoCharge(description1, description2);
                            charge2 = await SendToPayrix(torlaroApiKey, merchantApiKey, payment.Token2, amount1, payment.IsPayrixEcheckOrAch, payrixIsLive, description);
                        }
                        else
                        {
                            OnlinePaymentReceipt ret1 = GetPayrixReceipt(details, charge1, charge2, payment);

                            return ret1;
                        }

                        OnlinePaymentReceipt ret = GetPayrixReceipt(details, null, charge2, payment);
                        return ret;
                    }
                    catch (Exception)
                    {
                        // Void the first transaction if the charge fails.
                        if (charge1 != null)
                            await VoidPayrixTransaction(torlaroApiKey, charge1.Id, "Voiding operating charge because trust charge failed.");

                        // Let the error continue.
                        throw;
                    }
                }
            }
            // Charge a single account.
            else if (!string.IsNullOrEmpty(operatingAccount))
            {
                // If we have a trust charge make sure the client can accept trust funds
                if (details.TrustChargeAmount > 0.0m && !useTrustOnly)
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                // As in the Lawpay path, useTrustOnly is false here. The Payrix charge, however,
                // is the whole payment plus the fee, and its description names the primary account
                // so that GetPayrixReceipt can set HasCharge1 or HasCharge2.
                if (useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (!useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.OperatingAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (useTrustOnly && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && details.TotalConvenienceFeeWithTax > 0.0m)
                    throw new Exception("This merchant needs to setup an Operating Account in order to process Credit Card Convenience Fee.");

                // Send the request to the service.
                PayrixCharge charge = null;
                if (payment.IsPayrixEcheckOrAch)
                {
                    // ACH reuses the charge created earlier; no request is sent.
                    charge = payment.PayrixAchCharged;
                }
                else
                {
                    charge = await SendToPayrix(torlaroApiKey, merchantApiKey, payment.Token, (details.TotalChargeAmount + details.TotalConvenienceFeeWithTax), isLive: payrixIsLive, description: (useTrustOnly ? "PrimaryAccount: TrustAccount" : "PrimaryAccount: OperatingAccount"));
                }
                OnlinePaymentReceipt ret = GetPayrixReceipt(details, charge, null, payment);
                return ret;
            }
            // Charge a single account.
            else if (!string.IsNullOrEmpty(trustAccount))
            {
                // If we have a trust charge make sure the client can accept trust funds
                if (details.TrustChargeAmount > 0.0m && !useTrustOnly)
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                // Trust-only branch: same checks as the operating branch, with useTrustOnly true,
                // so the merchant must be trust-only and may not add a fee.
                if (useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (!useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.OperatingAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (useTrustOnly && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && details.TotalConvenienceFeeWithTax > 0.0m)
                    throw new Exception("This merchant needs to setup an Operating Account in order to process Credit Card Convenience Fee.");

                // Send the request to the service.
                PayrixCharge charge = null;
                if (payment.IsPayrixEcheckOrAch)
                {
                    charge = payment.PayrixAchCharged;
                }
                else
                {
                    charge = await SendToPayrix(torlaroApiKey, merchantApiKey, payment.Token, (details.TotalChargeAmount + details.TotalConvenienceFeeWithTax), isLive: payrixIsLive, description: (useTrustOnly ? "PrimaryAccount: TrustAccount" : "PrimaryAccount: OperatingAccount"));
                }
                OnlinePaymentReceipt ret = GetPayrixReceipt(details, charge, null, payment);
                return ret;
            }
            else
                throw new Exception("Unable to determine the account to use for this transaction.");

        }

        /// <summary>
        ///  This method sends payment to payrix
        /// </summary>
        /// <param name="torlaroApiKey"></param>
        /// <param name="merchantApiKey"></param>
        /// <param name="token"></param>
        /// <param name="amountInDollars"></param>
        /// <param name="isLive"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        private async Task<PayrixCharge> SendToPayrix(string torlaroApiKey, string merchantApiKey, string token, decimal amountInDollars, bool isEcheckOrAch = false, bool isLive = true, string description = "")
        {
            // Posts one Payrix transaction; an amount of zero or less returns null without a
            // request. The live flag picks the production or test host.
            if (amountInDollars > 0.0m)
            {
                // Initialize constants.
                string baseUrl = isLive ? "https://api.payrix.com" : "https://test-api.payrix.com";
                string paymentEndpoint = "txns";
                
                RestRequest request = new RestRequest(Method.POST);

                string entityName = _requestManager.GetServerSetting("Invoice_CompanyName");
                // One line item covers the whole amount in cents, truncated by the int cast, so
                // 559.999 becomes 55999. The item is attached after the request object is built,
                // because the request is constructed with null items.
                List<PayrixChargeItem> items = new List<PayrixChargeItem>()
                {
                    new PayrixChargeItem(entityName, entityName, 1, (int)(amountInDollars * 100), "EACH", "9614900", (int)(amountInDollars * 100), 0.0m, "LF1" )
                };
                PayrixChargeRequest requestParams = new PayrixChargeRequest(token, merchantApiKey, 1, 2, amountInDollars, items: null, description: description) ;
                // ACH overrides the transaction type that the request constructor set.
                if (isEcheckOrAch)
                {
                    requestParams.Type = (int)PayrixTransactionType.txACH;
                }
                requestParams.Items = items.ToArray();

                // The Torlaro key travels in the APIKEY header and the merchant key in the request
                // body.
                request.AddHeader("APIKEY", torlaroApiKey);
                string jsonRequestParams = JsonConvert.SerializeObject(requestParams);
                request.AddParameter("application/json", jsonRequestParams, ParameterType.RequestBody);

                // Initialize the rest client.
                RestClientTls12 client = new RestClientTls12($"{baseUrl}/{paymentEndpoint}");

                // Execute the request.
                IRestResponse response = await client.ExecuteTaskAsync(request);

                // Deserialize the response.
                if (!response.StatusCode.IsSuccessStatusCode())
                    throw new PayrixException("Charging your card", response.Content);

                PayrixApiResponseCharge payrixApiResponse = JsonConvert.DeserializeObject<PayrixApiResponseCharge>(response.Content);
                // A success status can still carry errors, either at the top level or inside
                // Response; either kind throws PayrixException with status 400. Without errors the
                // first data entry is returned, so an empty Data list would throw.
                if ((payrixApiResponse.Errors != null) && payrixApiResponse.Errors.Any())
                    throw new PayrixException("Charging your card", 400, payrixApiResponse.Errors);
                if ((payrixApiResponse.Response.Errors != null) && payrixApiResponse.Response.Errors.Any())
                    throw new PayrixException("Charging your card", 400, payrixApiResponse.Response.Errors);

                return payrixApiResponse.Response.Data[0];
            }

            return null;
        }

        /// <summary>
        /// Builds the receipt from charge1 if present, else charge2; the card digits and payment
        /// method come from the request, not the charge. The cardholder name joins First, an
        /// optional Middle and Last: "Ann", "B", "Cole" gives "Ann B Cole", and no middle name
        /// gives "Ann Cole".
        /// </summary>
        private OnlinePaymentReceipt GetPayrixReceipt(PaymentProcessingDetails details, PayrixCharge charge1, PayrixCharge charge2, PaymentToProcess payment)
        {
            // Create the result OnlinePaymentReceipt Object.
            OnlinePaymentReceipt ret;

            PayrixCharge charge;
            if (charge1 != null)
                charge = charge1;
            else
                charge = charge2;

            ret = new OnlinePaymentReceipt()
            {
                ProcessedBy = PaymentProcessor.Payrix,
                BillDescription = details.ChargeDescription,
                CurrentBillId = details.CurrentBillId,
                LastFourOfCardNumber = payment.CardNumber,
                CompanyLogo = details.Settings.CompanyLogo,
                PaymentMethod = payment.PaymentMethod.GetEnumDescription(),
                Lines = GetLines(details),
                CardholderName = $"{charge.First}{(!string.IsNullOrEmpty(charge.Middle) ? " " + charge.Middle : "")} {charge.Last}",
                PaymentStatus = charge.Status.ToString(),
            };

            // Set the payment and trust related fields
            details.HasCharge1 = charge.Description.Contains("OperatingAccount");
            // The flags come from the charge description: "OperatingAccount&TrustAccount" sets
            // both, and "PrimaryAccount: TrustAccount" sets only HasCharge2.
            details.HasCharge2 = charge.Description.Contains("TrustAccount");

            // A single Payrix charge backs both legs, so payment and trust share its id, time and
            // description. ChargeCard's tracking rows and AddChargeToTorlaro read these values
            // back from details.
            details.PaymentReferenceNumber = charge.Id;
            details.TrustReferenceNumber = charge.Id;
            details.PaymentDateFunded = charge.Created;
            details.TrustDateFunded = charge.Created;
            details.PaymentToBankAccount = charge.Description;
            details.TrustToBankAccount = charge.Description;
            ret.ReferenceNumber = charge.Id;
            if (details.DateReceived != DateTime.MinValue)
                ret.Date = details.DateReceived;
            else
                ret.Date = charge.Created;

            // Return the result.
            return ret;
        }

        private async Task<bool> VoidPayrixTransaction(string secretKey, string transactionid, string reference = "")
        {
            return true;
        }

        /// <summary>
        /// Builds one tracking row. By default it covers the whole charge including the fee under
        /// the payment reference. A two-row split requires the description to be exactly
        /// "OperatingAccount&amp;TrustAccount"; each row then takes its leg's amount and
        /// description from GetChargeAmountAndDescription and points to the other through
        /// RelatedTransactionId. Both references hold the same charge id, so rows of 309 and 250
        /// share one transaction id.
        /// </summary>
        private PaymentTransactionTrackingModel GetPaymentTransactionTrackingModel(PaymentToProcess payment, PaymentProcessingDetails details, bool oneTransactionOnly, int numberOfTransaction = 1)
        {
            PaymentTransactionTrackingModel paymentTransactionTrackingModel = new PaymentTransactionTrackingModel()
            {
                Processor = "Payrix", 
                TransactionId = details.PaymentReferenceNumber,
                DateFunded = details.PaymentDateFunded,
                ToAccountType = details.PaymentToBankAccount,
                TransactionStatus = PayrixTransactionStatus.tcCaptured.ToString(),
                PaymentType = payment.IsPayrixEcheckOrAch ? "ACH": "Credit Card",
                BillableId = details.BillableId,
                InvoiceId = details.CurrentBillId,
                TransactionAmount = (decimal?)(details.TotalChargeAmount + details.TotalConvenienceFeeWithTax)
            };

            if (!oneTransactionOnly)
            {
                if (details.PaymentToBankAccount.Equals("OperatingAccount&TrustAccount") || details.TrustToBankAccount.Equals("OperatingAccount&TrustAccount"))
                {
                    if (numberOfTransaction == 1)
                    {
                        paymentTransactionTrackingModel.TransactionId = details.PaymentReferenceNumber;
                        paymentTransactionTrackingModel.RelatedTransactionId = details.TrustReferenceNumber;
                        paymentTransactionTrackingModel.DateFunded = details.PaymentDateFunded;

                        decimal amount;
                        amount = 0.0m;
                        string description = string.Empty;

                        GetChargeAmountAndDescription(details, ref amount, ref description, numberOfTransaction);

                        paymentTransactionTrackingModel.ToAccountType = description;
                        paymentTransactionTrackingModel.TransactionAmount = amount;
                    }
                    else
                    {
                        paymentTransactionTrackingModel.TransactionId = details.TrustReferenceNumber;
                        paymentTransactionTrackingModel.RelatedTransactionId = details.PaymentReferenceNumber;
                        paymentTransactionTrackingModel.DateFunded = details.TrustDateFunded;
                        decimal amount;
                        amount = 0.0m;
                        string description = string.Empty;
                        GetChargeAmountAndDescription(details, ref amount, ref description, numberOfTransaction);

                        paymentTransactionTrackingModel.ToAccountType = description;
                        paymentTransactionTrackingModel.TransactionAmount = amount;
                    }
                }
            }

            return paymentTransactionTrackingModel;
        }

        #endregion

        #region Get Accounts

        /// <summary>
        /// Lookup Payrix Merchant by apiKey
        /// </summary>
        public async Task<PayrixMerchantCommon> GetMerchantAsync(string merchantApiKey, string torlaroApiKey, bool isLive, string entityApiKey = "")
        {
            // Looks up a merchant by its API key and reports failures through ErrorMsg instead of
            // exceptions. An HTTP failure uses the status description or transport message, API
            // errors report invalid authentication, and an empty data list reports an invalid
            // merchant key. Only the first returned merchant is kept.
            PayrixMerchantCommon ret = new PayrixMerchantCommon();

            string baseUrl = isLive ? "https://api.payrix.com" : "https://test-api.payrix.com";
            // UDF per Payrix to expand the account and login
            string merchantEndpoint = $"merchants/{merchantApiKey}?expand[entity][accounts][account][]&expand[entity][login][]";

            RestRequest request = new RestRequest(Method.GET);

            request.AddHeader("APIKEY", torlaroApiKey);
            // The optional Search header narrows the lookup to one entity id.
            if (!string.IsNullOrEmpty(entityApiKey))
                request.AddHeader("Search", $"entity[id][equals]={entityApiKey}");

            RestClientTls12 client = new RestClientTls12($"{baseUrl}/{merchantEndpoint}");
            IRestResponse response = await client.ExecuteTaskAsync(request);

            if (!response.StatusCode.IsSuccessStatusCode())
                ret.ErrorMsg = $"There was an error retrieving the merchant: {((string.IsNullOrEmpty(response.StatusDescription)) ? response.ErrorMessage : response.StatusDescription)}";
            else
            {
                PayrixApiResponseMerchant payrixApiResponse = JsonConvert.DeserializeObject<PayrixApiResponseMerchant>(response.Content);
                if ((payrixApiResponse.Errors != null) && payrixApiResponse.Errors.Any())
                    ret.ErrorMsg = "There was an error retrieving the merchant: Invalid Authentication";
                else if ((payrixApiResponse.Response.Data == null) || !payrixApiResponse.Response.Data.Any())
                    ret.ErrorMsg = "There was an error retrieving the merchant: Invalid Merchant API Key";
                else
                    ret.PayrixMerchant = payrixApiResponse.Response.Data[0];
            }

            return ret;
        }

        #endregion

        #endregion
        #region Torlaro Charge Integration Methods

        private void AddChargeToTorlaro(PaymentProcessingDetails details, DateTime paymentDate, string cardHolderName, bool isPayrixPayment = false, bool isPayrixEcheckAch = false)
        {
            // Grab existing invoice data
            BillingHelper helper = new BillingHelper(_requestManager);
            // Posts trust deposits, retainer deposits, the invoice payment and a separate fee
            // payment from the charged details. Save failures inside are logged to _log and not
            // rethrown. This up-front check throws when the details, their settings or the billing
            // helper's main settings are missing, after logging the amounts.
            if (details == null || details.Settings == null || helper == null || helper.Settings == null || helper.Settings.MainSettings == null)
            {
                string message = "Something went wrong adding the charge to Torlaro.";
                StringBuilder errorBuilder = new StringBuilder();
                errorBuilder.Append($" {message}");
                errorBuilder.Append($" Charge date: {paymentDate.ToString("d")}, Card holder: {cardHolderName}");
                if (details != null)
                {
                    errorBuilder.Append($" TotalChargeAmount: {details.TotalChargeAmount}, TrustChargeAmount: {details.TrustChargeAmount}, OperatingChargeAmount: {details.OperatingChargeAmount}");
                    errorBuilder.Append($" AmountToDepositToTrust: {details.AmountToDepositToTrust}, AmountToOperating: {details.AmountToOperating}");
                }
                errorBuilder.Append("\n");

                _log.Messages += errorBuilder.ToString();

                throw new Exception($"{message} Please contact Torlaro Support.");
            }

            // Set the transaction notes depending on the active card processor.
            string transactionNotes = (details.Settings.ActiveProcessor == PaymentProcessor.Payrix) ? "Payment through Torlaro Payments." : $"Payment through {details.Settings.ActiveProcessor }.";
            // Non-null only for Payrix with a trust reference. CreateTrustTransaction uses it as
            // the funding date, and when it is set, CreateTrustTransaction also links the Payrix
            // tracking row to the new transaction.
            DateTime? trustPayrixDateFunded = null;
            if (isPayrixPayment && !string.IsNullOrEmpty(details.TrustReferenceNumber))
            {
                trustPayrixDateFunded = details.TrustDateFunded;
            }

            // Post the Trust Transaction if we have an operating amount and a Trust Account.
            if (details.TrustAccount != null && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && details.OperatingChargeAmount > 0.0m)
            {
                // On a trust-only merchant the card money lands in trust, so the invoice part is
                // first deposited into the default trust account; the payment credit below then
                // draws on trust. The account id becomes -2 with accounting on and -1 for a
                // retainer, and the retainer value takes precedence.
                string type = TrustTransactionTypes.Deposit.GetEnumDescription();
                string tNotes = transactionNotes;
                if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                {
                    tNotes += $" Reference #: { details.TrustReferenceNumber}";
                }
                int? accountId = null;

                if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                {
                    accountId = -2;
                }
                if (details.TrustAccount.IsRetainer)
                {
                    accountId = -1;
                }

                // Starts from the invoice part and is adjusted below so that this one deposit also
                // covers the default account's own replenishment.
                decimal chargeAmount = details.OperatingChargeAmount;

                // With several accounts, replenishments owed on the default account are folded
                // into this deposit and removed from their list, so the loops below do not deposit
                // them again. Invoices of 300 plus 50 owed on the default retainer give one 350
                // deposit. AmountToDepositToTrust is then recomputed from the trust entries that
                // remain.
                if (details.hasMultipleAccounts)
                {
                    if ((!details.RetainerAccountsForReplenishment.CollectionIsNullOrEmpty()) && details.RetainerAccountsForReplenishment.Where(x => x.TrustAccountId == details.TrustAccount.TrustAccountId).Any())
                    {
                        chargeAmount += details.RetainerAccountsForReplenishment.Where(x => x.TrustAccountId == details.TrustAccount.TrustAccountId).Select(x => x.TrustReplenishmentRequired).Sum();
                        details.RetainerAccountsForReplenishment.RemoveAll(x => x.TrustAccountId == details.TrustAccount.TrustAccountId);
                    }
                    else if ((!details.TrustAccountsForReplenishment.CollectionIsNullOrEmpty()) && details.TrustAccountsForReplenishment.Where(x => x.TrustAccountId == details.TrustAccount.TrustAccountId).Any())
                    {
                        chargeAmount += details.TrustAccountsForReplenishment.Where(x => x.TrustAccountId == details.TrustAccount.TrustAccountId).Select(x => x.TrustReplenishmentRequired).Sum();
                        details.TrustAccountsForReplenishment.RemoveAll(x => x.TrustAccountId == details.TrustAccount.TrustAccountId);
                    }

                    details.AmountToDepositToTrust = details.TrustAccountsForReplenishment.Where(x => x.TrustAccountId != details.TrustAccount.TrustAccountId).Select(x => x.TrustReplenishmentRequired).Sum();
                }
                else
                {
                    // With one owing account or none, the deposit switches to the amount
                    // ValidatePayment computed for the default account, which on a trust-only
                    // merchant is the whole payment. With no replenishments it is the invoice part
                    // plus the trust part.
                    if ((details.RetainerAccountsForReplenishment.CollectionIsNullOrEmpty() && (details.TrustAccountsForReplenishment.CollectionIsNullOrEmpty())))
                    {
                        chargeAmount = details.OperatingChargeAmount + details.TrustChargeAmount;
                    }
                    else if ((!details.RetainerAccountsForReplenishment.CollectionIsNullOrEmpty()) && details.RetainerAccountsForReplenishment.Where(x => x.TrustAccountId == details.TrustAccount.TrustAccountId).Any())
                    {
                        // A matching retainer moves AmountToOperating into this deposit and zeroes
                        // it, so the retainer branch below posts nothing more.
                        chargeAmount = details.AmountToOperating;
                        details.AmountToOperating = 0.0m;
                    }
                    else if ((!details.TrustAccountsForReplenishment.CollectionIsNullOrEmpty()) && details.TrustAccountsForReplenishment.Where(x => x.TrustAccountId == details.TrustAccount.TrustAccountId).Any())
                    {
                        // On a trust-only merchant this is the whole payment, already including
                        // the invoice part.
                        chargeAmount = details.AmountToDepositToTrust;
                    }
                    else if (!details.RetainerAccountsForReplenishment.Any() && !details.TrustAccountsForReplenishment.Any())
                    {
                        chargeAmount = details.OperatingChargeAmount + details.TrustChargeAmount;
                    }

                    // Recomputed for every single-account case. With no replenishment entry, or
                    // with the only entry matching the default account, the result is zero, so the
                    // deposit branches below do not post the same money twice.
                    details.AmountToDepositToTrust = details.TrustAccountsForReplenishment.Where(x => x.TrustAccountId != details.TrustAccount.TrustAccountId).Select(x => x.TrustReplenishmentRequired).Sum();
                }

                // Failures are logged inside CreateTrustTransaction and do not stop the remaining
                // postings.
                CreateTrustTransaction(helper, type, details.BillableId, paymentDate, details.TrustAccount.TrustAccountId, cardHolderName, chargeAmount, accountId, tNotes, false, "Credit Card", trustPayrixDateFunded, details.TrustReferenceNumber);
            }

            // With several accounts, each trust replenishment still listed is deposited in full.
            // Any remainder of AmountToDepositToTrust goes to the default trust account when the
            // merchant is not trust-only: 250 to deposit with 200 owed elsewhere leaves 50 for the
            // default account.
            if (details.hasMultipleAccounts)
            {
                if (details.AmountToDepositToTrust > 0.0m)
                {
                    decimal trustAmountUsed = 0;
                    if (!details.TrustAccountsForReplenishment.CollectionIsNullOrEmpty())
                    {
                        foreach (var replenishment in details.TrustAccountsForReplenishment)
                        {
                            if (replenishment != null)
                            {
                                string type2 = TrustTransactionTypes.Deposit.GetEnumDescription();
                                string tNotes = transactionNotes;
                                if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                                {
                                    tNotes += $" Reference #: { details.TrustReferenceNumber}";
                                }
                                int? accountId = null;


                                if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                                {
                                    accountId = -2;
                                }

                                CreateTrustTransaction(helper, type2, details.BillableId, paymentDate, replenishment.TrustAccountId,
                                    cardHolderName, replenishment.TrustReplenishmentRequired, accountId, tNotes, false, "Credit Card", trustPayrixDateFunded, details.TrustReferenceNumber);

                                trustAmountUsed += replenishment.TrustReplenishmentRequired;
                            }
                        }
                    }
                    if (trustAmountUsed < details.AmountToDepositToTrust && details.TrustAccount != null && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    {
                        string type2 = TrustTransactionTypes.Deposit.GetEnumDescription();
                        string tNotes = transactionNotes;
                        if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                        {
                            tNotes += $" Reference #: { details.TrustReferenceNumber}";
                        }
                        int? accountId = null;

                        if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                        {
                            accountId = -2;
                        }

                        CreateTrustTransaction(helper, type2, details.BillableId, paymentDate, details.TrustAccount.TrustAccountId,
                            cardHolderName, (details.AmountToDepositToTrust - trustAmountUsed), accountId, tNotes, false, "Credit Card", trustPayrixDateFunded, details.TrustReferenceNumber);
                    }
                }

                // Retainer replenishments are deposited with isRetainer true and, with accounting
                // on, account id -1 instead of the trust deposits' -2; entries already folded into
                // the default account's deposit were removed above.
                if (details.AmountToOperating > 0.0m)
                {
                    if (!details.RetainerAccountsForReplenishment.CollectionIsNullOrEmpty())
                    {
                        foreach (var replenishment in details.RetainerAccountsForReplenishment)
                        {
                            if (replenishment != null)
                            {
                                string type2 = TrustTransactionTypes.Deposit.GetEnumDescription();
                                string tNotes = transactionNotes;
                                if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                                {
                                    tNotes += $" Reference #: { details.TrustReferenceNumber}";
                                }
                                int? accountId = null;

                                if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                                {
                                    accountId = -1;
                                }

                                CreateTrustTransaction(helper, type2, details.BillableId, paymentDate, replenishment.TrustAccountId,
                                    cardHolderName, replenishment.TrustReplenishmentRequired, accountId, tNotes, true, "Credit Card", trustPayrixDateFunded, details.TrustReferenceNumber);
                            }
                        }
                    }
                }
            }
            else if (details.AmountToDepositToTrust > 0.0m && details.TrustOrRetainerAccountOnBill != null && !details.TrustOrRetainerAccountOnBill.IsRetainer)
            {
                // A single trust replenishment on the bill receives AmountToDepositToTrust. That
                // is the value from ValidatePayment, unless the trust-only block above recomputed
                // it.
                string type = TrustTransactionTypes.Deposit.GetEnumDescription();
                string tNotes = transactionNotes;
                if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                {
                    tNotes += $" Reference #: { details.TrustReferenceNumber}";
                }
                int? accountId = null;

                if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                {
                    accountId = -2;
                }

                if (details.TrustOrRetainerAccountOnBill == null)
                {
                    string errorMsg = $"TrustOrRetainerAccountOnBill was null and Trust Transaction was not created";
                    LogErrorTrustTransaction(errorMsg, type, details.BillableId, paymentDate, cardHolderName, details.AmountToDepositToTrust, accountId, false);
                }
                else
                {
                    CreateTrustTransaction(helper, type, details.BillableId, paymentDate, details.TrustOrRetainerAccountOnBill.TrustAccountId,
                        cardHolderName, details.AmountToDepositToTrust, accountId, tNotes, false, "Credit Card", trustPayrixDateFunded, details.TrustReferenceNumber);
                }
            }
            else if (details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer && details.AmountToOperating > 0.0m)
            {
                // A retainer on the bill receives AmountToOperating as a retainer deposit; the
                // trust-only block above zeroes that amount when it has already deposited it.
                string type = TrustTransactionTypes.Deposit.GetEnumDescription();
                string tNotes = transactionNotes;
                if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                {
                    tNotes += $" Reference #: { details.TrustReferenceNumber}";
                }
                int? accountId = null;

                if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                {
                    accountId = -1;
                }

                if (details.TrustOrRetainerAccountOnBill == null)
                {
                    string errorMsg = $"TrustOrRetainerAccountOnBill was null and Retainer Transaction was not created";
                    LogErrorTrustTransaction(errorMsg, type, details.BillableId, paymentDate, cardHolderName, details.AmountToOperating, accountId, true);
                }
                else
                {
                    CreateTrustTransaction(helper, type, details.BillableId, paymentDate, details.TrustOrRetainerAccountOnBill.TrustAccountId,
                        cardHolderName, details.AmountToOperating, accountId, tNotes, true, "Credit Card", trustPayrixDateFunded, details.TrustReferenceNumber);
                }
            }
            else if (details.AmountToDepositToTrust > 0.0m)
            {
                // Trust money with no specific replenishment account, such as an allowed
                // overpayment, goes to the default trust account; without one, the details are
                // logged and nothing is posted.
                string type = TrustTransactionTypes.Deposit.GetEnumDescription();
                string tNotes = transactionNotes;
                if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                {
                    tNotes += $" Reference #: { details.TrustReferenceNumber}";
                }
                int? accountId = null;

                if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                {
                    accountId = -2;
                }

                if (details.TrustAccount == null)
                {
                    string errorMsg = $"TrustAccount was null and Trust Transaction was not created";
                    LogErrorTrustTransaction(errorMsg, type, details.BillableId, paymentDate, cardHolderName, details.AmountToDepositToTrust, accountId, false);
                }
                else
                {
                    CreateTrustTransaction(helper, type, details.BillableId, paymentDate, details.TrustAccount.TrustAccountId, 
                        cardHolderName, details.AmountToDepositToTrust, accountId, tNotes, false, "Credit Card", trustPayrixDateFunded, details.TrustReferenceNumber);
                }
            }

            // Post the payment charge if we have an operating amount
            bool savePaymentSuccess = false;
            // The invoice payment is posted only when part of the charge paid invoices; its
            // distributions are the BillsToPay from validation, re-dated to the payment date
            // below.
            if (details.OperatingChargeAmount > 0.0m)
            {
                PaymentCredit payment = new PaymentCredit()
                {
                    DateReceived = paymentDate,
                    BillableObjectId = details.BillableId,
                    ClientId = details.ClientId,
                    Amount = details.OperatingChargeAmount,
                    Notes = transactionNotes,
                    Distributions = details.BillsToPay,
                    ReferenceNumber = details.PaymentReferenceNumber
                };
                if (isPayrixPayment)
                {
                    payment.PayrixDateFunded = details.PaymentDateFunded;
                }
                   

                // Set the payment's account and amount information.
                if (!payment.Distributions.CollectionIsNullOrEmpty())
                {
                    // Adjust the distributions to use the current payment date.
                    foreach (PaymentCreditDistribution dist in payment.Distributions)
                        dist.DistributionDate = payment.DateReceived;
                }

                // Operating and combined merchants post the payment to the collections account,
                // looked up on the billable when there is one, otherwise on the client, and
                // defaulting to -1. The fee and its tax are added to this same credit: 300 to
                // invoices with a fee of 9.70 and tax of 0.30 gives a 310 credit.
                if (details.Settings.AccountType == PaymentProcessorAccountType.OperatingAccount || details.Settings.AccountType == (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                {
                    // Operating payment
                    payment.PaymentCreditType = isPayrixEcheckAch ? "ACH" : "Credit Card";
                    int officeCollectionsId = -1;
                    if (details.BillableId != Guid.Empty)
                    {
                        officeCollectionsId = _requestManager.GetObjectThenSystemSetting(details.BillableId, "AccountingSettings", "PaymentAccountId").ParseInteger(-1);
                    }
                    else if (details.ClientId != Guid.Empty)
                    {
                        officeCollectionsId = _requestManager.GetObjectThenSystemSetting(details.ClientId, "AccountingSettings", "PaymentAccountId").ParseInteger(-1);
                    }
                    payment.AccountId = officeCollectionsId;

                    if (details.ApplyConvenienceFee && details.ConvenienceFee > 0.0m)
                    {
                        payment.ConvenienceFee = details.ConvenienceFee; 
                        payment.ConvenienceFeeAccountId = details.ConvenienceFeeAccountId;
                        payment.Amount += details.ConvenienceFee;
                        if (details.IsConvenienceFeeTaxable && details.ConvenienceFeeTax > 0.0m)
                        {
                            payment.ConvenienceFeeTax = details.ConvenienceFeeTax; 
                            payment.ConvenienceFeeTaxAccountId = details.ConvenienceFeeTaxAccountId;
                            payment.Amount += payment.ConvenienceFeeTax;
                        }
                    }
                }
                else if (details.TrustAccount != null && details.TrustAccount.IsRetainer && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    // Trust obligation payment
                    payment.PaymentCreditType = isPayrixPayment ? (isPayrixEcheckAch ? "ACH" : "Credit Card") : "Retainer Account";
                    // A trust-only merchant whose default account is a retainer pays the invoices
                    // out of that retainer through its liability account. No fee is added here,
                    // because the separate fee payment below handles trust-only merchants.
                    payment.PaymentCreditTypeCategory = PaymentTypeCategories.Retainer;
                    payment.TrustAccountId = details.TrustAccount.TrustAccountId;
                    payment.AccountId = details.TrustAccount.LiabilityAccountId;
                }
                else if (details.TrustAccount != null && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    // Trust obligation payment
                    payment.PaymentCreditType = isPayrixPayment ? (isPayrixEcheckAch ? "ACH" : "Credit Card") : "Trust Account";
                    payment.PaymentCreditTypeCategory = PaymentTypeCategories.Retainer;
                    payment.TrustAccountId = details.TrustAccount.TrustAccountId;
                    payment.AccountId = -5;
                }

                // Attempt to post the payment.
                string result = string.Empty;
                Guid createdPaymentId = Guid.Empty;

                // A non-empty result string is turned into an exception so both failure kinds land
                // in the same log entry. Nothing is rethrown, so the fee payment and the rest of
                // ChargeCard still run.
                try
                {
                    createdPaymentId = helper.SavePaymentCredit(payment, ref result, false, true);
                    if (!string.IsNullOrEmpty(result))
                    {
                        throw new Exception(result);
                    }

                    // savePaymentSuccess is set only for Payrix; it later chooses the funding date
                    // and tracking flag of the fee payment.
                    if (isPayrixPayment)
                    {
                        _requestManager.UpdatePayrixPaymentTransactionTracking(payment.ReferenceNumber, createdPaymentId);
                        savePaymentSuccess = true;
                    }
                    
                    string paymentInfoString = GetPaymentInfoString(payment, createdPaymentId);

                    _log.Messages += $" SavePaymentCredit success. PaymentCredit Info: {paymentInfoString}\n";
                }
                catch (Exception ex)
                {
                    // createdPaymentId shows whether the record was saved before the failure, as
                    // when only the tracking update threw.
                    string createSuccessBoolString = createdPaymentId != Guid.Empty ? "YES" : "NO";
                    string paymentInfoString = GetPaymentInfoString(payment, createdPaymentId);

                    _log.Messages += $" SavePaymentCredit Exception. Successful creation? {createSuccessBoolString}; PaymentCredit Info: {paymentInfoString}; Message: {ex.Message}\n";
                }
                

                // On success, check to see if we need to push the charge to QuickBooks
                if (string.IsNullOrEmpty(result) && _requestManager.GetServerSettingBool("QuickBooks_AutoPaymentToQuickBooks", false))
                {
                    // Errors from QuickbooksAdd are swallowed, so a failed export leaves the
                    // posted payment in place.
                    try
                    {
                        _requestManager.QuickbooksAdd(48, createdPaymentId, "");
                    }
                    catch { }
                }
            }

            // The fee gets its own credit only when there was no invoice part or the merchant is
            // trust-only; in the other cases it was already added to the invoice payment above.
            // This credit has no distributions and looks up the collections account on the client.
            if (details.TotalConvenienceFeeWithTax > 0.0m)
            {
                if (details.OperatingChargeAmount <= 0.0m || details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    PaymentCredit payment = new PaymentCredit()
                    {
                        DateReceived = paymentDate,
                        ClientId = details.ClientId,
                        BillableObjectId = details.BillableId,
                        Amount = details.TotalConvenienceFeeWithTax,
                        Notes = transactionNotes,
                        ReferenceNumber = details.PaymentReferenceNumber
                    };
                    if (isPayrixPayment)
                    {
                        // For the funding date: after a saved Payrix invoice payment with both
                        // legs flagged it is the trust date, and otherwise the payment date. Both
                        // come from the same charge, so they hold the same value.
                        payment.PayrixDateFunded = savePaymentSuccess ? details.HasCharge1 && details.HasCharge2 ? details.TrustDateFunded : details.PaymentDateFunded : details.PaymentDateFunded;
                    }
                    payment.PaymentCreditType = isPayrixEcheckAch ? "ACH" : "Credit Card";
                    int officeCollectionsId = -1;
                    if (details.ClientId != Guid.Empty)
                    {
                        officeCollectionsId = _requestManager.GetObjectThenSystemSetting(details.ClientId, "AccountingSettings", "PaymentAccountId").ParseInteger(-1);
                    }
                    payment.AccountId = officeCollectionsId;

                    // Amount already equals the fee with tax, so the fee fields only record how it
                    // splits between the fee and tax accounts.
                    if (details.ApplyConvenienceFee && details.ConvenienceFee > 0.0m)
                    {
                        payment.ConvenienceFee = details.ConvenienceFee;
                        payment.ConvenienceFeeAccountId = details.ConvenienceFeeAccountId;
                        if (details.IsConvenienceFeeTaxable && details.ConvenienceFeeTax > 0.0m)
                        {
                            payment.ConvenienceFeeTax = details.ConvenienceFeeTax; 
                            payment.ConvenienceFeeTaxAccountId = details.ConvenienceFeeTaxAccountId;
                        }
                    }

                    // Attempt to post the payment.
                    string result = string.Empty;
                    Guid createdPaymentId = Guid.Empty;

                    try
                    {
                        createdPaymentId = helper.SavePaymentCredit(payment, ref result, false, true);
                        if (!string.IsNullOrEmpty(result))
                        {
                            throw new Exception(result);
                        }

                        // The flag passed to the tracking update follows whether the invoice
                        // payment was saved.
                        if (isPayrixPayment)
                        {
                            if (savePaymentSuccess)
                            {
                                _requestManager.UpdatePayrixPaymentTransactionTracking(payment.ReferenceNumber, createdPaymentId, true);
                            }
                            else
                            {
                                _requestManager.UpdatePayrixPaymentTransactionTracking(payment.ReferenceNumber, createdPaymentId, false);
                            }
                        }
                        
                        string paymentInfoString = GetPaymentInfoString(payment, createdPaymentId);

                        _log.Messages += $" SavePaymentCredit success. PaymentCredit Info: {paymentInfoString}\n";
                    }
                    catch (Exception ex)
                    {
                        string createSuccessBoolString = createdPaymentId != Guid.Empty ? "YES" : "NO";
                        string paymentInfoString = GetPaymentInfoString(payment, createdPaymentId);

                        _log.Messages += $" SavePaymentCredit Exception. Successful creation? {createSuccessBoolString}; PaymentCredit Info: {paymentInfoString}; Message: {ex.Message}\n";
                    }

                    // On success, check to see if we need to push the charge to QuickBooks
                    if (string.IsNullOrEmpty(result) && _requestManager.GetServerSettingBool("QuickBooks_AutoPaymentToQuickBooks", false))
                    {
                        try
                        {
                            _requestManager.QuickbooksAdd(48, createdPaymentId, "");
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        ///  This method creates a trust transaction
        /// </summary>
        /// <returns></returns>
        private bool CreateTrustTransaction(BillingHelper bhelper, string transactionType, Guid matterId, DateTime postedDate,
            int trustAccountId, string payTo = "", decimal creditAmount = 0.0m, int? bankAccountId = null, string notes = "",
            bool isRetainer = false, string methodType = "Credit Card", DateTime? trustPayrixDateFunded = null, string referenceNumber = "")
        {
            // Saves one trust account transaction and returns true when SaveTransaction returns
            // without throwing; on failure it logs whatever was created and returns false. When
            // both a reference number and a Payrix funding date are given, the tracking row is
            // linked to the new transaction id. Because successCreation is set first, a failure in
            // that link still counts as created.
            CBObjectData result = null;
            bool successCreation = false;
            AccountTransaction accountTransaction = null;
            try
            {
                accountTransaction = new AccountTransaction()
                {
                    TransactionType = transactionType,
                    MatterId = matterId,
                    PostedDate = postedDate,
                    CreditAmount = creditAmount,
                    MethodType = methodType,
                    TrustAccountId = trustAccountId,
                    BankAccountId = bankAccountId,
                    PayTo = payTo,
                    IsRetainerTrustAccount = isRetainer,
                    PayrixDateFunded = trustPayrixDateFunded
                };
                // The notes travel separately from the transaction object and carry the processor
                // name and reference number.
                result = bhelper.SaveTransaction(accountTransaction, notes);
                successCreation = true;
                if (!string.IsNullOrEmpty(referenceNumber) && trustPayrixDateFunded != null)
                {
                    _requestManager.UpdatePayrixPaymentTransactionTracking(referenceNumber, result.ID.ParseGuid(), false, true);
                }
                
                string transactionInfoString = GetTrustTransactionInfoString(accountTransaction, result);

                _log.Messages += $" SaveTransaction success. Transaction Info: {transactionInfoString}\n";
            }
            catch (Exception ex)
            {
                string createSuccessBoolString = result != null && result.ID.ParseGuid() != Guid.Empty ? "YES" : "NO";
                string transactionInfoString = GetTrustTransactionInfoString(accountTransaction, result);

                _log.Messages += $" SaveTransaction Exception. Successful creation? {createSuccessBoolString}; Transaction Info: {transactionInfoString}; Message: {ex.Message}\n";
            }


            return successCreation;
        }

        /// <summary>
        ///  This method method logs an error that happened when creating a trust transaction information
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <param name="transactionType"></param>
        /// <param name="matterId"></param>
        /// <param name="postedDate"></param>
        /// <param name="payTo"></param>
        /// <param name="creditAmount"></param>
        /// <param name="bankAccountId"></param>
        /// <param name="isRetainer"></param>
        private void LogErrorTrustTransaction(string errorMsg, string transactionType, Guid matterId, DateTime postedDate,
            string payTo = "", decimal creditAmount = 0.0m, int? bankAccountId = null,
            bool isRetainer = false)
        {
            // Builds an unsaved transaction only to reuse GetTrustTransactionInfoString for the
            // log line; nothing is posted.
            AccountTransaction accountTransaction = new AccountTransaction()
            {
                TransactionType = transactionType,
                MatterId = matterId,
                PostedDate = postedDate,
                CreditAmount = creditAmount,
                BankAccountId = bankAccountId,
                PayTo = payTo,
                IsRetainerTrustAccount = isRetainer,
            };
            string transactionInfoString = GetTrustTransactionInfoString(accountTransaction, null);
            _log.Messages += $" ERROR: {errorMsg}. Transaction Info: {transactionInfoString}\n";
            return;
        }

        /// <summary>
        ///  This method gives a string of trust transaction information
        /// </summary>
        /// <param name="t"></param>
        /// <param name="transactionObj"></param>
        /// <returns></returns>
        private string GetTrustTransactionInfoString(AccountTransaction t, CBObjectData transactionObj)
        {
            // Returns an empty string for a null transaction; the id is printed only when the
            // saved object's ID parses to a non-empty GUID.
            if (t == null)
            {
                return string.Empty;
            }

            StringBuilder ret = new StringBuilder();

            string id = string.Empty;

            if (transactionObj != null && transactionObj.ID.ParseGuid() != Guid.Empty)
            {
                id = transactionObj.ID;
            }

            ret.Append($"ID {id}, TransactionType {t.TransactionType}, MatterId {t.MatterId}, PostedDate {t.PostedDate.ToIsoString()}, CreditAmount {t.CreditAmount?.ToString("C")}");
            ret.Append($", TrustAccountId {t.TrustAccountId}, BankAccountId {t.BankAccountId}, PayTo {t.PayTo}, IsRetainerTrustAccount? {(t.IsRetainerTrustAccount ? "YES" : "NO")}");

            return ret.ToString();
        }

        /// <summary>
        ///  This method retrieves information of a payment as a string
        /// </summary>
        /// <param name="p"></param>
        /// <param name="savedPaymentId"></param>
        /// <returns></returns>
        private string GetPaymentInfoString(PaymentCredit p, Guid savedPaymentId)
        {
            // Returns an empty string for a null credit. An empty savedPaymentId prints no id, and
            // fee fields are appended only when the fee or fee tax is non-zero.
            if (p == null)
            {
                return string.Empty;
            }

            StringBuilder ret = new StringBuilder();

            string id = savedPaymentId == Guid.Empty ? string.Empty : savedPaymentId.ToString();
            ret.Append($"ID {id}, DateReceived {p.DateReceived.ToIsoString()}, ClientId {p.ClientId}, BillableObjectId {p.BillableObjectId}, Amount {p.Amount.ToString("C")}");
            string hasDistributions = p.Distributions.CollectionIsNullOrEmpty() ? "NO" : "YES";
            ret.Append($", Has Distributions? {hasDistributions}");
            ret.Append($", ReferenceNumber {p.ReferenceNumber}, PaymentCreditType {p.PaymentCreditType}, AccountId {p.AccountId}, PaymentCreditTypeCategory {p.PaymentCreditTypeCategory.ToString()}");
            ret.Append($", TrustAccountId {p.TrustAccountId}, Notes {p.Notes}");
            if (p.ConvenienceFee != 0.0m || p.ConvenienceFeeTax != 0.0m)
            {
                ret.Append($", ConvenienceFee {p.ConvenienceFee.ToString("C")}, ConvenienceFeeAccountId {p.ConvenienceFeeAccountId}, ConvenienceFeeTax {p.ConvenienceFeeTax.ToString("C")}, ConvenienceFeeTaxAccountId {p.ConvenienceFeeTaxAccountId}");
            }

            return ret.ToString();
        }

        /// <summary>
        ///  This method retrieves the current bill's details
        /// </summary>
        /// <param name="details"></param>
        private void GetCurrentBillDetails(ref PaymentProcessingDetails details)
        {
            // Fills bill data by object type: type 30 reads balance, billable, client and posted
            // fields, and type 69 reads balance, client and posted fields and marks the bill
            // consolidated. Any other type, or a query with no results, leaves details unchanged,
            // with balance 0 and an empty BillableId. ValidatePayment then forces
            // PayOnlyThisInvoice, and its balance check rejects any positive amount.
            int objectType = _requestManager.GetObjectType(details.CurrentBillId);
            if (objectType == 30)
            {
                // The bill field that holds the billable comes from a server setting, the same one
                // GetSettings reads.
                int invoiceBillableSetting = _requestManager.GetServerSettingInt("InvoiceBillableLookup", -1);

                int paymentClientTypeSetting = _requestManager.GetServerSettingInt("PaymentClientType", -1);
                int clientSettingLookup = -1;


                // PaymentClientType 4 takes the client from the bill-to contact field; any other
                // value uses the bill-to company field.
                if (paymentClientTypeSetting == 4)
                {
                    clientSettingLookup = _requestManager.GetServerSettingInt("Invoice_BillToContactField", -1);
                }
                else 
                {
                    clientSettingLookup = _requestManager.GetServerSettingInt("Invoice_BillToCompanyField", -1);
                }

                // One request fetches the fixed balance and posted field ids plus the two
                // configurable ones; only the first returned object is used.
                ObjectListRequest objListReq = new ObjectListRequest { ObjectIds = new List<Guid> { details.CurrentBillId }, ObjectType = 30, Fields = new List<int> { 3053, invoiceBillableSetting, clientSettingLookup, 3009 } };
                ObjectListResult objListResult = _requestManager.ObjectListRequest(objListReq);
                if (objListResult != null && !objListResult.Objects.CollectionIsNullOrEmpty())
                {
                    BasicObject bill = objListResult.Objects[0];
                    details.CurrentBillBalance = bill.GetDataValue(3053).ParseDecimal(0.0m);
                    details.CurrentBillName = bill.Name;
                    details.BillableId = bill.GetDataValue(invoiceBillableSetting).ParseGuid();
                    details.ClientId = bill.GetDataValue(clientSettingLookup).ParseGuid();
                    details.CurrentBillIsPosted = bill.GetDataValue(3009).ParseBoolean(false);
                }
            }
            // consolidated bills
            else if (objectType == 69)
            {
                ObjectListRequest objListReq = new ObjectListRequest { ObjectIds = new List<Guid> { details.CurrentBillId }, ObjectType = 69, Fields = new List<int> { 6905, 6908, 6907 } };
                ObjectListResult objListResult = _requestManager.ObjectListRequest(objListReq);
                if (objListResult != null && !objListResult.Objects.CollectionIsNullOrEmpty())
                {
                    BasicObject bill = objListResult.Objects[0];
                    details.CurrentBillBalance = bill.GetDataValue(6905).ParseDecimal(0.0m);
                    details.CurrentBillName = bill.Name;
                    details.ClientId = bill.GetDataValue(6908).ParseGuid();
                    details.CurrentBillIsPosted = bill.GetDataValue(6907).ParseBoolean(false);
                    details.CurrentBillIsConsolidated = true;
                }
            }
        }

        /// <summary>
        ///  This method retrieves bills to pay
        /// </summary>
        /// <param name="billableId"></param>
        /// <param name="arBalance"></param>
        /// <param name="paymentAmount"></param>
        /// <param name="totalPaid"></param>
        /// <returns></returns>
        private List<PaymentCreditDistribution> GetBillsToPay(Guid billableId, decimal arBalance, decimal paymentAmount, out decimal totalPaid)
        {
            // Chains a payment through a billable's open invoices and returns one distribution per
            // invoice touched, with totalPaid as their sum. The amount is capped at the AR balance
            // first: AR 500, a payment of 350 and invoices owing 200 and 300 give 200 and 150,
            // with totalPaid 350. A zero AR balance or payment returns an empty list and 0. If the
            // listed invoices owe less than the cap, totalPaid is smaller, and callers treat the
            // rest as trust money.
            totalPaid = 0.0m;

            List<PaymentCreditDistribution> ret = new List<PaymentCreditDistribution>();
            if (arBalance > 0.0m && paymentAmount > 0.0m)
            {
                // See how much to pay, we don't want to pay more than the AR balance no matter what.
                decimal availablePaymentAmount = Math.Min(arBalance, paymentAmount);

                // get the setting specifying whether payments are applied to the newest bills first
                bool payNewOld = _requestManager.GetServerSettingBool("PaymentProcessor_PayNewToOld", false);
                bool usePrebills = _requestManager.GetServerSettingBool(Mesa.MesaSysSettingsKeys.UsePrebills, false);

                // Get the list of invoices based on the timeline previously determined.
                PaymentCredit paymentCreditOfBalance = _requestManager.GetNewPayment(billableId, false);
                // GetNewPayment supplies the invoices in its default order, which is kept unless
                // PayNewToOld sorts them by issue date with the newest first.
                if (!paymentCreditOfBalance.Invoices.CollectionIsNullOrEmpty())
                {
                    if (usePrebills)
                    {
                        // With pre-bills enabled, unposted invoices are dropped, matching the
                        // posted-bill rule in ValidatePayment.
                        paymentCreditOfBalance.Invoices.RemoveAll(x => x.IsPosted == false);
                    }
                    if (paymentCreditOfBalance.Invoices.Count > 0)
                    {
                        // if the setting is on, reorder the invoices, otherwise leave them in the default ordering.
                        if (payNewOld)
                        {
                            // Reorder the invoices so that payments distribute newest to oldest
                            paymentCreditOfBalance.Invoices = paymentCreditOfBalance.Invoices.OrderByDescending(i => i.IssueDate).ToList();
                        }

                        // Chain the payment through the invoices.
                        // We have to do this so we know which invoices need to receive a payment and we need to also reference the dollar amount for consolidated bills.
                        decimal paymentToDist = 0.0m;
                        PaymentInvoice inv;
                        for (int i = 0; i < paymentCreditOfBalance.Invoices.Count; i++)
                        {
                            inv = paymentCreditOfBalance.Invoices[i];

                            // See how much to pay.
                            if (availablePaymentAmount >= inv.AmountBalance)
                                paymentToDist = inv.AmountBalance;
                            else
                                paymentToDist = availablePaymentAmount;

                            // Invoices with nothing owed are skipped; a negative balance also
                            // yields a non-positive amount and is skipped.
                            if (paymentToDist > 0.0m)
                            {
                                // Calculate total and remaining balance
                                totalPaid += paymentToDist;
                                availablePaymentAmount -= paymentToDist;

                                // Add a payment distribution to be used in payment.
                                ret.Add(new PaymentCreditDistribution() { InvoiceId = inv.Id, Amount = paymentToDist });
                            }

                            // The loop stops as soon as the available amount reaches zero, and a
                            // negative remainder raises an error instead of returning
                            // distributions.
                            if (availablePaymentAmount < 0.0m)
                                throw new Exception("Error calculating bills to pay.");

                            if (availablePaymentAmount == 0.0m)
                                break;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        ///  This method returns the amount to replenish trust
        /// </summary>
        /// <param name="requestManager"></param>
        /// <param name="billableId"></param>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        public static decimal GetTrustReplenishment(ICBRequestManager requestManager, Guid billableId, Guid invoiceId)
        {
            // Static helper for callers without an instance: it builds a processor on the given
            // manager and returns the default trust account's required replenishment, or 0 when
            // none is found.
            OnlinePaymentProcessor helper = new OnlinePaymentProcessor(requestManager);
            InvoiceTrustModel defaultTrustAccount = helper.GetDefaultTrustAccount(billableId, invoiceId);
            if (defaultTrustAccount != null)
                return defaultTrustAccount.TrustReplenishmentRequired;
            return 0.0m;
        }

        /// <summary>
        ///  This method retrieves the default trust account
        /// </summary>
        /// <param name="billableId"></param>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        public InvoiceTrustModel GetDefaultTrustAccount(Guid billableId, Guid invoiceId)
        {
            // Picks from the billable's accounts with calculated balances: first the account whose
            // id matches the TorlaroTrustAccountToUse object setting, then the one flagged
            // IsDefault. It returns null when the list is empty or neither matches. A setting of
            // 12 with accounts 7 and 12 returns 12, and an unparsable setting skips straight to
            // IsDefault.
            List<InvoiceTrustModel> trustAccounts = new List<InvoiceTrustModel>();
            trustAccounts = _requestManager.GetTrustAccountsWithCalculatedBal(billableId, invoiceId, true, false);

            if (!trustAccounts.CollectionIsNullOrEmpty())
            {
                int trustAccountId;
                InvoiceTrustModel ret = null;
                if (int.TryParse(_requestManager.GetObjectSetting(billableId, "PaymentProcessor", "TorlaroTrustAccountToUse"), out trustAccountId))
                {
                    ret = trustAccounts.FirstOrDefault(x => x.TrustAccountId == trustAccountId);
                }
                if (ret == null)
                {
                    ret = trustAccounts.FirstOrDefault(x => x.IsDefault);
                }
                if (ret != null)
                    return ret;
            }

            return null;
        }

        /// <summary>
        ///  This method retrieves a list of trust accounts for replenishment
        /// </summary>
        /// <param name="billableId"></param>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        private List<InvoiceTrustModel> TrustAccountsForReplenishment(Guid billableId, Guid invoiceId)
        {
            List<InvoiceTrustModel> trustAccounts = new List<InvoiceTrustModel>();
            // Drops null entries and keeps only accounts owing more than zero.
            trustAccounts = _requestManager.GetTrustAccountsWithCalculatedBal(billableId, invoiceId, false, true);
            List<InvoiceTrustModel> filteredtrustaccounts = new List<InvoiceTrustModel>();
            if (!trustAccounts.CollectionIsNullOrEmpty())
            {
                foreach (InvoiceTrustModel ita in trustAccounts)
                {
                    if (ita != null)
                    {
                        filteredtrustaccounts.Add(ita);
                    }
                }
            }

            return filteredtrustaccounts.Where(x => x.TrustReplenishmentRequired > 0.0m).ToList();
        }

        /// <summary>
        ///  a methd that retrieves a list of retainers that need replenishing
        /// </summary>
        /// <param name="billableId"></param>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        private List<InvoiceTrustModel> RetainerAccountsForReplenishment(Guid billableId, Guid invoiceId)
        {
            List<InvoiceTrustModel> trustAccounts = new List<InvoiceTrustModel>();
            // Same request as TrustAccountsForReplenishment except for the last flag, with the
            // same null and zero filtering.
            trustAccounts = _requestManager.GetTrustAccountsWithCalculatedBal(billableId, invoiceId, false, false);

            List<InvoiceTrustModel> filteredtrustaccounts = new List<InvoiceTrustModel>();
            if (!trustAccounts.CollectionIsNullOrEmpty())
            {
                foreach (InvoiceTrustModel ita in trustAccounts)
                {
                    if (ita != null)
                    {
                        filteredtrustaccounts.Add(ita);
                    }
                }
            }
            return filteredtrustaccounts.Where(x => x.TrustReplenishmentRequired > 0.0m).ToList();
        }

        /// <summary>
        /// Previews the convenience fee for a payment without charging: it repeats a reduced form
        /// of ValidatePayment and then runs ConvFeeCalculations. Unlike ValidatePayment, it has no
        /// consolidated handling, passes isConsolidated false to GetSettings and skips the balance
        /// and overpayment checks. For multiple accounts it uses the fixed trust and retainer
        /// totals, so its fee base can differ from the charged one when overpayments to trust are
        /// allowed.
        /// </summary>
        public async Task<ConvFeeDetails> GetConvFeeDetailsForPayment(PaymentToProcess payment)
        {
            // Establish the details object will be populated and used in the charge process.
            PaymentProcessingDetails details = new PaymentProcessingDetails();
            ConvFeeDetails convFeeDetails = new ConvFeeDetails();
            bool usePrebills = _requestManager.GetServerSettingBool(Mesa.MesaSysSettingsKeys.UsePrebills, false);

            // Verify data given to process a charge was provided.
            if (payment == null)
                throw new ArgumentNullException(nameof(payment), "Invalid payment details specified.");
            if (payment.AmountInDollars <= 0.0m)
                throw new ValidationException("Please enter a valid payment amount.");

            // Parse out the bill details.
            details.CurrentBillId = payment.MainInvoiceId.ParseGuid();

            // Get base information about the bill and matter.
            GetCurrentBillDetails(ref details);
            // Applies the same posted-bill rule as ValidatePayment before any amounts are
            // computed.
            if (usePrebills && !details.CurrentBillIsPosted)
                throw new ValidationException("Cannot apply payment to a pre bill");

            // If there is no matter, then just pay the bill.
            if (details.BillableId == Guid.Empty)
                payment.PayOnlyThisInvoice = true;

            // Get trust account to be used for charge.
            details.TrustAccount = GetDefaultTrustAccount(details.BillableId, details.CurrentBillId);

            bool multipleAccounts = false;
            details.TrustAccountsForReplenishment = TrustAccountsForReplenishment(details.BillableId, details.CurrentBillId);
            details.RetainerAccountsForReplenishment = RetainerAccountsForReplenishment(details.BillableId, details.CurrentBillId);

            if (details.TrustAccountsForReplenishment.Count() + details.RetainerAccountsForReplenishment.Count() > 1)
            {
                multipleAccounts = true;
            }
            details.hasMultipleAccounts = multipleAccounts;
            if (details.TrustAccountsForReplenishment.Count() > 0)
            {
                details.TotalTrustReplenishmentRequired = details.TrustAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
            }
            if (details.RetainerAccountsForReplenishment.Count() > 0)
            {
                details.TotalRetainerReplenishmentRequired = details.RetainerAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
            }

            if (!multipleAccounts)
            {
                if (details.TotalTrustReplenishmentRequired > 0)
                    details.TrustOrRetainerAccountOnBill = details.TrustAccountsForReplenishment.FirstOrDefault();
                else if (details.TotalRetainerReplenishmentRequired > 0)
                    details.TrustOrRetainerAccountOnBill = details.RetainerAccountsForReplenishment.FirstOrDefault();
            }

            // Get payment processor settings
            details.Settings = await Domain.GalreTec.OnlinePaymentProcessor.GetSettings(this._requestManager, false, details.CurrentBillId, false);

            details.OperatingChargeAmount = 0.0m;
            details.TotalChargeAmount = payment.AmountInDollars;
            details.BillsToPay = new List<PaymentCreditDistribution>();
            // Without a billable, the whole amount counts as invoice money; otherwise
            // GetBillsToPay decides how much reaches invoices, and the rest is trust money.
            if (payment.PayOnlyThisInvoice)
            {
                // Pay ccovered Invoice
                details.BillsToPay.Add(new PaymentCreditDistribution() { InvoiceId = details.CurrentBillId, Amount = payment.AmountInDollars });
                details.OperatingChargeAmount = payment.AmountInDollars;
            }
            else
            {
                decimal arBalance = _requestManager.GetBillableArBalance(details.BillableId);

                // Get the list of bills that would need to be paid.
                decimal operatingPaid = 0;
                details.BillsToPay = GetBillsToPay(details.BillableId, arBalance, payment.AmountInDollars, out operatingPaid);
                details.OperatingChargeAmount = operatingPaid;
            }

            // Determine the trust charge amounts from the total charge amount and operating charge amount
            details.TrustChargeAmount = payment.AmountInDollars - details.OperatingChargeAmount; 

            // There is no overpayment variant here: the deposit is the trust total even when more
            // was paid.
            if (multipleAccounts)
            {
                if (details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    details.AmountToOperating = details.TotalRetainerReplenishmentRequired;
                    details.AmountToDepositToTrust = details.TotalTrustReplenishmentRequired;
                }
                else if (details.Settings.AccountType == (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                {
                    details.AmountToOperating = details.TrustChargeAmount > 0.0m ? details.TotalRetainerReplenishmentRequired : 0;
                    details.AmountToDepositToTrust = details.TrustChargeAmount > 0.0m ? details.TotalTrustReplenishmentRequired : 0;
                }
            }

            // Same single-account rules as ValidatePayment, so the trust and retainer fee bases
            // match a real charge in that case.
            if (!multipleAccounts)
            {
                if (details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    details.AmountToOperating = details.TotalChargeAmount;
                }
                else if (details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer && details.Settings.AccountType == (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                {
                    details.AmountToOperating = details.TrustChargeAmount;
                }
                else if (details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount)
                {
                    details.AmountToDepositToTrust = details.TotalChargeAmount;
                }
                else if (details.Settings.AccountType == (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount))
                {
                    details.AmountToDepositToTrust = details.TrustChargeAmount;
                }
            }

            ConvFeeCalculations(payment, ref details);

            convFeeDetails.TotalConvenienceFeeWithTax = details.TotalConvenienceFeeWithTax;
            convFeeDetails.ConvenienceFee = details.ConvenienceFee;
            convFeeDetails.ConvenienceFeeTax = details.ConvenienceFeeTax;
            // The apply option is returned as its enum description text.
            convFeeDetails.ApplyOption = details.option.GetEnumDescription();
            return convFeeDetails;
        }

        /// <summary>
        ///  This method calculates a couple things that are associated with the convenience fees
        /// </summary>
        /// <param name="payment"></param>
        /// <param name="ret"></param>
        private void ConvFeeCalculations(PaymentToProcess payment, ref PaymentProcessingDetails ret)
        {
            // Settings are read for the billable, falling back to the client when there is none.
            // The fee is the chosen base times ConvenienceFeeRate, applied only when the base is
            // strictly above the minimum amount setting. A rate of 0.03 on a 500 payment with a
            // minimum of 100 gives 15.00, while a payment of exactly 100 gets no fee.
            Guid billableId = ret.BillableId != Guid.Empty ? ret.BillableId : ret.ClientId;
            ret.ApplyConvenienceFee = _requestManager.GetObjectThenSystemSetting(billableId, "PaymentProcessor", "ApplyConvenienceFee").ParseBoolean(false);
            ret.IsConvenienceFeeTaxable = _requestManager.GetObjectThenSystemSetting(billableId, "PaymentProcessor", "IsCreditCardConvenienceFeeTaxable").ParseBoolean(false);
            decimal convenienceFeeRate = _requestManager.GetObjectThenSystemSetting(billableId, "PaymentProcessor", "ConvenienceFeeRate").ParseDecimal(0.0m);
            decimal convenienceFeeTaxRate = _requestManager.GetObjectThenSystemSetting(billableId, "PaymentProcessor", "ConvenienceFeeTaxRate").ParseDecimal(0.0m);
            decimal minimumAmountConvenienceFeeIsAppliedTo = _requestManager.GetServerSetting("PaymentProcessor_MinAmountToHaveConvFeeApplied").ParseDecimal(0.0m);
            // 1 selects the operating amount and 2 the trust or retainer amounts; any other value,
            // including a missing setting, selects the whole payment.
            int applyOption = _requestManager.GetObjectThenSystemSetting(billableId, "PaymentProcessor", "ConvenienceFeeApplyOptions").ParseInteger(0);
            switch (applyOption)
            {
                case 1: ret.option = ConvFeeApplyOptions.ApplyOnlyToOperatingAmount; break;
                case 2: ret.option = ConvFeeApplyOptions.ApplyToTrustOrRetainer; break;
                default: ret.option = ConvFeeApplyOptions.ApplyToEntireCharge; break;
            }

            if (ret.ApplyConvenienceFee)
            {
                if (ret.option == ConvFeeApplyOptions.ApplyToEntireCharge && minimumAmountConvenienceFeeIsAppliedTo < payment.AmountInDollars)
                {
                    ret.TotalConvenienceFeeWithTax = payment.AmountInDollars * convenienceFeeRate;
                }
                if (ret.option == ConvFeeApplyOptions.ApplyOnlyToOperatingAmount && minimumAmountConvenienceFeeIsAppliedTo < ret.OperatingChargeAmount)
                {
                    ret.TotalConvenienceFeeWithTax = ret.OperatingChargeAmount * convenienceFeeRate;
                }
                if (ret.option == ConvFeeApplyOptions.ApplyToTrustOrRetainer)
                {

                    // For the trust or retainer base: with several accounts it is the sum of
                    // retainer and trust amounts, with a retainer default account the retainer
                    // amount, and otherwise the trust deposit. AmountToOperating 50 and
                    // AmountToDepositToTrust 200 give a base of 250.
                    if (ret.hasMultipleAccounts)
                    {
                        if (minimumAmountConvenienceFeeIsAppliedTo < (ret.AmountToOperating + ret.AmountToDepositToTrust))
                        {
                            ret.TotalConvenienceFeeWithTax = (ret.AmountToOperating + ret.AmountToDepositToTrust) * convenienceFeeRate;
                        }
                    }
                    else if (ret.TrustAccount != null && ret.TrustAccount.IsRetainer && minimumAmountConvenienceFeeIsAppliedTo < ret.AmountToOperating)
                    {
                        ret.TotalConvenienceFeeWithTax = ret.AmountToOperating * convenienceFeeRate;
                    }
                    else if (minimumAmountConvenienceFeeIsAppliedTo < ret.AmountToDepositToTrust)
                    {
                        ret.TotalConvenienceFeeWithTax = ret.AmountToDepositToTrust * convenienceFeeRate;
                    }
                }

                if (ret.TotalConvenienceFeeWithTax > 0.0m)
                {
                    ret.TotalConvenienceFeeWithTax = ret.TotalConvenienceFeeWithTax.RoundDecimalDown(2); // To make sure the fee does not go beyond the maximum amount

                }
                // The revenue account is read whenever the fee setting is on, even if the computed
                // fee turns out to be zero.
                ret.ConvenienceFeeAccountId = _requestManager.GetStoredAccountSetting(billableId, MesaUtilities.DefaultAccountSettings.CreditCardFeeRevenueAccountId);

                if (ret.IsConvenienceFeeTaxable)
                {
                    ret.ConvenienceFeeTaxAccountId = _requestManager.GetStoredAccountSetting(billableId, MesaUtilities.DefaultAccountSettings.CreditCardFeeLiabilityAccountId);
                    // Tax is taken from the fee total itself and rounded up, not added on top, so
                    // the charged total stays as computed: a total of 15.00 at a tax rate of 0.05
                    // gives tax of 0.75 and a ConvenienceFee of 14.25.
                    ret.ConvenienceFeeTax = (ret.TotalConvenienceFeeWithTax * convenienceFeeTaxRate).RoundDecimalUp(2); // To make sure the fee does not go beyond the maximum amount
                }

                // A zero fee clears ApplyConvenienceFee, so posting adds no fee fields.
                if (ret.TotalConvenienceFeeWithTax == 0.0m)
                {
                    ret.ApplyConvenienceFee = false;
                }
            }
        }

#endregion

        #region payrix_ach_methods
        /// <summary>
        /// This method retrieves 2 charges from the given payment in which the first is for operating and the second is for trust.
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        public async Task<PayrixTransToPayACH> PreparePayrixTransForACH(PaymentToProcess payment)
        {
            // Computes the single ACH transaction to create before charging. ValidatePayment runs
            // first, skipping logging and the token check when payment.PreparePayrixTransForACH is
            // set. The amount and description then follow the same rules as the Payrix card path.
            // SendToPayrix later treats an IsFirstCharge of true as charge1 and false as charge2.
            PayrixTransToPayACH transToPayAch = new PayrixTransToPayACH();

            // Validate the payment is valid for charge.
            PaymentProcessingDetails details = await ValidatePayment(payment);

            // Get the key settings.
            PayrixKeys keys = _requestManager.GetServerSettings<PayrixKeys>();

            // Mode and key selection match SendToPayrix, so the ACH preparation and the later
            // charge use the same Torlaro key.
            bool payrixIsLive = _requestManager.GetServerSettingBool("Payrix_IsLive", true);
            string operatingAccount = string.Empty;
            string trustAccount = string.Empty;
            string token2 = string.Empty;

            // Figure out the account numbers to use based on how the Mesa deployment is setup.
            bool useTrustOnly = false;
            string torlaroApiKey = payrixIsLive ? keys.TorlaroApiKey : keys.TorlaroApiKeyForTestMode;
            // Same account selection as the Payrix card path; token2 holds the trust account id.
            if (string.IsNullOrEmpty(details.Settings.GeneralSettings.PayrixSettings.OperatingAccount))
            {
                trustAccount = details.Settings.GeneralSettings.PayrixSettings.TrustAccount;
                useTrustOnly = true;
            }
            else if (string.IsNullOrEmpty(details.Settings.GeneralSettings.PayrixSettings.TrustAccount))
            {
                operatingAccount = details.Settings.GeneralSettings.PayrixSettings.OperatingAccount;
            }
            else
            {
                operatingAccount = details.Settings.GeneralSettings.PayrixSettings.OperatingAccount;
                token2 = details.Settings.GeneralSettings.PayrixSettings.TrustAccount;
            }


            // Ensure we have account information to process the charge.
            if (string.IsNullOrEmpty(torlaroApiKey))
                throw new Exception("This merchant has not authorized credit card/eCheck-ACH transactions.");

            decimal chargeAmount = 0.0m;
            string chargeDescription = string.Empty;

            // Starts true, and only the two-account branch sets it false; the value becomes
            // IsFirstCharge.
            bool multipleAccounts = true;
            if (!string.IsNullOrEmpty(operatingAccount) && !string.IsNullOrEmpty(token2))
            {
                if (details.Settings.AccountType != (PaymentProcessorAccountType.OperatingAccount | PaymentProcessorAccountType.TrustAccount) && !details.Settings.OnlyMakePaymentsFromTrust)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (details.Settings.OnlyMakePaymentsFromTrust && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");

                decimal amount1, amount2;
                amount1 = amount2 = 0.0m;
                string description1, description2;
                description1 = description2 = string.Empty;

                multipleAccounts = false;
                GetChargeAmountAndDescription(details, ref amount1, ref description1, 1);


                GetChargeAmountAndDescription(details, ref amount2, ref description2, 2);

                // Both legs go into one transaction: 309 and 250 give 559 with the description
                // "OperatingAccount&TrustAccount".
                chargeAmount = amount1 + amount2;
                chargeDescription = MergeDescriptionOfTwoCharge(description1, description2);
            }
            else if(!string.IsNullOrEmpty(operatingAccount))
            {
                // If we have a trust charge make sure the client can accept trust funds
                if (details.TrustChargeAmount > 0.0m && !useTrustOnly)
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                if (useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (!useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.OperatingAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (useTrustOnly && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && details.TotalConvenienceFeeWithTax > 0.0m)
                    throw new Exception("This merchant needs to setup an Operating Account in order to process Credit Card Convenience Fee.");

                // Single-account merchants charge the whole payment plus the fee, with the primary
                // account description.
                chargeAmount = details.TotalChargeAmount + details.TotalConvenienceFeeWithTax;
                chargeDescription = useTrustOnly ? "PrimaryAccount: TrustAccount" : "PrimaryAccount: OperatingAccount";
            }
            else if (!string.IsNullOrEmpty(trustAccount))
            {
                // If we have a trust charge make sure the client can accept trust funds
                if (details.TrustChargeAmount > 0.0m && !useTrustOnly)
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                if (useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.TrustAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (!useTrustOnly && details.Settings.AccountType != PaymentProcessorAccountType.OperatingAccount)
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                if (useTrustOnly && details.Settings.AccountType == PaymentProcessorAccountType.TrustAccount && details.TotalConvenienceFeeWithTax > 0.0m)
                    throw new Exception("This merchant needs to setup an Operating Account in order to process Credit Card Convenience Fee.");

                chargeAmount = details.TotalChargeAmount + details.TotalConvenienceFeeWithTax;
                chargeDescription = useTrustOnly ? "PrimaryAccount: TrustAccount" : "PrimaryAccount: OperatingAccount";
            }
            else
                throw new Exception("Unable to determine the account to use for this transaction.");

            transToPayAch.AmountInDollar = chargeAmount;
            transToPayAch.Description = chargeDescription;
            transToPayAch.IsFirstCharge = multipleAccounts;

            return transToPayAch;
        }

        /// <summary>
        /// Fills the amount and description for leg 1 (operating) or any other number (trust). Leg
        /// 1 always describes itself as "OperatingAccount", even with a zero amount. When the trust
        /// leg owes nothing it leaves both values untouched, so the caller's empty description is
        /// kept and MergeDescriptionOfTwoCharge drops it.
        /// </summary>
        private void GetChargeAmountAndDescription(PaymentProcessingDetails details, ref decimal chargeAmount, ref string chargeDescription, int numberOfCharge)
        {
            if (numberOfCharge == 1)
            {
                chargeDescription = "OperatingAccount";
                // Single account: a trust-only merchant without a retainer on the bill puts just
                // the fee on operating, a retainer puts the whole payment plus the fee, and
                // otherwise it is invoices plus the fee; invoices 300 and a fee of 9 give 309.
                if (!details.hasMultipleAccounts)
                {
                    if (details.Settings.OnlyMakePaymentsFromTrust && !(details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer))
                    {
                        chargeAmount = details.TotalConvenienceFeeWithTax;
                    }
                    else if (details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer)
                    {
                        chargeAmount = details.TotalChargeAmount + details.TotalConvenienceFeeWithTax;
                    }
                    else
                    {
                        chargeAmount = details.OperatingChargeAmount + details.TotalConvenienceFeeWithTax;
                    }
                }
                else
                {
                    // Several accounts key off the default TrustAccount: the operating leg carries
                    // invoices, retainer money and the fee, for example 300 + 50 + 10 = 360.
                    if (details.Settings.OnlyMakePaymentsFromTrust && !(details.TrustAccount != null && details.TrustAccount.IsRetainer))
                    {
                        chargeAmount = details.TotalConvenienceFeeWithTax;
                    }
                    else
                    {
                        chargeAmount = details.OperatingChargeAmount + details.AmountToOperating + details.TotalConvenienceFeeWithTax;
                    }
                }
            }
            else
            {
                // Trust leg, single account: the whole payment on a trust-only merchant, or the
                // trust part when positive. A retainer on the bill gets nothing here, because its
                // money rode on the operating leg.
                if (!details.hasMultipleAccounts)
                {
                    if (details.Settings.OnlyMakePaymentsFromTrust && !(details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer))
                    {
                        chargeAmount = details.TotalChargeAmount;
                        chargeDescription = "TrustAccount";
                    }
                    else if (details.TrustChargeAmount > 0.0m && !(details.TrustOrRetainerAccountOnBill != null && details.TrustOrRetainerAccountOnBill.IsRetainer))
                    {
                        chargeAmount = details.TrustChargeAmount;
                        chargeDescription = "TrustAccount";
                    }
                }
                else
                {
                    // Trust leg with several accounts: the whole payment on a trust-only merchant,
                    // else AmountToDepositToTrust, unless the default account is a retainer.
                    if (details.Settings.OnlyMakePaymentsFromTrust && !(details.TrustAccount != null && details.TrustAccount.IsRetainer))
                    {
                        chargeAmount = details.TotalChargeAmount;
                        chargeDescription = "TrustAccount";
                    }
                    else if (!(details.TrustAccount != null && details.TrustAccount.IsRetainer))
                    {
                        chargeAmount = details.AmountToDepositToTrust;
                        chargeDescription = "TrustAccount";
                    }
                }
            }
        }

        /// <summary>
        /// Joins two non-empty descriptions with "&amp;", returns the one that is non-empty, or
        /// returns empty when both are. The joined form "OperatingAccount&amp;TrustAccount" is the
        /// exact value GetPaymentTransactionTrackingModel tests for.
        /// </summary>
        private string MergeDescriptionOfTwoCharge(string firstChargeDescription, string secondChargeDescription)
        {
            if (!string.IsNullOrEmpty(firstChargeDescription) && !string.IsNullOrEmpty(secondChargeDescription))
            {
                return firstChargeDescription + "&" + secondChargeDescription;
            }
            else if (!string.IsNullOrEmpty(firstChargeDescription) && string.IsNullOrEmpty(secondChargeDescription))
            {
                return firstChargeDescription;
            }
            else if (string.IsNullOrEmpty(firstChargeDescription) && !string.IsNullOrEmpty(secondChargeDescription))
            {
                return secondChargeDescription;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion payrix_ach_methods

        #region save_exception_logs

        /// <summary>
        /// Stamps a UTC time on a log that has none and saves it. Any error is swallowed, so a
        /// logging failure does not replace the exception ChargeCard rethrows.
        /// </summary>
        private void SaveLog()
        {
            try
            {
                if (_log != null)
                {
                    if (_log.timestamp == null)
                    {
                        _log.timestamp = DateTime.UtcNow;
                    }
                    _requestManager.SaveEntity(_log);
                }
            }
            catch { }
        }
        #endregion save_exception_logs
    }
}
