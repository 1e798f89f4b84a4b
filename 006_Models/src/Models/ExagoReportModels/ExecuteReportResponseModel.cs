/*
 * Returns an execute result: report path, export type string, data form, the data itself as a
 * string, and an error flag with messages.
 */
using System;
using System.Web;

namespace Models.ExagoReportModels
{
    public class ExecuteReportResponseModel
    {
        public string ReportPath { get; set; }
        public string ExportType { get; set; }
        public ExagoExecuteDataTypes DataType { get; set; }
        public string ExecuteData { get; set; }
        public Boolean IsError { get; set; }
        public string[] ErrorList { get; set; }
    }
}
