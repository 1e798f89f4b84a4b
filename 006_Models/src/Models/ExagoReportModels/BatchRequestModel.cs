/*
 * Holds one batched request as a URL, a method string and a payload dictionary.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;

namespace Models.ExagoReportModels
{
    public class BatchRequestModel
    {
        public string Url { get; set; }
        public string Method { get; set; }
        /// <summary>
        /// Values are typed as Object, so one payload can mix strings, numbers and nested objects.
        /// </summary>
        public Dictionary<string, Object> Payload { get; set; }
    }
}
