/*
 * Describes a session reply: app URL, session Guid, page, API action, export type, tab and
 * error-detail display flags, API key and nested report settings.
 */
using System;

namespace Models.ExagoReportModels
{
    public class SessionResponseModel
    {
        public string   AppUrl          { get; set; }
        public Guid     Id              { get; set; }
        public string   Page            { get; set; }
        public string   ApiAction       { get; set; }
        public string   ExportType      { get; set; }
        public Boolean  ShowTabs        { get; set; }
        public Boolean  ShowErrorDetail { get; set; }
        public SessionReportSettings ReportSettings { get; set; }
        public string   ApiKey { get; set; }
        public string CBExagoUrl { get; set; }
    }

    /// <summary>
    /// Unlike ExecuteReportResponseModel, this keeps sorts, filter items and errors as single
    /// strings rather than arrays, and IsError as bool.
    /// </summary>
    public class SessionReportSettings
    {
        public string   Id              { get; set; }
        public string   ReportPath      { get; set; }
        public string   SortsResource   { get; set; }
        public string   FilterItems     { get; set; }
        public bool     IsError         { get; set; }
        public string   ErrorList       { get; set; }
    }
}
