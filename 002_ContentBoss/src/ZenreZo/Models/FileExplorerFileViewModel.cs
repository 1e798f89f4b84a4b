namespace ZenreZo.Models
{
    /// <summary>
    /// A folder or file as the file explorer view shows it (paths url-encoded, dates in unix seconds)
    /// </summary>
    public class FileExplorerFileViewModel
    {
        public string Id { get; set; }
        public string ObjectId { get; set; }
        public string Path { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        public long Date { get; set; }
        public long Size { get; set; }
        public string Parent { get; set; }
        public bool IsRestricted { get; set; }
        public string LockToken { get; set; }
        public string LockedByName { get; set; }
        public long LockExpirationDate { get; set; }
        public bool CanUnlock { get; set; }
        /// <summary>1 for a folder</summary>
        public int Branch { get; set; }
        /// <summary>1 when the folder holds other folders</summary>
        public int ChildBranch { get; set; }
    }
}
