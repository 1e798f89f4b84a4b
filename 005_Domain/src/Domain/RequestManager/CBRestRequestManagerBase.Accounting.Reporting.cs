/*
 * Reads saved accounting-report filter settings for a report action key, either the settings
 * themselves or their names. Each result is copied from slot 0 into a list that is empty when the
 * array is null.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// settingsId defaults to -1 and getDefaultSetting to false, and both are sent as given. A
        /// caller that passes only the key therefore sends -1 and false.
        /// </summary>
        public List<AccountingReportsFilterSettings> GetAccountingReportFilters(string reportActionKey, int settingsId = -1, bool getDefaultSetting = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingReportFilters" });
            request.Add(reportActionKey);
            request.Add(settingsId);
            request.Add(getDefaultSetting);

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountingReportsFilterSettings>(response.GetArray<AccountingReportsFilterSettings>(0) ?? new AccountingReportsFilterSettings[0]);
        }

        public List<AccountingReportsFilterSettings> GetAccountingReportFilterSettingNames(string reportActionKey)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingReportFilterSettingNames" });
            request.Add(reportActionKey);

            var response = Request(request);
            HandleResponse(response);

            return new List<AccountingReportsFilterSettings>(response.GetArray<AccountingReportsFilterSettings>(0) ?? new AccountingReportsFilterSettings[0]);
        }
    }
}
