namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// Virtual path helpers of the document file system ("/Matters/Acme v. Roadrunner/Letters/Letter.docx")
    /// </summary>
    public static class FileSystemUtilities
    {
        /// <summary>
        /// The path of the folder holding an item; "/" for a top-level item
        /// </summary>
        public static string GetParentCollectionPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var itemPath = path.TrimEnd('/');
            var index = itemPath.LastIndexOf('/');
            return index <= 0 ? "/" : itemPath.Substring(0, index);
        }
    }
}
