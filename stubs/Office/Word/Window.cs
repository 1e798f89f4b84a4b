// Stand-in for Microsoft Word (not rebuilt): the Window object of Microsoft.Office.Interop.Word (a document's window
// with its selection; Hwnd is the handle of the host's main window, set by the host).
namespace Microsoft.Office.Interop.Word
{
    public class Window
    {
        private readonly Application _application;

        internal Window(Application application, Document document)
        {
            _application = application;
            Document = document;
            Selection = new Selection(document);
        }

        public Selection Selection { get; }

        public Document Document { get; }

        /// <summary>The handle of the host's main window (every document window of the host shares it).</summary>
        public int Hwnd
        {
            get => _application.HostWindowHandle;
            set => _application.HostWindowHandle = value;
        }
    }
}
