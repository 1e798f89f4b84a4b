/*
 * Holds an error body's reason text and stack trace as strings.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public class RestErrorContentModel
    {
        public string reason { get; set; }
        public string stacktrace { get; set; }
    }
}
