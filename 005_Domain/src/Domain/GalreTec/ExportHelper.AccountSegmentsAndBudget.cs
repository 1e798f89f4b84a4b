/*
 * Builds Syncfusion XlsIO workbooks for two reports, a P&L report split by account segment and a
 * GL budget-versus-actual report, and hands each workbook to ConcludeWorkbook together with the
 * caller's memory stream. Both public methods follow the same order. They create an engine, a
 * workbook and its first worksheet, call PrepareDownloadDetails, load title and bold fonts only
 * when _getCSV is false, and write a title row and a date row. They then walk the report sections,
 * threading one row counter (currRow, passed by ref) through every helper so that each writer
 * continues where the last one stopped. The segment report writes one column per segment plus a
 * firm total and inserts grand-total rows after particular section orders. The budget report
 * writes four-column groups per period and recurses through child lines, closing each parent with
 * a "Total" row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MesaUtilities;
using Syncfusion.XlsIO;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        #region Account Segment Report

        /// <summary>
        /// Create an Excel/CSV export of the P&amp;L Account Segment Report
        /// </summary>
        /// <param name="memoryStream">A memory stream to add the export to</param>
        /// <param name="report">The report object</param>
        /// <param name="startDate">Start date filter</param>
        /// <param name="endDate">End date filter</param>
        /// <param name="showCurrSymbol">Boolean to determine if currency symbol should be rendered.</param>
        /// <param name="contentType">An out value that is returned with the correct content type desired for this download</param>
        /// <param name="fileExt">An out value that is returned with the correct file extension for this download</param>
        public void CreatePLAccountSegmentReportExport(ref MemoryStream memoryStream,
            ProfitLossReport report, string startDate, string endDate, int accountSegment,
            out string contentType, out string fileExt, bool showCurrSymbol, bool isCategoryReport)
        {
            // The engine, workbook and worksheet created here are passed by ref to
            // ConcludeWorkbook at the end, together with memoryStream.
            ExcelEngine xlEngine = new ExcelEngine();
            IApplication xlApp = xlEngine.Excel;
            xlApp.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = xlApp.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            // Both fonts stay null in CSV mode, so every helper below must accept a null font.
            IFont titleFont = null;
            IFont boldFont = null;

            int currRow = 1;
            // colCount is taken before the category filter below and sizes only the title and date
            // merges. For example, three segment entries give a title merged over 5 columns,
            // matching Account, three segment columns and Firm.
            int colCount = report.AccountSegmentInfo.Count();
            worksheet.Name = isCategoryReport ? "Cateogry P&L Report" : "P&L Account Segment Report";

            if (isCategoryReport)
            {
                // In the category report, segment entries labelled exactly "All others" are
                // dropped so they get no header column. PLAccountSegReport_AddLineItems likewise
                // skips its AllOthersAmount cell when isCategoryReport is set.
                report.AccountSegmentInfo = report.AccountSegmentInfo.Where(x => x.Label != "All others").ToList();
            }

            // Assigns the contentType and fileExt out parameters before anything is written.
            PrepareDownloadDetails(out contentType, out fileExt);

            if (!_getCSV)
            {
                // Fonts are created on the workbook, which is why it is passed by ref, and only
                // for Excel output.
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            PrintMergedLineAndAdvance(ref worksheet, ref currRow, worksheet.Name, colCount + 2, titleFont);

            string dateText = string.Format("From {0} to {1}", startDate, endDate);
            // The date line is merged from column 1 to colCount, and the row is advanced
            // explicitly on the next line.
            MergeCellsInRow(ref worksheet, ref currRow, dateText, 1, colCount, boldFont);
            currRow++;

            // The header row is "Account", then one label per remaining segment entry, then
            // "Firm". Its Count is passed to every line item as the total column count.
            List<string> headerList = new List<string>();
            headerList.Add("Account");
            for (int i = 0; i < report.AccountSegmentInfo.Count(); i++)
            {
                headerList.Add(report.AccountSegmentInfo[i].Label);
            }
            headerList.Add("Firm");
            AddRowToSheet(ref worksheet, ref currRow, headerList, boldFont);
            if (!_getCSV)
            {
                // Grey fill is Excel-only. A CSV has no styling, so the range is left plain.
                worksheet.Range[currRow, 1, currRow, headerList.Count()].CellStyle.Color = Color.LightGray;
            }

            int columnPosition = 1;
            List<string> rowData = new List<string>();
            IRange range = null;

            // Decides where the Gross Profit grand total goes. If any section has Order 6, it
            // follows that section; otherwise it follows the section with Order 1.
            bool containsSectionSix = report.Sections.Any(x => x.Order == 6);

            for (int i = 0; i < report.Sections.Count; i++)
            {
                var section = report.Sections[i];
                string sectionName = section.Name;
                // Leaves one empty row before each section heading. The heading itself is merged
                // over 4 columns, whatever the segment count.
                currRow++;
                PrintMergedLineAndAdvance(ref worksheet, ref currRow, sectionName, 4, boldFont);

                // Uncategorized items are held back and printed after all categorized items under
                // their own heading. Each group keeps its input order.
                List<AccountReportWithSubAccountsLineItem> uncategorizedAccounts = new List<AccountReportWithSubAccountsLineItem>();
                for (int j = 0; j < section.LineItems.Count; j++)
                {
                    if (section.LineItems[j].IsUncategorized)
                    {
                        uncategorizedAccounts.Add(section.LineItems[j]);
                    }
                    else
                    {
                        // Every top-level line item is written at hierarchy level 1, so its
                        // account name gets one indent step.
                        PLAccountSegReport_AddLineItems(ref worksheet, ref currRow, sectionName, section.LineItems[j], headerList.Count(), 1, boldFont, showCurrSymbol, isCategoryReport);
                    }
                }

                if (uncategorizedAccounts.Count() > 0)
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref currRow, "Uncategorized", 4, boldFont);

                    for (int unCat = 0; unCat < uncategorizedAccounts.Count(); unCat++)
                    {
                        PLAccountSegReport_AddLineItems(ref worksheet, ref currRow, sectionName, uncategorizedAccounts[unCat], headerList.Count(), 1, boldFont, showCurrSymbol, isCategoryReport);
                    }
                }

                //total line
                columnPosition = 2;
                // The section total row has its label in column 1. Segment totals start in column
                // 2, in AccountSegmentInfo order, and the section total goes in the column after
                // the last segment.
                rowData = new List<string> { "Total:" + sectionName };
                AddRowToSheet(ref worksheet, ref currRow, rowData, boldFont);
                foreach (var segmentInfo in report.AccountSegmentInfo)
                {
                    var cell = worksheet.Range[currRow, columnPosition++];
                    // Totals are matched by SegmentValueId, not by position, and the first match
                    // wins if an id repeats. For example, with segments A, B and C and totals only
                    // for A and C, column 3 (segment B) shows a centred "-".
                    var segmentTotal = section.AccountSegmentTotals.Where(x => x.SegmentValueId == segmentInfo.SegmentValueId).FirstOrDefault();
                    if (segmentTotal != null)
                    {
                        if (showCurrSymbol)
                        {
                            AddAmountCellToRow(ref cell, segmentTotal.SegmentTotal, "", boldFont, "C");
                        }
                        else
                        {
                            // The showCurrSymbol flag only chooses the format argument: "C" when
                            // the symbol is wanted, otherwise num.
                            AddAmountCellToRow(ref cell, segmentTotal.SegmentTotal, "", boldFont, num);
                        }
                    }
                    else
                    {
                        cell.Text = "-";
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                }

                // columnPosition now points one past the last segment column, so the section total
                // lands in the Firm column.
                var sectionTotalCell = worksheet.Range[currRow, columnPosition];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref sectionTotalCell, section.SectionTotal, "", boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref sectionTotalCell, section.SectionTotal, "", boldFont, num);
                }
                // The bottom border runs from the label through the Firm cell, separating the
                // section from what follows.
                range = worksheet.Range[currRow, 1, currRow, columnPosition];
                ApplyBottomBorder(ref range);

                // Worked cases: if sections with Order 1 and Order 6 both exist, the Gross Profit
                // row appears only after section 6; if only Order 1 exists, it appears after
                // section 1. A report with neither gets no Gross Profit row.
                if (((section.Order == 1) && !(containsSectionSix)) || (section.Order == 6))
                {
                    currRow++;
                    columnPosition = 2;

                    rowData = new List<string> { "Grand Total: Gross Profit" };
                    AddRowToSheet(ref worksheet, ref currRow, rowData, boldFont);
                    foreach (var acc in report.AccountSegmentInfo)
                    {
                        var cell = worksheet.Range[currRow, columnPosition++];
                        // In these grand-total rows a per-segment value of exactly zero prints as
                        // "-". The section total row above tests for a missing entry instead.
                        if (acc.GrossProfit != decimal.Zero)
                        {
                            if (showCurrSymbol)
                            {
                                AddAmountCellToRow(ref cell, acc.GrossProfit, "", boldFont, "C");
                            }
                            else
                            {
                                AddAmountCellToRow(ref cell, acc.GrossProfit, "", boldFont, num);
                            }
                        }
                        else
                        {
                            cell.Text = "-";
                            cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                        }
                    }

                    // The report-level gross profit fills the Firm column, one past the last
                    // segment.
                    var gpTotalCell = worksheet.Range[currRow, columnPosition];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref gpTotalCell, report.GrossProfit, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref gpTotalCell, report.GrossProfit, "", boldFont, num);
                    }
                    range = worksheet.Range[currRow, 1, currRow, columnPosition];
                    // The light-blue band marks grand-total rows in Excel output only.
                    if (!_getCSV)
                    {
                        range.CellStyle.Color = Color.LightBlue;
                    }

                }
                else if (section.Order == 3)
                {
                    // A Net Operating Income row follows the section with Order 3. It shares the
                    // Gross Profit layout: label, per-segment values with "-" for zero, then the
                    // report figure.
                    currRow++;
                    columnPosition = 2;

                    rowData = new List<string> { "Grand Total: Net Operating Income" };
                    AddRowToSheet(ref worksheet, ref currRow, rowData, boldFont);
                    foreach (var acc in report.AccountSegmentInfo)
                    {
                        var cell = worksheet.Range[currRow, columnPosition++];
                        if (acc.NetOperatingIncome != decimal.Zero)
                        {
                            if (showCurrSymbol)
                            {
                                AddAmountCellToRow(ref cell, acc.NetOperatingIncome, "", boldFont, "C");
                            }
                            else
                            {
                                AddAmountCellToRow(ref cell, acc.NetOperatingIncome, "", boldFont, num);
                            }
                        }
                        else
                        {
                            cell.Text = "-";
                            cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                        }
                    }

                    var netIncomeTotalCell = worksheet.Range[currRow, columnPosition];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref netIncomeTotalCell, report.NetOperatingIncome, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref netIncomeTotalCell, report.NetOperatingIncome, "", boldFont, num);
                    }
                    range = worksheet.Range[currRow, 1, currRow, columnPosition];
                    if (!_getCSV)
                    {
                        range.CellStyle.Color = Color.LightBlue;
                    }
                }
            }

            // Net Income is written exactly once, after the last section. It is written even when
            // the report has no sections, in which case only the headers and this row appear.
            currRow++;
            columnPosition = 2;

            rowData = new List<string> { "Grand Total: Net Income" };
            AddRowToSheet(ref worksheet, ref currRow, rowData, boldFont);
            foreach (var acc in report.AccountSegmentInfo)
            {
                var cell = worksheet.Range[currRow, columnPosition++];
                if (acc.NetIncome != decimal.Zero)
                {
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell, acc.NetIncome, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, acc.NetIncome, "", boldFont, num);
                    }
                }
                else
                {
                    cell.Text = "-";
                    cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                }
            }

            // As in the other grand-total rows, the report-wide figure goes in the column after
            // the last segment.
            var niTotalCell = worksheet.Range[currRow, columnPosition];

            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref niTotalCell, report.NetIncome, "", boldFont, "C");
            }
            else
            {
                AddAmountCellToRow(ref niTotalCell, report.NetIncome, "", boldFont, num);
            }

            range = worksheet.Range[currRow, 1, currRow, columnPosition];
            if (!_getCSV)
            {
                range.CellStyle.Color = Color.LightBlue;
            }
                
            // Moves past the Net Income row before the workbook is concluded.
            currRow++;

            ConcludeWorkbook(ref memoryStream, ref xlEngine, ref workbook, ref worksheet);
        }
        /// <summary>
        /// Print a line item with its segment amounts to the report
        /// </summary>
        /// <param name="worksheet">The Excel worksheet to print to</param>
        /// <param name="currRow">The starting row</param>
        /// <param name="lineItem">The line item to print</param>
        /// <param name="totalColumns">Total columns for the rows to print.</param>
        /// <param name="hierarchyLevel">The hierarchy level that is being printed.</param>
        private void PLAccountSegReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, AccountReportWithSubAccountsLineItem lineItem,
                                           int totalColumns, int hierarchyLevel, IFont boldFont = null, bool showCurrSymbol = true, bool isCategoryReport = false)
        {
            // Column 1 holds the account name, indented by hierarchyLevel. Amounts start in column
            // 2 because list1 holds one entry, so columnCounter is 1 + 1.
            int column = 1;
            List<string> list1 = new List<string> { lineItem.AccountName };
            AddRowToSheet(ref worksheet, ref currRow, list1);
            IndentCell(ref worksheet, column, currRow, hierarchyLevel);
            var columnCounter = list1.Count + 1;

            // Segment amounts are written in list order, not matched by segment id, so this list's
            // order decides which header each amount sits under. If the list is null, no segment
            // cells are written and the next cells start at column 2.
            if (lineItem.SegmentTotalPerAccount != null)
            {
                foreach (var item in lineItem.SegmentTotalPerAccount)
                {
                    var cell = worksheet.Range[currRow, columnCounter++];
                    // A zero amount prints as a centred "-" instead of a number.
                    if (item.AccountSegmentAmount != decimal.Zero)
                    {
                        if (showCurrSymbol)
                        {
                            // The third argument is the amount already formatted as text ("C" or
                            // the default ToString). The font is null, so line items are never
                            // bold.
                            AddAmountCellToRow(ref cell, item.AccountSegmentAmount, item.AccountSegmentAmount.ToString("C"), null, "C");
                        }
                        else
                        {
                            AddAmountCellToRow(ref cell, item.AccountSegmentAmount, item.AccountSegmentAmount.ToString(), null, num);
                        }
                    }
                    else
                    {
                        cell.Text = "-";
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                }
            }

            // The AllOthersAmount cell is skipped in the category report, so those rows have one
            // cell fewer after the segment amounts.
            if (!isCategoryReport)
            {
                var cell1 = worksheet.Range[currRow, columnCounter++];
                if (lineItem.AllOthersAmount != decimal.Zero)
                {
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell1, lineItem.AllOthersAmount, lineItem.AllOthersAmount.ToString("C"), null, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell1, lineItem.AllOthersAmount, lineItem.AllOthersAmount.ToString(), null, num);
                    }
                }
                else
                {
                    cell1.Text = "-";
                    cell1.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                }
            }

            // The line total is always written as a number, with no "-" substitution even when it
            // is zero.
            var cell2 = worksheet.Range[currRow, columnCounter++];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref cell2, lineItem.TotalAmount, lineItem.TotalAmount.ToString("C"), null, "C");
            }
            else
            {
                AddAmountCellToRow(ref cell2, lineItem.TotalAmount, lineItem.TotalAmount.ToString(), null, num);
            }
            // Leaves currRow on the row after this line item, ready for the caller's next write.
            currRow++;
        }
        #endregion 

        #region GL Budget
        /// <summary>
        /// A worksheet name for a title: without the characters that Excel does not allow in one, and at most 31 characters long
        /// </summary>
        private static string GetSheetName(string title)
        {
            // Removes every backslash, slash, question mark, asterisk, square bracket and colon.
            // For example, "Budget Vs Actuals-Q1/Q2-P&L" becomes "Budget Vs Actuals-Q1Q2-P&L", 26
            // characters, so nothing is cut. An empty title yields an empty name.
            string sheetName = new string(title.Where(c => "\\/?*[]:".IndexOf(c) < 0).ToArray());
            // Truncation to 31 characters happens first, then trailing apostrophes are trimmed, so
            // the result can be shorter than 31. Leading apostrophes are kept.
            return (sheetName.Length > 31 ? sheetName.Substring(0, 31) : sheetName).TrimEnd('\'');
        }

        /// <summary>
        /// Create an Excel/CSV export of the Budget Vs Actuals Report
        /// </summary>
        /// <param name="memoryStream">A memory stream to add the export to</param>
        /// <param name="report">The report object</param>
        /// <param name="startDate">Start date filter</param>
        /// <param name="endDate">End date filter</param>
        /// <param name="contentType">An out value that is returned with the correct content type desired for this download</param>
        /// <param name="fileExt">An out value that is returned with the correct file extension for this download</param>
        public void CreateGLBudgetVsActualExport(ref MemoryStream memoryStream,
            GLBudget report, string startDate, string endDate, Interval interval, string budgetName,
             out string contentType, out string fileExt, bool isShowTotals = false, bool isShowNonZeroRows = false, bool isShowOnlyRowsWithBudgets = false)
        {
            ExcelEngine xlEngine = new ExcelEngine();
            IApplication xlApp = xlEngine.Excel;
            xlApp.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = xlApp.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            IFont titleFont = null;
            IFont boldFont = null;

            int currRow = 1;

            // The title and date merges span 12 columns per header. For example, 3 headers give a
            // 36-column merge.
            var reportLength = (report.GLActualVsBudgetHeaders.Count() * 12);
            // Only the worksheet name is cleaned by GetSheetName. The title row still prints the
            // raw sheetTitle, including any removed characters.
            string sheetTitle = "Budget Vs Actuals-" + budgetName + "-P&L";
            worksheet.Name = GetSheetName(sheetTitle);

            PrepareDownloadDetails(out contentType, out fileExt);

            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            PrintMergedLineAndAdvance(ref worksheet, ref currRow, sheetTitle, reportLength, titleFont);

            string dateText = string.Format("From {0} to {1}", startDate, endDate);
            MergeCellsInRow(ref worksheet, ref currRow, dateText, 1, reportLength, boldFont);
            currRow++;
            // An empty merged row over 5 columns, followed by another advance, puts blank space
            // between the date and the headers.
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, "", 5, null);
            currRow++;

            // Both header rows start with a blank cell above the account-name column.
            List<string> monthHeaderList = new List<string> { "" };
            List<string> categoryHeaderList = new List<string> { "" };

            // Each period adds a four-column group. The period header sits in the second cell of
            // the group, above BUDGET. For example, headers Jan and Feb with a Monthly interval
            // give 1 + 8 = 9 columns. When isShowTotals is set, no period groups are written at
            // all.
            if (!isShowTotals)
            {
                for (int i = 0; i < report.GLActualVsBudgetHeaders.Count(); i++)
                {
                    monthHeaderList.AddRange(new List<string> { "", report.GLActualVsBudgetHeaders[i].ColumnHeader, "", "" });
                    categoryHeaderList.AddRange(new List<string> { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
                }
            }

            // A Totals group is appended whenever the interval is not Monthly, regardless of
            // isShowTotals. So Jan and Feb with a non-monthly interval give 13 columns. With
            // isShowTotals set and a Monthly interval, only the blank first cell remains.
            if (interval != Interval.Monthly)
            {
                monthHeaderList.AddRange(new List<string> { "", "Totals", "", "" });
                categoryHeaderList.AddRange(new List<string> { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
            }

            // The month row is written cell by cell so that each cell is centred. newCol turns the
            // zero-based list index into a one-based worksheet column.
            for (int column = 0; column < monthHeaderList.Count; column++)
            {
                int newCol = column + 1;
                var cell = worksheet.Range[currRow, newCol];
                cell.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                ApplyFontToRange(ref cell, boldFont);
                cell.Text = monthHeaderList[column];
            }

            if (!_getCSV)
            {
                worksheet.Range[currRow, 1, currRow, monthHeaderList.Count()].CellStyle.Color = Color.LightGray;
            }

            // Both header lists grow by four entries each time, so the month list length also fits
            // the category row's border below.
            var range = worksheet.Range[currRow, 1, currRow, monthHeaderList.Count()];
            ApplyBottomBorder(ref range);

            currRow++;

            AddRowToSheet(ref worksheet, ref currRow, categoryHeaderList, boldFont);
            if (!_getCSV)
            {
                worksheet.Range[currRow, 1, currRow, categoryHeaderList.Count()].CellStyle.Color = Color.LightGray;
            }
            range = worksheet.Range[currRow, 1, currRow, monthHeaderList.Count()];
            ApplyBottomBorder(ref range);

            currRow++;

            // Every top-level line item starts at hierarchy level 1. One empty row separates
            // consecutive sections.
            for (int i = 0; i < report.GLBudgetSections.Count; i++)
            {
                var section = report.GLBudgetSections[i];
                for (int j = 0; j < section.LineItems.Count; j++)
                {
                    GLBudgetVsActualReport_AddLineItems(ref worksheet, ref currRow, section.LineItems[j], 1, interval, boldFont, isShowTotals, isShowNonZeroRows, isShowOnlyRowsWithBudgets);
                }
                currRow++;
            }

            ConcludeWorkbook(ref memoryStream, ref xlEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Recursively print line items to the report
        /// </summary>
        /// <param name="worksheet">The Excel worksheet to print to</param>
        /// <param name="currRow">The starting row</param>
        /// <param name="lineItems">The line item to print</param>
        /// <param name="hierarchyLevel">The hierarchy level that is being printed.</param>
        public void GLBudgetVsActualReport_AddLineItems(ref IWorksheet worksheet, ref int currRow,
                                            BudgetWithSubAccountsLineItem lineItems, int hierarchyLevel, Interval interval,
            IFont boldFont = null, bool isShowTotals = false, bool isShowNonZeroRows = false, bool isShowOnlyRowsWithBudgets = false)
        {
            // These filters return before anything is written, so a skipped item also hides all of
            // its child lines and their total row.
            if (isShowNonZeroRows && lineItems.IsRowEmpty == true)
                return;

            if (isShowOnlyRowsWithBudgets && lineItems.IsRowBudgetEmpty == true)
                return;

            // A missing AccountName is filled in on the line item itself. Income items use the
            // subtype name, else "Total Income". Other items use TotalsName, then the subtype
            // name, else "Total Expenses". Later steps, such as the "Total " prefix and the "Net
            // Income" check, read this updated name.
            if (lineItems.AccountName == null)
            {
                if (lineItems.IsIncome == true)
                {
                    if (!String.IsNullOrEmpty(lineItems.AccountSubtypeName))
                        lineItems.AccountName = lineItems.AccountSubtypeName;
                    else
                        lineItems.AccountName = "Total Income";
                }
                else
                {
                    if (!String.IsNullOrEmpty(lineItems.TotalsName))
                        lineItems.AccountName = lineItems.TotalsName;
                    else if (!String.IsNullOrEmpty(lineItems.AccountSubtypeName))
                    {
                        lineItems.AccountName = lineItems.AccountSubtypeName;
                    }
                    else
                        lineItems.AccountName = "Total Expenses";
                }
            }

            List<string> actualVsBudgetHeader = new List<string> { lineItems.AccountName };
            // Data cells start in column 2. BindDataToRow advances columnCounter by ref, so
            // consecutive calls fill adjacent groups.
            var columnCounter = 2;

            // Exactly one of three row shapes is written: per-period values if present; otherwise
            // a totals row; otherwise a bare label when a name exists.
            if (lineItems.GLActualVsBudgetValues != null && lineItems.GLActualVsBudgetValues.Any())
            {
                AddRowToSheet(ref worksheet, ref currRow, actualVsBudgetHeader, boldFont);
                int column = 1;
                IndentCell(ref worksheet, column, currRow, hierarchyLevel);

                // With isShowTotals, the per-period values are skipped, but the account totals
                // below are still written in this branch.
                if (!isShowTotals)
                {
                    for (int i = 0; i < lineItems.GLActualVsBudgetValues.Count(); i++)
                    {
                        GLActualVsBudgetValues item = lineItems.GLActualVsBudgetValues[i];
                        BindDataToRow(ref worksheet, ref currRow, ref columnCounter, item, null, null, interval);
                    }
                }

                if (lineItems.GLActualVsBudgetAccountTotals != null)
                {
                    for (int j = 0; j < lineItems.GLActualVsBudgetAccountTotals.Count(); j++)
                    {
                        GLActualVsBudgetTotals item = lineItems.GLActualVsBudgetAccountTotals[j];
                        BindDataToRow(ref worksheet, ref currRow, ref columnCounter, null, item, null, interval);
                    }
                }
                // Moves to the next row once the account's values and totals are written.
                currRow++;
            }
            else if (lineItems.GLActualVsBudgetTotals != null && lineItems.GLActualVsBudgetTotals.Any())
            {
                int column = 1;
                AddRowToSheet(ref worksheet, ref currRow, actualVsBudgetHeader, boldFont);
                IndentCell(ref worksheet, column, currRow, hierarchyLevel);

                if (!isShowTotals)
                {
                    for (int j = 0; j < lineItems.GLActualVsBudgetTotals.Count(); j++)
                    {
                        GLActualVsBudgetTotals item = lineItems.GLActualVsBudgetTotals[j];
                        BindDataToRow(ref worksheet, ref currRow, ref columnCounter, null, item, null, interval, boldFont);
                    }
                }
                else
                {
                    // With isShowTotals only the last totals entry is written. For example,
                    // entries for Jan, Feb and Totals produce only the Totals group.
                    GLActualVsBudgetTotals item = lineItems.GLActualVsBudgetTotals.Last();
                    BindDataToRow(ref worksheet, ref currRow, ref columnCounter, null, item, null, interval, boldFont);
                }

                // columnCounter points at the next free column, so subtracting 1 makes the top
                // border end at the last written cell.
                var range = worksheet.Range[currRow, 1, currRow, columnCounter - 1];
                ApplyTopBorder(ref range);
                // The row named exactly "Net Income" also gets a double bottom border. The
                // comparison is case-sensitive.
                if (lineItems.AccountName == "Net Income")
                    ApplyBottomDoubleBorder(ref range);
            }
            else if (lineItems.AccountName != null)
            {
                int column = 1;
                AddRowToSheet(ref worksheet, ref currRow, actualVsBudgetHeader, boldFont);
                IndentCell(ref worksheet, column, currRow, hierarchyLevel);

                // This item has no values to count, so the border width is read from the sheet's
                // used range through worksheet.Rows[lr - 1] instead.
                var lr = worksheet.UsedRange.LastRow;
                columnCounter = worksheet.Rows[lr - 1].Columns.Count();

                var range = worksheet.Range[currRow, 1, currRow, columnCounter];
                ApplyTopBorder(ref range);
            }

            // Children are written one hierarchy level deeper. For example, a parent "Revenue" at
            // level 1 with two children writes them at level 2, then "Total Revenue" back at level
            // 1 through pastHierarchy.
            if (!NorleNiaBase.CollectionIsNullOrEmpty(lineItems.ChildLines))
            {
                int pastHierarchy = hierarchyLevel;
                hierarchyLevel++;

                for (int i = 0; i < lineItems.ChildLines.Count; i++)
                {
                    GLBudgetVsActualReport_AddLineItems(ref worksheet, ref currRow, lineItems.ChildLines[i], hierarchyLevel, interval, boldFont,
                                                   isShowTotals, isShowNonZeroRows, isShowOnlyRowsWithBudgets);
                }
                actualVsBudgetHeader = new List<string> { "Total " + lineItems.AccountName };
                columnCounter = 2;

                // The "Total" row is written only when parent-child totals exist. Without them,
                // only the row advance below happens.
                if (lineItems.GLBudgetParentChildTotals != null && lineItems.GLBudgetParentChildTotals.Any())
                {
                    int column = 1;
                    AddRowToSheet(ref worksheet, ref currRow, actualVsBudgetHeader, boldFont);
                    IndentCell(ref worksheet, column, currRow, pastHierarchy);

                    if (!isShowTotals)
                    {
                        for (int j = 0; j < lineItems.GLBudgetParentChildTotals.Count(); j++)
                        {
                            GLBudgetParentChildTotals item = lineItems.GLBudgetParentChildTotals[j];
                            BindDataToRow(ref worksheet, ref currRow, ref columnCounter, null, null, item, interval, boldFont);
                        }
                    }
                    else
                    {
                        // Mirrors the isShowTotals rule above: only the last parent-child totals
                        // entry is bound.
                        var item = lineItems.GLBudgetParentChildTotals.Last();
                        BindDataToRow(ref worksheet, ref currRow, ref columnCounter, null, null, item, interval, boldFont);
                    }

                }
                hierarchyLevel--;
                // Advances past the parent's "Total" row, or leaves an empty row when no totals
                // were written.
                currRow++;
            }
        }
        #endregion
    }
}
