/*
 * Runs the export helper against the fixture's server and reads each written file back to check
 * which text or value lands in which cell. Each test builds grids, rows or report models in memory
 * and calls one export method. That method writes into a MemoryStream passed by ref and returns
 * content type and extension through out parameters. The test then parses the stream with
 * ExportReading. All tests share one ServerFixture, so store values set by one test stay there for
 * the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain;
using Domain.GalreTec;
using MesaUtilities;
using Xunit;

namespace Tests.Domain.Exports
{
    /// <summary>
    /// The fixture, with its in-memory store, is created once and shared by every test in this
    /// class.
    /// </summary>
    public class ExportHelperTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;
        private readonly CBRestRequestManager _client;

        public ExportHelperTests(ServerFixture fixture)
        {
            _fixture = fixture;
            // ExportReading.Client sets the thread culture to en-US before logging in, and the
            // expected texts such as 1,234.50 and 3/5/2024 depend on that culture.
            _client = ExportReading.Client(fixture);
        }

        /// <summary>
        /// A grid with three server fields, a line-number column and a static column. The tests
        /// expect CustomLabel to win over Label in the header (Fees Billed), the line column to
        /// count rows from 1, and the static column to repeat USD on each row.
        /// </summary>
        private static CBCustomizeListModel Matters() => new CBCustomizeListModel
        {
            GridName = "Matters",
            GridColumns = new[]
            {
                new FieldInformation { FieldId = "1001:1026", Label = "Name", DataType = "Text" },
                new FieldInformation { FieldId = "1001:1090", Label = "Fees", CustomLabel = "Fees Billed", DataType = "Numeric", FormatString = "N2" },
                new FieldInformation { FieldId = "1001:1100", Label = "Opened", DataType = "Date", FormatString = "d" },
                new FieldInformation { FieldId = "line", Label = "#", IsLineNumber = true },
                new FieldInformation { FieldId = "currency", Label = "Currency", IsStaticValue = true, StaticString = "USD" },
            }
        };

        /// <summary>
        /// Fees gets a raw DataValue and a dollar-prefixed DisplayValue, so the expected 1,234.50
        /// shows that the export formats the raw value with N2 rather than copying the display
        /// text.
        /// </summary>
        private static BasicObject Matter(string name, string fees, string opened) => new BasicObject
        {
            Fields = new List<BasicField>
            {
                new BasicField { FieldId = "1001:1026", DisplayValue = name },
                new BasicField { FieldId = "1001:1090", DataValue = fees, DisplayValue = "$" + fees },
                new BasicField { FieldId = "1001:1100", DataValue = opened, DisplayValue = opened },
            }
        };

        [Theory]
        [InlineData("xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")]
        [InlineData("csv", "text/csv")]
        [InlineData("txt", "text/plain")]
        public void CustomGrid_WritesTheColumnsAndRowsInEachFormat(string format, string expectedContentType)
        {
            // The txt case goes through the strategy constructor. For the other two formats the
            // bool picks CSV when true and xlsx when false.
            var helper = format == "txt" ? new ExportHelper(_client, new ChromeRiverExportStrategy()) : new ExportHelper(_client, format == "csv");
            // The first name holds the txt separator, so it must stay as is in xlsx and CSV but
            // become a dash in txt. The third name holds a non-ASCII letter that must survive the
            // UTF-8 read.
            var rows = new IExportDataRow[] { Matter("Coyote | Acme", "1234.5", "2024-03-05"), Matter("Road Runner", "80", "2024-04-01"), Matter("Peña", "0", "2024-04-02") };
            var stream = new MemoryStream();

            helper.CreateCustomGridExport(ref stream, "Matters", Matters(), rows, "Open matters", new DateTime(2024, 5, 1, 9, 30, 0), out string contentType, out string fileExt);

            Assert.Equal((format, expectedContentType), (fileExt, contentType));
            // Txt rows are split on the pipe, the other formats on commas.
            var lines = ExportReading.Rows(stream, fileExt, format == "txt" ? '|' : ',');
            // Chrome River files have no title and no delimiter inside a value
            Assert.Equal(format == "txt" ? "Name" : "Matters", lines[0][0]);
            // The header row is found by its first cell, so the number of title rows above it does
            // not matter.
            var header = lines.FindIndex(l => l[0] == "Name");
            Assert.Equal(new[] { "Name", "Fees Billed", "Opened", "#", "Currency" }, lines[header]);
            // With format d under en-US, 2024-03-05 comes out as 3/5/2024. The line number 1 comes
            // from the row position, not from the row data.
            Assert.Equal(new[] { format == "txt" ? "Coyote - Acme" : "Coyote | Acme", "1,234.50", "3/5/2024", "1", "USD" }, lines[header + 1]);
            Assert.Equal(new[] { "Road Runner", "80.00", "4/1/2024", "2", "USD" }, lines[header + 2]);
            Assert.Equal("Peña", lines[header + 3][0]);
            // Only xlsx keeps typed cells, so the checks below read numbers and dates rather than
            // text.
            if (format == "xlsx")
            {
                var sheet = ExportReading.Sheet(stream);
                Assert.Equal("Open matters", sheet.Cell(3, 1).GetString());
                // lines is zero-based and starts at sheet row 1. So list index header is sheet row
                // header + 1, and the first data row is sheet row header + 2.
                Assert.Equal(1234.5, sheet.Cell(header + 2, 2).GetDouble());
                Assert.Equal(new DateTime(2024, 3, 5), sheet.Cell(header + 2, 3).GetDateTime());
            }
        }

        /// <summary>
        /// Each grid should become a sheet named after its GridName, in list order. A search with
        /// no grids should give a single sheet with a placeholder row.
        /// </summary>
        [Fact]
        public void GlobalSearch_WritesOneSheetPerListOrSaysNothingWasFound()
        {
            var contacts = new CBCustomizeListModel { GridName = "Contacts", GridColumns = new[] { new FieldInformation { FieldId = "4:1026", Label = "Name" } } };
            var stream = new MemoryStream();

            // Grids and row arrays are paired by position, so the second array fills the Contacts
            // sheet. The user name goes into the line under the title, and the false flag gives
            // the Global Search wording.
            new ExportHelper(_client).CreateCustomGridTabsExport(ref stream, new List<CBCustomizeListModel> { Matters(), contacts },
                new List<BasicObject[]> { new[] { Matter("Coyote v. Acme", "10", "2024-01-02") }, new[] { new BasicObject { Fields = new List<BasicField> { new BasicField { FieldId = "4:1026", DisplayValue = "Wile E. Coyote" } } } } },
                out string contentType, out string fileExt, "Demo User", false, "Coyote");

            // The whole workbook is opened here because ExportReading.Sheet returns only the first
            // sheet.
            var book = new ClosedXML.Excel.XLWorkbook(new MemoryStream(stream.ToArray()));
            Assert.Equal(new[] { "Matters", "Contacts" }, book.Worksheets.Select(w => w.Name));
            var sheet = book.Worksheet("Contacts");
            Assert.Equal("Contacts from Global Search", sheet.Cell(1, 1).GetString());
            Assert.EndsWith("by Demo User", sheet.Cell(2, 1).GetString());
            // Row finds the header by the text Name in column 1, and the data sits in the row
            // right below it.
            Assert.Equal("Wile E. Coyote", sheet.Row("Name").RowBelow().Cell(1).GetString());

            stream = new MemoryStream();
            // With empty lists and the flag set to true, the expected result is one sheet titled
            // for Conflict Check whose last used row says nothing was found. A null user name is
            // accepted here.
            new ExportHelper(_client).CreateCustomGridTabsExport(ref stream, new List<CBCustomizeListModel>(), new List<BasicObject[]>(), out contentType, out fileExt, null, true);
            sheet = ExportReading.Sheet(stream);
            Assert.Equal("Results from Conflict Check", sheet.Cell(1, 1).GetString());
            Assert.Equal("No results found", sheet.LastRowUsed().Cell(1).GetString());
        }

        [Fact]
        public void ConflictCheck_ShowsTheMatchWithItsHighlight()
        {
            // The highlights text wraps the matched word in HTML span markup.
            var hit = new ConflictCheckSearchResultItem { objectName = "Wile E. Coyote & Sons", objectTypeName = "Contact", fieldName = "Name", highlights = "Wile E. <span class=\"highlight\">Coyote</span> & Sons" };
            var stream = new MemoryStream();

            new ExportHelper(_client).ConflictCheckExport(ref stream, "Conflicts", "Name contains Coyote", new[] { hit }, out string contentType, out string fileExt);

            var sheet = ExportReading.Sheet(stream);
            // No user name is passed to this export, yet the line under the title is still
            // expected to end with Demo User.
            Assert.EndsWith("by Demo User", sheet.Cell(2, 1).GetString());
            var row = sheet.Row("Name").RowBelow();
            // The fourth cell holds the highlight text with the span tags stripped and the
            // ampersand kept.
            Assert.Equal(new[] { "Wile E. Coyote & Sons", "Contact", "Name", "Wile E. Coyote & Sons" }, Enumerable.Range(1, 4).Select(c => row.Cell(c).GetString()));
            // Only the text that was inside the span comes out bold in the rich text.
            Assert.Equal(new[] { "Coyote" }, row.Cell(4).GetRichText().Where(r => r.Bold).Select(r => r.Text));
        }

        [Fact]
        public void UsersImportTemplate_ListsTheServersChoices()
        {
            // These choices go into the shared store and stay there for later tests in this class.
            _fixture.Server.Store.DropDownValues["1:1438"] = new List<string> { "TK01", "TK02" };
            _fixture.Server.Store.DropDownValues["1:1012"] = new List<string> { "Paralegal", "Partner" };
            _fixture.Server.Store.BillingGroups = new List<string> { "Associates", "Paralegals" };
            var stream = new MemoryStream();

            new ExportHelper(_client, true).CreateGeneratedUsersTemplateExport(ref stream, out string contentType, out string fileExt);

            var lines = ExportReading.Rows(stream, fileExt);
            Assert.Equal("csv", fileExt);
            Assert.Equal(new[] { "FirstName", "MiddleName", "LastName", "UserName" }, lines[0].Take(4));
            // The line after the headers is a sample user row.
            Assert.Equal("JaneDoe", lines[1][3]);
            // Instruction lines are matched by their first cell wherever they sit. Each one lists
            // the store's choices joined with a comma and a space.
            var instructions = lines.Select(l => l[0]).ToList();
            Assert.Contains("Valid LEDESClassificationCode: TK01, TK02.", instructions);
            Assert.Contains("Valid ReportingCategory: Paralegal, Partner.", instructions);
            Assert.Contains("Valid RateGroup: Associates, Paralegals.", instructions);
        }

        [Fact]
        public void MatterMetricsReport_HeadsEachPeriodAndTotalsTheNumberColumns()
        {
            // Four text columns, then two N columns and two C2 columns, one Actual/Budget pair per
            // metric.
            var columns = new[] { "", "", "", "", "N", "N", "C2", "C2" }.Select(f => new MatterMetricReportColumn { Format = f }).ToArray();
            var data = new MatterMetricReportResponse();
            foreach (var (matter, hours, fees) in new[] { ("Coyote v. Acme", 12.5m, 2000m), ("Runner v. Acme", 7.5m, 1000m) })
            {
                var row = new MatterMetricReportRow();
                // Each cell gets the same value as text and as a number. The last four are hours
                // actual, hours budget 10, fees actual and fees budget 1500.
                foreach (var (text, value) in new[] { (matter, 0m), ("Acme", 0m), ("Ann", 0m), ("Litigation", 0m), (hours.ToString(), hours), ("10", 10m), (fees.ToString(), fees), ("1500", 1500m) })
                {
                    row.Data.Add(new MatterMetricReportCell { DisplayValue = text, DataValue = value });
                }
                data.Rows.Add(row);
            }
            var periods = new List<MatterMetricPeriod> { new MatterMetricPeriod { PeriodName = "Jan 2024", Year = 2024, Value = 1 } };
            // This label becomes the third header in place of a fixed name.
            var settings = new MatterMetricSettings { MatterUserLookupLabel = "Responsible Attorney" };
            var stream = new MemoryStream();

            new ExportHelper(_client).CreateMatterMetricReportExport(ref stream, data, columns, periods, new List<string> { "Hours", "Fees" }, false,
                (int)MatterMetricObjectType.Matter, settings, 3, 2024, out string contentType, out string fileExt);

            var sheet = ExportReading.Sheet(stream);
            var top = sheet.Row("Matter").RowNumber();
            Assert.Equal(new[] { "Matter", "Client", "Responsible Attorney", "Practice Area", "Jan 2024" }, Enumerable.Range(1, 5).Select(c => sheet.Cell(top, c).GetString()));
            // Each metric name sits over the first of its two columns, which leaves column 6
            // empty.
            Assert.Equal(new[] { "Hours", "", "Fees" }, Enumerable.Range(5, 3).Select(c => sheet.Cell(top + 1, c).GetString()));
            Assert.Equal(new[] { "Actual", "Budget", "Actual", "Budget" }, Enumerable.Range(5, 4).Select(c => sheet.Cell(top + 2, c).GetString()));
            // Data cells keep the text they were given, so 12.5 is not padded to two decimals.
            Assert.Equal("12.5", sheet.Row("Coyote v. Acme").Cell(5).GetString());
            var totals = sheet.Row("Totals");
            // Totals add up each number column and show it in that column's format. Hours 12.5 +
            // 7.5 = 20 and budget 10 + 10 = 20 use N. Fees 2000 + 1000 and budget 1500 + 1500 =
            // 3000 use C2.
            Assert.Equal(new[] { "20.00", "20.00", "$3,000.00", "$3,000.00" }, Enumerable.Range(5, 4).Select(c => totals.Cell(c).GetString()));
        }

        [Fact]
        public void MatterMetrics_ComparesEachPeriodWithItsBudget()
        {
            MatterMetricDetail Detail(MatterMetricDetailType type, decimal actual, decimal budget) =>
                new MatterMetricDetail { DetailType = type, SeparatorType = MatterMetricSeparatorType.Total, ActualValue = actual, BudgetValue = budget };
            var report = new MatterMetricsModel();
            // DateRangeValue 1 of 2024 under the Quarterly range is expected to show as the row
            // label Q1-2024.
            report.Metrics.Add(new MatterMetric { Year = 2024, DateRangeValue = 1, Details = { Detail(MatterMetricDetailType.BillableHours, 10, 8), Detail(MatterMetricDetailType.Fees, 2500, 2000) } });
            report.Metrics.Add(new MatterMetric { Year = 2024, DateRangeValue = 2, Details = { Detail(MatterMetricDetailType.BillableHours, 8, 8), Detail(MatterMetricDetailType.Fees, 2000, 2000) } });
            // The totals row has its own details rather than a sum of the metrics; here the two
            // happen to match.
            report.DetailTotals.AddRange(new[] { Detail(MatterMetricDetailType.BillableHours, 18, 16), Detail(MatterMetricDetailType.Fees, 4500, 4000) });
            var stream = new MemoryStream();

            new ExportHelper(_client).CreateMatterMetricExport(ref stream, report, "Quarterly", out string contentType, out string fileExt);

            var sheet = ExportReading.Sheet(stream);
            var header = sheet.Row("Period", 2);
            // Each metric takes four columns, starting at 5 and at 9, and its title sits in the
            // second of those.
            Assert.Equal(new[] { "Total Hours", "Total Fees" }, new[] { 6, 10 }.Select(c => header.Cell(c).GetString()));
            var q1 = sheet.Row("Q1-2024");
            // Per metric the row holds actual, budget, their difference and actual divided by
            // budget; for hours that is 10 - 8 = 2 and 10 / 8 = 1.25.
            Assert.Equal(new[] { 10, 8, 2, 1.25, 2500, 2000, 500, 1.25 }, Enumerable.Range(5, 8).Select(c => q1.Number(c)));
            var totals = sheet.Row("Totals");
            // The totals follow the same rule: 18 / 16 = 1.125 and 4500 / 4000 = 1.125.
            Assert.Equal(new[] { 18, 16, 2, 1.125, 4500, 4000, 500, 1.125 }, Enumerable.Range(5, 8).Select(c => totals.Number(c)));
        }
    }
}
