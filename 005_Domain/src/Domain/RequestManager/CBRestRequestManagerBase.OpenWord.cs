/*
 * Supports document and file-tree work: reading Word text, converting and finalizing attachments,
 * browsing and changing folder nodes, session and path lookups, and generic entity creation,
 * updates and deletes. Every method uses the shared request pipeline. List results replace a
 * missing array with an empty list, and single results are cast from slot 0. DeleteEntityById is
 * generic and sends its entity type by name instead of as a typed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.EntityFramework;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        #region Open Word

        /// <summary>
        /// The document text is read from slot 0 as a string.
        /// </summary>
        public string GetWordDocumentText(Guid attachmentId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetWordDocumentText" });
            request.Add(attachmentId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        public bool AllowedToCreate(int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_AllowedToCreate" });
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        public void ConvertAttachmentDocToDocx(Guid attachmentId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ConvertAttachmentDocToDocx" });
            request.Add(attachmentId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Conversion is a Set request that returns file information from slot 0. The doc-to-docx
        /// call above returns nothing.
        /// </summary>
        public CBFileInfo ConvertAttachmentToPdf(Guid attachmentId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ConvertAttachmentToPdf" });
            request.Add(attachmentId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBFileInfo;
        }

        public void DeleteTemporaryAttachment(Guid attachmentId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteTemporaryAttachment" });
            request.Add(attachmentId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Every optional argument is sent, so a null parentObjectId and the default parentItemId
        /// of -1 are passed on as they are.
        /// </summary>
        public void FinalizeAttachmentUpload(Guid attachmentId, Guid? parentObjectId = null, long parentItemId = -1, bool sendToSharePoint = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_FinalizeAttachmentUpload" });
            request.Add(attachmentId);
            request.Add(parentObjectId);
            request.Add(parentItemId);
            request.Add(sendToSharePoint);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// start defaults to 1 and take to -1, and both are always sent after the path.
        /// </summary>
        public List<FileSystemNodeCollection> GetNodeCollection(string path, int start = 1, int take = -1)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetNodeCollection" });
            request.Add(path);
            request.Add(start);
            request.Add(take);

            var response = Request(request);
            HandleResponse(response);

            // A null array becomes an empty list, the same as in GetMappedNodeCollection.
            return new List<FileSystemNodeCollection>(response.GetArray<FileSystemNodeCollection>(0) ?? new FileSystemNodeCollection[0]);
        }

        public List<FileSystemNodeCollection> GetMappedNodeCollection(int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetMappedNodeCollection" });
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return new List<FileSystemNodeCollection>(response.GetArray<FileSystemNodeCollection>(0) ?? new FileSystemNodeCollection[0]);
        }

        public void RenameItem(long itemId, string newName)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_RenameItem" });
            request.Add(itemId);
            request.Add(newName);

            var response = Request(request);
            HandleResponse(response);
        }

        public FileSystemNodeCollection AddNewFolder(string collectionPath, string folderName)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddNewFolder" });
            request.Add(collectionPath);
            request.Add(folderName);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as FileSystemNodeCollection;
        }

        /// <summary>
        /// itemId may be null and is sent that way, so the lookup can go by path alone.
        /// </summary>
        public FileSystemNodeCollection GetItem(string path, long? itemId = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetItem" });
            request.Add(path);
            request.Add(itemId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as FileSystemNodeCollection;
        }

        public int[] PopulateTypeFolder(int objectType, int queryId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_PopulateTypeFolder" });
            request.Add(objectType);
            request.Add(queryId);

            var response = Request(request);
            HandleResponse(response);

            // Each slot-0 element is parsed with ParseInteger, with 0 as the second argument. A
            // null array yields an empty int array.
            return (response.GetArray<object>(0) ?? new object[0]).Select(x => NorleNiaBase.ParseInteger(x, 0)).ToArray();
        }

        public WordAddinSession GetWordSessionInfo(Guid sessionId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetWordSessionInfo" });
            request.Add(sessionId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as WordAddinSession;
        }

        /// <summary>
        /// Both ids are nullable and sent as they are. The result string is parsed from slot 0.
        /// </summary>
        public string GetVirtualPath(Guid? objectId, long? itemId = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetVirtualPath" });
            request.Add(objectId);
            request.Add(itemId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        public void EntityCreatePlaceholder(int newObjectType, Guid newObjectID, Guid relatedToID)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_EntityCreatePlaceholder" });
            request.Add(newObjectType);
            request.Add(newObjectID);
            request.Add(relatedToID);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The field values go in a single collection argument after the id and type.
        /// </summary>
        public void UpdateEntity(Guid entityId, int entityType, CBKeyValuePairCollection fieldValues)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateEntity" });
            request.Add(entityId);
            request.Add(entityType);
            request.Add(fieldValues);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The entity type travels as T's assembly-qualified name string, because the request
        /// carries no type parameter. The constraint limits T to classes that implement
        /// IEntityObject.
        /// </summary>
        public void DeleteEntityById<T>(int entityId) where T : class, IEntityObject
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteEntityById" });
            request.Add(typeof(T).AssemblyQualifiedName);
            request.Add(entityId);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion
    }
}
