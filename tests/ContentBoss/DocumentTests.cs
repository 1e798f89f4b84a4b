/*
 * Tests the open and save controllers against a fresh server from a new ServerFixture per test.
 * Each constructor logs the shared WordRequestManager client in and sets a DocumentTestAddIn
 * holding 600,000 generated bytes as AddInGlobals.ThisAddIn. The open test lists a matter's
 * attachments through a recording IOpenView and opens one. The save tests set CBObjectId or pass a
 * matter and folder to SaveController, then check the stored bytes, revisions, name, parent and
 * folder. Dispose stops the server, and the next test's constructor overwrites the static client
 * and globals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Domain;
using MesaUtilities;
using Models;
using Tests.Domain;
using Xunit;
using ZenreZo;
using ZenreZo.Controllers;
using ZenreZo.Utilities;

namespace Tests.ContentBoss
{
    [Collection("Documents add-in globals")]
    public class DocumentTests : IDisposable
    {
        // Seeds of stubs/CBServer/data.json
        private static readonly Guid Matter1 = new Guid("d8ef690a-5a9d-47b9-b2d6-600cb410bd79");
        private static readonly Guid Matter2 = new Guid("622d0d59-0469-4c49-8d43-01ef7bd2069a");
        private static readonly Guid EngagementLetter = new Guid("a0000000-0000-4000-8000-000000000001");
        private static readonly Guid Complaint = new Guid("a0000000-0000-4000-8000-000000000002");
        private static readonly Guid Correspondence004 = new Guid("a0000000-0000-4000-8000-000000000004");

        private readonly ServerFixture _server = new ServerFixture();
        /// <summary>
        /// i * 7 % 251 maps i = 0, 1, 2 to 0, 7, 14 and wraps below 251, so any shifted, lost or
        /// repeated chunk changes the byte comparison.
        /// </summary>
        private readonly byte[] _bytes = Enumerable.Range(0, 600000).Select(i => (byte)(i * 7 % 251)).ToArray();
        private readonly DocumentTestAddIn _addIn;
        private readonly CBRestRequestManager _client = WordRequestManager.Instance;

        public DocumentTests()
        {
            _client.ServerAddress = _server.Server.BaseAddress + "CBServer";
            Guid userId;
            _client.Login("demo", "demo", "WordAddIn", "CB Word Add-in", out userId);
            // The add-in is created after login and replaces whatever the previous test left in
            // the static globals.
            AddInGlobals.ThisAddIn = _addIn = new DocumentTestAddIn(_bytes);
        }

        public void Dispose() => _server.Dispose();

        private CBServer.CBStore Store => _server.Server.Store;

        [Fact]
        public void Open_ListsTheMattersAttachmentsAndOpensOneWithItsProperties()
        {
            _addIn.Properties["CBLinkedId"] = Matter1.ToString();
            _addIn.Properties["CBLinkedType"] = "1001";
            var view = new TestOpenView();
            var openCtrl = new OpenController(view);

            openCtrl.LoadView();
            // LoadRow pulls the first row from the virtual attachment model that the view
            // received.
            Attachment complaint = PageManagerTests.LoadRow((PageManager)view.Attachments, 0);
            string path = openCtrl.OpenAttachment(complaint);

            Assert.Contains(view.ObjectTypes, t => t.LookupType == 1001 && t.Label == "Matter");
            // The 105 rows come from the seeded data for Matter1.
            Assert.Equal(105, view.Attachments.RowCount);
            Assert.Equal("Complaint.docx", Path.GetFileName(path));
            Assert.Equal(Store.GetFile(Complaint), File.ReadAllBytes(_addIn.FilePath));
            Assert.Equal(Complaint.ToString(), _addIn.Properties["CBObjectId"]);
            Assert.Equal(_client.ServerAddress, _addIn.Properties["CBServer"]);
            // Opening also records a Word session for the attachment on the server, and the add-in
            // keeps that session's id in CBWordSessionId.
            Assert.Equal(Complaint, Store.WordSessions[Guid.Parse(_addIn.Properties["CBWordSessionId"])].ObjectId);
            Assert.Equal(Matter1.ToString(), _addIn.Properties["CBLinkedId"]);
            // CBLinkedName is filled from the server's matter name.
            Assert.Equal("Acme v. Roadrunner", _addIn.Properties["CBLinkedName"]);
        }

        [Fact]
        public void SaveExisting_UploadsTheDocumentInChunksOverTheAttachment()
        {
            _addIn.Properties["CBObjectId"] = Correspondence004.ToString();
            var saveCtrl = new SaveController();

            Assert.False(saveCtrl.IsNewDocument());
            // SaveExistingDocument runs on a thread with a deadline, so a failure shows up as a
            // failed assert instead of a blocked test.
            RunWithoutErrorBox(saveCtrl.SaveExistingDocument);

            Assert.Equal(_bytes, Store.GetFile(Correspondence004));
            // Saving over an existing attachment keeps a single revision and sets the size field
            // to the 600,000 bytes sent.
            Assert.Single(Store.GetRevisions(Correspondence004));
            Assert.Equal("600000", Store.GetFieldValue(Correspondence004, AttachmentFields.FileSize));
            Assert.Equal(Matter1, Store.GetObject(Correspondence004).ParentId);
        }

        [Fact]
        public void SaveAsNew_CreatesAnAttachmentLinkedToTheMatterInTheChosenFolder()
        {
            // A new folder is created under Matter2's virtual path first; the returned collection
            // gives both the path and the folder that the save receives.
            FileSystemNodeCollection folder = _client.AddNewFolder(_client.GetVirtualPath(Matter2), "Leases");

            new SaveController().SaveAsDocument(SaveMode.New, 1001, Matter2, new CBKeyValuePairCollection(), folder.Path, "Lease summary.docx", folder);

            // The new attachment's id is the one the save writes to CBObjectId.
            Guid id = Guid.Parse(_addIn.Properties["CBObjectId"]);
            Assert.Equal("Lease summary.docx", Store.GetObject(id).Name);
            Assert.Equal(Matter2, Store.GetObject(id).ParentId);
            Assert.Equal(_bytes, Store.GetFile(id));
            Assert.Equal("Leases", Store.GetFolderOf(id).Name);
        }

        [Fact]
        public void SaveAsRevision_AddsARevisionAndKeepsTheOldOne()
        {
            byte[] oldBytes = Store.GetFile(EngagementLetter);
            _addIn.Properties["CBObjectId"] = EngagementLetter.ToString();

            // Revision mode works from CBObjectId, so the type, parent and folder arguments are
            // left empty.
            new SaveController().SaveAsDocument(SaveMode.Revision, 0, Guid.Empty, new CBKeyValuePairCollection(), "", "Engagement letter.docx", null);

            List<CBServer.StoredRevision> revisions = Store.GetRevisions(EngagementLetter);
            // Revision 1 keeps the old bytes and revision 2 holds the new ones, which also become
            // the current file, while the name and parent stay the same.
            Assert.Equal(new[] { 1, 2 }, revisions.Select(r => r.Number));
            Assert.Equal(oldBytes, revisions[0].Bytes);
            Assert.Equal(_bytes, revisions[1].Bytes);
            Assert.Equal(_bytes, Store.GetFile(EngagementLetter));
            Assert.Equal("Engagement letter.docx", Store.GetObject(EngagementLetter).Name);
            Assert.Equal(Matter1, Store.GetObject(EngagementLetter).ParentId);
            Assert.Equal(EngagementLetter.ToString(), _addIn.Properties["CBObjectId"]);
        }

        [Fact]
        public void Overwrite_ReplacesTheBytesAndTheName()
        {
            _addIn.Properties["CBObjectId"] = Complaint.ToString();
            var fields = new CBKeyValuePairCollection();
            // The new name goes in the field collection under 17:1026 as well as in the file name
            // argument; Overwrite replaces the bytes without adding a revision.
            fields.Add("17:1026", "Complaint (amended).docx");

            new SaveController().SaveAsDocument(SaveMode.Overwrite, 0, Guid.Empty, fields, "", "Complaint (amended).docx", null);

            Assert.Equal(_bytes, Store.GetFile(Complaint));
            Assert.Single(Store.GetRevisions(Complaint));
            Assert.Equal("Complaint (amended).docx", Store.GetObject(Complaint).Name);
            Assert.Equal(Matter1, Store.GetObject(Complaint).ParentId);
        }

        // SaveExistingDocument shows its errors in a message box, which would wait for a click forever
        private static void RunWithoutErrorBox(Action action)
        {
            // A background thread keeps a stuck save from holding the test process open; Join
            // waits at most 60 seconds.
            var thread = new Thread(() => action()) { IsBackground = true };
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the save did not return (an error box is showing)");
        }

        /// <summary>
        /// Records what OpenController hands to the view; members the open path does not use throw,
        /// and ShowError rethrows so that a controller error fails the test.
        /// </summary>
        private class TestOpenView : IOpenView
        {
            public List<FieldInformation> ObjectTypes;
            public IAttachmentModel Attachments;

            public void LoadObjectTypes(List<FieldInformation> objectTypes) => ObjectTypes = objectTypes;
            public void LoadAttachments(List<Attachment> attachments) => throw new NotSupportedException();
            public void LoadAttachmentsVirtual(IAttachmentModel dataSource) => Attachments = dataSource;
            public void SetLoading(bool loading) { }
            public void ShowError(Exception ex) => throw ex;
            public Attachment GetSelectedAttachment() => throw new NotSupportedException();
            public void SetAttachmentFilter(AttachmentFilter filter) { }
        }
    }
}
