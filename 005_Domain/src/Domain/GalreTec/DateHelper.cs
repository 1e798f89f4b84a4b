using System;
using System.Globalization;

namespace Domain.GalreTec
{
    public static class DateHelper
    {
        /// <summary>
        /// Returns true if we are outside the US and our day/month field matches the initial letter of the international format. Returns false otherwise
        /// </summary>
        /// <returns></returns>
        public static bool IsCurrentCultureDayMonthYear()
        {
            // A pattern such as "d MMMM" gives true and "MMMM d" gives false; the check ignores
            // case.
            var format = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern;
            // Guards the index below, so an empty pattern gives false.
            if (format.Length > 0)
            {
                if (format[0].ToString().ToLower() == "d")
                {
                    return true;
                }
            }
            return false; //US values don't match and should call the ToString() method of date instead
        }
    }
}
