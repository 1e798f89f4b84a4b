/*
 * Tests BillingHelper's check voiding and vendor bill reading against the class's shared store and
 * logged-in client. The voiding test writes three checks in turn: one paying a vendor bill, one
 * with a line item on a matter, and one from trust to a contact. After each VoidCheckRecord it
 * reads the store's fields and the client's check objects to see that the check's effects were
 * reversed and linked to the void. The second test reads a vendor bill model and its line items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CBServer;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Models;
using Xunit;

namespace Tests.Domain.Billing
{
    public partial class BillingHelperTests
    {
        [Fact]
        public void VoidCheck_ReversesItsVendorBillPaymentAndItsLineItems_AndTheCheckReadsBackVoided()
        {
            lock (_store.SyncRoot)
            {
                // Account 20 is added only if absent, since the tests share the store.
                if (!_store.Accounts.Any(a => a.Id == 20)) _store.Accounts.Add(new StoredAccount { Id = 20, Name = "Operating", AccountTypeId = 1 });
            }
            var vendor = Put(73, "Paper Co", new Dictionary<int, string>());
            var bill = Put(56, "Bill 40", new Dictionary<int, string>());
            // This object points at the bill through field 3275 and carries 120 in 3251, and the
            // bill's field 5653 is read back against it below.
            Put(32, "toner", new Dictionary<int, string> { { 3275, bill.ToString() }, { 3251, "120" } });
            // an IsTaxable column shown in the vendor grid: the line items keep their own taxable flag
            var info = new CBInfo();
            info.VendorBillSettings.VendorBillGridSettings.Columns.Add(new GridColumn { DataField = "IsTaxable", Hide = "false" });
            var helper = new BillingHelper(_fixture.LoggedInClient(), info);
            var paying = new CheckObjectModel
            {
                CheckType = "operatingAccount", AccountId = 20, Amount = 100m, CheckDate = "2024-05-02", CheckNumber = "3001", LinkedObjectType = 57,
                Payee = new CBKeyValuePair(vendor.ToString(), "Paper Co")
            };
            paying.Distributions.Add(new VendorBillPaymentDistribution { VendorBillId = bill, Amount = 100m });

            helper.WriteCheck(paying, out _, out Guid checkId, out _, out Guid paymentId);
            // 120 less the 100 paid leaves 20.
            Assert.Equal(20m, _store.Amount(_store.GetObject(bill), 5653));
            Guid voidId = helper.VoidCheckRecord(checkId, "2024-06-01");

            Assert.Equal(120m, _store.Amount(_store.GetObject(bill), 5653));
            // The payment's field 5706 holds the id of its reversal.
            var reversal = _store.GetObject(Guid.Parse(_store.GetObject(paymentId).Values[5706]));
            // The reversal is -100 and refers back to the payment in 5707 and to the void check in
            // 5761.
            Assert.Equal((-100m, paymentId.ToString(), voidId.ToString()), (_store.Amount(reversal, 5701), reversal.Values[5707], reversal.Values[5761]));
            var client = _fixture.LoggedInClient();
            var voided = client.GetCheckObject(checkId, true);
            Assert.Equal((true, voidId), (voided.Voided, voided.VoidCheckGuid));
            Assert.Equal(Guid.Empty, client.GetCheckObject(checkId).CheckGuid);
            var voidCheck = client.GetCheckObject(voidId);
            // The void check mirrors the original: it is -100, its VoidOf points at the original,
            // and it is linked to the payment's reversal.
            Assert.Equal((-100m, checkId, reversal.Id), (voidCheck.Amount, voidCheck.VoidOf, voidCheck.LinkedObjectId));

            var matter = Put(1001, "Courier matter", new Dictionary<int, string>());
            var product = Put(31, "Courier", new Dictionary<int, string> { { 3102, "50" } });
            var line = new LineItemModel { Class = 2, ProductId = product, LinkedObjectId = matter };
            foreach (var (itemType, value) in new[] { (2, "2"), (3231, product.ToString()), (3201, "1"), (3202, "50") })
                line.GridFields.Add(new LineItemGridField { ItemType = itemType, Value = value, ValueChanged = true });
            var withLines = new CheckObjectModel { CheckType = "operatingAccount", AccountId = 20, Amount = 50m, CheckDate = "2024-05-03", UsesLineItems = true, LineItems = new List<LineItemModel> { line } };
            helper.WriteCheck(withLines, out _, out Guid lineCheckId, out _, out _);
            var voidLines = helper.VoidCheckRecord(lineCheckId, "2024-06-01");

            // Voiding the line-item check leaves exactly one object of type 32 whose field 3261
            // names the void. That object carries -50 in 3202, written with eight decimals, under
            // the same matter.
            var reversed = Assert.Single(_store.Find(32, 3261, voidLines.ToString()));
            Assert.Equal(("-50.00000000", matter), (reversed.Values[3202], reversed.ParentId));

            // a trust check to a contact: its void deposits it back as a reversal of its disbursement (its payee was not read back), and the
            // voided check is linked to that reversal (was saved on its transaction)
            var trustMatter = Put(1001, "Trust check matter", new Dictionary<int, string>());
            var contact = Put(4, "Acme Corporation", new Dictionary<int, string>());
            // The matter's trust balance sums 3502 minus 3503 over the type 35 objects whose 3520
            // names the matter.
            Func<decimal> trustBalance = () => _store.Find(35, 3520, trustMatter.ToString()).Sum(t => _store.Amount(t, 3502) - _store.Amount(t, 3503));
            // 500 goes into the matter's trust first, so the balance reads 400 after the 100
            // check.
            helper.SaveTransaction(Guid.Empty, "Deposit", trustMatter, null, new DateTime(2024, 5, 1), 500m, null, "Check", null, "retainer", trustId: "1", bankAccountId: 20);
            var trustCheck = new CheckObjectModel
            {
                CheckType = "trustAccount", MatterId = trustMatter, TrustId = "1", AccountId = 20, Amount = 100m, CheckDate = "2024-05-04",
                Payee = new CBKeyValuePair(contact.ToString(), "Acme Corporation")
            };
            helper.WriteCheck(trustCheck, out _, out Guid trustCheckId, out _, out _);
            Assert.Equal(400m, trustBalance());
            Guid trustVoidId = helper.VoidCheckRecord(trustCheckId, "2024-06-01");

            // The void puts the 100 back.
            Assert.Equal(500m, trustBalance());
            var trustVoided = client.GetCheckObject(trustCheckId, true);
            Assert.Equal((true, trustVoidId, client.GetCheckObject(trustVoidId).LinkedObjectId), (trustVoided.Voided, trustVoided.VoidCheckGuid, trustVoided.TrustTransactionId));
            Assert.Equal((contact.ToString(), "Reversal of Disburse Funds"), (trustVoided.Payee.Key, _store.GetObject(trustVoided.TrustTransactionId.Value).Values[3506]));
        }

        // the vendor is read from a field (5655) that the request asks for
        [Fact]
        public void VendorBillModel_ReadsTheBillItsVendorAndItsLineItemsByDate()
        {
            var vendor = Put(73, "Ink Ltd", new Dictionary<int, string>());
            var bill = Put(56, "Bill 77", new Dictionary<int, string> { { 5601, "77" }, { 5602, "2024-04-01" }, { 5655, vendor.ToString() } });
            // This line is put before the earlier-dated one, so the order asserted below follows
            // their dates, not the order they were put.
            Put(32, "late", new Dictionary<int, string> { { 3275, bill.ToString() }, { 3276, vendor.ToString() }, { 3252, "2024-03-20" }, { 3251, "30" } });
            Put(32, "early", new Dictionary<int, string> { { 3275, bill.ToString() }, { 3276, vendor.ToString() }, { 3252, "2024-03-10" }, { 3251, "20" } });

            VendorBillModel model = NewHelper().GetVendorBillModel(new VendorBillViewModel { ParentId = bill, ParentType = 56 });

            Assert.Equal(("77", "Ink Ltd"), (model.BillNumber, model.VendorName));
            Assert.Equal(new[] { "early", "late" }, model.LineItems.Select(l => _store.GetObject(Guid.Parse(l.ID)).Name));
        }
    }
}
