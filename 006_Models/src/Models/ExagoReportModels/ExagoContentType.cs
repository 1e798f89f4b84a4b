/*
 * Lists content kinds; Report to Template run 0–3, and All is 99.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public enum ExagoContentType
    {
        Report,
        Folder,
        Theme,
        Template,
        All = 99
    }
}
