/*
 * Builds Excel or CSV downloads for three ledger-style reports: a matter metric grid with a
 * three-row grouped header, a trial balance, and a general ledger with nested accounts. Each
 * public export method follows the same sequence: it creates a Syncfusion workbook and lets
 * PrepareDownloadDetails fill the content type and extension. It creates bold fonts only when
 * _getCSV is unset, then writes rows top to bottom while a shared currRow counter moves down by
 * ref, and finishes through ConcludeWorkbook with the memory stream. The private helpers take the
 * same worksheet and currRow by ref, so each leaves currRow positioned for its caller. Amount
 * cells use the C format when showCurrSymbol is true and the num format otherwise.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Syncfusion.XlsIO;
using System.Drawing;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        /// <summary>
        /// Writes the matter metric grid: a title, a date range line, a three-row header grouped by
        /// period, then by column group, then by Actual/Budget, followed by one row per data row
        /// and a totals row. The columns array sets the width of every header, fill and border
        /// range. objectType decides whether the first four columns or only the first one hold row
        /// identity labels.
        /// </summary>
        public void CreateMatterMetricReportExport(
            ref MemoryStream memoryStream,
            MatterMetricReportResponse data,
            MatterMetricReportColumn[] columns,
            List<MatterMetricPeriod> periods,
            List<string> columnGroups,
            bool displayProjectedFeesCol,
            int objectType,
            MatterMetricSettings settings,
            int currentDateRangeValue,
            int currentYear,
            out string contentType,
            out string fileExt)
        {
            // Each export builds its own engine and workbook. boldTitleFont and boldFont stay null
            // when _getCSV is set and are still passed to the row helpers.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont boldTitleFont = null;
            IFont boldFont = null;

            // Export details
            int currRow = 1;
            // numCols comes from columns, so the title merge spans the full grid width.
            int numCols = columns.Count();
            worksheet.Name = "Matter Metrics Report";
            // contentType and fileExt get their values only from this call.
            PrepareDownloadDetails(out contentType, out fileExt);

            // Create the formats for the cells
            if (!_getCSV)
            {
                boldTitleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            // Page Title
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, worksheet.Name, numCols, boldTitleFont);

            // Date Range
            string dateRangeString = periods[0].PeriodName;
            // periods must hold at least one entry because periods[0] is read above. With several
            // entries, the text runs from the first to the last period name, for example "A to C".
            if (periods.Count > 1)
                dateRangeString = dateRangeString + " to " + periods[periods.Count - 1].PeriodName;
            // The date range is written as a one-cell row, and then currRow is moved past it.
            AddRowToSheet(ref worksheet, ref currRow, new List<string> { dateRangeString });
            currRow++;

            // Blank line
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, "", 5, null);
            currRow++;

            // Three blank rows act as placeholders, each with one empty string per column. The
            // real header text is put into them afterwards through direct cell writes and merges.
            List<string> headerRow = Enumerable.Repeat("", columns.Length).ToList();
            List<string> headerRow2 = Enumerable.Repeat("", columns.Length).ToList();
            List<string> headerRow3 = Enumerable.Repeat("", columns.Length).ToList();

            // startingColumn marks the last column before the first period block. Matter exports
            // reserve columns 1 to 4 for Matter, Client, the lookup label and Practice Area; other
            // types reserve one column.
            int startingColumn = 1;
            if (objectType == (int)MatterMetricObjectType.Matter)
                startingColumn = 4;

            AddRowToSheet(ref worksheet, ref currRow, headerRow, boldFont);
            currRow++;
            AddRowToSheet(ref worksheet, ref currRow, headerRow2, boldFont);
            currRow++;
            // currRow is not advanced after the third header row, so in the code below currRow -
            // 2, currRow - 1 and currRow address the three header rows.
            AddRowToSheet(ref worksheet, ref currRow, headerRow3, boldFont);

            if (objectType == (int)MatterMetricObjectType.Matter)
            {
                // Each identity label is merged down across all three header rows, and its text is
                // written into the top cell of the merge.
                worksheet.Range[currRow - 2, 1, currRow, 1].Merge();
                worksheet.Range[currRow - 2, 1].Text = "Matter";
                worksheet.Range[currRow - 2, 2, currRow, 2].Merge();
                worksheet.Range[currRow - 2, 2].Text = "Client";
                worksheet.Range[currRow - 2, 3, currRow, 3].Merge();
                worksheet.Range[currRow - 2, 3].Text = settings.MatterUserLookupLabel;
                worksheet.Range[currRow - 2, 4, currRow, 4].Merge();
                worksheet.Range[currRow - 2, 4].Text = "Practice Area";
            }
            else if (objectType == (int)MatterMetricObjectType.Timekeeper)
            {
                // Timekeeper exports label only column 1; any other objectType leaves the identity
                // cells blank.
                worksheet.Range[currRow - 2, 1, currRow, 1].Merge();
                worksheet.Range[currRow - 2, 1].Text = "Timekeeper";
            }

            // If displayed, add the projected fees column header
            if (displayProjectedFeesCol)
            {
                // The projected fees header takes the last column, columns.Length, merged across
                // the three header rows.
                worksheet.Range[currRow - 2, columns.Length, currRow, columns.Length].Merge();
                worksheet.Range[currRow - 2, columns.Length].Text = settings.MatterProjectedFeesFieldLabel;
            }

            for (int i = 0; i < periods.Count; i++)
            {
                int numMetricColumns = 1;
                // Periods in earlier years, or in the current year up to currentDateRangeValue,
                // get two columns per group (Actual and Budget). Later periods get one column per
                // group, holding Budget only.
                if (periods[i].Year < currentYear || (periods[i].Year == currentYear && periods[i].Value <= currentDateRangeValue))
                    numMetricColumns = 2;

                int startingMergeCol = startingColumn + 1;
                // Example for a matter export with two column groups and a past period:
                // startingMergeCol is 5 and endingMergeCol is 5 + 2*2 - 1 = 8, so the period name
                // spans columns 5 to 8.
                int endingMergeCol = startingMergeCol + (columnGroups.Count * numMetricColumns) - 1;

                worksheet.Range[currRow - 2, startingMergeCol, currRow - 2, endingMergeCol].Merge();
                worksheet.Range[currRow - 2, startingMergeCol].Text = periods[i].PeriodName;

                for (int colIdx = 0; colIdx < columnGroups.Count; colIdx++)
                {
                    // Continuing the example, group 0 takes columns 5-6 and group 1 takes columns
                    // 7-8. Budget goes in each group's end column (6 and 8). Actual goes in the
                    // start column (5 and 7), but only when the group is two columns wide.
                    int start = startingMergeCol + (colIdx * numMetricColumns);
                    int end = start + numMetricColumns - 1;
                    worksheet.Range[currRow - 1, start, currRow - 1, end].Merge();
                    worksheet.Range[currRow - 1, start].Text = columnGroups[colIdx];

                    worksheet.Range[currRow, end].Text = "Budget";
                    if (start != end)
                        worksheet.Range[currRow, start].Text = "Actual";
                }

                // The next period begins at endingMergeCol + 1, because startingMergeCol adds one
                // to startingColumn. In the example, the next block starts at column 9.
                startingColumn = endingMergeCol;
            }

            if (!_getCSV)
            {
                // Fill and centering cover all three header rows across every column; both are
                // skipped for CSV.
                worksheet.Range[currRow - 2, 1, currRow, columns.Count()].CellStyle.Color = Color.LightGray;
                worksheet.Range[currRow - 2, 1, currRow, columns.Count()].HorizontalAlignment = ExcelHAlign.HAlignCenter;
            }

            // Borders are set in both modes and wrap the outer edges of the three-row header
            // block.
            IRange headerBorders = worksheet.Range[currRow - 2, 1, currRow, columns.Count()];
            headerBorders.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
            headerBorders.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
            headerBorders.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
            headerBorders.CellStyle.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
            // Moves currRow from the last header row to the first data row.
            currRow++;

            // Each data row becomes one sheet row, built from the DisplayValue of its cells in
            // order.
            foreach (var row in data.Rows.Select(r => r.Data.Select(c => c.DisplayValue).ToList()).ToList())
            {
                AddRowToSheet(ref worksheet, ref currRow, row);
                currRow++;
            }

            // The totals row starts blank. Index 0 holds the label, and the loop from index 1
            // fills only columns whose Format is N or C2.
            List<string> totalsRow = Enumerable.Repeat("", columns.Length).ToList();
            totalsRow[0] = "Totals";

            for (int i = 1; i < columns.Length; i++)
            {
                if (columns[i].Format == "N" || columns[i].Format == "C2")
                {
                    // The total sums DataValue at the same index across all rows and formats the
                    // result with that column's own format string, so a C2 column prints as
                    // currency with two decimals. Data[i] must exist in every row.
                    totalsRow[i] = data.Rows.Select(r => r.Data[i]).Sum(c => c.DataValue).ToString(columns[i].Format);
                }
            }

            // Total Row
            AddRowToSheet(ref worksheet, ref currRow, totalsRow, boldFont);
            currRow++;
            IRange topBorderRange = worksheet.Range[currRow, 1, currRow, columns.Count()];
            ApplyTopBorder(ref topBorderRange);

            // ConcludeWorkbook receives the stream and all the workbook objects to complete the
            // export.
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Writes a five-column trial balance: a title, an "As of" line, the header row, one row
        /// per line item, then a Total row. The Total row shows TotalDebitBalance and
        /// TotalCreditBalance taken from the report, not sums of the lines.
        /// </summary>
        public void CreateTBReportExport(ref MemoryStream memoryStream, TrialBalanceReport report, int visibleColumns, string endDate, out string contentType, out string fileExt, bool showCurrSymbol)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont boldTitleFont = null;
            IFont boldFont = null;

            // Export details
            int currRow = 1;
            int numCols = 5;
            worksheet.Name = "Trial Balance Report";
            PrepareDownloadDetails(out contentType, out fileExt);
            // Create the formats for the cells
            if (!_getCSV)
            {
                boldTitleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            // Page Title
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, worksheet.Name, numCols, boldTitleFont);

            // Date Range
            string dateRangeString = String.Format("As of {0}", endDate);
            // The date line is merged across all five columns, and currRow is moved past it here.
            MergeCellsInRow(ref worksheet, ref currRow, dateRangeString, 1, numCols, boldFont);
            currRow++;

            // Column Headers
            AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Account No", "Account Name", "Category", "Debit", "Credit" }, boldFont);
            // the style needs to be set before sum and total are calculated...must do it now
            if (!_getCSV)
            {
                worksheet.Range[currRow, 1, currRow, numCols].CellStyle.Color = Color.LightGray;
            }
            currRow++;

            // TBReport_AddLineItems writes each line and advances currRow itself, so the loop
            // leaves currRow alone.
            for (int report_index = 0; report_index < report.LineItems.Count; report_index++)
            {
                TrialBalanceReportLines inv_a = report.LineItems[report_index];
                TBReport_AddLineItems(ref worksheet, ref currRow, inv_a, boldFont, showCurrSymbol);
            }
            // add the total
            List<string> totalsRow = new List<string>() { "Total" };
            AddRowToSheet(ref worksheet, ref currRow, totalsRow, boldFont);
            // numCols - 1 is column 4, the Debit column; column 5 below is Credit.
            IRange rangCurrencyCol = worksheet.Range[currRow, numCols - 1];
            if (showCurrSymbol)
            {
                // The display string is empty for the totals, whereas line items pass their own
                // balance strings.
                AddAmountCellToRow(ref rangCurrencyCol, report.TotalDebitBalance, "", boldFont, format: "C");
            }
            else
            {
                AddAmountCellToRow(ref rangCurrencyCol, report.TotalDebitBalance, "", boldFont, format: num);
            }

            //Credit Column
            rangCurrencyCol = worksheet.Range[currRow, numCols];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref rangCurrencyCol, report.TotalCreditBalance, "", boldFont, format: "C");
            }
            else
            {
                AddAmountCellToRow(ref rangCurrencyCol, report.TotalCreditBalance, "", boldFont, format: num);
            }
            // The top border is drawn on the Total row only when the export is not CSV.
            IRange topmostRange = worksheet.Range[currRow, 1, currRow, numCols];
            if (!_getCSV)
            {
                ApplyTopBorder(ref topmostRange);
            }

            // Done
            currRow++;
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Writes one trial balance row. Account number, name and category go in columns 1 to 3 as
        /// text, then debit goes in column 4 and credit in column 5. Each amount cell gets both the
        /// numeric balance and its preformatted string, and currRow ends on the next row.
        /// </summary>
        private void TBReport_AddLineItems(ref IWorksheet worksheet,
            ref int currRow,
            TrialBalanceReportLines lineItem,
            IFont boldFont = null,
            bool showCurrSymbol = true)
        {
            List<string> excelRow = new List<string>()
            {
                lineItem.TorlaroAccountNumber, lineItem.AccountName, lineItem.Category
            };
            AddRowToSheet(ref worksheet, ref currRow, excelRow);
            // Amount positions are derived from excelRow.Count, so adding a text field would shift
            // the Debit and Credit cells right.
            IRange rangCurrencyCol = worksheet.Range[currRow, excelRow.Count + 1];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref rangCurrencyCol, lineItem.DebitBalance, lineItem.DebitBalanceString, format: "C");
            }
            else
            {
                AddAmountCellToRow(ref rangCurrencyCol, lineItem.DebitBalance, lineItem.DebitBalanceString, format: num);
            }

            rangCurrencyCol = worksheet.Range[currRow, excelRow.Count + 2];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref rangCurrencyCol, lineItem.CreditBalance, lineItem.CreditBalanceString, format: "C");
            }
            else
            {
                AddAmountCellToRow(ref rangCurrencyCol, lineItem.CreditBalance, lineItem.CreditBalanceString, format: num);
            }
            currRow++;
        }

        /// <summary>
        /// Writes the general ledger in eight columns. For each account in AccountOpeningBal it
        /// picks the report.Items with the same AccountId and takes one of three paths. The first
        /// is a top-level account with a nonzero opening balance and no activity. The second is a
        /// top-level account with zero balance and no activity, used only when showZeroBal is set.
        /// The third is any account with activity. Accounts that pass none of these tests, such as
        /// child accounts without activity, print nothing at this level.
        /// </summary>
        public void CreateGLReportExport(ref MemoryStream memoryStream, GeneralLedgerReport report, string startDate, string endDate, bool showZeroBal, out string contentType, out string fileExt, bool showCurrSymbol)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont boldTitleFont = null;
            IFont boldFont = null;

            // Export details
            int currRow = 1;
            int numCols = 8;
            worksheet.Name = "General Ledger";
            // grandTotal starts at zero and only grows in the activity branch, so opening balances
            // are never part of it.
            decimal grandTotal = default;

            PrepareDownloadDetails(out contentType, out fileExt);
            // Create the formats for the cells
            if (!_getCSV)
            {
                boldTitleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }
            // Page Title
            PrintMergedLineAndAdvance(ref worksheet, ref currRow, worksheet.Name, numCols, boldTitleFont);

            // Date Range
            string dateRangeString = String.Format("From {0} to {1}", startDate, endDate);
            MergeCellsInRow(ref worksheet, ref currRow, dateRangeString, 1, numCols, boldFont);
            currRow++;
            // Column Headers
            AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Type", "Date", "Payee", "Ref Number", "Memo", "Split", "Amount", "Balance" }, boldFont);
            // the style needs to be set before sum and total are calculated...must do it now
            if (!_getCSV)
            {
                worksheet.Range[currRow, 1, currRow, numCols].CellStyle.Color = Color.LightGray;
            }
            currRow++;

            // need to list the accounts first..if there is a beginning balance it will be in
            // this list.  There is no beginning balance so list account names
            foreach (AccountOpeningBal acctInfo in report.AccountOpeningBal)
            {
                // Lines are matched on AccountId alone, so an account's rows keep the order they
                // have in report.Items.
                List<AccountReportWithSubAccountsLineItem> matchingLines = report.Items
                   .Where(x => x.AccountId == acctInfo.AccountId)
                   .ToList();
                // Only top-level accounts (ParentAccountId of zero or less) take this path; their
                // children are printed through populateAccountsWithHierarchy.
                if ((matchingLines.Count == 0) && (acctInfo.Balance != 0) && (acctInfo.ParentAccountId <= 0))
                {
                    // With no lines in range this total stays zero, so the Totals row shows 0 for
                    // activity and repeats the opening balance as the balance.
                    decimal accountTotalAmt = default;
                    // there are no activities for this date range but the acct needs to be
                    // listed with all the totals by type of acct.
                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { acctInfo.AccountName }, boldFont);
                    currRow++;
                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Beginning Balance" }, boldFont);

                    //Display beginning balance after last item
                    IRange rangCurrencyColspan = worksheet.Range[currRow, numCols];
                    // The beginning balance goes in column 8 (Balance); activity totals further
                    // down go in column 7 (Amount).
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, format: "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, format: num);
                    }
                    int lineHierarchy = 1;
                    IndentCell(ref worksheet, lineHierarchy, currRow, 2);
                    currRow++;

                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Totals" });
                    //Display totals after last item
                    rangCurrencyColspan = worksheet.Range[currRow, numCols - 1];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, accountTotalAmt, accountTotalAmt.ToString("C"), boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, accountTotalAmt, accountTotalAmt.ToString(), boldFont, num);
                    }

                    lineHierarchy = 1;
                    IndentCell(ref worksheet, lineHierarchy, currRow, 2);
                    rangCurrencyColspan = worksheet.Range[currRow, numCols];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, boldFont, format: "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, boldFont, format: num);
                    }
                    currRow++;

                    if (acctInfo.ChildItems != null && acctInfo.ChildItems.Count > 0)
                    {
                        // Child accounts are printed starting at hierarchy level 2.
                        this.populateAccountsWithHierarchy(ref worksheet, ref currRow, acctInfo.ChildItems, 2, numCols, boldFont, showCurrSymbol);
                    }
                }
                else if ((matchingLines.Count == 0) && (acctInfo.Balance == 0) && showZeroBal && (acctInfo.ParentAccountId <= 0))
                {
                    // Same layout as the branch above, reached only when showZeroBal asks for
                    // accounts with a zero balance and no activity.
                    decimal accountTotalAmt = default;
                    // there are no activities for this date range but the acct needs to be
                    // listed with all the totals by type of acct.
                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { acctInfo.AccountName }, boldFont);
                    currRow++;
                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Beginning Balance" }, boldFont);

                    //Display beginning balance after last item
                    IRange rangCurrencyColspan = worksheet.Range[currRow, numCols];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, format: "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, format: num);
                    }

                    int lineHierarchy = 1;
                    IndentCell(ref worksheet, lineHierarchy, currRow, 2);
                    currRow++;

                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Totals" });
                    //Display totals after last item
                    rangCurrencyColspan = worksheet.Range[currRow, numCols - 1];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, accountTotalAmt, accountTotalAmt.ToString("C"), boldFont, "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, accountTotalAmt, accountTotalAmt.ToString(), boldFont, num);
                    }

                    lineHierarchy = 1;
                    IndentCell(ref worksheet, lineHierarchy, currRow, 2);
                    rangCurrencyColspan = worksheet.Range[currRow, numCols];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, boldFont, format: "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, boldFont, format: num);
                    }
                    currRow++;

                    if (acctInfo.ChildItems != null && acctInfo.ChildItems.Count > 0)
                    {
                        this.populateAccountsWithHierarchy(ref worksheet, ref currRow, acctInfo.ChildItems, 2, numCols, boldFont, showCurrSymbol);
                    }
                }
                else if (matchingLines.Count > 0)
                {
                    // This account's TotalAmount values are added to grandTotal before anything
                    // for the account is written.
                    grandTotal += matchingLines.Sum(x => x.TotalAmount);
                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { acctInfo.AccountName }, boldFont);
                    currRow++;
                    AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Beginning Balance" }, boldFont);
                    //Display beginning balance after last item
                    IRange rangCurrencyColspan = worksheet.Range[currRow, numCols];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, format: "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, acctInfo.Balance, acctInfo.BalanceString, format: num);
                    }
                    int lineHierarchy = 1;
                    IndentCell(ref worksheet, lineHierarchy, currRow, 2);
                    currRow++;

                    // GLReport_AddLineItems writes the transactions, the account's Totals row and
                    // any child lines, with the running balance starting from acctInfo.Balance.
                    GLReport_AddLineItems(ref worksheet, ref currRow, matchingLines, report.AccountOpeningBal, acctInfo.Balance, 1, numCols, boldFont, showCurrSymbol);
                }
            }

            // Grand Total
            AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Grand Total" });
            // Grand Total goes in column 7, the Amount column; no Balance cell is written for it.
            IRange rangCurrency = worksheet.Range[currRow, numCols - 1];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref rangCurrency, grandTotal, grandTotal.ToString("C"), boldFont, "C");
            }
            else
            {
                AddAmountCellToRow(ref rangCurrency, grandTotal, grandTotal.ToString(), boldFont, num);
            }
            int hierarchyLevel = 1;
            IndentCell(ref worksheet, hierarchyLevel, currRow, 2);

            // Done
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Prints child accounts given as opening-balance entries, recursively. Each entry gets a
        /// name row, a Beginning Balance row and a Totals row whose activity amount is always 0 and
        /// whose balance equals the opening balance, followed by its own children. Only the name
        /// row passes hierarchyLevel to IndentCell; the other rows pass 2.
        /// </summary>
        private void populateAccountsWithHierarchy(ref IWorksheet worksheet,
            ref int currRow,
            List<AccountOpeningBal> openingBal,
            int hierarchyLevel,
            int totalColumns,
            IFont boldFont = null,
            bool showCurrSymbol = true)
        {
            foreach (AccountOpeningBal openingBalLine in openingBal)
            {
                decimal accountTotalAmt = 0;
                AddRowToSheet(ref worksheet, ref currRow, new List<string> { openingBalLine.AccountName }, boldFont);
                IndentCell(ref worksheet, 1, currRow, hierarchyLevel);
                currRow++;
                AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Beginning Balance" }, boldFont);

                //Display beginning balance after last item
                IRange rangCurrencyColspan = worksheet.Range[currRow, totalColumns];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref rangCurrencyColspan, openingBalLine.Balance, openingBalLine.BalanceString, format: "C");
                }
                else
                {
                    AddAmountCellToRow(ref rangCurrencyColspan, openingBalLine.Balance, openingBalLine.BalanceString, format: num);
                }
                IndentCell(ref worksheet, 1, currRow, 2);
                currRow++;

                AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Totals" });
                //Display totals after last item
                rangCurrencyColspan = worksheet.Range[currRow, totalColumns - 1];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref rangCurrencyColspan, accountTotalAmt, accountTotalAmt.ToString("C"), boldFont, format: "C");
                }
                else
                {
                    AddAmountCellToRow(ref rangCurrencyColspan, accountTotalAmt, accountTotalAmt.ToString(), boldFont, format: num);
                }

                IndentCell(ref worksheet, 1, currRow, 2);
                rangCurrencyColspan = worksheet.Range[currRow, totalColumns];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref rangCurrencyColspan, openingBalLine.Balance, openingBalLine.BalanceString, boldFont, format: "C");
                }
                else
                {
                    AddAmountCellToRow(ref rangCurrencyColspan, openingBalLine.Balance, openingBalLine.BalanceString, boldFont, format: num);
                }
                currRow++;

                if (openingBalLine.ChildItems != null && openingBalLine.ChildItems.Count > 0)
                {
                    // Recursion stops at entries whose ChildItems is null or empty, and each
                    // deeper call adds one to hierarchyLevel.
                    this.populateAccountsWithHierarchy(ref worksheet, ref currRow, openingBalLine.ChildItems, hierarchyLevel + 1, totalColumns, boldFont, showCurrSymbol);
                }
            }
        }

        /// <summary>
        /// Writes an account's transactions with a running balance, then a Totals row, then passes
        /// all gathered child lines to GLReport_AddChildLineItems one level deeper. acctOpeningBal
        /// is a by-value copy, so the running balance built here does not flow back to the caller.
        /// </summary>
        private void GLReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, List<AccountReportWithSubAccountsLineItem> lineItems,
            List<AccountOpeningBal> openingBalInfo, decimal acctOpeningBal, int hierarchyLevel, int totalColumns, IFont boldFont = null, bool showCurrSymbol = true)
        {
            decimal itemLineTotal = default;
            List<AccountReportWithSubAccountsLineItem> childItems = new List<AccountReportWithSubAccountsLineItem>();
            IRange rangCurrencyColspan;
            foreach (AccountReportWithSubAccountsLineItem item in lineItems)
            {
                // Every item moves the running balance, including items that are not printed.
                // Example: an opening balance of 100 with amounts 20 and -5 gives balances of 120
                // and then 115.
                acctOpeningBal = acctOpeningBal + item.Amount;
                itemLineTotal = acctOpeningBal;
                // Item Lines
                if (item.TransactionDate != DateTime.MinValue.ToShortDateString())
                {
                    // Reached only when the date text differs from DateTime.MinValue in short-date
                    // form. Items that are skipped still count toward the running balance and the
                    // Totals sum.
                    int hierarchyLvl = 1;
                    List<string> itemLine = new List<string>()
                    {
                        item.TransactionType, item.TransactionDate, item.Payee, item.RefNumber, item.TransactionNotes, item.Account
                    };
                    AddRowToSheet(ref worksheet, ref currRow, itemLine);
                    IndentCell(ref worksheet, hierarchyLvl, currRow, 2);

                    //Amount column
                    rangCurrencyColspan = worksheet.Range[currRow, itemLine.Count + 1];
                    // Amount lands in column 7 and the running balance in column 8; both positions
                    // are derived from itemLine.Count, which the six text fields fix.
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, item.Amount, item.AmountString, format: "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, item.Amount, item.AmountString, format: num);
                    }
                    rangCurrencyColspan = worksheet.Range[currRow, itemLine.Count + 2];
                    if (showCurrSymbol)
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, itemLineTotal, itemLineTotal.ToString("C"), format: "C");
                    }
                    else
                    {
                        AddAmountCellToRow(ref rangCurrencyColspan, itemLineTotal, itemLineTotal.ToString(), format: num);
                    }
                    currRow++;
                }

                // Child lines are only collected during the loop and are printed after this
                // account's Totals row.
                if (!item.ChildLines.CollectionIsNullOrEmpty())
                {
                    childItems.AddRange(item.ChildLines);
                }
            }

            // Account Totals
            AddRowToSheet(ref worksheet, ref currRow, new List<string>() { "Totals" });
            //Display totals after last item
            rangCurrencyColspan = worksheet.Range[currRow, totalColumns - 1];
            if (showCurrSymbol)
            {
                // The Totals amount is the plain sum of Amount over every item, printed or not. In
                // the example it is 15, while the balance cell below shows the final running value
                // of 115.
                AddAmountCellToRow(ref rangCurrencyColspan, lineItems.Sum(x => x.Amount), lineItems.Sum(x => x.Amount).ToString("C"), boldFont, format: "C");
            }
            else
            {
                AddAmountCellToRow(ref rangCurrencyColspan, lineItems.Sum(x => x.Amount), lineItems.Sum(x => x.Amount).ToString(), boldFont, format: num);
            }
            IndentCell(ref worksheet, 1, currRow, 2);
            //Display balance for the row
            rangCurrencyColspan = worksheet.Range[currRow, totalColumns];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref rangCurrencyColspan, itemLineTotal, itemLineTotal.ToString("C"), boldFont, format: "C");
            }
            else
            {
                AddAmountCellToRow(ref rangCurrencyColspan, itemLineTotal, itemLineTotal.ToString("N"), boldFont, format: num);
            }
            currRow++;

            if (childItems != null && childItems.Count > 0)
            {
                // hierarchyLevel is a local copy, so raising it affects only the child call.
                hierarchyLevel++;

                this.GLReport_AddChildLineItems(ref worksheet, ref currRow, childItems, openingBalInfo, hierarchyLevel, boldFont, showCurrSymbol);
            }
            // This second advance leaves one empty row after each account block.
            currRow++;
        }
    }
}
