/*
 * Holds the status report grid settings, created empty. SetDefaultSettings supplies no default
 * columns.
 */
using MesaUtilities;

namespace Models
{
    public class StatusReportPageSettings
    {
        public CbGridSettings StatusReportGridSettings { get; set; }

        public StatusReportPageSettings()
        {
            StatusReportGridSettings = new CbGridSettings();
        }

        /// <summary>
        /// Called by CookiePageSettings manager 
        /// </summary>
        internal void SetDefaultSettings()
        {
        }
    }
}
