/*
 * Builds downloadable income-report exports with Syncfusion XlsIO: a profit-and-loss comparison of
 * a current and a comparison period, and a statement of income that adds year-to-date columns.
 * Each public method creates a one-sheet workbook and writes a title. For each section it writes a
 * coloured header row, then the line items through a recursive helper, then a section total row,
 * and after sections whose Order is 6 or 3 a report-level grand total row. A Net Income row and
 * ConcludeWorkbook finish each export. currRow is passed by ref to every helper, so each write
 * continues from the row the previous one reached.
 */
using MesaUtilities;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        /// <summary>
        /// Writes the P&amp;L comparison sheet. change picks the extra columns: 1 adds a
        /// dollar-change column, 2 a percent-change column, 3 both. comparePeriod only picks the
        /// suffix on the comparison header. showCurrSymbol picks format "C" or num for every amount
        /// cell; percentages always use "P".
        /// </summary>
        public void CreatePLComparisonReportExport(ref MemoryStream memoryStream, ProfitLossReport report, string startDate, string endDate,
            PLComparePeriods comparePeriod, int change, out string contentType,
            out string fileExt, bool showCurrSymbol)
        {
            ExcelEngine excelEngine = new Syncfusion.XlsIO.ExcelEngine();
            IApplication excelClient = excelEngine.Excel;
            // DefaultVersion is set before Workbooks.Create on the next line so that the new
            // workbook is made as an Excel 2010 workbook.
            excelClient.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = excelClient.Workbooks.Create();
            // Every write in this method goes to this first worksheet; no other sheet of the
            // workbook is touched.
            IWorksheet worksheet = workbook.Worksheets[0];
            // For CSV output both fonts stay null, and that null is what every styled write below
            // receives.
            IFont titleFont = null;
            IFont boldFont = null;
            int currRow = 1;//this is row 1 based in excel
            // columns is the width used for the title merge and the coloured bands. Change 3 keeps
            // 7 with both change headers. Change 1 gives 6 with "$ Change". Any other value below
            // 3, including 0, gives 6 with "% Change". A value above 3 keeps 7 and the "Both"
            // label.
            int columns = 7;
            string labelColumn3 = "Both";
            if (change < 3)
            {
                columns = 6;
                if (change == 1)
                {
                    labelColumn3 = "$ Change";
                }
                else
                {
                    labelColumn3 = "% Change";
                }
            }

            // Suffix added to the comparison-period header: "(PY)" for PreviousYear, "(YTD)" for
            // YearToDate, and "(PP)" for any other enum value.
            string pieceOfName = "(PP)";
            if (comparePeriod == PLComparePeriods.PreviousYear) { pieceOfName = "(PY)"; }
            if (comparePeriod == PLComparePeriods.YearToDate) { pieceOfName = "(YTD)"; }

            worksheet.Name = "Profit Loss Comparison Report";
            // PrepareDownloadDetails fills the two out parameters the caller uses for the
            // download, before any cell is written.
            PrepareDownloadDetails(out contentType, out fileExt);
            // Font objects are only created for a formatted workbook; when _getCSV is set none are
            // made.
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }
            // The sheet name doubles as the title text, merged across all `columns` cells of the
            // first row.
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, worksheet.Name, columns, titleFont);

            currRow++;

            // startCol tracks the next amount column. It is set back to 4 before every total row
            // because columns 1 to 3 hold the section, account and parent names.
            int startCol = 4;
            List<string> values = new List<string>();

            // Each section gets a gap row, a section title merged over four columns, a header row,
            // its line items, a total row, and for Order 6 or 3 an extra grand-total row.
            for (int s = 0; s < report.Sections.Count; s++)
            {
                ProfitLossSection section = report.Sections[s];
                string sectionName = section.Name;
                currRow++;
                PrintMergedLineAndAdvance(ref worksheet, ref currRow, sectionName, 4, boldFont);
                currRow++;
                // period is the caller's start and end strings as given. previousPeriod is built
                // from the report's own dates and labels the comparison column, with fixed date
                // text used when either date has no value.
                string period = startDate + " - " + endDate;
                string previousPeriod = report.StartDate.HasValue ? NorleNiaBase.ParseDate(report.StartDate).ToShortDateString() : "01/01/1753";
                previousPeriod += " - " + (report.EndDate.HasValue ? NorleNiaBase.ParseDate(report.EndDate).ToShortDateString() : "12/31/9999");
                // Change 3 writes both change headers, giving seven header cells to match columns;
                // otherwise the single labelColumn3 header makes six.
                if (change == 3)
                {
                    AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Section", "Account", "Parent Account", period, previousPeriod + pieceOfName, "$ Change", "% Change" }, boldFont, false);
                }
                else
                {
                    AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Section", "Account", "Parent Account", period, previousPeriod + pieceOfName, labelColumn3 }, boldFont, false);
                }
                // The grey band spans columns 1 to `columns` of the header row and is skipped for
                // CSV, which carries no styling.
                if (!_getCSV)
                {
                    worksheet.Range[currRow, 1, currRow, columns].CellStyle.Color = Color.LightGray;
                }
                currRow++;

                // Top-level items start at hierarchy level 1. The helper recurses into child
                // accounts, writes their subtotal rows and moves currRow past everything it wrote.
                for (int i = 0; i < section.LineItems.Count; i++)
                {
                    PLComparisonReport_AddLineItems(ref worksheet, ref currRow, sectionName, section.LineItems[i], 1, boldFont, comparePeriod, change, showCurrSymbol);
                }

                startCol = 4;
                // The total label goes in column 1. Amounts go to columns 4 and 5, then the change
                // cells in the order they are enabled. With change 2 the percent lands in column
                // 6; with change 3 the dollar change is column 6 and the percent column 7.
                values = new List<string> { "Total:" + sectionName };
                AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                // startCol++ hands 4 to this call and leaves 5 for the next, so each following
                // Range call takes the next column to the right.
                IRange cell = worksheet.Range[currRow, startCol++];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref cell, section.SectionTotal, "", boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref cell, section.SectionTotal, "", boldFont, num);
                }

                cell = worksheet.Range[currRow, startCol++];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref cell, section.ComparisonAmountSectionTotal, "", boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref cell, section.ComparisonAmountSectionTotal, "", boldFont, num);
                }

                // The dollar change is written only for change 1 or 3, directly right of the
                // comparison total.
                if (change == 1 || change == 3)
                {
                    cell = worksheet.Range[currRow, startCol++];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell, section.ComparisonAmountSectionTotalDiff, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, section.ComparisonAmountSectionTotalDiff, "", boldFont, num);
                    }
                }
                // The percent is diff divided by comparison total times 100. For example, a diff
                // of 250 on a comparison of 1000 gives 25. A zero comparison total would divide by
                // zero, so the value stays 0. Its ToString is passed as the text, with "P" as the
                // format.
                if (change == 2 || change == 3)
                {
                    cell = worksheet.Range[currRow, startCol++];
                    decimal sectionVariancePercent = 0;
                    if (section.ComparisonAmountSectionTotal != 0)
                        sectionVariancePercent = (section.ComparisonAmountSectionTotalDiff / section.ComparisonAmountSectionTotal) * 100;
                    AddAmountCellToRow(ref cell, sectionVariancePercent, sectionVariancePercent.ToString(), boldFont, "P");
                }

                // totalRange is only set when a grand-total row follows this section.
                IRange totalRange = null;

                // After the section with Order 6 a Gross Profit row is written from report-level
                // figures, and after Order 3 a Net Operating Income row. Every other section gets
                // no extra row. Both rows follow the section-total column rules.
                if (section.Order == 6)
                {
                    // Moves off the section total row so the grand total gets a row of its own.
                    currRow++;
                    startCol = 4;
                    values = new List<string> { "Grand Total: Gross Profit" };
                    AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                    cell = worksheet.Range[currRow, startCol++];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell, report.GrossProfit, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, report.GrossProfit, "", boldFont, num);
                    }

                    cell = worksheet.Range[currRow, startCol++];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell, report.GrossComparisonProfit, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, report.GrossComparisonProfit, "", boldFont, num);
                    }

                    if (change == 1 || change == 3)
                    {
                        cell = worksheet.Range[currRow, startCol++];
                        if (showCurrSymbol)
                        {
                            AddAmountCellToRow(ref cell, report.GrossProfitDiff, "", boldFont, "C");
                        }
                        else
                        {
                            AddAmountCellToRow(ref cell, report.GrossProfitDiff, "", boldFont, num);
                        }
                    }
                    if (change == 2 || change == 3)
                    {
                        cell = worksheet.Range[currRow, startCol++];
                        decimal sectionVariancePercent = 0;
                        // Same zero guard as the section percent, with the report's gross figures
                        // as numerator and denominator.
                        if (report.GrossComparisonProfit != 0)
                            sectionVariancePercent = (report.GrossProfitDiff / report.GrossComparisonProfit) * 100;
                        AddAmountCellToRow(ref cell, sectionVariancePercent, sectionVariancePercent.ToString(), boldFont, "P");
                    }
                    // The blue band covers the full width, including columns this row leaves
                    // empty.
                    totalRange = worksheet.Range[currRow, 1, currRow, columns];
                    if (!_getCSV)
                    {
                        totalRange.CellStyle.Color = Color.LightBlue;
                    }
                }
                else if (section.Order == 3)
                {
                    currRow++;
                    startCol = 4;
                    values = new List<string> { "Grand Total: Net Operating Income" };
                    AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                    cell = worksheet.Range[currRow, startCol++];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell, report.NetOperatingIncome, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, report.NetOperatingIncome, "", boldFont, num);
                    }

                    cell = worksheet.Range[currRow, startCol++];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell, report.NetOperatingComparisonIncome, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, report.NetOperatingComparisonIncome, "", boldFont, num);
                    }

                    if (change == 1 || change == 3)
                    {
                        cell = worksheet.Range[currRow, startCol++];
                        if (showCurrSymbol)
                        {
                            AddAmountCellToRow(ref cell, report.NetOperatingIncomeDiff, "", boldFont, "C");
                        }
                        else
                        {
                            AddAmountCellToRow(ref cell, report.NetOperatingIncomeDiff, "", boldFont, num);
                        }
                    }
                    if (change == 2 || change == 3)
                    {
                        cell = worksheet.Range[currRow, startCol++];
                        decimal sectionVariancePercent = 0;
                        // A zero comparison income leaves the percent at 0 instead of dividing.
                        if (report.NetOperatingComparisonIncome != 0)
                            sectionVariancePercent = (report.NetOperatingIncomeDiff / report.NetOperatingComparisonIncome) * 100;
                        AddAmountCellToRow(ref cell, sectionVariancePercent, sectionVariancePercent.ToString(), boldFont, "P");
                    }
                    totalRange = worksheet.Range[currRow, 1, currRow, columns];
                    if (!_getCSV)
                    {
                        totalRange.CellStyle.Color = Color.LightBlue;
                    }
                }
                // Moves past the last total row written for this section before the next section
                // starts.
                currRow++;
            }

            // After all sections comes the Net Income row, built like a section total from the
            // report's net figures. With an empty Sections list it follows directly after the
            // title.
            currRow++;
            startCol = 4;
            values = new List<string> { "Grand Total: Net Income" };
            AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

            IRange totalCell = worksheet.Range[currRow, startCol++];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref totalCell, report.NetIncome, "", boldFont, "C");
            }
            else
            {
                AddAmountCellToRow(ref totalCell, report.NetIncome, "", boldFont, num);
            }

            totalCell = worksheet.Range[currRow, startCol++];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref totalCell, report.NetComparisonIncome, "", boldFont, "C");
            }
            else
            {
                AddAmountCellToRow(ref totalCell, report.NetComparisonIncome, "", boldFont, num);
            }

            if (change == 1 || change == 3)
            {
                totalCell = worksheet.Range[currRow, startCol++];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref totalCell, report.NetIncomeDiff, "", boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref totalCell, report.NetIncomeDiff, "", boldFont, num);
                }
            }
            if (change == 2 || change == 3)
            {
                totalCell = worksheet.Range[currRow, startCol++];
                decimal sectionVariancePercent = 0;
                // A zero NetComparisonIncome keeps the percent at 0.
                if (report.NetComparisonIncome != 0)
                    sectionVariancePercent = (report.NetIncomeDiff / report.NetComparisonIncome) * 100;
                AddAmountCellToRow(ref totalCell, sectionVariancePercent, sectionVariancePercent.ToString(), boldFont, "P");
            }
            // Same full-width blue band as the other grand totals, again skipped for CSV.
            IRange grandTotalRange = worksheet.Range[currRow, 1, currRow, columns];
            if (!_getCSV)
            {
                grandTotalRange.CellStyle.Color = Color.LightBlue;
            }
            currRow++;

            // ConcludeWorkbook runs last, after every cell is written, and receives the stream the
            // caller passed by ref together with the engine and workbook.
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Writes one account row, and when the account has children, recurses into them and then
        /// writes a "Total: account" row. Column 1 holds the section name, column 2 the account
        /// name indented by hierarchyLevel, column 3 the parent, then Amount, ComparisonAmount and
        /// the enabled change cells. The account row is written with a null font; boldFont only
        /// styles subtotal rows.
        /// </summary>
        private void PLComparisonReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName,
            AccountReportWithSubAccountsLineItem lineItem, int hierarchyLevel, IFont boldFont = null,
            PLComparePeriods comparePeriod = PLComparePeriods.PreviousYear, int change = 3, bool showCurrSymbol = true)
        {
            // Indentation is applied to column 2, the account name column.
            int indentColumn = 2;

            List<string> values = new List<string> { sectionName, lineItem.AccountName, lineItem.ParentAccountName };
            AddRowToSheet(ref worksheet, ref currRow, values, null, false);
            IndentCell(ref worksheet, indentColumn, currRow, hierarchyLevel);

            // values.Count is 3 here, so the two amounts go to columns 4 and 5, right after the
            // text cells.
            IRange cell1 = worksheet.Range[currRow, values.Count + 1];
            IRange cell2 = worksheet.Range[currRow, values.Count + 2];
            if (showCurrSymbol)
            {
                // AmountString and ComparisonAmountString are passed as the text beside the
                // numeric values.
                AddAmountCellToRow(ref cell1, lineItem.Amount, lineItem.AmountString, null, "C");
                AddAmountCellToRow(ref cell2, lineItem.ComparisonAmount, lineItem.ComparisonAmountString, null, "C");
            }
            else
            {
                AddAmountCellToRow(ref cell1, lineItem.Amount, lineItem.AmountString, null, num);
                AddAmountCellToRow(ref cell2, lineItem.ComparisonAmount, lineItem.ComparisonAmountString, null, num);
            }

            // col1 starts at column 5 and is incremented before each use, so the dollar change
            // lands in column 6 and the percent in column 6 or 7, depending on change.
            int col1 = values.Count + 2;

            if (change == 1 || change == 3)
            {
                col1++;
                IRange cell3 = worksheet.Range[currRow, col1];
                if (showCurrSymbol)
                {
                    // The diff text is built here from ComparisonAmountDiff, with "C" formatting
                    // when currency symbols are wanted and default formatting otherwise.
                    AddAmountCellToRow(ref cell3, lineItem.ComparisonAmountDiff, lineItem.ComparisonAmountDiff.ToString("C"), null, "C");
                }
                else
                {
                    AddAmountCellToRow(ref cell3, lineItem.ComparisonAmountDiff, lineItem.ComparisonAmountDiff.ToString(), null, num);
                }
            }
            if (change == 2 || change == 3)
            {
                col1++;
                IRange cell4 = worksheet.Range[currRow, col1];
                decimal variancePercent = 0;
                // For example, a diff of -40 on a comparison amount of 200 gives -20. A zero
                // comparison amount keeps 0 and avoids division by zero.
                if (lineItem.ComparisonAmount != 0)
                    variancePercent = (lineItem.ComparisonAmountDiff / lineItem.ComparisonAmount) * 100;
                AddAmountCellToRow(ref cell4, variancePercent, variancePercent.ToString(), null, "P");
            }
            // Advances before the children so that the first child row sits directly under its
            // parent account.
            currRow++;

            // With null or empty ChildLines no subtotal row is written, so a leaf account takes
            // exactly one row.
            if (!NorleNiaBase.CollectionIsNullOrEmpty(lineItem.ChildLines))
            {
                // hierarchyLevel is a value parameter, so the increment only affects this call's
                // children, each indented one level deeper. The decrement further down restores
                // the parent's level for the subtotal indent: a level-1 account puts its children
                // at level 2 and its total back at level 1.
                hierarchyLevel++;
                for (int s = 0; s < lineItem.ChildLines.Count; s++)
                {
                    PLComparisonReport_AddLineItems(ref worksheet, ref currRow, sectionName, lineItem.ChildLines[s], hierarchyLevel, boldFont, comparePeriod, change, showCurrSymbol);
                }

                // The subtotal row leaves columns 1 and 3 blank and uses the Total* fields rather
                // than the account's own Amount fields, passing empty text for each amount.
                values = new List<string> { "", "Total: " + lineItem.AccountName, "" };
                AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                IRange cell11 = worksheet.Range[currRow, values.Count + 1];
                IRange cell22 = worksheet.Range[currRow, values.Count + 2];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref cell11, lineItem.TotalAmount, "", boldFont, "C");
                    AddAmountCellToRow(ref cell22, lineItem.TotalComparisonAmount, "", boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref cell11, lineItem.TotalAmount, "", boldFont, num);
                    AddAmountCellToRow(ref cell22, lineItem.TotalComparisonAmount, "", boldFont, num);
                }

                // Same column placement as the account row: dollar change in column 6, percent in
                // 6 or 7.
                int colN = values.Count + 2;

                if (change == 1 || change == 3)
                {
                    colN++;
                    IRange cell3 = worksheet.Range[currRow, colN];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref cell3, lineItem.TotalComparisonAmountDiff, "", boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell3, lineItem.TotalComparisonAmountDiff, "", boldFont, num);
                    }
                }
                if (change == 2 || change == 3)
                {
                    colN++;
                    IRange cell4 = worksheet.Range[currRow, colN];
                    decimal variancePercent = 0;
                    // The subtotal percent uses TotalComparisonAmountDiff over
                    // TotalComparisonAmount, with 0 when that total is zero.
                    if (lineItem.TotalComparisonAmount != 0)
                        variancePercent = (lineItem.TotalComparisonAmountDiff / lineItem.TotalComparisonAmount) * 100;
                    AddAmountCellToRow(ref cell4, variancePercent, variancePercent.ToString(), boldFont, "P");
                }

                hierarchyLevel--;
                IndentCell(ref worksheet, indentColumn, currRow, hierarchyLevel);

                // Advances past the subtotal so the next sibling account starts on a fresh row.
                currRow++;
            }
        }

        /// <summary>
        /// Writes the statement of income with a current-period block and a year-to-date block. The
        /// comparison suffix is fixed to "(PY)" and the change label to "% Change". Every amount
        /// cell in this method uses format "C" and every percentage "P". change and showCurrSymbol
        /// are handed on to the line-item helper.
        /// </summary>
        public void CreateStatementOfIncomeReportExport(ref MemoryStream memoryStream, StatementIncomeReport report, string startDate, string endDate,
            int change, out string contentType, out string fileExt, bool showCurrSymbol)
        {
            ExcelEngine excelEngine = new Syncfusion.XlsIO.ExcelEngine();
            IApplication excelClient = excelEngine.Excel;
            excelClient.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = excelClient.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            worksheet.Name = "Statement of Income Report";
            IFont titleFont = null;
            IFont boldFont = null;
            int currRow = 1;//this is row 1 based in excel
            // columns of 12 sets the width of the title merge and of the grey and blue bands.
            int columns = 12;
            string labelColumn3 = "% Change";
            string pieceOfName = "(PY)";
            PrepareDownloadDetails(out contentType, out fileExt);
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, worksheet.Name, columns, titleFont);
            currRow++;
            int startCol = 4;
            List<string> values = new List<string>();
            for (int i = 0; i < report.Sections.Count; i++)
            {
                StatementIncomeSection section = report.Sections[i];
                string sectionName = section.Name;
                currRow++;
                PrintMergedLineAndAdvance(ref worksheet, ref currRow, sectionName, 4, boldFont);
                currRow++;
                string period = startDate + " - " + endDate;
                string previousPeriod = report.StartDate.HasValue ? NorleNiaBase.ParseDate(report.StartDate).ToShortDateString() : "01/01/1753";
                previousPeriod += " - " + (report.EndDate.HasValue ? NorleNiaBase.ParseDate(report.EndDate).ToShortDateString() : "12/31/9999");
                // There are eleven header cells: names in columns 1 to 3, the current-period block
                // in 4 to 7 and the YTD block in 8 to 11.
                AddRowToSheet(ref worksheet, ref currRow, new List<string> { "Section", "Account", "Parent Account", period, previousPeriod + pieceOfName, "CP Variance", "CP " + labelColumn3, "YTD Actual", "YTD Previous Year", "YTD Variance", "YTD" + labelColumn3 }, boldFont, false);
                if (!_getCSV)
                {
                    worksheet.Range[currRow, 1, currRow, columns].CellStyle.Color = Color.LightGray;
                }
                currRow++;
                for (int lineIndex = 0; lineIndex < section.LineItems.Count; lineIndex++)
                {
                    SIReport_AddLineItems(ref worksheet, ref currRow, sectionName, section.LineItems[lineIndex], 1, boldFont, change, showCurrSymbol);
                }

                // The section total fills columns 4 to 11 in header order: current, comparison,
                // variance, percent, YTD, YTD comparison, YTD variance, YTD percent.
                startCol = 4;
                values = new List<string> { "Total:" + sectionName };
                AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                IRange cell = worksheet.Range[currRow, startCol++];
                AddAmountCellToRow(ref cell, section.SectionTotal, "", boldFont, "C");

                cell = worksheet.Range[currRow, startCol++];
                AddAmountCellToRow(ref cell, section.ComparisonAmountSectionTotal, "", boldFont, "C");

                cell = worksheet.Range[currRow, startCol++];
                AddAmountCellToRow(ref cell, section.ComparisonAmountSectionTotalDiff, "", boldFont, "C");

                cell = worksheet.Range[currRow, startCol++];
                decimal sectionVariancePercent = 0;
                if (section.ComparisonAmountSectionTotal != 0)
                    sectionVariancePercent = (section.ComparisonAmountSectionTotalDiff / section.ComparisonAmountSectionTotal) * 100;
                AddAmountCellToRow(ref cell, sectionVariancePercent, sectionVariancePercent.ToString(), boldFont, "P");

                cell = worksheet.Range[currRow, startCol++];
                AddAmountCellToRow(ref cell, section.SectionYTDTotal, "", boldFont, "C");

                cell = worksheet.Range[currRow, startCol++];
                AddAmountCellToRow(ref cell, section.ComparisonAmountSectionYTDTotal, "", boldFont, "C");

                // The section YTD variance is computed here rather than read from the section. For
                // example, 1200 against 1000 gives 200, and the percent below gives 20.
                decimal sectionYTDVariance = section.SectionYTDTotal - section.ComparisonAmountSectionYTDTotal;
                cell = worksheet.Range[currRow, startCol++];
                AddAmountCellToRow(ref cell, sectionYTDVariance, "", boldFont, "C");

                cell = worksheet.Range[currRow, startCol++];
                decimal sectionYTDVariancePercent = 0;
                if (section.ComparisonAmountSectionYTDTotal != 0)
                    sectionYTDVariancePercent = (sectionYTDVariance / section.ComparisonAmountSectionYTDTotal) * 100;
                AddAmountCellToRow(ref cell, sectionYTDVariancePercent, sectionYTDVariancePercent.ToString(), boldFont, "P");

                IRange totalRange = null;
                // Same Order 6 and Order 3 rule as the comparison report. Here the report's YTD
                // diff fields are written as given, not recomputed.
                if (section.Order == 6)
                {
                    currRow++;
                    startCol = 4;
                    values = new List<string> { "Grand Total: Gross Profit" };
                    AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.GrossProfit, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.GrossComparisonProfit, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.GrossProfitDiff, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    decimal sectionVariancePercent1 = 0;
                    if (report.GrossComparisonProfit != 0)
                        sectionVariancePercent1 = (report.GrossProfitDiff / report.GrossComparisonProfit) * 100;
                    AddAmountCellToRow(ref cell, sectionVariancePercent1, sectionVariancePercent1.ToString(), boldFont, "P");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.GrossProfitYTD, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.GrossComparisonProfitYTD, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.GrossProfitDiffYTD, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    decimal sectionYTDVariancePercent1 = 0;
                    if (report.GrossComparisonProfitYTD != 0)
                        sectionYTDVariancePercent1 = (report.GrossProfitDiffYTD / report.GrossComparisonProfitYTD) * 100;
                    AddAmountCellToRow(ref cell, sectionYTDVariancePercent1, sectionYTDVariancePercent1.ToString(), boldFont, "P");

                    totalRange = worksheet.Range[currRow, 1, currRow, columns];
                    if (!_getCSV)
                    {
                        totalRange.CellStyle.Color = Color.LightBlue;
                    }
                }
                else if (section.Order == 3)
                {
                    currRow++;
                    startCol = 4;
                    values = new List<string> { "Grand Total: Net Operating Income" };
                    AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.NetOperatingIncome, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.NetOperatingComparisonIncome, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.NetOperatingIncomeDiff, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    decimal sectionVariancePercent1 = 0;
                    if (report.NetOperatingComparisonIncome != 0)
                        sectionVariancePercent1 = (report.NetOperatingIncomeDiff / report.NetOperatingComparisonIncome) * 100;
                    AddAmountCellToRow(ref cell, sectionVariancePercent1, sectionVariancePercent1.ToString(), boldFont, "P");

                    values = new List<string> { "Grand Total: Net Operating Income" };
                    AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);
                    // startCol is not reset, so the YTD figures continue in columns 8 to 11 of the
                    // row currRow points to.
                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.NetOperatingIncomeYTD, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.NetOperatingComparisonIncomeYTD, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    AddAmountCellToRow(ref cell, report.NetOperatingIncomeDiffYTD, "", boldFont, "C");

                    cell = worksheet.Range[currRow, startCol++];
                    decimal sectionYTDVariancePercent1 = 0;
                    if (report.NetOperatingComparisonIncomeYTD != 0)
                        sectionYTDVariancePercent1 = (report.NetOperatingIncomeDiffYTD / report.NetOperatingComparisonIncomeYTD) * 100;
                    AddAmountCellToRow(ref cell, sectionYTDVariancePercent1, sectionYTDVariancePercent1.ToString(), boldFont, "P");

                    totalRange = worksheet.Range[currRow, 1, currRow, columns];
                    if (!_getCSV)
                    {
                        totalRange.CellStyle.Color = Color.LightBlue;
                    }
                }

                currRow++;
            }

            // The closing Net Income row fills all eight amount columns from the report's net and
            // net-YTD fields.
            currRow++;
            startCol = 4;
            values = new List<string> { "Grand Total: Net Income" };
            AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

            IRange totalCell = worksheet.Range[currRow, startCol++];
            AddAmountCellToRow(ref totalCell, report.NetIncome, "", boldFont, "C");

            totalCell = worksheet.Range[currRow, startCol++];
            AddAmountCellToRow(ref totalCell, report.NetComparisonIncome, "", boldFont, "C");

            totalCell = worksheet.Range[currRow, startCol++];
            AddAmountCellToRow(ref totalCell, report.NetIncomeDiff, "", boldFont, "C");

            totalCell = worksheet.Range[currRow, startCol++];
            decimal netVariancePercent = 0;
            // Both percents on this row keep 0 when their comparison figure is zero.
            if (report.NetComparisonIncome != 0)
                netVariancePercent = (report.NetIncomeDiff / report.NetComparisonIncome) * 100;
            AddAmountCellToRow(ref totalCell, netVariancePercent, netVariancePercent.ToString(), boldFont, "P");

            totalCell = worksheet.Range[currRow, startCol++];
            AddAmountCellToRow(ref totalCell, report.NetIncomeYTD, "", boldFont, "C");

            totalCell = worksheet.Range[currRow, startCol++];
            AddAmountCellToRow(ref totalCell, report.NetComparisonIncomeYTD, "", boldFont, "C");

            totalCell = worksheet.Range[currRow, startCol++];
            AddAmountCellToRow(ref totalCell, report.NetIncomeDiffYTD, "", boldFont, "C");

            totalCell = worksheet.Range[currRow, startCol++];
            decimal netYTDVariancePercent = 0;
            if (report.NetComparisonIncomeYTD != 0)
                netYTDVariancePercent = (report.NetIncomeDiffYTD / report.NetComparisonIncomeYTD) * 100;
            AddAmountCellToRow(ref totalCell, netYTDVariancePercent, netVariancePercent.ToString(), boldFont, "P");

            IRange grandTotalRange = worksheet.Range[currRow, 1, currRow, columns];
            if (!_getCSV)
            {
                grandTotalRange.CellStyle.Color = Color.LightBlue;
            }
            currRow++;

            // As in the comparison export, ConcludeWorkbook is the last step, after every row is
            // written.
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Follows the same row, recursion and subtotal pattern as PLComparisonReport_AddLineItems,
        /// but every account row gets all eight amount columns: the current-period block in columns
        /// 4 to 7 and the YTD block in 8 to 11.
        /// </summary>
        private void SIReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, AccountReportWithSubAccountsLineItem lineItem,
            int hierarchyLevel, IFont boldFont = null,
            int change = 3,
            bool showCurrSymbol = true)
        {
            int indentColumn = 2;

            List<string> values = new List<string> { sectionName, lineItem.AccountName, lineItem.ParentAccountName };
            AddRowToSheet(ref worksheet, ref currRow, values, null, false);
            IndentCell(ref worksheet, indentColumn, currRow, hierarchyLevel);

            IRange cell1 = worksheet.Range[currRow, values.Count + 1];
            IRange cell2 = worksheet.Range[currRow, values.Count + 2];
            IRange cell3 = worksheet.Range[currRow, values.Count + 3];

            AddAmountCellToRow(ref cell1, lineItem.Amount, lineItem.AmountString, null, "C");
            AddAmountCellToRow(ref cell2, lineItem.ComparisonAmount, lineItem.ComparisonAmountString, null, "C");
            // The variance cell's text is ComparisonAmountDiff's default ToString, shown with the
            // "C" format.
            AddAmountCellToRow(ref cell3, lineItem.ComparisonAmountDiff, lineItem.ComparisonAmountDiff.ToString(), null, "C");

            // With three text cells col1 is 7, the current-period percent, and the YTD cells take
            // col1 + 1 to col1 + 4, which are columns 8 to 11.
            int col1 = values.Count + 4;
            IRange cell4 = worksheet.Range[currRow, col1];
            decimal variancePercent = 0;
            if (lineItem.ComparisonAmount != 0)
                variancePercent = (lineItem.ComparisonAmountDiff / lineItem.ComparisonAmount) * 100;
            AddAmountCellToRow(ref cell4, variancePercent, variancePercent.ToString(), null, "P");


            IRange cell5 = worksheet.Range[currRow, col1 + 1];
            IRange cell6 = worksheet.Range[currRow, col1 + 2];
            IRange cell7 = worksheet.Range[currRow, col1 + 3];
            IRange cell8 = worksheet.Range[currRow, col1 + 4];

            AddAmountCellToRow(ref cell5, lineItem.YTDAmount, lineItem.YTDAmountString, null, "C");
            AddAmountCellToRow(ref cell6, lineItem.ComparisonYTDAmount, lineItem.ComparisonYTDAmountString, null, "C");
            AddAmountCellToRow(ref cell7, lineItem.ComparisonYTDAmountDiff, lineItem.ComparisonYTDAmountDiff.ToString(), null, "C");
            // The YTD percent uses the item's own ComparisonYTDAmountDiff over
            // ComparisonYTDAmount, with 0 when that amount is zero.
            decimal ytdvariancePercent = 0;
            if (lineItem.ComparisonYTDAmount != 0)
                ytdvariancePercent = (lineItem.ComparisonYTDAmountDiff / lineItem.ComparisonYTDAmount) * 100;
            AddAmountCellToRow(ref cell8, ytdvariancePercent, ytdvariancePercent.ToString(), null, "P");
            currRow++;

            if (!NorleNiaBase.CollectionIsNullOrEmpty(lineItem.ChildLines))
            {
                hierarchyLevel++;
                for (int s = 0; s < lineItem.ChildLines.Count; s++)
                {
                    SIReport_AddLineItems(ref worksheet, ref currRow, sectionName, lineItem.ChildLines[s], hierarchyLevel, boldFont, change, showCurrSymbol);
                }

                // The subtotal row leaves columns 1 and 3 blank and writes the account's Total*
                // figures in bold.
                values = new List<string> { "", "Total: " + lineItem.AccountName, "" };
                AddRowToSheet(ref worksheet, ref currRow, values, boldFont, false);

                IRange cell11 = worksheet.Range[currRow, values.Count + 1];
                IRange cell22 = worksheet.Range[currRow, values.Count + 2];
                IRange cell33 = worksheet.Range[currRow, values.Count + 3];

                AddAmountCellToRow(ref cell11, lineItem.TotalAmount, "", boldFont, "C");
                AddAmountCellToRow(ref cell22, lineItem.TotalComparisonAmount, "", boldFont, "C");
                AddAmountCellToRow(ref cell33, lineItem.TotalComparisonAmountDiff, "", boldFont, "C");
                decimal variancePercent2 = 0;
                if (lineItem.TotalComparisonAmount != 0)
                    variancePercent2 = (lineItem.TotalComparisonAmountDiff / lineItem.TotalComparisonAmount) * 100;

                // colN is 7 for the current-period percent. The YTD totals take 8 to 10, and colN
                // += 4 moves to 11 for the YTD percent.
                int colN = values.Count + 4;

                IRange cell44 = worksheet.Range[currRow, colN];
                AddAmountCellToRow(ref cell44, variancePercent2, variancePercent2.ToString(), boldFont, "P");

                IRange cell55 = worksheet.Range[currRow, colN + 1];
                IRange cell66 = worksheet.Range[currRow, colN + 2];
                IRange cell77 = worksheet.Range[currRow, colN + 3];
                // The subtotal YTD variance is computed from TotalYTDAmount minus
                // TotalComparisonYTDAmount. For example, 500 against 400 gives 100 and a percent
                // of 25.
                decimal ytdvariancePercent2 = 0;
                if (lineItem.TotalComparisonYTDAmount != 0)
                    ytdvariancePercent2 = ((lineItem.TotalYTDAmount - lineItem.TotalComparisonYTDAmount) / lineItem.TotalComparisonYTDAmount) * 100;

                AddAmountCellToRow(ref cell55, lineItem.TotalYTDAmount, "", boldFont, "C");
                AddAmountCellToRow(ref cell66, lineItem.TotalComparisonYTDAmount, "", boldFont, "C");
                AddAmountCellToRow(ref cell77, lineItem.TotalYTDAmount - lineItem.TotalComparisonYTDAmount, "", boldFont, "C");

                colN += 4;

                IRange cell88 = worksheet.Range[currRow, colN];
                AddAmountCellToRow(ref cell88, ytdvariancePercent2, variancePercent2.ToString(), boldFont, "P");

                // Brings the indent back to the parent's level, so the subtotal lines up with the
                // account it totals.
                hierarchyLevel--;
                IndentCell(ref worksheet, indentColumn, currRow, hierarchyLevel);

                currRow++;
            }
        }
    }
}
