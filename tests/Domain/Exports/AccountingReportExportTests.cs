/*
 * Each test builds a report model in memory and passes it with an empty MemoryStream to one of
 * ExportHelper's Create…Export methods. It then reads the workbook back with ExportReading.Sheet
 * and checks titles, headers and numbers, finding rows by the text they contain. One ServerFixture
 * is shared by the class, and each test instance builds its own ExportHelper from a client made
 * from that fixture. The Account and Section helpers keep the report set-up short. Expected values
 * are traced by hand from the inputs, so the sums below show where each asserted number comes
 * from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain.GalreTec;
using MesaUtilities;
using Xunit;

namespace Tests.Domain.Exports
{
    public class AccountingReportExportTests : IClassFixture<ServerFixture>
    {
        private readonly ExportHelper _export;

        public AccountingReportExportTests(ServerFixture fixture)
        {
            _export = new ExportHelper(ExportReading.Client(fixture));
        }

        /// <summary>
        /// Comparison, year-to-date and comparison year-to-date amounts default to 0, so
        /// Account("Fees", 1250, 1000) sets only the current and comparison amounts.
        /// </summary>
        private static AccountReportWithSubAccountsLineItem Account(string name, decimal amount, decimal comparison = 0, decimal ytd = 0, decimal comparisonYtd = 0) =>
            new AccountReportWithSubAccountsLineItem { AccountName = name, Amount = amount, ComparisonAmount = comparison, YTDAmount = ytd, ComparisonYTDAmount = comparisonYtd };

        /// <summary>
        /// Order is set per section. The profit-and-loss test passes orders out of list sequence
        /// (1, 6, 3, 8) to show that placement follows the section data.
        /// </summary>
        private static ProfitLossSection Section(string name, int order, params AccountReportWithSubAccountsLineItem[] lines) =>
            new ProfitLossSection { Name = name, Order = order, LineItems = new List<AccountReportWithSubAccountsLineItem>(lines) };

        [Fact]
        public void TrialBalance_ListsTheAccountsAndTotalsDebitsAndCredits()
        {
            var report = new TrialBalanceReport();
            report.LineItems.Add(new TrialBalanceReportLines { TorlaroAccountNumber = "1000", AccountName = "Operating", Category = "Bank", DebitBalance = 1500.25m });
            report.LineItems.Add(new TrialBalanceReportLines { TorlaroAccountNumber = "4000", AccountName = "Fees", Category = "Income", CreditBalance = 1200m });
            // The Trust line carries both a debit and a credit, so both total columns add it.
            // Debits are 1500.25 + 99.75 = 1600 and credits are 1200 + 400.25 = 1600.25, which are
            // the values asserted on the Total row.
            report.LineItems.Add(new TrialBalanceReportLines { TorlaroAccountNumber = "2000", AccountName = "Trust", Category = "Liability", DebitBalance = 99.75m, CreditBalance = 400.25m });
            var stream = new MemoryStream();

            _export.CreateTBReportExport(ref stream, report, 5, "12/31/2024", out string contentType, out string fileExt, false);

            var sheet = ExportReading.Sheet(stream);
            Assert.Equal("xlsx", fileExt);
            // The date passed in appears in row 2, column 1 as "As of 12/31/2024".
            Assert.Equal("As of 12/31/2024", sheet.Cell(2, 1).GetString());
            // The row is found by its account number. Column 2 holds the name, column 4 the debit
            // and column 5 the credit.
            var fees = sheet.Row("4000");
            Assert.Equal("Fees", fees.Cell(2).GetString());
            Assert.Equal(1200, fees.Number(5));
            var total = sheet.Row("Total");
            Assert.Equal(1600, total.Number(4));
            Assert.Equal(1600.25, total.Number(5));
            // without the currency symbol the amounts take the "N2" number format
            Assert.Equal("1,600.25", total.Cell(5).GetFormattedString());
        }

        [Fact]
        public void GeneralLedger_RunsTheBalanceFromTheOpeningBalance()
        {
            var report = new GeneralLedgerReport();
            report.AccountOpeningBal.Add(new AccountOpeningBal { AccountId = 1, AccountName = "Operating", Balance = 100 });
            // From the opening balance of 100, the deposit of 50 and the check of -20 give running
            // balances of 150 and then 130 in column 8, with the amounts in column 7. The
            // account's Totals row shows the net change of 30 and the ending balance of 130.
            foreach (var (type, amount) in new[] { ("Deposit", 50m), ("Check", -20m) })
            {
                report.Items.Add(new AccountReportWithSubAccountsLineItem { AccountId = 1, TransactionType = type, TransactionDate = "1/5/2024", Payee = "Acme", Amount = amount });
            }
            var stream = new MemoryStream();

            _export.CreateGLReportExport(ref stream, report, "1/1/2024", "1/31/2024", false, out string contentType, out string fileExt, true);

            var sheet = ExportReading.Sheet(stream);
            Assert.Equal(100, sheet.Row("Beginning Balance").Number(8));
            Assert.Equal(150, sheet.Row("Deposit").Number(8));
            var check = sheet.Row("Check");
            Assert.Equal(-20, check.Number(7));
            Assert.Equal(130, check.Number(8));
            var totals = sheet.Row("Totals");
            Assert.Equal(30, totals.Number(7));
            Assert.Equal(130, totals.Number(8));
            Assert.Equal(30, sheet.Row("Grand Total").Number(7));
        }

        [Fact]
        public void GeneralLedger_PutsASubAccountsLinesUnderTheSameHeadings()
        {
            var report = new GeneralLedgerReport();
            report.AccountOpeningBal.Add(new AccountOpeningBal { AccountId = 1, AccountName = "Operating", Balance = 100 });
            // Petty Cash is a sub-account of Operating through ParentAccountId = 1, and it has its
            // own opening balance of 10.
            report.AccountOpeningBal.Add(new AccountOpeningBal { AccountId = 2, AccountName = "Petty Cash", ParentAccountId = 1, Balance = 10 });
            var deposit = new AccountReportWithSubAccountsLineItem { AccountId = 1, TransactionType = "Deposit", TransactionDate = "1/5/2024", Amount = 50 };
            // The transfer is nested as a child line of the deposit but is booked to account 2.
            // Its running balance therefore starts from Petty Cash's 10 rather than from
            // Operating's balance: 10 + 5 = 15.
            deposit.ChildLines.Add(new AccountReportWithSubAccountsLineItem { AccountId = 2, TransactionType = "Transfer", TransactionDate = "1/6/2024", RefNumber = "T-7", Amount = 5 });
            report.Items.Add(deposit);
            var stream = new MemoryStream();

            _export.CreateGLReportExport(ref stream, report, "1/1/2024", "1/31/2024", false, out string contentType, out string fileExt, true);

            var sheet = ExportReading.Sheet(stream);
            // The search starts from the Petty Cash heading's row, so the Beginning Balance found
            // belongs to the sub-account and not to Operating's earlier one.
            Assert.Equal(10, sheet.Row("Beginning Balance", from: sheet.Row("Petty Cash").RowNumber()).Number(8));
            var transfer = sheet.Row("Transfer");
            Assert.Equal("T-7", transfer.Cell(4).GetString());
            Assert.Equal(new double[] { 5, 15 }, new[] { transfer.Number(7), transfer.Number(8) });
            var totals = sheet.Row("Total Petty Cash");
            Assert.Equal(new double[] { 5, 15 }, new[] { totals.Number(7), totals.Number(8) });
        }

        [Fact]
        public void BalanceSheet_TotalsEachSectionAndBothSides()
        {
            var receivable = Account("Accounts Receivable", 2000);
            // The child amount is added to its parent: 2000 + 500 gives the Total: Accounts
            // Receivable of 2500. The Bank total is then 5000 + 2500 = 7500.
            receivable.ChildLines.Add(Account("AR - Clients", 500));
            var report = new BalanceSheetReport();
            report.Assets.Add(new BalanceSheetSection { TypeName = "Bank", Items = { Account("Operating", 5000), receivable } });
            // Because of the trust subtype, the section's total row is named from SubtypeName
            // ("Total: Trust") rather than from TypeName.
            report.Liabilities.Add(new BalanceSheetSection { TypeName = "Current Liability", SubtypeName = "Trust", IsTrustSubtype = true, Items = { Account("Client Trust", 1000) } });
            report.Equities.Add(new BalanceSheetSection { TypeName = "Capital", Items = { Account("Owner's Equity", 4000) } });
            // Equity is 4000 capital plus 2500 net income, which is 6500. Adding the 1000 trust
            // liability gives 7500, so both sides of the sheet balance at 7500.
            report.ProfitAndLoss.Add(new BalanceSheetSection { TypeName = "Net Income", Items = { Account("Net Income", 2500) } });
            var stream = new MemoryStream();

            _export.CreateBalanceSheetExport(ref stream, report, "12/31/2024", out string contentType, out string fileExt, true);

            var sheet = ExportReading.Sheet(stream);
            Assert.Equal(500, sheet.Row("AR - Clients", 3).Number(5));
            Assert.Equal(2500, sheet.Row("Total: Accounts Receivable", 3).Number(5));
            Assert.Equal(7500, sheet.Row("Total: Bank").Number(5));
            Assert.Equal(1000, sheet.Row("Total: Trust").Number(5));
            Assert.Equal(4000, sheet.Row("Total: Capital").Number(5));
            Assert.Equal(6500, sheet.Row("Total: Equity").Number(5));
            Assert.Equal(7500, sheet.Row("Grand Total: Assets").Number(5));
            Assert.Equal(7500, sheet.Row("Grand Total: Liabilities & Equity").Number(5));
        }

        [Fact]
        public void ProfitAndLoss_PutsEachGrandTotalAfterItsSection()
        {
            // The stored totals match the sections: 10000 fees − 1000 filing costs = 9000 gross
            // profit, less 3000 rent = 6000, plus 100 interest = 6100.
            var report = new ProfitLossReport { GrossProfit = 9000, NetOperatingIncome = 6000, NetIncome = 6100 };
            report.Sections.Add(Section("Income", 1, Account("Fees", 10000)));
            report.Sections.Add(Section("Cost of Goods Sold", 6, Account("Filing costs", 1000)));
            report.Sections.Add(Section("Expenses", 3, Account("Rent", 3000)));
            report.Sections.Add(Section("Other Income", 8, Account("Interest", 100)));
            var stream = new MemoryStream();

            _export.CreatePLReportExport(ref stream, report, "1/1/2024", "12/31/2024", out string contentType, out string fileExt, true);

            var sheet = ExportReading.Sheet(stream);
            Assert.Equal(10000, sheet.Row("Fees", 2).Number(4));
            Assert.Equal(10000, sheet.Row("Total: Income").Number(4));
            var grossProfit = sheet.Row("Grand Total: Gross Profit");
            Assert.Equal(9000, grossProfit.Number(4));
            // Gross profit must follow the Cost of Goods Sold total even though that section sorts
            // at order 6.
            Assert.True(grossProfit.RowNumber() > sheet.Row("Total: Cost of Goods Sold").RowNumber());
            Assert.Equal(6000, sheet.Row("Grand Total: Net Operating Income").Number(4));
            Assert.Equal(6100, sheet.Row("Grand Total: Net Income").Number(4));
        }

        [Fact]
        public void ProfitAndLossComparison_ShowsTheChangeInAmountAndPercent()
        {
            // The difference is 1250 − 1000 = 250, and 250 / 1000 gives the percent column's 0.25,
            // stored as a fraction. The report's 2023 start and end dates label the comparison
            // column, and the "(PY)" suffix is added for PreviousYear.
            var report = new ProfitLossReport { NetIncome = 1250, NetComparisonIncome = 1000, NetIncomeDiff = 250, StartDate = new DateTime(2023, 1, 1), EndDate = new DateTime(2023, 12, 31) };
            report.Sections.Add(Section("Income", 1, Account("Fees", 1250, 1000)));
            var stream = new MemoryStream();

            _export.CreatePLComparisonReportExport(ref stream, report, "1/1/2024", "12/31/2024", PLComparePeriods.PreviousYear, 3, out string contentType, out string fileExt, false);

            var sheet = ExportReading.Sheet(stream);
            var header = sheet.Row("Section");
            // The period strings passed to the export form the current column's header, "1/1/2024
            // - 12/31/2024", in column 4.
            Assert.Equal("1/1/2024 - 12/31/2024", header.Cell(4).GetString());
            Assert.Equal("1/1/2023 - 12/31/2023(PY)", header.Cell(5).GetString());
            var fees = sheet.Row("Fees", 2);
            Assert.Equal(new[] { 1250, 1000, 250, 0.25 }, new[] { fees.Number(4), fees.Number(5), fees.Number(6), fees.Number(7) });
            var netIncome = sheet.Row("Grand Total: Net Income");
            Assert.Equal(new[] { 1250, 1000, 250, 0.25 }, new[] { netIncome.Number(4), netIncome.Number(5), netIncome.Number(6), netIncome.Number(7) });
        }

        [Fact]
        public void ProfitAndLossByAccountSegment_SplitsAmountsIntoSegmentColumns()
        {
            var fees = Account("Fees", 1000);
            // The two segment amounts and AllOthersAmount split the account total: 600 + 300 + 100
            // = 1000, which shows in the Firm column.
            fees.SegmentTotalPerAccount = new List<AccountSegmentTotalPerAccount> { new AccountSegmentTotalPerAccount { AccountSegmentAmount = 600 }, new AccountSegmentTotalPerAccount { AccountSegmentAmount = 300 } };
            fees.AllOthersAmount = 100;
            var income = Section("Income", 1, fees);
            income.AccountSegmentTotals.Add(new AccountReportAcctSegmentTotals { SegmentValueId = 1, SegmentTotal = 600 });
            income.AccountSegmentTotals.Add(new AccountReportAcctSegmentTotals { SegmentValueId = 2, SegmentTotal = 300 });
            // SegmentValueId 0 stands for the "All others" column, which is labelled by the
            // matching entry in AccountSegmentInfo.
            income.AccountSegmentTotals.Add(new AccountReportAcctSegmentTotals { SegmentValueId = 0, SegmentTotal = 100 });
            var report = new ProfitLossReport { GrossProfit = 1000, NetIncome = 1000, Sections = { income } };
            report.AccountSegmentInfo.Add(new StatementIncomeAccountSegments { SegmentValueId = 1, Label = "Dallas", GrossProfit = 600, NetIncome = 600 });
            report.AccountSegmentInfo.Add(new StatementIncomeAccountSegments { SegmentValueId = 2, Label = "Austin", GrossProfit = 300, NetIncome = 300 });
            report.AccountSegmentInfo.Add(new StatementIncomeAccountSegments { SegmentValueId = 0, Label = "All others", NetIncome = 100 });
            var stream = new MemoryStream();

            _export.CreatePLAccountSegmentReportExport(ref stream, report, "1/1/2024", "12/31/2024", 1, out string contentType, out string fileExt, true, false);

            var sheet = ExportReading.Sheet(stream);
            var header = sheet.Row("Account");
            // The segment columns follow the order of AccountSegmentInfo, and a "Firm" column for
            // the whole amount follows them.
            Assert.Equal(new[] { "Dallas", "Austin", "All others", "Firm" }, new[] { 2, 3, 4, 5 }.Select(c => header.Cell(c).GetString()));
            // In this report the section total is labelled "Total:Income" with no space after the
            // colon. The same four values must appear on the account row, the section total and
            // the net income row.
            foreach (var row in new[] { sheet.Row("Fees"), sheet.Row("Total:Income"), sheet.Row("Grand Total: Net Income") })
            {
                Assert.Equal(new double[] { 600, 300, 100, 1000 }, new[] { 2, 3, 4, 5 }.Select(c => row.Number(c)));
            }
            // a segment without gross profit shows a dash
            Assert.Equal("-", sheet.Row("Grand Total: Gross Profit").Cell(4).GetString());
        }

        [Fact]
        public void StatementOfIncome_ComparesThePeriodAndTheYearToDate()
        {
            var report = new StatementIncomeReport
            {
                Sections = new List<StatementIncomeSection>
                {
                    new StatementIncomeSection(StatementIncomeSectionNames.Revenue, new List<AccountReportWithSubAccountsLineItem> { Account("Fees", 2000, 1600, 5000, 4000) }),
                    new StatementIncomeSection(StatementIncomeSectionNames.Expenses, new List<AccountReportWithSubAccountsLineItem> { Account("Rent", 500, 400, 1500, 1200) }),
                    new StatementIncomeSection(StatementIncomeSectionNames.OtherRevenue, new List<AccountReportWithSubAccountsLineItem> { Account("Interest", 0, 0, 300, 200) }),
                }
            };
            var stream = new MemoryStream();

            _export.CreateStatementOfIncomeReportExport(ref stream, report, "1/1/2024", "3/31/2024", 3, out string contentType, out string fileExt, true);

            var sheet = ExportReading.Sheet(stream);
            var revenue = sheet.Row("Total:Revenue");
            // Columns 4–7 hold the period's amount, comparison, difference and percent: 2000,
            // 1600, 400 and 400/1600 = 0.25. Columns 8–11 repeat this for the year to date: 5000,
            // 4000, 1000 and 1000/4000 = 0.25.
            Assert.Equal(new[] { 2000, 1600, 400, 0.25, 5000, 4000, 1000, 0.25 }, Enumerable.Range(4, 8).Select(c => revenue.Number(c)));
            var netOperatingIncome = sheet.Row("Grand Total: Net Operating Income");
            // Net operating income is revenue minus expenses: 2000 − 500 = 1500, 1600 − 400 =
            // 1200, 5000 − 1500 = 3500 and 4000 − 1200 = 2800. The percent columns 7 and 11 are
            // not checked.
            Assert.Equal(new double[] { 1500, 1200, 300, 3500, 2800, 700 }, new[] { 4, 5, 6, 8, 9, 10 }.Select(c => netOperatingIncome.Number(c)));
            var netIncome = sheet.Row("Grand Total: Net Income");
            // Other revenue is added next. It is 0 for the period, so those columns are unchanged,
            // while the year-to-date figures rise by 300 and 200 to 3800 and 3000.
            Assert.Equal(new double[] { 1500, 1200, 300, 3800, 3000, 800 }, new[] { 4, 5, 6, 8, 9, 10 }.Select(c => netIncome.Number(c)));
        }

        [Fact]
        public void BudgetAgainstActual_ListsEachPeriodAndTheTotals()
        {
            var fees = new BudgetWithSubAccountsLineItem { AccountName = "Fees", IsIncome = true };
            // The values are strings. Each period fills four columns: actual, budget, over budget
            // and percent. The percent "120" is read back as 1.2, so the sheet stores it as a
            // fraction.
            fees.GLActualVsBudgetValues.Add(new GLActualVsBudgetValues { MonthlyActual = "1200", MonthlyBudget = "1000", MonthlyOverBudget = "200", MonthlyPercentOfBudget = "120" });
            fees.GLActualVsBudgetValues.Add(new GLActualVsBudgetValues { MonthlyActual = "900", MonthlyBudget = "1000", MonthlyOverBudget = "-100", MonthlyPercentOfBudget = "90" });
            // This line has no account name and carries only the totals. Its values appear on the
            // row found as "Total Income".
            var total = new BudgetWithSubAccountsLineItem { IsIncome = true, GLActualVsBudgetTotals = new List<GLActualVsBudgetTotals> { new GLActualVsBudgetTotals { MonthlyActualTotal = "2100", MonthlyBudgetTotal = "2000", MonthlyOverBudTotal = "100", MonthlyPerOfBudTotal = "105" } } };
            var report = new GLBudget();
            report.GLActualVsBudgetHeaders.Add(new GLActualVsBudgetHeader { ColumnHeader = "Jan-2024" });
            report.GLActualVsBudgetHeaders.Add(new GLActualVsBudgetHeader { ColumnHeader = "Feb-2024" });
            report.GLBudgetSections.Add(new GLBudgetSection { AccountName = "Income", LineItems = { fees, total } });
            var stream = new MemoryStream();

            _export.CreateGLBudgetVsActualExport(ref stream, report, "1/1/2024", "2/29/2024", Interval.Monthly, "2024", out string contentType, out string fileExt);

            var sheet = ExportReading.Sheet(stream);
            Assert.Equal("Budget Vs Actuals-2024-P&L", sheet.Name);
            // The period headers sit one row above the ACTUAL row. Feb-2024 is read from column 7,
            // inside the second four-column block (columns 6–9).
            Assert.Equal("Feb-2024", sheet.Row("ACTUAL", 2).RowBelow(-1).Cell(7).GetString());
            var row = sheet.Row("Fees");
            Assert.Equal(new[] { 1200, 1000, 200, 1.2, 900, 1000, -100, 0.9 }, Enumerable.Range(2, 8).Select(c => row.Number(c)));
            var totals = sheet.Row("Total Income");
            Assert.Equal(new[] { 2100, 2000, 100, 1.05 }, Enumerable.Range(2, 4).Select(c => totals.Number(c)));

            // a sheet name leaves out what Excel does not allow in one; the title keeps the budget's whole name
            stream = new MemoryStream();
            _export.CreateGLBudgetVsActualExport(ref stream, report, "1/1/2024", "2/29/2024", Interval.Monthly, "2024: Firm plan", out contentType, out fileExt);
            sheet = ExportReading.Sheet(stream);
            // The colon is dropped and the name is cut to Excel's 31-character sheet-name limit,
            // which turns "…2024 Firm plan" into "…2024 Firm pla".
            Assert.Equal("Budget Vs Actuals-2024 Firm pla", sheet.Name);
            Assert.Equal("Budget Vs Actuals-2024: Firm plan-P&L", sheet.Cell(1, 1).GetString());
        }

        [Fact]
        public void BudgetAgainstActualByAccountSegment_ListsActualBudgetAndVarianceBySegment()
        {
            var fees = new BudgetWithSubAccountsLineItem { AccountName = "Fees", IsIncome = true };
            // The four value sets fill the Dallas, Austin, All others and Firm columns in that
            // order. The empty strings in the third set print as "-".
            foreach (var (actual, budget, variance) in new[] { ("600", "500", "100"), ("300", "400", "-100"), ("", "", ""), ("900", "900", "0") })
            {
                fees.GLActualVsBudgetValues.Add(new GLActualVsBudgetValues { YearlyActual = actual, YearlyBudget = budget, YearlyOverbud = variance });
            }
            var report = new GLBudget();
            report.GLActualVsBudgetHeaders.Add(new GLActualVsBudgetHeader { Label = "Dallas" });
            report.GLActualVsBudgetHeaders.Add(new GLActualVsBudgetHeader { Label = "Austin" });
            report.GLBudgetSections.Add(new GLBudgetSection { AccountName = "Income", LineItems = { fees } });
            var stream = new MemoryStream();

            _export.CreateGLAccountSegBudgetVsActualExport(ref stream, report, "1/1/2024", "12/31/2024", Interval.Yearly, "2024", 1, out string contentType, out string fileExt);

            var sheet = ExportReading.Sheet(stream);
            var header = sheet.Row("Dallas", 2);
            // The actual, budget and variance blocks each take four segment columns, with a blank
            // column between blocks. That is why Dallas appears again at column 7.
            Assert.Equal(new[] { "Dallas", "Austin", "All others", "Firm", "", "Dallas" }, Enumerable.Range(2, 6).Select(c => header.Cell(c).GetString()));
            var row = sheet.Row("Fees");
            // The cells use a currency format with two decimals, and a negative variance shows as
            // "-$100.00".
            Assert.Equal(new[] { "$600.00", "$300.00", "-", "$900.00", "", "$500.00", "$400.00", "-", "$900.00", "", "$100.00", "-$100.00" },
                Enumerable.Range(2, 12).Select(c => row.Cell(c).GetFormattedString()));
        }

        [Fact]
        public void AccountsPayableDetail_TotalsEachAgeAndTheReport()
        {
            var current = new APReportSection { SectionName = "Current", LineItems = new List<APReportLineItem> { new APReportLineItem { TransactionDate = "1/15/2024", TransactionType = "Bill", TransactionName = "B-1", VendorName = "Acme", DueDate = "2/14/2024", Amount = 500, Total = 500 } } };
            current.SectionTotal = new APReportLineItem { Amount = 500, Total = 500 };
            // This bill is 12 days past due. Its Amount of 200 and Total of 150 go to separate
            // columns, 7 and 8.
            var late = new APReportSection { SectionName = "1 - 30", LineItems = new List<APReportLineItem> { new APReportLineItem { TransactionDate = "12/1/2023", TransactionType = "Bill", TransactionName = "B-0", VendorName = "Ajax", DueDate = "12/31/2023", PastDue = 12, Amount = 200, Total = 150 } } };
            late.SectionTotal = new APReportLineItem { Amount = 200, Total = 150 };
            var stream = new MemoryStream();

            _export.CreateAPReportDetailExport(ref stream, new APReportDetail(new List<APReportSection> { current, late }), "1/12/2024", out string contentType, out string fileExt, true);

            var sheet = ExportReading.Sheet(stream);
            var bill = sheet.Row("12/1/2023");
            Assert.Equal(new[] { "Bill", "B-0", "Ajax", "12/31/2023", "12" }, Enumerable.Range(2, 5).Select(c => bill.Cell(c).GetString()));
            Assert.Equal(new double[] { 200, 150 }, new[] { bill.Number(7), bill.Number(8) });
            Assert.Equal(500, sheet.Row("Total Current").Number(7));
            var total = sheet.Row("Total");
            // The report total adds the section totals column by column: 500 + 200 = 700 and 500 +
            // 150 = 650.
            Assert.Equal(new double[] { 700, 650 }, new[] { total.Number(7), total.Number(8) });
        }
    }
}
