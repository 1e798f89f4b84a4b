/*
 * Lists filterability settings 0 to 5; False is 3, not 1.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public enum ExagoFilterableTypes
    {
        All = 0,
        True = 1,
        None = 2,
        False = 3,
        Dynamic = 4,
        Static = 5
    }
}
