// Stand-in for Microsoft Word (not rebuilt): the Documents collection of Microsoft.Office.Interop.Word
// (Count, 1-based indexer, Open of a .docx file, Add of a new empty document).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Documents : IEnumerable<Document>
    {
        private readonly Application _application;
        private readonly List<Document> _documents = new List<Document>();

        internal Documents(Application application)
        {
            _application = application;
        }

        public int Count => _documents.Count;

        /// <summary>1-based, as in Word.</summary>
        public Document this[int index]
        {
            get
            {
                if (index < 1 || index > _documents.Count)
                    throw new COMException("The requested member of the collection does not exist.");
                return _documents[index - 1];
            }
        }

        /// <summary>Opens a .docx file; the opened document becomes the active one. Opening a file that is already
        /// open returns (and activates) that document.</summary>
        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null, object AddToRecentFiles = null)
        {
            string fileName = OptionalString(FileName);
            if (string.IsNullOrEmpty(fileName))
                throw new COMException("A file name is required.");
            string fullPath = System.IO.Path.GetFullPath(fileName);

            foreach (Document open in _documents)
            {
                if (open.IsSavedAt(fullPath))
                {
                    _application.Activate(open);
                    return open;
                }
            }

            if (!File.Exists(fullPath))
                throw new COMException("Sorry, we couldn't find your file. Was it moved, renamed, or deleted?\n(" + fullPath + ")");

            bool readOnly = OptionalBool(ReadOnly) || (File.GetAttributes(fullPath) & FileAttributes.ReadOnly) != 0;
            Document document = Document.Load(_application, fullPath, readOnly);
            _documents.Add(document);
            _application.Activate(document);
            return document;
        }

        /// <summary>A new empty document ("Document1", "Document2"...), never saved; it becomes the active one.</summary>
        public Document Add()
        {
            var document = new Document(_application, "Document" + _application.NextDocumentNumber());
            _documents.Add(document);
            _application.Activate(document);
            return document;
        }

        public IEnumerator<Document> GetEnumerator() => new List<Document>(_documents).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Remove(Document document) => _documents.Remove(document);

        internal static bool IsMissing(object value) => value == null || value is Missing;

        internal static string OptionalString(object value) => IsMissing(value) ? null : Convert.ToString(value);

        internal static bool OptionalBool(object value) => !IsMissing(value) && Convert.ToBoolean(value);
    }
}
