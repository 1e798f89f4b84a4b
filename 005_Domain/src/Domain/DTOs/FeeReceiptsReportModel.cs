/*
 * Builds the fee receipts report. GetReport fills reportSections from the request manager using
 * the filter, and GetStaffSummary then merges every section's allocation lines into one line per
 * timekeeper. TranslateToReport runs both in that order from a JSON filter and lays the results
 * out as a grouped ReportInfo. Each section becomes a group with one row per allocation line,
 * followed by Total, Less Task and Total Net Task rows; a grand total, a Staff Summary group and a
 * second grand total come after. The filter, sections and summary are held in public fields shared
 * by these steps.
 */
using Domain.Abstract;
using MesaUtilities;
using Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Domain.DTOs
{
    public class FeeReceiptsReportModel : ILegacyReportAdapter
    {
        /// <summary>
        /// Filter read and adjusted in place by GetReport; TranslateToReport replaces it with one
        /// deserialized from JSON.
        /// </summary>
        public RevenueAndCommissionsReportFilter filter;
        /// <summary>
        /// Filled by GetReport and read by GetStaffSummary and TranslateToReport, so GetReport must
        /// run first.
        /// </summary>
        public List<FeeReceiptGroupSection> reportSections;
        public List<FeeReceiptPaymentAllocationLine> staffSummaryLines;

        ICBRequestManager _requestManager;
        public bool Print { get; set; }
        public string filtersText = "";
        private CBInfo CBSettings;

        public FeeReceiptsReportModel()
        {
            Print = false;
        }

        public FeeReceiptsReportModel(ICBRequestManager requestManager, RevenueAndCommissionsReportFilter filterVal, CBInfo cbSettings) {
            filter = filterVal;
            _requestManager = requestManager;
            Print = false;
            CBSettings = cbSettings;
        }

        public FeeReceiptsReportModel(ICBRequestManager requestManager, RevenueAndCommissionsReportFilter filterVal)
        {
            filter = filterVal;
            _requestManager = requestManager;
            Print = false;
        }

        public void GetReport()
        {
            // A given end date, normally midnight, is moved to one second before the next midnight
            // so the whole end day is included. The change is made on the filter itself, so each
            // further call moves it again.
            if (filter.paymentReceivedDateEnd.HasValue)
            {
                filter.paymentReceivedDateEnd = filter.paymentReceivedDateEnd.Value.AddDays(1).AddSeconds(-1);
            }
            else if (!filter.paymentReceivedDateEnd.HasValue)
            {
                // Without an end date the range stops at midnight at the start of today, since
                // DateTime.Today carries no time of day.
                filter.paymentReceivedDateEnd = DateTime.Today;
            }
            if (!filter.paymentReceivedDateStart.HasValue)
            {
                // A missing start date is replaced with a fixed early date so the range always has
                // a lower bound.
                filter.paymentReceivedDateStart = new DateTime(1753, 1, 1);
            }
            reportSections = new List<FeeReceiptGroupSection>();
            FeeReceiptGroupSection[] unsortedReportSections = _requestManager.GetFeeReceiptReportData(filter);
            reportSections.AddRange(unsortedReportSections);

            // Only the first section whose originator names include "None" is kept in tempNone;
            // RemoveAll below removes every such section, so any further ones are dropped rather
            // than moved.
            FeeReceiptGroupSection tempNone= new FeeReceiptGroupSection();
            bool noneExists= false;

            //getting "None" section
            foreach (FeeReceiptGroupSection s in reportSections)
            {
                if (s.originatorGroup.originatorsNames.Contains("None"))
                {
                    tempNone = s;
                    noneExists = true;
                    break;
                }
            }

            if (noneExists)
            { 
                // Removing and re-adding places the "None" section after all other sections, which
                // keep the order returned by the request manager.
                reportSections.RemoveAll(c => c.originatorGroup.originatorsNames.Contains("None"));
                //adding "None" section to the last index
                reportSections.Add(tempNone);
            }
        }

        public void GetStaffSummary()
        {
            // Lines for the same timekeeper across sections are summed, keeping the grpId of the
            // first one and sorting by timekeeper: A 100, B 50 and A 25 become A 125 and B 50.
            staffSummaryLines = new List<FeeReceiptPaymentAllocationLine>();

            //adding all reportData allocation lines
            foreach (FeeReceiptGroupSection s in reportSections)
            {
                staffSummaryLines.AddRange(s.allocationLines);
            }
            //merging line to the same timeKeeper
            staffSummaryLines = staffSummaryLines.GroupBy(l => l.timeKeeper).Select(cl => new FeeReceiptPaymentAllocationLine(cl.Key,cl.Sum(c => c.amount),cl.First().grpId)).OrderBy(x=>x.timeKeeper).ToList();
        }

        /// <summary>
        /// Runs GetReport and then GetStaffSummary on the deserialized filter before building rows,
        /// so both are built fresh for this call.
        /// </summary>
        public ReportInfo TranslateToReport(ICBRequestManager requestManager, string filters)
        {
            filter = JsonConvert.DeserializeObject<RevenueAndCommissionsReportFilter>(filters);
            _requestManager = requestManager;
            Print = true;
            GetReport();
            GetStaffSummary();

            ReportInfo ri = new ReportInfo();
            //General Section
            ri.Report.Name = "Fee Receipts Report";
            ri.Report.ShowSummary = false;
            // Columns are numbered 0 to 4 and data cells refer to them by that number; C2 formats
            // currency and P2 a percentage.
            ri.Report.Columns.Add(new ReportColumn("Originating Staff", "TEXT", 0,null,0,false,"",0,-1,true,""));
            ri.Report.Columns.Add(new ReportColumn("Task Staff", "TEXT", 1, null, 0, false, "",0,-1,true,""));
            ri.Report.Columns.Add(new ReportColumn("Fee Receipt", "DECIMAL", 2, null, 0, false, "C2",0, -1, true, ""));
            ri.Report.Columns.Add(new ReportColumn("% of Originating Fees", "DECIMAL", 3, null, 0, false, "P2",0, -1, true, ""));
            ri.Report.Columns.Add(new ReportColumn("% of Total Fess", "DECIMAL", 4, null, 0, false, "P2", 0,-1, true, ""));

            // A single group level, keyed on column 0, wraps each originator section and the staff
            // summary with a header and their records.
            ReportGroup reportGroup = new ReportGroup();
            reportGroup.GroupLevel = 1;
            reportGroup.GroupLevelId = 1;
            reportGroup.GroupLabel = "Originating Staff";
            reportGroup.ColumnId = 0;
            reportGroup.ShowGroupHeader = true;
            reportGroup.ShowGroupFooter = false;
            reportGroup.ShowGroupRecords = true;
            reportGroup.FirstVisibleColumnIsInGroupFooter = true;
            ri.Report.ReportGroupData.Add(reportGroup);

            // The grand total is the sum of section totals, and both grand total rows below use it
            // rather than the staff summary amounts.
            decimal grandTotalDueOriginatingOnly = reportSections.Sum(a => a.total);
            foreach (FeeReceiptGroupSection section in reportSections)
            {
                ReportDataRow reportDataRow = new ReportDataRow();
                // RowCount counts every row built, group headers included, and gives group rows
                // their RowId; RecordCount counts only child rows.
                reportDataRow.RowId = ri.RowCount;
                reportDataRow.GroupLevelId = (int)reportGroup.GroupLevelId;
                ri.RowCount++;
                reportDataRow.GroupHeaderContent = section.originatorGroup.originatorsDisplayString;        

                foreach (FeeReceiptPaymentAllocationLine line in section.allocationLines)
                {
                    ReportDataRow reportDataRow2 = new ReportDataRow();
                    reportDataRow2.DataCells.Add(new ReportDataCell(1, line.timeKeeper, line.timeKeeper, null));
                    reportDataRow2.DataCells.Add(new ReportDataCell(2, line.amount.ToString("C2"), line.amount, null));
                    // percentOfOriginatingFee is passed as both text and value without further
                    // formatting here.
                    reportDataRow2.DataCells.Add(new ReportDataCell(3, line.percentOfOriginatingFee, line.percentOfOriginatingFee, null));
                    
                    reportDataRow.DataRows.Add(reportDataRow2);
                    ri.Report.RecordCount++;
                    ri.RowCount++;
                }

                ReportDataRow totalReportDataRow = new ReportDataRow();
                // Share of the grand total, guarded against a zero total: a section total of 250
                // out of 1000 gives 0.25, shown as 25.00%.
                string totalPercentOfGrandTotal = (grandTotalDueOriginatingOnly == 0 ? 0m : section.total / grandTotalDueOriginatingOnly).ToString("0.00%");
                totalReportDataRow.DataCells.Add(new ReportDataCell(1, "Total", "Total", null));
                totalReportDataRow.DataCells.Add(new ReportDataCell(2, section.total.ToString("C2"), section.total, null));
                totalReportDataRow.DataCells.Add(new ReportDataCell(4, totalPercentOfGrandTotal, totalPercentOfGrandTotal, null));
                reportDataRow.DataRows.Add(totalReportDataRow);
                ri.Report.RecordCount++;
                ri.RowCount++;

                ReportDataRow lessTaskReportDataRow = new ReportDataRow();
                decimal lessTaskTotalVal = 0;
                // Less Task applies only to a section with one originator who also appears as a
                // timekeeper in it, and Single throws if that timekeeper has more than one line;
                // otherwise the value stays 0.
                if (section.originatorGroup.originatorsNames.Count == 1)
                {
                    string oriName = section.originatorGroup.originatorsNames.First();
                    if (section.allocationLines.Select(x => x.timeKeeper).ToList().Contains(oriName))
                    {
                        lessTaskTotalVal = section.allocationLines.Where(x => x.timeKeeper.Equals(oriName)).Select(y=>y.amount).Single();
                    }
                }
                lessTaskReportDataRow.DataCells.Add(new ReportDataCell(1, "Less Task", "Less Task", null));
                lessTaskReportDataRow.DataCells.Add(new ReportDataCell(2, lessTaskTotalVal.ToString("C2"), lessTaskTotalVal, null));
                reportDataRow.DataRows.Add(lessTaskReportDataRow);
                ri.Report.RecordCount++;
                ri.RowCount++;

                lessTaskReportDataRow = new ReportDataRow();
                // Net of the originator's own work: a total of 250 with 100 from the originator
                // gives 150.
                decimal totalNetTask = section.total - lessTaskTotalVal;
                lessTaskReportDataRow.DataCells.Add(new ReportDataCell(1, "Total Net Task", "Total Net Task", null));
                lessTaskReportDataRow.DataCells.Add(new ReportDataCell(2, totalNetTask.ToString("C2"), totalNetTask, null));
                reportDataRow.DataRows.Add(lessTaskReportDataRow);
                ri.Report.RecordCount++;
                ri.RowCount++;
                ri.Report.ReportData.Add(reportDataRow);
            }

            // The grand total row is added at the top level of ReportData with no RowId or group
            // level set.
            ReportDataRow totalReportDataRow1 = new ReportDataRow();
            totalReportDataRow1.DataCells.Add(new ReportDataCell(1, "Grand Total", "Grand Total", null));
            totalReportDataRow1.DataCells.Add(new ReportDataCell(2, grandTotalDueOriginatingOnly.ToString("C2"), grandTotalDueOriginatingOnly, null));
            ri.Report.ReportData.Add(totalReportDataRow1);
            ri.RowCount++;

            //Staff Summary
            ReportDataRow reportDataRow3 = new ReportDataRow();
            reportDataRow3.RowId = ri.RowCount;
            reportDataRow3.GroupLevelId = (int)reportGroup.GroupLevelId;
            ri.RowCount++;
            reportDataRow3.GroupHeaderContent = "Staff Summary";

            foreach (FeeReceiptPaymentAllocationLine line in staffSummaryLines)
            {
                ReportDataRow reportDataRow4 = new ReportDataRow();
                // Staff names go in column 0 here, the group column, while section lines put the
                // timekeeper in column 1.
                reportDataRow4.DataCells.Add(new ReportDataCell(0, line.timeKeeper, line.timeKeeper, null));
                reportDataRow4.DataCells.Add(new ReportDataCell(2, line.amount.ToString("C2"), line.amount, null));
                reportDataRow3.DataRows.Add(reportDataRow4);
                ri.Report.RecordCount++;
                ri.RowCount++;
            }
            ri.Report.ReportData.Add(reportDataRow3);

            // The same grand total is repeated after the staff summary.
            totalReportDataRow1 = new ReportDataRow();
            totalReportDataRow1.DataCells.Add(new ReportDataCell(0, "Grand Total", "Grand Total", null));
            totalReportDataRow1.DataCells.Add(new ReportDataCell(2, grandTotalDueOriginatingOnly.ToString("C2"), grandTotalDueOriginatingOnly, null));
            ri.Report.ReportData.Add(totalReportDataRow1);
            ri.RowCount++;

            return ri;
        }
    }
}
