/*
 * Filter data holders: Filters has user ids, an integer object type, a nested Filters value and an
 * AccessLevel enum, and CalendarFilter adds a search text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using MesaUtilities;

namespace Models
{
    public class Filters
    {
        public enum AccessLevel
        {
            Public = 0,
            Private = 1,
        };

        public List<Guid> Userids { get; set; }
        public Filters FilterType { get; set; }
        public int ObjectType { get; set; }
    }

    public class CalendarFilter : Filters
    {
        private CalendarFilterInfo FilterInfo { get; set; }
        public String SearchFor { get; set; }
    }
}
