/*
 * Turns chart requests into a FusionChartsModel: a display dataset (labels, values, categories,
 * series) plus a matching raw dataset that keeps the original values. PrepareChartModelFromLegacy
 * reads two DataTables, where the first column holds labels and the other columns hold values.
 * PrepareChartModel reads a CBChartModel whose BasicObject records are grouped into categories
 * (optionally continuous date buckets) and series, then aggregated per slot. Both routes stop at
 * an empty data array when the chart type is Default. The BuildErrorModel overloads return a model
 * that carries only error text. _objectPluralName is the one piece of instance state:
 * PrepareChartModel sets it and GetMeasureLabel reads it, so each call on a shared instance
 * replaces the plural name used for count labels.
 */
using Mesa;
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Domain
{
    public class FusionChartsProcessor
    {
        //Size of category list where we switch to scrollable charts (except pie)
        private const int _sizeSwitchToScroll = 20;

        //Size of category list where we hide anchors on line (spline) charts
        private const int _sizeHideAnchorsOnSplineTypes = 10;

        //Label for unique total row for stacked or 100% stacked multi series charts
        private const string _uniqueTotalWorkingLabel = "Unique_Total_Label";

        //Label for total row for stacked or 100% stacked multi series charts
        private const string _multiSeriesTotalLabelUnique = "Totals";

        //Label for totals row line dataset
        private const string _singleSeriesTotalLabel = "Total";

        //Label for a totals line if */* turned off the null values for pie-like charts
        private const string _multiSeriesTotalLabel = "Totals";

        //Field Id if field is a count field
        private const string _countFieldId = "-1";

        //Label for empty values
        private const string _labelNone = "None";

        //Value used in the data for empty values
        private const string _noneValue = "*CBNone*";

        //Object plural name 
        private string _objectPluralName;

        //Stacked chart types that might need field names changed to series name
        private readonly List<FusionChartsType> _stackedTypes = new List<FusionChartsType>
        {
            FusionChartsType.StackedArea2D,
            FusionChartsType.StackedBar2D,
            FusionChartsType.StackedColumn2D,
            FusionChartsType.MSStackedColumn2D,
            FusionChartsType.ScrollStackedBar2D,
            FusionChartsType.ScrollStackedColumn2D,
            FusionChartsType.ScrollMSStackedColumn2D,
        };

        //FusionChart types that might need chart object switched to scroll (only in horizontal mode)
        private readonly List<FusionChartsType> _barTypes = new List<FusionChartsType>
        {
            FusionChartsType.Bar2D,
            FusionChartsType.MSBar2D,
            FusionChartsType.ScrollBar2D,
            FusionChartsType.ScrollStackedBar2D,
            FusionChartsType.StackedBar2D,
        };

        //FusionChart scrolling types
        private readonly List<FusionChartsType> _scrollTypes = new List<FusionChartsType>() 
        {
            FusionChartsType.ScrollLine2D,
            FusionChartsType.ScrollBar2D,
            FusionChartsType.ScrollColumn2D,
            FusionChartsType.ScrollCombiDY2D,
            FusionChartsType.ScrollStackedBar2D,
            FusionChartsType.ScrollStackedColumn2D,
            FusionChartsType.ScrollMSStackedColumn2D
        };

        //FusionChart types that display like pies (labels on, legend off)
        private readonly List<FusionChartsType> _pieLikeTypes = new List<FusionChartsType>
        {
            FusionChartsType.Pie2D,
            FusionChartsType.Funnel,
            FusionChartsType.Pie3D,
            FusionChartsType.Doughnut2D,
            FusionChartsType.Pyramid,
        };

        //FusionChart types that only use Unique Dataset Totals
        private readonly List<FusionChartsType> _funnelPyramidTypes = new List<FusionChartsType>
        {
            FusionChartsType.Pyramid,
            FusionChartsType.Funnel
        };

        /// <summary>
        /// Goes through legacy chart logic and translates the chart model
        /// </summary>
        /// <param name="chartInformation"></param>
        /// <returns></returns>
        public dynamic PrepareChartModelFromLegacy(CBChartResponse chartInformation)
        {
            //Used for charts converted from legacy
            //Converts the data into the chart model and based on ChartType gathers the data for it
            FusionChartsModel result = new FusionChartsModel();
            result.dataSource = new FusionChartsDatasource();

            // HasSeries picks how the table is read. In multi-series, rows become categories and
            // value columns become series. In single series, column 0 gives labels and column 1
            // gives values, unless the type is stacked.
            bool MultiSeries = chartInformation.ChartSettings.HasSeries;

            string xAxisName = string.Empty, yAxisName = string.Empty;
            // xAxisName and yAxisName are still empty strings when this object is built, so the
            // axis names sent from this path are empty. The legend starts off, and
            // ConfigurePieLikeTypes may turn labels on for pie-like types.
            result.dataSource.chart = new FusionChartsChartOptions
            {
                caption = chartInformation.ChartSettings.ChartName,
                xAxisName = xAxisName,
                yAxisName = yAxisName,
                showLegend = false,
                rotateLabels = true,
                slantLabels = true
            };

            result.additionalInfo = new FusionChartsAdditionalInfo
            {
                objectType = chartInformation.ChartSettings.ObjectType,
                errorText = chartInformation.ChartSettings.ErrorText,
                isMultiSeries = MultiSeries
            };

            // Legacy ChartType values with no mapping come back as FusionChartsType.Default, which
            // sends the request to the empty-data branch at the end of the method instead of
            // building datasets.
            FusionChartsType incomingChartType = ConvertCBChartToFusionCharts(chartInformation.ChartSettings.ChartType, MultiSeries);

            // Both conditions must hold to build data: a mapped chart type and no error text
            // carried over from ChartSettings.
            if (incomingChartType != FusionChartsType.Default && string.IsNullOrEmpty(result.additionalInfo.errorText))
            {
                DataTable dt = chartInformation.ChartDataTable;
                DataTable rawDt = chartInformation.ChartRawDataTable;

                ConfigurePieLikeTypes(ref result, incomingChartType);

                // For spline types only, this reads the row count of dt. More than ten rows turns
                // off anchors and value labels.
                ConfigureSplineType(dt, ref result, incomingChartType);

                // result.type holds the enum's description string, not the enum itself, so
                // consumers compare against GetEnumDescription() output.
                result.type = incomingChartType.GetEnumDescription();

                //Used to catch if the chart should actually be multi or not and if it's a stacked chart with only one series
                bool isStacked = _stackedTypes.Contains(incomingChartType);
                // foreach over DataColumnCollection gives no index, so colNum counts columns by
                // hand. Column 0 is always treated as the label column and every later column as a
                // value column.
                int colNum = 0;
                int rowCount = 0;

                bool isCBNone;

                // There are two layouts. Take columns [Status, Open, Closed] and rows A and B. In
                // stacked single series, the table is transposed: rows A and B become datasets and
                // Open and Closed become categories, so dataset A holds [A.Open, A.Closed].
                // Otherwise, A and B become categories and Open and Closed become datasets.
                if (MultiSeries || isStacked)
                {
                    // The fc* and category lists are scratch buffers reused across columns;
                    // ToArray copies them into each dataset, so clearing them later does not
                    // change data already stored.
                    List<FusionChartsDataset> datasets = new List<FusionChartsDataset>();
                    List<FusionChartsDataset> rawDatasets = new List<FusionChartsDataset>();
                    FusionChartsDataset fcDataset = new FusionChartsDataset();
                    FusionChartsDataset rawFcDataset = new FusionChartsDataset();
                    List<FusionChartsCategory> categories = new List<FusionChartsCategory>();
                    List<FusionChartsDatum> categoryData = new List<FusionChartsDatum>();
                    List<FusionChartsDatum> rawCategoryData = new List<FusionChartsDatum>();

                    foreach (DataColumn dataTableColumn in dt.Columns)
                    {
                        if (isStacked && !MultiSeries)
                        {
                            // Column 0 is visited first, and it creates one dataset per row in row
                            // order. The later columns rely on that: they fetch datasets by the
                            // same row position.
                            if (colNum == 0)
                            {
                                rowCount = 0;

                                foreach (DataRow row in dt.Rows)
                                {
                                    fcDataset = new FusionChartsDataset
                                    {
                                        seriesName = ParseLabel(row, colNum, out isCBNone)
                                    };

                                    datasets.Add(fcDataset);
                                    rowCount++;
                                }
                            }
                            else
                            {
                                // An empty column name, or one equal to the *CBNone* marker, is
                                // shown as "None". This column name becomes a category in the
                                // transposed layout.
                                string seriesName = string.IsNullOrEmpty(dataTableColumn.ColumnName) || dataTableColumn.ColumnName == _noneValue ? _labelNone : dataTableColumn.ColumnName;

                                categories.Add(new FusionChartsCategory(seriesName, false, null, null));

                                rowCount = 0;

                                foreach (DataRow row in dt.Rows)
                                {
                                    // datasets[rowCount] assumes dt.Rows is iterated in the same
                                    // order and with the same count as in the column 0 pass;
                                    // otherwise rows pair with the wrong series.
                                    fcDataset = datasets[rowCount];

                                    // Each value column appends one datum per dataset. The buffer
                                    // is refilled with the dataset's existing data plus the new
                                    // datum, then copied back. Dataset A grows from [Open] to
                                    // [Open, Closed] after the second value column.
                                    categoryData.Clear();
                                    if (fcDataset.data != null)
                                    {
                                        categoryData.AddRange(fcDataset.data);
                                    }
                                    categoryData.Add(ParseDatumValue(row, colNum));

                                    fcDataset.data = categoryData.ToArray();

                                    rowCount++;
                                }
                            }
                        }
                        else
                        {
                            if (colNum == 0)
                            {
                                rowCount = 0;

                                foreach (DataRow row in dt.Rows)
                                {
                                    // In the non-transposed layout, column 0 supplies one category
                                    // per row through ParseLabel, so empty or *CBNone* labels show
                                    // as "None" and date-like text becomes a short date.
                                    categories.Add(new FusionChartsCategory(ParseLabel(row, colNum, out isCBNone), false, null, null));
                                    rowCount++;
                                }
                            }
                            else
                            {
                                // Each value column becomes its own series. Its data array has one
                                // datum per row, in the same order as the categories built from
                                // column 0.
                                fcDataset = new FusionChartsDataset();
                                categoryData.Clear();
                                fcDataset.seriesName = string.IsNullOrEmpty(dataTableColumn.ColumnName) || dataTableColumn.ColumnName == _noneValue ? _labelNone : dataTableColumn.ColumnName;

                                rowCount = 0;

                                foreach (DataRow row in dt.Rows)
                                {
                                    categoryData.Add(ParseDatumValue(row, colNum));
                                    rowCount++;
                                }

                                fcDataset.data = categoryData.ToArray();

                                datasets.Add(fcDataset);
                            }
                        }

                        colNum++;
                    }

                    //Prep raw data set
                    colNum = 0;

                    //Did not have rawfieldnames
                    foreach (DataColumn dataTableColumn in rawDt.Columns)
                    {
                        // The raw table is read the same way but never transposed. Column names
                        // are kept as-is, without the "None" substitution, and DBNull cells become
                        // 0, so the raw values stay numeric or original.
                        if (colNum > 0)
                        {
                            rawFcDataset = new FusionChartsDataset();
                            rawCategoryData.Clear();
                            rawFcDataset.seriesName = dataTableColumn.ColumnName;

                            rowCount = 0;

                            foreach (DataRow row in rawDt.Rows)
                            {
                                rawCategoryData.Add(new FusionChartsDatum
                                {
                                    value = (row.ItemArray[colNum] == DBNull.Value) ? (object)0 : row.ItemArray[colNum]
                                });

                                rowCount++;
                            }

                            rawFcDataset.data = rawCategoryData.ToArray();

                            rawDatasets.Add(rawFcDataset);
                        }

                        colNum++;
                    }

                    // Categories, display datasets and raw datasets are written together. In the
                    // transposed layout, the raw datasets still follow column-per-series order
                    // while the display datasets follow row-per-series order.
                    result.dataSource.SetCategories(categories.ToArray());
                    result.dataSource.dataset = datasets.ToArray();
                    result.dataSource.rawDataset = rawDatasets.ToArray();
                }
                else
                {
                    // Single series reads column 0 as the label and column 1 as the value. Any
                    // further columns in dt are ignored.
                    List<FusionChartsDatum> resultCategoryData = new List<FusionChartsDatum>();
                    List<FusionChartsDatum> resultRawData = new List<FusionChartsDatum>();

                    // dt must have at least two columns here; with fewer, Columns[1] throws before
                    // any data is read.
                    xAxisName = dt.Columns[1].ToString();

                    rowCount = 0;

                    //Add Data
                    foreach (DataRow row in dt.Rows)
                    {
                        // ParseDatumValue stores the number as a string from double.ToString and
                        // hides the value label for zeros. So a single zero row reaches the check
                        // below as the string "0".
                        FusionChartsDatum fcDatum = ParseDatumValue(row, 1);

                        fcDatum.label = ParseLabel(row, 0, out isCBNone);

                        // index records each row's original position. The funnel and pyramid
                        // sorting below uses it to line display datums up with raw datums.
                        fcDatum.index = rowCount;

                        resultCategoryData.Add(fcDatum);

                        rowCount++;
                    }

                    // value is held as a string here, so the check compares text. It only triggers
                    // when there is exactly one datum.
                    if (resultCategoryData.Count == 1 && resultCategoryData[0].value.ToString() == "0")
                    {
                        //Fusion charts doesn't show any data if there's only a single"0" as datum in the data.  Replace with "1" for
                        //display purposes
                        resultCategoryData[0].value = "1";
                    }

                    rowCount = 0;

                    //Raw data has no None values; each row should be truly unique
                    foreach (DataRow row in rawDt.Rows)
                    {
                        FusionChartsDatum datum = new FusionChartsDatum();

                        // Raw labels use the plain cell text, with no date reformatting and no
                        // "None" substitution, unlike the display label built by ParseLabel.
                        datum.label = row.ItemArray[0].ToString();
                        // The raw value is the cell object itself, not a parsed double. It keeps
                        // whatever type the raw table column holds.
                        datum.value = row.ItemArray[1];

                        datum.index = rowCount;

                        resultRawData.Add(datum);

                        rowCount++;
                    }

                    // Funnel sorts raw data largest first and Pyramid smallest first. The display
                    // list is then rebuilt in the same order by matching index. With raw values 5,
                    // 9, 2 at indexes 0, 1, 2, Funnel gives indexes 1, 0, 2, and the display data
                    // is reordered to rows 1, 0, 2.
                    if (incomingChartType == FusionChartsType.Funnel || incomingChartType == FusionChartsType.Pyramid)
                    {
                        //Sort the data list and raw data list based on the sort type
                        if (incomingChartType == FusionChartsType.Funnel)
                        {
                            // OrderBy and OrderByDescending compare value as object, so all raw
                            // values in column 1 must be of one mutually comparable type, or the
                            // sort throws.
                            resultRawData = resultRawData.OrderByDescending(x => x.value).ToList();
                        }
                        else if (incomingChartType == FusionChartsType.Pyramid)
                        {
                            resultRawData = resultRawData.OrderBy(x => x.value).ToList();
                        }

                        List<FusionChartsDatum> sortedData = new List<FusionChartsDatum>();

                        //Add them in with original index
                        for (int i = 0; i < resultRawData.Count; i++)
                        {
                            // Display and raw indexes both count rows from 0 in their own table. A
                            // raw row with no display row at that index is skipped, and a display
                            // row whose index has no raw row is dropped from sortedData.
                            FusionChartsDatum testDatum = resultCategoryData.Where(x => x.index == resultRawData[i].index).FirstOrDefault();

                            if (testDatum != null)
                            {
                                sortedData.Add(testDatum);
                            }
                        }

                        resultCategoryData = sortedData;
                    }

                    result.dataSource.data = resultCategoryData.ToArray();
                    result.dataSource.rawData = resultRawData.ToArray();
                }
            }
            else
            {
                // With no usable chart type or with error text present, the front end receives an
                // empty data array. The caption and additionalInfo still go out, so errorText can
                // be shown.
                result.dataSource.data = new FusionChartsDatum[] { };
            }

            return result;
        }

        /// <summary>
        /// Goes through chart model logic and translates the data to the chart display model
        /// </summary>
        /// <param name="chartModel"></param>
        /// <returns></returns>
        public dynamic PrepareChartModel(CBChartModel chartModel, string objectPluralName)
        {
            // Validation happens before any work. The three checks throw plain Exceptions for a
            // null model, a missing category FieldId, or an empty MeasuredBy list, which later
            // code indexes at [0] without further checks.
            if (chartModel == null)
            {
                throw new Exception("The chart model was invalid.");
            }
            if (chartModel.Category == null || string.IsNullOrEmpty(chartModel.Category.FieldId))
            {
                throw new Exception("The chart has no Category.");
            }
            if (NorleNiaBase.CollectionIsNullOrEmpty(chartModel.MeasuredBy))
            {
                throw new Exception("The chart has no Measure By field.");
            }

            FusionChartsModel result = new FusionChartsModel();
            result.dataSource = new FusionChartsDatasource();

            //Plural object name used for getting a measure label of count 
            _objectPluralName = objectPluralName;

            // The axis names are filled only when chartModel.Data has rows. With no data, the
            // chart options keep no axis names.
            string xAxisName = string.Empty,
                   yAxisName = string.Empty;

            // dateInterval and dateIntervalFrequency describe the bucket width once a date field
            // is chosen. Day frequency is deliberately not bucketed: such values stay one category
            // per distinct label.
            ChartDateFrequency dateInterval = ChartDateFrequency.None;
            int dateIntervalFrequency = 0;
            bool isCategoryADate = false;
            bool isSubCategoryADate = false;

            result.dataSource.chart = new FusionChartsChartOptions
            {
                caption = chartModel.ChartName,
                showLegend = false,
                rotateLabels = true,
                slantLabels = true
            };
            result.additionalInfo = new FusionChartsAdditionalInfo
            {
                objectType = chartModel.ObjectType,
                isMultiSeries = chartModel.IsMultiSeries,
                categoryFieldName = chartModel.Category.FieldName
            };
            // SubCategory is dereferenced only behind HasSubCategory. The same guard protects
            // every later SubCategory access.
            if (chartModel.HasSubCategory)
            {
                result.additionalInfo.subCategoryFieldName = chartModel.SubCategory.FieldName;
            }
            // This path takes the FusionCharts type directly from the model, with no legacy
            // conversion and no spline or pie-like adjustments. The display flags come straight
            // from the model's Show* settings.
            FusionChartsType fcChartType = chartModel.ChartTypeEnum;

            if (fcChartType != FusionChartsType.Default && string.IsNullOrEmpty(result.additionalInfo.errorText))
            {
                result.dataSource.chart.showLabels = chartModel.ShowLabels;
                result.dataSource.chart.showLegend = chartModel.ShowLegend;
                result.dataSource.chart.drawAnchors = chartModel.ShowAnchors;
                result.dataSource.chart.showValues = chartModel.ShowDataLabels;
                result.type = fcChartType.GetEnumDescription();
                // Unique totals apply only to StackedColumn2D with ShowTotalsRow set. They are
                // detected by comparing description strings, so other stacked types never get a
                // totals category.
                bool showUniqueTotals = (result.type == FusionChartsType.StackedColumn2D.GetEnumDescription() && chartModel.ShowTotalsRow);
                // DateTime.MinValue serves as the "not yet seen" marker for the date range. A real
                // value equal to MinValue would look unset.
                DateTime earliestDate = DateTime.MinValue;
                DateTime latestDate = DateTime.MinValue;
                List<FusionChartsCategory> categories = new List<FusionChartsCategory>();
                // keyValuePairs pairs each displayed category label with the value to send back
                // for it (an ISO date, the label, or *CBNone*). It is published as rawCategories
                // in the multi-series branch.
                List<CBKeyValuePair> keyValuePairs = new List<CBKeyValuePair>();
                List<FusionChartsDatum> categoryData = new List<FusionChartsDatum>();
                List<FusionChartsDatum> rawCategoryData = new List<FusionChartsDatum>();
                List<FusionChartsDataset> datasets = new List<FusionChartsDataset>();
                List<FusionChartsDataset> rawDatasets = new List<FusionChartsDataset>();


                bool isNoneCategory = false;

                // The category's date setting wins. The sub-category is only considered as a date
                // when the category is not one, so at most one of the two flags is true. A missing
                // DateFrequencyInterval counts as 1.
                if (chartModel.Category.DateFrequency != ChartDateFrequency.None && chartModel.Category.DateFrequency != ChartDateFrequency.Day)
                {
                    dateInterval = chartModel.Category.DateFrequency;
                    dateIntervalFrequency = (chartModel.Category.DateFrequencyInterval.HasValue) ? chartModel.Category.DateFrequencyInterval.Value : 1;
                    isCategoryADate = true;
                }
                else if (chartModel.HasSubCategory)
                {
                    if (chartModel.SubCategory.DateFrequency != ChartDateFrequency.None && chartModel.SubCategory.DateFrequency != ChartDateFrequency.Day)
                    {
                        dateInterval = chartModel.SubCategory.DateFrequency;
                        dateIntervalFrequency = (chartModel.SubCategory.DateFrequencyInterval.HasValue) ? chartModel.SubCategory.DateFrequencyInterval.Value : 1;
                        isSubCategoryADate = true;
                    }
                }

                FusionChartsDataset fcDataset;

                if (!NorleNiaBase.CollectionIsNullOrEmpty(chartModel.Data))
                {
                    // For each record, this takes the DisplayValue of the first field whose
                    // FieldId matches the category, or null if there is none. Distinct keeps
                    // first-seen order, so categories appear in data order until date bucketing
                    // replaces them.
                    List<string> uniqueLabelList = chartModel.Data.Select(x => x.Fields.Where(y => y.FieldId == chartModel.Category.FieldId).Select(y => y.DisplayValue).FirstOrDefault()).Distinct().ToList();

                    List<string> dateCheckLabels = new List<string>();

                    int index = 0;

                    foreach (string categoryString in uniqueLabelList)
                    {
                        // FormatLabel returns the *CBNone* marker rather than "None" for empty
                        // values. Lookups by label later in the method match on the marker, and it
                        // is converted to "None" only at the end.
                        string label = FormatLabel(categoryString, out isNoneCategory);

                        // ParseDate returns MinValue for text that doesn't parse, so isDateParsed
                        // is false and that label is handled as plain text even on a date
                        // category.
                        DateTime labelDate = (isCategoryADate) ? ParseDate(categoryString) : DateTime.MinValue;

                        bool isDateParsed = (labelDate != DateTime.MinValue);

                        // These per-value categories have no start or end dates. On a date
                        // category they are thrown away and replaced by bucket categories below,
                        // after the date range has been gathered.
                        categories.Add(new FusionChartsCategory(label, isDateParsed, null, null));

                        if (!chartModel.IsMultiSeries)
                        {
                            // In single series, each category gets a display datum and a raw datum
                            // with the same index. That shared index is how raw values are found
                            // again during aggregation.
                            categoryData.Add(new FusionChartsDatum(label, index, isDateParsed));
                        }

                        if (isDateParsed)
                        {
                            // This tracks the earliest and latest parsed category dates. They give
                            // the first and last bucket for date grouping.
                            if (earliestDate == DateTime.MinValue || DateTime.Compare(labelDate, earliestDate) < 0)
                            {
                                earliestDate = labelDate;
                            }
                            if (latestDate == DateTime.MinValue || DateTime.Compare(latestDate, labelDate) < 0)
                            {
                                latestDate = labelDate;
                            }

                            // For dates, the key is the formatted label and the value is the ISO
                            // string of the exact parsed date.
                            keyValuePairs.Add(new CBKeyValuePair(label, labelDate.ToIsoString()));

                            if (!chartModel.IsMultiSeries)
                            {
                                rawCategoryData.Add(new FusionChartsDatum(labelDate.ToIsoString(), index, isDateParsed));
                            }
                        }
                        else
                        {
                            //Parsing Label Logic Above - If Text "*CBNone*" - reassign to label "None" and set flag
                            if (isNoneCategory)
                            {
                                keyValuePairs.Add(new CBKeyValuePair(_labelNone, _noneValue));
                            }
                            else
                            {
                                keyValuePairs.Add(new CBKeyValuePair(label, label));
                            }

                            if (!chartModel.IsMultiSeries)
                            {
                                rawCategoryData.Add(new FusionChartsDatum(label, index, isDateParsed));
                            }
                        }

                        index++;
                    }

                    //If it's a date, group them together
                    if (isCategoryADate)
                    {
                        //each category will have the range start dates and end dates calculated
                        //then use those to compare to the incoming data
                        DateTime earliestDateStartDate = GetRangeStart(earliestDate, dateInterval);
                        // The None check must run before the lists are cleared. Any empty value
                        // was labelled with the *CBNone* marker by FormatLabel, and it gets its
                        // own category again after the buckets.
                        bool hasNoneCategory = categories.Any(x => x.label == _noneValue);

                        categories.Clear();
                        keyValuePairs.Clear();

                        if (!chartModel.IsMultiSeries)
                        {
                            categoryData.Clear();
                            rawCategoryData.Clear();
                        }

                        index = 0;
                        // If no category value parsed as a date, earliestDate is still MinValue.
                        // GetRangeStart then yields MinValue, and AddToDate returns MinValue for
                        // it, so the loop stops at once and only a None category, if any, remains.
                        while (DateTime.Compare(earliestDateStartDate, latestDate) <= 0)
                        {
                            DateTime nextStartDate = AddToDate(earliestDateStartDate, dateIntervalFrequency, dateInterval);

                            // AddToDate returns MinValue for a non-positive interval or an
                            // unhandled unit, which never advances past the current start. This
                            // break is what prevents an endless loop in those cases.
                            if (DateTime.Compare(nextStartDate, earliestDateStartDate) <= 0)
                            {
                                break;
                            }

                            string label = GetLabelForDateInterval(dateInterval, earliestDateStartDate);

                            // Each bucket's start is inclusive and its end (the next start)
                            // exclusive. Records are later matched with startDate <= date <
                            // endDate, so a date on a boundary lands in the later bucket.
                            categories.Add(new FusionChartsCategory(label, true, earliestDateStartDate, nextStartDate));

                            keyValuePairs.Add(new CBKeyValuePair(label, earliestDateStartDate.ToIsoString()));

                            if (!chartModel.IsMultiSeries)
                            {
                                categoryData.Add(new FusionChartsDatum(label, index, true));
                                rawCategoryData.Add(new FusionChartsDatum(earliestDateStartDate.ToIsoString(), index, true));
                            }

                            earliestDateStartDate = nextStartDate;

                            index++;
                        }

                        if (hasNoneCategory)
                        {
                            // The None category goes after the date buckets and keeps the marker
                            // as its label, so records with an empty category still find it by
                            // name. Its display datum uses the marker and its raw datum "None".
                            categories.Add(new FusionChartsCategory(_noneValue, false, null, null));

                            keyValuePairs.Add(new CBKeyValuePair(_labelNone, _noneValue));

                            if (!chartModel.IsMultiSeries)
                            {
                                categoryData.Add(new FusionChartsDatum(_noneValue, index, false));
                                rawCategoryData.Add(new FusionChartsDatum(_labelNone, index, false));
                            }

                            index++;
                        }
                    }

                    if (showUniqueTotals)
                    {
                        // The totals category is added after the date buckets and None, so it is
                        // always the last slot. The code that fills totals after aggregation
                        // depends on that.
                        categories.Add(new FusionChartsCategory(_multiSeriesTotalLabelUnique, false, null, null));
                        keyValuePairs.Add(new CBKeyValuePair(_multiSeriesTotalLabel, _multiSeriesTotalLabel));

                        if (!chartModel.IsMultiSeries)
                        {
                            //Add in the totals field for now to calculate
                            categoryData.Add(new FusionChartsDatum(_uniqueTotalWorkingLabel, index, false));
                            //for single series, assign the unique total label right away - don't need to wait till multi to set the totals
                            rawCategoryData.Add(new FusionChartsDatum(_singleSeriesTotalLabel, index, false));
                            index++;
                        }
                    }

                    // datasetIndex is taken after every category, including totals, has been
                    // added. Each dataset is built with this count, and later data-slot lookups
                    // are bounded by data.Length.
                    int datasetIndex = categories.Count;

                    if (chartModel.IsMultiSeries)
                    {
                        if (chartModel.HasSubCategory)
                        {
                            // With a sub-category, each distinct sub-category display value
                            // becomes one series. All of them use only MeasuredBy[0], so extra
                            // measures are ignored on this path.
                            dateCheckLabels = chartModel.Data.Select(x => x.Fields.Where(y => y.FieldId == chartModel.SubCategory.FieldId).Select(y => y.DisplayValue).FirstOrDefault()).Distinct().ToList();                           

                            foreach (string label in dateCheckLabels)
                            {
                                string seriesName = FormatLabel(label, out isNoneCategory);
                                DateTime datasetFormattedDate = DateTime.MinValue;

                                //uses measure of the first measured by
                                fcDataset = new FusionChartsDataset(seriesName, datasetIndex, chartModel.MeasuredBy[0]);

                                //if the sub cat is a date, collect the start dates from the data to later format
                                if (isSubCategoryADate)
                                {
                                    // The same earliestDate and latestDate variables are reused
                                    // for sub-category dates. This is sound because the category
                                    // is never a date when isSubCategoryADate is true, so the two
                                    // ranges never mix.
                                    datasetFormattedDate = ParseDate(label);

                                    if (datasetFormattedDate != DateTime.MinValue)
                                    {
                                        if (earliestDate == DateTime.MinValue || DateTime.Compare(datasetFormattedDate, earliestDate) < 0)
                                        {
                                            earliestDate = datasetFormattedDate;
                                        }
                                        if (latestDate == DateTime.MinValue || DateTime.Compare(latestDate, datasetFormattedDate) < 0)
                                        {
                                            latestDate = datasetFormattedDate;
                                        }

                                    }
                                }

                                //If the field is a None value for display, assign the empty data string to match the incoming __*CBNone*__ value
                                if (isNoneCategory)
                                {
                                    // The marker rawSeriesName lets an empty sub-category series
                                    // send *CBNone* back for that series. Its seriesName is the
                                    // marker until the final rename to "None".
                                    fcDataset.rawSeriesName = _noneValue;
                                }

                                datasets.Add(fcDataset);
                            }

                            //If the sub cat was dates, datasetFormattedDate should have the earliest and latest dates
                            if (isSubCategoryADate)
                            {
                                // This mirrors the category bucketing. Distinct sub-category dates
                                // are replaced by continuous date-range series, each carrying its
                                // start and end dates and an ISO rawSeriesName, with an
                                // empty-value series re-added last.
                                DateTime earliestDateStartDate = GetRangeStart(earliestDate, dateInterval);
                                bool hasNoneDataset = datasets.Any(x => x.seriesName == _noneValue);

                                datasets.Clear();

                                while (DateTime.Compare(earliestDateStartDate, latestDate) <= 0)
                                {
                                    DateTime nextStartDate = AddToDate(earliestDateStartDate, dateIntervalFrequency, dateInterval);

                                    if (DateTime.Compare(nextStartDate, earliestDateStartDate) <= 0)
                                    {
                                        break;
                                    }

                                    fcDataset = new FusionChartsDataset(GetLabelForDateInterval(dateInterval, earliestDateStartDate), datasetIndex, chartModel.MeasuredBy[0], earliestDateStartDate, nextStartDate);

                                    fcDataset.rawSeriesName = earliestDateStartDate.ToIsoString();

                                    datasets.Add(fcDataset);

                                    earliestDateStartDate = nextStartDate;
                                }

                                if (hasNoneDataset)
                                {
                                    fcDataset = new FusionChartsDataset(_noneValue, datasetIndex, chartModel.MeasuredBy[0], null, null);

                                    fcDataset.rawSeriesName = _noneValue;

                                    datasets.Add(fcDataset);
                                }
                            }
                        }
                        else
                        {
                            // Without a sub-category, each measure becomes a series named by
                            // GetMeasureLabel. Two measures that give the same label (same field
                            // name and aggregate short name) are merged into the first one's
                            // series; dateCheckLabels is reused here as the set of labels already
                            // seen.
                            foreach (CBChartMeasureRole measureRole in chartModel.MeasuredBy)
                            {
                                string measureLabel = GetMeasureLabel(measureRole);

                                //If we had multiple things on metric, need to compress to single metric series
                                if (!dateCheckLabels.Contains(measureLabel))
                                {
                                    dateCheckLabels.Add(measureLabel);
                                    //uses measure for the dataset
                                    fcDataset = new FusionChartsDataset(measureLabel, datasetIndex, measureRole);
                                    datasets.Add(fcDataset);
                                }
                            }
                        }
                    }

                    // A multi-series chart without a sub-category leaves the y-axis name empty
                    // whatever the measure count. Each series then carries its own measure label
                    // instead.
                    xAxisName = chartModel.Category.FieldName;
                    if (chartModel.IsMultiSeries)
                    {
                        if (chartModel.HasSubCategory)
                        {
                            yAxisName = GetMeasureLabel(chartModel.MeasuredBy[0]);
                        }
                        else if (chartModel.MeasuredBy.Count > 1)
                        {
                            yAxisName = string.Empty;
                        }
                    }
                    else
                    {
                        yAxisName = GetMeasureLabel(chartModel.MeasuredBy[0]);
                    }

                    //Assign Chart Axis names
                    result.dataSource.chart.xAxisName = xAxisName;
                    result.dataSource.chart.yAxisName = yAxisName;

                    // Second pass over the records: each record's measure value is added to the
                    // slot for its category, and in multi-series also to the matching series.
                    // Aggregation happens after this loop.
                    foreach (BasicObject dataPoint in chartModel.Data)
                    {
                        // The display value is used to match a category label. The data value is
                        // kept as the raw value for that category or click-through.
                        string rawCategoryString = dataPoint.GetDisplayValue(chartModel.Category.FieldId);
                        string rawCategoryValue = dataPoint.GetDataValue(chartModel.Category.FieldId);
                        string categoryName = FormatLabel(rawCategoryString, out isNoneCategory);

                        int workingCategorizedIndex = -1;
                        double valueToUpdate = 0.0;

                        if (isCategoryADate)
                        {
                            // A record whose category doesn't parse as a date gets MinValue and
                            // matches no bucket. categoryName then stays FormatLabel's result, so
                            // empty values still reach the None category.
                            DateTime categoryDate = ParseDate(rawCategoryString);

                            //Match to formatted categories instead of the raw label to apply a correct server value instead of the formatted range
                            FusionChartsCategory dateMatchingCategory = categories.Where(x => (x.startDate.HasValue && x.endDate.HasValue && DateTime.Compare(categoryDate, x.startDate.Value) >= 0 && DateTime.Compare(categoryDate, x.endDate.Value) < 0)).FirstOrDefault();

                            if (dateMatchingCategory != null)
                            {
                                categoryName = dateMatchingCategory.label;
                                // rawCategoryValue becomes the record's own date in ISO form, not
                                // the bucket start. It is therefore the first matching record's
                                // date that ends up as the category's rawLabel.
                                rawCategoryValue = categoryDate.ToIsoString();
                            }
                        }

                        if (chartModel.IsMultiSeries)
                        {
                            // FindIndex gives -1 when the label matches no category. The guard
                            // further down then skips the value for every series.
                            workingCategorizedIndex = categories.FindIndex(x => x.label == categoryName);

                            string seriesNameToCheck = string.Empty;

                            //raw series name of the sub category
                            string rawSeriesName = string.Empty;

                            // Only the first record with a non-empty raw value sets a category's
                            // rawLabel. Later records with the same label never overwrite it.
                            if(!string.IsNullOrEmpty(rawCategoryValue) && categories.Any(x => x.label == categoryName && x.rawLabel == null))
                            {
                                categories.Where(x => x.label == categoryName).FirstOrDefault().rawLabel = rawCategoryValue;
                            }

                            if (chartModel.HasSubCategory)
                            {
                                string rawSubCategoryString = dataPoint.GetDisplayValue(chartModel.SubCategory.FieldId);
                                // rawSeriesName starts as the sub-category's data value. It is
                                // replaced by the marker for empty values, or by the record's ISO
                                // date when it falls in a date-range series.
                                rawSeriesName = dataPoint.GetDataValue(chartModel.SubCategory.FieldId);

                                seriesNameToCheck = FormatLabel(rawSubCategoryString, out isNoneCategory);

                                //If the field is a None value for display, assign the empty data string to match the incoming __*CBNone*__ value
                                if (isNoneCategory)
                                {
                                    rawSeriesName = _noneValue;
                                }

                                if (isSubCategoryADate)
                                {
                                    DateTime subCategoryDate = ParseDate(rawSubCategoryString);

                                    //Match to formatted categories instead of the raw label to apply a correct server value instead of the formatted range
                                    FusionChartsDataset dateMatchingDataset = datasets.Where(x => (x.startDate.HasValue && x.endDate.HasValue && DateTime.Compare(subCategoryDate, x.startDate.Value) >= 0 && DateTime.Compare(subCategoryDate, x.endDate.Value) < 0)).FirstOrDefault();

                                    if (dateMatchingDataset != null)
                                    {
                                        seriesNameToCheck = dateMatchingDataset.seriesName;
                                        rawSeriesName = subCategoryDate.ToIsoString();
                                    }
                                }
                            }

                            // Each record goes only to the series whose name equals the record's
                            // series name. Other series are skipped with continue.
                            foreach (FusionChartsDataset fusionDataset in datasets)
                            {
                                CBChartMeasureRole measureRole = fusionDataset.measureRole;
                                string measureFieldId = measureRole.FieldId;
                                valueToUpdate = 0;

                                //If it doesn't have a sub, use the metrics name
                                if (!chartModel.HasSubCategory)
                                {
                                    //Use the measures name here
                                    seriesNameToCheck = GetMeasureLabel(measureRole);
                                }

                                //if the measure name can get a direct match for this name, add that value to data in the right index
                                if (fusionDataset.seriesName == seriesNameToCheck)
                                {
                                    //filter out count value
                                    if (measureFieldId == _countFieldId)
                                    {
                                        // Count measures use id -1: each record contributes 1 to
                                        // its slot instead of a field value.
                                        valueToUpdate = 1;
                                    }
                                    else
                                    {
                                        valueToUpdate = dataPoint.GetDataValue(measureFieldId).ParseDouble();
                                    }

                                    //using this to pass in the raw series name to use incoming values for value clicking
                                    if (fusionDataset.rawSeriesName == null && !string.IsNullOrEmpty(rawSeriesName))
                                    {
                                        fusionDataset.rawSeriesName = rawSeriesName;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                                
                                // The value is applied only when the category was found, the slot
                                // exists within the series data, and it isn't null. Otherwise the
                                // record's value for this series is dropped.
                                if (workingCategorizedIndex >= 0 && fusionDataset.data.Length > workingCategorizedIndex && fusionDataset.data[workingCategorizedIndex] != null)
                                {
                                    // Values are collected on the datum through Add. AggregateData
                                    // reduces them after the loop using the measure's aggregate.
                                    fusionDataset.data[workingCategorizedIndex].Add(valueToUpdate);
                                }
                            }
                        }
                        else
                        {
                            // Single series reads only MeasuredBy[0]; any extra measures are not
                            // charted.
                            valueToUpdate = 0;

                            //filter out count value
                            if (chartModel.MeasuredBy[0].FieldId == _countFieldId)
                            {
                                valueToUpdate = 1;
                            }
                            else
                            {
                                valueToUpdate = dataPoint.GetDataValue(chartModel.MeasuredBy[0].FieldId).ParseDouble();
                            }

                            // FirstOrDefault returns null when no datum has this label, and the
                            // next lines dereference it. So every record's category label must
                            // match a datum built above.
                            FusionChartsDatum datumToUpdate = categoryData.FirstOrDefault(x => x.label == categoryName);

                            if (!string.IsNullOrEmpty(rawCategoryValue) && datumToUpdate.rawLabel == null)
                            {
                                datumToUpdate.rawLabel = rawCategoryValue;
                            }

                            datumToUpdate.Add(valueToUpdate);
                        }
                    }

                    if (chartModel.IsMultiSeries)
                    {
                        foreach (FusionChartsDataset dataset in datasets)
                        {
                            //Values are already combined with the aggregate applied during data build
                            double totalValue = dataset.AggregateData(dataset.measureRole.MeasureAggregate);

                            //Clear the measure role here - don't need it anymore
                            dataset.measureRole = null;

                            //Convert __*CBNone*__ to _labelNone
                            if (dataset.seriesName == _noneValue)
                            {
                                dataset.seriesName = _labelNone;
                            }

                            // Reassign the Unique Total Row to the fancy labels - this code has to happen AFTER aggregation to not mess it up.
                            if (showUniqueTotals)
                            {
                                //The last field is always the Unique Totals field
                                int uniqueTotalDataPosition = dataset.data.Length - 1;
                                if (dataset.data.Length > uniqueTotalDataPosition && dataset.data[uniqueTotalDataPosition] != null)
                                {
                                    // Whole totals print with no decimals and others with two:
                                    // 12.0 gives "12" and 12.345 gives "12.35", formatted in the
                                    // current culture.
                                    string numberFormat = (totalValue % 1 == 0) ? "F0" : "F2";
                                    dataset.data[uniqueTotalDataPosition].doubleValue = totalValue;
                                    dataset.data[uniqueTotalDataPosition].value = totalValue.ToString(numberFormat);
                                }
                            }

                            //Raw dataset keeps the original series name
                            FusionChartsDataset uniqueTotalDataset = dataset.Clone();
                            uniqueTotalDataset.seriesName = dataset.rawSeriesName;

                            rawDatasets.Add(uniqueTotalDataset);
                        }

                        //Convert the None category to _labelNone for display
                        if (categories.Any(x => x.label == _noneValue))
                        {
                            FusionChartsCategory noneCategory = categories.FirstOrDefault(x => x.label == _noneValue);
                            noneCategory.label = _labelNone;
                            noneCategory.rawLabel = _noneValue;
                        }

                        if (keyValuePairs.Any(x => x.Key == _noneValue))
                        {
                            CBKeyValuePair noneKeyValuePair = keyValuePairs.FirstOrDefault(x => x.Key == _noneValue);
                            noneKeyValuePair.Key = _labelNone;
                            noneKeyValuePair.Value = _noneValue;
                        }

                        // Multi-series output is categories, rawCategories key pairs, display
                        // series and raw series. Single-series output below uses data and rawData
                        // arrays instead.
                        result.dataSource.SetCategories(categories.ToArray());
                        result.additionalInfo.rawCategories = keyValuePairs;
                        result.dataSource.dataset = datasets.ToArray();
                        result.dataSource.rawDataset = rawDatasets.ToArray();
                    }
                    else
                    {
                        double grandTotal = 0;

                        // Every datum is reduced with MeasuredBy[0].MeasureAggregate, and the
                        // reduced values are summed into grandTotal for the optional totals bar.
                        foreach (FusionChartsDatum resultDatum in categoryData)
                        {
                            //Aggregate appropriately
                            double aggregatedValue = resultDatum.AggregateData(chartModel.MeasuredBy[0].MeasureAggregate);
                            grandTotal += aggregatedValue;

                            //Convert __*CBNone*__ to _labelNone
                            if (resultDatum.label == _noneValue)
                            {
                                resultDatum.label = _labelNone;
                            }

                            // Raw datums are matched by index, not label, and receive the numeric
                            // doubleValue. The display datum keeps its formatted value string.
                            FusionChartsDatum rawDatumValue = rawCategoryData.Where(x => x.index == resultDatum.index).FirstOrDefault();
                            if (rawDatumValue != null)
                            {
                                rawDatumValue.value = resultDatum.doubleValue;
                            }
                        }

                        if (showUniqueTotals)
                        {
                            // The placeholder datum is found by its working label and renamed to
                            // "Total". Its display value is grandTotal.ToString() with no fixed
                            // format, unlike the multi-series totals.
                            FusionChartsDatum totalResultDatum = categoryData.Where(x => x.label == _uniqueTotalWorkingLabel).FirstOrDefault();

                            if (totalResultDatum != null)
                            {
                                totalResultDatum.value = grandTotal.ToString();
                                totalResultDatum.doubleValue = grandTotal;
                                totalResultDatum.label = _singleSeriesTotalLabel;
                                
                                FusionChartsDatum totalRawResultDatum = rawCategoryData.Where(x => x.index == totalResultDatum.index).FirstOrDefault();

                                if (totalRawResultDatum != null)
                                {
                                    totalRawResultDatum.value = totalResultDatum.doubleValue;
                                }
                            }
                        }

                        // Zero is formatted with N2 in the current culture, such as "0.00" in
                        // en-US. The single-datum check only matches when the datum's value string
                        // uses that same format.
                        string noneString = (0).ToString("N2");
                        if (categoryData.Count == 1 && categoryData[0].value.ToString() == noneString)
                        {
                            //Fusion charts doesn't show any data if there's only a single"0" as datum in the data.  Replace with "1" for
                            //display purposes
                            categoryData[0].value = 1.ToString("N2");
                        }

                        result.dataSource.data = categoryData.ToArray();
                        result.dataSource.rawData = rawCategoryData.ToArray();
                    }
                }
            }
            else
            {
                result.dataSource.data = new FusionChartsDatum[] { };
            }


            return result;
        }

        /// <summary>
        /// Fills out the model.additionalInfo.errorText to send the frontend a default error message if data build fails
        /// </summary>
        /// <param name="chartInformation"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public dynamic BuildErrorModel(CBChartResponse chartInformation, string errorMessage)
        {
            // The error model sets no chart type and no data. The front end is expected to read
            // additionalInfo.errorText, which prefixes the given message with a fixed sentence.
            FusionChartsModel result = new FusionChartsModel
            {
                dataSource = new FusionChartsDatasource()
            };
            result.dataSource.chart = new FusionChartsChartOptions
            {
                caption = chartInformation.ChartSettings.ChartName
            };
            result.additionalInfo = new FusionChartsAdditionalInfo
            {
                objectType = chartInformation.ChartSettings.ObjectType,
                isMultiSeries = chartInformation.ChartSettings.HasSeries,
                errorText = $"There was a problem displaying the chart: {errorMessage}"
            };

            return result;
        }

        /// <summary>
        /// Fills out the model.additionalInfo.errorText to send the frontend a default error message if data build fails
        /// </summary>
        /// <param name="chartModel"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public dynamic BuildErrorModel(CBChartModel chartModel, string errorMessage)
        {
            // Same as the legacy overload, but the caption, object type and multi-series flag come
            // from the CBChartModel.
            FusionChartsModel result = new FusionChartsModel
            {
                dataSource = new FusionChartsDatasource()
            };
            result.dataSource.chart = new FusionChartsChartOptions
            {
                caption = chartModel.ChartName
            };
            result.additionalInfo = new FusionChartsAdditionalInfo
            {
                objectType = chartModel.ObjectType,
                isMultiSeries = chartModel.IsMultiSeries,
                errorText = $"There was a problem displaying the chart: {errorMessage}"
            };

            return result;
        }

        #region Utility Methods

        /// <summary>
        /// Use this to parse the label from the data - formats it for charts (date trimming), returns "none" if empty or flags it's the */*CBNone*/* value
        /// </summary>
        /// <param name="row"></param>
        /// <param name="colNum"></param>
        /// <param name="isCBNone"></param>
        /// <returns></returns>
        private string ParseLabel(DataRow row, int colNum, out bool isCBNone)
        {
            // Any text DateTime.TryParse accepts under the current culture is rewritten as a short
            // date before the None check. Empty text or the marker returns the display word "None"
            // with isCBNone set.
            isCBNone = false;

            string returnString = row.ItemArray[colNum].ToString();

            if (DateTime.TryParse(returnString, out DateTime dateValue))
            {
                //Format date label
                returnString = dateValue.ToShortDateString();
            }

            if (string.IsNullOrEmpty(returnString) || returnString == _noneValue)
            {
                returnString = _labelNone;
                isCBNone = true;
            }

            return returnString;
        }

        /// <summary>
        /// Same date handling as ParseLabel, but empty values come back as the marker rather than
        /// "None". PrepareChartModel matches on the marker and converts it to "None" only when the
        /// output is built.
        /// </summary>
        private string FormatLabel(string labelString, out bool isCBNone)
        {

            isCBNone = false;

            if (DateTime.TryParse(labelString, out DateTime dateValue))
            {
                //Format date label
                labelString = dateValue.ToShortDateString();
            }

            if (string.IsNullOrEmpty(labelString) || labelString == _noneValue)
            {
                labelString = _noneValue;
                isCBNone = true;
            }

            return labelString;
        }

        /// <summary>
        /// Labels also act as series identities. A field measure gives "FieldName
        /// (AggregateShortName)", falling back to FieldId when FieldName is empty, so "Amount" with
        /// "Sum" becomes "Amount (Sum)". Count measures give "Count of" plus the plural name set by
        /// the last PrepareChartModel call, or just "Count" when none is set.
        /// </summary>
        private string GetMeasureLabel(CBChartMeasureRole measureRole)
        {
            if (measureRole.FieldId != _countFieldId)
            {
                string labelName = !string.IsNullOrEmpty(measureRole.FieldName) ? measureRole.FieldName : measureRole.FieldId;

                return string.Format("{0} ({1})", labelName, measureRole.AggregateShortName);
            }
            else
            {
                if(string.IsNullOrEmpty(_objectPluralName))
                {
                    return "Count";
                }
                else
                {
                    return string.Format("Count of {0}", _objectPluralName);
                }
            }
        }

        /// <summary>
        /// Parse the string into a date or returns DateTime.MinValue if not able to parse it
        /// </summary>
        /// <param name="dataValue"></param>
        /// <returns></returns>
        private DateTime ParseDate(string dataValue)
        {
            // Parsing uses the current culture. Any failure maps to MinValue, which callers treat
            // as "not a date".
            if (DateTime.TryParse(dataValue, out DateTime resultDate))
            {
                return resultDate;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns a string indicating the date range for the valie in the specified date interval used for labeling.
        /// </summary>
        /// <param name="dateFrequency"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private string GetLabelForDateInterval(ChartDateFrequency dateFrequency, DateTime date)
        {
            // Labels depend only on the bucket start. A month-5 start under Quarter gives "Q2" and
            // its year, and Week or any other frequency falls back to the culture's short date.
            switch (dateFrequency)
            {
                case ChartDateFrequency.Month:
                    return date.ToString("MMM yyyy");
                case ChartDateFrequency.Quarter:
                    if (date.Month >= 0 && date.Month < 4)
                    {
                        return string.Format("Q1 {0}", date.ToString("yyyy"));
                    }
                    else if (date.Month >= 4 && date.Month < 7)
                    {
                        return string.Format("Q2 {0}", date.ToString("yyyy"));
                    }
                    else if (date.Month >= 7 && date.Month < 10)
                    {
                        return string.Format("Q3 {0}", date.ToString("yyyy"));
                    }
                    else
                    {
                        return string.Format("Q4 {0}", date.ToString("yyyy"));
                    }

                case ChartDateFrequency.Year:
                    return date.ToString("yyyy");

                case ChartDateFrequency.Week:
                default:
                    return date.ToShortDateString();
            }
        }

        /// <summary>
        /// Returns the starting date of a date interval 
        /// </summary>
        /// <param name="earliestDate"></param>
        /// <param name="dateFrequency"></param>
        /// <returns></returns>
        public DateTime GetRangeStart(DateTime earliestDate, ChartDateFrequency dateFrequency)
        {
            //Variable that returns the first day of the date range
            DateTime returnValue = DateTime.MinValue;

            // Every branch returns a midnight date at or before earliestDate, so the first bucket
            // always covers the earliest value.
            switch (dateFrequency)
            {
                case ChartDateFrequency.Year:
                    returnValue = new DateTime(earliestDate.Year, 1, 1);
                    break;
                case ChartDateFrequency.Quarter:
                    // Quarter() is expected to give 1 to 4, and monthStart = 3 * quarter - 2 turns
                    // quarter 3 into July (month 7).
                    int quarter = earliestDate.Quarter();
                    int monthStart = 3 * quarter - 2;
                    returnValue = new DateTime(earliestDate.Year, monthStart, 1);
                    break;
                case ChartDateFrequency.Month:
                    returnValue = new DateTime(earliestDate.Year, earliestDate.Month, 1);
                    break;
                case ChartDateFrequency.Week:
                    // Weeks start on Sunday. A Wednesday (DayOfWeek 3) steps back 3 days, and a
                    // Sunday stays put; .Date then drops the time.
                    DayOfWeek startingWeekDay = DayOfWeek.Sunday;
                    int earliestDateDay = (int)earliestDate.DayOfWeek;
                    int daysToSunday = earliestDateDay - (int)startingWeekDay;

                    returnValue = earliestDate.AddDays(-daysToSunday).Date;
                    break;
                case ChartDateFrequency.Day:
                default:
                    returnValue = earliestDate.Date;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Adds an increment to a date to find the date to use in the next grouping
        /// </summary>
        /// <param name="curDate"></param>
        /// <param name="dateInterval"></param>
        /// <param name="dateUnit"></param>
        /// <returns></returns>
        public DateTime AddToDate(DateTime curDate, int dateInterval, ChartDateFrequency dateUnit)
        {
            //Value returned to use in next grouping
            DateTime returnValue = DateTime.MinValue;

            // MinValue input, an interval of zero or less, or a unit with no case here (such as
            // None) all return MinValue. Callers stop their bucket loops on that result.
            if (curDate != DateTime.MinValue)
            {
                if (dateInterval > 0)
                {
                    switch (dateUnit)
                    {
                        case ChartDateFrequency.Year:
                            returnValue = curDate.AddYears(dateInterval);
                            break;
                        case ChartDateFrequency.Quarter:
                            // Bucket starts are always the first of a month for Month, Quarter and
                            // Year, so AddMonths never has to clamp the day. A quarter of interval
                            // 2 adds six months.
                            returnValue = curDate.AddMonths(dateInterval * 3);
                            break;
                        case ChartDateFrequency.Month:
                            returnValue = curDate.AddMonths(dateInterval);
                            break;
                        case ChartDateFrequency.Week:
                            returnValue = curDate.AddDays(dateInterval * 7);
                            break;
                        case ChartDateFrequency.Day:
                            returnValue = curDate.AddDays(dateInterval);
                            break;
                    }
                }
            }

            return returnValue;
        }

        private FusionChartsDatum ParseDatumValue(DataRow row, int colNum)
        {
            // value is stored as a culture-formatted string. Only an exact zero hides the value
            // label; the datum stays in the chart.
            double value = row.ItemArray[colNum].ParseDouble();

            FusionChartsDatum datum = new FusionChartsDatum
            {
                value = value.ToString()
            };

            if (value == 0)
            {
                datum.showValue = false;
            }

            return datum;
        }

        private FusionChartsType ConvertCBChartToFusionCharts(ChartType chartType, bool isMultiSeries)
        {
            //declare and conversion
            FusionChartsType _type = FusionChartsType.Default;

            // Stacked, pie, doughnut, funnel and pyramid types ignore isMultiSeries. The
            // percentage variants map to the same plain types, and StackedLineChart becomes
            // StackedArea2D only for multi-series, otherwise Line.
            switch (chartType)
            {
                case ChartType.Column:
                case ChartType.ColumnChart:
                case ChartType.ColumnPercentageChart:
                    _type = (isMultiSeries) ? FusionChartsType.MSColumn2D : FusionChartsType.Column2D;
                    break;

                case ChartType.Bar:
                case ChartType.BarChart:
                case ChartType.BarPercentageChart:
                    _type = (isMultiSeries) ? FusionChartsType.MSBar2D : FusionChartsType.Bar2D;
                    break;

                case ChartType.StackedColumnChart:
                case ChartType.StackedColumnPercentageChart:
                case ChartType.StackedChart:
                    _type = FusionChartsType.StackedColumn2D;
                    break;

                case ChartType.StackedBarChart:
                case ChartType.StackedBarPercentageChart:
                case ChartType.StackedBar:
                    _type = FusionChartsType.StackedBar2D;
                    break;

                case ChartType.Area:
                case ChartType.AreaChart:
                case ChartType.MultiSeriesArea:
                    _type = (isMultiSeries) ? FusionChartsType.MSArea : FusionChartsType.Area2D;
                    break;

                case ChartType.SplineArea:
                case ChartType.SplineAreaChart:
                case ChartType.AreaSplineChart:
                    _type = (isMultiSeries) ? FusionChartsType.MSSplineArea : FusionChartsType.SplineArea;
                    break;

                case ChartType.Line:
                case ChartType.LineChart:
                    _type = (isMultiSeries) ? FusionChartsType.Msline : FusionChartsType.Line;
                    break;

                case ChartType.Spline:
                case ChartType.SplineChart:
                    _type = (isMultiSeries) ? FusionChartsType.Msspline : FusionChartsType.Spline;
                    break;

                case ChartType.StackedLineChart:
                    _type = (isMultiSeries) ? FusionChartsType.StackedArea2D : FusionChartsType.Line;
                    break;

                case ChartType.SmoothLineChart:
                    _type = (isMultiSeries) ? FusionChartsType.Msspline : FusionChartsType.Spline;
                    break;
                case ChartType.PieChart:
                case ChartType.PieChartRegular:
                    _type = FusionChartsType.Pie2D;
                    break;
                case ChartType.Donut:
                case ChartType.DonutChart:
                    _type = FusionChartsType.Doughnut2D;
                    break;

                case ChartType.Funnel:
                case ChartType.FunnelChart:
                    _type = FusionChartsType.Funnel;
                    break;
                case ChartType.Pyramid:
                case ChartType.PyramidChart:
                case ChartType.Pyramid3D:
                    _type = FusionChartsType.Pyramid;
                    break;
            }

            return _type;
        }

        /// <summary>
        /// Converts column-based charts to scroll type
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="chartConfig"></param>
        /// <param name="fcChartType"></param>
        private void CheckForScrollChart(DataTable dt, ref FusionChartsModel chartConfig, ref FusionChartsType fcChartType, ref bool isMulti)
        {
            bool isConvertToScroll = false;

            bool isBarType = _barTypes.Contains(fcChartType);

            //If it's a column type and the type of chart exists, try changing it to the scrolling version
            if (!isBarType && dt.Rows.Count > _sizeSwitchToScroll)
            {
                isConvertToScroll = true;
                switch (fcChartType)
                {
                    case FusionChartsType.Line:
                    case FusionChartsType.Msline:
                    case FusionChartsType.Spline:
                    case FusionChartsType.Msspline:
                        fcChartType = FusionChartsType.ScrollLine2D;
                        break;
                    case FusionChartsType.Column2D:
                    case FusionChartsType.MSColumn2D:
                        fcChartType = FusionChartsType.ScrollColumn2D;
                        break;
                    case FusionChartsType.Area2D:
                    case FusionChartsType.MSArea:
                    case FusionChartsType.SplineArea:
                    case FusionChartsType.MSSplineArea:
                        fcChartType = FusionChartsType.ScrollCombiDY2D;
                        break;
                    case FusionChartsType.StackedColumn2D:
                        fcChartType = FusionChartsType.ScrollStackedColumn2D;
                        break;
                    case FusionChartsType.MSStackedColumn2D:
                        fcChartType = FusionChartsType.ScrollMSStackedColumn2D;
                        break;
                    default:
                        isConvertToScroll = false;
                        break;
                }
            }

            //If it's a bar type and the type of chart exists, try changing it to the scrolling version
            if (isBarType && dt.Columns.Count > _sizeSwitchToScroll)
            {
                isConvertToScroll = true;
                switch (fcChartType)
                {
                    case FusionChartsType.Bar2D:
                    case FusionChartsType.MSBar2D:
                        fcChartType = FusionChartsType.ScrollBar2D;
                        break;
                    case FusionChartsType.StackedBar2D:
                        fcChartType = FusionChartsType.ScrollStackedBar2D;
                        break;
                    default:
                        isConvertToScroll = false;
                        break;
                }
            }

            if (isConvertToScroll)
            {
                isMulti = true;
            }
        }

        /// <summary>
        /// Changes the model to turn off the legend on pie, doughnut, pyramid, and funnel charts
        /// </summary>
        /// <param name="chartConfig"></param>
        /// <param name="fcChartType"></param>
        private void ConfigurePieLikeTypes(ref FusionChartsModel chartConfig, FusionChartsType fcChartType)
        {
            // Pie, doughnut, funnel and pyramid types force labels on and the legend off. These
            // are the same values PrepareChartModelFromLegacy starts with, apart from showLabels.
            if (_pieLikeTypes.Contains(fcChartType))
            {
                chartConfig.dataSource.chart.showLabels = true;

                chartConfig.dataSource.chart.showLegend = false;
            }
        }

        /// <summary>
        /// Removes anchors if there are too many parts of the line to need them to display
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="chartConfig"></param>
        /// <param name="fcChartType"></param>
        private void ConfigureSplineType(DataTable dt, ref FusionChartsModel chartConfig, FusionChartsType fcChartType)
        {
            //If it's a spline with more than a label slot, take away the anchors
            if (fcChartType == FusionChartsType.SplineArea || fcChartType == FusionChartsType.MSSplineArea || fcChartType == FusionChartsType.Spline || fcChartType == FusionChartsType.Msspline)
            {
                // Only spline-style types are affected, and only when the table has more than ten
                // rows. Plain Line charts keep their anchors and values.
                if (dt.Rows.Count > _sizeHideAnchorsOnSplineTypes)
                {
                    chartConfig.dataSource.chart.drawAnchors = false;
                    chartConfig.dataSource.chart.showValues = false;
                }
            }
        }

        #endregion

    }

}
