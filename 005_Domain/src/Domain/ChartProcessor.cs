/*
 * Turns a chart response's settings and two data tables into a model for the Flot charting
 * library. PrepareChartModel first maps the response's chart type through
 * ConvertCBChartToFlotChart and copies the name, object type and error text into the additional
 * info. Only when the type is known and there is no error text does it read the summary table into
 * plotted series and the raw table into raw series, in a layout chosen by chart type. It then
 * builds Flot options for that type; the tick list gathered while reading rows is attached only
 * for bar and line kinds.
 */
namespace Domain
{
    using Models;
    using Mesa;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Holds no state: every call builds a new model from its argument alone.
    /// </summary>
    public class FlotChartProcessor : IChartProcessor
    {
        /// <summary>
        /// On the data path the tables are read by column position; column 0 is the category and
        /// column 1 is the first value in most layouts.
        /// </summary>
        public object PrepareChartModel(CBChartResponse chartInformation)
        {
            FlotChartModel flotChartModel = new FlotChartModel();

            // Figure out what kind of chart we are rendering
            Mesa.ChartType chartType = chartInformation.ChartSettings.ChartType;
            // HasSeries decides between the single-series and multi-series forms for bar and line
            // types.
            FlotChartType flotChartType = ConvertCBChartToFlotChart(chartType, chartInformation.ChartSettings.HasSeries);
            
            // Prepare our additional chart information
            FlotAdditionalInfo flotAdditionalInfo = new FlotAdditionalInfo();
            // The enum name, such as "STACKED_LINE", is what is stored as the chart type string.
            flotAdditionalInfo.chartType = flotChartType.ToString();
            flotAdditionalInfo.objectType = chartInformation.ChartSettings.ObjectType;
            flotAdditionalInfo.errorText = chartInformation.ChartSettings.ErrorText;
            flotAdditionalInfo.chartLabel = chartInformation.ChartSettings.ChartName;
            // Axis labels are always set to empty strings here.
            flotAdditionalInfo.xLabel = string.Empty;
            flotAdditionalInfo.yLabel = string.Empty;

            // attach it to our model
            flotChartModel.flotAdditionalInfo = flotAdditionalInfo;

            // An unmapped chart type or any error text skips all table reading and all option
            // building.
            if (flotChartType != FlotChartType.UNKNOWN && string.IsNullOrEmpty(flotAdditionalInfo.errorText))
            {
                // Extract data for rendering - this is dependant on the type of chart
                FlotData flotData = new FlotData();
                FlotRawData flotRawData = new FlotRawData();
                // These collections are shared by the branches below. Each branch fills only the
                // ones its layout uses, and xAxisTicks is read later only by the bar and line
                // option cases.
                List<FlotData> flotDataList = new List<FlotData>();
                List<FlotRawData> flotRawDataList = new List<FlotRawData>();
                List<object> xAxisTicks = new List<object>();
                List<object> dataArray = new List<object>();
                List<object> rawDataArray = new List<object>();
                string summaryString = string.Empty;

                // Special Case - Strip Chart - only one series
                if (flotChartType == FlotChartType.STRIP)
                {
                    // A strip chart is a single series, named after the second column of each
                    // table.
                    flotData.label = chartInformation.ChartDataTable.Columns[1].ToString();
                    flotRawData.label = chartInformation.ChartRawDataTable.Columns[1].ToString();
                    flotData.curvedLines = new { apply = true };

                    // The row position, not the category value, is the x coordinate, and the
                    // category text becomes a tick at the same position. Example: rows
                    // ("*CBNone*", 7) and ("East", 3) give ticks [0, "None"] and [1, "East"] and
                    // points at x 0 and x 1.
                    int index = 0;

                    // build our chart data tables
                    foreach (DataRow row in chartInformation.ChartDataTable.Rows)
                    {
                        summaryString = string.Empty;
                        System.DateTime parsedDate;
                        // Category text that DateTime.TryParse accepts under the current culture
                        // is reformatted as a short date in that culture. Other text is kept as it
                        // is, except the "*CBNone*" marker, which is shown as "None". Every branch
                        // below applies the same rule.
                        if (System.DateTime.TryParse( row.ItemArray[0].ToString(), out parsedDate ))
                        {
                            summaryString = parsedDate .ToShortDateString();
                        }
                        else
                        {
                            summaryString = row.ItemArray[0].ToString();
                            summaryString = summaryString == "*CBNone*" ? "None" : summaryString;
                        }

                        xAxisTicks.Add(new object[] { index, summaryString });
                        // The y value is ParseInteger's result for column 1, with 0 passed as its
                        // second argument.
                        dataArray.Add(new object[] { index, MesaUtilities.NorleNiaBase.ParseInteger(row.ItemArray[1], 0)});
                        index++;
                    }

                    flotData.data = dataArray.ToArray();
                    flotDataList.Add(flotData);

                    index = 0;
                    // build our raw data point data

                    foreach (DataRow row in chartInformation.ChartRawDataTable.Rows)
                    {
                        // Raw points pair the first column's text with the second column's value
                        // as stored, with no integer parsing.
                        rawDataArray.Add(new object[] { row.ItemArray[0].ToString(), row.ItemArray[1] });
                        index++;
                    }
                    flotRawData.data = rawDataArray.ToArray();
                    flotRawDataList.Add(flotRawData);
                }
                // Circle types - only one series of data
                else if (flotChartType == FlotChartType.PIE || flotChartType == FlotChartType.DONUT ||
                         flotChartType == FlotChartType.PYRAMID || flotChartType == FlotChartType.FUNNEL)
                {
                    // Need to sort for funnel and pyramid charts
                    DataTable chartDataTable = chartInformation.ChartDataTable;
                    DataTable chartRawDataTable = chartInformation.ChartRawDataTable;

                    // Only pyramid and funnel are sorted, by the second column in descending
                    // order. Setting DefaultView.Sort changes the view on the response's own
                    // tables, and ToTable copies the sorted rows into new tables that the loops
                    // below read.
                    if (flotChartType == FlotChartType.PYRAMID || flotChartType == FlotChartType.FUNNEL)
                    {
                        chartDataTable.DefaultView.Sort = chartDataTable.Columns[1].ColumnName + " desc";
                        chartDataTable = chartDataTable.DefaultView.ToTable();
                        chartRawDataTable.DefaultView.Sort = chartRawDataTable.Columns[1].ColumnName + " desc";
                        chartRawDataTable = chartRawDataTable.DefaultView.ToTable();
                    }
                    int index = 0;

                    //build our chart data tables
                    foreach (DataRow row in chartDataTable.Rows)
                    {
                        summaryString = string.Empty;
                        System.DateTime parsedDate;
                        if (System.DateTime.TryParse(row.ItemArray[0].ToString().ToString(), out parsedDate))
                        {
                            summaryString = parsedDate.ToShortDateString();
                        }
                        else
                        {
                            summaryString = row.ItemArray[0].ToString();
                            summaryString = summaryString == "*CBNone*" ? "None" : summaryString;
                        }

                        // For circle types each row is its own series, whose data is a single
                        // number rather than [x, y] pairs, so no ticks are built.
                        flotData = new FlotData();
                        flotData.label = summaryString;
                        flotData.data = MesaUtilities.NorleNiaBase.ParseInteger(row.ItemArray[1], 0);
                        flotDataList.Add(flotData);
                        index++;
                    }

                    index = 0;
                    //build our raw data points 
                    foreach (DataRow row in chartRawDataTable.Rows)
                    {
                        flotRawData = new FlotRawData();
                        flotRawData.label = row.ItemArray[0].ToString();
                        // Raw slice values are kept as stored.
                        flotRawData.data = row.ItemArray[1];
                        flotRawDataList.Add(flotRawData);
                        index++;
                    }
                }
                // Multi Bars - multiple series and categories
                else if ((flotChartType == FlotChartType.MULTI_BAR && chartInformation.ChartSettings.HasSeries)
                         || flotChartType == FlotChartType.STACKED_LINE || flotChartType == FlotChartType.MULTI_BAR_H
                         || flotChartType == FlotChartType.LINE)
                {
                    // Column 0 of the summary table supplies the ticks, and each later column
                    // becomes one series over all rows. Example: columns Region, Q1 and Q2 with
                    // two rows give ticks at x 0 and x 1, plus two series labeled Q1 and Q2, each
                    // with points at x 0 and x 1.
                    int columnIndex = 0;
                    int rowIndex = 0;

                    // create all the series objects one at a time
                    foreach (DataColumn column in chartInformation.ChartDataTable.Columns)
                    {
                        // Ticks are built once, because only the first column takes this branch.
                        if (columnIndex == 0)
                        {
                            // tick labels first
                            rowIndex = 0;

                            foreach (DataRow row in chartInformation.ChartDataTable.Rows)
                            {
                                summaryString = string.Empty;
                                System.DateTime parsedDate;
                                if (System.DateTime.TryParse( row.ItemArray[columnIndex].ToString(), out parsedDate))
                                {
                                    summaryString = parsedDate .ToShortDateString();
                                }
                                else
                                {
                                    summaryString = row.ItemArray[columnIndex].ToString();
                                    summaryString = summaryString == "*CBNone*" ? "None" : summaryString;
                                }

                                xAxisTicks.Add(new object[] { rowIndex, summaryString });
                                rowIndex++;
                            }
                        }
                        else
                        {
                            // reset for next group
                            flotData = new FlotData();
                            // dataArray is cleared and refilled for each column; ToArray below
                            // copies its contents, so earlier series keep their points.
                            dataArray.Clear();
                            // Series labels come from column names, and a "*CBNone*" column is
                            // shown as "None".
                            string dataLabel = column.ColumnName == "*CBNone*" ? "None" : column.ColumnName;

                            flotData.label = dataLabel;
                            flotData.curvedLines = new { apply = true };

                            rowIndex = 0;
                            // build the data array
                            foreach (DataRow row in chartInformation.ChartDataTable.Rows)
                            {
                                // Each value column uses the same row positions as the ticks, so
                                // every point's x value lines up with its label.
                                dataArray.Add(new object[] { rowIndex, MesaUtilities.NorleNiaBase.ParseInteger(row.ItemArray[columnIndex], 0) });
                                rowIndex++;
                            }
                            flotData.data = dataArray.ToArray();
                            flotDataList.Add(flotData);
                        }
                        columnIndex++;
                    }

                    // RAW DATA ONLY BELOW THIS POINT   ----------------------------------------------------------------
                    columnIndex = 0;
                    rowIndex = 0;
                    // Holds the column-0 text of each raw row, indexed by row position, so later
                    // columns can pair each value with its group.
                    string[] groupLabel = new string[chartInformation.ChartRawDataTable.Rows.Count];

                    foreach (DataColumn column in chartInformation.ChartRawDataTable.Columns)
                    {
                        if (columnIndex == 0)
                        {
                            // get group label - first column
                            rowIndex = 0;
                            foreach (DataRow row in chartInformation.ChartRawDataTable.Rows)
                            {
                                groupLabel[rowIndex] = row.ItemArray[columnIndex].ToString();
                                rowIndex++;
                            }
                        }
                        else
                        {
                            // reset for next group
                            flotRawData = new FlotRawData();
                            rawDataArray.Clear();

                            // Unlike the plotted series, raw series keep the column name
                            // unchanged, including "*CBNone*".
                            flotRawData.label = column.ColumnName;

                            rowIndex = 0;
                            // build the data array
                            foreach (DataRow row in chartInformation.ChartRawDataTable.Rows)
                            {
                                // DBNull cells become 0 so every group keeps a point; other values
                                // are passed through as stored.
                                rawDataArray.Add(new object[] { groupLabel[rowIndex].ToString(), row.ItemArray[columnIndex] == System.DBNull.Value ? 0 : row.ItemArray[columnIndex] });
                                rowIndex++;
                            }
                            flotRawData.data = rawDataArray.ToArray();
                            flotRawDataList.Add(flotRawData);
                        }
                        columnIndex++;
                    }
                }
                // Bar chart
                else if (flotChartType == FlotChartType.BAR)
                {
                    // Each row becomes a separate single-point series at x equal to its row
                    // position, with a matching tick, so each bar carries its own label.
                    int rowIndex = 0;
                    foreach (DataRow row in chartInformation.ChartDataTable.Rows)
                    {
                        flotData = new FlotData();
                        dataArray.Clear();

                        // build summary string
                        summaryString = string.Empty;
                        System.DateTime parsedDate;
                        if (System.DateTime.TryParse( row.ItemArray[0].ToString(), out parsedDate))
                        {
                            summaryString = parsedDate .ToShortDateString();
                        }
                        else
                        {
                            summaryString = row.ItemArray[0].ToString();
                            summaryString = summaryString == "*CBNone*" ? "None" : summaryString;
                        }

                        flotData.label = summaryString.ToString();
                        flotData.curvedLines = new { apply = true };

                        xAxisTicks.Add(new object[] { rowIndex, summaryString });

                        dataArray.Add(new object[] { rowIndex, MesaUtilities.NorleNiaBase.ParseInteger(row.ItemArray[1], 0) });
                        rowIndex++;

                        flotData.data = dataArray.ToArray();

                        flotDataList.Add(flotData);
                    }

                    // raw data only below this point ------------------------------
                    rowIndex = 0;
                    foreach (DataRow row in chartInformation.ChartRawDataTable.Rows)
                    {
                        flotRawData = new FlotRawData();
                        rawDataArray.Clear();
                        flotRawData.label = row.ItemArray[0].ToString();

                        // Each raw row likewise becomes its own one-point series of [category
                        // text, value].
                        rawDataArray.Add(new object[] { row.ItemArray[0].ToString(), row.ItemArray[1] });
                        rowIndex++;

                        flotRawData.data = rawDataArray.ToArray();

                        flotRawDataList.Add(flotRawData);
                    }
                }
                else if (flotChartType == FlotChartType.MULTI_BAR && !chartInformation.ChartSettings.HasSeries)
                {
                    // need to just have a single set of x axis ticks
                    summaryString = string.Empty;
                    System.DateTime parsedDate;
                    // Without series there is a single tick at x 0, labeled from the second
                    // column's name.
                    if (System.DateTime.TryParse( chartInformation.ChartDataTable.Columns[1].ColumnName, out parsedDate))
                    {
                        summaryString = parsedDate .ToShortDateString();
                    }
                    else
                    {
                        summaryString = chartInformation.ChartDataTable.Columns[1].ColumnName;
                        summaryString = summaryString == "*CBNone*" ? "None" : summaryString;
                    }
                    xAxisTicks.Add(new object[] { 0, summaryString });

                    // similar to a regular bar chart EXCEPT there are additional ticks
                    int rowIndex = 0;
                    foreach (DataRow row in chartInformation.ChartDataTable.Rows)
                    {
                        flotData = new FlotData();
                        dataArray.Clear();

                        // build summary string
                        summaryString = string.Empty;
                        System.DateTime parsedDate1;
                        if (System.DateTime.TryParse( row.ItemArray[0].ToString(), out parsedDate1))
                        {
                            summaryString = parsedDate1 .ToShortDateString();
                        }
                        else
                        {
                            summaryString = row.ItemArray[0].ToString();
                            summaryString = summaryString == "*CBNone*" ? "None" : summaryString;
                        }

                        flotData.label = summaryString.ToString();
                        flotData.curvedLines = new { apply = true };

                        // Every row's series sits at x 0; MULTI_BAR gets stack set in the options
                        // below, so all these series share that one position.
                        dataArray.Add(new object[] { 0, MesaUtilities.NorleNiaBase.ParseInteger(row.ItemArray[1], 0) });
                        rowIndex++;

                        flotData.data = dataArray.ToArray();

                        flotDataList.Add(flotData);
                    }

                    // raw data only below this point ------------------------------
                    rowIndex = 0;
                    foreach (DataRow row in chartInformation.ChartRawDataTable.Rows)
                    {
                        flotRawData = new FlotRawData();
                        rawDataArray.Clear();
                        flotRawData.label = row.ItemArray[0].ToString();

                        rawDataArray.Add(new object[] { row.ItemArray[0].ToString(), row.ItemArray[1] });
                        rowIndex++;

                        flotRawData.data = rawDataArray.ToArray();

                        flotRawDataList.Add(flotRawData);
                    }
                }

                // attach the data series
                flotChartModel.flotData = flotDataList.ToArray();
                // flotRawData is attached only on this path; the error path sets flotData alone.
                flotChartModel.flotRawData = flotRawDataList.ToArray();

                // Prepare options for our particular chart type
                FlotOptions flotOptions = new FlotOptions();

                // Each case sets only the option group that its chart kind uses.
                switch (flotChartType)
                {

                    case FlotChartType.BAR:
                    case FlotChartType.MULTI_BAR:
                    case FlotChartType.MULTI_BAR_H:
                        // Of the bar kinds, only MULTI_BAR is stacked; BAR and MULTI_BAR_H are
                        // not.
                        flotOptions.series.stack = flotChartType == FlotChartType.MULTI_BAR ? true : false;
                        flotOptions.series.bars.show = true;
                        // barWidth is measured in x-axis units, so 0.8 leaves a gap between bars
                        // centered on the integer tick positions.
                        flotOptions.series.bars.barWidth = 0.8;
                        flotOptions.series.bars.align = "center";
                        flotOptions.series.bars.horizontal = false;
                        flotOptions.series.bars.fill = true;
                        flotOptions.xaxis = new FlotXAxis();
                        flotOptions.xaxis.show = true;
                        // The ticks are the integer positions paired with the labels collected
                        // above.
                        flotOptions.xaxis.ticks = xAxisTicks.ToArray();
                        // SetColors receives the number of plotted series.
                        flotOptions.SetColors(flotDataList.Count);
                        break;

                    case FlotChartType.STRIP:
                    case FlotChartType.STACKED_LINE:
                    case FlotChartType.LINE:
                        // STACKED_LINE both stacks and fills its lines; STRIP and LINE do neither.
                        flotOptions.series.stack = flotChartType == FlotChartType.STACKED_LINE ? true : false;
                        flotOptions.series.lines.show = true;
                        flotOptions.series.lines.lineWidth = 3;
                        flotOptions.series.lines.fill = flotChartType == FlotChartType.STACKED_LINE ? true : false;
                        flotOptions.xaxis = new FlotXAxis();
                        flotOptions.xaxis.show = true;
                        flotOptions.xaxis.ticks = xAxisTicks.ToArray();
                        flotOptions.SetColors(flotDataList.Count);
                        break;

                    case FlotChartType.PIE:
                    case FlotChartType.DONUT:
                        flotOptions.series.pie.show = true;
                        flotOptions.series.pie.innerRadius = flotChartType == FlotChartType.DONUT ? 0.3 : 0; // Size of dounut hole as decimal percent
                        flotOptions.SetColors(flotDataList.Count);
                        break;

                    case FlotChartType.FUNNEL:
                    case FlotChartType.PYRAMID:
                        flotOptions.series.pyramids.show = true;
                        flotOptions.series.pyramids.active = true;
                        // The mode string selects the pyramid or funnel shape for the same slice
                        // data.
                        flotOptions.series.pyramids.mode = flotChartType == FlotChartType.PYRAMID ? "pyramid" : "funnel";
                        flotOptions.series.pyramids.label = new { show = true, align = "left", lcolor = "Black", font = "0.8em Arial" };
                        flotOptions.grid = new FlotGrid();
                        flotOptions.SetColors(flotDataList.Count);
                        break;

                    default:
                        break;
                };

                flotChartModel.flotOptions = flotOptions;
            }
            else
            {
                // if there is an error of any kind, return an empty array and null chart options.
                flotChartModel.flotData = new FlotData[] { };
            }

            // On the error path this method sets only flotAdditionalInfo and an empty flotData
            // before returning.
            return flotChartModel;
        }

        /// <summary>
        /// Converts Our CB Chart Object to a Flot Chart Object
        /// </summary>
        /// <param name="chartType">CB Chart Object</param>
        /// <param name="hasSeries">Whether the chart has more than one series</param>
        /// <returns></returns>
        public FlotChartType ConvertCBChartToFlotChart(Mesa.ChartType chartType, bool hasSeries)
        {
            // Any chart type not listed below stays UNKNOWN, which makes PrepareChartModel skip
            // data extraction.
            FlotChartType flotChartType = FlotChartType.UNKNOWN;

            switch (chartType)
            {
                case ChartType.Bar:
                case ChartType.Bar2:
                case ChartType.FrequencyBarChart:
                case ChartType.FrequencyBarChart2:
                case ChartType.BarBin:
                case ChartType.FrequencyBinBarChart:
                    // Vertical bar kinds split on hasSeries: multi-series data goes to MULTI_BAR's
                    // column layout, and single-series data goes to BAR's layout of one series per
                    // row.
                    flotChartType = hasSeries ? FlotChartType.MULTI_BAR : FlotChartType.BAR;
                    break;

                case ChartType.HorizontalBar:
                case ChartType.FrequencyBinBarChartHorizontal:
                case ChartType.FrequencyBinBarChartHorizontal2:
                case ChartType.HorizontalBarChart2:
                case ChartType.HorizontalFrequencyBarChart:
                case ChartType.HorizontalFrequencyBarChart2:
                    // Horizontal kinds map to MULTI_BAR whatever hasSeries says, so without series
                    // they take the single-tick MULTI_BAR layout.
                    flotChartType = FlotChartType.MULTI_BAR;
                    break;

                case ChartType.Line:
                case ChartType.Line2:
                case ChartType.FrequencyLineChart:
                case ChartType.FrequencyLineChart2:
                case ChartType.Spline:
                case ChartType.FrequencySplineChart:
                case ChartType.Binline:
                case ChartType.FrequencyBinLineChart:
                    // Line kinds become LINE when there are series and STRIP, a single-series
                    // line, when there are none.
                    flotChartType = hasSeries ? FlotChartType.LINE : FlotChartType.STRIP;
                    break;

                case ChartType.Area:
                case ChartType.StackedArea:
                case ChartType.AreaBin:
                case ChartType.StackedFrequencyBinAreaChart:
                    // Area kinds always become STACKED_LINE, which uses the multi-column layout.
                    flotChartType = FlotChartType.STACKED_LINE;
                    break;

                case ChartType.Pie:
                case ChartType.FrequencyPieChart:
                    flotChartType = FlotChartType.PIE;
                    break;

                case ChartType.Doughnut:
                case ChartType.FrequencyDoughnutChart:
                    flotChartType = FlotChartType.DONUT;
                    break;

                case ChartType.FunnelChartOpposingWileySales:
                case ChartType.PyramidChartAgedARsWileyEric:
                    flotChartType = FlotChartType.FUNNEL;
                    break;

                case ChartType.RankedBarChart:
                case ChartType.RankedFrequencyBarChart:
                case ChartType.RankedFrequencyBinBarChart:
                    // Ranked bar kinds map to PYRAMID, which sorts values in descending order
                    // before building slices.
                    flotChartType = FlotChartType.PYRAMID;
                    break;

                default:
                    break;
            }

            return flotChartType;
        }
    }
}
