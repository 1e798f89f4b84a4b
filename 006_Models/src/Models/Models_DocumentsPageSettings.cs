/*
 * Holds two separate grid settings objects, one for the documents list and one for documents on a
 * details page. Both start empty, and SetDefaultSettings adds no defaults.
 */
using MesaUtilities;

namespace Models
{
    public class DocumentsPageSettings
    {
        public CbGridSettings DocumentsGridSettings { get; set; }
        public CbGridSettings DetailsPageDocumentsGridSettings { get; set; }

        public DocumentsPageSettings()
        {
            DocumentsGridSettings = new CbGridSettings();
            DetailsPageDocumentsGridSettings = new CbGridSettings();
        }

        /// <summary>
        /// Called by CookiePageSettings manager 
        /// </summary>
        internal void SetDefaultSettings()
        {
        }
    }
}
