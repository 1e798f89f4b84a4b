/*
 * Reads, counts, updates and deletes journal entries through the shared request path: GetRequest,
 * then ordered Add calls, then Request, then HandleResponse before slot 0 is read. Counts and
 * dates come from the NorleNiaBase parsers. Lists are copied from slot 0, with a null array
 * becoming an empty list, and single entries are cast with as.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public void DeleteJournalEntry(int journalEntryId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteJournalEntry" });
            request.Add(journalEntryId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the JournalEntry in slot 0 of the response, not the argument passed in; the
        /// result is null when that slot holds another type.
        /// </summary>
        public JournalEntry UpdateJournalEntry(JournalEntry journalEntry)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateJournalEntry" });
            request.Add(journalEntry);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as JournalEntry;
        }

        /// <summary>
        /// The line item is named by its Guid and given the string depositId; nothing is read back.
        /// </summary>
        public void SetJournalEntryLineItemDepositId(Guid entryAccountGuid, string depositId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetJournalEntryLineItemDepositId" });
            request.Add(entryAccountGuid);
            request.Add(depositId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Every filter has a default: All entry types and null dates. The null dates are added as
        /// values, not left out of the request.
        /// </summary>
        public int GetJournalEntriesCount(JournalEntryTypes typeToGet = JournalEntryTypes.All, DateTime? startDate = null, DateTime? endDate = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetJournalEntriesCount" });
            request.Add(typeToGet);
            request.Add(startDate);
            request.Add(endDate);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Seven values go out in signature order. start is 0, take is -1 and entryGuids is null
        /// unless the caller sets them, and none of them is checked or changed on this side.
        /// getLineItems defaults to true.
        /// </summary>
        public List<JournalEntry> GetJournalEntries(JournalEntryTypes typeToGet = JournalEntryTypes.All, List<Guid> entryGuids = null, int start = 0, int take = -1, DateTime? startDate = null, DateTime? endDate = null, bool getLineItems = true)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetJournalEntries" });
            request.Add(typeToGet);
            request.Add(entryGuids);
            request.Add(start);
            request.Add(take);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(getLineItems);

            var response = Request(request);
            HandleResponse(response);

            return new List<JournalEntry>(response.GetArray<JournalEntry>(0) ?? new JournalEntry[0]);
        }

        /// <summary>
        /// Returns the JournalEntry in slot 0, or null when that slot holds another type.
        /// </summary>
        public JournalEntry GetJournalEntry(int entryId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetJournalEntry" });
            request.Add(entryId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as JournalEntry;
        }

        /// <summary>
        /// Sends no arguments; slot 0 is parsed with ParseDate.
        /// </summary>
        public DateTime GetOpeningBalanceJournalEntryDate()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetOpeningBalanceJournalEntryDate" });

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseDate(response[0]);
        }
    }
}
