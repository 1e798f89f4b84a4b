/*
 * Checks that the chart processors turn report data into chart models. A legacy DataTable response
 * becomes Flot and FusionCharts models. A CBChartModel of objects becomes a FusionCharts model
 * with date categories grouped by month. Legacy builds a fresh table on each call, so each
 * processor works on its own data. The date test also checks that an object with an empty date
 * still produces a chart within a time limit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Domain;
using Mesa;
using MesaUtilities;
using Models;
using Xunit;

namespace Tests.Domain.Rest
{
    public class ChartTests
    {
        // a legacy chart with a series: one column of categories, one column per series
        private static CBChartResponse Legacy(ChartType chartType)
        {
            var table = new DataTable();
            table.Columns.Add("Attorney");
            table.Columns.Add("Open", typeof(int));
            // This column comes out as a series labelled None in both the Flot and the
            // FusionCharts model.
            table.Columns.Add("*CBNone*", typeof(int));
            table.Rows.Add("Smith", 3, 1);
            table.Rows.Add("Jones", 2, 0);
            return new CBChartResponse
            {
                ChartDataTable = table,
                ChartRawDataTable = table.Copy(),
                ChartSettings = new MesaChartSettingsBase { ChartName = "Matters", ChartType = chartType, HasSeries = true, ObjectType = 1001 }
            };
        }

        [Fact]
        public void LegacySeriesDataMakeFlotAndFusionChartModels()
        {
            var flot = (FlotChartModel)new FlotChartProcessor().PrepareChartModel(Legacy(ChartType.Bar));

            Assert.Equal("MULTI_BAR", flot.flotAdditionalInfo.chartType);
            Assert.Equal(new[] { "Open", "None" }, flot.flotData.Select(d => d.label));
            // Flot points are index and value pairs: the Open column gives 0 with 3 for the first
            // row and 1 with 2 for the second. The x-axis ticks pair the same indexes with the
            // category names.
            Assert.Equal(new object[] { new object[] { 0, 3 }, new object[] { 1, 2 } }, (object[])flot.flotData[0].data);
            Assert.Equal(new object[] { new object[] { 0, "Smith" }, new object[] { 1, "Jones" } }, flot.flotOptions.xaxis.ticks);
            Assert.True(flot.flotOptions.series.stack && flot.flotOptions.series.bars.show);
            // There is one colour per series, and there are two series here.
            Assert.Equal(2, flot.flotOptions.colors.Length);

            // The same data prepared as a Line chart becomes a FusionCharts multi-series line with
            // values as strings, so the None series holds "1" and "0".
            var fusion = (FusionChartsModel)new FusionChartsProcessor().PrepareChartModelFromLegacy(Legacy(ChartType.Line));

            Assert.Equal("msline", fusion.type);
            Assert.Equal(new[] { "Smith", "Jones" }, fusion.dataSource.categories[0].category.Select(c => c.label));
            Assert.Equal(new[] { "Open", "None" }, fusion.dataSource.dataset.Select(d => d.seriesName));
            Assert.Equal(new object[] { "1", "0" }, fusion.dataSource.dataset[1].data.Select(d => d.value));
        }

        [Fact]
        public async Task ChartModelDatesAreGroupedByMonthAndMeasuresSummed()
        {
            var date = "1001:1052";
            var amount = "1001:3010";
            var chart = new CBChartModel
            {
                ChartName = "Fees by month", ObjectType = 1001, ChartTypeEnum = FusionChartsType.Column2D,
                Category = new CBChartCategoryRole { FieldId = date, FieldName = "Opened", DateFrequency = ChartDateFrequency.Month },
                MeasuredBy = new List<CBChartMeasureRole> { new CBChartMeasureRole { FieldId = amount, FieldName = "Fees", MeasureAggregate = CBChartMeasureAggregates.Sum } },
                Data = new List<BasicObject> { Matter(date, amount, "2024-01-05", "100"), Matter(date, amount, "2024-03-20", "75.5"), Matter(date, amount, "2024-01-28", "50") }
            };

            var fusion = (FusionChartsModel)new FusionChartsProcessor().PrepareChartModel(chart, "Matters");

            Assert.Equal("column2d", fusion.type);
            Assert.Equal("Fees (Sum)", fusion.dataSource.chart.yAxisName);
            // Labels are built with the current culture's MMM yyyy format, so the assert holds in
            // any culture. February has no data yet still appears, so the months between the first
            // and last date are filled in.
            var months = new[] { 1, 2, 3 }.Select(m => new DateTime(2024, m, 1).ToString("MMM yyyy"));
            Assert.Equal(months, fusion.dataSource.data.Select(d => d.label));
            // January sums 100 + 50 = 150, the empty February gets 0, and March keeps 75.5,
            // written with two decimals as 75.50.
            Assert.Equal(new object[] { "150", "0", "75.50" }, fusion.dataSource.data.Select(d => d.value));

            // with no date to group by there is no month to step through: the chart is made, it does not loop for ever
            chart.Data = new List<BasicObject> { Matter(date, amount, "", "100") };
            // Running the work on another task and racing it against a 30-second delay turns an
            // endless loop into a failed assert instead of a stuck test run. The later await
            // rethrows any exception the processor raised.
            var made = Task.Run(() => new FusionChartsProcessor().PrepareChartModel(chart, "Matters"));
            Assert.Same(made, await Task.WhenAny(made, Task.Delay(TimeSpan.FromSeconds(30))));
            await made;
        }

        /// <summary>
        /// Builds an object of type 1001 with one date field and one amount field, each holding the
        /// same text as data and display value. An empty date string is passed through unchanged.
        /// </summary>
        private static BasicObject Matter(string dateField, string amountField, string date, string amount)
        {
            return new BasicObject
            {
                ObjectId = Guid.NewGuid(), ObjectType = 1001,
                Fields = new List<BasicField>
                {
                    new BasicField { FieldId = dateField, DataValue = date, DisplayValue = date },
                    new BasicField { FieldId = amountField, DataValue = amount, DisplayValue = amount }
                }
            };
        }
    }
}
