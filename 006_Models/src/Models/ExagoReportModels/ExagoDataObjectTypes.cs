/*
 * Enumerates data object kinds numbered 0 to 8, each tagged with a Description attribute.
 */
using System.ComponentModel;
using System.Web;

namespace Models.ExagoReportModels
{
    public enum ExagoDataObjectTypes
    {
        /// <summary>
        /// Every Description text matches its member name exactly, so reading the attribute gives
        /// the same text as ToString().
        /// </summary>
        [Description("Assembly")]
        Assembly = 0,
        [Description("File")]
        File = 1,
        [Description("Function")]
        Function = 2,
        [Description("Procedure")]
        Procedure = 3,
        [Description("SqlStmt")]
        SqlStmt = 4,
        [Description("Table")]
        Table = 5,
        [Description("View")]
        View = 6,
        [Description("WebSvc")]
        WebSvc = 7,
        [Description("MdxStmt")]
        MdxStmt = 8
    }
}
