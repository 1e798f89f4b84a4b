using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MesaUtilities;

namespace Domain.GalreTec
{
    public partial class ExportHelper : IExportHelper
    {
        #region GLAccSegment Budget Vs Actuals Export Helpers
        /// <summary>
        /// Helper method to bind data to rows
        /// </summary>
        /// <param name="worksheet"> worksheet to be added to</param>
        /// <param name="currRow">current row number in the sheet</param>
        /// <param name="count">the number of cells in the row</param>
        /// <param name="valueLineItems">line item values containing actual, budget and overbudget details for the row</param>
        /// <param name="valueTotalLineItem">line item totals containing actual, budget and overbudget details for the row</param>
        /// <param name="valueParentTotalLineItem">The Parent Total Values that need to be added for Gross Profit, Net Income and Net Operating rows</param>
        /// <param name="interval">the selected report interval</param>
        /// <param name="boldFont">Font for rows</param>
        private void BindDataToRow(ref IWorksheet worksheet, ref int currRow, ref int count, GLActualVsBudgetValues valueLineItems, GLActualVsBudgetTotals valueTotalLineItem, GLBudgetParentChildTotals valueParentTotalLineItem, Interval interval, IFont boldFont = null)
        {
            //Add Parent Total Line Items to Gross Profit, Net Income and Net Operating rows
            if (valueParentTotalLineItem != null)
            {
                // Parent totals take priority. When they are set, only these four cells are
                // written and the per-interval values are ignored, whatever interval is selected.
                IRange cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueParentTotalLineItem.ActualTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueParentTotalLineItem.BudgetTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueParentTotalLineItem.OverBudgetTotal, String.Empty, boldFont, "C");
                
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueParentTotalLineItem.PerOfBudgetTotal, String.Empty, boldFont, "P");

                return;
            }
            else if (valueLineItems == null && valueTotalLineItem == null)
            {
                // Nothing to write, so count is left unchanged.
                return;
            }

            // At least one of valueLineItems and valueTotalLineItem is non-null here, as
            // guaranteed by the return above; valueLineItems wins when both are set. Only one
            // interval branch runs, and any other Interval value writes nothing.
            if (interval == Interval.Monthly)
            {
                IRange cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.MonthlyActual : valueTotalLineItem.MonthlyActualTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.MonthlyBudget : valueTotalLineItem.MonthlyBudgetTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.MonthlyOverBudget : valueTotalLineItem.MonthlyOverBudTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.MonthlyPercentOfBudget : valueTotalLineItem.MonthlyPerOfBudTotal, String.Empty, boldFont, "P");
            }
            else if (interval == Interval.Quaterly)
            {
                IRange cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.QuarterlyActual : valueTotalLineItem.QuarterlyActualTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.QuarterlyBudget : valueTotalLineItem.QuarterlyBudgetTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.QuarterlyOverbud : valueTotalLineItem.QuarterlyOverBudTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.QuarterlyPerOfBud : valueTotalLineItem.QuarterlyPerOfBudTotal, String.Empty, boldFont, "P");
            }
            else if (interval == Interval.Yearly)
            {
                IRange cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.YearlyActual : valueTotalLineItem.YearlyActualTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.YearlyBudget : valueTotalLineItem.YearlyBudgetTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.YearlyOverbud : valueTotalLineItem.YearlyOverBudTotal, String.Empty, boldFont, "C");

                cell = worksheet.Range[currRow, count];
                AddAmountCellToRow(ref cell, valueLineItems != null ? valueLineItems.YearlyPerOfBud : valueTotalLineItem.YearlyPerOfBudTotal, String.Empty, boldFont, "P");
            }
        }

        /// <summary>
        /// Method to create a GL Segment with Budget vs Actuals Excel export
        /// </summary>
        /// <param name="memoryStream">Memory stream for the export</param>
        /// <param name="report">Report object with details to export</param>
        /// <param name="startDate">start date of the report</param>
        /// <param name="endDate">end date of the report</param>
        /// <param name="interval">Interval selected</param>
        /// <param name="budgetName">budget name</param>
        /// <param name="accountSegment">account segment number</param>
        /// <param name="contentType">content type of the file</param>
        /// <param name="fileExt">file extension</param>
        public void CreateGLAccountSegBudgetVsActualExport(ref MemoryStream memoryStream, GLBudget report, string startDate, string endDate, Interval interval, string budgetName, int accountSegment, out string contentType, out string fileExt)
        {
            //Set up variables
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication excelApp = excelEngine.Excel;
            // This is set before Workbooks.Create so the new workbook takes this version.
            excelApp.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = excelApp.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int row = 1;
            // Example: 4 header labels give 4 * 8 * 3 = 96, the width used to merge the title and
            // date-range rows.
            int totalCols = report.GLActualVsBudgetHeaders.Count() * 8 * 3;

            //Prepare for file export.
            string sheetTitle = "Budget Vs Actuals-" + budgetName + "-P&L";
            worksheet.Name = GetSheetName(sheetTitle);
            PrepareDownloadDetails(out contentType, out fileExt);

            // In CSV mode both fonts stay null and every fill below is skipped, so the helpers
            // receive null fonts.
            if ((!_getCSV))
            {
                //Set fonts for the sheet title and bold rows
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //Add the Sheet Title and date range to the Excel Sheet
            PrintMergedLineAndAdvance(ref worksheet, ref row, sheetTitle, totalCols, titleFont);

            string dateRange = $"From {startDate} to {endDate}";
            MergeCellsInRow(ref worksheet, ref row, dateRange, 1, totalCols, boldFont, false, false);

            //Advance the current row number
            row++;

            //Add an empty row before the headers
            PrintMergedLineAndAdvance(ref worksheet, ref row, String.Empty, 5, null);
            row++;

            //Prepare Header List
            //We are preparing a list of string to be converted to the header to add to the sheet
            //The first half is the title line for the headers: Actual, Budget and Variance
            List<string> titleHeaders = new List<string>() { String.Empty };
            List<string> headerListTemp = new List<string>() { String.Empty };
            List<string> titleLines = new List<string>() { "ACTUAL", "BUDGETED", "VARIANCE" };
            for (int i = 0; i < 3; i++)
            {
                List<string> titleTemp = new List<string>
                {
                    String.Empty
                };
                List<string> headerTemp = new List<string>();
                for (int j = 0; j < report.GLActualVsBudgetHeaders.Count(); j++)
                {
                    titleTemp.Add(String.Empty);
                    headerTemp.Add(report.GLActualVsBudgetHeaders[j].Label);
                }

                //Place the title line in the middle of its columns
                titleTemp.Add(String.Empty);
                // With n header labels both lists hold n + 2 entries at this point, so this index
                // is (n + 2) / 2 - 1. For 4 labels that is index 2 of 0..5. titleTemp and
                // headerTemp must stay the same length in each group so each title sits above its
                // own block of columns.
                int variancePosition = (titleTemp.Count() / 2) - 1;//Start halfway
                titleTemp[variancePosition] = titleLines[i];//Place the title line in the middle
                headerTemp.Add("All others");
                headerTemp.Add("Firm");

                //Skip the spacer column after the variance headers
                if (titleLines[i] != "VARIANCE")
                {
                    titleTemp.Add(String.Empty);
                    headerTemp.Add(String.Empty);
                }

                //Output to higher headers
                titleHeaders.AddRange(titleTemp);
                headerListTemp.AddRange(headerTemp);
            }

            //Actually output the headers in the header list to the Excel sheet
            for (int j = 0; j < titleHeaders.Count; j++)
            {
                int col = j + 1;
                // The first header row is written straight into cells, right-aligned, instead of
                // merged.
                IRange cell = worksheet.Range[row, col];
                cell.HorizontalAlignment = ExcelHAlign.HAlignRight;
                ApplyFontToRange(ref cell, boldFont);
                cell.Text = titleHeaders[j];
            }

            if ((!_getCSV))
            {
                worksheet.Range[row, 1, row, titleHeaders.Count()].CellStyle.Color = Color.LightGray;
            }

            IRange headerRow = worksheet.Range[row, 1, row, titleHeaders.Count()];
            ApplyBottomBorder(ref headerRow);
            row++;
            AddRowToSheet(ref worksheet, ref row, headerListTemp, boldFont, false);

            if ((!_getCSV))
            {
                worksheet.Range[row, 1, row, headerListTemp.Count()].CellStyle.Color = Color.LightGray;
            }

            worksheet.Range[row, 1, row, headerListTemp.Count()].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignRight;
            headerRow = worksheet.Range[row, 1, row, titleHeaders.Count()];
            ApplyBottomBorder(ref headerRow);
            row++;

            //Next up, we need to add the report detail and totals
            for (int i = 0; i < report.GLBudgetSections.Count; i++)
            {//For each row in the GL Budget Sections

                GLBudgetSection section = report.GLBudgetSections[i];
                string sectionName = section.AccountName;
                List<BudgetWithSubAccountsLineItem> uncategorizedAccounts = new List<BudgetWithSubAccountsLineItem>();

                //Do not add a header line for Gross Profit, Net Income and Net Operating... These are added in the Parent Total line and merged with the name of the parent total item
                if (!sectionName.StartsWith("Gross Profit") && !sectionName.StartsWith("Net Income") && !sectionName.StartsWith("Net Operating"))
                {
                    // Gross Profit, Net Income and Net Operating sections get no heading row,
                    // because their label comes from the parent total line. This increment leaves
                    // a blank row before each heading.
                    row++;
                    PrintMergedLineAndAdvance(ref worksheet, ref row, sectionName, 1, boldFont);
                }

                for (int j = 0; j < section.LineItems.Count; j++)
                {
                    // Uncategorized lines are held back here, not written in place. They are
                    // written only when a later line in this same section takes the totals branch
                    // of GLAccSegmentBudgetVsActualReport_AddLineItems. The list is rebuilt for
                    // every section.
                    if (section.LineItems[j].IsUncategorized)
                    {//Push into the uncategorized account list
                        uncategorizedAccounts.Add(section.LineItems[j]);
                    }
                    else
                    {//Process all others
                        GLAccSegmentBudgetVsActualReport_AddLineItems(ref worksheet, ref row, sectionName, section.LineItems[j], 1, interval, boldFont, uncategorizedAccounts);
                    }
                }

                //Add a last blank line after each item
                row++;
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Helper method to add line items to a GL Segment with Budget vs Actuals Excel export
        /// </summary>
        /// <param name="worksheet">The excel worksheet to be added to</param>
        /// <param name="currRow">The current row on the excel sheet for the details</param>
        /// <param name="sectionName">name of the section this line is under</param>
        /// <param name="lineItems">the details related to the section</param>
        /// <param name="hierarchyLevel">the hierarchy level of the row.. all are 1</param>
        /// <param name="interval">Interval selected by the user</param>
        /// <param name="boldFont">Bold font for numerals</param>
        /// <param name="uncategorizedAccounts">Uncategorized accounts that need to be added after the Gross Profit sections are generated</param>
        private void GLAccSegmentBudgetVsActualReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string sectionName, BudgetWithSubAccountsLineItem lineItems, int hierarchyLevel, Interval interval, IFont boldFont = null, List<BudgetWithSubAccountsLineItem> uncategorizedAccounts = null)
        {
            //Totals need to have a top border and may be bolded
            var isTotalsLine = false;
            if (lineItems.TotalsName != String.Empty && lineItems.TotalsName != null)
            {
                isTotalsLine = true;
            }

            //Do not output the <Totals> headers - they are misleading to the user
            if (lineItems.AccountName == null)
            {
                if (lineItems.IsIncome)
                {
                    if (lineItems.AccountSubtypeName != String.Empty && lineItems.AccountSubtypeName != null)
                    {
                        lineItems.AccountName = lineItems.AccountSubtypeName;
                    }
                    else
                    {
                        lineItems.AccountName = "Total Income";
                    }
                }
                else if (lineItems.TotalsName != String.Empty && lineItems.TotalsName != null)
                {
                    lineItems.AccountName = lineItems.TotalsName;
                }
                else if (lineItems.AccountSubtypeName != String.Empty && lineItems.AccountSubtypeName != null)
                {
                    lineItems.AccountName = lineItems.AccountSubtypeName;
                }
                else
                {
                    lineItems.AccountName = "Total Expenses";
                }
            }

            List<string> titleHeaders = new List<string>() { lineItems.AccountName };

            //Local variables
            int count = 2;
            IRange cell = null;

            if (lineItems.GLActualVsBudgetValues != null && lineItems.GLActualVsBudgetValues.Count() > 0)
            {
                int hierarchyOffset = 1;
                AddRowToSheet(ref worksheet, ref currRow, titleHeaders, boldFont, false);
                IndentCell(ref worksheet, hierarchyOffset, currRow, hierarchyLevel);

                // Actual values start at column 2. With 6 values (4 labels plus "All others" and
                // "Firm") they fill columns 2–7, then spacer 8, budget 9–14, spacer 15 and
                // variance 16–21, which matches the header columns. A list of any other length
                // shifts every column after it.
                foreach (string yearlyActual in lineItems.GLActualVsBudgetValues.Select(x => x.YearlyActual))
                {
                    cell = worksheet.Range[currRow, count++];
                    // An empty string is shown as a centered "-". A null value is passed on as it
                    // is.
                    if (yearlyActual == String.Empty)
                    {
                        AddAmountCellToRow(ref cell, "-", string.Empty, null, "C");
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, yearlyActual, string.Empty, null, "C");
                    }
                }

                //Skip a column horizontally
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, "", string.Empty, null, "C");

                //Yearly Budget Column
                foreach (string yearlyBudget in lineItems.GLActualVsBudgetValues.Select(x => x.YearlyBudget))
                {
                    cell = worksheet.Range[currRow, count++];
                    if (yearlyBudget == String.Empty)
                    {
                        AddAmountCellToRow(ref cell, "-", string.Empty, null, "C");
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, yearlyBudget, string.Empty, null, "C");
                    }
                }

                //Skip a column horizontally
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, "", string.Empty, null, "C");

                //Yearly Variance To Budget Column
                foreach (string yearlyOvB in lineItems.GLActualVsBudgetValues.Select(x => x.YearlyOverbud))
                {
                    cell = worksheet.Range[currRow, count++];
                    if (yearlyOvB == String.Empty)
                    {
                        AddAmountCellToRow(ref cell, "-", string.Empty, null, "C");
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, yearlyOvB, string.Empty, null, "C");
                    }
                }

                //Advance current row
                currRow = currRow + 1;
            }
            else if (lineItems.GLActualVsBudgetTotals != null && lineItems.GLActualVsBudgetTotals.Count() > 0)
            {
                //Print any uncategorized items [None should be parented to UB Summaries... But just in case]
                if (uncategorizedAccounts != null && uncategorizedAccounts.Count() > 0)
                {
                    PrintMergedLineAndAdvance(ref worksheet, ref currRow, "Uncategorized", 1, boldFont);

                    //For each accouont uncategorized
                    for (int i = 0; i < uncategorizedAccounts.Count(); i++)
                    {
                        // Passing null keeps the nested call from writing the uncategorized list
                        // again, even when that account itself takes the totals branch.
                        GLAccSegmentBudgetVsActualReport_AddLineItems(ref worksheet, ref currRow, sectionName, uncategorizedAccounts[i], 1, interval, boldFont, null);
                    }
                }

                int hierarchyOffset = 1;
                AddRowToSheet(ref worksheet, ref currRow, titleHeaders, boldFont, false);
                IndentCell(ref worksheet, hierarchyOffset, currRow, hierarchyLevel);

                foreach (string yearlyActual in lineItems.GLActualVsBudgetTotals.Select(x => x.YearlyActualTotal))
                {
                    cell = worksheet.Range[currRow, count++];
                    if (yearlyActual == String.Empty)
                    {
                        AddAmountCellToRow(ref cell, "-", String.Empty, null, "C");
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        // In totals rows only real amounts are bold; dashes keep the normal font.
                        AddAmountCellToRow(ref cell, yearlyActual, string.Empty, boldFont, "C");
                    }
                }

                //Skip a column horizontally
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, "", string.Empty, null, "C");

                //Yearly Budget Column
                foreach (string yearlyBudget in lineItems.GLActualVsBudgetTotals.Select(x => x.YearlyBudgetTotal))
                {
                    cell = worksheet.Range[currRow, count++];
                    if (yearlyBudget == String.Empty)
                    {
                        AddAmountCellToRow(ref cell, "-", String.Empty, null, "C");
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, yearlyBudget, string.Empty, boldFont, "C");
                    }
                }

                //Skip a column horizontally
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, "", string.Empty, null, "C");

                //Yearly Variance To Budget Column
                foreach (string yearlyOvb in lineItems.GLActualVsBudgetTotals.Select(x => x.YearlyOverBudTotal))
                {
                    cell = worksheet.Range[currRow, count++];
                    if (yearlyOvb == String.Empty)
                    {
                        AddAmountCellToRow(ref cell, "-", String.Empty, null, "C");
                        cell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    }
                    else
                    {
                        AddAmountCellToRow(ref cell, yearlyOvb, string.Empty, boldFont, "C");
                    }
                }
                // count has already moved one past the last written cell, so count - 1 is the last
                // variance column. The border and fill cover the name column through the variance
                // block.
                IRange range = worksheet.Range[currRow, 1, currRow, count - 1];

                //Apply top border to the cell
                ApplyTopBorder(ref range);

                //Totals lines get light blue highlighting
                if (isTotalsLine && (!_getCSV))
                {
                    range.CellStyle.Color = Color.LightBlue;
                }

                //Apply bottom border for Net Income lines
                if (lineItems.AccountName == ("Net Income"))
                {
                    ApplyBottomDoubleBorder(ref range);
                }
            }//Totals Lines
            else if (lineItems.AccountName != null) //Rows with nothing in it - just apply the top border
            {
                // AccountName is always non-null after the fill above, so this branch takes every
                // line that has neither values nor totals.
                int hierarchyOffset = 1;
                AddRowToSheet(ref worksheet, ref currRow, titleHeaders, boldFont, false);
                IndentCell(ref worksheet, hierarchyOffset, currRow, hierarchyLevel);
                //Apply borders
                int lastRow = worksheet.UsedRange.LastRow;
                count = worksheet.Rows[lastRow - 1].Columns.Count();
                IRange range = worksheet.Range[currRow, 1, currRow, count];
                ApplyTopBorder(ref range);
            }
        }
        #endregion GLAccSegment Budget Vs Actuals Export Helpers

        #region Matter Metrics Export Helpers

        /// <summary>
        /// Method to create a Matter Metrics Excel Export
        /// </summary>
        /// <param name="memoryStream">Memory stream for the export</param>
        /// <param name="report">Report object with details to export</param>
        /// <param name="interval">Interval selected</param>
        /// <param name="contentType">content type of the file</param>
        /// <param name="fileExt">file extension</param>
        public void CreateMatterMetricExport(ref MemoryStream memoryStream, MatterMetricsModel report, string interval, out string contentType, out string fileExt)
        {
            //Set up variables
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication excelApp = excelEngine.Excel;
            excelApp.DefaultVersion = ExcelVersion.Excel2010;
            IWorkbook workbook = excelApp.Workbooks.Create();
            IWorksheet worksheet = workbook.Worksheets[0];
            IFont titleFont = null;
            IFont boldFont = null;
            int row = 1;
            // Headers are built only from the first metric's details. Every metric and the totals
            // row must list the same details in the same order, or values will not sit under their
            // headings. With no metrics this is 0, and only the four leading columns get headers.
            int metricDetailCount = report.Metrics.Count() > 0 ? report.Metrics[0].Details.Count() : 0;

            //Prepare for export
            worksheet.Name = "Matter Metrics";
            PrepareDownloadDetails(out contentType, out fileExt);

            if ((!_getCSV))
            {
                //Set fonts for the sheet title and bold rows
                titleFont = GetTitleFont(ref workbook);
                boldFont = GetBoldFont(ref workbook);
            }

            //Calculation for merging cells
            int mergeTDTotalSpace = metricDetailCount;

            //Add the Sheet Title to the Excel Sheet
            PrintMergedLineAndAdvance(ref worksheet, ref row, worksheet.Name, mergeTDTotalSpace, titleFont);

            //Add an empty row before the headers
            PrintMergedLineAndAdvance(ref worksheet, ref row, String.Empty, 5, null);
            row++;

            //First template... Confusing, but necessary due to the rows related to this report
            //We need to prepare the headers
            List<string> header = new List<string>() { "", "Period", "", "" };
            List<string> subHeader = new List<string>() { "", "", "", "" };
            //For each detail column set, add a header
            for (int i = 0; i < metricDetailCount; i++)
            {
                MatterMetricDetail detail = report.Metrics[0].Details[i];
                string headerTitle = "";
                if (detail.DetailType == MatterMetricDetailType.BillableHours)
                {//Separator row header is the separator value for title of Specific separators and the type for others
                    // A non-null SeparatorValue names the column. Otherwise Total and Other get
                    // fixed titles, and any other separator type leaves the title empty.
                    if (detail.SeparatorValue != null)
                    {
                        headerTitle = $"{detail.SeparatorValue} Hours";
                    }
                    else
                    {
                        if (detail.SeparatorType == MatterMetricSeparatorType.Total)
                        {
                            headerTitle = "Total Hours";
                        }
                        else if (detail.SeparatorType == MatterMetricSeparatorType.Other)
                        {
                            headerTitle = "Other Hours";
                        }
                    }

                    header.AddRange(new List<string>() { "", headerTitle, "", "" });
                    subHeader.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
                }
                else if (detail.DetailType == MatterMetricDetailType.Fees)
                {//Separator row header is the separator value for title of Specific separators and the type for others
                    if (detail.SeparatorValue != null)
                    {
                        headerTitle = $"{detail.SeparatorValue} Fees";
                    }
                    else
                    {
                        if (detail.SeparatorType == MatterMetricSeparatorType.Total)
                        {
                            headerTitle = "Total Fees";
                        }
                        else if (detail.SeparatorType == MatterMetricSeparatorType.Other)
                        {
                            headerTitle = "Other Fees";
                        }
                    }

                    header.AddRange(new List<string>() { "", headerTitle, "", "" });
                    subHeader.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
                }
                else if (detail.DetailType == MatterMetricDetailType.Expenses)
                {//Separator row header is the type for others
                    // Expenses ignore SeparatorValue; only Total and Other get a title.
                    if (detail.SeparatorType == MatterMetricSeparatorType.Total)
                    {
                        headerTitle = "Total Expenses";
                    }
                    else if (detail.SeparatorType == MatterMetricSeparatorType.Other)
                    {
                        headerTitle = "Other Expenses";
                    }

                    header.AddRange(new List<string>() { "", headerTitle, "", "" });
                    subHeader.AddRange(new List<string>() { "ACTUAL", "BUDGET", "OVER BUDGET", "% OF BUDGET" });
                }
            }

            //First header columns
            AddRowToSheet(ref worksheet, ref row, header, boldFont, false);
            // Rewrites each cell of the current header row with centered text and the bold font.
            for (int j = 0; j < header.Count; j++)
            {
                int col = j + 1;
                IRange cell = worksheet.Range[row, col];
                cell.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                ApplyFontToRange(ref cell, boldFont);
                cell.Text = header[j];
            }

            //We are manually setting the cells as the merge function is... Iffy
            //Apply gray color to the header row
            if ((!_getCSV))
            {
                worksheet.Range[row, 1, row, header.Count()].CellStyle.Color = Color.LightGray;
            }

            IRange headerRow = worksheet.Range[row, 1, row, header.Count()];
            ApplyBottomBorder(ref headerRow);
            row++;

            //Second header columns
            AddRowToSheet(ref worksheet, ref row, subHeader, boldFont, false);
            //Apply gray color to the header row
            if ((!_getCSV))
            {
                worksheet.Range[row, 1, row, subHeader.Count()].CellStyle.Color = Color.LightGray;
            }
            // header and subHeader always grow together by four entries per detail, so
            // header.Count() also gives the subheader width.
            headerRow = worksheet.Range[row, 1, row, header.Count()];
            ApplyBottomBorder(ref headerRow);
            row++;

            for (int i = 0; i < report.Metrics.Count(); i++)
            {//For each row of the metric - the date row
                MatterMetric metric = report.Metrics[i];

                string budgetPeriod = metric.DateRangeValue.ToString() + "/" + metric.Year.ToString();
                // This is an exact, case-sensitive match on the interval string. Any other value
                // keeps the value/year label built above. Quarterly casts DateRangeValue to
                // MatterMetricQuarters and prints its enum name.
                if (interval == "Quarterly")
                {
                    budgetPeriod = ((MatterMetricQuarters)metric.DateRangeValue).ToString() + "-" + metric.Year.ToString();
                }
                else if (interval == "Yearly")
                {
                    budgetPeriod = metric.Year.ToString();
                }

                //Column-tracker variable, we will default to after the 'Period' columns
                int colNum = 5;

                List<string> rowDataTemp = new List<string>
                {
                    budgetPeriod
                };

                AddRowToSheet(ref worksheet, ref row, rowDataTemp, boldFont, false);

                for (int j = 0; j < metric.Details.Count; j++)
                {//For each detail in we add lines
                    MatterMetricReport_AddLineItems(ref worksheet, ref row, budgetPeriod, metric.Details[j], interval, ref colNum, boldFont);
                }

                //Advance a row between periods
                row++;
            }

            if (report.DetailTotals.Count() > 0)
            {
                //Column-tracker variable, we will default to after the 'Period' columns
                int colNum = 5;

                List<string> rowDataTemp = new List<string>
                {
                    "Totals"
                };

                AddRowToSheet(ref worksheet, ref row, rowDataTemp, boldFont, false);
                for (int i = 0; i < report.DetailTotals.Count(); i++)
                {//For each detail in we add lines
                    MatterMetricReport_AddLineItems(ref worksheet, ref row, "Totals", report.DetailTotals[i], interval, ref colNum, boldFont);
                }

                //Apply borders
                IRange range = worksheet.Range[row, 1, row, colNum - 1];
                // colNum ended one past the last written cell, so the border above runs to colNum
                // - 1, which is 16 for three totals.
                ApplyTopBorder(ref range);
            }

            ConcludeWorkbook(ref memoryStream, ref excelEngine, ref workbook, ref worksheet);
        }

        /// <summary>
        /// Helper method to add each row of the Matter Metrics report
        /// </summary>
        /// <param name="worksheet">The excel worksheet to be added to</param>
        /// <param name="currRow">The current row on the excel sheet for the details</param>
        /// <param name="budgetPeriod">the period label of the row</param>
        /// <param name="detail">the matter metric item</param>
        /// <param name="interval">Interval selected by the user</param>
        /// <param name="count">The column to start adding data to</param>
        /// <param name="boldFont">Bold font for numerals</param>
        private void MatterMetricReport_AddLineItems(ref IWorksheet worksheet, ref int currRow, string budgetPeriod, MatterMetricDetail detail, string interval, ref int count, IFont boldFont = null)
        {
            //4 columns: Actual, Budget, Over Budget, % Of Budget
            //Actual
            IRange cell;
            // This writes exactly four cells and advances the caller's column by 4 through the ref
            // parameter. currRow is not changed here, so all details of a period share one row.
            decimal actualOverBudget = detail.ActualValue - detail.BudgetValue;
            // Worked example: actual 120 and budget 100 give over budget 20 and percent 120. A
            // zero budget yields percent 0 instead of dividing by zero, which throws for decimal.
            decimal percentOfBudget = detail.BudgetValue != 0 ? ((detail.ActualValue / detail.BudgetValue) * 100) : 0;

            //If the item is a fees or expenses, we need the format as Currency, if its hours - float
            if (detail.DetailType == MatterMetricDetailType.Expenses || detail.DetailType == MatterMetricDetailType.Fees)
            {
                // Fees and expenses use the currency format "C"; hours use "F".
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, detail.ActualValue, String.Empty, null, "C");
            }
            else
            {
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, detail.ActualValue, String.Empty, null, "F");
            }

            if (detail.DetailType == MatterMetricDetailType.Expenses || detail.DetailType == MatterMetricDetailType.Fees)
            {
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, detail.BudgetValue, String.Empty, null, "C");
            }
            else
            {
                cell = worksheet.Range[currRow, count++];
                AddAmountCellToRow(ref cell, detail.BudgetValue, String.Empty, null, "F");
            }

            // Over budget uses "F" for every detail type.
            cell = worksheet.Range[currRow, count++];
            AddAmountCellToRow(ref cell, actualOverBudget, String.Empty, null, "F");

            cell = worksheet.Range[currRow, count++];
            AddAmountCellToRow(ref cell, percentOfBudget, String.Empty, null, "P");
        }

        #endregion Matter Metrics Export Helpers
    }
}
