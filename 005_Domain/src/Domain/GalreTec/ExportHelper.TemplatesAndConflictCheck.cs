/*
 * Writes grouped report rows, a conflict-check result grid and blank import templates into Excel
 * workbooks, or plain CSV text, through Syncfusion XlsIO. The three report writers share one
 * worksheet and a row cursor passed by ref. Each moves currRow past the rows it writes, so a
 * caller places group footers, detail rows and the report footer simply by the order of its calls.
 * GeneratedReport_AddCell is the common cell writer: it decides visibility, sets alignment and,
 * unless the `_getCSV` flag is set, applies number or date formatting. Conflict-check and template
 * exports each build their own engine and single-sheet workbook and fill the content type and
 * extension before writing to the memory stream.
 */
using MesaUtilities;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        //  Generated Reports

        public void GeneratedReport_GroupFooter(ref IWorksheet worksheet, ref int currRow, List<ReportColumn> columns, ReportDataRow reportData, List<ReportGroup> groupData, IFont boldFont, bool showCurrSymbol)
        {
            // Both flags are computed once from the whole group list before any row is written, so
            // they do not change when this loop hides or reorders columns.
            bool hasGroupFooterText = GeneratedReport_HasGroupFooterText(groupData);
            bool firstVisibleColInGroup = GeneratedReport_FirstVisibleColumnIsInGroupFooter(groupData, columns);

            // With a null or empty group list nothing is written and currRow is not advanced, so
            // the next writer reuses the same row.
            if (!groupData.CollectionIsNullOrEmpty())
            {
                List<ReportDataCell> groupFooterCells = reportData.GroupFooterCells;
                for (int i = 0; i < groupData.Count; i++)
                {
                    // Only groups at the data row's own level that have footers turned on write
                    // here. currRow is advanced once after the loop, so if two groups matched they
                    // would write to the same worksheet row.
                    if (groupData[i].ShowGroupFooter && groupData[i].GroupLevelId == reportData.GroupLevelId)
                    {
                        bool indented = false;
                        bool textFound = false;
                        int colNo = 0;
                        ReportColumn column = null;
                        ReportDataCell cell = null;
                        bool cellInserted = false;
                        IRange range = null;

                        // Picks the first visible groupable column, which carries the footer label
                        // text.
                        ReportColumn groupableColumn = columns.Where(item => item.Groupable == true && item.Visible == true).FirstOrDefault();

                        // IndexOf returns -1 for a null item, so this is skipped when no visible
                        // groupable column exists. The move is made on the caller's list in place,
                        // so every later writer sees the new column order.
                        if (columns.IndexOf(groupableColumn) >= 0)
                        {
                            ReportColumn maClickColumn = columns.Where(item => item.ColumnId == -10).FirstOrDefault();
                            int maClickColumnIndex = columns.IndexOf(maClickColumn);
                            columns.Remove(groupableColumn);
                            // The position of the column with ColumnId -10 is read before the
                            // removal. If that column exists, the groupable column goes to index
                            // 1, otherwise to index 0. For example, [-10, A, G] becomes [-10, G,
                            // A], and [A, G] becomes [G, A].
                            if (maClickColumnIndex >= 0)
                            {
                                columns.Insert(1, groupableColumn);
                            }
                            else
                            {
                                columns.Insert(0, groupableColumn);
                            }
                        }

                        for (int a = 0; a < columns.Count; a++)
                        {
                            column = columns[a];
                            cell = GeneratedReport_GetCell(groupFooterCells, column);

                            // When the -10 column leads, every visible groupable column is set
                            // invisible on the shared column objects. The label branch below then
                            // no longer matches them, and the change stays in effect for later
                            // calls.
                            if (a == 0 && column.ColumnId == -10)
                            {
                                List<ReportColumn> tempColumns = columns.Where(item => item.Groupable == true && item.Visible == true).ToList();
                                if (tempColumns.Any())
                                {
                                    foreach (var item in tempColumns)
                                    {
                                        item.Visible = false;
                                    }
                                }
                            }

                            // colNo counts only cells actually written and is stepped back at the
                            // end of the iteration when nothing was written. Footer cells
                            // therefore pack to the left: if A writes, B writes nothing and C
                            // writes, A lands in column 1 and C in column 2.
                            cellInserted = false;
                            colNo++;
                            range = worksheet.Range[currRow, colNo];

                            // Writes the group label once per group. skipGroupableCheck lets
                            // AddCell accept the groupable column, and textFound stops any later
                            // groupable column from writing a second label.
                            if (cell != null && column.Groupable && column.Visible && hasGroupFooterText && !textFound)
                            {
                                cellInserted = GeneratedReport_AddCell(ref range, column, cell, true, boldFont, showCurrSymbol);
                                if (cellInserted)
                                {
                                    // indented is set only when the first visible column is not in
                                    // the group footer. The next visible non-groupable cell
                                    // without a footer value is then skipped once instead of being
                                    // filled with a blank.
                                    indented = !(firstVisibleColInGroup) && column.Groupable;
                                    // Indents by the group's level so nested group footers stand
                                    // apart.
                                    IndentCell(ref worksheet, colNo, currRow, groupData[i].GroupLevel);
                                }

                                textFound = true;
                            }
                            else if (cell != null && columns[a].GroupFooterShow)
                            {
                                // AddCell still returns false for invisible or groupable columns,
                                // so a footer value is written only for visible, non-groupable
                                // columns.
                                cellInserted = GeneratedReport_AddCell(ref range, column, cell, false, boldFont, showCurrSymbol);
                            }
                            else if (column.IsBlankColumn && column.Visible && !column.Groupable)
                            {
                                // Blank spacer columns get an empty cell, so the top border runs
                                // across them.
                                GeneratedReport_AddEmptyCell(ref range);
                                cellInserted = true;
                            }
                            else if (cell != null && column.Visible && !column.Groupable)
                            {
                                if (indented)
                                {
                                    // This clears the flag without writing. colNo is stepped back
                                    // below, so the next written cell takes this slot.
                                    indented = false;
                                }
                                else
                                {
                                    GeneratedReport_AddEmptyCell(ref range);
                                    cellInserted = true;
                                }
                            }

                            if (cellInserted)
                            {
                                // Only written cells receive the top border that separates the
                                // footer from the detail rows above it.
                                ApplyTopBorder(ref range);
                            }
                            else
                            {
                                // Undoes the increment above so no empty gap column is left.
                                colNo--;
                            }
                        }
                    }
                }

                // One row per call, however many groups matched.
                currRow++;
            }
        }

        void GeneratedReport_ReportResults(ref IWorksheet worksheet, ref int currRow, List<ReportColumn> columns, ReportDataRow reportData, List<ReportGroup> groupData, bool showCurrSymbol)
        {
            // Writes detail rows for the children of one data row. Unlike the footer, each cell
            // keeps its column's list position, so hidden or groupable columns leave empty gaps.
            for (int i = 0; i < reportData.DataRows.Count; i++)
            {
                // Only leaf rows, those with no nested DataRows, are written here; rows that hold
                // sub-rows are skipped.
                if (reportData.DataRows[i].DataRows.Count <= 0)
                {
                    List<ReportDataCell> dataCells = reportData.DataRows[i].DataCells;
                    for (int j = 0; j < groupData.Count; j++)
                    {
                        // One worksheet row is written for each group at this row's level that
                        // shows records. If two such groups existed, the same leaf row would be
                        // written twice.
                        if (groupData[j].GroupLevelId == reportData.GroupLevelId && groupData[j].ShowGroupRecords)
                        {
                            bool firstCell = true;
                            IRange range = null;
                            for (int k = 0; k < columns.Count; k++)
                            {
                                var column = columns[k];
                                if (!column.Groupable)
                                {
                                    ReportDataCell cell = GeneratedReport_GetCell(dataCells, column);
                                    if (cell != null)
                                    {
                                        // Column number is the list index plus one, since
                                        // worksheet ranges are 1-based. Index 2 goes to column 3.
                                        int n = k + 1;
                                        range = worksheet.Range[currRow, n];
                                        bool cellAdded = GeneratedReport_AddCell(ref range, column, cell, showCurrencySymbol: showCurrSymbol);
                                        if (cellAdded)
                                        {
                                            // Only the first cell written on the row gets the
                                            // group-level indent.
                                            if (firstCell)
                                            {
                                                IndentCell(ref worksheet, n, currRow, groupData[j].GroupLevel);
                                                firstCell = false;
                                            }
                                        }
                                    }
                                }
                            }
                            // Advances even when no cell on the row was written, which leaves an
                            // empty row.
                            currRow++;
                        }
                    }
                }
            }
        }

        void GeneratedReport_DrawFooter(ref IWorksheet worksheet, ref int currRow, List<ReportColumn> columns, List<ReportDataCell> reportFooterCells, IFont boldFont, bool showCurrSymbol)
        {
            // Writes the report totals row at fixed column positions, index plus one, in bold,
            // with a top border on each written cell. currRow is always advanced by exactly one.
            bool cellInserted = false;
            int colNo = 0;
            ReportDataCell cell = null;
            ReportColumn column = null;
            IRange range = null;

            for (int i = 0; i < columns.Count; i++)
            {
                column = columns[i];
                cell = GeneratedReport_GetCell(reportFooterCells, column);
                // Columns with no footer cell are skipped entirely, so they get neither a blank
                // nor a border.
                if (cell != null)
                {
                    colNo = i + 1;
                    cellInserted = false;
                    range = worksheet.Range[currRow, colNo];
                    if (column.ReportFooterShow)
                    {
                        // Visible, non-groupable columns that show report footers get their value.
                        // AddCell returns false for the others, so they keep no border.
                        cellInserted = GeneratedReport_AddCell(ref range, column, cell, font: boldFont, showCurrencySymbol: showCurrSymbol);
                    }
                    else if (column.Visible && !column.Groupable)
                    {
                        // Visible, non-groupable columns without a footer value get a blank cell,
                        // so the border line stays continuous.
                        GeneratedReport_AddEmptyCell(ref range);
                        cellInserted = true;
                    }
                    if (cellInserted)
                    {
                        ApplyTopBorder(ref range);
                    }
                }
            }

            currRow++;
        }

        ReportDataCell GeneratedReport_GetCell(List<ReportDataCell> dataCells, ReportColumn column)
        {
            // Returns the first cell whose ColumnId matches the column. It returns null when
            // either input is null or nothing matches; with duplicate ids only the first counts.
            if (dataCells != null && column != null && dataCells.Where(x => x.ColumnId == column.ColumnId).Any())
            {
                return dataCells.Where(x => x.ColumnId == column.ColumnId).FirstOrDefault();
            }
            return null;
        }

        bool GeneratedReport_AddCell(ref IRange range, ReportColumn column, ReportDataCell cell, bool skipGroupableCheck = false, IFont font = null, bool showCurrencySymbol = true)
        {
            // The method returns true whenever the column is visible and either not groupable or
            // the check is skipped, even when the value falls back to plain text. Callers use that
            // result to decide borders and indents.
            if (column.Visible && (!column.Groupable || skipGroupableCheck))
            {
                bool foundData = false;
                // Alignment is set in CSV mode too. Unknown or missing alignments become left.
                range.HorizontalAlignment = GeneratedReport_GetAlignment(column.ColumnAlignment);

                // In CSV mode fonts and typed formatting are skipped and only DisplayValue text is
                // written.
                if (!_getCSV)
                {
                    ApplyFontToRange(ref range, font);

                    if (column.DataType == "DECIMAL")
                    {
                        bool parseSuccess = false;
                        // A decimal DataValue is used directly. Any other type is parsed from
                        // DisplayValue, and parseSuccess stays false in the decimal case, which is
                        // why the check below also tests the type.
                        var colValue = cell.DataValue is decimal ? (double)(decimal)cell.DataValue : cell.DisplayValue.ParseDouble(out parseSuccess, false);
                        // a decimal percent is a fraction; the percent format takes the number as shown (50 for 50%)
                        if (cell.DataValue is decimal && column.CellsFormat?.StartsWith("P") == true) colValue *= 100;
                        // With the currency symbol shown, a number is formatted with the column's
                        // own format and decimal count.
                        if ((parseSuccess || cell.DataValue is decimal) && showCurrencySymbol)
                        {
                            foundData = SetupNumberCell(ref range, column.CellsFormat, colValue, column.CellsFormatDecimals);
                        }
                        else if (!showCurrencySymbol)
                        {
                            // Without the currency symbol, the `num` format is used instead of the
                            // column's format.
                            foundData = SetupNumberCell(ref range, num, colValue, column.CellsFormatDecimals);
                        }
                    }
                    else if (column.DataType == "DATE" || column.DataType == "DATETIME")
                    {
                        bool parseSuccess = false;
                        // Both DATE and DATETIME columns are parsed from the display text. A
                        // failed parse falls back to that text below.
                        DateTime dateValue = cell.DisplayValue.ParseDate(ref parseSuccess);
                        if (parseSuccess)
                        {
                            foundData = SetupDateCell(ref range, dateValue, column.CellsFormat);
                        }
                    }
                }

                // Any cell not set up as a typed number or date gets the display text: text
                // columns, CSV output, failed parses and failed setups.
                if (!foundData)
                {
                    range.Text = cell.DisplayValue;
                }

                return true;
            }

            return false;
        }

        void GeneratedReport_AddEmptyCell(ref IRange range)
        {
            range.Text = String.Empty;
        }

        ExcelHAlign GeneratedReport_GetAlignment(string columnAlignment)
        {
            // A null or unrecognized value goes to the default branch and aligns left.
            switch (columnAlignment)
            {
                case "RIGHT": return ExcelHAlign.HAlignRight;
                case "CENTER": return ExcelHAlign.HAlignCenter;
                default: return ExcelHAlign.HAlignLeft;
            }
        }

        //  Conflict Check

        public void ConflictCheckExport(ref MemoryStream memoryStream, string gridName, string filterCriteria, ConflictCheckSearchResultItem[] gridData, out string contentType, out string fileExt)
        {
            // Builds a single-sheet export. It writes a merged title, a "Run at … by …" line, the
            // filter criteria, a gap, a bold header row and then one row per search result, each
            // row with four fixed columns.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int rowNo = 1;
            int colCount = 0;

            PrepareDownloadDetails(out contentType, out fileExt);

            // Each FieldId must name a string property of ConflictCheckSearchResultItem, because
            // row values are read by reflection on that name below.
            var fieldsInfo = new List<FieldInformation>();
            fieldsInfo.Add(new FieldInformation() { CustomLabel = "Name", Alignment = HorizontalAlignment.Left, DataType = "text", FieldId = "objectName" }); //Name
            fieldsInfo.Add(new FieldInformation() { CustomLabel = "Type", Alignment = HorizontalAlignment.Left, DataType = "text", FieldId = "objectTypeName" }); //Type
            fieldsInfo.Add(new FieldInformation() { CustomLabel = "Field", Alignment = HorizontalAlignment.Left, DataType = "text", FieldId = "fieldName" }); //Field
            fieldsInfo.Add(new FieldInformation() { CustomLabel = "Match", Alignment = HorizontalAlignment.Left, DataType = "Html", FieldId = "highlights" }); //Match
            colCount = fieldsInfo.Count;

            // Fonts exist only for Excel output. In CSV mode they stay null and every formatting
            // step is skipped.
            if (!_getCSV)
            {
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            worksheet.Name = gridName;

            PrintMergedLineAndAdvance(ref worksheet, ref rowNo, gridName, colCount, titleFont);
            // The run time is formatted with the culture pattern returned for "f1" and paired with
            // the current user's display name.
            string ranBy = string.Format("Run at {0} by {1}", DateTime.Now.ToString(NorleNiaBase.GetDateFormatByCulture("f1")), _requestManager.UserData.DisplayName);
            MergeCellsInRow(ref worksheet, ref rowNo, ranBy, 1, colCount, boldFont, false, false);
            rowNo++;
            MergeCellsInRow(ref worksheet, ref rowNo, filterCriteria, 1, colCount, boldFont, false, false);
            rowNo++;
            // The second increment in a row leaves an empty row between the filter line and the
            // header.
            rowNo++;
            for (int i = 0; i < colCount; i++)
            {
                int c = i + 1;
                FieldInformation field = fieldsInfo[i];
                // All four fields set CustomLabel, so Label is only a fallback.
                string fName = !string.IsNullOrEmpty(field.CustomLabel) ? field.CustomLabel : field.Label;
                worksheet.Range[rowNo, c].Text = fName;
                if (!_getCSV)
                {
                    // Bold and size are copied from the shared bold font onto each header cell's
                    // style.
                    worksheet.Range[rowNo, c].CellStyle.Font.Bold = boldFont.Bold;
                    worksheet.Range[rowNo, c].CellStyle.Font.Size = boldFont.Size;
                    worksheet.Range[rowNo, c].HorizontalAlignment = CustomGrid_GetAlignmentFromField(field);
                }
            }
            rowNo++;

            // Null and empty result sets both skip the data rows, but the title and header are
            // still written.
            if (gridData != null && !gridData.CollectionIsNullOrEmpty())
            {
                for (int k = 0; k < gridData.Length; k++)
                {
                    ConflictCheckSearchResultItem row = gridData[k];
                    for (int i = 0; i < colCount; i++)
                    {
                        int c = i + 1;
                        FieldInformation field = fieldsInfo[i];
                        // Reads the property named by FieldId on each item. A null property value
                        // passes through the string cast as null.
                        var cellValue = row.GetType().GetProperty(field.FieldId).GetValue(row, null);
                        string fValue = (string)cellValue;
                        IRange range = worksheet.Range[rowNo, c];
                        if (field.DataType == "Date" || field.DataType == "DateTime")
                        {
                            AddDateCellToRow(ref range, fValue, field.FormatString);
                        }
                        else if (field.DataType == "Numeric")
                        {
                            AddAmountCellToRow(ref range, fValue, fValue, null, field.FormatString);
                        }
                        else if (field.DataType == "Html")
                        {
                            try
                            {
                                // Removes every character other than tab, line feed, carriage
                                // return and printable ASCII (0x20–0x7E), so accented or other
                                // non-ASCII letters are dropped as well.
                                fValue = Regex.Replace(fValue, @"[^\u0009\u000A\u000D\u0020-\u007E]", "");
                                // A bare ampersand is escaped so the HTML parser behind HtmlString
                                // reads it as a literal character. Escaping happens after the
                                // filter and before the assignment.
                                fValue = fValue.Replace("&", "&amp;");
                                range.HtmlString = fValue;
                            }
                            catch (Exception ex)
                            {
                                var t = ex.Message;
                                range.Text = fValue;
                            }
                        }
                        else
                        {
                            range.Text = fValue;
                        }
                        if (!_getCSV)
                        {
                            range.HorizontalAlignment = CustomGrid_GetAlignmentFromField(field);
                        }
                    }
                    rowNo++;
                }
            }

            // CSV saves only this worksheet, separated by commas. Excel output is auto-fitted
            // first.
            if (_getCSV)
            {
                worksheet.SaveAs(memoryStream, ",");
            }
            else
            {
                worksheet.UsedRange.AutofitColumns();
                worksheet.UsedRange.AutofitRows();
                // Fixed widths are set after auto-fit so they win: the Name and Match columns get
                // 50.
                worksheet.SetColumnWidth(1, 50);
                worksheet.SetColumnWidth(4, 50);
                workbook.SaveAs(memoryStream);
            }
            // The workbook is closed and the engine disposed only after the save to the stream.
            workbook.Close();
            excelEngine.Dispose();
        }

        //  Templates

        public void CreateGeneratedRateTableTemplateExport(ref MemoryStream memoryStream, out string contentType, out string fileExt)
        {
            // Writes a header-only template of six import columns. ConcludeWorkbook receives the
            // stream, engine, workbook and sheet to finish the export.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            PrepareDownloadDetails(out contentType, out fileExt);

            worksheet.Name = "Import Rate Tables Template";
            // The header texts and their order are the whole content of this template.
            worksheet.Range[1, 1].Text = "RateTableName";
            worksheet.Range[1, 2].Text = "ImportID";
            worksheet.Range[1, 3].Text = "UserName";
            worksheet.Range[1, 4].Text = "GroupName";
            worksheet.Range[1, 5].Text = "Rate";
            worksheet.Range[1, 6].Text = "EffectiveDate";

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        public void CreateGeneratedChartOfAccountsTemplateExport(ref MemoryStream memoryStream, out string contentType, out string fileExt)
        {
            // Writes an import template with a header row of eleven columns, three example
            // accounts and instruction lines at fixed rows. Each cell is addressed by an explicit
            // row and column.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            PrepareDownloadDetails(out contentType, out fileExt);

            worksheet.Name = "Import Chart of Accounts Template";

            //numbers correspond to row numbers (header row is first)
            worksheet.Range[1, 1].Text = "AccountName";
            worksheet.Range[1, 2].Text = "CBAccountNumber";
            worksheet.Range[1, 3].Text = "ParentAccountName";
            worksheet.Range[1, 4].Text = "AccountType";
            worksheet.Range[1, 5].Text = "AccountSubType";
            worksheet.Range[1, 6].Text = "FinancialInstitution";
            worksheet.Range[1, 7].Text = "RoutingNumber";
            worksheet.Range[1, 8].Text = "BankAccountNumber";
            worksheet.Range[1, 9].Text = "NextCheckNumber";
            worksheet.Range[1, 10].Text = "Description";
            worksheet.Range[1, 11].Text = "OpeningBalance";

            // The examples show the parent link: row 3 names the row 2 account as its parent in
            // column 3.
            worksheet.Range[2, 1].Text = "Income";
            worksheet.Range[2, 4].Text = "Income";
            worksheet.Range[2, 5].Text = "Other Income";

            worksheet.Range[3, 1].Text = "Misc Income";
            worksheet.Range[3, 3].Text = "Income";
            worksheet.Range[3, 10].Text = "For random income";

            // The bank example fills every bank-specific column, matching the rule below that bank
            // accounts need AccountSubType.
            worksheet.Range[4, 1].Text = "BOA Checking";
            worksheet.Range[4, 4].Text = "Bank";
            worksheet.Range[4, 5].Text = "Checking";
            worksheet.Range[4, 6].Text = "Bank of America";
            worksheet.Range[4, 7].Text = "123454321";
            worksheet.Range[4, 8].Text = "112233123321";
            worksheet.Range[4, 9].Text = "110";
            worksheet.Range[4, 10].Text = "My Bank of America checking account";
            worksheet.Range[4, 11].Text = "15000";

            // Row 5 is left empty to separate examples from instructions. Sub-points go in column
            // 2 under their numbered point in column 1.
            worksheet.Range[6, 1].Text = "****** Delete instructions and example accounts before import *****";
            worksheet.Range[7, 1].Text = "1. Accounts are matched by name. For example, if you include an account here with the name \"Travel Expenses\" and there is already a \"Travel Expenses\" in Torlaro, it will be updated.";
            worksheet.Range[8, 2].Text = "If there is no existing \"Travel Expenses\" account, it will be added to Torlaro.";
            worksheet.Range[9, 2].Text = "The Retained Earnings account is an exception. There can only be one of this type in Torlaro. It will be matched on type, not name.";
            worksheet.Range[10, 2].Text = "If you include an account here with type \"Retained Earnings\" and there is an existing such account, it will be updated.";
            worksheet.Range[11, 1].Text = "2. Do not delete any column header.";
            worksheet.Range[12, 1].Text = "3. Required for every account: AccountName, AccountType.";
            worksheet.Range[13, 2].Text = "If the account exists in Torlaro, or the account's parent exists, you do not need to specify AccountType.";
            worksheet.Range[14, 1].Text = "4. If you do not have data to input for an optional column, leave the cell blank.";
            worksheet.Range[15, 1].Text = "5. Any account with type Bank requires AccountSubType.";
            worksheet.Range[16, 1].Text = "6. Bank accounts cannot have parent accounts.";
            worksheet.Range[17, 1].Text = "7. If you specify OpeningBalance for any account, you will be prompted for the opening balance date before the import begins.";
            // Row 18 stays empty before the lists of valid types.
            worksheet.Range[19, 1].Text = "Valid AccountType: Current Asset; Current Liability; Income; Expense; Equity Contributions; Equity Withdrawals; Long Term Liability; Other Asset; Fixed Asset; Bank; Retained Earnings; Credit Card.";
            worksheet.Range[20, 1].Text = "Valid AccountSubType for \"Current Liability\": Trust.";
            worksheet.Range[21, 1].Text = "Valid AccountSubType for \"Income\": Other Income.";
            worksheet.Range[22, 1].Text = "Valid AccountSubType for \"Expense\": COGS; Other Expense.";
            worksheet.Range[23, 1].Text = "Valid AccountSubType for \"Bank\": Checking; Money Market; Savings; Trust Account.";
            worksheet.Range[24, 1].Text = "***** ***** ***** ***** ***** ***** ***** ***** ***** ***** *****";

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        public void CreateGeneratedUsersTemplateExport(ref MemoryStream memoryStream, out string contentType, out string fileExt)
        {
            // Writes a users import template: a fourteen-column header, two example users, fixed
            // instructions and then lists of valid values loaded at run time.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            //  row number
            int rowNum = 0;

            // rowNum starts at 0 and is incremented before each block of writes, so the header
            // lands on row 1 and the examples on rows 2 and 3.
            PrepareDownloadDetails(out contentType, out fileExt);

            worksheet.Name = "Import Users Template";

            //  template
            rowNum++;
            worksheet.Range[rowNum, 1].Text = "FirstName";
            worksheet.Range[rowNum, 2].Text = "MiddleName";
            worksheet.Range[rowNum, 3].Text = "LastName";
            worksheet.Range[rowNum, 4].Text = "UserName";
            worksheet.Range[rowNum, 5].Text = "FullName";
            worksheet.Range[rowNum, 6].Text = "Initials";
            worksheet.Range[rowNum, 7].Text = "Suffix";
            worksheet.Range[rowNum, 8].Text = "LEDESClassificationCode";
            worksheet.Range[rowNum, 9].Text = "ReportingCategory";
            worksheet.Range[rowNum, 10].Text = "Phone";
            worksheet.Range[rowNum, 11].Text = "Email";
            worksheet.Range[rowNum, 12].Text = "DefaultRate";
            worksheet.Range[rowNum, 13].Text = "RateGroup";
            worksheet.Range[rowNum, 14].Text = "ActiveStatus";
            rowNum++;
            // The first example leaves columns 7, 8 and 13 blank and the second leaves more,
            // showing that optional columns may be empty.
            worksheet.Range[rowNum, 1].Text = "Jane";
            worksheet.Range[rowNum, 2].Text = "J";
            worksheet.Range[rowNum, 3].Text = "Doe";
            worksheet.Range[rowNum, 4].Text = "JaneDoe";
            worksheet.Range[rowNum, 5].Text = "Jane Doe";
            worksheet.Range[rowNum, 6].Text = "JD";
            worksheet.Range[rowNum, 9].Text = "Paralegal";
            worksheet.Range[rowNum, 10].Text = "972-555-8888";
            worksheet.Range[rowNum, 11].Text = "jane.doe@mail.example";
            worksheet.Range[rowNum, 12].Text = "200";
            worksheet.Range[rowNum, 14].Text = "Active";
            rowNum++;
            worksheet.Range[rowNum, 1].Text = "John";
            worksheet.Range[rowNum, 3].Text = "Smith";
            worksheet.Range[rowNum, 4].Text = "JSmith";
            worksheet.Range[rowNum, 5].Text = "JSmith";
            worksheet.Range[rowNum, 11].Text = "johnsmith1234@mail.example";
            worksheet.Range[rowNum, 12].Text = "150";
            worksheet.Range[rowNum, 13].Text = "Paralegals";
            worksheet.Range[rowNum, 14].Text = "Inactive";

            //  instructions
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "****** Delete instructions and example Users before import *****");
            // The second argument is the column: 1 for a numbered point, 2 for its indented
            // sub-points.
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "1. Users are matched by UserName.");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "For example, if you include a row with UserName \"JaneDoe\" and there is already a \"JaneDoe\" username in Torlaro, the User will be updated.");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "If there is no existing User with username \"JaneDoe\", the User will be added to Torlaro.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "2. Do not delete any column header.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "3. Required for every User: UserName, Email, FullName.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "4. If you do not have data to input for an optional column, leave the cell blank.");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "If ActiveStatus is blank, the imported User will default to Inactive.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "5. You must have a license for every Active User in Torlaro. If you are importing Active Users and reach your license limit, subsequent Users will be imported as Inactive.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "6. FullName will be used to set the User's display name.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "IMPORTANT: If a user is imported as Active and they have an email specified, they might be sent a password email.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "In order for users to be sent an Initial Password email, the Mail Server Settings (located in the System Settings) must be set up and the user must have an email specified.");

            // Moves the cursor once more between the fixed instructions and the value lists.
            rowNum++;
            // Valid values come from _requestManager at export time: drop-down values for two
            // field ids, and billing groups fetched with false.
            List<string> reportingFieldValues = _requestManager.GetDropDownValuesForField(1, 1012);
            List<string> ledesFieldValues = _requestManager.GetDropDownValuesForField(1, 1438);
            List<BillingGroupModel> userRateGroups = _requestManager.GetBillingGroups(false);
            //  LEDES Classification Code
            if (!ledesFieldValues.CollectionIsNullOrEmpty())
            {
                // The values are joined with ", ". When a list is null or empty, a "leave blank"
                // line is written instead, so the template always has a line for each field.
                AddInstructionsRow(ref rowNum, 1, ref worksheet, $"Valid LEDESClassificationCode: {String.Join(", ", ledesFieldValues)}.");
            }
            else
            {
                AddInstructionsRow(ref rowNum, 1, ref worksheet, $"Leave LEDESClassificationCode blank; options were not found or do not exist.");
            }
            //  Reporting Category
            if (!reportingFieldValues.CollectionIsNullOrEmpty())
            {
                AddInstructionsRow(ref rowNum, 1, ref worksheet, $"Valid ReportingCategory: {String.Join(", ", reportingFieldValues)}.");
            }
            else
            {
                AddInstructionsRow(ref rowNum, 1, ref worksheet, $"Leave ReportingCategory blank; options were not found or do not exist.");
            }
            //  Rate Group
            if (!userRateGroups.CollectionIsNullOrEmpty())
            {
                // Only group names are listed, since those are what the RateGroup column takes.
                var rateGroupNames = userRateGroups.Select(x => x.GroupName).ToArray();
                AddInstructionsRow(ref rowNum, 1, ref worksheet, $"Valid RateGroup: {string.Join(", ", rateGroupNames)}.");
            }
            else
            {
                AddInstructionsRow(ref rowNum, 1, ref worksheet, $"Leave RateGroup blank; options were not found or do not exist.");
            }
            //  Active Status
            AddInstructionsRow(ref rowNum, 1, ref worksheet, $"Valid ActiveStatus: Active; Inactive.");
            //  end instructions
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "***** ***** ***** ***** ***** ***** ***** ***** ***** ***** *****");

            // Finishes through the same ConcludeWorkbook call used by the other templates.
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        public void CreateGeneratedAccountingHistoryTemplateExport(ref MemoryStream memoryStream, out string contentType, out string fileExt)
        {
            // Writes an accounting history template: a seven-column header, seven example journal
            // lines and instructions on grouping lines into journals.
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = application.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];

            //  row number
            int rowNum = 0;

            PrepareDownloadDetails(out contentType, out fileExt);

            worksheet.Name = "Import Accounting History Template";

            //  template
            rowNum++;
            worksheet.Range[rowNum, 1].Text = "Date";
            worksheet.Range[rowNum, 2].Text = "EntryID";
            worksheet.Range[rowNum, 3].Text = "AccountName";
            worksheet.Range[rowNum, 4].Text = "Credit";
            worksheet.Range[rowNum, 5].Text = "Debit";
            worksheet.Range[rowNum, 6].Text = "Description";
            worksheet.Range[rowNum, 7].Text = "Reference";
            rowNum++;
            // The first two examples have no EntryID and balance by date alone: 350 credit against
            // 350 debit.
            worksheet.Range[rowNum, 1].Text = "01/01/2023";
            worksheet.Range[rowNum, 3].Text = "Account A";
            worksheet.Range[rowNum, 4].Text = "350";
            rowNum++;
            worksheet.Range[rowNum, 1].Text = "01/01/2023";
            worksheet.Range[rowNum, 3].Text = "Account B";
            worksheet.Range[rowNum, 5].Text = "350";
            rowNum++;
            // Lines with EntryID 123 balance as one pair: 15.45 credit against 15.45 debit.
            worksheet.Range[rowNum, 1].Text = "01/02/2023";
            worksheet.Range[rowNum, 2].Text = "123";
            worksheet.Range[rowNum, 3].Text = "Account C";
            worksheet.Range[rowNum, 4].Text = "15.45";
            rowNum++;
            worksheet.Range[rowNum, 1].Text = "01/02/2023";
            worksheet.Range[rowNum, 2].Text = "123";
            worksheet.Range[rowNum, 3].Text = "Account D";
            worksheet.Range[rowNum, 5].Text = "15.45";
            rowNum++;
            // The EntryID 345 group shows a journal of more than two lines: 10 credit against 6 +
            // 4 = 10 debit.
            worksheet.Range[rowNum, 1].Text = "01/03/2023";
            worksheet.Range[rowNum, 2].Text = "345";
            worksheet.Range[rowNum, 3].Text = "Account E";
            worksheet.Range[rowNum, 4].Text = "10";
            rowNum++;
            worksheet.Range[rowNum, 1].Text = "01/03/2023";
            worksheet.Range[rowNum, 2].Text = "345";
            worksheet.Range[rowNum, 3].Text = "Account F";
            worksheet.Range[rowNum, 5].Text = "6";
            rowNum++;
            worksheet.Range[rowNum, 1].Text = "01/03/2023";
            worksheet.Range[rowNum, 2].Text = "345";
            worksheet.Range[rowNum, 3].Text = "Account G";
            worksheet.Range[rowNum, 5].Text = "4";

            //  instructions
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "****** Delete instructions and example journal entries before import *****");
            // The sub-points list grouping rules from most to fewest matching fields, and each
            // requires debits to equal credits.
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "1. Lines will be grouped into journals following these criteria:");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "Lines with the same Reference, EntryID, and Date will become one journal, as long as total debits = total credits.");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "Lines with the same EntryID and Date will become one journal, as long as total debits = total credits.");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "Lines with the same Reference and Date will become one journal, as long as total debits = total credits.");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "Lines with the same Date will become one journal, as long as total debits = total credits.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "2. Do not delete any column header.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "3. Required for every line: Date, AccountName, and either Credit or Debit.");
            AddInstructionsRow(ref rowNum, 2, ref worksheet, "If Credit is given, Debit should be blank or 0, and vice versa.");
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "4. If you do not have data to input for an optional column, leave the cell blank.");
            // Moves the cursor once more so the closing marker is set apart from the last
            // instruction.
            rowNum++;
            AddInstructionsRow(ref rowNum, 1, ref worksheet, "***** ***** ***** ***** ***** ***** ***** ***** ***** ***** *****");

            // Finishes the export through the same ConcludeWorkbook call as the other templates.
            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }
    }
}
