/*
 * Holds the candidate search grid settings, created empty. SetDefaultSettings adds nothing, so the
 * grid keeps whatever columns it is given.
 */
using MesaUtilities;

namespace Models
{
    public class CandidateSearchPageSettings
    {
        public CbGridSettings CandidateSearchGridSettings { get; set; }

        public CandidateSearchPageSettings()
        {
            CandidateSearchGridSettings = new CbGridSettings();
        }

        /// <summary>
        /// Called by CookiePageSettings manager 
        /// </summary>
        internal void SetDefaultSettings()
        {            
        }
    }
}
