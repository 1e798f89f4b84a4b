namespace MesaUtilities
{
    /// <summary>
    /// The category (or sub-category) of a chart: the field grouped by, and for a date field the length of each group
    /// </summary>
    public class CBChartCategoryRole
    {
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public ChartDateFrequency DateFrequency { get; set; }
        public int? DateFrequencyInterval { get; set; }
    }
}
