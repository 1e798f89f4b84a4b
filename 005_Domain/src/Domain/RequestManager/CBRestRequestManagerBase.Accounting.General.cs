/*
 * Calls for accounting settings and for default or stored accounts tied to an object id. Each
 * builds, sends and checks its request like the other request-manager methods, then parses or
 * casts slot 0.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public int GetDefaultPrepaidAccountForObject(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetDefaultPrepaidAccountForObject" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// objectId is optional, and when it is omitted null is added as a value beside the status
        /// filter, which defaults to Active. The result is slot 0 cast with as, so it is null if
        /// that slot holds another type.
        /// </summary>
        public AccountingSettingsModel GetAccountingSettingsModel(Guid? objectId = null, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountingSettingsModel" });
            request.Add(objectId);
            request.Add(accountStatusFilter);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as AccountingSettingsModel;
        }

        /// <summary>
        /// serverLevelSave defaults to true, so a call that passes only settings sends true;
        /// nothing is read back.
        /// </summary>
        public void SetAccountingSettingsModel(AccountingSettingsModel settings, bool serverLevelSave = true)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetAccountingSettingsModel" });
            request.Add(settings);
            request.Add(serverLevelSave);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The billing code id, selectedOption and the string fromDate are sent in that order and
        /// are not checked here.
        /// </summary>
        public void UpdateAllocationAccountsByBillingCode(Guid billingCodeId, int selectedOption, string fromDate)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateAllocationAccountsByBillingCode" });
            request.Add(billingCodeId);
            request.Add(selectedOption);
            request.Add(fromDate);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// objectId may be null here as well. The DefaultAccountSettings value picks which stored
        /// setting is asked for, and slot 0 is parsed as an integer with 0 as its second argument.
        /// </summary>
        public int GetStoredAccountSetting(Guid? objectId, DefaultAccountSettings accountToGet)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetStoredAccountSetting" });
            request.Add(objectId);
            request.Add(accountToGet);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }
    }
}
