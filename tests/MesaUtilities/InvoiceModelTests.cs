/*
 * Tests InvoiceModel's computed totals and transformations on in-memory line items. These cover
 * subtotal, tax, interest and discount, flat-rate handling, grouping by grid settings, the staff
 * summary, merging a payoff and the XML round trip. Line builds a line where Class 1 counts as
 * time and class 2 as expense. Line also sets Total from CalculateTotal, so each line carries its
 * total before the invoice reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Xunit;

namespace Tests.MesaUtilities
{
    public class InvoiceModelTests
    {
        private static LineItemModel Line(int lineClass, string user, decimal quantity, decimal price, bool taxable = false, bool nonBillable = false)
        {
            var line = new LineItemModel
            {
                Class = lineClass,
                Username = user,
                ProductName = lineClass == 1 ? "Research" : "Copies",
                Date = new DateTime(2020, 12, 1),
                Quantity = quantity,
                Price = price,
                IsTaxable = taxable,
                IsNonBillable = nonBillable
            };
            line.Total = line.CalculateTotal();
            return line;
        }

        [Fact]
        public void Totals_AddTaxAndInterestAndTakeOffTheDiscount()
        {
            var invoice = new InvoiceModel { TaxRate = 0.1m, Interest = 5m, DiscountAmount = 20m };
            invoice.LineItems = new List<LineItemModel>
            {
                Line(1, "Ann", 2m, 150m),
                Line(2, "Ann", 10m, 1.5m, taxable: true),
                Line(1, "Bob", 1m, 100m, nonBillable: true)
            };

            // SubTotal 315 = 2 × 150 + 10 × 1.5, because the non-billable line adds nothing to it,
            // yet TimeTotalAmount 400 still counts its 100.
            Assert.Equal(315m, invoice.SubTotal);
            Assert.Equal(15m, invoice.TaxableTotal);
            // Tax is TaxRate on the taxable total only: 0.1 × 15 = 1.5.
            Assert.Equal(1.5m, invoice.Tax);
            // Interest is added and the fixed DiscountAmount taken off after tax.
            Assert.Equal(315m + 1.5m + 5m - 20m, invoice.InvoiceTotal);
            Assert.Equal(400m, invoice.TimeTotalAmount);
            Assert.Equal(15m, invoice.ExpenseTotalAmount);
        }

        [Fact]
        public void DiscountRate_AppliesToTheDiscountableTotal()
        {
            var invoice = new InvoiceModel { DiscountRate = 0.1m, DiscountableTotal = 333.33m, DiscountAmount = 99m };
            // With DiscountRate set, the discount is 0.1 × 333.33 = 33.333, rounded to 33.33, and
            // the fixed DiscountAmount of 99 is not used.
            Assert.Equal(33.33m, invoice.DiscountTotal);
        }

        [Fact]
        public void FlatRate_ReplacesTheTimeLinesWithOneSummaryLine()
        {
            var invoice = new InvoiceModel { PostFlatRateFeeTotal = 1000m, PostFlatRateSummary = "Flat fee", IssueDate = "2020-12-31" };
            invoice.LineItems = new List<LineItemModel> { Line(1, "Ann", 3m, 150m), Line(1, "Bob", 1m, 100m), Line(2, "Ann", 1m, 40m) };

            // The time lines are hidden and one summary line replaces them. Its quantity is their
            // hours, 3 + 1 = 4, and its total is the posted flat fee. The expense line stays, so
            // two lines are visible.
            invoice.CreateFlatRateSummary(Guid.NewGuid());

            var summary = invoice.LineItems.Single(x => x.IsFlatRateSummary);
            Assert.Equal(4m, summary.Quantity);
            Assert.Equal(1000m, summary.Total);
            Assert.True(invoice.LineItems.Where(x => x.Class == 1 && !x.IsFlatRateSummary).All(x => x.HideFromInvoice));
            Assert.Equal(2, invoice.VisibleCount);
        }

        [Fact]
        public void FlatRateArrangement_WithoutTimeLinesBillsThePostedFee()
        {
            var invoice = new InvoiceModel { FeeArrangement = FeeArrangementCategories.Project, PostFlatRateFeeTotal = 500m, IsFlatRateTaxable = true, TaxRate = 0.05m };
            invoice.LineItems = new List<LineItemModel> { Line(2, "Ann", 1m, 40m) };

            // Under a Project arrangement with no time lines, the posted fee counts as time, so
            // SubTotal is 500 + 40. Only the taxable fee is taxed: 0.05 × 500 = 25.
            Assert.Equal(540m, invoice.SubTotal);
            Assert.Equal(500m, invoice.TimeTotalAmount);
            Assert.Equal(25m, invoice.Tax);
        }

        [Fact]
        public void GroupLineItems_GroupsByTheColumnsOfTheGridSettings()
        {
            var invoice = new InvoiceModel { InvoiceGridSettings = new InvoiceGridSettings() };
            invoice.InvoiceGridSettings.Columns.Add(new GridColumn { DataField = "Class", Label = "Type", GroupLevel = "1" });
            invoice.InvoiceGridSettings.Columns.Add(new GridColumn { DataField = "Username", Label = "Staff", GroupLevel = "2" });
            invoice.InvoiceGridSettings.Columns.Add(new GridColumn { DataField = "Quantity", Label = "Hours" });

            invoice.LineItems = new List<LineItemModel> { Line(1, "Bob", 1m, 100m), Line(2, "Ann", 1m, 40m), Line(1, "Ann", 2m, 150m) };

            // Group level 1 on Class gives top groups named Time and Expense. Level 2 on Username
            // nests staff groups, which come out sorted by name, not in line order.
            Assert.Equal(new[] { "Time", "Expense" }, invoice.LineItemGroups.Select(g => g.GroupName));
            var time = invoice.LineItemGroups[0];
            // The time group takes the label of the Quantity column, while the expense group keeps
            // the default Qty.
            Assert.Equal("Hours", time.QtyColumnLabel);
            Assert.Equal(new[] { "Ann", "Bob" }, time.LineItemGroups.Select(g => g.GroupName));
            Assert.Equal("Qty", invoice.LineItemGroups[1].QtyColumnLabel);
        }

        [Fact]
        public void StaffSummary_AveragesTheRateOfEachTimekeeper()
        {
            var invoice = new InvoiceModel();
            invoice.LineItems = new List<LineItemModel> { Line(1, "Ann", 2m, 150m), Line(1, "Ann", 2m, 100m), Line(1, "Bob", 1m, 100m, nonBillable: true), Line(2, "Ann", 1m, 40m) };

            // The first timekeeper has 2 + 2 = 4 hours and 300 + 200 = 500 in fees, so the rate is
            // 500 / 4 = 125. The expense line is left out, and the non-billable time line brings
            // no fees.
            invoice.setStaffSummary();

            var ann = invoice.StaffSummaryLineItems.Single(s => s.Name == "Ann");
            Assert.Equal(4m, ann.Hours);
            Assert.Equal(500m, ann.Fees);
            Assert.Equal(125m, ann.Rate);
            Assert.Equal(0m, invoice.StaffSummaryLineItems.Single(s => s.Name == "Bob").Fees);
        }

        [Fact]
        public void MergePossiblePayoff_AppliesThePayoffPaymentsToTheBalance()
        {
            var paymentId = Guid.NewGuid();
            var invoice = new InvoiceModel { Balance = 300m };
            invoice.PaymentRecords.Add(new PaymentCreditModel { PaymentId = paymentId, Amount = 500m });
            invoice.PaymentUnallocatedRecords.Add(new PaymentUnallocated { Id = 7, Amount = 80m });
            var payoff = new InvoiceModel();
            payoff.PossiblePaymentRecords.Add(new PaymentCreditModel { PaymentId = paymentId, InvoiceId = Guid.NewGuid(), Amount = 200m });
            payoff.PossiblePaymentUnallocatedDistributions.Add(new PaymentCreditDistribution { PaymentUnallocatedId = 7, Amount = 30m });

            // The payoff's possible payment of 200 against another invoice is taken from the 500
            // payment, so the balance drops from 300 to 100. The part of the payment not tied to
            // another invoice stays as 300. The unallocated 80 loses the 30 distributed, leaving
            // 50.
            invoice.MergePossiblePayoff(payoff);

            Assert.Equal(100m, invoice.Balance);
            Assert.Equal(200m, invoice.TotalPayments);
            Assert.Equal(300m, invoice.PaymentRecords.Single(p => p.InvoiceId == Guid.Empty).Amount);
            Assert.Equal(50m, invoice.UnallocatedAmount);
        }

        [Fact]
        public void Xml_KeepsTheLineItemsOfTheBill()
        {
            var invoice = new InvoiceModel { InvoiceNumber = "1001", TaxRate = 0.1m };
            invoice.LineItems = new List<LineItemModel> { Line(1, "Ann", 2m, 150m, taxable: true) };

            // The copy keeps the line items and the tax rate, so Tax recomputes to 0.1 × 300 = 30,
            // and Description is derived from the invoice number.
            var copy = InvoiceModel.FromXML(invoice.GetXML);

            Assert.Equal("Invoice #1001", copy.Description);
            Assert.Equal("Ann", copy.LineItems.Single().Username);
            Assert.Equal(30m, copy.Tax);
        }
    }
}
