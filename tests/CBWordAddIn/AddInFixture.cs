using System;
using System.Linq;
using System.Windows.Forms;
using CBServer;
using CBWordAddIn;
using Microsoft.Office.Tools;
using Xunit;
using ZenreZo;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.WordAddIn
{
    /// <summary>
    /// The add-in tests' collection: one add-in per test run (Globals.ThisAddIn can be set once per process).
    /// Every test class of the add-in goes in it: [Collection(AddInCollection.Name)]
    /// </summary>
    [CollectionDefinition(Name)]
    public class AddInCollection : ICollectionFixture<AddInFixture>
    {
        /// <summary>
        /// The collection's name, referenced from each test class's Collection attribute.
        /// </summary>
        public const string Name = "Word add-in";
    }

    /// <summary>
    /// The CB server stand-in, the Word stand-in with a document, and the add-in loaded in it as the host does, its
    /// ribbon loaded and its client logged in as demo
    /// </summary>
    public class AddInFixture : IDisposable
    {
        public StandInServer Server { get; }

        public Word.Application Word { get; }

        public LoadedAddIn AddIn { get; }

        public AddInFixture()
        {
            Server = new StandInServer();
            Server.Start();
            // the client is shared by the whole process: other test classes leave it logged in to their servers
            WordRequestManager.Instance.ServerAddress = Server.BaseAddress + "CBServer";
            Guid userId;
            // The client is logged in here, so the add-in and its ribbon load with a demo session
            // already open.
            WordRequestManager.Instance.Login("demo", "demo", "WordAddIn", "test", out userId);

            Word = new Word.Application();
            Word.Documents.Add();
            // The add-in loads into the document added above.
            AddIn = AddInRuntime.Load(typeof(ThisAddIn).Assembly.Location, Word);
            // Ribbon load is raised here for each ribbon, because nothing else raises it.
            foreach (var ribbon in AddIn.Ribbons)
                ribbon.PerformLoad();
        }

        /// <summary>
        /// The same ribbon instance that the add-in's globals expose, shared by every test in the
        /// collection.
        /// </summary>
        internal CBRibbon Ribbon => Globals.Ribbons.CBRibbon1;

        /// <summary>A new empty document, the active one.</summary>
        public Word.Document NewDocument() => Word.Documents.Add();

        /// <summary>Runs action, answering the message box it shows with answer (the box is closed as a click would).</summary>
        public static void AnswerMessageBox(DialogResult answer, Action action)
        {
            // A WinForms timer ticks only while this thread pumps messages. Here that is the
            // message box's modal loop, running inside action. It polls every 100 ms.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    // Ticks that come before the box opens do nothing.
                    if (box == null) return;
                    // Stopped first, so the answer is given once.
                    timer.Stop();
                    // Setting DialogResult on a modal form closes it and returns this value.
                    box.DialogResult = answer;
                };
                timer.Start();
                action();
            }
        }

        public void Dispose()
        {
            // The add-in is unloaded before the server is stopped.
            AddIn.Unload();
            Server.Dispose();
        }
    }
}
