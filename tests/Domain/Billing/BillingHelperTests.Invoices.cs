/*
 * Tests invoice building in BillingHelper against the shared store. The prebill test puts a
 * matter's billed and unbilled entries and a payment, previews a bill for that matter, and checks
 * its totals and fields. The second test opens a paid bill and prepares it for viewing and paying.
 * It also checks interest, tax group membership and a bulk field change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Domain.Billing
{
    public partial class BillingHelperTests
    {
        [Fact]
        public void PrebillPreview_BillsTheMattersUnbilledEntries_AndPaysOffWithItsUnappliedPayment()
        {
            // Settings are merged into the shared InvoiceSettings under the store's lock, and the
            // field 1083 listed here is what shows up as the additional field.
            lock (_store.SyncRoot)
                ((JObject)_store.SettingsObjects["MesaUtilities.AllBillingSettings"]["InvoiceSettings"]).Merge(JObject.Parse("{UsePrebillTemplate:true,AdditionalFields:'1083'}"));
            var matter = Put(1001, "Preview matter", new Dictionary<int, string> { { 1083, "M-77" } });
            var other = Put(1001, "Other matter", new Dictionary<int, string>());
            var bill = Put(30, "INV-40", new Dictionary<int, string>());
            Put(32, "research", new Dictionary<int, string> { { 2, "1" }, { 3252, "2024-05-02" }, { 3201, "2" }, { 3202, "150" } }, matter);
            Put(32, "filing", new Dictionary<int, string> { { 2, "2" }, { 3252, "2024-05-01" }, { 3251, "50" } }, matter);
            // Entries already on a bill through 3230, or on another matter, stay out of the
            // preview.
            Put(32, "billed", new Dictionary<int, string> { { 3230, bill.ToString() }, { 3251, "999" } }, matter);
            Put(32, "elsewhere", new Dictionary<int, string> { { 3251, "77" } }, other);
            // With AutoApplyPayments set on the matter, this 100 is taken as paid toward the
            // preview.
            Put(48, "retainer", new Dictionary<int, string> { { 4802, "2024-04-01" }, { 4853, "100" } }, matter);
            _store.SetObjectSetting(matter, "Invoice", "AutoApplyPayments", "true");
            var helper = NewHelper();

            var previewId = helper.GeneratePrebillPreview(_fixture.LoggedInClient().UploadResultSet(new List<Guid> { matter }), new global::Domain.BillingSettings());
            InvoiceModel preview = helper.RetrievePrebillPreview(previewId);

            Assert.Equal("Preview matter", preview.Casename);
            // Research is listed first even though its date is a day later than filing's.
            Assert.Equal(new[] { "research", "filing" }, preview.LineItems.Select(l => _store.GetObject(Guid.Parse(l.ID)).Name));
            // 2 × 150 for research plus 50 for filing makes 350, and less the 100 payment, 250 is
            // owed.
            Assert.Equal(350m, preview.SubTotal);
            Assert.Equal(100m, preview.TotalPayments);
            Assert.Equal(250m, preview.Balance);
            // The field id joins the matter's type, 1001, and the listed field.
            Assert.Equal("1001:1083", preview.AdditionalFields.Single().FieldId);
        }

        [Fact]
        public void PaidBill_ShowsTheMattersLatestBill_OffersNoPayment_AndChargesInterest_TaxGroupAndBulkChangesReadBack()
        {
            lock (_store.SyncRoot)
                ((JObject)_store.SettingsObjects["MesaUtilities.AllBillingSettings"]["InvoiceSettings"]).Merge(JObject.Parse("{IsRealTimeWebCopy:true}"));
            var matter = Put(1001, "Interest matter", new Dictionary<int, string>());
            // Two of the matter's three bills carry 3009 true. The asserted latest is the later of
            // those two, not the latest-dated bill, which has neither 3009 nor 3053.
            var paid = Put(30, "INV-50", new Dictionary<int, string> { { 3002, "2024-01-05" }, { 1000151, matter.ToString() }, { 3009, "true" }, { 3053, "0" } });
            var latest = Put(30, "INV-51", new Dictionary<int, string> { { 3002, "2024-02-05" }, { 1000151, matter.ToString() }, { 3009, "true" }, { 3053, "80" } });
            Put(30, "INV-52", new Dictionary<int, string> { { 3002, "2024-03-05" }, { 1000151, matter.ToString() } });
            _store.SetObjectSetting(matter, "Interest", "ChargeInterest", "true");
            var group = Put(78, "County group", new Dictionary<int, string> { { 7802, "2" } });
            var state = Put(78, "State", new Dictionary<int, string> { { 7801, "6" } });
            var county = Put(78, "County", new Dictionary<int, string> { { 7801, "1" } }, group);
            var helper = NewHelper();

            var model = helper.GetInvoiceModel(new InvoiceViewModel { ParentId = paid, ParentType = 30 });
            helper.PrepareModelForViewing(ref model);
            // The processor is active and asks for a pay button by default, yet the check below
            // expects no button for the viewed bill, whose 3053 is 0.
            model.PaymentProcessor = new PaymentProcessorSettings { Active = true, GeneralSettings = new GeneralPaymentSettings { PayButtonByDefault = true } };
            helper.PrepareModelBillPayOptions(model);
            // Given a group listing the state, with the county as the other list, the group reads
            // back with only the state as member.
            helper.UpdateTaxGroupMembers(new TaxItemModel { TaxGroupMembers = new List<TaxItemModel> { new TaxItemModel { ObjectId = state } } },
                new[] { new TaxItemModel { ObjectId = county } }, group);
            helper.SetValueForMultiple(new List<Guid> { paid, latest }, 30, 3095, "Thank you");

            Assert.Equal(latest, model.LatestInvoiceId);
            Assert.False(model.ShowPaymentButton);
            Assert.True(helper.InvoiceChargesInterest(paid));
            Assert.Equal(new[] { "State" }, _fixture.LoggedInClient().GetTaxGroupMembers(group).Select(m => m.Name));
            Assert.Equal(new[] { "Thank you", "Thank you" }, new[] { paid, latest }.Select(id => _store.GetObject(id).Values[3095]));
        }
    }
}
