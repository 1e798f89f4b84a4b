// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers for documents (the Word add-in's open, save and save as): result sets of object lists paged by index,
// attachment info and download, upload (prepare, chunks, finalize), word sessions and the folder tree.
// Attachments are objects of type 17 of the store; their bytes are kept in the store (Files, Revisions).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        /// <summary>UploadFileType.Latest: the bytes of the latest revision of an attachment.</summary>
        private const int UploadFileTypeLatest = 10;

        // A key of Crm_SaveObject's field changes that is no field id is a save option (e.g. "SkipFileSystemSave").
        private static bool IsSaveOption(string key) =>
            !string.IsNullOrEmpty(key) && key.IndexOf(':') < 0 && !int.TryParse(key, out _);

        // SaveController's Revision saves the attachment with itself as its parent: that adds a revision to it.
        private static bool IsNewRevision(Guid? objectId, int objectType, Guid? parentId) =>
            objectType == CBStore.AttachmentObjectType && objectId.HasValue && parentId == objectId;

        #region Object lists

        /// <summary>
        /// Crm2_FilterItemList: [objectType, customViewId, parentId, gridId, bool, activeStatus, fromLinked, subType, queryId,
        /// searchQuery, limitResults, offset] -> [resultsId, rowCount, wasLimited]. The result set holds the objects of that
        /// type (linked to parentId when given, whose name contains searchQuery when given), ordered by name.
        /// </summary>
        [WireMethod("Crm2_FilterItemList")]
        private JToken[] CrmFilterItemList(RequestContext ctx)
        {
            var objectType = ctx.RequiredInt(0);
            var parentId = ctx.Guid(2);
            var search = ctx.String(9);
            lock (_store.SyncRoot)
            {
                var set = new StoredResultSet { Id = Guid.NewGuid(), ObjectType = objectType };
                set.ObjectIds = _store.Objects.Values
                    .Where(o => o.ObjectType == objectType && (!parentId.HasValue || o.ParentId == parentId))
                    .Where(o => string.IsNullOrEmpty(search) || (o.Name ?? "").IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderBy(o => o.Name ?? "", StringComparer.OrdinalIgnoreCase).ThenBy(o => o.Id)
                    .Select(o => o.Id).ToList();
                _store.ResultSets[set.Id] = set;
                return Reply(set.Id, set.ObjectIds.Count, false);
            }
        }

        /// <summary>
        /// Crm3_GetItemListPage: [resultsId, objectType, startIndex (0-based), pageSize, parentId, customViewId, viewType]
        /// -> [ListItem{Id, Name, ObjectType, Parent{GuidId, Name, Type}, Fields[{FieldId, ItemType, DataValue, DisplayValue}]}[]]
        /// with every stored field value of each object. An unknown result set -> ErrorCode 3.
        /// </summary>
        [WireMethod("Crm3_GetItemListPage")]
        private JToken[] CrmGetItemListPage(RequestContext ctx)
        {
            var resultsId = ctx.RequiredGuid(0);
            var start = Math.Max(0, ctx.Int(2) ?? 0);
            var size = ctx.Int(3) ?? 100;
            lock (_store.SyncRoot)
            {
                if (!_store.ResultSets.TryGetValue(resultsId, out var set))
                    throw new CBServerException(ErrorCodes.NotFound, $"Result set {resultsId} not found.");
                var items = new JArray();
                foreach (var id in set.ObjectIds.Skip(start).Take(size < 0 ? int.MaxValue : size))
                {
                    if (!_store.Objects.TryGetValue(id, out var obj)) continue;
                    var fields = new JArray(obj.Values.Where(v => v.Key != CBStore.NameItemType).Select(v => new JObject
                    {
                        { "FieldId", obj.ObjectType + ":" + v.Key }, { "ItemType", v.Key }, { "DataValue", v.Value }, { "DisplayValue", v.Value },
                    }));
                    StoredObject parent = null;
                    if (obj.ParentId.HasValue) _store.Objects.TryGetValue(obj.ParentId.Value, out parent);
                    var parentToken = obj.ParentId.HasValue
                        ? new JObject { { "GuidId", obj.ParentId.Value.ToString() }, { "Name", parent?.Name }, { "Type", obj.ParentType } }
                        : null;
                    items.Add(Wire.Dto("ListItem", "MesaUtilities",
                        ("Id", obj.Id), ("Name", obj.Name), ("ObjectType", obj.ObjectType), ("Parent", parentToken), ("Fields", fields)));
                }
                return Reply(items);
            }
        }

        /// <summary>Set_FindClearResults: [resultsId] -> []; forgets the result set.</summary>
        [WireMethod("Set_FindClearResults")]
        private JToken[] SetFindClearResults(RequestContext ctx)
        {
            var resultsId = ctx.Guid(0);
            lock (_store.SyncRoot)
            {
                if (resultsId.HasValue) _store.ResultSets.Remove(resultsId.Value);
            }
            return Reply();
        }

        #endregion

        #region Attachment info, download, word sessions

        private StoredObject RequiredAttachment(RequestContext ctx, Guid id)
        {
            if (!_store.Objects.TryGetValue(id, out var obj) || obj.ObjectType != CBStore.AttachmentObjectType)
                throw new CBServerException(ErrorCodes.NotFound, $"{ctx.RequestMethod}: attachment {id} not found.");
            return obj;
        }

        /// <summary>
        /// Crm2_GetAttachmentInfo: [attachmentId, parentId, openForEditing, clientPortalCopy] -> [CBFileInfo{FileName, FileSize,
        /// WordSessionId}]. FileName is the attachment's name (with the extension of its file path when the name has none);
        /// opening for editing starts a word session for the user, on the attachment and parentId (else its linked object).
        /// </summary>
        [WireMethod("Crm2_GetAttachmentInfo")]
        private JToken[] CrmGetAttachmentInfo(RequestContext ctx)
        {
            var id = ctx.Guid(0) ?? throw new CBServerException(ErrorCodes.BadParameter, "Crm2_GetAttachmentInfo: the attachment id is missing.");
            var parentId = ctx.Guid(1);
            lock (_store.SyncRoot)
            {
                var att = RequiredAttachment(ctx, id);
                var name = att.Name ?? id.ToString();
                if (!System.IO.Path.HasExtension(name) && att.Values.TryGetValue(1235, out var path) && !string.IsNullOrEmpty(path))
                    name += System.IO.Path.GetExtension(path.Replace('\\', '/'));
                _store.Files.TryGetValue(id, out var bytes);

                Guid? sessionId = null;
                if (ctx.Bool(2))
                {
                    var parent = parentId.HasValue ? _store.GetObject(parentId.Value) : null;
                    var session = new StoredWordSession
                    {
                        SessionId = Guid.NewGuid(), UserId = ctx.Session?.UserId ?? Guid.Empty, ObjectId = id,
                        ParentId = parent?.Id ?? att.ParentId, ParentType = parent?.ObjectType ?? att.ParentType,
                    };
                    _store.WordSessions[session.SessionId] = session;
                    sessionId = session.SessionId;
                }
                return Reply(Wire.Dto("CBFileInfo", "MesaUtilities",
                    ("FileName", name), ("FileSize", (long)(bytes?.Length ?? 0)), ("WordSessionId", sessionId)));
            }
        }

        /// <summary>
        /// Get_FileRead: [MesaFile{MesaObjId, BytesRead = bytes read so far}, bytesToRead] -> [null, bytes read now,
        /// MesaFile{MesaObjId, BytesRead (advanced), numberofUncompressedBytes, FileContents_Bytes}] from the attachment's
        /// latest revision. The bytes travel only in the MesaFile (a byte[] in a reply slot does not survive the client).
        /// </summary>
        [WireMethod("Get_FileRead")]
        private JToken[] GetFileRead(RequestContext ctx)
        {
            if (!(ctx.Arg(0) is JObject file))
                throw new CBServerException(ErrorCodes.BadParameter, "Get_FileRead: parameter 0 is not a MesaFile.");
            var count = ctx.RequiredInt(1);
            if (!Guid.TryParse((string)file["MesaObjId"] ?? "", out var id) || count <= 0)
                throw new CBServerException(ErrorCodes.BadParameter, "Get_FileRead: the file id or the byte count is wrong.");
            var position = (long?)file["BytesRead"] ?? 0;
            lock (_store.SyncRoot)
            {
                RequiredAttachment(ctx, id);
                if (!_store.Files.TryGetValue(id, out var bytes))
                    throw new CBServerException(ErrorCodes.NotFound, $"Get_FileRead: attachment {id} has no file.");
                var chunk = bytes.Skip((int)Math.Min(position, bytes.Length)).Take(count).ToArray();
                return Reply(null, chunk.Length, Wire.Dto("MesaFile", "MesaUtilities",
                    ("MesaObjId", id), ("BytesRead", position + chunk.Length),
                    ("numberofUncompressedBytes", chunk.Length), ("FileContents_Bytes", chunk)));
            }
        }

        /// <summary>
        /// Get_GetWordSessionInfo: [sessionId] -> [WordAddinSession{ObjectId, ParentId, ParentType, ParentName} or null when
        /// the session is unknown]. ParentName is the linked object's name now.
        /// </summary>
        [WireMethod("Get_GetWordSessionInfo")]
        private JToken[] GetWordSessionInfo(RequestContext ctx)
        {
            var sessionId = ctx.Guid(0);
            lock (_store.SyncRoot)
            {
                if (!sessionId.HasValue || !_store.WordSessions.TryGetValue(sessionId.Value, out var s))
                    return Reply((object)null);
                StoredObject parent = null;
                if (s.ParentId.HasValue) _store.Objects.TryGetValue(s.ParentId.Value, out parent);
                return Reply(Wire.Dto("WordAddinSession", "MesaUtilities",
                    ("ObjectId", s.ObjectId), ("ParentId", s.ParentId), ("ParentType", s.ParentType), ("ParentName", parent?.Name)));
            }
        }

        #endregion

        #region Upload

        /// <summary>
        /// Set_PrepareForAttachmentUpload: [attachmentId, null] -> [attachmentId]: a new upload to that attachment begins
        /// (bytes sent before are dropped); [null, parentId] -> []: whether an attachment can be added to that object (an
        /// unknown object -> ErrorCode 3; no parent: an attachment linked to nothing).
        /// </summary>
        [WireMethod("Set_PrepareForAttachmentUpload")]
        private JToken[] SetPrepareForAttachmentUpload(RequestContext ctx)
        {
            var attachmentId = ctx.Guid(0);
            var parentId = ctx.Guid(1);
            lock (_store.SyncRoot)
            {
                if (attachmentId.HasValue)
                {
                    RequiredAttachment(ctx, attachmentId.Value);
                    _store.Uploads[attachmentId.Value] = new List<byte>();
                    return Reply(attachmentId.Value);
                }
                if (parentId.HasValue && !_store.Objects.ContainsKey(parentId.Value))
                    throw new CBServerException(ErrorCodes.NotFound, $"An attachment cannot be added to {parentId}: no such object.");
                return Reply();
            }
        }

        /// <summary>
        /// Set_MesaImportUpload: [MesaFile{MesaObjId, numberofUncompressedBytes, FileContents_Bytes}, fileType] -> [];
        /// appends the chunk to the upload of that attachment. Only fileType Latest (10) is handled.
        /// </summary>
        [WireMethod("Set_MesaImportUpload")]
        private JToken[] SetMesaImportUpload(RequestContext ctx)
        {
            if (!(ctx.Arg(0) is JObject file))
                throw new CBServerException(ErrorCodes.BadParameter, "Set_MesaImportUpload: parameter 0 is not a MesaFile.");
            if (ctx.Int(1) != UploadFileTypeLatest)
                throw new CBServerException(ErrorCodes.BadParameter, "Set_MesaImportUpload: the stand-in takes only file type Latest (10).");
            if (!Guid.TryParse((string)file["MesaObjId"] ?? "", out var id))
                throw new CBServerException(ErrorCodes.BadParameter, "Set_MesaImportUpload: MesaObjId is not a Guid.");
            var contents = file["FileContents_Bytes"];
            var bytes = contents is JArray a ? a.Select(b => (byte)(int)b).ToArray()
                : contents != null && contents.Type == JTokenType.String ? Convert.FromBase64String((string)contents) : new byte[0];
            var count = Math.Min((int?)file["numberofUncompressedBytes"] ?? bytes.Length, bytes.Length);
            lock (_store.SyncRoot)
            {
                RequiredAttachment(ctx, id);
                if (!_store.Uploads.TryGetValue(id, out var upload))
                    _store.Uploads[id] = upload = new List<byte>();
                upload.AddRange(bytes.Take(count));
            }
            return Reply();
        }

        /// <summary>
        /// Set_FinalizeAttachmentUpload: [attachmentId, parentObjectId, parentItemId, sendToSharePoint] -> []. The uploaded
        /// bytes become the latest revision's (file size and modified date set); parentItemId >= 0 files the attachment in
        /// that folder. No upload begun -> ErrorCode 3.
        /// </summary>
        [WireMethod("Set_FinalizeAttachmentUpload")]
        private JToken[] SetFinalizeAttachmentUpload(RequestContext ctx)
        {
            var id = ctx.RequiredGuid(0);
            var folderId = ctx.Arg(2) == null ? -1 : (long)ctx.Arg(2);
            lock (_store.SyncRoot)
            {
                var att = RequiredAttachment(ctx, id);
                if (!_store.Uploads.TryGetValue(id, out var upload))
                    throw new CBServerException(ErrorCodes.NotFound, $"No upload to attachment {id} to finalize.");
                StoredNode folder = null;
                if (folderId >= 0 && (!_store.Nodes.TryGetValue(folderId, out folder) || folder.AttachmentId.HasValue))
                    throw new CBServerException(ErrorCodes.NotFound, $"Folder item {folderId} not found.");

                _store.Uploads.Remove(id);
                _store.CommitUpload(id, upload.ToArray());
                if (folder != null)
                {
                    var node = _store.Nodes.Values.FirstOrDefault(n => n.AttachmentId == id) ?? _store.AddNode(folder.ItemId, att.Name, attachmentId: id);
                    node.ParentItemId = folder.ItemId;
                }
            }
            return Reply();
        }

        #endregion

        #region Folder tree

        // A folder or file as FileSystemNodeCollection: ParentObjectId and ParentItemId are the object and the item that
        // what is filed into this node gets as its parent (the object whose folder it is in, and the node itself).
        private JObject NodeDto(StoredNode node) => Wire.Dto("FileSystemNodeCollection", "MesaUtilities",
            ("Name", _store.NodeName(node)), ("Path", _store.NodePath(node)),
            ("HasChildren", !node.AttachmentId.HasValue && _store.ChildNodes(node).Any(n => !n.AttachmentId.HasValue)),
            ("ParentObjectId", _store.NodeObjectId(node)), ("ParentItemId", node.ItemId));

        private StoredNode RequiredFolder(RequestContext ctx, string path)
        {
            var node = _store.FindNode(path);
            if (node == null || node.AttachmentId.HasValue)
                throw new CBServerException(ErrorCodes.NotFound, $"{ctx.RequestMethod}: no folder {path}.");
            return node;
        }

        /// <summary>Get_GetVirtualPath: [objectId, itemId] -> [the path of that item, else of the object's folder; null when unknown].</summary>
        [WireMethod("Get_GetVirtualPath")]
        private JToken[] GetVirtualPath(RequestContext ctx)
        {
            var objectId = ctx.Guid(0);
            var itemId = ctx.Int(1);
            lock (_store.SyncRoot)
            {
                if (itemId.HasValue && _store.Nodes.TryGetValue(itemId.Value, out var node))
                    return Reply(_store.NodePath(node));
                if (objectId.HasValue && _store.Objects.TryGetValue(objectId.Value, out var obj))
                    return Reply(_store.NodePath(obj.ObjectType == CBStore.AttachmentObjectType
                        ? _store.Nodes.Values.FirstOrDefault(n => n.AttachmentId == obj.Id) ?? _store.ObjectFolder(obj)
                        : _store.ObjectFolder(obj)));
                return Reply((object)null);
            }
        }

        /// <summary>
        /// Get_GetNodeCollection: [path ("" or "/": the root), start (1-based), take (-1: all)] -> [FileSystemNodeCollection[]]:
        /// the folders in that folder, by name. No such folder -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetNodeCollection")]
        private JToken[] GetNodeCollection(RequestContext ctx)
        {
            var path = ctx.String(0) ?? "";
            var start = Math.Max(1, ctx.Int(1) ?? 1);
            var take = ctx.Int(2) ?? -1;
            lock (_store.SyncRoot)
            {
                var folder = path.Trim('/').Length == 0 ? null : RequiredFolder(ctx, path);
                var folders = _store.ChildNodes(folder).Where(n => !n.AttachmentId.HasValue).Skip(start - 1);
                if (take >= 0) folders = folders.Take(take);
                return Reply(new JArray(folders.Select(NodeDto).ToList()));
            }
        }

        /// <summary>Get_GetItem: [path, itemId] -> [the folder or filed attachment at that item id, else at that path; null when none].</summary>
        [WireMethod("Get_GetItem")]
        private JToken[] GetItem(RequestContext ctx)
        {
            var itemId = ctx.Int(1);
            lock (_store.SyncRoot)
            {
                var node = itemId.HasValue && _store.Nodes.TryGetValue(itemId.Value, out var byId) ? byId : _store.FindNode(ctx.String(0));
                return Reply(node == null ? null : NodeDto(node));
            }
        }

        /// <summary>Set_AddNewFolder: [collectionPath, folderName] -> [the new FileSystemNodeCollection]; a name already there -> ErrorCode 1002.</summary>
        [WireMethod("Set_AddNewFolder")]
        private JToken[] SetAddNewFolder(RequestContext ctx)
        {
            var name = (ctx.String(1) ?? "").Trim();
            if (name.Length == 0 || name.IndexOf('/') >= 0)
                throw new CBServerException(ErrorCodes.BadParameter, "Set_AddNewFolder: the folder name is empty or holds '/'.");
            lock (_store.SyncRoot)
            {
                var parent = RequiredFolder(ctx, ctx.String(0));
                if (_store.ChildNodes(parent).Any(n => string.Equals(_store.NodeName(n), name, StringComparison.OrdinalIgnoreCase)))
                    throw new CBServerException(ErrorCodes.BadParameter, $"Set_AddNewFolder: {name} is already in {_store.NodePath(parent)}.");
                return Reply(NodeDto(_store.AddNode(parent.ItemId, name)));
            }
        }

        #endregion
    }
}
