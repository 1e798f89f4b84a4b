/*
 * Tests that chart data points aggregate their values by the chosen measure aggregate and that a
 * dataset adds up its points' aggregates.
 */
using MesaUtilities;
using Models;
using Xunit;

namespace Tests.Models
{
    public class FusionChartsModelTests
    {
        private static FusionChartsDataset Dataset()
        {
            var dataset = new FusionChartsDataset("Hours", 2);
            dataset.data[0].Add(1.5);
            dataset.data[0].Add(2.5);
            dataset.data[1].Add(7);
            return dataset;
        }

        [Fact]
        public void Dataset_AggregatesEachDatumAndAddsThemUp()
        {
            var dataset = Dataset();

            // Each point's sum (1.5 + 2.5 = 4, and 7) is added to give 11, and the asserts after
            // it show that each point keeps its aggregate as a string value.
            Assert.Equal(11.0, dataset.AggregateData(CBChartMeasureAggregates.Sum));
            Assert.Equal("4", dataset.data[0].value);
            Assert.Equal("7", dataset.data[1].value);
        }

        [Fact]
        public void Datum_AggregatesByTheMeasureAggregate()
        {
            Assert.Equal(2.0, Dataset().data[0].AggregateData(CBChartMeasureAggregates.Average));
            Assert.Equal(1.5, Dataset().data[0].AggregateData(CBChartMeasureAggregates.Minimum));
            Assert.Equal(2.5, Dataset().data[0].AggregateData(CBChartMeasureAggregates.Maximum));
            // None gives 4.0, the same as the sum; an empty point aggregates to 0 and hides its
            // value.
            Assert.Equal(4.0, Dataset().data[0].AggregateData(CBChartMeasureAggregates.None));

            var empty = new FusionChartsDatum("Jan", 0);
            Assert.Equal(0.0, empty.AggregateData(CBChartMeasureAggregates.Sum));
            Assert.False(empty.showValue);
        }
    }
}
