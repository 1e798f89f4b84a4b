/*
 * Enumerates report kinds with lowercase Description names; numbering skips 4, so ExpressView is 5
 * and Folder 6.
 */
using System.ComponentModel;
using System.Web;

namespace Models.ExagoReportModels
{
    public enum ExagoReportTypes
    {
        [Description("advanced")]
        Advanced = 0,
        [Description("express")]
        Express = 1,
        [Description("dashboard")]
        Dashboard = 2,
        [Description("chained")]
        Chained = 3,
        [Description("expressview")]
        ExpressView = 5,
        [Description("folder")]
        Folder = 6
    }
}
