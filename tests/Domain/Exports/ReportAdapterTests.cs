/*
 * Turns JSON filter text into report models, exports them through the export helper, then checks
 * the sheet, the report rows or both. Each test first writes records into the shared fixture
 * store. TranslateToReport then reads those records through the logged-in client, and
 * CreateGeneratedReportExport writes the resulting ReportInfo to a workbook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CBServer;
using Domain;
using Domain.DTOs;
using Domain.GalreTec;
using MesaUtilities;
using Xunit;

namespace Tests.Domain.Exports
{
    public class ReportAdapterTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;
        private readonly CBRestRequestManager _client;

        public ReportAdapterTests(ServerFixture fixture)
        {
            _fixture = fixture;
            _client = ExportReading.Client(fixture);
        }

        [Fact]
        public void FeeReceipts_GroupsTheReceiptsByOriginatorsAndExportsTheGroups()
        {
            var store = _fixture.Server.Store;
            store.FeeReceipts.Add(new StoredFeeReceipt { Received = new DateTime(2024, 1, 10), TimeKeeper = "Jane", Amount = 600, Originators = { "Ann" } });
            // A receipt at 15:00 on the end date still falls inside the range ending 2024-01-31.
            store.FeeReceipts.Add(new StoredFeeReceipt { Received = new DateTime(2024, 1, 31, 15, 0, 0), TimeKeeper = "Bob", Amount = 400, Originators = { "Ann" } });
            // This receipt has no originators, so it lands in the None group.
            store.FeeReceipts.Add(new StoredFeeReceipt { Received = new DateTime(2024, 1, 12), TimeKeeper = "Carl", Amount = 250 });
            // It is dated before the range, so its 999 must not appear in any total.
            store.FeeReceipts.Add(new StoredFeeReceipt { Received = new DateTime(2023, 12, 15), TimeKeeper = "Jane", Amount = 999, Originators = { "Ann" } });

            ReportInfo report = new FeeReceiptsReportModel().TranslateToReport(_client, "{\"paymentReceivedDateStart\":\"2024-01-01\",\"paymentReceivedDateEnd\":\"2024-01-31\"}");
            var stream = new MemoryStream();
            new ExportHelper(_client).CreateGeneratedReportExport(ref stream, report, out string contentType, out string fileExt);

            var sheet = ExportReading.Sheet(stream);
            Assert.Equal("Fee_Receipts_Report", sheet.Name);
            // The column headers sit two rows below the report title.
            Assert.Equal(new[] { "Originating Staff", "Task Staff", "Fee Receipt" }, Enumerable.Range(1, 3).Select(c => sheet.Row("Fee Receipts Report").RowBelow(2).Cell(c).GetString()));
            // the "None" group comes last
            var ann = sheet.Row("Ann").RowNumber();
            Assert.True(sheet.Row("None").RowNumber() > ann);
            // Searching column 2 from Ann's row on picks the line inside Ann's group.
            var jane = sheet.Row("Jane", 2, ann);
            Assert.Equal(600, jane.Number(3));
            // The share within the group: 600 of Ann's 1000 is 60.00%.
            Assert.Equal("60.00%", jane.Cell(4).GetFormattedString());
            var total = sheet.Row("Total", 2, ann);
            Assert.Equal(1000, total.Number(3));
            // The group's share of all receipts: 1000 of 1250 is 80.00%.
            Assert.Equal("80.00%", total.Cell(5).GetFormattedString());
            Assert.Equal(1000, sheet.Row("Total Net Task", 2, ann).Number(3));
            var summary = sheet.Row("Staff Summary").RowNumber();
            // The staff summary lists the timekeepers in alphabetical order.
            Assert.Equal(new[] { "Bob", "Carl", "Jane" }, Enumerable.Range(summary + 1, 3).Select(r => sheet.Cell(r, 1).GetString()));
            Assert.Equal(1250, sheet.Row("Grand Total", 1, summary).Number(3));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RevenueAndCommissions_AddsProductionOriginationAndExpensesCollected(bool summary)
        {
            var store = _fixture.Server.Store;
            // The theory runs twice on the same store, and clearing stops the second run from
            // seeing the invoices twice.
            store.RevenueInvoices.Clear();
            // 800 of the 1000 in fees was collected, so each share is paid on 80%. That gives 600
            // × 0.8 × 0.5 = 240 and 400 × 0.8 × 0.4 = 128, and the originator gets 800 × 0.1 = 80.
            var invoice = new StoredRevenueInvoice
            {
                InvoiceNumber = 101, InvoiceDate = new DateTime(2024, 1, 31), Posted = true, ClientName = "Acme", MatterName = "Acme v. Road Runner",
                Fees = 1000, Expenses = 200, FeesCollected = 800, ExpensesCollected = 100, PaymentDate = new DateTime(2024, 2, 5),
                OriginatorId = Guid.NewGuid(), OriginatorName = "Ann", OriginationPercent = 0.1m,
                Timekeepers = { new StoredTimekeeperShare { UserName = "Jane", Fees = 600, PayoutPercent = 0.5m }, new StoredTimekeeperShare { UserName = "Bob", Fees = 400, PayoutPercent = 0.4m } }
            };
            store.RevenueInvoices.Add(invoice);
            // It is dated before the range, so none of its amounts count.
            store.RevenueInvoices.Add(new StoredRevenueInvoice { InvoiceNumber = 99, InvoiceDate = new DateTime(2023, 12, 20), ClientName = "Acme", Fees = 500, FeesCollected = 500, ExpensesCollected = 50, Timekeepers = { new StoredTimekeeperShare { UserName = "Jane", Fees = 500, PayoutPercent = 0.5m } } });

            ReportInfo report = new RevenueAndCommissionsReportViewModel().TranslateToReport(_client,
                "{\"invoiceDateStart\":\"2024-01-01\",\"invoiceDateEnd\":\"2024-01-31\",\"isSummaryReport\":" + (summary ? "true" : "false") + "}");

            var stream = new MemoryStream();
            new ExportHelper(_client).CreateGeneratedReportExport(ref stream, report, out string contentType, out string fileExt);

            List<ReportDataRow> rows = report.Report.ReportData;
            // production 240 + 128, origination 80 and expenses collected 100, from the January invoice only
            Assert.Equal(548m, rows.Last().DataCells.Last().DataValue);
            if (summary)
            {
                var jane = rows.First(r => r.DataCells.Any() && r.DataCells[0].DisplayValue == "Jane");
                // Jane's summary row is expected to show fees of 600 and 240 in both column 2 and
                // column 7.
                Assert.Equal(new object[] { 600m, 240m, 240m }, new[] { 1, 2, 7 }.Select(c => jane.DataCells.Single(d => d.ColumnId == c).DataValue));
                Assert.Equal(80m, rows.First(r => r.DataCells.Any() && r.DataCells[0].DisplayValue == "Ann").DataCells.Single(d => d.ColumnId == 5).DataValue);
            }
            else
            {
                // Groups are headed by upper-cased names, with the timekeepers first and the
                // originator last.
                Assert.Equal(new[] { "JANE", "BOB", "ANN" }, rows.Where(r => r.IsGroup).Select(r => r.GroupHeaderContent));
                var line = rows[0].DataRows[0].DataRows[0];
                // The first line of the first group holds invoice 101, fees 600, collected 600 ×
                // 0.8 = 480, payout 0.5 and 480 × 0.5 = 240.
                Assert.Equal(new object[] { 101, 600m, 480m, 0.5m, 240m }, new[] { 0, 8, 9, 10, 11 }.Select(c => line.DataCells.Single(d => d.ColumnId == c).DataValue));
                // The third group belongs to the originator, and its line holds the 80 in column
                // 13.
                Assert.Equal(80m, rows[2].DataRows[0].DataRows[0].DataCells.Single(d => d.ColumnId == 13).DataValue);
                // the payout of 0.5 shows as 50% in the sheet (was 0.50%)
                Assert.Contains("50.00%", ExportReading.Sheet(stream).CellsUsed().Select(c => c.GetFormattedString()));
            }
        }
    }
}
