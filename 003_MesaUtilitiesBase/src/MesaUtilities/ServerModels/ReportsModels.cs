/*
 * Declares report data shapes: balance sheet, trial balance, profit and loss, general ledger,
 * matter metrics, revenue and commissions, and audit log records. BalanceSheetReport and
 * TrialBalanceReport compute their totals with LINQ on each read from the lists they hold, so the
 * totals always match the current contents. Every other figure, such as the profit and loss diffs,
 * is stored as given. Most list properties start as empty lists, so the computed totals are 0 on a
 * new report instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class ARReportFilter
    {
    }

    public class ARReportPartialData
    {
        /// <summary>
        /// Rows is not initialized, unlike most lists here, so it is null until set.
        /// </summary>
        public List<ARReportPartialRow> Rows { get; set; }
    }

    public class AccountingReportFilterSettingsList
    {
    }

    public class AccountingReportsFilterSettings
    {
    }

    public class BalanceSheetReport
    {
        public List<BalanceSheetSection> Assets { get; set; } = new List<BalanceSheetSection>();
        public List<BalanceSheetSection> Liabilities { get; set; } = new List<BalanceSheetSection>();
        public List<BalanceSheetSection> Equities { get; set; } = new List<BalanceSheetSection>();
        public List<BalanceSheetSection> ProfitAndLoss { get; set; } = new List<BalanceSheetSection>();

        // assets on the left; liabilities and equity (with the period's profit and loss) on the right
        public decimal TotalLeftSide => Assets.Sum(a => a.SectionTotal);
        /// <summary>
        /// Recomputed on every read. For example, asset sections totalling 100 and 50 give a left
        /// side of 150, and liabilities 80, equities 40 and profit and loss 30 give a right side of
        /// 150, so the report balances. Empty lists add 0, a list set to null makes the sum throw,
        /// and decimal overflow throws OverflowException.
        /// </summary>
        public decimal TotalRightSide => Liabilities.Concat(Equities).Concat(ProfitAndLoss).Sum(a => a.SectionTotal);
    }

    public class BillJournalReportFilter
    {
    }

    public class BillJournalReportLine
    {
    }

    public class BillableEventsDashboardFilter
    {
    }

    public class ChartWizardEditModel
    {
    }

    public class ClientTileData
    {
    }

    public class DailyReportSearch
    {
    }

    public class GeneralLedgerReport
    {
        /// <summary>
        /// Both lists start empty. Opening balances and line items are kept in separate lists with
        /// no link between them here.
        /// </summary>
        public List<AccountOpeningBal> AccountOpeningBal { get; set; } = new List<AccountOpeningBal>();
        public List<AccountReportWithSubAccountsLineItem> Items { get; set; } = new List<AccountReportWithSubAccountsLineItem>();
    }

    public class IncorrectBillingEntriesHealthModel
    {
    }

    public class IncorrectPaymentDistributionsHealthModel
    {
    }

    public class IncorrectPaymentsHealthModel
    {
    }

    public class IncorrectTimeEntriesHealthModel
    {
    }

    public class MatterDashboard
    {
    }

    public class MatterMetricHistoryItem
    {
    }

    public class MatterMetricReportColumn
    {
        public string Format { get; set; }
    }

    public class MatterMetricReportFilter
    {
    }

    public class MatterMetricReportResponse
    {
        public List<MatterMetricReportRow> Rows { get; set; } = new List<MatterMetricReportRow>();
    }

    public class MatterMetricSettings
    {
        public string MatterUserLookupLabel { get; set; }
        public string MatterProjectedFeesFieldLabel { get; set; }
    }

    public class MatterMetricSettingsDropDowns
    {
    }

    public class MatterMetricsModel
    {
        public List<MatterMetric> Metrics { get; set; } = new List<MatterMetric>();
        public List<MatterMetricDetail> DetailTotals { get; set; } = new List<MatterMetricDetail>();
    }

    public class ProfitLossReport
    {
        public List<ProfitLossSection> Sections { get; set; } = new List<ProfitLossSection>();
        public List<StatementIncomeAccountSegments> AccountSegmentInfo { get; set; } = new List<StatementIncomeAccountSegments>();
        /// <summary>
        /// StartDate and EndDate are nullable, so a report may carry no period.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Each figure comes as a current value, a comparison value and a Diff. All nine are
        /// stored, not computed, so each Diff matches its other two values only if the filling code
        /// sets it that way.
        /// </summary>
        public decimal GrossProfit { get; set; }
        public decimal GrossComparisonProfit { get; set; }
        public decimal GrossProfitDiff { get; set; }
        public decimal NetOperatingIncome { get; set; }
        public decimal NetOperatingComparisonIncome { get; set; }
        public decimal NetOperatingIncomeDiff { get; set; }
        public decimal NetIncome { get; set; }
        public decimal NetComparisonIncome { get; set; }
        public decimal NetIncomeDiff { get; set; }
    }

    public class ReportDataTable
    {
    }

    public class ReportFilter
    {
    }

    public class ReportFooter
    {
    }

    public class ReportInfo
    {
        /// <summary>
        /// Report starts as a new instance, so it is not null on a fresh ReportInfo. RowCount is
        /// stored separately and is not taken from the report.
        /// </summary>
        public Report Report { get; set; } = new Report();
        public int RowCount { get; set; }
    }

    public class ReportSaveTabPermissions
    {
    }

    public class ReportTab
    {
    }

    public class ReportTabPermissions
    {
    }

    public class ReportsList
    {
    }

    /// <summary>
    /// The property names are lower-case as declared. Each date range is a pair of nullable start
    /// and end values, so either bound can be left unset. postedFilter is a nullable bool with
    /// three states: unset, true and false.
    /// </summary>
    public class RevenueAndCommissionsReportFilter
    {
        public Guid? userId { get; set; }
        public string userName { get; set; }
        public string companyName { get; set; }
        public DateTime? invoiceDateStart { get; set; }
        public DateTime? invoiceDateEnd { get; set; }
        public DateTime? paymentReceivedDateStart { get; set; }
        public DateTime? paymentReceivedDateEnd { get; set; }
        public bool? postedFilter { get; set; }
        public bool useHistoricalTitles { get; set; }
        public bool isSummaryReport { get; set; }
        public int billingPartnerFieldId { get; set; }
        public bool usePartners { get; set; }
    }

    public class RevenueAndCommissionsReportLine
    {
        public string UserName { get; set; }
        public string ClientName { get; set; }
        public string MatterName { get; set; }
        public int? InvoiceNumber { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public decimal? InvoiceTotalAmount { get; set; }
        public decimal? InvoiceTotalFees { get; set; }
        public decimal? InvoiceTotalExpenses { get; set; }
        public decimal? InvoiceTotalCollected { get; set; }
        public decimal? InvoiceTotalFeesCollected { get; set; }
        public decimal? InvoiceTotalExpensesCollected { get; set; }
        public decimal? ProfessionalFeesAmount { get; set; }
        public decimal? ProfessionalFeesAllocated { get; set; }
        public decimal? ProfessionalFeesPercent { get; set; }
        public decimal? ProfessionalFeesCollected { get; set; }
        // the commission (origination) share of another user on the invoice, when this line is one
        public Guid? CommissionUserId { get; set; }
        public string CommissionUserName { get; set; }
        public decimal? CommissionPercentage { get; set; }
        public decimal? CommissionAmount { get; set; }
        public decimal? TotalRevenueAmount { get; set; }
    }

    public class SystemHealthModel
    {
    }

    public class SystemHealthQuery
    {
    }

    public class SystemLogModel
    {
    }

    public class TAccountsHealthModel
    {
    }

    public class TimekeeperAnalysisLine
    {
    }

    public class TrialBalanceReport
    {
        public List<TrialBalanceReportLines> LineItems { get; set; } = new List<TrialBalanceReportLines>();
        /// <summary>
        /// Both totals are recomputed on every read. For example, one line with debit 200 and
        /// credit 0 and another with debit 0 and credit 200 give 200 for both totals. An empty list
        /// gives 0 for both.
        /// </summary>
        public decimal TotalDebitBalance => LineItems.Sum(x => x.DebitBalance);
        public decimal TotalCreditBalance => LineItems.Sum(x => x.CreditBalance);
    }

    public class TrustTileData
    {
    }

    /// <summary>
    /// One run of a utility: who ran it, its settings as a string, its start and end times, whether
    /// it succeeded, and any error text.
    /// </summary>
    public class UtilitiesAuditLogModel
    {
        public Guid UserId { get; set; }
        public string UtilityName { get; set; }
        public string Settings { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class VendorTileData
    {
    }
}
