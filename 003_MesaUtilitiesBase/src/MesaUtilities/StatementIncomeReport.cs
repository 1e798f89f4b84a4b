/*
 * Builds a comparative income statement from account line items and works out its totals on
 * demand. The line-item constructor splits the items into a Revenue section, an Expenses section
 * and one section per positive account subtype. When segment totals are given, it attaches the
 * matching ones to each section, then sorts the sections by Order. No totals are cached: each read
 * re-filters Sections and sums section figures for the current period, the comparison period and
 * their year-to-date forms. The Diff properties compare a current figure with its comparison
 * figure through one shared sign rule, and the net figures are built on top of the section and
 * gross-profit totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// Every computed member reads Sections, so it must not be null. Both constructors assign it,
    /// but the public setter lets a caller replace it.
    /// </summary>
    public class StatementIncomeReport
    {
        /// <summary>
        /// Holds every section of the statement. After the line-item constructor it is sorted by
        /// each section's Order, and the ByName lookups below return the first match in that order.
        /// </summary>
        public List<StatementIncomeSection> Sections { get; set; }

        /// <summary>
        /// Like StartDate and EndDate below, this is set by neither constructor and is read by no
        /// total in this class. It stays null until a caller assigns it.
        /// </summary>
        public List<StatementIncomeAccountSegments> AccountSegmentInfo { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Builds a new list on each read by filtering Sections on IncomeOrExpense. Adding to the
        /// returned list does not change Sections, and every total that uses it repeats the scan.
        /// </summary>
        public List<StatementIncomeSection> IncomeSections { get { return Sections.Where(x => x.IncomeOrExpense == IncomeOrExpense.Income).ToList(); } }

        /// <summary>
        /// Expense counterpart of IncomeSections, with the same per-read filtering into a fresh
        /// list.
        /// </summary>
        public List<StatementIncomeSection> ExpenseSections { get { return Sections.Where(x => x.IncomeOrExpense == IncomeOrExpense.Expense).ToList(); } }

        /// <summary>
        /// Sums SectionTotal over the income sections, giving 0 when there are none.
        /// </summary>
        public decimal TotalIncome
        {
            get
            {
                return IncomeSections.Any() ? IncomeSections.Select(x => x.SectionTotal).Sum() : 0;
            }
        }

        /// <summary>
        /// Same sum as TotalIncome, but over each income section's comparison-period figure.
        /// </summary>
        public decimal TotalComparisonIncome
        {
            get
            {
                return IncomeSections.Any() ? IncomeSections.Select(x => x.ComparisonAmountSectionTotal).Sum() : 0;
            }
        }

        /// <summary>
        /// When both values are zero or positive, the result is current minus comparison: 120 and
        /// 100 give 20. When both are negative, it is the distance between them and never negative:
        /// -10 and -4 give 6, as do -4 and -10. When exactly one is negative, the two are added:
        /// 100 and -30 give 70, and -100 and 30 give -70. The other Diff properties apply these
        /// three cases to their own pair of figures.
        /// </summary>
        public decimal TotalIncomeDiff
        {
            get
            {
                if (TotalIncome >= 0 && TotalComparisonIncome >= 0)
                {
                    return TotalIncome - TotalComparisonIncome;
                }
                // Each test re-reads both properties, so every comparison here rescans Sections.
                if (TotalIncome < 0 && TotalComparisonIncome < 0)
                {
                    return TotalIncome <= TotalComparisonIncome ? TotalComparisonIncome - TotalIncome : TotalIncome - TotalComparisonIncome;
                }
                if (TotalIncome < 0 || TotalComparisonIncome < 0)
                {
                    return TotalIncome + TotalComparisonIncome;
                }
                else
                {
                    return TotalIncome - TotalComparisonIncome;
                }
            }
        }

        /// <summary>
        /// Takes the total of the section named OtherRevenue, or 0 if there is no such section.
        /// NetIncome adds it next to TotalIncome.
        /// </summary>
        public decimal TotalOtherIncome
        {
            get
            {
                return GetSectionTotalByName(StatementIncomeSectionNames.OtherRevenue);
            }
        }

        /// <summary>
        /// Comparison-period value of the same OtherRevenue lookup.
        /// </summary>
        public decimal TotalComparisonOtherIncome
        {
            get
            {
                return GetComparisonSectionTotalByName(StatementIncomeSectionNames.OtherRevenue);
            }
        }

        /// <summary>
        /// Year-to-date form of TotalIncome, summing SectionYTDTotal. It is 0 with no income
        /// sections.
        /// </summary>
        public decimal TotalIncomeYTD
        {
            get
            {
                return IncomeSections.Any() ? IncomeSections.Select(x => x.SectionYTDTotal).Sum() : 0;
            }
        }

        /// <summary>
        /// Comparison year-to-date income, summed from each income section's
        /// ComparisonAmountSectionYTDTotal.
        /// </summary>
        public decimal TotalComparisonIncomeYTD
        {
            get
            {
                return IncomeSections.Any() ? IncomeSections.Select(x => x.ComparisonAmountSectionYTDTotal).Sum() : 0;
            }
        }

        /// <summary>
        /// Year-to-date income difference under the sign rule of TotalIncomeDiff. For example, a
        /// YTD of 5000 against a comparison of -1000 falls in the mixed case and gives 4000.
        /// </summary>
        public decimal TotalIncomeDiffYTD
        {
            get
            {
                if (TotalIncomeYTD >= 0 && TotalComparisonIncomeYTD >= 0)
                {
                    return TotalIncomeYTD - TotalComparisonIncomeYTD;
                }
                if (TotalIncomeYTD < 0 && TotalComparisonIncomeYTD < 0)
                {
                    return TotalIncomeYTD <= TotalComparisonIncomeYTD ? TotalComparisonIncomeYTD - TotalIncomeYTD : TotalIncomeYTD - TotalComparisonIncomeYTD;
                }
                if (TotalIncomeYTD < 0 || TotalComparisonIncomeYTD < 0)
                {
                    return TotalIncomeYTD + TotalComparisonIncomeYTD;
                }
                else
                {
                    return TotalIncomeYTD - TotalComparisonIncomeYTD;
                }
            }
        }
        /// <summary>
        /// OtherRevenue section's year-to-date total, or 0 if that section is absent.
        /// </summary>
        public decimal TotalOtherIncomeYTD
        {
            get
            {
                return GetSectionTotalByNameYTD(StatementIncomeSectionNames.OtherRevenue);
            }
        }

        public decimal TotalComparisonOtherIncomeYTD
        {
            get
            {
                return GetComparisonSectionTotalByNameYTD(StatementIncomeSectionNames.OtherRevenue);
            }
        }

        /// <summary>
        /// Sums SectionTotal over sections whose IncomeOrExpense is Expense. The Other Expenses and
        /// COGS sections are counted here only if their own flag is Expense.
        /// </summary>
        public decimal TotalExpenses
        {
            get
            {
                return ExpenseSections.Any() ? ExpenseSections.Select(x => x.SectionTotal).Sum() : 0;
            }
        }
        /// <summary>
        /// Comparison-period sum over the same expense sections.
        /// </summary>
        public decimal TotalComparisonExpenses
        {
            get
            {
                return ExpenseSections.Any() ? ExpenseSections.Select(x => x.ComparisonAmountSectionTotal).Sum() : 0;
            }
        }

        /// <summary>
        /// Expense difference under the shared sign rule. With expenses of -200 against -50, both
        /// are negative and the result is their distance, 150.
        /// </summary>
        public decimal TotalExpensesDiff
        {
            get
            {
                if (TotalExpenses >= 0 && TotalComparisonExpenses >= 0)
                {
                    return TotalExpenses - TotalComparisonExpenses;
                }
                if (TotalExpenses < 0 && TotalComparisonExpenses < 0)
                {
                    return TotalExpenses <= TotalComparisonExpenses ? TotalComparisonExpenses - TotalExpenses : TotalExpenses - TotalComparisonExpenses;
                }
                if (TotalExpenses < 0 || TotalComparisonExpenses < 0)
                {
                    return TotalExpenses + TotalComparisonExpenses;
                }
                else
                {
                    return TotalExpenses - TotalComparisonExpenses;
                }
            }
        }
        /// <summary>
        /// Total of the section named OtherExpenses, found by name. NetIncome subtracts it
        /// separately from TotalExpenses.
        /// </summary>
        public decimal TotalOtherExpense
        {
            get
            {
                return GetSectionTotalByName(StatementIncomeSectionNames.OtherExpenses);
            }
        }

        public decimal TotalComparisonOtherExpense
        {
            get
            {
                return GetComparisonSectionTotalByName(StatementIncomeSectionNames.OtherExpenses);
            }
        }

        /// <summary>
        /// Year-to-date expenses, 0 when there are no expense sections.
        /// </summary>
        public decimal TotalExpensesYTD
        {
            get
            {
                return ExpenseSections.Any() ? ExpenseSections.Select(x => x.SectionYTDTotal).Sum() : 0;
            }
        }
        public decimal TotalComparisonExpensesYTD
        {
            get
            {
                return ExpenseSections.Any() ? ExpenseSections.Select(x => x.ComparisonAmountSectionYTDTotal).Sum() : 0;
            }
        }

        /// <summary>
        /// Compares year-to-date expenses with the comparison year-to-date figure by the shared
        /// sign rule.
        /// </summary>
        public decimal TotalExpensesDiffYTD
        {
            get
            {
                if (TotalExpensesYTD >= 0 && TotalComparisonExpensesYTD >= 0)
                {
                    return TotalExpensesYTD - TotalComparisonExpensesYTD;
                }
                if (TotalExpensesYTD < 0 && TotalComparisonExpensesYTD < 0)
                {
                    return TotalExpensesYTD <= TotalComparisonExpensesYTD ? TotalComparisonExpensesYTD - TotalExpensesYTD : TotalExpensesYTD - TotalComparisonExpensesYTD;
                }
                if (TotalExpensesYTD < 0 || TotalComparisonExpensesYTD < 0)
                {
                    return TotalExpensesYTD + TotalComparisonExpensesYTD;
                }
                else
                {
                    return TotalExpensesYTD - TotalComparisonExpensesYTD;
                }
            }
        }
        public decimal TotalOtherExpenseYTD
        {
            get
            {
                return GetSectionTotalByNameYTD(StatementIncomeSectionNames.OtherExpenses);
            }
        }

        public decimal TotalComparisonOtherExpenseYTD
        {
            get
            {
                return GetComparisonSectionTotalByNameYTD(StatementIncomeSectionNames.OtherExpenses);
            }
        }

        /// <summary>
        /// COGS comes from the one section named COGS, not from the IncomeOrExpense split. Its
        /// being non-zero also decides whether GrossProfit is computed at all.
        /// </summary>
        public decimal TotalCOGS
        {
            get
            {
                return GetSectionTotalByName(StatementIncomeSectionNames.COGS);
            }
        }

        public decimal TotalComparisonCOGS
        {
            get
            {
                return GetComparisonSectionTotalByName(StatementIncomeSectionNames.COGS);
            }
        }

        /// <summary>
        /// Current-versus-comparison COGS under the shared sign rule. Two zero figures fall in the
        /// first case and give 0.
        /// </summary>
        public decimal TotalCOGSDiff
        {
            get
            {
                if (TotalCOGS >= 0 && TotalComparisonCOGS >= 0)
                {
                    return TotalCOGS - TotalComparisonCOGS;
                }
                if (TotalCOGS < 0 && TotalComparisonCOGS < 0)
                {
                    return TotalCOGS <= TotalComparisonCOGS ? TotalComparisonCOGS - TotalCOGS : TotalCOGS - TotalComparisonCOGS;
                }
                if (TotalCOGS < 0 || TotalComparisonCOGS < 0)
                {
                    return TotalCOGS + TotalComparisonCOGS;
                }
                else
                {
                    return TotalCOGS - TotalComparisonCOGS;
                }
            }
        }
        /// <summary>
        /// Year-to-date COGS looked up by name. It decides whether GrossProfitYTD is computed.
        /// </summary>
        public decimal TotalCOGSYTD
        {
            get
            {
                return GetSectionTotalByNameYTD(StatementIncomeSectionNames.COGS);
            }
        }

        public decimal TotalComparisonCOGSYTD
        {
            get
            {
                return GetComparisonSectionTotalByNameYTD(StatementIncomeSectionNames.COGS);
            }
        }

        /// <summary>
        /// Year-to-date COGS difference, using the same three sign cases.
        /// </summary>
        public decimal TotalCOGSDiffYTD
        {
            get
            {
                if (TotalCOGSYTD >= 0 && TotalComparisonCOGSYTD >= 0)
                {
                    return TotalCOGSYTD - TotalComparisonCOGSYTD;
                }
                if (TotalCOGSYTD < 0 && TotalComparisonCOGSYTD < 0)
                {
                    return TotalCOGSYTD <= TotalComparisonCOGSYTD ? TotalComparisonCOGSYTD - TotalCOGSYTD : TotalCOGSYTD - TotalComparisonCOGSYTD;
                }
                if (TotalCOGSYTD < 0 || TotalComparisonCOGSYTD < 0)
                {
                    return TotalCOGSYTD + TotalComparisonCOGSYTD;
                }
                else
                {
                    return TotalCOGSYTD - TotalComparisonCOGSYTD;
                }
            }
        }

        /// <summary>
        /// Adds other revenue to income and subtracts expenses, other expenses and COGS. Income
        /// 1000, other revenue 50, expenses 600, other expenses 20 and COGS 200 give 1050 - 820 =
        /// 230. Each term is its own section scan, so one read walks Sections several times.
        /// </summary>
        public decimal NetIncome
        {
            get
            {
                return (TotalIncome + TotalOtherIncome) - (TotalExpenses + TotalOtherExpense + TotalCOGS);
            }
        }

        /// <summary>
        /// Same formula as NetIncome, using the comparison-period value of every term.
        /// </summary>
        public decimal NetComparisonIncome
        {
            get
            {
                return (TotalComparisonIncome + TotalComparisonOtherIncome) - (TotalComparisonExpenses + TotalComparisonOtherExpense + TotalComparisonCOGS);
            }
        }

        /// <summary>
        /// Net income difference. With NetIncome 230 and NetComparisonIncome -70, the mixed-sign
        /// case adds them and gives 160.
        /// </summary>
        public decimal NetIncomeDiff
        {
            get
            {
                if (NetIncome >= 0 && NetComparisonIncome >= 0)
                {
                    return NetIncome - NetComparisonIncome;
                }
                if (NetIncome < 0 && NetComparisonIncome < 0)
                {
                    return NetIncome <= NetComparisonIncome ? NetComparisonIncome - NetIncome : NetIncome - NetComparisonIncome;
                }
                if (NetIncome < 0 || NetComparisonIncome < 0)
                {
                    return NetIncome + NetComparisonIncome;
                }
                else
                {
                    return NetIncome - NetComparisonIncome;
                }
            }
        }

        /// <summary>
        /// Starts from GrossProfit when it is non-zero and from TotalIncome otherwise. Income 800,
        /// COGS 300 and expenses 200 give 500 - 200 = 300; with no COGS the same report gives 800 -
        /// 200 = 600.
        /// </summary>
        public decimal NetOperatingIncome
        {
            get
            {
                if (GrossProfit != 0)
                {
                    return GrossProfit - TotalExpenses;
                }
                else
                {
                    return TotalIncome - TotalExpenses;
                }
            }
        }

        /// <summary>
        /// Comparison form of NetOperatingIncome. It switches on GrossComparisonProfit being
        /// non-zero.
        /// </summary>
        public decimal NetOperatingComparisonIncome
        {
            get
            {
                if (GrossComparisonProfit != 0)
                {
                    return GrossComparisonProfit - TotalComparisonExpenses;
                }
                else
                {
                    return TotalComparisonIncome - TotalComparisonExpenses;
                }
            }
        }
        /// <summary>
        /// Operating-income difference between the two periods under the shared sign rule.
        /// </summary>
        public decimal NetOperatingIncomeDiff
        {
            get
            {
                if (NetOperatingIncome >= 0 && NetOperatingComparisonIncome >= 0)
                {
                    return NetOperatingIncome - NetOperatingComparisonIncome;
                }
                if (NetOperatingIncome < 0 && NetOperatingComparisonIncome < 0)
                {
                    return NetOperatingIncome <= NetOperatingComparisonIncome ? NetOperatingComparisonIncome - NetOperatingIncome : NetOperatingIncome - NetOperatingComparisonIncome;
                }
                if (NetOperatingIncome < 0 || NetOperatingComparisonIncome < 0)
                {
                    return NetOperatingIncome + NetOperatingComparisonIncome;
                }
                else
                {
                    return NetOperatingIncome - NetOperatingComparisonIncome;
                }
            }
        }

        /// <summary>
        /// Year-to-date net income, from the YTD forms of the same five totals used by NetIncome.
        /// </summary>
        public decimal NetIncomeYTD
        {
            get
            {
                return (TotalIncomeYTD + TotalOtherIncomeYTD) - (TotalExpensesYTD + TotalOtherExpenseYTD + TotalCOGSYTD);
            }
        }

        /// <summary>
        /// Comparison year-to-date net income, using the same formula as NetIncome.
        /// </summary>
        public decimal NetComparisonIncomeYTD
        {
            get
            {
                return (TotalComparisonIncomeYTD + TotalComparisonOtherIncomeYTD) - (TotalComparisonExpensesYTD + TotalComparisonOtherExpenseYTD + TotalComparisonCOGSYTD);
            }
        }

        /// <summary>
        /// Year-to-date net income difference. For example, -300 against -500 are both negative and
        /// give 200.
        /// </summary>
        public decimal NetIncomeDiffYTD
        {
            get
            {
                if (NetIncomeYTD >= 0 && NetComparisonIncomeYTD >= 0)
                {
                    return NetIncomeYTD - NetComparisonIncomeYTD;
                }
                if (NetIncomeYTD < 0 && NetComparisonIncomeYTD < 0)
                {
                    return NetIncomeYTD <= NetComparisonIncomeYTD ? NetComparisonIncomeYTD - NetIncomeYTD : NetIncomeYTD - NetComparisonIncomeYTD;
                }
                if (NetIncomeYTD < 0 || NetComparisonIncomeYTD < 0)
                {
                    return NetIncomeYTD + NetComparisonIncomeYTD;
                }
                else
                {
                    return NetIncomeYTD - NetComparisonIncomeYTD;
                }
            }
        }

        /// <summary>
        /// Year-to-date operating income. It uses GrossProfitYTD when that is non-zero and
        /// TotalIncomeYTD otherwise, then subtracts YTD expenses.
        /// </summary>
        public decimal NetOperatingIncomeYTD
        {
            get
            {
                if (GrossProfitYTD != 0)
                {
                    return GrossProfitYTD - TotalExpensesYTD;
                }
                else
                {
                    return TotalIncomeYTD - TotalExpensesYTD;
                }
            }
        }

        /// <summary>
        /// Comparison year-to-date operating income, switching on GrossComparisonProfitYTD.
        /// </summary>
        public decimal NetOperatingComparisonIncomeYTD
        {
            get
            {
                if (GrossComparisonProfitYTD != 0)
                {
                    return GrossComparisonProfitYTD - TotalComparisonExpensesYTD;
                }
                else
                {
                    return TotalComparisonIncomeYTD - TotalComparisonExpensesYTD;
                }
            }
        }

        /// <summary>
        /// Compares the year-to-date operating figures by the shared sign rule.
        /// </summary>
        public decimal NetOperatingIncomeDiffYTD
        {
            get
            {
                if (NetOperatingIncomeYTD >= 0 && NetOperatingComparisonIncomeYTD >= 0)
                {
                    return NetOperatingIncomeYTD - NetOperatingComparisonIncomeYTD;
                }
                if (NetOperatingIncomeYTD < 0 && NetOperatingComparisonIncomeYTD < 0)
                {
                    return NetOperatingIncomeYTD <= NetOperatingComparisonIncomeYTD ? NetOperatingComparisonIncomeYTD - NetOperatingIncomeYTD : NetOperatingIncomeYTD - NetOperatingComparisonIncomeYTD;
                }
                if (NetOperatingIncomeYTD < 0 || NetOperatingComparisonIncomeYTD < 0)
                {
                    return NetOperatingIncomeYTD + NetOperatingComparisonIncomeYTD;
                }
                else
                {
                    return NetOperatingIncome - NetOperatingComparisonIncome;
                }
            }
        }

        /// <summary>
        /// Gross profit is reported only when there is a COGS figure. Income 800 with COGS 300
        /// gives 500, while COGS of 0 gives 0 whatever the income. NetOperatingIncome relies on
        /// that 0 to fall back to TotalIncome.
        /// </summary>
        public decimal GrossProfit
        {
            get
            {
                if (TotalCOGS != 0)
                {
                    return TotalIncome - TotalCOGS;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Comparison gross profit, which is 0 when the comparison COGS is 0.
        /// </summary>
        public decimal GrossComparisonProfit
        {
            get
            {
                if (TotalComparisonCOGS != 0)
                {
                    return TotalComparisonIncome - TotalComparisonCOGS;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Gross profit difference. When neither period has COGS, both figures are 0 and the result
        /// is 0.
        /// </summary>
        public decimal GrossProfitDiff
        {
            get
            {
                if (GrossProfit >= 0 && GrossComparisonProfit >= 0)
                {
                    return GrossProfit - GrossComparisonProfit;
                }
                if (GrossProfit < 0 && GrossComparisonProfit < 0)
                {
                    return GrossProfit <= GrossComparisonProfit ? GrossComparisonProfit - GrossProfit : GrossProfit - GrossComparisonProfit;
                }
                if (GrossProfit < 0 || GrossComparisonProfit < 0)
                {
                    return GrossProfit + GrossComparisonProfit;
                }
                else
                {
                    return GrossProfit - GrossComparisonProfit;
                }
            }
        }
        /// <summary>
        /// Year-to-date gross profit, which is 0 unless TotalCOGSYTD is non-zero.
        /// </summary>
        public decimal GrossProfitYTD
        {
            get
            {
                if (TotalCOGSYTD != 0)
                {
                    return TotalIncomeYTD - TotalCOGSYTD;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Comparison year-to-date gross profit, gated on TotalComparisonCOGSYTD in the same way.
        /// </summary>
        public decimal GrossComparisonProfitYTD
        {
            get
            {
                if (TotalComparisonCOGSYTD != 0)
                {
                    return TotalComparisonIncomeYTD - TotalComparisonCOGSYTD;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Year-to-date gross profit difference under the shared sign rule.
        /// </summary>
        public decimal GrossProfitDiffYTD
        {
            get
            {
                if (GrossProfitYTD >= 0 && GrossComparisonProfitYTD >= 0)
                {
                    return GrossProfitYTD - GrossComparisonProfitYTD;
                }
                if (GrossProfitYTD < 0 && GrossComparisonProfitYTD < 0)
                {
                    return GrossProfitYTD <= GrossComparisonProfitYTD ? GrossComparisonProfitYTD - GrossProfitYTD : GrossProfitYTD - GrossComparisonProfitYTD;
                }
                if (GrossProfitYTD < 0 || GrossComparisonProfitYTD < 0)
                {
                    return GrossProfitYTD + GrossComparisonProfitYTD;
                }
                else
                {
                    return GrossProfitYTD - GrossComparisonProfitYTD;
                }
            }
        }

        /// <summary>
        /// Creates an empty report. Sections starts as an empty list so every total reads 0 instead
        /// of throwing.
        /// </summary>
        public StatementIncomeReport()
        {
            Sections = new List<StatementIncomeSection>();
        }

        /// <summary>
        /// Items with an AccountSubtypeId of zero or less go to Revenue or Expenses according to
        /// IsIncome, and each positive subtype gets its own section. A null or empty models list
        /// leaves Sections empty. Any non-empty list produces both the Revenue and Expenses
        /// sections, even if one of them receives no items.
        /// </summary>
        public StatementIncomeReport(List<AccountReportWithSubAccountsLineItem> models, List<AccountReportAcctSegmentTotals> segmentTotals = null)
        {
            Sections = new List<StatementIncomeSection>();
            if (models != null && models.Count > 0)
            {
                var incomeModels = models.Where(x => x.IsIncome && x.AccountSubtypeId <= 0).ToList();
                var incomeSection = new StatementIncomeSection(StatementIncomeSectionNames.Revenue, incomeModels);
                // When segment totals are supplied, Revenue is built with the income segment
                // totals that also have no positive subtype. Otherwise it is built from the line
                // items alone.
                if (segmentTotals != null)
                {
                    var incomeSegmentTotals = segmentTotals.Where(x => x.IsIncome && x.AccSubTypeId <= 0).ToList();
                    var incomeSegmentSection = new StatementIncomeSection(StatementIncomeSectionNames.Revenue, incomeModels, incomeSegmentTotals);
                    Sections.Add(incomeSegmentSection);
                }
                else
                {
                    Sections.Add(incomeSection);
                }


                // The expense side mirrors the revenue split, taking the items and segment totals
                // whose IsIncome is false.
                var expenseModels = models.Where(x => !x.IsIncome && x.AccountSubtypeId <= 0).ToList();
                var expenseSection = new StatementIncomeSection(StatementIncomeSectionNames.Expenses, expenseModels);
                if (segmentTotals != null)
                {
                    var expenseSegmentTotals = segmentTotals.Where(x => !x.IsIncome && x.AccSubTypeId <= 0).ToList();
                    var expenseSegmentSection = new StatementIncomeSection(StatementIncomeSectionNames.Expenses, expenseModels, expenseSegmentTotals);
                    Sections.Add(expenseSegmentSection);
                }
                else
                {
                    Sections.Add(expenseSection);
                }

                // Groups positive-subtype items by subtype id, subtype name and account type
                // together. Two items with the same subtype id but a different name or account
                // type therefore land in separate sections. Groups are visited in the order their
                // first item appears in models.
                foreach (var specialModelGroup in models.Where(x => x.AccountSubtypeId > 0).GroupBy(x => new { x.AccountSubtypeId, x.AccountSubtypeName, x.AccountTypeID }))
                {
                    if (specialModelGroup.Key.AccountSubtypeId > 0)
                    {
                        var specialModels = specialModelGroup.ToList();
                        StatementIncomeNameStruct specialModelsSectionName;
                        // A subtype id equal to a defined StatementIncomeSectionNames value reuses
                        // that predefined section name, converted to StatementIncomeNameStruct on
                        // assignment. Any other id gets a name built from the group's subtype
                        // name, id and account type, with an empty final argument.
                        if (Enum.IsDefined(typeof(StatementIncomeSectionNames), specialModelGroup.Key.AccountSubtypeId))
                        {
                            specialModelsSectionName = (StatementIncomeSectionNames)specialModelGroup.Key.AccountSubtypeId;
                        }
                        else
                        {
                            specialModelsSectionName = new StatementIncomeNameStruct(specialModelGroup.Key.AccountSubtypeName, specialModelGroup.Key.AccountSubtypeId, (AccountTypes)specialModelGroup.Key.AccountTypeID, "");
                        }
                        // Segment totals are matched on subtype id alone, without the IsIncome
                        // test used for Revenue and Expenses. When no segment totals were
                        // supplied, the section receives null.
                        var specialSegmentTotals = segmentTotals == null ? null : segmentTotals.Where(x => x.AccSubTypeId == specialModelGroup.Key.AccountSubtypeId).ToList();
                        var specialModelsSection = new StatementIncomeSection(specialModelsSectionName, specialModels, specialSegmentTotals);
                        Sections.Add(specialModelsSection);
                    }
                }
            }
            // Sorts by each section's Order. OrderBy is stable, so sections with equal Order keep
            // their insertion order: Revenue, Expenses, then subtypes. This also runs when the
            // list is empty.
            Sections = Sections.OrderBy(x => x.Order).ToList();
        }

        /// <summary>
        /// Returns the SectionTotal of the first section whose name struct equals sectionName under
        /// the struct's == operator, or 0 when none matches. With duplicate names, only the first
        /// in Sections order counts. Sections is scanned twice, once for Any and once for the
        /// value.
        /// </summary>
        public decimal GetSectionTotalByName(StatementIncomeNameStruct sectionName)
        {
            if (Sections.Where(x => x.SectionsNameStruct == sectionName).Any())
            {
                return Sections.Where(x => x.SectionsNameStruct == sectionName).Select(x => x.SectionTotal).FirstOrDefault();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same lookup as GetSectionTotalByName, but it returns the matching section's
        /// comparison-period total.
        /// </summary>
        public decimal GetComparisonSectionTotalByName(StatementIncomeNameStruct sectionName)
        {
            if (Sections.Where(x => x.SectionsNameStruct == sectionName).Any())
            {
                return Sections.Where(x => x.SectionsNameStruct == sectionName).Select(x => x.ComparisonAmountSectionTotal).FirstOrDefault();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same first-match lookup, returning SectionYTDTotal, or 0 if no section has the name.
        /// </summary>
        public decimal GetSectionTotalByNameYTD(StatementIncomeNameStruct sectionName)
        {
            if (Sections.Where(x => x.SectionsNameStruct == sectionName).Any())
            {
                return Sections.Where(x => x.SectionsNameStruct == sectionName).Select(x => x.SectionYTDTotal).FirstOrDefault();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same first-match lookup, returning the comparison year-to-date total, or 0 when nothing
        /// matches.
        /// </summary>
        public decimal GetComparisonSectionTotalByNameYTD(StatementIncomeNameStruct sectionName)
        {
            if (Sections.Where(x => x.SectionsNameStruct == sectionName).Any())
            {
                return Sections.Where(x => x.SectionsNameStruct == sectionName).Select(x => x.ComparisonAmountSectionYTDTotal).FirstOrDefault();
            }
            else
            {
                return 0;
            }
        }
    }
}
