/*
 * Handles Word and email merge templates through the shared request pipeline: listing and
 * describing templates, creating, updating and deleting them, moving their content, and producing
 * merged documents. Content reads take an offset and a size, and writes take an append flag, so
 * template bytes can move across several calls. Results are read by slot position. Arrays of
 * strings and typed arrays are decoded differently.
 */
using System;
using System.Linq;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        #region Mail Merge

        /// <summary>
        /// This request sends no arguments. Both outputs come from slots 0 and 1.
        /// </summary>
        public void MailMergeGetObjectTypesAndSections(out CBTabBarOption[] objectTypes, out string[] sections)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_MailMergeGetObjectTypesAndSections" });

            var response = Request(request);
            HandleResponse(response);

            objectTypes = response.GetArray<CBTabBarOption>(0);
            // Slot 1 arrives as plain objects, and each one is converted with ParseString. A null
            // array becomes an empty string array, while objectTypes stays null if slot 0 is
            // missing.
            sections = (response.GetArray<object>(1) ?? new object[0]).Select(x => NorleNiaBase.ParseString(x)).ToArray();
        }

        public MailMergeTemplate[] MailMergeGetWordTemplateList(int objectType, bool hidePublicTemplates)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_MailMergeGetWordTemplateList" });
            request.Add(objectType);
            request.Add(hidePublicTemplates);

            var response = Request(request);
            HandleResponse(response);

            // The array is returned without a null fallback, here and in the other template list
            // methods.
            return response.GetArray<MailMergeTemplate>(0);
        }

        public MailMergeTemplate[] MailMergeGetTemplateRevisions(int templateId, bool includeBaseTemplate)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_MailMergeGetTemplateRevisions" });
            request.Add(templateId);
            request.Add(includeBaseTemplate);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<MailMergeTemplate>(0);
        }

        public MailMergeTemplate MailMergeGetTemplateInfo(int templateId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_MailMergeGetTemplateInfo" });
            request.Add(templateId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as MailMergeTemplate;
        }

        public int MailMergeAddUpdateTemplate(MailMergeTemplate template)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MailMergeAddUpdateTemplate" });
            request.Add(template);

            var response = Request(request);
            HandleResponse(response);

            // The template id is parsed from slot 0, with -1 passed as the second argument to
            // ParseInteger.
            return NorleNiaBase.ParseInteger(response[0], -1);
        }

        public void SetMailMergeTemplateObjectType(int templateId, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetMailMergeTemplateObjectType" });
            request.Add(templateId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// This is sent as a Set request; no value is read back.
        /// </summary>
        public void MailMergeDeleteTemplate(int templateId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MailMergeDeleteTemplate" });
            request.Add(templateId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Only the slice described by offset and size is requested, and slot 0 is cast to
        /// MesaFile.
        /// </summary>
        public MesaFile GetMergeTemplateData(int templateId, long offset, long size)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetMergeTemplateData" });
            request.Add(templateId);
            request.Add(offset);
            request.Add(size);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as MesaFile;
        }

        /// <summary>
        /// The append flag is sent with each byte block, so a caller that writes in several blocks
        /// controls whether each call adds to the stored content.
        /// </summary>
        public void SetMergeTemplateData(int templateId, byte[] bytes, bool append)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetMergeTemplateData" });
            request.Add(templateId);
            request.Add(bytes);
            request.Add(append);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion

        #region Merge Models

        /// <summary>
        /// Although it is a Set request, it returns file information cast from slot 0.
        /// </summary>
        public CBFileInfo MergeWordDocument(Guid objectId, int templateId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MergeWordDocument" });
            request.Add(objectId);
            request.Add(templateId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBFileInfo;
        }

        /// <summary>
        /// sendToSharePoint is always sent, even when left at its default, and the new item's Guid
        /// comes back in slot 0.
        /// </summary>
        public Guid MergeAndLinkWordDocument(Guid objectId, int templateId, bool sendToSharePoint = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MergeAndLinkWordDocument" });
            request.Add(objectId);
            request.Add(templateId);
            request.Add(sendToSharePoint);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        public MergeTemplateInfo[] EMailMergeGetTemplatesList(int objectType, bool hidePublicTemplates, string section)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_EMailMergeGetTemplatesList" });
            request.Add(objectType);
            request.Add(hidePublicTemplates);
            request.Add(section);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<MergeTemplateInfo>(0);
        }

        public string[] EMailMergeGetTemplateSections(int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_EMailMergeGetTemplateSections" });
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            // The sections arrive as objects and are converted one by one with ParseString, just
            // as in MailMergeGetObjectTypesAndSections.
            return (response.GetArray<object>(0) ?? new object[0]).Select(x => NorleNiaBase.ParseString(x)).ToArray();
        }

        /// <summary>
        /// Combines an object id and a template id; the template-only lookup below sends just the
        /// id.
        /// </summary>
        public MergeTemplateInfo GetMailMergeBasic(Guid objectId, int templateId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetMailMergeBasic" });
            request.Add(objectId);
            request.Add(templateId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as MergeTemplateInfo;
        }

        public MergeTemplateInfo GetMailMergeTemplate(int templateId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetMailMergeTemplate" });
            request.Add(templateId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as MergeTemplateInfo;
        }

        #endregion
    }
}
