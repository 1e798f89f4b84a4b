using System;
using System.Globalization;

namespace MesaUtilities
{
    /// <summary>
    /// Date helpers used when dates are sent to the CB server
    /// </summary>
    public static class DateMethods
    {
        /// <summary>
        /// The sortable ISO 8601 form of the date (yyyy-MM-ddTHH:mm:ss)
        /// </summary>
        public static string ToIsoString(this DateTime date)
        {
            // Invariant culture keeps the pattern fixed under any current culture. No offset or
            // Kind is written, so UTC and local times print alike.
            return date.ToString("s", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The sortable ISO 8601 form of the date; a date without a value gives null,
        /// or an empty string when nullIfEmpty is false
        /// </summary>
        public static string ToIsoString(this DateTime? date, bool nullIfEmpty = true)
        {
            if (date.HasValue)
            {
                return date.Value.ToIsoString();
            }
            return nullIfEmpty ? null : string.Empty;
        }

        /// <summary>
        /// The quarter (1 to 4) the date falls in
        /// </summary>
        public static int Quarter(this DateTime date)
        {
            // Integer division on the month: May (5) gives 4 / 3 + 1 = 2, and December (12) gives
            // 11 / 3 + 1 = 4.
            return ((date.Month - 1) / 3) + 1;
        }
    }
}
