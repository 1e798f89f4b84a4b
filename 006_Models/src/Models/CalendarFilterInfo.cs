/*
 * Holds the calendar's filter and view options and encodes calendar sections into a delimited
 * argument string. CalendarFilterInfo gives every enum-typed option a default and carries a
 * per-instance list of date-range choices. CalendarSectionInfo.ToArgs serializes one section, and
 * its static overload joins many sections.
 */
namespace Models
{
    using MesaUtilities;
    using System.Collections.Generic;

    public class CalendarFilterInfo
    {
        public string SearchFor { get; set; }

        /// <summary>
        /// The two filters default to ActivityTypeFilter.Both and ActivityUserFilter.CurrentUser
        /// through their backing fields.
        /// </summary>
        private ActivityTypeFilter _typeFilter = ActivityTypeFilter.Both;
        public ActivityTypeFilter TypeFilter { get { return _typeFilter; } set { this._typeFilter = value; } }

        public List<int> ClassFilter { get; set; }

        private ActivityUserFilter _userFilter = ActivityUserFilter.CurrentUser;
        public ActivityUserFilter UserFilter { get { return _userFilter; } set { _userFilter = value; } }

        public TimelineLayout TimelineLayout { get; set; }

        public CalendarViewType ViewType { get; set; }

        public TimelineRange TimelineRange { get; set; }

        public List<System.Guid> LinkedFilter { get; set; }

        public string MinDate { get; set; }

        public string MinDateAllDay { get; set; }

        public string MaxDate { get; set; }

        public string MaxDateAllDay { get; set; }

        public bool FindCompleted { get; set; }

        public bool FindInactive { get; set; }

        public bool IncludeWeekends { get; set; }

        public bool NewFilter { get; set; }

        public bool SaveFilter { get; set; }

        public int FilterProfileId { get; set; }

        public int Timer { get; set; }

        public int UTCOffset { get; set; }

        public int ActivityDateRangeSelected { get; set; }
        public string ActivityDateRangeStartDate { get; set; }
        public string ActivityDateRangeEndDate { get; set; }
        public string ActivityIds { get; set; }

        /// <summary>
        /// A public field, not a property, rebuilt for every instance. The options follow list
        /// order, not id order, so their ids run 0, 2, 4, 3, 5, 9.
        /// </summary>
        public IEnumerable<ActivityDateRangeOption> ActivityDateRangeOptions = new List<ActivityDateRangeOption> {
            new ActivityDateRangeOption { optionId = 0, optionVal = "Is within" },
            new ActivityDateRangeOption { optionId = 2, optionVal = "Is after" },
            new ActivityDateRangeOption { optionId = 4, optionVal = "Is on or after" },
            new ActivityDateRangeOption { optionId = 3, optionVal = "Is before" },
            new ActivityDateRangeOption { optionId = 5, optionVal = "Is on or before" },
            new ActivityDateRangeOption { optionId = 9, optionVal = "Custom" }
        };
        
        public class ActivityDateRangeOption
        {
            public int optionId { get; set; }
            public string optionVal { get; set; }
        }

        /// <summary>
        /// Weekends are included, and range, layout and view start as week, horizontal and week.
        /// MinDate, MaxDate and the other strings stay null.
        /// </summary>
        public CalendarFilterInfo()
        {
            this.IncludeWeekends = true;
            this.TimelineRange = TimelineRange.Week;
            this.TimelineLayout = TimelineLayout.Horizontal;
            this.ViewType = CalendarViewType.Week;
        }
    }

    public class CalendarSectionInfo
    {
        public string Label { get; set; }
        public string StartDate { get; set; }
        public string StartDateUTC { get; set; }
        public bool IsToday { get; set; }

        /// <summary>
        /// Replaces a null StartDate or StartDateUTC with an empty string on the object itself,
        /// then returns the two joined by ';'. For example, StartDate "a" with StartDateUTC null
        /// gives "a;".
        /// </summary>
        public string ToArgs() {
            if(StartDate == null) { StartDate = string.Empty; }
            if(StartDateUTC == null) { StartDateUTC = string.Empty; }

            return string.Format("{0};{1}", StartDate, StartDateUTC);
        }

        /// <summary>
        /// Appends each non-null section's args followed by '|', so the result ends with '|'; for
        /// example, two sections give "a;b|c;|". A null list gives an empty string. Values are not
        /// escaped, so a ';' or '|' inside them cannot be told apart from a separator.
        /// </summary>
        public static string ToArgs(CalendarSectionInfo[] sectionList) {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            if(sectionList != null) {
                foreach(CalendarSectionInfo section in sectionList) {
                    if(section != null) {
                        strBuilder.AppendFormat("{0}|", section.ToArgs());
                    }
                }
            }

            return strBuilder.ToString();
        }
    }
}
