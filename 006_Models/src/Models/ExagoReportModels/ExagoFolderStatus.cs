/*
 * Lists folder states from Exists 0 to Renamed 4.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public enum ExagoFolderStatus
    {
        Exists = 0,
        DoesNotExist = 1,
        Created = 2,
        Deleted = 3,
        Renamed = 4
    }
}
