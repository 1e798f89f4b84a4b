/*
 * Pairs an HTTP status code with response content typed as Object, whatever its shape.
 */
using System;
using System.Net;
using System.Web;

namespace Models.ExagoReportModels
{
    public class BatchResponseModel
    {
        public HttpStatusCode ReturnCode { get; set; }
        public Object ResponseContent { get; set; }
    }
}
