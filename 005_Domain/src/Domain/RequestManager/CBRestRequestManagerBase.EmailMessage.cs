/*
 * Provides three overloads of one send operation, and all of them call the same server method
 * name. They differ in how many arguments they send and in what order, so the handler for that
 * method name must tell the shapes apart by position. Each returns the Guid parsed from slot 0.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// relateTo is a params array, so a caller can list related ids inline or pass none. Here
        /// isBodyHtml comes before relateTo, while the other two overloads send it last.
        /// </summary>
        public Guid SendEmailMessage(string subject, string body, RecipientCollection recipients, bool isBodyHtml = false, params Guid[] relateTo)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SendEmailMessage" });
            request.Add(subject);
            request.Add(body);
            request.Add(recipients);
            request.Add(isBodyHtml);
            request.Add(relateTo);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Attachments are added between recipients and relateTo, which gives six arguments in
        /// total.
        /// </summary>
        public Guid SendEmailMessage(string subject, string body, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SendEmailMessage" });
            request.Add(subject);
            request.Add(body);
            request.Add(recipients);
            request.Add(attachments);
            request.Add(relateTo);
            request.Add(isBodyHtml);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Sender name and address go in after body, which shifts recipients and every later
        /// argument two positions further along than in the first overload.
        /// </summary>
        public Guid SendEmailMessage(string subject, string body, string senderName, string senderAddress, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SendEmailMessage" });
            request.Add(subject);
            request.Add(body);
            request.Add(senderName);
            request.Add(senderAddress);
            request.Add(recipients);
            request.Add(attachments);
            request.Add(relateTo);
            request.Add(isBodyHtml);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }
    }
}
