// Stand-in for Microsoft Word with the VSTO runtime (not rebuilt): the host program's start. Creates the Word
// Application, opens the document, loads the add-in as VSTO would (AddInRuntime), raises each ribbon's Load, runs
// the window, and unloads the add-in on exit. The add-in's <addin>.dll.config becomes the configuration of the
// process (as VSTO gives each add-in its own .dll.config), by running the host in an AppDomain that has it.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Word = Microsoft.Office.Interop.Word;

namespace WordHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: mono WordHost.exe <add-in assembly path> [document.docx]");
                return 2;
            }
            string addInPath = Path.GetFullPath(args[0]);
            if (!File.Exists(addInPath))
            {
                Console.Error.WriteLine("WordHost: add-in assembly not found: " + addInPath);
                return 2;
            }

            // VSTO reads an add-in's settings from <addin>.dll.config: make it this process's configuration file, in a
            // domain created with it (ConfigurationManager reads the domain's ConfigurationFile, under Mono as well).
            string config = addInPath + ".config";
            string current = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (File.Exists(config) && !SamePath(current, config))
            {
                var setup = new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ApplicationName = "WordHost",
                    ConfigurationFile = config,
                };
                AppDomain domain = AppDomain.CreateDomain("WordHost (" + Path.GetFileName(addInPath) + ")", null, setup);
                try
                {
                    return domain.ExecuteAssembly(Assembly.GetExecutingAssembly().Location, args);
                }
                finally
                {
                    try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
                }
            }
            return Run(addInPath, args.Length > 1 ? args[1] : null);
        }

        private static int Run(string addInPath, string documentPath)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            System.Windows.Forms.Application.ThreadException += (s, e) => HostErrors.Show("Unhandled error", e.Exception);

            var word = new Word.Application();
            if (documentPath != null)
            {
                try
                {
                    word.Documents.Open(documentPath);
                }
                catch (Exception e) when (e is COMException || e is IOException || e is UnauthorizedAccessException)
                {
                    HostErrors.Show("Cannot open " + documentPath, e);
                }
            }
            if (word.Documents.Count == 0) word.Documents.Add();

            using (var form = new MainForm(word))
            {
                IntPtr handle = form.Handle;
                word.ActiveWindow.Hwnd = unchecked((int)handle.ToInt64());

                LoadedAddIn addIn = null;
                try
                {
                    addIn = AddInRuntime.Load(addInPath, word);
                }
                catch (Exception e)
                {
                    HostErrors.Show("The add-in " + Path.GetFileName(addInPath) + " could not be loaded", e);
                }

                if (addIn != null)
                {
                    form.ShowRibbons(addIn.Ribbons);
                    foreach (var ribbon in addIn.Ribbons)
                        HostErrors.Guard("Ribbon Load (" + (ribbon.Name ?? ribbon.GetType().Name) + ")", ribbon.PerformLoad);
                }

                System.Windows.Forms.Application.Run(form);

                if (addIn != null) HostErrors.Guard("Add-in shutdown", addIn.Unload, showDialog: false);
            }
            return 0;
        }

        private static bool SamePath(string a, string b) =>
            !string.IsNullOrEmpty(a) && string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.Ordinal);
    }

    /// <summary>Add-in errors: written to stderr and shown, as Office does with "show add-in user interface errors" on.</summary>
    internal static class HostErrors
    {
        public static void Guard(string what, Action action, bool showDialog = true)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (showDialog) Show(what, e);
                else Console.Error.WriteLine("WordHost: " + what + ": " + e);
            }
        }

        public static void Show(string what, Exception e)
        {
            Console.Error.WriteLine("WordHost: " + what + ": " + e);
            MessageBox.Show(what + ":\n\n" + e.Message, "Word stand-in", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
