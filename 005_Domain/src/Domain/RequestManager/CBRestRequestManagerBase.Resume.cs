/*
 * Sends resume attachments to the server to be parsed, sanitized, or added from third-party HTML,
 * each as a Set request. ParseResumeDocument uses its ref parameters both as inputs and as
 * results. The other two methods return an Attachment_SubmissionResult cast from slot 0.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        #region Resume

        /// <summary>
        /// All three ref values are sent with the request and then replaced from slots 0, 1 and 2
        /// after HandleResponse.
        /// </summary>
        public void ParseResumeDocument(Guid attachmentId, bool createCandidate, Guid linkedObjectId, ref Guid newCandidateId, ref List<ListItem> existingCandidates, ref bool ParsedResumeIsValid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ParseResumeDocument" });
            request.Add(attachmentId);
            request.Add(createCandidate);
            request.Add(linkedObjectId);
            request.Add(newCandidateId);
            // The list is sent as an array, and a null list is sent as null.
            request.Add(existingCandidates == null ? null : existingCandidates.ToArray());
            request.Add(ParsedResumeIsValid);

            var response = Request(request);
            HandleResponse(response);

            newCandidateId = NorleNiaBase.ParseGuid(response[0]);
            // existingCandidates is replaced with a new list, not filled in place, so other
            // references to the caller's old list do not see the server's items. A null array in
            // slot 1 becomes an empty list.
            existingCandidates = new List<ListItem>(response.GetArray<ListItem>(1) ?? new ListItem[0]);
            ParsedResumeIsValid = NorleNiaBase.ParseBoolean(response[2], false);
        }

        public Attachment_SubmissionResult SanitizeResumeDocument(Guid attachmentId, Guid candidateId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SanitizeResumeDocument" });
            request.Add(attachmentId);
            request.Add(candidateId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as Attachment_SubmissionResult;
        }

        public Attachment_SubmissionResult AddThirdPartyHtmlResumeDocument(LookupCandidateModel info)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddThirdPartyHtmlResumeDocument" });
            request.Add(info);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as Attachment_SubmissionResult;
        }

        #endregion
    }
}
