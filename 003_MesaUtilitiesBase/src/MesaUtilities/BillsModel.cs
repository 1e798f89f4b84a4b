/*
 * Holds saved filter settings for a bills list, each with an id, name, date range and balance and
 * consolidation flags, and converts the date range to and from a string through DateRangeSettings.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using MesaUtilities.EntityFramework;

namespace MesaUtilities
{
    public class BillsFilterSettingsList
    {
        public List<BillsFilterSettings> settings { get; set; }
        public BillsFilterSettingsList()
        {
            settings = new List<BillsFilterSettings>();
        }
    }
    public class BillsFilterSettings
    {
        public int SettingId { get; set; }
        public string Name { get; set; }

        public DateRangeSettings DateRange { get; set; }

        /// <summary>
        /// Creates and keeps a default DateRangeSettings when none is set, so serializing never
        /// fails on null but does change the object.
        /// </summary>
        public string SerializeDateRange()
        {
            if (DateRange == null)
            {
                DateRange = new DateRangeSettings();
            }
            return DateRange.Serialize();
        }

        public void DeserializeDateRange(string xml)
        {
            DateRange = DateRangeSettings.Deserialize(xml);
        }

        public bool IsDefault { get; set; }
        public bool IsConsolidatedBills { get; set; }
        public bool? HasBalance { get; set; }
        public string ReportActionkey { get; set; }

        public const int DEFAULTSETTINGSID = 1;
        /// <summary>
        /// New settings start with id -1, a simple range of last month on or before, consolidated
        /// bills and HasBalance true.
        /// </summary>
        public BillsFilterSettings()
        {
            SettingId = -1;
            DateRange = new DateRangeSettings
            {
                tabType = DateRangeTabType.Simple,
                simpleValue = MesaUtilities.DateRange.LastMonth,
                period = DateRangePeriod.OnOrBefore
            };
            IsConsolidatedBills = true;
            HasBalance = true;
        }
    }
}
