/*
 * An object model that Newtonsoft.Json turns into chart configuration JSON: a type name, a
 * datasource holding chart options, categories and series, and optional extra info. Property names
 * are lowercase because they become the JSON keys. Most carry NullValueHandling.Ignore, so unset
 * values are left out of the output. Callers collect raw numbers into each FusionChartsDatum
 * through Add; AggregateData then reduces each list to one value and clears it, either per datum
 * or for a whole series through FusionChartsDataset. ChartProcessorCategory and
 * ChartProcessorSubCategory are plain grouping holders that the JSON classes here do not
 * reference.
 */
using MesaUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Models
{
    public class FusionChartsModel
    {
        /// <summary>
        /// Starts with an empty datasource and a multi-series line chart; the type string is the
        /// enum member's name. The datasource's chart options and additionalInfo stay null until
        /// set.
        /// </summary>
        public FusionChartsModel()
        {
            dataSource = new FusionChartsDatasource();
            type = FusionChartsType.MultiSeriesLine.ToString();
        }
        public FusionChartsDatasource dataSource { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Left out of the JSON while null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FusionChartsAdditionalInfo additionalInfo { get; set; }
    }

    public class FusionChartsDatasource
    {
        /// <summary>
        /// Wraps the given array as the single entry of categories, which produces the nested
        /// categories[0].category shape. Outside this class it is the only way to set categories,
        /// because the setter is private.
        /// </summary>
        public void SetCategories(FusionChartsCategory[] categories)
        {
            this.categories = new FusionChartsCategories[1];
            this.categories[0] = new FusionChartsCategories();
            this.categories[0].category = categories;
        }
        public FusionChartsChartOptions chart { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FusionChartsCategories[] categories { get; private set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FusionChartsDataset[] dataset { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FusionChartsDataset[] rawDataset { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FusionChartsDatum[] data { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FusionChartsDatum[] rawData { get; set; }
    }

    public class FusionChartsCategories
    {
        public FusionChartsCategory[] category { get; set; }
    }

    public class FusionChartsCategory
    {
        public FusionChartsCategory()
        {
            // All optional fields start null. label has no Ignore attribute, so it is written even
            // when null.
            startDate = null;
            endDate = null;
            rawLabel = null;
            isDateField = null;
        }

        public FusionChartsCategory(string label, bool isDateField = false, DateTime? start = null, DateTime? end = null)
        {
            this.label = label;
            this.startDate = start;
            this.endDate = end;
            rawLabel = null;
            // isDateField is left null rather than false, so the key is omitted from the JSON
            // unless the category is marked as a date.
            this.isDateField = null;
            if(isDateField)
            {
                this.isDateField = true;
            }
        }
        public string label { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? startDate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? endDate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object rawLabel { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? isDateField { get; set; }
    }

    public class FusionChartsDataset
    {
        public FusionChartsDataset()
        {
            startDate = null;
            endDate = null;
            measureRole = null;
            rawSeriesName = null;
        }

        /// <summary>
        /// Fills data with dataSize empty datums so callers can Add values by index right away. A
        /// size of 0 gives an empty array; a negative size throws OverflowException when the array
        /// is created. measureRole is omitted from the JSON when left null.
        /// </summary>
        public FusionChartsDataset(string seriesName, int dataSize, CBChartMeasureRole measureRole = null, DateTime? start = null, DateTime? end = null)
        {
            this.seriesName = seriesName;
            rawSeriesName = null;
            data = new FusionChartsDatum[dataSize];
            startDate = start;
            endDate = end;
            this.measureRole = measureRole;

            if (dataSize > 0)
            {
                //just initalize it for now
                for (int i = 0; i < dataSize; i++)
                {
                    data[i] = new FusionChartsDatum();
                }
            }
        }

        public string seriesName { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string rawSeriesName { get; set; }
        public FusionChartsDatum[] data { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? startDate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? endDate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CBChartMeasureRole measureRole { get; set; }

        /// <summary>
        /// Reduces every datum with the chosen aggregate and returns the sum of the results. For
        /// example, with Average and datums holding [1, 3] and [5], it returns 2 + 5 = 7. Each
        /// datum's value list is cleared along the way, so a second call finds empty lists and
        /// resets every datum to 0. data must not be null, and the parameterless constructor leaves
        /// it null.
        /// </summary>
        public double AggregateData(CBChartMeasureAggregates aggEnumVal)
        {
            double dataAgg = 0.0;
            foreach (FusionChartsDatum d in this.data)
            {
                double temp = d.AggregateData(aggEnumVal);
                dataAgg += temp;
            }
            return dataAgg;
        }

        /// <summary>
        /// Copies each datum through FusionChartsDatum.Clone, so changes to the copy's datums don't
        /// reach the original; measureRole is shared by reference. A null or empty data array
        /// becomes a zero-length array.
        /// </summary>
        public FusionChartsDataset Clone()
        {
            FusionChartsDataset retVal = this;
            FusionChartsDataset newObj = new FusionChartsDataset();
            newObj.seriesName = retVal.seriesName;
            newObj.rawSeriesName = retVal.rawSeriesName;
            newObj.startDate = retVal.startDate;
            newObj.endDate = retVal.endDate;
            newObj.measureRole = retVal.measureRole;

            if (retVal.data != null && retVal.data.Length > 0)
            {
                newObj.data = new FusionChartsDatum[retVal.data.Length];
                for (int i = 0; i < retVal.data.Length; i++)
                {
                    newObj.data[i] = retVal.data[i].Clone();
                }
            }
            else
            {
                newObj.data = new FusionChartsDatum[0];
            }


            return newObj;
        }
    }

    /// <summary>
    /// Groups sub categories under a named, dated category; SubCategories starts empty.
    /// </summary>
    public class ChartProcessorCategory
    {
        public ChartProcessorCategory(string categoryName, DateTime date)
        {
            this.CategoryName = categoryName;
            this.Date = date;
            SubCategories = new List<ChartProcessorSubCategory>();
        }
        public string CategoryName { get; set; }
        public DateTime Date { get; set; }
        public List<ChartProcessorSubCategory> SubCategories { get; set; }
    }

    public class ChartProcessorSubCategory
    {
        /// <summary>
        /// Without a date, Date is DateTime.MinValue; without a measure, Measure stays null.
        /// </summary>
        public ChartProcessorSubCategory(string categoryName, CBChartMeasureRole measure = null, DateTime? date = null)
        {
            this.Name = categoryName;
            MeasureValues = new List<double>();
            this.Date = date.HasValue ? date.Value : DateTime.MinValue;
            if (measure != null)
            {
                this.Measure = measure;
            }
        }

        /// <summary>
        /// Appends one raw value; nothing in this class aggregates these lists.
        /// </summary>
        public void Add(double measureVal)
        {
            MeasureValues.Add(measureVal);
        }

        public string Name { get; set; }
        public DateTime Date { get; set; }
        public CBChartMeasureRole Measure { get; set; }
        public List<double> MeasureValues { get; set; }
    }

    public class FusionChartsDatum
    {
        public FusionChartsDatum()
        {

        }

        /// <summary>
        /// Always sets index. isDateField ends up true or null, never false, so datums not marked
        /// as dates omit the key.
        /// </summary>
        public FusionChartsDatum(string label, int index, bool isDateField = false)
        {
            this.label = label;
            this.index = index;
            rawLabel = null;
            this.isDateField = null;
            if (isDateField)
            {
                this.isDateField = true;
            }
        }

        /// <summary>
        /// Returns a new one-element array holding this same instance, not a copy.
        /// </summary>
        public FusionChartsDatum[] ToArray()
        {
            return new FusionChartsDatum[] { this };
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object value { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string label { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string rawLabel { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? showValue { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? index { get; set; }
        /// <summary>
        /// Has no Ignore attribute, so it is always written to the JSON; it is 0 until
        /// AggregateData runs.
        /// </summary>
        public double doubleValue { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<double> valuesList { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? isDateField { get; set; }

        /// <summary>
        /// Creates the list on first use, so a datum that never receives a value keeps valuesList
        /// null and out of the JSON.
        /// </summary>
        public void Add(double val)
        {
            if(valuesList == null)
            {
                valuesList = new List<double>();
            }
            valuesList.Add(val);
        }

        /// <summary>
        /// Reduces valuesList to one number: Average, Minimum and Maximum do what they name, and
        /// Sum, None or any other value gives the sum. A null or empty list yields 0. The result is
        /// stored in doubleValue and, as a string, in value.
        /// </summary>
        public double AggregateData(CBChartMeasureAggregates aggEnumVal)
        {
            double aggVal = 0.0;
            if(valuesList != null && valuesList.Count > 0)
            {
                switch(aggEnumVal)
                {
                    case CBChartMeasureAggregates.Average:
                        aggVal = valuesList.Average();
                        break;
                    case CBChartMeasureAggregates.Minimum:
                        aggVal = valuesList.Min();
                        break;
                    case CBChartMeasureAggregates.Maximum:
                        aggVal = valuesList.Max();
                        break;
                    case CBChartMeasureAggregates.Sum:
                    case CBChartMeasureAggregates.None:
                    default:
                        aggVal = valuesList.Sum();
                        break;

                }
            }
            this.doubleValue = aggVal;
            // Whole numbers print with no decimals and others with two, using the current culture:
            // 4.0 gives "4" and 2.5 gives "2.50".
            var format = aggVal % 1 == 0 ? "F0" : "F2";
            this.value = aggVal.ToString(format);
            valuesList = null; //no need to store this as a json object anymore after aggregation
            // A zero result turns showValue off; a non-zero result leaves showValue as it was.
            if (aggVal == 0)
                this.showValue = false;
            return aggVal;
        }

        /// <summary>
        /// Copies only the scalar fields. valuesList is not copied, so cloning before AggregateData
        /// drops the raw values.
        /// </summary>
        public FusionChartsDatum Clone()
        {
            FusionChartsDatum retVal = new FusionChartsDatum();
            FusionChartsDatum dataRef = this;
            retVal.value = dataRef.value;
            retVal.doubleValue = dataRef.doubleValue;
            retVal.showValue = dataRef.showValue;
            retVal.index = dataRef.index;
            retVal.isDateField = dataRef.isDateField;
            retVal.label = dataRef.label;
            retVal.rawLabel = dataRef.rawLabel;

            return retVal;
        }
    }

    public class FusionChartsChartOptions
    {
        /// <summary>
        /// Turns labels, legend and values on and rotation and slanting off. These non-null
        /// defaults are always written, while the text options and the remaining flags stay null
        /// and are omitted.
        /// </summary>
        public FusionChartsChartOptions()
        {
            showLabels = true;
            showLegend = true;
            rotateLabels = false;
            slantLabels = false;
            showValues = true;
            minPlotHeightForValue = 50;
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string caption { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string subCaption { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string xAxisName { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string yAxisName { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string numberPrefix { get; set; }      
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? showLabels { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? useDataPlotColorForLabels { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? showLegend { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? rotateLabels { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? slantLabels { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? showValues { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? minPlotHeightForValue { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? streamlinedData { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? showPercentValues { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? drawAnchors { get; set; }
    }

    public class FusionChartsAdditionalInfo
    {
        /// <summary>
        /// errorText starts empty and rawCategories as an empty list rather than null; objectType
        /// starts at -1.
        /// </summary>
        public FusionChartsAdditionalInfo()
        {
            this.objectType = -1;
            this.errorText = string.Empty;
            this.isMultiSeries = false;
            this.rawCategories = new List<CBKeyValuePair>();
        }
        public int objectType { get; set; }
        public string errorText { get; set; }
        public bool isMultiSeries { get; set; }
        public List<CBKeyValuePair> rawCategories { get; set; }
        public string categoryFieldName { get; set; }
        public string subCategoryFieldName { get; set; }
    }
}
