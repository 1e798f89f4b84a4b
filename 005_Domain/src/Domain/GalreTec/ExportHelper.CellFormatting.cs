/*
 * Builds the cells of an export. Rows, merged label lines and total lines are written at a row
 * index the caller holds. Number and date cells get Excel formats built from .NET-style format
 * letters and the current culture. The final save produces either CSV or xlsx. Indents, borders,
 * fonts and background are skipped when _getCSV is set, so the same row-building calls serve both
 * outputs. Methods that take currRow by ref and are named AndAdvance move it to the next row.
 * Amount and date helpers fall back to plain text when parsing or format lookup fails.
 * ConcludeWorkbook must come last, since it closes the workbook and disposes the engine.
 */
using MesaUtilities;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        /// <summary>
        /// Indents by two levels for each group level beyond the first, so groupLevel 3 gives
        /// IndentLevel 4 and groupLevel 1 or less leaves the cell unindented; CSV output carries no
        /// indentation, so the step is skipped there.
        /// </summary>
        private void IndentCell(ref IWorksheet worksheet, int sheetIdx,
            int currRow, int groupLevel)
        {
            if (!_getCSV)
            {
                var indentLevel = groupLevel - 1;
                if (indentLevel > 0)
                {
                    worksheet.Range[currRow, sheetIdx].IndentLevel = indentLevel * 2;
                }
            }
        }

        /// <summary>
        /// Writes label into one merged cell spanning columns 1 to lastColToMerge of the current
        /// row, then moves currRow down one so the next write lands below it.
        /// </summary>
        private void PrintMergedLineAndAdvance(ref IWorksheet worksheet, 
            ref int currRow, string label, 
            int lastColToMerge, IFont font = null)
        {
            MergeCellsInRow(ref worksheet, ref currRow, 
                label, 1, lastColToMerge, font);
            currRow += 1;
        }

        /// <summary>
        /// Writes the list left to right from column 1 as text, so numeric-looking strings stay
        /// strings; an empty list writes nothing. currRow moves only when advanceToNextRow is true,
        /// which lets callers keep adding to the same row.
        /// </summary>
        private void AddRowToSheet(ref IWorksheet worksheet, 
            ref int currRow, List<string> cells, 
            IFont font = null, bool advanceToNextRow = false)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                IRange currCell = worksheet.Range[currRow, i + 1];
                ApplyFontToRange(ref currCell, font);
                currCell.Text = cells[i];
            }
            if (advanceToNextRow)
            {
                currRow += 1;
            }            
        }

        /// <summary>
        /// Lays out a total line with the label merged across columns 1 to labelColSpan and
        /// right-aligned against the amount in column labelColSpan + 1; with labelColSpan 3 the
        /// label covers columns 1-3, the amount sits in column 4, and border and background span
        /// columns 1-4.
        /// </summary>
        private void AddTotalRowAndAdvance(ref IWorksheet worksheet, 
            ref int currRow, string label, decimal amount, 
            int labelColSpan, IFont font = null,
            bool hasTopBorder = false, bool hasBackground = false,
            bool showCurrSymbol = true)
        {
            MergeCellsInRow(ref worksheet, ref currRow, label,
                1, labelColSpan, font);
            worksheet.Range[currRow, 1].HorizontalAlignment = ExcelHAlign.HAlignRight;
            int amountCol = labelColSpan + 1;
            IRange amountCell = worksheet.Range[currRow, amountCol];
            if (showCurrSymbol)
            {
                // A bare "C" gives a currency format with two decimal places, and the empty
                // default value means a failed parse writes amount.ToString("C") as text.
                AddAmountCellToRow(ref amountCell, amount, "", font, "C");
            }
            else
            {
                AddAmountCellToRow(ref amountCell, amount, "", font, num);

            }                
            // The range spans label and amount so the border and background cover the whole line.
            IRange totalLineRange = worksheet.Range[currRow, 1, currRow, amountCol];
            if (!_getCSV)
            {
                if (hasTopBorder)
                {
                    // set cell border
                    ApplyTopBorder(ref totalLineRange);
                }
                if (hasBackground)
                {
                    totalLineRange.CellStyle.Color = Color.LightBlue;
                }                    
            }

            currRow += 1;
        }

        /// <summary>
        /// The text goes into the first cell of the merged range, the one Excel displays for a
        /// merge, while the font is applied across the full range; currRow is passed by ref but not
        /// changed here.
        /// </summary>
        private void MergeCellsInRow(ref IWorksheet worksheet, 
            ref int currRow, string cellText, 
            int startCol, int endCol, IFont font = null,
            bool hasBottomBorder = false, bool hasTopBorder = false)
        {
            IRange mergeCellRange = worksheet.Range[currRow, startCol, currRow, endCol];
            mergeCellRange.Merge();
            worksheet.Range[currRow, startCol].Text = cellText;
            ApplyFontToRange(ref mergeCellRange, font);
            if (!_getCSV)
            {
                if (hasBottomBorder)
                {
                    // set bottom cell border
                    ApplyBottomBorder(ref mergeCellRange);
                }

                if (hasTopBorder)
                {
                    // set top cell border
                    ApplyTopBorder(ref mergeCellRange);
                }
            }
        }

        private void ApplyBottomBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle =
                                ExcelLineStyle.Thin;
        }

        private void ApplyTopBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle =
                                ExcelLineStyle.Thin;
        }

        private void ApplyBottomDoubleBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle =
                                ExcelLineStyle.Double;
        }

        /// <summary>
        /// Uses a medium line, heavier than the thin top and bottom edges used elsewhere in this
        /// class.
        /// </summary>
        private void ApplyRightBorder(ref IRange cellRange)
        {
            cellRange.CellStyle.Borders[ExcelBordersIndex.EdgeRight].LineStyle =
                                ExcelLineStyle.Medium;
        }

        /// <summary>
        /// ApplyFontToRange copies only Bold and Size from these fonts into cells, so any other
        /// property set on them would not appear in the output.
        /// </summary>
        private IFont GetTitleFont(ref IWorkbook workbook)
        {
            IFont font = workbook.CreateFont();
            font.Bold = true;
            font.Size = 14;
            return font;
        }

        private IFont GetBoldFont(ref IWorkbook workbook)
        {
            IFont font = workbook.CreateFont();
            font.Bold = true;
            return font;
        }

        /// <summary>
        /// cellsFormat is a letter optionally followed by a decimal count, as in .NET standard
        /// numeric formats; "N3" becomes "N" with 3 places, while a bare "N" keeps the
        /// cellDecimalPlaces argument.
        /// </summary>
        private bool SetupNumberCell(ref IRange range, string cellsFormat, double cellNumberValue, int cellDecimalPlaces = 2)
        {
            bool validFormat = false;
            string intFormat = "###,###,###,##0";
            string floatFormat = string.Empty;
            NumberFormatInfo numberFormatInfo =
            CultureInfo.CurrentCulture.NumberFormat;

            if (cellsFormat.Length > 1)
            {
                cellDecimalPlaces = NorleNiaBase.ParseInteger(cellsFormat.Substring(1), 2);
                cellsFormat = NorleNiaBase.ParseString(cellsFormat[0]);
            }

            // With 3 places floatFormat becomes ".000"; with 0 it stays empty, so the format shows
            // whole numbers only.
            if (cellDecimalPlaces > 0)
            {
                floatFormat = ".";
                for (int i = 0; i < cellDecimalPlaces; i++)
                {
                    floatFormat += "0";
                }
            }

            switch (cellsFormat)
            {
                case "C": // currency
                    // The culture's currency symbol goes before or after the digits as
                    // StartsWithCurrencySymbol reports; with a leading "$" and 2 places the result
                    // is "$###,###,###,##0.00".
                    if (numberFormatInfo.StartsWithCurrencySymbol())
                    {
                        range.NumberFormat = string.Format("{2}{0}{1}", intFormat,
                             floatFormat, numberFormatInfo.CurrencySymbol);
                    }
                    else
                    {
                        range.NumberFormat = string.Format("{0}{1}{2}", intFormat,
                            floatFormat, numberFormatInfo.CurrencySymbol);
                    }

                    validFormat = true;
                    break;
                case "N": // number
                    range.NumberFormat = string.Format("{0}{1}", intFormat, floatFormat);
                    validFormat = true;
                    break;
                case "P": // percent
                    // For "P1" the format is "0.0%" and a value of 12.5 is stored as 0.125, which
                    // Excel shows as 12.5%.
                    range.NumberFormat = string.Format("0{0}%", floatFormat);
                    validFormat = true;
                    cellNumberValue /= 100; // percentage values must be in decimals when using excel formatting
                    break;
                case "D": // decimal
                    range.NumberFormat = string.Format("###########0{0}", floatFormat);
                    validFormat = true;
                    break;
                case "F": // floating point
                // "F" and any unrecognised letter get Excel's General format, and since every
                // branch sets validFormat, the value is always assigned and the method returns
                // true.
                default:
                    range.NumberFormat = "General";
                    validFormat = true;
                    break;
            }
                        
            // assign value only if format identified as numeric
            if (validFormat)
                range.Number = cellNumberValue;

            return validFormat;
        }

        /// <summary>
        /// Maps the .NET standard date/time letters d, D, f, F, g, G, t and T onto Excel formats
        /// built from the current culture's patterns; any other letter, or null, leaves the cell
        /// untouched and returns false so the caller can write text instead.
        /// </summary>
        private bool SetupDateCell(ref IRange range, DateTime cellDateValue, string cellsFormat)
        {
            bool validFormat = false;
            string shortTimePattern =
                CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            string longTimePattern =
                CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            string shortDatePattern =
                CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            string longDatePattern =
                CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern;

            // Replace tt with AM/PM
            shortTimePattern = shortTimePattern.Replace("tt", "AM/PM");
            // A pattern such as "h:mm tt" becomes "h:mm AM/PM", the marker Excel uses for 12-hour
            // time.
            longTimePattern = longTimePattern.Replace("tt", "AM/PM");
            shortDatePattern = shortDatePattern.ToLowerInvariant();
            longDatePattern = longDatePattern.ToLowerInvariant();

            switch (cellsFormat)
            {
                case "d":
                    range.NumberFormat = shortDatePattern;
                    validFormat = true;
                    break;
                case "D":
                    range.NumberFormat = longDatePattern;
                    validFormat = true;
                    break;
                case "f":
                    range.NumberFormat = longDatePattern + " " + shortTimePattern;
                    validFormat = true;
                    break;
                case "F":
                    range.NumberFormat = longDatePattern + " " + longTimePattern;
                    validFormat = true;
                    break;
                case "g":
                    range.NumberFormat = shortDatePattern + " " + shortTimePattern;
                    validFormat = true;
                    break;
                case "G":
                    range.NumberFormat = shortDatePattern + " " + longTimePattern;
                    validFormat = true;
                    break;
                case "t":
                    range.NumberFormat = shortTimePattern;
                    validFormat = true;
                    break;
                case "T":
                    range.NumberFormat = longTimePattern;
                    validFormat = true;
                    break;
            }

            // assign value only if format identified as datetime
            if (validFormat)
                range.DateTime = cellDateValue;

            return validFormat;
        }

        /// <summary>
        /// Writes amount as a formatted number when it parses; otherwise it is written as text,
        /// using defaultValue if one is given, else the raw string unchanged.
        /// </summary>
        private void AddAmountCellToRow(ref IRange amountCell,
            string amount, string defaultValue = "", IFont font = null,
            string format = "C")
        {
            bool validDoubleParse = false;
            bool validNumberCell = false;
            // defaultValue also serves as a cross-check inside FindAmountDoubleValue, not only as
            // the text fallback.
            double amountAsDouble = FindAmountDoubleValue(amount, defaultValue, format, out validDoubleParse);
            if (validDoubleParse)
            {
                validNumberCell = SetupNumberCell(ref amountCell, format, amountAsDouble);
            }
            if (!validNumberCell)
            {
                amountCell.Text = string.IsNullOrEmpty(defaultValue) ? amount : defaultValue;
            }

            ApplyFontToRange(ref amountCell, font);
        }

        /// <summary>
        /// Follows the same flow as the string overload, but the text fallback renders the decimal
        /// with ToString(format), so "C" yields the culture's currency string.
        /// </summary>
        private void AddAmountCellToRow(ref IRange amountCell,
            decimal amount, string defaultValue = "", IFont font = null,
            string format = "C")
        {
            bool validDoubleParse = false;
            bool validNumberCell = false;
            double amountAsDouble = FindAmountDoubleValue(amount, defaultValue, format, out validDoubleParse);
            if (validDoubleParse)
            {
                validNumberCell = SetupNumberCell(ref amountCell, format, amountAsDouble);
            }
            if (!validNumberCell)
            {
                amountCell.Text = string.IsNullOrEmpty(defaultValue) ?
                    amount.ToString(format) : defaultValue;
            }

            ApplyFontToRange(ref amountCell, font);
        }

        /// <summary>
        /// Parses amount through NorleNiaBase.ParseDouble, setting respectCulture only for C and P
        /// formats. Otherwise a non-empty defaultValue is checked against the result: both are
        /// stripped of symbol and group separators and compared. If they differ, the amount is
        /// parsed again with respectCulture set, and that value and its success flag are returned.
        /// Under en-US, a default "1,234.50" and a parsed 1234.5 both strip to "1234.50", so no
        /// reparse happens.
        /// </summary>
        private double FindAmountDoubleValue(object amount, string defaultValue, 
            string format, out bool validConversion)
        {
            validConversion = false;
            bool respectCulture = GetRespectCultureFlag(format);

            double doubleValue = NorleNiaBase.ParseDouble(amount, out validConversion, respectCulture);
            if (validConversion && !string.IsNullOrEmpty(defaultValue) && !respectCulture)
            {
                // check that the value we have parsed is the same as the input
                // strip out any currency/percent symbols and thousand separators if we didn't ask to respect culture
                NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
                string strippedDefaultValue, strippedFormattedValue;
                if (format.Length > 0 && format[0].ToString().ToUpper() == "P")
                {
                    strippedDefaultValue = defaultValue.Replace(numberFormatInfo.PercentSymbol, "").Replace(numberFormatInfo.PercentGroupSeparator, "");
                    strippedFormattedValue = doubleValue.ToString("P").Replace(numberFormatInfo.PercentSymbol, "").Replace(numberFormatInfo.PercentGroupSeparator, "");
                }
                else
                {
                    strippedDefaultValue = defaultValue.Replace(numberFormatInfo.CurrencySymbol, "").Replace(numberFormatInfo.CurrencyGroupSeparator, "");
                    strippedFormattedValue = doubleValue.ToString("C").Replace(numberFormatInfo.CurrencySymbol, "").Replace(numberFormatInfo.CurrencyGroupSeparator, "");
                }
                if (!string.Equals(strippedFormattedValue, strippedDefaultValue))
                {
                    doubleValue = NorleNiaBase.ParseDouble(amount, out validConversion, true);
                }
            }
            return doubleValue;
        }

        /// <summary>
        /// Only the first letter counts, case-insensitively: "C2" and "p" give true, while "N2" and
        /// an empty string give false.
        /// </summary>
        private bool GetRespectCultureFlag(string format)
        {
            string parsedFormat = format;
            if (parsedFormat.Length > 1)
            {
                parsedFormat = NorleNiaBase.ParseString(parsedFormat[0]);
            }
            return parsedFormat.ToUpper() == "C" || parsedFormat.ToUpper() == "P";
        }

        /// <summary>
        /// A formatted Excel date is written only when the string parses and dateFormat is a letter
        /// SetupDateCell recognises; otherwise the original string is written as text.
        /// </summary>
        private void AddDateCellToRow(ref IRange dateCell,
            string date, string dateFormat, IFont font = null)
        {
            bool validDateParse = false;
            bool validDateCell = false;
            DateTime dateAsDate = NorleNiaBase.ParseDate(date, ref validDateParse);
            if (validDateParse)
            {
                validDateCell = SetupDateCell(ref dateCell, dateAsDate, dateFormat);
            }
            if (!validDateCell)
            {
                dateCell.Text = date;
            }

            ApplyFontToRange(ref dateCell, font);
        }

        /// <summary>
        /// Copies only Bold and Size into the range's style, and nothing when producing CSV or when
        /// font is null, so callers may pass null for default styling.
        /// </summary>
        private void ApplyFontToRange(ref IRange range, IFont font)
        {
            if (!_getCSV && font != null)
            {
                range.CellStyle.Font.Bold = font.Bold;
                range.CellStyle.Font.Size = font.Size;
            }
        }

        /// <summary>
        /// CSV saves only this worksheet, comma-delimited in UTF-8, while xlsx autofits the used
        /// range and saves the whole workbook. Close and Dispose follow the save, so no worksheet
        /// or workbook call may come after this method and the stream holds the result.
        /// </summary>
        private void ConcludeWorkbook(ref MemoryStream memoryStream, ref ExcelEngine excelEngine,
            ref IWorkbook workbook, ref IWorksheet worksheet)
        {
            if (_getCSV)
            {
                worksheet.SaveAs(memoryStream, ",", System.Text.Encoding.UTF8);
            }
            else
            {
                worksheet.UsedRange.AutofitColumns();
                worksheet.UsedRange.AutofitRows();
                workbook.SaveAs(memoryStream);
            }
            workbook.Close();
            excelEngine.Dispose();
        }

        /// <summary>
        /// Sets FileExt and ContentType for Excel OR CSV if _getCSV is true from internal CONSTs
        /// </summary>
        /// <param name="contentType">Content Type for Excel OR CSV</param>
        /// <param name="fileExt">File Extension for Excel OR CSV</param>
        private void PrepareDownloadDetails(out string contentType, out string fileExt)
        {
            if (_getCSV)
            {
                contentType = CSVContentType;
                fileExt = CSVFileExt;
            }
            else
            {
                contentType = ExcelContentType;
                fileExt = ExcelFileExt;
            }
        }

        /// <summary>
        /// rowIdx is advanced before writing, so the text lands one row below the row passed in and
        /// rowIdx is left pointing at it.
        /// </summary>
        private void AddInstructionsRow(ref int rowIdx, int columnIdx, ref IWorksheet worksheet, string rowText)
        {
            rowIdx++;
            worksheet.Range[rowIdx, columnIdx].Text = rowText;
        }
    }
}
