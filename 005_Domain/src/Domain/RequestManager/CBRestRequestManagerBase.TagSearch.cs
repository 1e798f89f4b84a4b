/*
 * Runs tag searches and daily-report searches. Each returns the result set id parsed from slot 0
 * and hands back the row count parsed from slot 1 through the out parameter.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public Guid RunTagSearch(TagSearch query, out int rowCount)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_RunTagSearch" });
            request.Add(query);

            var response = Request(request);
            HandleResponse(response);

            // rowCount is assigned before the return because an out parameter must be set on every
            // path that returns normally.
            rowCount = NorleNiaBase.ParseInteger(response[1], 0);
            return NorleNiaBase.ParseGuid(response[0]);
        }

        public Guid RunDailyReportSearch(DailyReportSearch query, out int rowCount)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_RunDailyReportSearch" });
            request.Add(query);

            var response = Request(request);
            HandleResponse(response);

            rowCount = NorleNiaBase.ParseInteger(response[1], 0);
            return NorleNiaBase.ParseGuid(response[0]);
        }
    }
}
