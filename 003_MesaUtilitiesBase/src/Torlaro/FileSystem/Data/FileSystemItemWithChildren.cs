namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// A file system item read with its children: whether it has any, and the version of its latest file
    /// </summary>
    public class FileSystemItemWithChildren : FileSystemItem
    {
        public bool HasChildren { get; set; }
        public decimal? Version { get; set; }
    }
}
