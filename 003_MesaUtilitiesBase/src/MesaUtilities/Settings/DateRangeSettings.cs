namespace MesaUtilities
{
    /// <summary>
    /// A date range picked in a filter, kept as XML in the filter's settings
    /// </summary>
    public class DateRangeSettings
    {
        public DateRangeTabType tabType { get; set; }
        public DateRange simpleValue { get; set; }
        public DateRangePeriod period { get; set; }

        public string Serialize()
        {
            return NorleNiaBase.Serialize(this);
        }

        public static DateRangeSettings Deserialize(string xml)
        {
            return NorleNiaBase.DeSerialize<DateRangeSettings>(xml);
        }
    }
}
