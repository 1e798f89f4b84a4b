/*
 * Holds one entry of a file-explorer listing as plain settable properties, with no logic of its
 * own. Parent, object, lock, version and related-item fields are nullable, so an entry can leave
 * them empty; ItemId, the dates and Size are not nullable and take their type's default when
 * unset.
 */
using System;

namespace Models
{
    /// <summary>
    /// A folder or file as the file explorer lists it
    /// </summary>
    public class FileExplorerItem
    {
        public long ItemId { get; set; }
        public long? ParentItemId { get; set; }
        public Guid? ObjectId { get; set; }
        public Guid? ParentObjectId { get; set; }
        public string FileName { get; set; }
        public string VirtualPath { get; set; }
        public string Creator { get; set; }
        public DateTimeOffset DateCreated { get; set; }
        public DateTimeOffset DateModified { get; set; }
        public long Size { get; set; }
        public bool IsCollection { get; set; }
        public bool IsEmail { get; set; }
        public bool IsRestricted { get; set; }
        public bool HasChildren { get; set; }
        public int? ObjectType { get; set; }
        public Guid? LockToken { get; set; }
        public Guid? LockedById { get; set; }
        public string LockedByName { get; set; }
        /// <summary>
        /// Not nullable, unlike LockToken and LockedById, so an unlocked item still carries a value
        /// here, default(DateTimeOffset) unless one is set.
        /// </summary>
        public DateTimeOffset LockExpirationDate { get; set; }
        public decimal? Version { get; set; }
        public bool IsClientPortalCopy { get; set; }
        public long? RelatedItemId { get; set; }
    }
}
