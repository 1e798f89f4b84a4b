using System.Web;

namespace Models
{
    public enum FlotChartType
    {
        InValid = -1,
        BarFlotChart = 1,
        BarsStackedFlotChart = 2,
        BarsNotStackedFlotChart = 3,
        LineFlotChart = 4,
        LinesStackedFlotChart = 5,
        LinesNotStackedFlotChart = 6,
        PieFlotChart = 7,
        DonutFlotChart = 8,
        PyramidFlotChart = 9,
        FunnelFlotChart = 10
    }
}
