/*
 * Turns tabular grid data and accounting reports into spreadsheet downloads built with Syncfusion
 * XlsIO. An export strategy, picked in the constructor, supplies the content type and file
 * extension, decides whether a title block is printed, transforms plain text values and finishes
 * the single-sheet grid export. The _getCSV flag, set from that choice, switches off fonts, fills
 * and alignment, which only matter in an Excel file. Each builder creates an engine and workbook,
 * writes rows top-down with a 1-based row counter passed by ref to the helpers, and then saves the
 * workbook into the caller's MemoryStream.
 */
using MesaUtilities;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        /// <summary>
        /// Held for the lifetime of the helper; none of the methods here read it.
        /// </summary>
        private readonly ICBRequestManager _requestManager;
        /// <summary>
        /// True when the output is plain delimited text, so every styling step is skipped; title
        /// and bold fonts stay null in that mode.
        /// </summary>
        private readonly bool _getCSV;
        private const string ExcelFileExt = "xlsx";
        private const string CSVFileExt = "csv";
        private const string PlainTextFileExt = "txt";
        private const string ExcelContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        private const string CSVContentType = "text/csv";
        private const string PlainTextContentType = "text/plain";
        private const string num = "N2";
        /// <summary>
        /// Decides the download details, whether the title block is printed, how plain values are
        /// post-processed, and how the single-sheet grid export is concluded.
        /// </summary>
        private IExportStrategy _exportStrategy;

        public ExportHelper(ICBRequestManager requestManager, bool getCSV = false)
        {
           // Leaves the formatting culture as it is, and the next line makes the UI culture match
           // it so both follow the same culture.
           System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture;

            this._requestManager = requestManager;
            this._getCSV = getCSV;
            // The flag and the strategy are chosen together, so false gives ExcelExportStrategy
            // and true gives CsvExportStrategy.
            this._exportStrategy = !getCSV ? ((IExportStrategy)new ExcelExportStrategy()) : ((IExportStrategy)new CsvExportStrategy());
        }

        public ExportHelper(ICBRequestManager requestManager, IExportStrategy exportStrategy)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture;

            _requestManager = requestManager;
            _exportStrategy = exportStrategy;
            // The flag is inferred from the strategy's runtime type, so any other strategy type is
            // treated as Excel and gets styled cells.
            _getCSV = (exportStrategy is CsvExportStrategy) || (exportStrategy is ChromeRiverExportStrategy);
        }

        /// <summary>
        /// Maps a grid column to a column type name. (null or "", "NumberField") gives DECIMAL, and
        /// ("date" in any letter case, anything) gives DATE. Every other pair gives TEXT, including
        /// ("Numeric", "NumberField"), because DECIMAL is chosen only when the type is empty.
        /// </summary>
        public static string ConvertDataTypeString(string colDataType, string colDataField)
        {
            if (string.IsNullOrEmpty(colDataType) && "NumberField".Equals(colDataField))
            {
                return "DECIMAL";
            }
            if (!string.IsNullOrEmpty(colDataType) && colDataType.ToLower() == "date")
            {
                return "DATE";
            }
            return "TEXT";
        }

        /// <summary>
        /// Builds a one-sheet workbook, fills it through CreateCustomGridExportWorksheet, and then
        /// hands the engine, workbook and sheet to the strategy's ConcludeWorkbook.
        /// ConcludeWorkbook must run after the sheet is filled, because this method does not save
        /// anything itself.
        /// </summary>
        public void CreateCustomGridExport(ref MemoryStream memoryStream, string gridName, IExportSettings listSettings, IExportDataRow[] gridData, string filterCriteria, DateTime currentDate, out string contentType, out string fileExt)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication excel = excelEngine.Excel;
            excel.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = excel.Workbooks.Create();
            IWorksheet workSheet = workbook.Worksheets[0];
            this.CreateCustomGridExportWorksheet(ref memoryStream, gridName, listSettings, gridData, filterCriteria, currentDate, ref excelEngine, ref workbook, ref workSheet, out contentType, out fileExt);
            this._exportStrategy.ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref workSheet);
        }

        /// <summary>
        /// Writes one grid into the given sheet: an optional title block, a header row of column
        /// labels, and one row per data row. The memoryStream, excelEngine and workbook are taken
        /// by ref, but only the workbook is used here, to create fonts. If listSettings is null or
        /// has no columns, only contentType and fileExt are set and the sheet is left untouched.
        /// </summary>
        public void CreateCustomGridExportWorksheet(ref MemoryStream memoryStream, string gridName, IExportSettings listSettings, IExportDataRow[] gridData, string filterCriteria, DateTime currentDate, ref ExcelEngine excelEngine, ref IWorkbook workbook, ref IWorksheet worksheet, out string contentType, out string fileExt)
        {
            IFont iFont = null;
            IFont iFont2 = null;
            // num is the current 1-based sheet row and shadows the class constant of the same
            // name; num2 becomes the column count.
            int num = 1;
            int num2 = 0;
            // Runs before any check, so the out values are set even when nothing is written.
            this._exportStrategy.PrepareDownloadDetails(out contentType, out fileExt);
            if (listSettings != null && !listSettings.GridColumns.CollectionIsNullOrEmpty<IExportColumn>())
            {
                num2 = listSettings.GridColumns.Length;
                if (!this._getCSV)
                {
                    // Fonts exist only for Excel output; in CSV mode iFont and iFont2 stay null,
                    // which is why every later use of them is behind a !_getCSV check.
                    iFont = this.GetTitleFont(ref workbook);
                    iFont2 = this.GetBoldFont(ref workbook);
                }

                worksheet.Name = gridName;
                if (this._exportStrategy.DoesPrintTitle)
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref num, gridName, num2, iFont);
                    // The timestamp format comes from the culture-aware "f1" pattern, so the text
                    // of this line depends on the thread culture set in the constructor.
                    string text = "Run at " + currentDate.ToString(NorleNiaBase.GetDateFormatByCulture("f1"));
                    MergeCellsInRow(ref worksheet, ref num, text, 1, num2, iFont2);
                    // filterCriteria must not be null when a title is printed, because its Length
                    // is read directly. An empty string skips the filter line.
                    if (filterCriteria.Length > 0)
                    {
                        num++;
                        MergeCellsInRow(ref worksheet, ref num, filterCriteria, 1, num2, iFont2);
                    }

                    // Adds spacing between the title block and the header row, so the header sits
                    // below the last title line.
                    num += 2;
                }

                for (int i = 0; i < num2; i++)
                {
                    int column = i + 1;
                    IExportColumn @field = listSettings.GridColumns[i];
                    // A non-empty CustomLabel overrides the column's Label.
                    string text2 = (!string.IsNullOrEmpty(@field.CustomLabel)) ? @field.CustomLabel : @field.Label;
                    worksheet.Range[num, column].Text = text2;
                    if (!this._getCSV)
                    {
                        worksheet.Range[num, column].CellStyle.Font.Bold = iFont2.Bold;
                        worksheet.Range[num, column].CellStyle.Font.Size = iFont2.Size;
                        worksheet.Range[num, column].HorizontalAlignment = this.CustomGrid_GetAlignmentFromField(@field);
                    }
                }

                // Data starts on the row right after the header.
                num++;

                if (gridData != null && !gridData.CollectionIsNullOrEmpty<IExportDataRow>())
                {
                    for (int j = 0; j < gridData.Length; j++)
                    {

                        IExportDataRow iExportDataRow = gridData[j];
                        // Columns are visited in GridColumns order, so sheet column k+1 always
                        // belongs to GridColumns[k], whatever order the row's cells arrive in.
                        for (int k = 0; k < num2; k++)
                        {

                            int num3 = k + 1;
                            IExportColumn curField = listSettings.GridColumns[k];

                            // A cell is matched by FieldId. If a row has several cells with the
                            // same FieldId, only the first is used.
                            if (iExportDataRow.Fields.Any((IExportDataCell x) => x.FieldId == curField.FieldId))
                            {
                                IExportDataCell exportDataCell = iExportDataRow.Fields.FirstOrDefault((IExportDataCell x) => x.FieldId == curField.FieldId);
                                IRange range = worksheet.Range[num, num3];
                                // The type comparisons are exact and case-sensitive, so "date" or
                                // "numeric" fall through to the plain text branch.
                                if (curField.DataType == "Date" || curField.DataType == "DateTime")
                                {
                                    // The raw DataValue is preferred for parsing, and DisplayValue
                                    // is the fallback when DataValue is null or empty.
                                    string dateString = (!string.IsNullOrEmpty(exportDataCell.DataValue)) ? exportDataCell.DataValue : exportDataCell.DisplayValue;
                                    AddDateCellToRow(ref range, dateString, curField.FormatString);
                                }
                                else if (curField.DataType == "Numeric")
                                {
                                    string num4 = (!string.IsNullOrEmpty(exportDataCell.DataValue)) ? exportDataCell.DataValue : exportDataCell.DisplayValue;
                                    // Both the raw string and the display string are passed, with
                                    // no font, so the amount cell stays unstyled here.
                                    AddAmountCellToRow(ref range, num4, exportDataCell.DisplayValue, null, curField.FormatString);
                                }
                                else
                                {
                                    // DisplayValue is trimmed and then passed through the
                                    // strategy, so any escaping or quoting the strategy applies
                                    // works on the trimmed text.
                                    range.Text = this._exportStrategy.ProcessFinalValue(exportDataCell.DisplayValue.Trim());
                                }

                                if (!this._getCSV)
                                {
                                    range.HorizontalAlignment = this.CustomGrid_GetAlignmentFromField(curField);
                                }
                            }
                            else if (curField.IsStaticValue)
                            {
                                worksheet.Range[num, num3].Text = curField.StaticString;
                            }
                            else if (curField.IsLineNumber)
                            {
                                // Line numbers are 1-based positions in gridData, so the third
                                // data row shows "3" whatever its contents.
                                worksheet.Range[num, num3].Text = $"{j + 1}";
                            }
                        }
                        num++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one worksheet per list setting, each named from GridName. gridData is indexed in
        /// parallel with listSettings, so it needs at least as many entries or the loop will throw.
        /// With no settings at all, a single "Results" sheet carries a "No results found" notice.
        /// The workbook is saved straight into memoryStream, without going through the strategy's
        /// conclusion step.
        /// </summary>
        public void CreateCustomGridTabsExport(ref MemoryStream memoryStream, List<CBCustomizeListModel> listSettings, List<BasicObject[]> gridData, out string contentType, out string fileExt, string userName = null, bool isConflictCheck = false, string searchCriteriaString = null)
        {
            var excelEngine = new ExcelEngine();
            var app = excelEngine.Excel;
            app.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = listSettings.Any()
                ? app.Workbooks.Create(listSettings.Select(l => l.GridName).ToArray())
                : app.Workbooks.Create(new string[] {"Results"});

            // This calls the class's own PrepareDownloadDetails rather than the strategy's.
            this.PrepareDownloadDetails(out contentType, out fileExt);
            // Fonts are created even in CSV mode. Header styling in FillCustomGridWorksheet is
            // still skipped there through _getCSV.
            var titleFont = this.GetTitleFont(ref workbook);
            var boldFont = this.GetBoldFont(ref workbook);
            // Appended to every sheet title. For example, a grid named "Matters" with
            // isConflictCheck true gets the title "Matters from Conflict Check".
            var searchSourceString = isConflictCheck ? " from Conflict Check" : " from Global Search";
            if (listSettings.Any())
            {
                for (var i = 0; i < listSettings.Count; i++)
                {
                    var worksheet = workbook.Worksheets[i];
                    var setting = listSettings[i];
                    var data = gridData[i];
                    FillCustomGridWorksheet(ref worksheet, setting, data, titleFont, boldFont, userName, searchSourceString, searchCriteriaString);
                }
            }
            else
            {
                var worksheet = workbook.Worksheets[0];
                
                MakeNoResultsCustomGridWorksheet(ref worksheet, titleFont, boldFont, userName, searchSourceString, searchCriteriaString);
            }

              // Save, close and dispose must happen in this order, because the engine is disposed
              // only after the stream holds the file.
              workbook.SaveAs(memoryStream);
            workbook.Close();
            excelEngine.Dispose();
        }

        /// <summary>
        /// Writes the placeholder sheet used when there are no grids. It has a title, a run-time
        /// line, optional search criteria, one blank row and then the notice. With columnCount 1,
        /// the merges span a single column.
        /// </summary>
        private void MakeNoResultsCustomGridWorksheet(ref IWorksheet worksheet, IFont titleFont, IFont boldFont, string userName = null, string searchSourceString = null, string searchCriteriaString = null)
        {
            var currentRow = 1;
            var columnCount = 1;
         
            var gridName = "Results";
            if (!string.IsNullOrEmpty(searchSourceString)) gridName += searchSourceString;
            PrintMergedLineAndAdvance(ref worksheet, ref currentRow, gridName, columnCount, titleFont);

            // Unlike the grid sheets, this timestamp uses a fixed "MMM dd, yyyy HH:mm:ss" pattern
            // instead of the culture-based "f1" pattern.
            var runTimeText = $"Run at {DateTime.Now.ToString("MMM dd, yyyy HH:mm:ss")}";
            if (!string.IsNullOrEmpty(userName)) runTimeText += " by " + userName;
            MergeCellsInRow(ref worksheet, ref currentRow, runTimeText, 1, columnCount, boldFont);
            currentRow++;
            if (!string.IsNullOrEmpty(searchCriteriaString))
            {
                MergeCellsInRow(ref worksheet, ref currentRow, searchCriteriaString, 1, columnCount, boldFont);
                currentRow++;
            }

            // Leaves one blank row between the header lines and the notice.
            currentRow++;

            MergeCellsInRow(ref worksheet, ref currentRow, "No results found", 1, 1);
            worksheet.UsedRange.AutofitColumns();
            worksheet.UsedRange.AutofitRows();
        }

        /// <summary>
        /// Variant of CreateCustomGridExportWorksheet used for tabbed exports. The sheet is renamed
        /// to GridName, the title block is always printed and can include the user name, and text
        /// values are not trimmed before ProcessFinalValue. Autofit runs even when no columns are
        /// defined.
        /// </summary>
        private void FillCustomGridWorksheet(ref IWorksheet worksheet, IExportSettings listSettings, IExportDataRow[] gridData, IFont titleFont, IFont boldFont, string userName = null, string searchSourceString = null, string searchCriteriaString = null)
        {
            var currentRow = 1;

            var columnCount = 0;
            if (listSettings != null && !listSettings.GridColumns.CollectionIsNullOrEmpty())
            {
                columnCount = listSettings.GridColumns.Length;
                worksheet.Name = listSettings.GridName;
                var gridName = listSettings.GridName;
                // gridName is a local copy, so the sheet keeps the bare GridName while the title
                // row gets the search source appended.
                if (!string.IsNullOrEmpty(searchSourceString)) gridName += searchSourceString;
                PrintMergedLineAndAdvance(ref worksheet, ref currentRow, gridName, columnCount, titleFont);

                var runTimeText =
                    $"Run at {DateTime.Now.ToString(NorleNiaBase.GetDateFormatByCulture("f1"))}";
                // The " by userName" suffix is added only when a user name is supplied.
                if (!string.IsNullOrEmpty(userName)) runTimeText += " by " + userName;
                MergeCellsInRow(ref worksheet, ref currentRow, runTimeText, 1, columnCount, boldFont);
                currentRow++;
                if (!string.IsNullOrEmpty(searchCriteriaString))
                {
                    MergeCellsInRow(ref worksheet, ref currentRow, searchCriteriaString, 1, columnCount, boldFont);
                    currentRow++;
                }

                // Blank spacer row between the title block and the header.
                currentRow++;

                for (var i = 0; i < columnCount; i++)
                {
                    var column = i + 1;
                    var field = listSettings.GridColumns[i];
                    var gridHeader = !string.IsNullOrEmpty(field.CustomLabel) ? field.CustomLabel : field.Label;
                    worksheet.Range[currentRow, column].Text = gridHeader;

                    // The header row is the only styled row; data cells get alignment only, with
                    // no font changes.
                    if (!_getCSV)
                    {
                        worksheet.Range[currentRow, column].CellStyle.Font.Bold = boldFont.Bold;
                        worksheet.Range[currentRow, column].CellStyle.Font.Size = boldFont.Size;
                        worksheet.Range[currentRow, column].HorizontalAlignment =
                            CustomGrid_GetAlignmentFromField(field);
                    }
                }

                currentRow++;
                if (gridData != null && !gridData.CollectionIsNullOrEmpty())
                {
                  

                    for (var i = 0; i < gridData.Length; i++)
                    {
                      
                        var row = gridData[i];
                        for (var j = 0; j < columnCount; j++)
                        {
                           
                            var column = j + 1;
                        
                            var curField = listSettings.GridColumns[j];

                            // A matching cell takes priority over static and line-number columns,
                            // the same as in the single-sheet writer.
                            if (row.Fields.Where(x => x.FieldId == curField.FieldId).Any())
                            {
                                var cell = row.Fields.Where(x => x.FieldId == curField.FieldId).FirstOrDefault();
                              
                                var cellRange = worksheet.Range[currentRow, column];

                                if (curField.DataType == "Date" || curField.DataType == "DateTime")
                                {
                                    var dateString = !string.IsNullOrEmpty(cell.DataValue) ? cell.DataValue : cell.DisplayValue;
                                 
                                    AddDateCellToRow(ref cellRange, dateString, curField.FormatString);
                                }
                                else if (curField.DataType == "Numeric")
                                {
                                    var numValue = !string.IsNullOrEmpty(cell.DataValue) ? cell.DataValue : cell.DisplayValue;
                                   
                                    AddAmountCellToRow(ref cellRange, numValue, cell.DisplayValue, null, curField.FormatString);
                                }
                                else
                                {
                                    // DisplayValue goes to the strategy untrimmed here, which
                                    // differs from CreateCustomGridExportWorksheet.
                                    cellRange.Text = _exportStrategy.ProcessFinalValue(cell.DisplayValue);
                                }

                                if (!_getCSV)
                                {
                                    cellRange.HorizontalAlignment = CustomGrid_GetAlignmentFromField(curField);
                                }
                            }
                            else if (curField.IsStaticValue)
                            {
                                worksheet.Range[currentRow, column].Text = curField.StaticString;
                            }
                            else if (curField.IsLineNumber)
                            {
                                // Shows the row's 1-based position in this grid's data, for
                                // example "1" for the first data row.
                                worksheet.Range[currentRow, column].Text =
                                    $"{i + 1}";
                            }
                        }

                        currentRow++;
                    }
                }
            }

            // Autofit runs after all rows are written, so the widths account for the data as well
            // as the headers.
            worksheet.UsedRange.AutofitColumns();
            worksheet.UsedRange.AutofitRows();
        }

        /// <summary>
        /// Converts a column's alignment setting to a sheet alignment. A null field, and any value
        /// other than Center or Right, gives left alignment.
        /// </summary>
        private ExcelHAlign CustomGrid_GetAlignmentFromField(IExportColumn field)
        {
            if (field != null)
            {
                switch (field.Alignment)
                {
                    case MesaUtilities.HorizontalAlignment.Center:
                        return ExcelHAlign.HAlignCenter;
                    case MesaUtilities.HorizontalAlignment.Right:
                        return ExcelHAlign.HAlignRight;
                }
            }
            return ExcelHAlign.HAlignLeft;
        }

        /// <summary>
        /// Writes an eight-column accounts payable report. It has a title, an as-of line, a gray
        /// header row, and for each aged section a blue section banner, its line items and a
        /// section total. A grey grand total row comes last. showCurrSymbol picks the currency
        /// format "C" with "C2" display strings, or "N2" with the default ToString text.
        /// </summary>
        public void CreateAPReportDetailExport(ref MemoryStream memoryStream, APReportDetail report, string asOfDate, out string contentType, out string fileExt, bool showCurrSymbol)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication excel = excelEngine.Excel;
            excel.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = excel.Workbooks.Create();
            IWorksheet workSheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int startingRow = 1;
            // Matches the eight header labels below; the title, the header fill and the final
            // border all span this width.
            int columnCount = 8;
            workSheet.Name = "Accounts Payable Detail Report";
            this.PrepareDownloadDetails(out contentType, out fileExt);
            if (!this._getCSV)
            {
                titleFont = this.GetTitleFont(ref workbook);
                boldFont = this.GetBoldFont(ref workbook);
            }
            // The sheet name doubles as the report title.
            PrintMergedLineAndAdvance(ref workSheet, ref startingRow, workSheet.Name, columnCount, titleFont);
            string text = $"As of Date {asOfDate}";
            MergeCellsInRow(ref workSheet, ref startingRow, text, 1, columnCount, boldFont);
            startingRow++;
            // The header is written with the bold font, which is null in CSV mode.
            AddRowToSheet(ref workSheet, ref startingRow, new List<string>
            {
                "DATE",
                "TYPE",
                "NUM",
                "VENDOR",
                "DUE DATE",
                "PAST DUE",
                "AMOUNT",
                "OPEN BALANCE"
            }, boldFont, false);
            if (!this._getCSV)
            {
                workSheet.Range[startingRow, 1, startingRow, columnCount].CellStyle.Color = System.Drawing.Color.LightGray;
            }
            startingRow++;
            // Each section is preceded by an extra row increment before its banner.
            foreach (APReportSection section in report.AgedSections)
            {
                string sectionName = section.SectionName;
                startingRow++;
                // The banner text is merged across columns 1 to 4 only, while the blue fill below
                // covers all eight columns.
                MergeCellsInRow(ref workSheet, ref startingRow, sectionName, 1, 4);
                if (!this._getCSV)
                {
                    workSheet.Range[startingRow, 1, startingRow, columnCount].CellStyle.Color = System.Drawing.Color.LightBlue;
                }
                startingRow++;
                for (int i = 0; i < section.LineItems.Count; i++)
                {
                    APReportLineItem lineItem = section.LineItems[i];
                    APDetailReport_AddLineItems(ref workSheet, ref startingRow, sectionName, lineItem, 2, boldFont, showCurrSymbol);
                }
                int hierarcyLevel = 2;
                List<string> list = new List<string>
                {
                    "Total " + section.SectionName,
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                // Six label cells (the label and five blanks) fill columns 1 to 6, so list.Count +
                // 1 and list.Count + 2 place the amount in column 7 and the total in column 8,
                // under AMOUNT and OPEN BALANCE.
                AddRowToSheet(ref workSheet, ref startingRow, list, boldFont, false);
                IndentCell(ref workSheet, hierarcyLevel, startingRow, 2);
                IRange range = workSheet.Range[startingRow, list.Count + 1];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref range, section.SectionTotal.Amount, section.SectionTotal.Amount.ToString("C2"), boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref range, section.SectionTotal.Amount, section.SectionTotal.Amount.ToString(), boldFont, "N2");
                }
                range = workSheet.Range[startingRow, list.Count + 2];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref range, section.SectionTotal.Total, section.SectionTotal.Total.ToString("C2"), boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref range, section.SectionTotal.Total, section.SectionTotal.Total.ToString(), boldFont, "N2");
                }
                if (!this._getCSV)
                {
                    // Column 8 is made bold again after the amount cells are written; in CSV mode
                    // this block is skipped.
                    workSheet.Range[startingRow, 8].CellStyle.Font.Bold = boldFont.Bold;
                    workSheet.Range[startingRow, 8].CellStyle.Font.Size = boldFont.Size;
                }
                startingRow++;
            }
            // Leaves a gap between the last section and the grand total.
            startingRow++;
            List<string> list2 = new List<string>
            {
                "Total",
                "",
                "",
                "",
                "",
                ""
            };
            AddRowToSheet(ref workSheet, ref startingRow, list2, boldFont, false);
            // Uses the same six-cell layout, so the grand amount and total land in columns 7 and
            // 8.
            IRange range2 = workSheet.Range[startingRow, list2.Count + 1];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref range2, report.ReportTotals.Amount, report.ReportTotals.Amount.ToString("C2"), boldFont, "C");
            }
            else
            {
                AddAmountCellToRow(ref range2, report.ReportTotals.Amount, report.ReportTotals.Amount.ToString(), boldFont, "N2");
            }
            range2 = workSheet.Range[startingRow, list2.Count + 2];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref range2, report.ReportTotals.Total, report.ReportTotals.Total.ToString("C2"), boldFont, "C");
            }
            else
            {
                AddAmountCellToRow(ref range2, report.ReportTotals.Total, report.ReportTotals.Total.ToString(), boldFont, "N2");
            }
            IRange range3 = workSheet.Range[startingRow, 1, startingRow, columnCount];
            // The top border is applied outside the !_getCSV check.
            this.ApplyTopBorder(ref range3);
            if (!this._getCSV)
            {
                workSheet.Range[startingRow, 1, startingRow, columnCount].CellStyle.Color = System.Drawing.Color.LightGray;
            }
            startingRow++;
            // Finishing goes through the class's own ConcludeWorkbook, not the strategy's.
            this.ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref workSheet);
        }

        /// <summary>
        /// Writes one payable line as six text cells followed by the amount in column 7 and the
        /// total in column 8, then advances the row. sectionName and boldFont are not used in the
        /// body.
        /// </summary>
        private void APDetailReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, APReportLineItem lineItem, int hierarchyLevel, IFont boldFont = null, bool showCurrSymbol = true)
        {
            int num = 2;
            var lineItemData = new List<string>
            {
                lineItem.TransactionDate,
                lineItem.TransactionType,
                lineItem.TransactionName,
                lineItem.VendorName,
                lineItem.DueDate,
                lineItem.PastDue.ToString()
            };
            AddRowToSheet(ref worksheet, ref currRow, lineItemData, null, false);
            // The row is indented with the caller's hierarchyLevel; the other argument stays at 2,
            // the same as in the section total rows.
            IndentCell(ref worksheet, num, currRow, hierarchyLevel);
            IRange range = worksheet.Range[currRow, lineItemData.Count + 1];
            if (showCurrSymbol)
            {
                // With a currency symbol the display text is Amount.ToString("C2"). Without it the
                // default ToString is used, together with the "N2" format.
                AddAmountCellToRow(ref range, lineItem.Amount, lineItem.Amount.ToString("C2"), null, "C");
            }
            else
            {
                AddAmountCellToRow(ref range, lineItem.Amount, lineItem.Amount.ToString(), null, "N2");
            }
            range = worksheet.Range[currRow, lineItemData.Count + 2];
            if (showCurrSymbol)
            {
                AddAmountCellToRow(ref range, lineItem.Total, lineItem.Total.ToString("C2"), null, "C");
            }
            else
            {
                AddAmountCellToRow(ref range, lineItem.Total, lineItem.Total.ToString(), null, "N2");
            }
            currRow++;
        }

        /// <summary>
        /// Writes a profit and loss report. Each section gets a header, line items with nested
        /// sub-accounts, and a section total. Grand totals are inserted after particular sections,
        /// chosen by the Order numbers the code checks. The title block spans four columns, and the
        /// total rows receive 3 as their column argument.
        /// </summary>
        public void CreatePLReportExport(ref MemoryStream memoryStream, ProfitLossReport report, string startDate, string endDate, out string contentType, out string fileExt, bool showCurrSymbol)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication excel = excelEngine.Excel;
            excel.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = excel.Workbooks.Create();
            IWorksheet workSheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int startingRow = 1;
            int num = 3;
            int num2 = 4;
            workSheet.Name = "Profit Loss Report";
            // Set once a section with Order 7 or 8 has been written; it adds a single Net Income
            // grand total after all sections.
            bool flag = false;
            this.PrepareDownloadDetails(out contentType, out fileExt);
            if (!this._getCSV)
            {
                titleFont = this.GetTitleFont(ref workbook);
                boldFont = this.GetBoldFont(ref workbook);
            }
            PrintMergedLineAndAdvance(ref workSheet, ref startingRow, workSheet.Name, num2, titleFont);
            string text = $"From {startDate} to {endDate}";
            MergeCellsInRow(ref workSheet, ref startingRow, text, 1, num2, boldFont);
            startingRow++;
            // When a section with Order 6 exists, Gross Profit follows that section instead of the
            // Order 1 section.
            bool flag2 = report.Sections.Any((ProfitLossSection x) => x.Order == 6);
            foreach (ProfitLossSection section in report.Sections)
            {
                string sectionName = section.Name;
                // The bold font is passed for both font parameters.
                this.InsertAccountReportSectionHeader(ref workSheet, ref startingRow, sectionName, boldFont, boldFont);
                for (int i = 0; i < section.LineItems.Count; i++)
                {
                    AccountReportWithSubAccountsLineItem lineItem = section.LineItems[i];
                    this.PLReport_AddLineItems(ref workSheet, ref startingRow, sectionName, lineItem, 1, boldFont, showCurrSymbol);
                }

                // The two flags passed here differ from the ones the grand total calls pass
                // (false, true), so section totals and grand totals are written differently.
                this.AddTotalRowAndAdvance(ref workSheet, ref startingRow, "Total: " + sectionName, section.SectionTotal, num, boldFont, true, false, showCurrSymbol);
                // Example: for sections with Orders 1, 2, 3 and 7, Gross Profit follows section 1,
                // Net Operating Income follows section 3, and Net Income comes after the loop. If
                // Order 6 were also present, Gross Profit would follow section 6 instead.
                if ((section.Order == 1 && !flag2) || section.Order == 6)
                {
                    startingRow++;
                    this.AddTotalRowAndAdvance(ref workSheet, ref startingRow, "Grand Total: Gross Profit", report.GrossProfit, num, boldFont, false, true, showCurrSymbol);
                }
                else if (section.Order == 3)
                {
                    startingRow++;
                    this.AddTotalRowAndAdvance(ref workSheet, ref startingRow, "Grand Total: Net Operating Income", report.NetOperatingIncome, num, boldFont, false, true, showCurrSymbol);
                }
                else if (section.Order == 7 || section.Order == 8)
                {
                    flag = true;
                }
            }
            // Net Income is written once, even when both Order 7 and Order 8 sections are present.
            if (flag)
            {
                startingRow++;
                this.AddTotalRowAndAdvance(ref workSheet, ref startingRow, "Grand Total: Net Income", report.NetIncome, num, boldFont, false, true, showCurrSymbol);
            }
            startingRow++;
            this.ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref workSheet);
        }

        /// <summary>
        /// Writes an account row, then recursively writes its child accounts one level deeper, then
        /// a "Total:" row for the parent at the parent's own level. Example: account A at level 1
        /// with children B and C produces the rows A (level 1), B (level 2), C (level 2), and
        /// "Total: A" (level 1). The recursion depth equals the depth of the account tree.
        /// </summary>
        private void PLReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, AccountReportWithSubAccountsLineItem lineItem, int hierarchyLevel, IFont boldFont = null, bool showCurrSymbol = true)
        {
            int num = 2;
            var lineItemData = new List<string>
            {
                sectionName,
                lineItem.AccountName,
                lineItem.ParentAccountName
            };
            // Section name, account and parent account fill columns 1 to 3, so the amount goes in
            // column 4.
            AddRowToSheet(ref worksheet, ref currRow, lineItemData, null, false);
            IndentCell(ref worksheet, num, currRow, hierarchyLevel);
            IRange range = worksheet.Range[currRow, lineItemData.Count + 1];
            if (showCurrSymbol)
            {
                // The display string is the same AmountString in both branches; only the number
                // format differs between "C" and "N2".
                AddAmountCellToRow(ref range, lineItem.Amount, lineItem.AmountString, null, "C");
            }
            else
            {
                AddAmountCellToRow(ref range, lineItem.Amount, lineItem.AmountString, null, "N2");
            }
            currRow++;
            // Only accounts with children get a total row; leaf accounts produce a single row.
            if (!lineItem.ChildLines.CollectionIsNullOrEmpty())
            {
                hierarchyLevel++;
                for (int i = 0; i < lineItem.ChildLines.Count; i++)
                {
                    AccountReportWithSubAccountsLineItem lineItem2 = lineItem.ChildLines[i];
                    PLReport_AddLineItems(ref worksheet, ref currRow, sectionName, lineItem2, hierarchyLevel, boldFont, showCurrSymbol);
                }
                // The label sits in column 2, and TotalAmount goes in column 4 with an empty
                // display string.
                var totalLineData = new List<string>
                {
                    "",
                    "Total: " + lineItem.AccountName,
                    ""
                };
                AddRowToSheet(ref worksheet, ref currRow, totalLineData, boldFont, false);
                range = worksheet.Range[currRow, totalLineData.Count + 1];
                if (showCurrSymbol)
                {
                    AddAmountCellToRow(ref range, lineItem.TotalAmount, "", boldFont, "C");
                }
                else
                {
                    AddAmountCellToRow(ref range, lineItem.TotalAmount, "", boldFont, "N2");
                }
                // Restores the parent's level before indenting the total row, so the total lines
                // up with its account row.
                hierarchyLevel--;
                IndentCell(ref worksheet, num, currRow, hierarchyLevel);
                currRow++;
            }
        }
    }
}
