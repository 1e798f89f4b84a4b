using System;
using System.IO;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// An item of the document file system: a folder or a file, with its virtual path, the CB object it stands for and its lock
    /// </summary>
    public class FileSystemItem
    {
        public long ItemId { get; set; }
        public long? ParentItemId { get; set; }
        public Guid? ObjectId { get; set; }
        public Guid? ParentObjectId { get; set; }
        public int? ObjectType { get; set; }
        /// <summary>0 the folder of an object type, 1 the folder of a CB object, 2 a file, 3 a folder</summary>
        public int ItemType { get; set; }
        public string Name { get; set; }
        public string VirtualPath { get; set; }
        public string FileExtension { get; set; }
        public long ContentLength { get; set; }
        public DateTimeOffset DateCreated { get; set; }
        public DateTimeOffset DateModified { get; set; }
        public Guid? LockToken { get; set; }
        public Guid? LockedById { get; set; }
        public string LockedByName { get; set; }
        public DateTimeOffset LockExpirationDate { get; set; }
        public bool IsClientPortalCopy { get; set; }
        public long? RelatedItemId { get; set; }

        /// <summary>
        /// The item's name, else the last part of its virtual path
        /// </summary>
        public string GetFileName()
        {
            return string.IsNullOrEmpty(Name) ? Path.GetFileName(VirtualPath) : Name;
        }

        /// <summary>
        /// Whether the item holds other items (the collection item types 0, 1 and 3)
        /// </summary>
        public bool IsCollection()
        {
            return ItemType == 0 || ItemType == 1 || ItemType == 3;
        }

        public bool IsEmail()
        {
            return string.Equals(FileExtension, ".msg", StringComparison.OrdinalIgnoreCase)
                   || string.Equals(FileExtension, ".eml", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The folders the system keeps for object types and CB objects, which a user may not move or delete while they hold items
        /// </summary>
        public bool IsRestrictedType()
        {
            return ItemType == 0 || ItemType == 1;
        }
    }
}
