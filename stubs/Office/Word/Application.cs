// Stand-in for Microsoft Word (not rebuilt): the Word Application object of Microsoft.Office.Interop.Word
// (documents, the active document and window, the selection, the DocumentChange event). A plain class, not COM.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        internal const string NoDocumentMessage = "This command is not available because no document is open.";

        private Document _active;
        private int _newDocumentCounter;

        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; }

        /// <summary>The active document; throws as Word does when no document is open.</summary>
        public Document ActiveDocument => _active ?? throw new COMException(NoDocumentMessage);

        public Window ActiveWindow => ActiveDocument.ActiveWindow;

        /// <summary>The selection of the active window.</summary>
        public Selection Selection => ActiveWindow.Selection;

        /// <summary>Raised when a document is opened, created or closed, or another document becomes active.</summary>
        public event EventHandler DocumentChange;

        /// <summary>The handle the host gives every document window (Window.Hwnd): its main window.</summary>
        internal int HostWindowHandle { get; set; }

        internal int NextDocumentNumber() => ++_newDocumentCounter;

        internal bool HasActiveDocument => _active != null;

        internal void Activate(Document document)
        {
            if (ReferenceEquals(_active, document)) return;
            _active = document;
            DocumentChange?.Invoke(this, EventArgs.Empty);
        }

        internal void OnDocumentClosed(Document document)
        {
            if (ReferenceEquals(_active, document))
            {
                _active = Documents.Count > 0 ? Documents[Documents.Count] : null;
            }
            DocumentChange?.Invoke(this, EventArgs.Empty);
        }
    }
}
