/*
 * Implements IAddIn over a plain file in its own temp folder, so the document controllers can
 * save, open and copy the active document without Word. CB properties live in a public dictionary
 * that tests seed and read, and a missing property reads as the empty string. The collection
 * definition below keeps the tests that set AddInGlobals and the shared client from running in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZenreZo;

namespace Tests.ContentBoss
{
    /// <summary>
    /// An IAddIn whose active document is a local file (any bytes) with its CB properties in a dictionary
    /// </summary>
    public class DocumentTestAddIn : IAddIn
    {
        /// <summary>
        /// Each instance gets its own GUID-named folder, so instances never share a file.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CBDocumentTests", Guid.NewGuid().ToString("N"));

        public DocumentTestAddIn(byte[] contents)
        {
            Directory.CreateDirectory(_folder);
            FilePath = Path.Combine(_folder, "Draft.docx");
            File.WriteAllBytes(FilePath, contents);
        }

        public string FilePath { get; private set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string GetDocumentCbProperty(string name) => Properties.TryGetValue(name, out var value) ? value : "";
        public void SetDocumentCbProperty(string name, string value) => Properties[name] = value;
        public DateTime GetDocumentCreationDate() => File.GetCreationTime(FilePath);
        public string GetDocumentFilePath() => FilePath;
        public int GetDocumentFileSize() => (int)new FileInfo(FilePath).Length;
        public bool GetDocumentIsReadOnly() => false;
        public string SaveActiveDocument() => FilePath;

        /// <summary>
        /// Opening points the add-in at the downloaded file and drops the old properties, so only
        /// the ones the controller sets after opening remain.
        /// </summary>
        public void OpenDocument(string filePath)
        {
            FilePath = filePath;
            Properties.Clear();
        }

        public string SaveTemporaryLocalCopy(string fileName = null)
        {
            // The copy goes in a copy subfolder of the instance's folder, named fileName or else
            // the current file's name, and replaces any earlier copy.
            string copy = Path.Combine(_folder, "copy", string.IsNullOrEmpty(fileName) ? Path.GetFileName(FilePath) : fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(FilePath, copy, true);
            return copy;
        }
    }

    /// <summary>
    /// The controllers read the static AddInGlobals and WordRequestManager, so these tests run alone
    /// </summary>
    [CollectionDefinition("Documents add-in globals", DisableParallelization = true)]
    public class DocumentGlobalsCollection
    {
    }
}
