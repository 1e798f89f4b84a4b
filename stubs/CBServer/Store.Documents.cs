// Stand-in for the product's CB server (the real server is not rebuilt).
// The store's state for documents: revisions of attachments (their bytes), uploads in progress, result sets of
// list requests, word sessions and the folder tree. Attachments themselves are objects of type 17 in Objects; the
// bytes of an attachment's latest revision are also in Files (attachment id -> bytes).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace CBServer
{
    /// <summary>One revision of an attachment: its number (1, 2, ...) and its bytes.</summary>
    public class StoredRevision
    {
        public int Number { get; set; }
        public byte[] Bytes { get; set; } = new byte[0];
        public DateTime SavedUtc { get; set; }
    }

    /// <summary>The ids a list request found, in list order, paged by index afterwards.</summary>
    public class StoredResultSet
    {
        public Guid Id { get; set; }
        public int ObjectType { get; set; }
        public List<Guid> ObjectIds { get; set; } = new List<Guid>();
    }

    /// <summary>A document opened in Word from the server: the attachment and the object it was opened from.</summary>
    public class StoredWordSession
    {
        public Guid SessionId { get; set; }
        public Guid UserId { get; set; }
        public Guid ObjectId { get; set; }
        public Guid? ParentId { get; set; }
        public int ParentType { get; set; }
    }

    /// <summary>
    /// A node of the folder tree: a folder (ObjectId set on the folder of a CB object, such as a matter) or a filed
    /// attachment (AttachmentId set). The type folders ("/Matters") and object folders ("/Matters/Acme v. Roadrunner")
    /// are made when first reached; sub-folders by Set_AddNewFolder.
    /// </summary>
    public class StoredNode
    {
        public long ItemId { get; set; }
        public long? ParentItemId { get; set; }
        public string Name { get; set; }
        public Guid? ObjectId { get; set; }
        public int ObjectType { get; set; }
        public Guid? AttachmentId { get; set; }
    }

    public partial class CBStore
    {
        /// <summary>Object type of attachments.</summary>
        public const int AttachmentObjectType = 17;
        public const int FileSizeItemType = 1414;
        public const int FileModifiedItemType = 1410;
        public const int RevisionNumberItemType = 1417;

        /// <summary>Revisions of each attachment, oldest first (none recorded: the bytes in Files are revision 1).</summary>
        [JsonIgnore]
        public Dictionary<Guid, List<StoredRevision>> Revisions { get; } = new Dictionary<Guid, List<StoredRevision>>();

        /// <summary>Bytes uploaded so far for an attachment, kept until Set_FinalizeAttachmentUpload.</summary>
        [JsonIgnore]
        public Dictionary<Guid, List<byte>> Uploads { get; } = new Dictionary<Guid, List<byte>>();

        [JsonIgnore]
        public Dictionary<Guid, StoredResultSet> ResultSets { get; } = new Dictionary<Guid, StoredResultSet>();

        [JsonIgnore]
        public Dictionary<Guid, StoredWordSession> WordSessions { get; } = new Dictionary<Guid, StoredWordSession>();

        [JsonIgnore]
        public Dictionary<long, StoredNode> Nodes { get; } = new Dictionary<long, StoredNode>();

        /// <summary>The revisions of an attachment, oldest first (a snapshot).</summary>
        public List<StoredRevision> GetRevisions(Guid attachmentId)
        {
            lock (SyncRoot)
            {
                return RevisionList(attachmentId).ToList();
            }
        }

        /// <summary>The folder an attachment is filed in, or null.</summary>
        public StoredNode GetFolderOf(Guid attachmentId)
        {
            lock (SyncRoot)
            {
                var file = Nodes.Values.FirstOrDefault(n => n.AttachmentId == attachmentId);
                return file?.ParentItemId != null && Nodes.TryGetValue(file.ParentItemId.Value, out var folder) ? folder : null;
            }
        }

        // Revision 1 is made from Files the first time an attachment's revisions are touched.
        private List<StoredRevision> RevisionList(Guid attachmentId)
        {
            if (!Revisions.TryGetValue(attachmentId, out var list))
            {
                list = new List<StoredRevision>();
                if (Files.TryGetValue(attachmentId, out var bytes))
                    list.Add(new StoredRevision { Number = 1, Bytes = bytes, SavedUtc = DateTime.UtcNow });
                Revisions[attachmentId] = list;
            }
            return list;
        }

        /// <summary>Starts a new, empty revision of an attachment; the next finalized upload fills it.</summary>
        public int AddRevision(Guid attachmentId)
        {
            lock (SyncRoot)
            {
                var list = RevisionList(attachmentId);
                if (list.Count == 0)
                    list.Add(new StoredRevision { Number = 1, SavedUtc = DateTime.UtcNow });
                var revision = new StoredRevision { Number = list.Count + 1, SavedUtc = DateTime.UtcNow };
                list.Add(revision);
                Files[attachmentId] = revision.Bytes;
                Uploads.Remove(attachmentId);
                if (Objects.TryGetValue(attachmentId, out var obj))
                    obj.Values[RevisionNumberItemType] = revision.Number.ToString(CultureInfo.InvariantCulture);
                return revision.Number;
            }
        }

        /// <summary>Makes the uploaded bytes the content of the attachment's latest revision.</summary>
        public void CommitUpload(Guid attachmentId, byte[] bytes)
        {
            lock (SyncRoot)
            {
                var list = RevisionList(attachmentId);
                if (list.Count == 0)
                    list.Add(new StoredRevision { Number = 1 });
                var latest = list[list.Count - 1];
                latest.Bytes = bytes;
                latest.SavedUtc = DateTime.UtcNow;
                Files[attachmentId] = bytes;
                if (Objects.TryGetValue(attachmentId, out var obj))
                {
                    obj.Values[FileSizeItemType] = bytes.Length.ToString(CultureInfo.InvariantCulture);
                    obj.Values[FileModifiedItemType] = Wire.IsoDate(DateTime.Now);
                    obj.Values[RevisionNumberItemType] = latest.Number.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        #region Folder tree (call with SyncRoot held)

        private long _lastItemId;

        internal StoredNode AddNode(long? parentItemId, string name, Guid? objectId = null, int objectType = 0, Guid? attachmentId = null)
        {
            var node = new StoredNode
            {
                ItemId = ++_lastItemId, ParentItemId = parentItemId, Name = name,
                ObjectId = objectId, ObjectType = objectType, AttachmentId = attachmentId,
            };
            Nodes[node.ItemId] = node;
            return node;
        }

        /// <summary>The type folder "/{plural name}" of an object type that has objects.</summary>
        internal StoredNode TypeFolder(ObjectTypeDefinition def)
        {
            var name = string.IsNullOrEmpty(def.PluralName) ? def.Name + "s" : def.PluralName;
            return Nodes.Values.FirstOrDefault(n => n.ParentItemId == null && n.ObjectType == def.ObjectType && n.ObjectId == null)
                   ?? AddNode(null, name, null, def.ObjectType);
        }

        /// <summary>The folder of a CB object, "/{plural name}/{object name}".</summary>
        internal StoredNode ObjectFolder(StoredObject obj)
        {
            var existing = Nodes.Values.FirstOrDefault(n => n.ObjectId == obj.Id && n.AttachmentId == null);
            if (existing != null) return existing;
            ObjectTypes.TryGetValue(obj.ObjectType, out var def);
            var typeFolder = TypeFolder(def ?? new ObjectTypeDefinition { ObjectType = obj.ObjectType, Name = "Type " + obj.ObjectType });
            return AddNode(typeFolder.ItemId, obj.Name ?? obj.Id.ToString(), obj.Id, obj.ObjectType);
        }

        /// <summary>A node's name: the folder of an object and a filed attachment are named as the object now is.</summary>
        internal string NodeName(StoredNode node)
        {
            var objectId = node.AttachmentId ?? node.ObjectId;
            if (objectId.HasValue && Objects.TryGetValue(objectId.Value, out var obj) && obj.Name != null)
                return obj.Name;
            return node.Name;
        }

        internal string NodePath(StoredNode node)
        {
            var parts = new List<string>();
            for (var n = node; n != null; n = n.ParentItemId.HasValue && Nodes.TryGetValue(n.ParentItemId.Value, out var p) ? p : null)
                parts.Insert(0, NodeName(n));
            return "/" + string.Join("/", parts);
        }

        /// <summary>The CB object whose folder a node is in (the nearest object folder up the tree).</summary>
        internal Guid? NodeObjectId(StoredNode node)
        {
            for (var n = node; n != null; n = n.ParentItemId.HasValue && Nodes.TryGetValue(n.ParentItemId.Value, out var p) ? p : null)
                if (n.ObjectId.HasValue) return n.ObjectId;
            return null;
        }

        /// <summary>The children of a folder (null: the root), making the type and object folders they stand for.</summary>
        internal List<StoredNode> ChildNodes(StoredNode folder)
        {
            if (folder == null)
            {
                foreach (var def in ObjectTypes.Values.Where(d => d.ObjectType != AttachmentObjectType && Objects.Values.Any(o => o.ObjectType == d.ObjectType)))
                    TypeFolder(def);
            }
            else if (folder.ParentItemId == null && folder.ObjectId == null)
            {
                foreach (var obj in Objects.Values.Where(o => o.ObjectType == folder.ObjectType))
                    ObjectFolder(obj);
            }
            var parentId = folder?.ItemId;
            return Nodes.Values.Where(n => n.ParentItemId == parentId)
                .OrderBy(n => n.AttachmentId.HasValue).ThenBy(n => NodeName(n), StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>The node at a virtual path ("/Matters/Acme v. Roadrunner/Letters"), or null.</summary>
        internal StoredNode FindNode(string path)
        {
            StoredNode node = null;
            foreach (var part in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                node = ChildNodes(node).FirstOrDefault(n => string.Equals(NodeName(n), part, StringComparison.OrdinalIgnoreCase));
                if (node == null) return null;
            }
            return node;
        }

        #endregion
    }
}
