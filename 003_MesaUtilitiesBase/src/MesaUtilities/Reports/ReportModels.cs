namespace MesaUtilities
{
    /// <summary>
    /// A report with its columns, groups and rows
    /// </summary>
    public class Report
    {
    }

    /// <summary>
    /// The settings of a chart of object data
    /// </summary>
    public class CBChartModel
    {
    }

    /// <summary>
    /// A measure of a chart: the field measured and how its values are aggregated
    /// </summary>
    public class CBChartMeasureRole
    {
    }
}
