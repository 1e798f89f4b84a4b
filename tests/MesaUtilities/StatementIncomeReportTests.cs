/*
 * Tests how StatementIncomeReport sorts account lines into sections and derives its totals.
 * Account builds a line whose YTD amount is twice its amount, so year-to-date totals can be
 * checked by doubling. Accounts given a subtype id and an account type get a section of their own.
 */
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using Xunit;

namespace Tests.MesaUtilities
{
    public class StatementIncomeReportTests
    {
        private static AccountReportWithSubAccountsLineItem Account(bool income, decimal amount, decimal comparison, int subtypeId = 0, string subtypeName = null, int accountType = 0)
        {
            return new AccountReportWithSubAccountsLineItem
            {
                IsIncome = income,
                Amount = amount,
                ComparisonAmount = comparison,
                YTDAmount = amount * 2,
                AccountSubtypeId = subtypeId,
                AccountSubtypeName = subtypeName,
                AccountTypeID = accountType
            };
        }

        [Fact]
        public void Sections_TotalIncomeAndExpensesWithSubAccounts()
        {
            var fees = Account(true, 1000m, 800m);
            // The child line counts into the parent's section, so income is 1000 + 250 = 1250.
            fees.ChildLines.Add(Account(true, 250m, 200m));
            var report = new StatementIncomeReport(new List<AccountReportWithSubAccountsLineItem> { fees, Account(false, 400m, 300m) });

            Assert.Equal(new[] { "Revenue", "Expenses" }, report.Sections.Select(s => s.SectionsNameStruct.Name));
            Assert.Equal(1250m, report.TotalIncome);
            Assert.Equal(400m, report.TotalExpenses);
            // Net income is 1250 − 400 = 850, and the comparison is (800 + 200) − 300 = 700. Year
            // to date doubles every amount: 2500 − 800 = 1700.
            Assert.Equal(850m, report.NetIncome);
            Assert.Equal(700m, report.NetComparisonIncome);
            Assert.Equal(1700m, report.NetIncomeYTD);
        }

        [Fact]
        public void SubtypeAccounts_GetSectionsOfTheirOwn()
        {
            var models = new List<AccountReportWithSubAccountsLineItem>
            {
                Account(true, 1000m, 0m),
                Account(false, 300m, 0m),
                Account(false, 200m, 0m, (int)StatementIncomeSectionNames.COGS, "Cost of Goods Sold", (int)AccountTypes.Expense),
                Account(true, 50m, 0m, (int)StatementIncomeSectionNames.OtherRevenue, "Other Revenue", (int)AccountTypes.Income)
            };

            var report = new StatementIncomeReport(models);

            // The two subtype accounts add sections beside the plain income and expense sections,
            // and all four come out in ascending Order.
            Assert.Equal(new[] { 1, 3, 6, 8 }, report.Sections.Select(s => s.Order));
            Assert.Equal(200m, report.TotalCOGS);
            Assert.Equal(50m, report.TotalOtherIncome);
            // Gross profit is 1000 − 200 = 800, net operating income takes off the 300 expense to
            // give 500, and other revenue of 50 brings net income to 550.
            Assert.Equal(800m, report.GrossProfit);
            Assert.Equal(500m, report.NetOperatingIncome);
            Assert.Equal(550m, report.NetIncome);
        }
    }
}
