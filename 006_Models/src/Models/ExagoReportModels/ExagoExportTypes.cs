/*
 * Enumerates export formats 0 to 5; each Description holds the lowercase format name, which
 * differs in case from every member name.
 */
using System.ComponentModel;
using System.Web;

namespace Models.ExagoReportModels
{
    public enum ExagoExportTypes
    {
        [Description("html")]
        HTML = 0,
        [Description("pdf")]
        PDF = 1,
        [Description("csv")]
        CSV = 2,
        [Description("excel")]
        Excel = 3,
        [Description("rtf")]
        RTF = 4,
        [Description("json")]
        JSON = 5
    }
}
