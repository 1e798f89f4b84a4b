/*
 * Tests how BillingHelper saves time entries and reads them back among unbilled and invoice line
 * items. The first test saves one line through SaveLineItem and one through SaveTimeExpenseToDb,
 * and checks the rate source each keeps. The second puts dated entries for two timekeepers and two
 * matters, then checks filtering, order and paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Xunit;

namespace Tests.Domain.Billing
{
    public partial class BillingHelperTests
    {
        [Fact]
        public void TimeEntry_SavedWithItsRateSource_ReadsBackAmongTheUnbilledLineItems()
        {
            var matter = Put(1001, "Rate matter", new Dictionary<int, string>());
            var timekeeper = Put(1, "Pat Lee", new Dictionary<int, string>());
            var product = Put(31, "Research", new Dictionary<int, string> { { 3102, "200" } });
            var rateTable = Guid.NewGuid();
            var line = new LineItemModel { Class = 1, ProductId = product, LinkedObjectId = matter, RateType = BillingRateTypes.MatterTimekeeper, SourceRateTableId = rateTable };
            // 2 at 150 gives the 300 total checked below.
            foreach (var (itemType, value) in new[] { (3254, "1"), (3252, "2024-07-01"), (3253, timekeeper.ToString()), (3201, "2"), (3202, "150") })
                line.GridFields.Add(new LineItemGridField { ItemType = itemType, Value = value, ValueChanged = true });
            _store.SettingsObjects["MesaUtilities.AllBillingSettings"]["HideRates"] = true;
            var helper = NewHelper();

            var saved = helper.SaveLineItem(null, line);
            // The entry gives 1.5 at a rate of 999, but it reads back at 300, which is 1.5 times
            // the product's 200 in 3102, with the product as its rate source.
            var entry = helper.SaveTimeExpenseToDb(new TimeExpense
            {
                TimeExpenseType = 1, EntryDate = "2024-07-02", User = timekeeper, LinkedObject = matter, Quantity = 1.5m, Rate = 999m,
                SelectedProduct = new ProductModel { ObjectId = product }
            });

            // Both lines match the timekeeper and matter, and with zero paging arguments both come
            // back, in save order.
            var unbilled = helper.GetUnbilledLineItems(null, null, null, timekeeper, matter, 0, 0, out var total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { saved.ID, entry.ID }, unbilled.Select(l => l.ID));
            Assert.Equal((BillingRateTypes.MatterTimekeeper, rateTable, 300m), (unbilled[0].RateType, unbilled[0].SourceRateTableId, unbilled[0].Total));
            Assert.Equal((BillingRateTypes.BillingCode, product, 300m), (unbilled[1].RateType, unbilled[1].SourceRateTableId, unbilled[1].Total));
        }

        [Fact]
        public void InvoiceAndUnbilledLineItems_AreReadByDateTimekeeperAndMatter_APageAtATime()
        {
            var matter = Put(1001, "Lines matter", new Dictionary<int, string>());
            var otherMatter = Put(1001, "Other matter", new Dictionary<int, string>());
            var ann = Put(1, "Ann", new Dictionary<int, string>());
            var bob = Put(1, "Bob", new Dictionary<int, string>());
            var invoice = Put(30, "INV-31", new Dictionary<int, string> { { 1000151, matter.ToString() } });
            // Each entry is named by its date and has 1 at 100, and it is on the invoice when its
            // 3230 holds the invoice's id.
            void Entry(string date, Guid user, string onInvoice, Guid ofMatter) =>
                Put(32, date, new Dictionary<int, string> { { 2, "1" }, { 3252, date }, { 3253, user.ToString() }, { 3230, onInvoice }, { 3201, "1" }, { 3202, "100" } }, ofMatter);
            Entry("2024-01-05", ann, invoice.ToString(), matter);
            Entry("2024-01-10", bob, invoice.ToString(), matter);
            Entry("2024-01-20", ann, invoice.ToString(), matter);
            Entry("2024-02-01", ann, invoice.ToString(), matter);
            Entry("2024-01-16", bob, "", matter);
            Entry("2024-01-15", ann, "", matter);
            Entry("2024-01-15", ann, "", otherMatter);
            var helper = NewHelper();

            // The invoice has two entries in the month for the first timekeeper, and with both
            // paging arguments 1 the call returns one of them, the later.
            var onInvoice = helper.GetInvoiceLineItems(invoice, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), ann, null, 1, 1, out var invoiceTotal);
            // The two entries with no invoice on the invoice's matter come back earliest first,
            // though they were put in the other order, and the other matter's entry is left out.
            var unbilled = helper.GetUnbilledLineItems(invoice, null, null, null, null, 0, 0, out var unbilledTotal);

            Assert.Equal(2, invoiceTotal);
            Assert.Equal(new[] { "2024-01-20" }, onInvoice.Select(l => _store.GetObject(Guid.Parse(l.ID)).Name));
            Assert.Equal(2, unbilledTotal);
            Assert.Equal(new[] { "2024-01-15", "2024-01-16" }, unbilled.Select(l => _store.GetObject(Guid.Parse(l.ID)).Name));
            // All four entries on the invoice count, including the one in the following month and
            // the second timekeeper's.
            Assert.Equal(4, helper.GetBasicInvoiceModel(invoice).TotalLineItemCount);
        }
    }
}
