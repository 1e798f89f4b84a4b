using MesaUtilities;
using System.IO;

namespace Domain
{
    /// <summary>
    /// The stream is passed by ref, so an override may return a different stream instance.
    /// </summary>
    public interface IExportHelper
    {
        /// <summary>
        /// This method has been pulled out to an interface and class so that we can override it for certain clients should they
        /// need to change the export output stream prior to sending the results back
        /// </summary>
        void CreateGeneratedReportExport(ref System.IO.MemoryStream memoryStream, ReportInfo reportInfo, out string contentType, out string fileExt);
    }
}
