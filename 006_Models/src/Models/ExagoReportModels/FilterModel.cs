/*
 * Describes one filter with its text, a data type string, an int operator code and value strings.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public class FilterModel
    {
        public string FilterText { get; set; }
        public string DataType { get; set; }
        public int Operator { get; set; }
        public string[] Values { get; set; }
    }
}
