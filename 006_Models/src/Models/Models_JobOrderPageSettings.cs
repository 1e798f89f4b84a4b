/*
 * Holds grid settings for the matched candidates grid on a job order page. It is created empty,
 * and SetDefaultSettings leaves it unchanged.
 */
using MesaUtilities;

namespace Models
{
    public class JobOrderPageSettings
    {
        public CbGridSettings JobOrderMatchedCandidatesGridSettings { get; set; }

        public JobOrderPageSettings()
        {
            JobOrderMatchedCandidatesGridSettings = new CbGridSettings();
        }

        /// <summary>
        /// Called by CookiePageSettings manager 
        /// </summary>
        internal void SetDefaultSettings()
        {
        }
    }
}
