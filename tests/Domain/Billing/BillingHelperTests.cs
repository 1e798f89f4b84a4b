/*
 * Exercises BillingHelper against the in-memory store of a shared ServerFixture. Each test seeds
 * objects with Put, builds a helper with NewHelper and calls one billing operation. It then checks
 * both the returned model and what the store now holds, reading objects straight from the store.
 * The constructor writes server settings, missing object-type definitions and the billing settings
 * JSON before every test, and all tests in the class share one fixture and so one store. Numeric
 * keys in the value dictionaries are field ids, used as they stand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CBServer;
using Domain;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Domain.Billing
{
    public partial class BillingHelperTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;
        /// <summary>
        /// The fixture's store, seeded and read directly so assertions can check what the helper
        /// wrote without going back through the helper.
        /// </summary>
        private readonly CBStore _store;

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this setup runs before every
        /// test against the same shared store. The ContainsKey check keeps type definitions that
        /// already exist, and the setting assignments write the same values again.
        /// </summary>
        public BillingHelperTests(ServerFixture fixture)
        {
            _fixture = fixture;
            _store = fixture.Server.Store;
            // Field 1000151 is named here as the invoice billable lookup, and the tests link
            // invoices to matters through that same field.
            _store.SetServerSetting("InvoiceBillableLookup", "1000151");
            // Field 3252 is the sort key for bill entries: the invoice test adds the later-dated
            // entry first and expects the earlier one first among the line items.
            _store.SetServerSetting("BillEntrySortFirst", "3252");
            // The edits below change dictionaries that belong to the shared store, so they are
            // made under its SyncRoot, like the other store edits in these tests.
            lock (_store.SyncRoot)
            {
                foreach (var type in new[] { 3, 32, 53, 56, 57, 59, 61 })
                {
                    if (!_store.ObjectTypes.ContainsKey(type)) _store.ObjectTypes[type] = new ObjectTypeDefinition { ObjectType = type, Name = "Type" + type };
                }
                // The billing settings are held as a JObject under this key; the JSON uses
                // unquoted names and single-quoted strings, which JObject.Parse accepts.
                _store.SettingsObjects["MesaUtilities.AllBillingSettings"] = JObject.Parse(
                    "{InvoiceSettings:{BillToCompanyField:3004,BillToContactField:1000152,CaseLabel:'Matter'},TimeSheetSettings:{BillingEntryBillableObjectItemType:3291}," +
                    "VendorSettings:{},LineItemFields:{StaffCategory:-1,Client:-1,Company:-1},EntryBillableLookup:3291,BillableObjectClientField:1000022}");
            }
        }

        /// <summary>
        /// Each call builds a new helper over a logged-in client, so one helper instance is never
        /// reused across the steps of a test.
        /// </summary>
        private BillingHelper NewHelper()
        {
            return new BillingHelper(_fixture.LoggedInClient(), new CBInfo());
        }

        /// <summary>
        /// Stores an object whose name goes in field 1026, the value the assertions later read back
        /// as the object's Name, and returns its id. The caller's dictionary is changed in place to
        /// hold that name. The parent is set on the stored object after Put; null leaves it without
        /// one.
        /// </summary>
        private Guid Put(int type, string name, Dictionary<int, string> values, Guid? parent = null)
        {
            values[1026] = name;
            var obj = _store.Put(type, null, values);
            obj.ParentId = parent;
            return obj.Id;
        }

        [Fact]
        public void InvoiceModel_ReadsTheInvoiceAndBillTo_AndTheStatementTotalsTheMattersBills()
        {
            // The address is a separate object that the matter points to by its id string in field
            // 1058, and the bill-to assertions expect its street line to be reached through that
            // link.
            var address = Put(53, "addr", new Dictionary<int, string> { { 1027, "1 Main St" }, { 1030, "Springfield" } });
            var matter = Put(1001, "Smith v. Jones", new Dictionary<int, string> { { 1056, "Ann Smith" }, { 1058, address.ToString() } });
            // Both invoices point at the matter through field 1000151; field 3053 carries the
            // amounts that the statement adds up, 250 here and 100 on the next invoice.
            var invoice = Put(30, "INV-7", new Dictionary<int, string> { { 3001, "7" }, { 3002, "2024-03-01" }, { 1000151, matter.ToString() }, { 3053, "250" }, { 3054, "400" } });
            Put(30, "INV-8", new Dictionary<int, string> { { 3001, "8" }, { 3002, "2024-04-01" }, { 1000151, matter.ToString() }, { 3053, "100" }, { 3054, "100" } });
            // Entries link to their invoice through field 3230. This one is dated later but added
            // first, so the expected early-then-late order has to come from sorting on field 3252,
            // not from the order of insertion.
            Put(32, "late", new Dictionary<int, string> { { 2, "1" }, { 3230, invoice.ToString() }, { 3252, "2024-02-20" }, { 3251, "300" } });
            Put(32, "early", new Dictionary<int, string> { { 2, "1" }, { 3230, invoice.ToString() }, { 3252, "2024-02-10" }, { 3251, "100" } });
            // This entry has no invoice link, only the matter as its parent, and that makes it the
            // sole line item of the new bill built below.
            Put(32, "unbilled", new Dictionary<int, string> { { 2, "1" }, { 3252, "2024-03-10" }, { 3251, "40" } }, matter);
            var helper = NewHelper();

            InvoiceModel model = helper.GetInvoiceModel(new InvoiceViewModel { ParentId = invoice, ParentType = 30 });
            StatementOfAccount statement = helper.GetMatterStatementOfAccount(matter, "Smith v. Jones");
            // A matter with no invoices is expected to give an empty invoice list rather than an
            // error.
            StatementOfAccount noBills = helper.GetMatterStatementOfAccount(Put(1001, "No bills yet", new Dictionary<int, string>()), "No bills yet");

            Assert.Equal("7", model.InvoiceNumber);
            // The date is compared in the current culture's short-date form, so the expected text
            // is built the same way rather than written out.
            Assert.Equal(new DateTime(2024, 3, 1).ToString("d"), model.IssueDate);
            Assert.Equal("Smith v. Jones", model.Casename);
            Assert.Equal("Ann Smith", model.BillToInfo.BillToContactName);
            Assert.Equal("1 Main St", model.BillToInfo.Address1);
            // Line item IDs are Guid strings of the entry objects; the names are fetched from the
            // store to check the order.
            Assert.Equal(new[] { "early", "late" }, model.LineItems.Select(l => _store.GetObject(Guid.Parse(l.ID)).Name));
            // a new bill for the matter starts with the matter's unbilled entries
            InvoiceModel newBill = helper.GetInvoiceModel(new InvoiceViewModel { ParentParentId = matter, LineItemType = 32 });
            Assert.Equal(new[] { "unbilled" }, newBill.LineItems.Select(l => _store.GetObject(Guid.Parse(l.ID)).Name));
            Assert.Equal(new[] { "7", "8" }, statement.invoices.Select(i => i.InvoiceNumber));
            // 250 + 100 = 350, the sum of field 3053 over the matter's two invoices; the 400 and
            // 100 in field 3054 do not enter it.
            Assert.Equal(350m, statement.balanceTotal);
            Assert.Empty(noBills.invoices);
        }

        [Fact]
        public void SaveLineItem_SavesTheChangedFieldsOnTheInvoice_AndLinksTheMatter()
        {
            var product = Put(31, "Filing fee", new Dictionary<int, string> { { 3102, "50" } });
            var matter = Put(1001, "Doe matter", new Dictionary<int, string>());
            var invoice = Put(30, "INV-9", new Dictionary<int, string>());
            // A class 2 line with both a product and a linked matter is the accepted shape; the
            // last assertion saves class 2 with neither and expects it to be refused.
            var line = new LineItemModel { Class = 2, ProductId = product, LinkedObjectId = matter };
            // Only grid fields flagged ValueChanged are written: the 3202 value is saved, and the
            // 1211 value is expected to be missing from the entry.
            line.GridFields.Add(new LineItemGridField { ItemType = 3202, Value = "50", ValueChanged = true });
            line.GridFields.Add(new LineItemGridField { ItemType = 1211, Value = "not changed", ValueChanged = false });

            CBObjectData saved = NewHelper().SaveLineItem(invoice, line);

            var entry = _store.GetObject(Guid.Parse(saved.ID));
            Assert.Equal(invoice.ToString(), entry.Values[3230]);
            // The decimal comes back with eight decimal places, so the plain text "50" would not
            // be equal.
            Assert.Equal("50.00000000", entry.Values[3202]);
            Assert.False(entry.Values.ContainsKey(1211));
            // LinkedObjectId becomes the entry's parent, the same parent link the invoice test
            // uses for unbilled entries.
            Assert.Equal(matter, entry.ParentId);
            // Assert.Throws checks the exact type, so a subclass of Exception would fail this
            // assertion.
            Assert.Throws<Exception>(() => NewHelper().SaveLineItem(invoice, new LineItemModel { Class = 2 }));
        }

        [Fact]
        public void VendorBillPayment_IsSavedWithItsVendorCheckAndDistribution_AndThePaidBillsBalance()
        {
            var vendor = Put(73, "Acme Supply", new Dictionary<int, string>());
            var bill = Put(56, "Bill 12", new Dictionary<int, string>());
            // The bill's one entry of 120 in field 3251 is what the payment is set against: paying
            // 100 leaves 120 - 100 = 20, which the test reads from the bill's field 5653.
            Put(32, "paper", new Dictionary<int, string> { { 3275, bill.ToString() }, { 3251, "120" } });
            var payment = new VendorBillPayment
            {
                VendorId = vendor, AccountId = 10, Amount = 100m, DateReceived = new DateTime(2024, 5, 2), VendorBillPaymentType = "Check",
                ReferenceNumber = "1001", HasBankAccount = true
            };
            payment.Distributions.Add(new VendorBillPaymentDistribution { VendorBillId = bill, Amount = 100m });
            // The error text comes back through ref, and an empty string after the call is the
            // success case.
            string error = "";

            var saved = NewHelper().SaveVendorBillPaymentWithLocks(payment, ref error);

            Assert.Equal("", error);
            var stored = _store.GetObject(saved.Id);
            Assert.Equal(vendor.ToString(), stored.Values[5708]);
            Assert.Equal("0", stored.Values[5752]);
            // The payment refers to its check object by id in field 5761; the check points back to
            // the payment in field 6157 and holds the reference number in field 6103.
            var check = _store.GetObject(Guid.Parse(stored.Values[5761]));
            Assert.Equal("1001", check.Values[6103]);
            Assert.Equal(saved.Id.ToString(), check.Values[6157]);
            Assert.Equal("20", _store.GetObject(bill).Values[5653]);
            // The WithLocks save is expected to release every resource lock it took once it
            // finishes.
            Assert.Empty(_store.ResourceLocks);

            // Only 20 remains on the bill after the first payment, and this distribution asks for
            // 50, so the save is expected to throw a plain Exception.
            var tooMuch = new VendorBillPayment { VendorId = vendor, Amount = 50m, DateReceived = DateTime.Today };
            tooMuch.Distributions.Add(new VendorBillPaymentDistribution { VendorBillId = bill, Amount = 50m });
            Assert.Throws<Exception>(() => NewHelper().SaveVendorBillPaymentWithLocks(tooMuch, ref error));
        }

        // a refund from a part whose prepaid account is set is saved with no unallocated save: the part's balance is figured where it is read
        [Fact]
        public void VendorBillRefund_DrawsOnAPrepaidPartWhoseAccountIsSet()
        {
            var vendor = Put(73, "Refund Supply", new Dictionary<int, string>());
            var helper = NewHelper();
            var payment = new VendorBillPayment { VendorId = vendor, Amount = 15m, DateReceived = new DateTime(2024, 5, 2), VendorBillPaymentType = "EFT" };
            // The whole 15 is left unallocated as a single part, held against the vendor itself
            // and carrying its own account.
            payment.VendorBillPaymentsUnallocated.Add(new VendorBillPaymentUnallocated { ObjectId = vendor, AccountId = 12, Amount = 15m, Balance = 15m });
            string error = "";
            var paymentId = helper.SaveVendorBillPaymentWithLocks(payment, ref error).Id;
            // Single asserts that the payment has exactly one unallocated part; that part's Id is
            // what the refund distribution draws on.
            var part = helper.GetVendorbillPaymentsUnallocated(paymentId).Single();

            var refund = new VendorBillRefund { VendorId = vendor, RefundAmount = 6m, RefundDate = new DateTime(2024, 5, 9), AccountId = 10, RefundType = "EFT" };
            refund.Distributions.Add(new RefundDistribution { UnallocatedId = part.Id.Value, Amount = 6m });
            helper.SaveVendorBillRefund(refund);

            var after = helper.GetVendorbillPaymentsUnallocated(paymentId).Single();
            // 15 - 6 = 9 is left on the part, and the part is now flagged as refunded.
            Assert.Equal((9m, true), (after.Balance, after.IsRefunded));
        }

        [Fact]
        public void Refund_DrawsOnThePaymentsUnallocatedAmount_AndMoreThanIsLeftIsRefused()
        {
            var helper = NewHelper();
            var payment = new PaymentCredit { Amount = 500m, PaymentCreditType = "Check" };
            // The whole 500 is unallocated, so the refund below has all of it to draw on.
            payment.PaymentsUnallocated.Add(new PaymentUnallocated { Amount = 500m });
            string error = "";
            // SavePaymentCredit returns the payment's id, which is then used to read the payment's
            // unallocated parts back.
            var paymentId = helper.SavePaymentCredit(payment, ref error);
            var unallocated = helper.GetPaymentsUnallocated(paymentId).Single();

            var refund = new Refund { RefundAmount = 200m, RefundType = "Check", Notes = "overpaid" };
            refund.Distributions.Add(new RefundDistribution { UnallocatedId = unallocated.Id.Value, Amount = 200m });
            // Drawing 200 from the 500 leaves 500 - 200 = 300 on the part.
            Refund saved = helper.SaveRefund(refund);

            Assert.NotEqual(Guid.Empty, saved.RefundId);
            var after = helper.GetPaymentsUnallocated(paymentId).Single();
            Assert.Equal(300m, after.Balance);
            Assert.True(after.IsRefunded);
            // The same refund object is saved again with its distribution raised to 301, one more
            // than the 300 now left. The error message is expected to name the unallocated
            // balance.
            refund.Distributions[0].Amount = 301m;
            var refused = Assert.Throws<Exception>(() => helper.SaveRefund(refund));
            Assert.Contains("unallocated balance", refused.Message);
        }

        [Fact]
        public void WriteCheck_SavesTheCheckToThePayee_AndTheAmountReadsInWords()
        {
            var vendor = Put(73, "Acme Supply", new Dictionary<int, string>());
            var helper = NewHelper();
            // The payee is a key/value pair of the vendor's id string and display name; the check
            // is expected to store the id in field 6156 and the name in field 6106.
            var model = new CheckObjectModel
            {
                CheckType = "operatingAccount", AccountId = 10, Amount = 1234.56m, CheckDate = "2024-05-02", CheckNumber = "2002", Memo = "May supplies",
                Payee = new CBKeyValuePair(vendor.ToString(), "Acme Supply")
            };

            // Results come back through out parameters: an error text that is empty on success,
            // and the ids of the check, its transaction and a vendor payment. Only the check id is
            // used here.
            helper.WriteCheck(model, out string error, out Guid checkId, out Guid transactionId, out Guid vendorPaymentId);

            var check = _store.GetObject(checkId);
            Assert.Equal("", error);
            Assert.Equal(vendor.ToString(), check.Values[6156]);
            Assert.Equal("Acme Supply", check.Values[6106]);
            Assert.Equal("1234.56", check.Values[6102]);
            // The method takes the amount as text: 1234.56 reads as the whole part in words, with
            // no hyphen in "thirty four", and the cents as a fraction over 100.
            Assert.Equal("One thousand two hundred thirty four and 56/100", helper.OutputCurrencySentence("1234.56"));
        }

        [Fact]
        public void TrustTransaction_IsSavedAndReadBack_AndAnOverdrawIsRefused()
        {
            // Bank account 501 and trust account 7 are added to the store's lists so the
            // transaction read-back can show their names; this is done under SyncRoot because the
            // store is shared.
            lock (_store.SyncRoot)
            {
                _store.Accounts.Add(new StoredAccount { Id = 501, Name = "Trust Bank" });
                _store.TrustAccounts.Add(new StoredTrustAccount { Id = 7, Name = "IOLTA", IsRetainer = false });
            }
            var matter = Put(1001, "Trust matter", new Dictionary<int, string>());
            var helper = NewHelper();

            // The positional arguments pass 1000 as the credit and null as the debit; trustId is
            // given as a string while bankAccountId is an int.
            var deposit = helper.SaveTransaction(Guid.Empty, "Deposit", matter, null, new DateTime(2024, 6, 1), 1000m, null, "Check", null, "retainer", trustId: "7", bankAccountId: 501);
            // The saved record's ID is a Guid string, and reading it back is expected to fill in
            // the bank and trust account names.
            AccountTransaction read = helper.GetTrustTransaction(Guid.Parse(deposit.ID));

            Assert.Equal(1000m, read.CreditAmount);
            Assert.Equal(matter, read.MatterId);
            Assert.Equal("Trust Bank", read.BankAccountName);
            Assert.Equal("IOLTA", read.TrustAccountName);
            // The reversal is a 1000 debit that names the deposit's transaction id through
            // reversalOfId, and it reads back with ReversalOf set to that id.
            var reversal = helper.SaveTransaction(Guid.Empty, "Reversal", matter, null, new DateTime(2024, 6, 2), null, 1000m, "Check", null, "reversed", trustId: "7", reversalOfId: read.TransactionId);
            Assert.Equal(read.TransactionId, helper.GetTrustTransaction(Guid.Parse(reversal.ID)).ReversalOf);
            // The overload that takes an AccountTransaction is expected to refuse a 1500 debit,
            // more than the 1000 ever deposited for this matter. It does so with a
            // ValidationException rather than a plain Exception.
            Assert.Throws<ValidationException>(() => helper.SaveTransaction(new AccountTransaction { MatterId = matter, TrustAccountId = 7, DebitAmount = 1500m, PostedDate = DateTime.Today }, "too much"));
        }

        [Fact]
        public void ARReportRows_AgeTheOpenInvoicesOfASingleMatter()
        {
            var matter = Put(1001, "Aged matter", new Dictionary<int, string>());
            // Field 3053 gives the 300 and 200 that end up in the aging buckets.
            var old = Put(30, "INV-20", new Dictionary<int, string> { { 3002, "2024-01-01" }, { 1000151, matter.ToString() }, { 3053, "300" } });
            var recent = Put(30, "INV-21", new Dictionary<int, string> { { 3002, "2024-03-20" }, { 1000151, matter.ToString() }, { 3053, "200" } });
            var client = _fixture.LoggedInClient();
            // The invoice ids and the matter id are uploaded as result sets and handed to the
            // helper in their string form.
            var invoices = client.UploadResultSet(new List<Guid> { old, recent });
            var matters = client.UploadResultSet(new List<Guid> { matter });
            // Counting days from each invoice date to the as-of date, the newer invoice is 12 days
            // old and falls in 0-30. The older one is 91 days old and falls in 31+, which has no
            // upper bound.
            var tags = new List<ARReportsConfig.ConfigValue>
            {
                new ARReportsConfig.ConfigValue { Label = "0-30", MinValue = 0, MaxValue = 30 },
                new ARReportsConfig.ConfigValue { Label = "31+", MinValue = 31 }
            };

            List<ARColumns> rows = NewHelper().GetARReportRows(invoices.ToString(), matters.ToString(), 1, 1, 100, 3, 1001, "Matter", false, "2024-04-01", tags,
                new ARReportGridSettings());

            // One matter gives exactly one row, and its additional fields hold one amount per tag
            // in tag order: 200, then 300.
            var row = Assert.Single(rows);
            Assert.Equal(new[] { 200m, 300m }, row.AdditionalFields.Select(f => f.Value));
        }
    }
}
