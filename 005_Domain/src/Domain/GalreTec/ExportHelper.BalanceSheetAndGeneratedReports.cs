/*
 * Builds Excel or CSV exports with Syncfusion XlsIO for three kinds of account report: a
 * general-ledger listing with opening and running balances, a balance sheet, and a generic
 * column-and-group report. The writers share a worksheet and a row cursor currRow passed by ref.
 * Helpers write at the current row, and callers step past rows or leave blank rows with currRow++,
 * so the order of calls sets the layout. The public Create methods make an engine and workbook,
 * call PrepareDownloadDetails, and build fonts only when _getCSV is false. They then write the
 * rows and hand the engine, workbook and memory stream to ConcludeWorkbook. Amounts go through
 * AddAmountCellToRow, using format "C" or num depending on showCurrSymbol.
 */
using RestSharp;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using MesaUtilities;
using static MesaUtilities.NorleNiaBase;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        /// <summary>
        /// Writes one general-ledger block per account that appears in both lineItems and
        /// openingBalInfo. Each block has a name row, a Beginning Balance row, one row per dated
        /// transaction with its amount in column 7 and running balance in column 8, and a Total
        /// row. It then recurses into the collected child lines one level deeper. Example: opening
        /// balance 100 and amounts 50 and -20 give running balances 150 and 130, so the Total row
        /// shows 30 in column 7 and 130 in column 8.
        /// </summary>
        private void GLReport_AddChildLineItems(ref IWorksheet worksheet, ref int currRow, List<AccountReportWithSubAccountsLineItem> lineItems, List<AccountOpeningBal> openingBalInfo, int hierarchyLevel, IFont boldFont = null, bool showCurrSymbol = true)
        {
            // totalRowBalance mirrors runningTotalBalance so the Total row can show the balance
            // after the last item. Each chosen account has at least one line item, so the value is
            // always reassigned before the Total row and never carries over from the previous
            // account.
            decimal totalRowBalance = 0, runningTotalBalance = 0;
            string totAmount = "";
            // The opening-balance filter below follows the order of openingBalInfo, so blocks
            // appear in that order rather than line-item order. An account with line items but no
            // opening-balance entry gets no block.
            List<int> accountIds = lineItems.Select(x => x.AccountId).Distinct().ToList();
            //select the opening bal info from account ids
            var selectedOpeningBalInfo = openingBalInfo.Where(x => accountIds.Contains(x.AccountId)).ToList();
            List<AccountReportWithSubAccountsLineItem> childParents = new List<AccountReportWithSubAccountsLineItem>();
            foreach (var acctInfo in selectedOpeningBalInfo)
            {
                // Child lines of every item for this account collect here and are written
                // afterwards as nested account blocks.
                List<AccountReportWithSubAccountsLineItem> childList = new List<AccountReportWithSubAccountsLineItem>();
                //get beginning balance
                runningTotalBalance = openingBalInfo.Where(a => a.AccountId == acctInfo.AccountId).Select(a => a.Balance).FirstOrDefault();

                //order by no of childlines, child lines are not displayed only need them for the opening balance
                childParents = lineItems.Where(a => a.AccountId == acctInfo.AccountId).OrderBy(c => c.ChildLines.Count).ToList();
                //get total
                if (showCurrSymbol)
                {
                    // Sum of the account's own line amounts, excluding the opening balance,
                    // preformatted as text for the Total row.
                    totAmount = childParents.Select(x => x.Amount).Sum().ToString("C");
                }
                else
                {
                    totAmount = childParents.Select(x => x.Amount).Sum().ToString("N");
                }

                // Account name row, with column 1 indented by the current hierarchy level.
                AddRowToSheet(ref worksheet, ref currRow, new List<string>() { acctInfo.AccountName }, boldFont, false);
                int startCol = 1;
                IndentCell(ref worksheet, startCol, currRow, hierarchyLevel);
                currRow++;
                // The opening balance goes in column 8, the same column as the running balance on
                // the transaction rows.
                AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Beginning Balance" }, boldFont, false);
                var totalCell = worksheet.Range[currRow, 8];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref totalCell, acctInfo.Balance, acctInfo.BalanceString, null, "C");
                }
                else
                {
                    AddAmountCellToRow(ref totalCell, acctInfo.Balance, acctInfo.BalanceString, null, num);
                }
                int startColumn = 1;
                IndentCell(ref worksheet, startColumn, currRow, 2);
                currRow++;
                foreach (AccountReportWithSubAccountsLineItem item in childParents)
                {
                    // Every item moves the running balance, printed or not, so undated lines still
                    // count in the closing balance on the Total row.
                    totalRowBalance = runningTotalBalance = runningTotalBalance + item.Amount;
                    // This compares text, so it only matches a date string written in the current
                    // culture's short date format; matching lines are not printed.
                    if (item.TransactionDate != DateTime.MinValue.ToShortDateString())
                    {
                        List<string> values = new List<string>() {
                            item.TransactionType,
                            item.TransactionDate,
                            item.Payee,
                            item.RefNumber,
                            item.TransactionNotes,
                            item.Account
                        };
                        AddRowToSheet(ref worksheet, ref currRow, values, null, false);
                        IndentCell(ref worksheet, startCol, currRow, 2);
                        // Six text values fill columns 1 to 6, so values.Count + 1 is column 7 for
                        // the amount and values.Count + 2 is column 8 for the running balance.
                        // This matches the fixed columns used by the Beginning Balance and Total
                        // rows.
                        totalCell = worksheet.Range[currRow, values.Count + 1];

                        if (showCurrSymbol)
                        {
                            AddAmountCellToRow(ref totalCell, item.Amount, item.AmountString, null, "C");
                        }
                        else
                        {
                            AddAmountCellToRow(ref totalCell, item.Amount, item.AmountString, null, num);
                        }
                        totalCell = worksheet.Range[currRow, values.Count + 2];

                        if (showCurrSymbol)
                        {
                            AddAmountCellToRow(ref totalCell, runningTotalBalance, runningTotalBalance.ToString("C"), null, "C");
                        }
                        else
                        {
                            AddAmountCellToRow(ref totalCell, runningTotalBalance, runningTotalBalance.ToString(), null, num);
                        }
                        currRow++;
                    }
                    // Child lines are gathered from every item, including unprinted ones.
                    if (!CollectionIsNullOrEmpty(item.ChildLines))
                    {
                        childList.AddRange(item.ChildLines);
                    }
                }

                // Total row: column 7 gets the account's amount sum with the preformatted
                // totAmount text, and column 8 gets the closing running balance.
                AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Total " + acctInfo.AccountName }, null, false);

                totalCell = worksheet.Range[currRow, 7];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref totalCell, childParents.Select(x => x.Amount).Sum(), totAmount, boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref totalCell, childParents.Select(x => x.Amount).Sum(), totAmount, boldFont, num);
                }

                IndentCell(ref worksheet, startCol, currRow, 2);
                totalCell = worksheet.Range[currRow, 8];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref totalCell, totalRowBalance, totalRowBalance.ToString("C"), boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref totalCell, totalRowBalance, totalRowBalance.ToString(), boldFont, num);
                }
                currRow++;

                // Child blocks are written right after this account's Total row, one level deeper,
                // with one recursive call per distinct child account id in first-seen order.
                if (childList != null && childList.Count() > 0)
                {
                    hierarchyLevel++;
                    foreach (var accId in childList.Select(acc => acc.AccountId).Distinct().ToList())
                    {
                        List<AccountReportWithSubAccountsLineItem> lineItemsList = childList.Where(x => x.AccountId == accId).ToList();

                        if (showCurrSymbol)
                        {
                            var childTotAmount = lineItemsList.Select(x => x.Amount).Sum().ToString("C");
                            // The full openingBalInfo is passed down so child accounts find their
                            // own beginning balances; a child account with no entry there prints
                            // nothing.
                            GLReport_AddChildLineItems(ref worksheet, ref currRow, lineItemsList, openingBalInfo, hierarchyLevel, boldFont, showCurrSymbol);
                        }
                        else
                        {
                            var childTotAmount = lineItemsList.Select(x => x.Amount).Sum().ToString("N");
                            GLReport_AddChildLineItems(ref worksheet, ref currRow, lineItemsList, openingBalInfo, hierarchyLevel, boldFont, showCurrSymbol);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create the export for BalanceSheet report data.
        /// </summary>
        /// <param name="memoryStream">the memory stream to which the file will be written</param>
        /// <param name="report">the arguments for the report</param>
        /// <param name="endDate">the date of the report</param>
        public void CreateBalanceSheetExport(ref MemoryStream memoryStream, BalanceSheetReport report, string endDate, out string contentType, out string fileExt, bool showCurrSymbol)
        {
            // Engine and workbook live for the whole method and are passed, with memoryStream, to
            // ConcludeWorkbook at the end.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication excel = excelEngine.Excel;
            excel.DefaultVersion = ExcelVersion.Excel2010;

            IWorkbook workbook = excel.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            IFont titleFont = null;
            IFont boldFont = null;

            int currRow = 1;
            // startCol is passed to the section and total-row helpers as their column-span
            // argument, while totalLabelColSpan sets the width of the title and as-of merges.
            int startCol = 4;
            int totalLabelColSpan = 5;

            worksheet.Name = "Balance Sheet";

            PrepareDownloadDetails(out contentType, out fileExt);
            // Fonts exist only for Excel output; in CSV mode titleFont and boldFont stay null and
            // are passed on as null.
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            PrintMergedLineAndAdvance(ref worksheet, ref currRow, worksheet.Name, totalLabelColSpan, titleFont);
            string asOfLabel = string.Format("As of {0}", endDate);
            MergeCellsInRow(ref worksheet, ref currRow, asOfLabel, 1, totalLabelColSpan, boldFont, false, false);
            currRow++;

            // Assets and Liabilities sections each get a blank row after them. All Equities and
            // ProfitAndLoss sections run on under the single Equities header with no spacing.
            InsertAccountReportSectionHeader(ref worksheet, ref currRow, "Assets", titleFont, boldFont);
            foreach (BalanceSheetSection section in report.Assets)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref currRow, section, startCol, boldFont, showCurrSymbol);
                currRow++;
            }

            InsertAccountReportSectionHeader(ref worksheet, ref currRow, "Liabilities", titleFont, boldFont);
            foreach (BalanceSheetSection section in report.Liabilities)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref currRow, section, startCol, boldFont, showCurrSymbol);
                currRow++;
            }

            InsertAccountReportSectionHeader(ref worksheet, ref currRow, "Equities", titleFont, boldFont);
            foreach (BalanceSheetSection section in report.Equities)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref currRow, section, startCol, boldFont, showCurrSymbol);
            }

            foreach (BalanceSheetSection section in report.ProfitAndLoss)
            {
                BalanceSheet_PopulateSection(ref worksheet, ref currRow, section, startCol, boldFont, showCurrSymbol);
            }
            currRow++;

            // The equity total includes profit and loss: for example, equity sections of 500 and
            // 200 plus a profit-and-loss total of 50 give 750.
            var equityTotalPlusRetainedEarnings = report.Equities.Sum(a => a.SectionTotal) + report.ProfitAndLoss.Sum(a => a.SectionTotal);

            AddTotalRowAndAdvance(ref worksheet, ref currRow, "Total: Equity", equityTotalPlusRetainedEarnings, startCol, boldFont, false, true, showCurrSymbol);
            currRow++;
            // Grand totals are taken as given from report.TotalLeftSide and report.TotalRightSide,
            // not recomputed from the sections written above.
            AddTotalRowAndAdvance(ref worksheet, ref currRow, "Grand Total: Assets", report.TotalLeftSide, startCol, boldFont, false, true, showCurrSymbol);
            AddTotalRowAndAdvance(ref worksheet, ref currRow, "Grand Total: Liabilities & Equity", report.TotalRightSide, startCol, boldFont, false, true, showCurrSymbol);

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Writes a section heading. currRow is bumped before the label and again after it. The
        /// label is merged across 4 columns, then comes a row of the five column titles used by
        /// BalanceSheet_AddLineItems, shaded light gray in Excel output. currRow is left on the row
        /// after the titles.
        /// </summary>
        private void InsertAccountReportSectionHeader(ref IWorksheet worksheet, ref int currRow, string label, IFont headerFont = null, IFont boldFont = null)
        {
            currRow++;
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, label, 4, headerFont);
            currRow++;
            AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Section", "Account Number", "Account", "Parent Account", "Amount" }, boldFont, false);
            if (!_getCSV)
            {
                worksheet.Range[currRow, 1, currRow, 5].CellStyle.Color = Color.LightGray;
            }
            currRow++;
        }

        /// <summary>
        /// Uses the subtype name for trust subtypes and the type name otherwise. That text fills
        /// column 1 of every line and labels the section's Total row, which carries SectionTotal.
        /// The totalLabelColSpan parameter receives the caller's startCol.
        /// </summary>
        private void BalanceSheet_PopulateSection(ref IWorksheet worksheet, ref int currRow, BalanceSheetSection section, int totalLabelColSpan, IFont boldFont = null, bool showCurrSymbol = true)
        {
            string sectionHeader = section.IsTrustSubtype ? section.SubtypeName : section.TypeName;
            BalanceSheet_AddLineItems(ref worksheet, ref currRow, sectionHeader, section.Items, 1, boldFont, showCurrSymbol);
            AddTotalRowAndAdvance(ref worksheet, ref currRow, "Total: " + sectionHeader, section.SectionTotal, totalLabelColSpan, boldFont, true, false, showCurrSymbol);
        }

        /// <summary>
        /// Writes each item as section, account number, name and parent in columns 1 to 4, with its
        /// amount in column 5 and column 2 indented by hierarchyLevel. An item with ChildLines is
        /// followed by its children one level deeper and then a bold Total row carrying
        /// item.TotalAmount.
        /// </summary>
        private void BalanceSheet_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, IList<AccountReportWithSubAccountsLineItem> items, int hierarchyLevel, IFont boldFont, bool showCurrSymbol)
        {
            int startCol = 2;
            foreach (var item in items)
            {
                List<string> values = new List<string>() {
                    sectionName,
                    item.AccountNumber,
                    item.AccountName,
                    item.ParentAccountName
                };
                AddRowToSheet(ref worksheet, ref currRow, values, null, false);
                IndentCell(ref worksheet, startCol, currRow, hierarchyLevel);
                var amountCell = worksheet.Range[currRow, values.Count + 1];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref amountCell, item.Amount, item.AmountString, null, "C");
                }
                else
                {
                    AddAmountCellToRow(ref amountCell, item.Amount, item.AmountString, null, num);
                }
                currRow++;
                // The ++ before recursion and the -- after it leave hierarchyLevel unchanged for
                // the next sibling. The Total row is indented at the parent's level; for example,
                // a level-1 parent has level-2 children and a level-1 total.
                if (!CollectionIsNullOrEmpty(item.ChildLines))
                {
                    hierarchyLevel++;
                    BalanceSheet_AddLineItems(ref worksheet, ref currRow, sectionName, item.ChildLines, hierarchyLevel, boldFont, showCurrSymbol);
                    List<string> childValues = new List<string>() { "", "", "Total: " + item.AccountName, "" }; // the last value is reserved for total amount row
                    AddRowToSheet(ref worksheet, ref currRow, childValues, boldFont, false);

                    // childValues.Count + 1 is column 5, the same Amount column the item rows use.
                    var totalCell = worksheet.Range[currRow, childValues.Count + 1];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref totalCell, item.TotalAmount, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref totalCell, item.TotalAmount, "", boldFont, num);
                    }
                    hierarchyLevel--;
                    IndentCell(ref worksheet, startCol, currRow, hierarchyLevel);
                    currRow++;
                }
            }
        }

        /// <summary>
        /// Create the export for ReportInfo data.
        /// </summary>
        /// <param name="memoryStream">the memory stream to which the file will be written</param>
        /// <param name="reportInfo">the arguments for the generated report data and headers</param>
        public void CreateGeneratedReportExport(ref MemoryStream memoryStream, ReportInfo reportInfo, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication excel = excelEngine.Excel;
            excel.DefaultVersion = ExcelVersion.Excel2010;

            IWorkbook workbook = excel.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            IFont titleFont = null;
            IFont boldFont = null;

            int currRow = 1;
            int numColumns = 0;

            // Read on every export, with true passed as the default value.
            bool showCurrSymbol = _requestManager.GetServerSettingBool("ShowCurrencySymbolOnAccountingReports", true);

            PrepareDownloadDetails(out contentType, out fileExt);
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            // With no report, only the download details are set, and a workbook with an empty
            // sheet is still concluded into the stream.
            if (reportInfo != null && reportInfo.Report != null)
            {
                List<ReportColumn> columns = reportInfo.Report.Columns;
                List<ReportDataRow> dataRows = reportInfo.Report.ReportData;
                List<ReportGroup> groupData = reportInfo.Report.ReportGroupData;
                List<ReportDataCell> footerData = reportInfo.Report.ReportFooterCells;

                // Each listed character becomes an underscore; for example, "Sales: Q1/Q2" becomes
                // "Sales__Q1_Q2".
                worksheet.Name = reportInfo.Report.Name.Replace(" ", "_").Replace(".", "_").Replace("<", "_").Replace(">", "_")
                                    .Replace(":", "_").Replace("\\", "_").Replace("/", "_").Replace("<", "_")
                                    .Replace("|", "_").Replace("?", "_").Replace("*", "_").Replace("\"", "_"); // worksheet names cannot contain these special characters
                // save columns where visible = true, groupable false/NULL to List (non-group columns)
                List<ReportColumn> visibleColumns = columns.Where(a => a.Visible && (!a.Groupable)).OrderBy(a => a.ColumnOrder).ToList();
                // numColumns is the merge width for the title, summary, header, group header and
                // footer lines. Data rows fill columns 1 to numColumns in ColumnOrder.
                numColumns = visibleColumns.Count;

                // set report title
                PrintMergedLineAndAdvance(ref worksheet, ref currRow, reportInfo.Report.Name, numColumns, titleFont);

                //set summary content
                if (reportInfo.Report.ShowSummary && !string.IsNullOrEmpty(reportInfo.Report.Summary))
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref currRow, reportInfo.Report.Summary, numColumns, null);
                }

                //set report header content
                if (reportInfo.Report.ShowReportHeader && !string.IsNullOrEmpty(reportInfo.Report.ReportHeaderContent))
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref currRow, reportInfo.Report.ReportHeaderContent, numColumns, null);
                }
                currRow++;

                // insert heading row for non-group columns
                for (int i = 0; i < visibleColumns.Count; i++)
                {
                    int colNum = i + 1;
                    ReportColumn aggregateColumn = visibleColumns[i];
                    IRange cell = worksheet.Range[currRow, colNum];
                    cell.Text = aggregateColumn.Label;
                    // boldFont is only read inside this check, where it was created, so CSV mode
                    // never touches the null font.
                    if (!_getCSV)
                    {
                        cell.CellStyle.Color = System.Drawing.Color.Silver;
                        cell.CellStyle.Font.Bold = boldFont.Bold;
                        cell.CellStyle.Font.Size = boldFont.Size;

                        // A column's own color replaces the silver default.
                        if (aggregateColumn.Color != null)
                        {
                            //added this for saved reporting, allows column color to be reflected in export
                            cell.CellStyle.Color = aggregateColumn.Color.Value;
                        }
                        cell.HorizontalAlignment = GeneratedReport_GetAlignment(aggregateColumn.ColumnHeaderAlign);
                    }
                }
                currRow++;

                // all non-group rows
                for (int dataCounter = 0; dataCounter < dataRows.Count; dataCounter++)
                {
                    // Ungrouped rows are written directly. A group row expands into its header,
                    // nested results and footer, followed by a spacer row.
                    if (!dataRows[dataCounter].IsGroup)
                    {
                        // each row of data
                        List<ReportDataCell> currentRow = dataRows[dataCounter].DataCells;

                        IRange excelCell = null;
                        int colNum = 0;
                        ReportDataCell reportCell = null;

                        for (int i = 0; i < visibleColumns.Count; i++)
                        {
                            // A null cell leaves that sheet cell empty. Column numbers come from
                            // the loop index, so later cells stay under their headings.
                            reportCell = GeneratedReport_GetCell(currentRow, visibleColumns[i]);
                            if (reportCell != null)
                            {
                                colNum = i + 1;
                                //create a new range with the row and column ids required
                                excelCell = worksheet.Range[currRow, colNum];
                                GeneratedReport_AddCell(ref excelCell, visibleColumns[i], reportCell, false, null, showCurrSymbol);
                            }
                        }
                        currRow++;
                    }
                    else
                    {
                        // write current group
                        GeneratedReport_GroupHeader(ref worksheet, ref currRow, numColumns, dataRows[dataCounter], groupData, boldFont);
                        GeneratedReport_GroupedResults(ref worksheet, ref currRow, numColumns, columns, dataRows[dataCounter], groupData, boldFont, showCurrSymbol);
                        GeneratedReport_GroupFooter(ref worksheet, ref currRow, columns, dataRows[dataCounter], groupData, boldFont, showCurrSymbol);
                        currRow++; // after each group, add a row to separate them a bit...
                    }
                }
                // A blank row, then footer totals under the visible columns, then optional footer
                // text.
                currRow++;

                // totals
                GeneratedReport_DrawFooter(ref worksheet, ref currRow, visibleColumns, footerData, boldFont, showCurrSymbol);

                //report footer content
                if (!string.IsNullOrEmpty(reportInfo.Report.ReportFooterContent))
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref currRow, reportInfo.Report.ReportFooterContent, numColumns, null);
                }
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// True when at least one group definition has non-empty footer text; false for a null or
        /// empty list.
        /// </summary>
        private bool GeneratedReport_HasGroupFooterText(List<ReportGroup> groupData)
        {
            if (!CollectionIsNullOrEmpty(groupData))
            {
                return groupData.Where(x => (!string.IsNullOrEmpty(x.GroupFooterContent))).Any();
            }
            return false;
        }

        /// <summary>
        /// Returns GroupFooterShow of the first non-groupable column in list order, ignoring
        /// Visible and ColumnOrder. Returns false when either list is null or empty or no column is
        /// non-groupable.
        /// </summary>
        private bool GeneratedReport_FirstVisibleColumnIsInGroupFooter(List<ReportGroup> groupData, List<ReportColumn> columns)
        {
            if ((!CollectionIsNullOrEmpty(groupData)) && (!CollectionIsNullOrEmpty(columns)))
            {
                if (columns.Where(x => !x.Groupable).Any())
                {
                    return columns.Where(x => !x.Groupable).Select(x => x.GroupFooterShow).FirstOrDefault();
                }
            }
            return false;
        }

        /// <summary>
        /// For each group definition with ShowGroupHeader set and a GroupLevelId matching the row,
        /// writes one merged header row, indented by GroupLevel and light gray in Excel output.
        /// With no match, nothing is written and currRow is unchanged.
        /// </summary>
        private void GeneratedReport_GroupHeader(ref IWorksheet worksheet, ref int currRow, int numColumns, ReportDataRow reportData, List<ReportGroup> groupData, IFont boldFont)
        {
            if (!CollectionIsNullOrEmpty(groupData))
            {
                for (int i = 0; i < groupData.Count; i++)
                {
                    if ((groupData[i].ShowGroupHeader) && (groupData[i].GroupLevelId == reportData.GroupLevelId))
                    {
                        MergeCellsInRow(ref worksheet, ref currRow, reportData.GroupHeaderContent, 1, numColumns, boldFont, true, false);
                        if (!_getCSV)
                        {
                            IndentCell(ref worksheet, 1, currRow, groupData[i].GroupLevel);
                            worksheet.Range[currRow, 1, currRow, numColumns].CellStyle.Color = Color.LightGray;
                        }
                        currRow++;
                    }
                }
            }
        }

        /// <summary>
        /// Walks a group row's children depth first. A child with its own DataRows is a subgroup
        /// and gets header, results and footer by recursion. The first child without DataRows hands
        /// the whole parent row to GeneratedReport_ReportResults, and the break ends the loop, so
        /// those rows are written once per group rather than once per child.
        /// </summary>
        private void GeneratedReport_GroupedResults(ref IWorksheet worksheet, ref int currRow, int numColumns, List<ReportColumn> columns, ReportDataRow reportData, List<ReportGroup> groupData, IFont boldFont, bool showCurrSymbol)
        {
            for (int i = 0; i < reportData.DataRows.Count; i++)
            {
                if (reportData.DataRows[i].DataRows.Count > 0)
                {
                    // recursively call for children
                    GeneratedReport_GroupHeader(ref worksheet, ref currRow, numColumns, reportData.DataRows[i], groupData, boldFont);
                    GeneratedReport_GroupedResults(ref worksheet, ref currRow, numColumns, columns, reportData.DataRows[i], groupData, boldFont, showCurrSymbol);
                    GeneratedReport_GroupFooter(ref worksheet, ref currRow, columns, reportData.DataRows[i], groupData, boldFont, showCurrSymbol);
                }
                else
                {
                    // Same visible, non-groupable, ColumnOrder filter as the top-level export, so
                    // leaf rows line up with the heading row.
                    List<ReportColumn> visibleColumns = columns.Where(a => a.Visible && (!a.Groupable)).OrderBy(a => a.ColumnOrder).ToList();
                    GeneratedReport_ReportResults(ref worksheet, ref currRow, visibleColumns, reportData, groupData, showCurrSymbol);
                    break;
                }
            }
        }
    }
}
