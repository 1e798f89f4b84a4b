using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class ARReportFilter
    {
    }

    public class ARReportPartialData
    {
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
    }

    public class MatterMetricReportFilter
    {
    }

    public class MatterMetricReportResponse
    {
    }

    public class MatterMetricSettings
    {
    }

    public class MatterMetricSettingsDropDowns
    {
    }

    public class MatterMetricsModel
    {
    }

    public class ProfitLossReport
    {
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

    public class RevenueAndCommissionsReportFilter
    {
    }

    public class RevenueAndCommissionsReportLine
    {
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
    }

    public class TrustTileData
    {
    }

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
