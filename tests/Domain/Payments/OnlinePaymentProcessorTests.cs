/*
 * Tests of OnlinePaymentProcessor against an in-memory server store: reading processor settings,
 * working out convenience fees, and recording card and ACH charges as payments, trust deposits and
 * tracking records. The constructor links bills to matters through a server setting and stores two
 * trust accounts. UseStripe and UsePayrix then choose the firm's active processor by writing
 * settings objects. NewBill creates a matter and a posted bill, and the helpers read back
 * balances, payments and processor log entries, so each test arranges settings, charges, then
 * inspects the store. StripeChargeService.ApprovedCard is static, so each test that charges
 * through Stripe sets it before charging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CBServer;
using Domain;
using Domain.GalreTec;
using MesaUtilities;
using Newtonsoft.Json.Linq;
using Stripe;
using Xunit;

namespace Tests.Domain.Payments
{
    public class OnlinePaymentProcessorTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Ids of the two trust accounts the constructor stores; replenishments and deposits refer
        /// to them.
        /// </summary>
        private const int TrustAccount = 1, RetainerAccount = 2;
        /// <summary>
        /// Store of the shared server fixture; its collections are read and changed under SyncRoot.
        /// </summary>
        private readonly CBStore _store;
        private readonly CBRestRequestManager _client;

        public OnlinePaymentProcessorTests(ServerFixture fixture)
        {
            _store = fixture.Server.Store;
            // 1000151 is the field NewBill uses to store a bill's matter, so the processor can
            // find a bill's matter through it.
            _store.SetServerSetting("InvoiceBillableLookup", "1000151");
            // The store is shared with the running server, so its collections are replaced under
            // its lock.
            lock (_store.SyncRoot)
            {
                _store.TrustAccounts = new List<StoredTrustAccount>
                {
                    new StoredTrustAccount { Id = TrustAccount, Name = "IOLTA", IsDefault = true },
                    new StoredTrustAccount { Id = RetainerAccount, Name = "Retainer", IsRetainer = true }
                };
            }
            _client = fixture.LoggedInClient();
        }

        private void UseStripe(bool trustAccount)
        {
            lock (_store.SyncRoot)
            {
                // ActiveProcessor 0 selects Stripe; removing the PayrixSettings object means no
                // Payrix keys exist while Stripe is active.
                _store.SettingsObjects["MesaUtilities.PaymentProcessorSettings"] = JObject.Parse("{ActiveProcessor:0,GeneralSettings:{}}");
                _store.SettingsObjects.Remove("MesaUtilities.PayrixSettings");
                // ValidateZipCode makes postal_code a required field in the settings, and
                // UseTrustAccount decides whether charges are deposited to trust.
                _store.SettingsObjects["MesaUtilities.StripeSettings"] = JObject.FromObject(new StripeSettings
                {
                    UserId = "acct_1", UserPublicKey = "pk_test_1", UseTrustAccount = trustAccount, ValidateZipCode = true, CompanyName = "Smith & Co"
                });
            }
        }

        private void UsePayrix(string accounts)
        {
            lock (_store.SyncRoot)
            {
                // ActiveProcessor 2 with the given accounts JSON. The merchant and other keys are
                // stored alongside, and without them GetSettings reports no processor.
                _store.SettingsObjects["MesaUtilities.PaymentProcessorSettings"] = JObject.Parse("{ActiveProcessor:2,GeneralSettings:{PayrixSettings:" + accounts + "}}");
                _store.SettingsObjects["MesaUtilities.PayrixSettings"] = JObject.Parse("{Keys:{MerchantApiKey:'m'}}");
                _store.SettingsObjects["MesaUtilities.PayrixKeys"] = JObject.Parse("{TorlaroApiKey:'t'}");
            }
        }

        /// <summary>A matter with a posted bill of the balance given; returns (matter, bill).</summary>
        private (Guid, Guid) NewBill(decimal balance, string issueDate = "2024-03-01", Guid? matter = null)
        {
            var matterId = matter ?? _store.AddObject(1001, null, (1026, "Smith v. Jones"));
            var bill = _store.AddObject(30, null, (1026, "INV " + issueDate), (1000151, matterId), (3002, issueDate), (3009, true), (3053, balance));
            return (matterId, bill);
        }

        /// <summary>
        /// Reads field 3053, the balance NewBill wrote on the bill.
        /// </summary>
        private decimal Balance(Guid bill) => _store.Amount(_store.GetObject(bill), 3053);

        /// <summary>
        /// Payments are type-48 objects whose parent is the matter.
        /// </summary>
        private List<StoredObject> Payments(Guid matter) => _store.GetObjects(48).Where(p => p.ParentId == matter).ToList();

        private JObject Log(Guid bill)
        {
            lock (_store.SyncRoot)
                return _store.Records["MesaUtilities.EntityFramework.PaymentProcessorLogItem"].Values.Last(r => (string)r["BillId"] == bill.ToString());
        }

        private Task<OnlinePaymentReceipt> Charge(Guid bill, decimal amount)
        {
            // Pays the bill by its id with a fixed card token; a declined card surfaces as an
            // exception from the returned task.
            return new OnlinePaymentProcessor(_client).ChargeCard(new PaymentToProcess { MainInvoiceId = bill.ToString(), AmountInDollars = amount, Token = "tok_1" });
        }

        [Fact]
        public async Task Settings_ReadTheStripeConnection_AndTheMattersOwnProcessor()
        {
            UseStripe(trustAccount: true);
            var (matter, bill) = NewBill(100m);

            var settings = await OnlinePaymentProcessor.GetSettings(_client, true, bill);
            // A matter-level setting naming processor 2 overrides the firm's Stripe choice for
            // that bill's matter.
            _store.ObjectSettingsObjects[matter + "/MesaUtilities.PaymentProcessorSettings"] = JObject.Parse("{ActiveProcessor:2}");
            var payrixWithoutKeys = await OnlinePaymentProcessor.GetSettings(_client, true, bill);

            Assert.Equal(PaymentProcessor.Stripe, settings.ActiveProcessor);
            Assert.Equal("pk_test_1", settings.PublicKey);
            Assert.Equal(PaymentProcessorAccountType.TrustAccount, settings.AccountType);
            Assert.Equal(new[] { "postal_code" }, settings.RequiredFields);
            Assert.Equal("Smith & Co", settings.CompanyInfo);
            // Processor 2 has no stored keys here, so the matter's settings fall back to None.
            Assert.Equal(PaymentProcessor.None, payrixWithoutKeys.ActiveProcessor);
        }

        // A LawPay firm: its settings are read without the required fields, which are not asked for.
        [Fact]
        public async Task ConvenienceFee_IsTheMattersRateOfThePaymentRoundedDown_WithItsTaxRoundedUp_AndNoneUpToTheMinimum()
        {
            lock (_store.SyncRoot)
            {
                // ActiveProcessor 1 with an authorized settings object and a public key.
                _store.SettingsObjects["MesaUtilities.PaymentProcessorSettings"] = JObject.Parse("{ActiveProcessor:1,GeneralSettings:{LawPaySettings:{OperatingAccountTest:'op'}}}");
                _store.SettingsObjects["MesaUtilities.LawPaySettings"] = JObject.Parse("{IsAuthorized:true,Keys:{PublicKey:'pk'}}");
            }
            var (matter, bill) = NewBill(200m);
            foreach (var (key, value) in new[] { ("ApplyConvenienceFee", "true"), ("ConvenienceFeeRate", "0.035"), ("IsCreditCardConvenienceFeeTaxable", "true"), ("ConvenienceFeeTaxRate", "0.0825") })
                _store.SetObjectSetting(matter, "PaymentProcessor", key, value);
            var processor = new OnlinePaymentProcessor(_client);
            var payment = new PaymentToProcess { MainInvoiceId = bill.ToString(), AmountInDollars = 123.45m };

            // With a minimum of 0 the fee applies: 123.45 x 0.035 = 4.32075 is cut to 4.32 total.
            // Tax is 4.32 x 0.0825 = 0.3564, raised to 0.36, and the fee is the rest, 3.96.
            _store.SetServerSetting("PaymentProcessor_MinAmountToHaveConvFeeApplied", "0");
            var fee = await processor.GetConvFeeDetailsForPayment(payment);
            // A payment equal to the minimum, 123.45, gets no fee, so the minimum is inclusive.
            _store.SetServerSetting("PaymentProcessor_MinAmountToHaveConvFeeApplied", "123.45");
            var underMinimum = await processor.GetConvFeeDetailsForPayment(payment);

            Assert.Equal(4.32m, fee.TotalConvenienceFeeWithTax);
            Assert.Equal(0.36m, fee.ConvenienceFeeTax);
            Assert.Equal(3.96m, fee.ConvenienceFee);
            Assert.Equal(0m, underMinimum.TotalConvenienceFeeWithTax);
        }

        [Fact]
        public async Task DeclinedStripeCharge_RecordsNoPayment_OnlyTheFailedAttemptInTheLog()
        {
            UseStripe(trustAccount: false);
            // With no approved card set, the charge is expected to be declined.
            StripeChargeService.ApprovedCard = null;
            var (matter, bill) = NewBill(100m);

            var error = await Assert.ThrowsAsync<Exception>(() => Charge(bill, 100m));

            Assert.Equal("Your card was declined.", error.Message);
            // The bill's balance, the matter's payments and the log show that a decline changes
            // nothing but the log.
            Assert.Equal(100m, Balance(bill));
            Assert.Empty(Payments(matter));
            Assert.False((bool)Log(bill)["ChargeWasSuccessful"]);
            Assert.Contains("declined", (string)Log(bill)["Messages"]);
        }

        [Fact]
        public async Task ApprovedStripeCharge_IsRecordedAsOnePayment_OnTheOldestBillsFirst()
        {
            UseStripe(trustAccount: false);
            StripeChargeService.ApprovedCard = new StripeCard { Brand = "Visa", Last4 = "4242" };
            // Two bills on one matter: 60 issued in January and 100 issued in February.
            var (matter, older) = NewBill(60m, "2024-01-10");
            var (_, bill) = NewBill(100m, "2024-02-10", matter);

            var receipt = await Charge(bill, 100m);

            Assert.Equal("4242", receipt.LastFourOfCardNumber);
            Assert.Equal("Outstanding Balance", Assert.Single(receipt.Lines).Description);
            // The 100 charged against the newer bill clears the older 60 first, and the remaining
            // 40 leaves 60 on the newer bill.
            Assert.Equal(0m, Balance(older));
            Assert.Equal(60m, Balance(bill));
            var payment = Assert.Single(Payments(matter));
            // One payment of the whole 100, not one payment per bill.
            Assert.Equal(100m, _store.Amount(payment, 4801));
            Assert.Equal("Credit Card", payment.Values[4803]);
            Assert.True((bool)Log(bill)["TorlaroUpdated"]);
        }

        [Fact]
        public async Task ApprovedStripeChargeToTrust_DepositsItAll_AndPaysTheBillFromTrust_MeetingTheReplenishment()
        {
            UseStripe(trustAccount: true);
            StripeChargeService.ApprovedCard = new StripeCard { Brand = "Visa", Last4 = "4242" };
            var (matter, bill) = NewBill(100m);
            // The bill asks for 50 more in the default trust account, on top of its 100 balance.
            lock (_store.SyncRoot) _store.TrustReplenishments.Add(new StoredTrustReplenishment { InvoiceId = bill, TrustAccountId = TrustAccount, Amount = 50m });

            var receipt = await Charge(bill, 150m);

            // The 150 charged appears as one receipt line covering the balance and the
            // replenishment.
            Assert.Equal(150m, Assert.Single(receipt.Lines, l => l.Description == "Outstanding Balance and Trust Replenishment").Amount);
            // The deposit is found by the matter id; all 150 goes into trust account 1.
            var deposit = Assert.Single(_store.Find(35, 3520, matter.ToString()));
            Assert.Equal(150m, _store.Amount(deposit, 3502));
            Assert.Equal(TrustAccount.ToString(), deposit.Values[3549]);
            var payment = Assert.Single(Payments(matter));
            // The bill's 100 is then paid out of trust, leaving 50 in trust, which meets the
            // replenishment.
            Assert.Equal(100m, _store.Amount(payment, 4801));
            Assert.Equal("Trust Account", payment.Values[4803]);
            Assert.Equal(0m, Balance(bill));
            Assert.Equal(0m, OnlinePaymentProcessor.GetTrustReplenishment(_client, matter, bill));
        }

        [Fact]
        public async Task PayrixAch_WithOperatingAndTrustAccounts_IsPreparedAsOneChargeForTheBillAndTheReplenishment()
        {
            UsePayrix("{OperatingAccount:'op',TrustAccount:'tr'}");
            var (_, bill) = NewBill(100m);
            lock (_store.SyncRoot) _store.TrustReplenishments.Add(new StoredTrustReplenishment { InvoiceId = bill, TrustAccountId = TrustAccount, Amount = 50m });

            var ach = await new OnlinePaymentProcessor(_client).PreparePayrixTransForACH(new PaymentToProcess { MainInvoiceId = bill.ToString(), AmountInDollars = 150m, PreparePayrixTransForACH = true });

            // 150 dollars as 15000 cents, one charge for the bill and the replenishment together.
            Assert.Equal(15000, ach.Total);
            Assert.Equal("OperatingAccount&TrustAccount", ach.Description);
        }

        [Fact]
        public async Task PayrixAchCharge_IsRecordedAsAnAchPayment_TrackedToTheTransaction()
        {
            UsePayrix("{OperatingAccount:'op'}");
            var (matter, bill) = NewBill(100m);
            // A captured transaction supplied with the payment, so ChargeCard records it rather
            // than charging.
            var ach = new PayrixCharge { Id = "t1", Status = PayrixTransactionStatus.Captured, Description = "PrimaryAccount: OperatingAccount", Created = DateTime.Now, First = "Ann", Last = "Smith" };

            var receipt = await new OnlinePaymentProcessor(_client).ChargeCard(new PaymentToProcess
            {
                MainInvoiceId = bill.ToString(), AmountInDollars = 100m, Token = "tok_1", PaymentType = "Payrix",
                IsPayrixEcheckOrAch = true, PayrixAchCharged = ach, PaymentMethod = PayrixPaymentMethod.CheckingAccount
            });

            // The receipt's name is the transaction's first and last names joined with a space.
            Assert.Equal("Ann Smith", receipt.CardholderName);
            var payment = Assert.Single(Payments(matter));
            Assert.Equal("ACH", payment.Values[4803]);
            Assert.Equal(0m, Balance(bill));
            // A tracking record ties transaction t1 to the new payment and its amount.
            var tracking = _store.Records["MesaUtilities.PaymentTransactionTrackingModel"].Values.Single(r => (string)r["TransactionId"] == "t1");
            Assert.Equal(payment.Id.ToString(), (string)tracking["PaymentId"]);
            Assert.Equal(100m, (decimal)tracking["TransactionAmount"]);
        }

        // The consolidated bill's balance is read from the balance field that is asked for, not from its total.
        [Fact]
        public async Task ConsolidatedBill_PaidOnItsOwn_SharesThePaymentAmongItsBills()
        {
            UseStripe(trustAccount: false);
            StripeChargeService.ApprovedCard = new StripeCard { Brand = "Visa", Last4 = "4242" };
            var client = _store.AddObject(4, null, (1026, "Ann Smith"));
            // Consolidated bill with 150 in field 6905 and its client in 6908; the two bills are
            // attached to it below through ParentId.
            var consolidated = _store.AddObject(69, null, (1026, "CB-1"), (6905, 150m), (6907, true), (6908, client));
            var (_, first) = NewBill(100m, "2024-01-10");
            var (_, second) = NewBill(80m, "2024-02-10");
            foreach (var bill in new[] { first, second }) _store.GetObject(bill).ParentId = consolidated;

            // PayOnlyThisInvoice pays the consolidated bill on its own; the 150 is spread over its
            // bills oldest first.
            await new OnlinePaymentProcessor(_client).ChargeCard(new PaymentToProcess { MainInvoiceId = consolidated.ToString(), AmountInDollars = 150m, Token = "tok_1", PayOnlyThisInvoice = true });

            // 100 clears the January bill and the remaining 50 leaves 30 of the February bill's
            // 80.
            Assert.Equal(0m, Balance(first));
            Assert.Equal(30m, Balance(second));
        }

        // The payment goes to QuickBooks under its saved id, so that it is linked.
        [Fact]
        public async Task ConsolidatedBill_PaidTypeFirst_PaysItsBillsTaxBeforeTheirFees_AndThePaymentGoesToQuickBooks()
        {
            UseStripe(trustAccount: false);
            // Turns on type-first payment of consolidated bills in the firm's general processor
            // settings.
            lock (_store.SyncRoot) _store.SettingsObjects["MesaUtilities.PaymentProcessorSettings"]["GeneralSettings"]["DoConsolidatedBillTypeFirstPayments"] = true;
            StripeChargeService.ApprovedCard = new StripeCard { Brand = "Visa", Last4 = "4242" };
            _store.SetServerSetting("QuickBooks_AutoPaymentToQuickBooks", "true");
            _store.SetServerSetting("QuickBooks_RealmId", "4620816365");
            var consolidated = _store.AddObject(69, null, (1026, "CB-2"), (6905, 180m), (6907, true), (6908, _store.AddObject(4, null, (1026, "Ann Smith"))));
            var (_, first) = NewBill(100m, "2024-01-10");
            var (_, second) = NewBill(80m, "2024-02-10");
            // Stores 8 in field 3083 of the second bill, the amount paid ahead of any fees in this
            // test.
            _store.Put(30, second, new Dictionary<int, string> { { 3083, "8" } });
            foreach (var bill in new[] { first, second }) _store.GetObject(bill).ParentId = consolidated;

            // Of the 58 charged, 8 goes to the second bill's tax first and the other 50 to fees,
            // oldest bill first.
            await Charge(consolidated, 58m);

            Assert.Equal(50m, Balance(first));
            Assert.Equal(72m, Balance(second));
            // The link record found by the bill id holds the payment id in field 3332; the payment
            // carries the realm id in 3091.
            var payment = _store.GetObject(Guid.Parse(Assert.Single(_store.Find(33, 3330, second.ToString())).Values[3332]));
            Assert.Equal("4620816365", payment.Values[3091]);
        }

        // The convenience fee's own payment goes to QuickBooks under its saved id too.
        [Fact]
        public async Task ConvenienceFee_OfATrustCharge_IsAPaymentOfItsOwn_ThatGoesToQuickBooks()
        {
            UseStripe(trustAccount: true);
            StripeChargeService.ApprovedCard = new StripeCard { Brand = "Visa", Last4 = "4242" };
            _store.SetServerSetting("QuickBooks_AutoPaymentToQuickBooks", "true");
            _store.SetServerSetting("QuickBooks_RealmId", "4620816365");
            _store.SetServerSetting("PaymentProcessor_MinAmountToHaveConvFeeApplied", "0");
            var (matter, bill) = NewBill(100m);
            _store.SetObjectSetting(matter, "PaymentProcessor", "ApplyConvenienceFee", "true");
            // The fee is 3% of 100 = 3.00.
            _store.SetObjectSetting(matter, "PaymentProcessor", "ConvenienceFeeRate", "0.03");

            await Charge(bill, 100m);

            // The bill itself is paid from trust, so the only payment typed Credit Card is the
            // fee.
            var fee = Assert.Single(Payments(matter), p => p.Values[4803] == "Credit Card");
            Assert.Equal(3m, _store.Amount(fee, 4801));
            Assert.Equal("4620816365", fee.Values[3091]);
        }

        // The LawPay trust accounts are checked only for LawPay: a Stripe firm's trust account counts.
        [Fact]
        public async Task OverpaymentsToTrust_GoToTheDefaultTrustAccount_NotWhenTheBillReplenishesARetainer()
        {
            UseStripe(trustAccount: true);
            var (_, bill) = NewBill(100m);
            var processor = new OnlinePaymentProcessor(_client);
            // Settings read for the bill are passed in to the overpayment check.
            var settings = await OnlinePaymentProcessor.GetSettings(_client, false, bill);

            var allowed = await processor.ValidateOverpaymentsToTrust(bill, settings);
            // A replenishment that goes to the retainer account makes overpayments to trust not
            // allowed for this bill.
            lock (_store.SyncRoot) _store.TrustReplenishments.Add(new StoredTrustReplenishment { InvoiceId = bill, TrustAccountId = RetainerAccount, Amount = 30m });
            var allowedWithRetainer = await processor.ValidateOverpaymentsToTrust(bill, settings);

            Assert.True(allowed);
            Assert.False(allowedWithRetainer);
        }
    }
}
