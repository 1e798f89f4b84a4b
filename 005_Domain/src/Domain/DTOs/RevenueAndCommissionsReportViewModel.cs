/*
 * Builds the production and origination report, either a per-person summary or a per-invoice
 * detail, and turns it into a ReportInfo grid. TranslateToReport deserializes a JSON filter into a
 * new instance and calls PopulateData, which writes server settings into the filter, extends the
 * end dates, and fetches rows through the request manager. PopulateData then groups detail rows by
 * professional and client and builds the filter caption. The Build*Translation methods read those
 * fields and the get* total helpers. Both builders therefore need PopulateData to have run first
 * in the matching mode.
 */
using Domain.Abstract;
using MesaUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Caching;

namespace Domain.DTOs
{
    /// <summary>
    /// Can be built with the parameterless constructor and used only through TranslateToReport,
    /// which makes and fills its own separate instance rather than touching this one's fields.
    /// </summary>
    public class RevenueAndCommissionsReportViewModel : ILegacyReportAdapter
    {
        #region Constructors

        /// <summary>
        /// Set only by the three-argument constructor; PopulateData calls it directly, so an
        /// instance built with the parameterless constructor cannot populate itself.
        /// </summary>
        private ICBRequestManager _requestManager;
        /// <summary>
        /// Leaves filter, the line lists and the request manager null, so only TranslateToReport is
        /// usable on such an instance.
        /// </summary>
        public RevenueAndCommissionsReportViewModel()
        {
            Print = false;
        }

        /// <summary>
        /// The filter object is held by reference and PopulateData writes settings and adjusted end
        /// dates back into it.
        /// </summary>
        public RevenueAndCommissionsReportViewModel(ICBRequestManager requestManager, RevenueAndCommissionsReportFilter filterVal, bool print = false)
        {
            this.filter = filterVal;
            _requestManager = requestManager;
            this.Print = print;
        }

        #endregion // Constructors
        #region Properties

        /// <summary>
        /// The configured <see cref="RevenueAndCommissionsReportFilter"/>.
        /// </summary>
        public RevenueAndCommissionsReportFilter filter;

        /// <summary>
        /// Defaults to false and is set to true by TranslateToReport; nothing in this class reads
        /// it.
        /// </summary>
        public bool Print { get; set; }

        /// <summary>
        /// Filled in detail mode only; summaryLines is filled in summary mode only, and
        /// PopulateData resets both to empty lists, so the unused one sums to zero.
        /// </summary>
        public List<RevenueAndCommissionsReportLine> reportLines;
        public List<RevenueAndCommissionsSummaryLine> summaryLines;
        /// <summary>
        /// The first summary row whose UserName is "Firm", kept out of summaryLines; null when no
        /// such row comes back.
        /// </summary>
        public RevenueAndCommissionsSummaryLine firmSummaryLine;
        /// <summary>
        /// Built by OrganizeLines in detail mode only and left unset in summary mode;
        /// BuildDetailTranslation iterates it.
        /// </summary>
        public List<RncReport_Professional> professionals;

        #endregion // Properties
        #region UIPopulation

        /// <summary>
        /// Rebuilt from scratch by SetFiltersText on each PopulateData call.
        /// </summary>
        public string filtersText = "";

        /// <summary>
        /// The filters string must deserialize to a non-null filter, because PopulateData writes
        /// into it at once. Both report paths come from the same populated instance, and
        /// isSummaryReport picks which builder runs.
        /// </summary>
        public ReportInfo TranslateToReport(ICBRequestManager requestManager, string filters)
        {
            RevenueAndCommissionsReportFilter _filters = JsonConvert.DeserializeObject<RevenueAndCommissionsReportFilter>(filters);
            var reportInfo = new RevenueAndCommissionsReportViewModel(requestManager, _filters, true);
            reportInfo.PopulateData();

            // Must match the branch PopulateData took: the summary builder reads summaryLines and
            // the detail builder reads professionals.
            if (reportInfo.filter.isSummaryReport)
            {
                return reportInfo.BuildSummaryTranslation();
            }
            return reportInfo.BuildDetailTranslation();
        }

        /// <summary>
        /// Populates the report based on the <see cref="filter"/>.
        /// </summary>
        public void PopulateData()
        {
            // Server Settings
            // ========================================
            filter.billingPartnerFieldId = _requestManager.GetServerSettingInt("BillingPartnerFieldId", 0);
            // Both settings are stored on the filter itself, so the request manager queries below
            // receive them with the rest of the criteria; 0 and false are used when a setting is
            // absent.
            filter.usePartners = _requestManager.GetServerSettingBool("UsePartners", false);



            // solves an issue with the date ranges not including the end date
            FixDateFilters();

            // Both lists are replaced before the branch, so the mode not taken leaves an empty
            // list rather than a null one or stale rows.
            reportLines = new List<RevenueAndCommissionsReportLine>();
            summaryLines = new List<RevenueAndCommissionsSummaryLine>();

            // Detail rows and summary rows come from separate queries; only one of them runs per
            // population.
            if (!filter.isSummaryReport)
            {
                var _reportLines = _requestManager.GetRevenueAndCommissionsReport(filter);
                reportLines.AddRange(_reportLines);
            }
            else
            {
                var _summaryLines = _requestManager.GetRevenueAndCommissionsSummary(filter);
                // The Firm row is split off so it is not counted in the grand-total helpers or
                // printed as a person. It is added back only as its own row and, for firm-wide
                // reports, in getGrandTotalSummary.
                summaryLines = _summaryLines.Where(x => x.UserName != "Firm").ToList();
                firmSummaryLine = _summaryLines.Where(x => x.UserName == "Firm").FirstOrDefault();
            }

            // Expenses are fetched in both modes because both builders print an Expenses row and
            // add it to a grand total.
            decimal totalExpensesCollected = _requestManager.GetInvoiceTotalExpensesCollected(filter);
            // Two-place rounding with midpoints pushed away from zero: 12.345 becomes 12.35 and
            // -12.345 becomes -12.35.
            this.TotalExpenseCollected = Math.Round(totalExpensesCollected, 2, MidpointRounding.AwayFromZero);

            // Grouping needs reportLines to be filled, and the caption is built after
            // FixDateFilters, so it shows the adjusted end dates.
            OrganizeLines();
            SetFiltersText();
        }

        /// <summary>
        /// solves an issue with the date ranges not including the end date
        /// </summary>
        private void FixDateFilters()
        {
            // An end date at midnight becomes 23:59:59 of the same day, so rows later on that day
            // fall inside the range. Each call pushes the end forward by another day less a
            // second, so one filter should pass through here only once.
            if (filter.invoiceDateEnd.HasValue)
            {
                filter.invoiceDateEnd = filter.invoiceDateEnd.Value.AddDays(1).AddSeconds(-1);
            }

            if (filter.paymentReceivedDateEnd.HasValue)
            {
                filter.paymentReceivedDateEnd = filter.paymentReceivedDateEnd.Value.AddDays(1).AddSeconds(-1);
            }
        }

        /// <summary>
        /// In summary mode nothing happens and professionals stays unset.
        /// </summary>
        private void OrganizeLines()
        {
            if (!filter.isSummaryReport)
            {
                professionals = new List<RncReport_Professional>();

                // LINQ GroupBy keeps the order in which each UserName first appears in
                // reportLines, so professionals print in query order. Each professional keeps the
                // full list of its own rows for its totals.
                foreach (var grpProf in reportLines.GroupBy(a => a.UserName).Select(newGroup => newGroup))
                {
                    var professional = new RncReport_Professional
                    {
                        name = grpProf.Key,
                        invoices = grpProf.ToList()
                    };

                    // The second grouping runs inside one professional's rows, so a client shared
                    // by two professionals appears under each of them with only that
                    // professional's rows.
                    foreach (var grpClient in grpProf.GroupBy(a => a.ClientName).Select(newGroup => newGroup))
                    {
                        var client = new RncReport_Client
                        {
                            name = grpClient.Key,
                            invoices = grpClient.ToList()
                        };
                        professional.clients.Add(client);
                    }
                    professionals.Add(professional);
                }
            }
        }

        /// <summary>
        /// Yields one line of "label: value" parts joined by "; ". For example, with no client, no
        /// professional and no dates set, the first parts read "Client: All;  Professional: All;
        /// Invoice Date: All".
        /// </summary>
        private void SetFiltersText()
        {
            filtersText = "";

            filtersText += "Client: " + (!String.IsNullOrEmpty(filter.companyName) ? filter.companyName : "All");
            filtersText += "; ";

            filtersText += " Professional: " + (!String.IsNullOrEmpty(filter.userName) ? filter.userName : "All");
            filtersText += "; ";

            filtersText += " Invoice Date: ";
            // Four cases: neither bound gives "All", both give "start - end", start only gives " >
            // start", end only gives " < end". End dates were moved to 23:59:59 but still print as
            // the same calendar day.
            if (!filter.invoiceDateStart.HasValue && !filter.invoiceDateEnd.HasValue)
                filtersText += "All";
            else if (filter.invoiceDateStart.HasValue && filter.invoiceDateEnd.HasValue)
                filtersText += String.Format("{0} - {1}", filter.invoiceDateStart.Value.ToShortDateString(), filter.invoiceDateEnd.Value.ToShortDateString());
            else if (filter.invoiceDateStart.HasValue)
                filtersText += String.Format(" > {0}", filter.invoiceDateStart.Value.ToShortDateString());
            else if (filter.invoiceDateEnd.HasValue)
                filtersText += String.Format(" < {0}", filter.invoiceDateEnd.Value.ToShortDateString());
            filtersText += "; ";

            filtersText += " Payment Allocation Date: ";
            if (!filter.paymentReceivedDateStart.HasValue && !filter.paymentReceivedDateEnd.HasValue)
                filtersText += "All";
            else if (filter.paymentReceivedDateStart.HasValue && filter.paymentReceivedDateEnd.HasValue)
                filtersText += String.Format("{0} - {1}", filter.paymentReceivedDateStart.Value.ToShortDateString(), filter.paymentReceivedDateEnd.Value.ToShortDateString());
            else if (filter.paymentReceivedDateStart.HasValue)
                filtersText += String.Format(" > {0}", filter.paymentReceivedDateStart.Value.ToShortDateString());
            else if (filter.paymentReceivedDateEnd.HasValue)
                filtersText += String.Format(" < {0}", filter.paymentReceivedDateEnd.Value.ToShortDateString());
            filtersText += "; ";

            filtersText += " Invoice Posted?: ";
            // A null postedFilter means no posting filter, printed as "Don't filter"; true and
            // false print "Posted" and "Unposted".
            if (!filter.postedFilter.HasValue)
                filtersText += "Don't filter";
            else if (filter.postedFilter.Value == true)
                filtersText += "Posted";
            else
                filtersText += "Unposted";
            filtersText += "; ";

            filtersText += " Use Historical Titles?: ";
            filtersText += filter.useHistoricalTitles ? "Yes" : "No";
        }
        #endregion // UIPopulation

        #region UIHelpers

        /// <summary>
        /// Rows without a CommissionAmount are skipped rather than counted as zero. It is 0 for an
        /// empty list, which is always the case in summary mode.
        /// </summary>
        public decimal getTotalCommissionAmount()
        {
            return reportLines.Where(a => a.CommissionAmount.HasValue).Select(a => a.CommissionAmount.Value).Sum();
        }

        public decimal TotalExpenseCollected { get; set; }

        /// <summary>
        /// Only rows whose CommissionUserId equals Guid.Empty and that carry a
        /// ProfessionalFeesCollected value are summed, so commission rows do not add their fees
        /// here.
        /// </summary>
        public decimal getTotalFeesCollectedAmount()
        {
            return reportLines.Where(a => a.CommissionUserId == Guid.Empty && a.ProfessionalFeesCollected != null).Select(a => a.ProfessionalFeesCollected.Value).Sum();
        }

        /// <summary>
        /// Fees plus commissions plus expenses; for example 1000.00 + 250.00 + 40.50 = 1290.50. The
        /// detail report's Grand Total row shows this value.
        /// </summary>
        public decimal getTotalAmount()
        {
            return getTotalFeesCollectedAmount() + getTotalCommissionAmount() + TotalExpenseCollected;
        }

        /// <summary>
        /// These grand-total helpers sum one column over summaryLines, which excludes the Firm row.
        /// They give 0 when no summary rows came back.
        /// </summary>
        public decimal getGrandTotalSoleOriginationShare()
        {
            return summaryLines.Select(a => a.SoleOriginationShare).Sum();
        }

        public decimal getGrandTotalSharedOriginationShare()
        {
            return summaryLines.Select(a => a.SharedOriginationShare).Sum();
        }

        public decimal getGrandTotalProduction()
        {
            return summaryLines.Select(a => a.TotalProduction).Sum();
        }

        public decimal getGrandTotalProductionShare()
        {
            return summaryLines.Select(a => a.ProductionShare).Sum();
        }

        public decimal getGrandTotalShare()
        {
            return summaryLines.Select(a => a.TotalShare).Sum();
        }

        /// <summary>
        /// Total Share summed over the people rows, plus expenses and the firm share when no single
        /// user is filtered. For example, shares of 900, expenses of 50 and a firm share of 100
        /// give 1050; with filter.userId set the result stays 900.
        /// </summary>
        public decimal getGrandTotalSummary()
        {
            decimal share = getGrandTotalShare();

            // Expenses and the Firm row belong to the whole firm, so they are added only when the
            // report is not narrowed to one user.
            if (filter.userId == null)
            {
                share = share + TotalExpenseCollected;

                if (firmSummaryLine != null)
                {
                    share += firmSummaryLine.TotalShare;
                }
            }

            return share;
        }

        #endregion // UIHelpers
        #region Translation

        /// <summary>
        /// Eight columns, and each person row fills all of them. Every added row, blank spacer rows
        /// included, increments both RecordCount and RowCount, so the two counts stay equal.
        /// </summary>
        public ReportInfo BuildSummaryTranslation()
        {
            // Create the Report Object
            var ret = new ReportInfo();
            ret.Report.Name = "Production & Origination Summary Report";
            ret.Report.ShowSummary = false;

            ret.Report.Columns.Add(new ReportColumn("Timekeeper/ Originator/ Partner (*)", "TEXT", 0));
            ret.Report.Columns.Add(new ReportColumn("Total Production", "DECIMAL", 1, format: "C2"));
            ret.Report.Columns.Add(new ReportColumn("Production Share", "DECIMAL", 2, format: "C2"));
            ret.Report.Columns.Add(new ReportColumn("Sole Origination", "DECIMAL", 3, format: "C2"));
            ret.Report.Columns.Add(new ReportColumn("Shared Origination", "DECIMAL", 4, format: "C2"));
            ret.Report.Columns.Add(new ReportColumn("Sole Origination Share", "DECIMAL", 5, format: "C2"));
            ret.Report.Columns.Add(new ReportColumn("Shared Origination Share", "DECIMAL", 6, format: "C2"));
            ret.Report.Columns.Add(new ReportColumn("Total Share", "DECIMAL", 7, format: "C2"));

            // fill the data
            foreach (var sLine in summaryLines)
            {
                // A blank row goes in ahead of any row named "Total" to set it apart; the Total
                // row itself is still printed and counted like the others.
                if (sLine.UserName == "Total")
                {
                    ret.Report.ReportData.Add(new ReportDataRow());
                    ret.Report.RecordCount++;
                    ret.RowCount++;
                }

                var line = new ReportDataRow();
                // Billing partners get a trailing "*", which the first column heading explains
                // with "(*)".
                string userName = sLine.IsBillingPartner ? sLine.UserName + "*" : sLine.UserName;
                line.DataCells.Add(new ReportDataCell(0, userName, userName));
                line.DataCells.Add(new ReportDataCell(1, sLine.TotalProduction.ToString("C2"), sLine.TotalProduction));
                line.DataCells.Add(new ReportDataCell(2, sLine.ProductionShare.ToString("C2"), sLine.ProductionShare));
                line.DataCells.Add(new ReportDataCell(3, sLine.SoleOrigination.ToString("C2"), sLine.SoleOrigination));
                line.DataCells.Add(new ReportDataCell(4, sLine.SharedOrigination.ToString("C2"), sLine.SharedOrigination));
                line.DataCells.Add(new ReportDataCell(5, sLine.SoleOriginationShare.ToString("C2"), sLine.SoleOriginationShare));
                line.DataCells.Add(new ReportDataCell(6, sLine.SharedOriginationShare.ToString("C2"), sLine.SharedOriginationShare));
                line.DataCells.Add(new ReportDataCell(7, sLine.TotalShare.ToString("C2"), sLine.TotalShare));

                ret.Report.ReportData.Add(line);
                ret.Report.RecordCount++;
                ret.RowCount++;
            }

            // This spacer and the one after the Totals row separate the people rows, the Totals
            // row and the firm-level rows below.
            ret.Report.ReportData.Add(new ReportDataRow());
            ret.Report.RecordCount++;
            ret.RowCount++;

            //  totals row
            //  *******************************
            var TotalsRow = new ReportDataRow();
            // Cells carry their column index, so the Totals row can leave columns 3 and 4 (Sole
            // and Shared Origination) empty; only the share and production columns get totals.
            TotalsRow.DataCells.Add(new ReportDataCell(0, "Totals", "Totals"));
            decimal GrandTotalProduction = getGrandTotalProduction();
            TotalsRow.DataCells.Add(new ReportDataCell(1, GrandTotalProduction.ToString("C2"), GrandTotalProduction));
            decimal GrandTotalProductionShare = getGrandTotalProductionShare();
            TotalsRow.DataCells.Add(new ReportDataCell(2, GrandTotalProductionShare.ToString("C2"), GrandTotalProductionShare));
            decimal GrandTotalSoleOriginationShare = getGrandTotalSoleOriginationShare();
            TotalsRow.DataCells.Add(new ReportDataCell(5, GrandTotalSoleOriginationShare.ToString("C2"), GrandTotalSoleOriginationShare));
            decimal GrandTotalSharedOriginationShare = getGrandTotalSharedOriginationShare();
            TotalsRow.DataCells.Add(new ReportDataCell(6, GrandTotalSharedOriginationShare.ToString("C2"), GrandTotalSharedOriginationShare));
            decimal GrandTotalShare = getGrandTotalShare();
            TotalsRow.DataCells.Add(new ReportDataCell(7, GrandTotalShare.ToString("C2"), GrandTotalShare));
            ret.Report.ReportData.Add(TotalsRow);
            ret.Report.RecordCount++;
            ret.RowCount++;


            ret.Report.ReportData.Add(new ReportDataRow());
            ret.Report.RecordCount++;
            ret.RowCount++;

            // The Firm row prints only when the summary query returned a "Firm" row.
            if (firmSummaryLine != null)
            {
                ///  firm totalrow
                ///  *******************************
                var FirmRow = new ReportDataRow();
                FirmRow.DataCells.Add(new ReportDataCell(6, "Firm", "Firm"));
                FirmRow.DataCells.Add(new ReportDataCell(7, firmSummaryLine.TotalShare.ToString("C2"), firmSummaryLine.TotalShare));
                ret.Report.ReportData.Add(FirmRow);
                ret.Report.RecordCount++;
                ret.RowCount++;
            }

            ///  expeses row
            ///  *******************************
            var ExpensesRow = new ReportDataRow();
            // Firm, Expenses and Grand Total rows put the label in column 6 and the amount in
            // column 7. The Expenses row always prints, even when getGrandTotalSummary leaves
            // expenses out because filter.userId is set.
            ExpensesRow.DataCells.Add(new ReportDataCell(6, "Expenses", "Expenses"));
            decimal TotalExpenseCollected = this.TotalExpenseCollected;
            ExpensesRow.DataCells.Add(new ReportDataCell(7, TotalExpenseCollected.ToString("C2"), TotalExpenseCollected));
            ret.Report.ReportData.Add(ExpensesRow);
            ret.Report.RecordCount++;
            ret.RowCount++;

            ///  grrand totalrow
            ///  *******************************
            var GrandTotaRow = new ReportDataRow();
            // Comes from getGrandTotalSummary. For a firm-wide report it equals Total Share plus
            // the Firm and Expenses rows above it; for a single user it equals the Totals row's
            // Total Share.
            GrandTotaRow.DataCells.Add(new ReportDataCell(6, "Grand Total", "Grand Total"));
            decimal TotalSummary = getGrandTotalSummary();
            GrandTotaRow.DataCells.Add(new ReportDataCell(7, TotalSummary.ToString("C2"), TotalSummary));
            ret.Report.ReportData.Add(GrandTotaRow);
            ret.Report.RecordCount++;
            ret.RowCount++;


            ///  return
            ///  *******************************
            return ret;
        }
        /// <summary>
        /// Fifteen columns and two nested group levels, Timekeeper then Matter, both keyed on
        /// column 0. Only invoice and origination data rows are counted in RowCount and
        /// RecordCount; spacers, matter headers and total rows are not.
        /// </summary>
        public ReportInfo BuildDetailTranslation()
        {
            // Create the Report Object
            var ret = new ReportInfo();
            ret.Report.Name = "Production & Origination Detail Report";
            ret.Report.ShowSummary = false;

            // matter transaction level
            // ===========================
            // Add the Columns to the report
            ret.Report.Columns.Add(new ReportColumn("Invoice Number", "TEXT", 0, width: "3%"));
            ret.Report.Columns.Add(new ReportColumn("Invoice Date", "DATE", 1, format: "MM/dd/yy", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Invoice Total", "DECIMAL", 2, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Invoice Fees", "DECIMAL", 3, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Invoice Expenses", "DECIMAL", 4, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Collected Total", "DECIMAL", 5, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Collected Fees", "DECIMAL", 6, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Collected Expenses", "DECIMAL", 7, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Timekeeper Production Total", "DECIMAL", 8, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Timekeeper Production Collected", "DECIMAL", 9, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Timekeeper Production Payout %", "DECIMAL", 10, format: "P2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Timekeeper Production Earnings", "DECIMAL", 11, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Origination %", "DECIMAL", 12, format: "P2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Origination Amount", "DECIMAL", 13, format: "C2", width: "7%"));
            ret.Report.Columns.Add(new ReportColumn("Total Amount", "DECIMAL", 14, format: "C2", width: "10%"));

            // Add Report Grouping
            var grp1 = new ReportGroup();
            // Level 1 groups rows by professional and level 2 by client. Headers are shown and
            // footers hidden, so the totals are written as ordinary data rows inside each group.
            grp1.GroupLevel = 1;
            grp1.GroupLevelId = 1;
            grp1.GroupLabel = "Timekeeper";
            grp1.ColumnId = 0;
            grp1.ShowGroupHeader = true;
            grp1.ShowGroupFooter = false;
            grp1.ShowGroupRecords = true;
            ret.Report.ReportGroupData.Add(grp1);

            var grp2 = new ReportGroup();
            grp2.GroupLevel = 2;
            grp2.GroupLevelId = 2;
            grp2.GroupLabel = "Matter";
            grp2.ColumnId = 0;
            grp2.ShowGroupHeader = true;
            grp2.ShowGroupFooter = false;
            grp2.ShowGroupRecords = true;
            ret.Report.ReportGroupData.Add(grp2);

            // PROFESSIONALS
            // ==============
            foreach (var professional in professionals)
            {
                // Each professional becomes one level-1 row whose header is the upper-cased name;
                // ToUpper needs the grouped UserName to be non-null.
                var pGroupHeader = new ReportDataRow();
                pGroupHeader.GroupLevelId = 1;
                pGroupHeader.GroupHeaderContent = professional.name.ToUpper();

                /* CLIENTS */
                foreach (var client in professional.clients)
                {
                    var cGroupHeader = new ReportDataRow();
                    cGroupHeader.GroupLevelId = 2;
                    cGroupHeader.GroupHeaderContent = client.name;

                    foreach (var mattersLine in client.invoices)
                    {

                        var line = new ReportDataRow();
                        // A row with no commission user gets an extra row ahead of it carrying
                        // only the matter name in column 0, acting as the matter heading.
                        if (mattersLine.CommissionUserId == null)
                        {
                            var headerLine = new ReportDataRow();
                            headerLine.DataCells.Add(new ReportDataCell(0, mattersLine.MatterName, mattersLine.MatterName));

                            cGroupHeader.DataRows.Add(headerLine);
                        }

                        // A row with a commission user and a non-empty commission user name is an
                        // origination row: matter in column 9, originator in column 11, and
                        // percentage, amount and total in columns 12 to 14. A commission user with
                        // an empty name falls to the invoice branch without a matter heading.
                        if (mattersLine.CommissionUserId != null && !String.IsNullOrEmpty(mattersLine.CommissionUserName))
                        {
                            // professional
                            // =============
                            line.DataCells.Add(new ReportDataCell(9, mattersLine.MatterName, mattersLine.MatterName));
                            line.DataCells.Add(new ReportDataCell(11, mattersLine.CommissionUserName, mattersLine.CommissionUserName));
                            line.DataCells.Add(new ReportDataCell(12, mattersLine.CommissionPercentage?.ToString("P2"), mattersLine.CommissionPercentage));
                            line.DataCells.Add(new ReportDataCell(13, mattersLine.CommissionAmount?.ToString("C2"), mattersLine.CommissionAmount));
                            line.DataCells.Add(new ReportDataCell(14, mattersLine.TotalRevenueAmount?.ToString("C2"), mattersLine.TotalRevenueAmount));
                        }
                        else
                        {
                            // invoice
                            // =============
                            line.DataCells.Add(new ReportDataCell(0, mattersLine.InvoiceNumber?.ToString(), mattersLine.InvoiceNumber));
                            line.DataCells.Add(new ReportDataCell(1, mattersLine.InvoiceDate?.ToString("MM/dd/yy"), mattersLine.InvoiceDate));
                            line.DataCells.Add(new ReportDataCell(2, mattersLine.InvoiceTotalAmount?.ToString("C2"), mattersLine.InvoiceTotalAmount));
                            line.DataCells.Add(new ReportDataCell(3, mattersLine.InvoiceTotalFees?.ToString("C2"), mattersLine.InvoiceTotalFees));
                            line.DataCells.Add(new ReportDataCell(4, mattersLine.InvoiceTotalExpenses?.ToString("C2"), mattersLine.InvoiceTotalExpenses));
                            line.DataCells.Add(new ReportDataCell(5, mattersLine.InvoiceTotalCollected?.ToString("C2"), mattersLine.InvoiceTotalCollected));
                            line.DataCells.Add(new ReportDataCell(6, mattersLine.InvoiceTotalFeesCollected?.ToString("C2"), mattersLine.InvoiceTotalFeesCollected));
                            line.DataCells.Add(new ReportDataCell(7, mattersLine.InvoiceTotalExpensesCollected?.ToString("C2"), mattersLine.InvoiceTotalExpensesCollected));
                            line.DataCells.Add(new ReportDataCell(8, mattersLine.ProfessionalFeesAmount?.ToString("C2"), mattersLine.ProfessionalFeesAmount));
                            line.DataCells.Add(new ReportDataCell(9, mattersLine.ProfessionalFeesAllocated?.ToString("C2"), mattersLine.ProfessionalFeesAllocated));
                            line.DataCells.Add(new ReportDataCell(10, mattersLine.ProfessionalFeesPercent?.ToString("P2"), mattersLine.ProfessionalFeesPercent));
                            line.DataCells.Add(new ReportDataCell(11, mattersLine.ProfessionalFeesCollected?.ToString("C2"), mattersLine.ProfessionalFeesCollected));

                            // On nullable values these comparisons are false when either is null,
                            // so the origination cells stay empty unless both are present and
                            // positive. For example, 10% commission on 0 revenue leaves columns 12
                            // and 13 blank.
                            if (mattersLine.CommissionPercentage > 0 && mattersLine.TotalRevenueAmount > 0)
                            {
                                line.DataCells.Add(new ReportDataCell(12, mattersLine.CommissionPercentage?.ToString("P2"), mattersLine.CommissionPercentage));
                                line.DataCells.Add(new ReportDataCell(13, mattersLine.CommissionAmount?.ToString("C2"), mattersLine.CommissionAmount));
                            }
                            line.DataCells.Add(new ReportDataCell(14, mattersLine.TotalRevenueAmount?.ToString("C2"), mattersLine.TotalRevenueAmount));
                        }

                        cGroupHeader.DataRows.Add(line);
                        // Counted once per data row; the matter heading added above this row is
                        // not counted.
                        ret.RowCount++;
                        ret.Report.RecordCount++;
                    }
                    // empty line
                    cGroupHeader.DataRows.Add(new ReportDataRow());

                    ///  client totalrow
                    ///  *******************************
                    var ClientTotalRow1 = new ReportDataRow();
                    // The client total rows hold a label in column 13 and an amount in column 14,
                    // with the client name in column 12 on the first of the three rows.
                    ClientTotalRow1.DataCells.Add(new ReportDataCell(12, client.name, client.name));
                    ClientTotalRow1.DataCells.Add(new ReportDataCell(13, "Production", "Production"));
                    // These amounts come from the client's own total methods over its grouped
                    // rows, not from the class-level helpers.
                    decimal PrososalAmount = client.getTotalFeesCollectedAmount();
                    ClientTotalRow1.DataCells.Add(new ReportDataCell(14, PrososalAmount.ToString("C2"), PrososalAmount));
                    cGroupHeader.DataRows.Add(ClientTotalRow1);

                    var ClientTotalRow2 = new ReportDataRow();
                    ClientTotalRow2.DataCells.Add(new ReportDataCell(13, "Origination", "Origination"));
                    decimal commission = client.getTotalCommissionAmount();
                    ClientTotalRow2.DataCells.Add(new ReportDataCell(14, commission.ToString("C2"), commission));
                    cGroupHeader.DataRows.Add(ClientTotalRow2);

                    var ClientTotalRow3 = new ReportDataRow();
                    ClientTotalRow3.DataCells.Add(new ReportDataCell(13, "Total", "Total"));
                    decimal ClientTotalAmount = client.getTotalAmount();
                    ClientTotalRow3.DataCells.Add(new ReportDataCell(14, ClientTotalAmount.ToString("C2"), ClientTotalAmount));
                    cGroupHeader.DataRows.Add(ClientTotalRow3);

                    pGroupHeader.DataRows.Add(cGroupHeader);
                }

                ///  prof totalrow
                ///  *******************************
                var ProfTotalRow1 = new ReportDataRow();
                // Professional totals repeat the client layout one level up, using the
                // professional's own total methods over all of that professional's rows.
                ProfTotalRow1.DataCells.Add(new ReportDataCell(12, professional.name, professional.name));
                ProfTotalRow1.DataCells.Add(new ReportDataCell(13, "Production", "Production"));
                decimal PrososalAmountProf = professional.getTotalFeesCollectedAmount();
                ProfTotalRow1.DataCells.Add(new ReportDataCell(14, PrososalAmountProf.ToString("C2"), PrososalAmountProf));
                pGroupHeader.DataRows.Add(ProfTotalRow1);

                var ProfTotalRow2 = new ReportDataRow();
                ProfTotalRow2.DataCells.Add(new ReportDataCell(13, "Origination", "Origination"));
                decimal commissionProf = professional.getTotalCommissionAmount();
                ProfTotalRow2.DataCells.Add(new ReportDataCell(14, commissionProf.ToString("C2"), commissionProf));
                pGroupHeader.DataRows.Add(ProfTotalRow2);

                var ProfTotalRow3 = new ReportDataRow();
                ProfTotalRow3.DataCells.Add(new ReportDataCell(13, "Total", "Total"));
                decimal ProfTotalAmount = professional.getTotalAmount();
                ProfTotalRow3.DataCells.Add(new ReportDataCell(14, ProfTotalAmount.ToString("C2"), ProfTotalAmount));
                pGroupHeader.DataRows.Add(ProfTotalRow3);

                ret.Report.ReportData.Add(pGroupHeader);
            }

            ///  totalrow
            ///  *******************************
            var TotalRow1 = new ReportDataRow();
            // Final totals use the class-level helpers over all reportLines, so they span every
            // professional and client in the result.
            TotalRow1.DataCells.Add(new ReportDataCell(12, "Final Total", "Final Total"));
            TotalRow1.DataCells.Add(new ReportDataCell(13, "Production", "Production"));
            decimal TotalAmount = getTotalFeesCollectedAmount();
            TotalRow1.DataCells.Add(new ReportDataCell(14, TotalAmount.ToString("C2"), TotalAmount));
            ret.Report.ReportData.Add(TotalRow1);

            var TotalRow2 = new ReportDataRow();
            TotalRow2.DataCells.Add(new ReportDataCell(13, "Origination", "Origination"));
            decimal totalCommission = getTotalCommissionAmount();
            TotalRow2.DataCells.Add(new ReportDataCell(14, totalCommission.ToString("C2"), totalCommission));
            ret.Report.ReportData.Add(TotalRow2);

            var TotalExpensesRow = new ReportDataRow();
            TotalExpensesRow.DataCells.Add(new ReportDataCell(13, "Expenses", "Expenses"));
            decimal TotalExpenseCollected = this.TotalExpenseCollected;
            TotalExpensesRow.DataCells.Add(new ReportDataCell(14, TotalExpenseCollected.ToString("C2"), TotalExpenseCollected));
            ret.Report.ReportData.Add(TotalExpensesRow);

            var TotalRow3 = new ReportDataRow();
            TotalRow3.DataCells.Add(new ReportDataCell(13, "Grand Total", "Grand Total"));
            // Comes from getTotalAmount, so it equals the Production, Origination and Expenses
            // rows above added together.
            decimal GrandTotalAmount = getTotalAmount();
            TotalRow3.DataCells.Add(new ReportDataCell(14, GrandTotalAmount.ToString("C2"), GrandTotalAmount));
            ret.Report.ReportData.Add(TotalRow3);

            return ret;
        }
        #endregion // Translation
    }
}
