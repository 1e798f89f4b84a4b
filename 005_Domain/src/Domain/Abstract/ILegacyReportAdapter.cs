using MesaUtilities;

namespace Domain.Abstract
{
    /// <summary>
    /// Turns a grid request manager and a filter string into a MesaUtilities ReportInfo for the
    /// export path.
    /// </summary>
    public interface ILegacyReportAdapter
    {
        /// <summary>
        /// This should take the ICBRequestManager the ReportDefinitionRequest and convert it to
        /// MesaUtilities object model so that we can own the VB6 rendering engines to wipe our hands
        /// of the ugly PlanViewer code
        /// </summary>
        /// <returns>Report.ReportInfo that will be passed directly to the Helpers.ExportToExcel method</returns>
        ReportInfo TranslateToReport(ICBRequestManager requestManager, string filters);
    }
}
