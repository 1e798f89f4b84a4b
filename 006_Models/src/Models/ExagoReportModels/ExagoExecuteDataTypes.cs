/*
 * Lists result data forms by declaration order: Auto 0, Data 1, Url 2.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public enum ExagoExecuteDataTypes
    {
        Auto,
        Data,
        Url
    }
}
