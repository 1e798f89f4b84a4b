/*
 * Saves, revises, overwrites, opens and deletes mail-merge templates through MergeController, then
 * checks the server's store and the template lists the shared client returns. SaveNewTemplate puts
 * text in a new document, selects the matter type and saves it as a new template. The id the
 * controller writes into the document's CBMergeTemplateId property is how later steps find the
 * template. Byte comparisons between the locally saved file and the server's copy show that
 * uploads and downloads keep the file exact.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CBWordAddIn;
using CBWordAddIn.Controllers;
using MesaUtilities;
using Xunit;
using ZenreZo;
using ZenreZo.Utilities;

namespace Tests.WordAddIn
{
    /// <summary>
    /// Mail-merge templates: saved new, as a revision and over themselves, listed, opened, deleted
    /// </summary>
    [Collection(AddInCollection.Name)]
    public class MergeTemplateTests
    {
        private readonly AddInFixture _fixture;

        public MergeTemplateTests(AddInFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>A new matter template saved as the Save Template form does; returns its id.</summary>
        private int SaveNewTemplate(string text)
        {
            var doc = _fixture.NewDocument();
            doc.ReplaceText(0, 0, text);
            MergeController.ItemSelected(_fixture.Ribbon, MergeController.LoadItemTypes(_fixture.Ribbon, 1001));
            // A fresh GUID in the name keeps templates from different tests and runs apart on the
            // shared server.
            string name = "Template " + Guid.NewGuid().ToString("N");
            new MergeController().SaveAsDocument(SaveMode.AddNew, new MailMergeTemplate { Name = name, ObjectType = 1001, ObjectTypeName = "Matter" });
            // The new id is read from the CBMergeTemplateId property that the save writes on the
            // document.
            return int.Parse(Globals.ThisAddIn.GetDocumentCbProperty("CBMergeTemplateId"));
        }

        private byte[] ServerBytes(int templateId) => _fixture.Server.Store.GetTemplate(templateId).Contents;

        private static byte[] SavedFile() => File.ReadAllBytes(Globals.ThisAddIn.GetDocumentFilePath());

        [Fact]
        public void Template_SavedNew_ThenAsRevision_ThenOverItself_IsListedWithItsRevision()
        {
            int id = SaveNewTemplate("Dear client,");
            // The file the add-in saved locally and the server's copy must match byte for byte.
            Assert.Equal(SavedFile(), ServerBytes(id));
            Assert.Equal(1001, _fixture.Server.Store.GetTemplate(id).ObjectType);

            var doc = Globals.ThisAddIn.GetActiveDocument();
            doc.ReplaceText(0, 0, "Revised. ");
            // AddRevision gives the revision a new id, and the document property now points at it.
            new MergeController().SaveAsDocument(SaveMode.AddRevision, new MailMergeTemplate { Name = "Revised", ObjectType = 1001 });
            int revisionId = int.Parse(Globals.ThisAddIn.GetDocumentCbProperty("CBMergeTemplateId"));
            Assert.NotEqual(id, revisionId);
            Assert.Equal(SavedFile(), ServerBytes(revisionId));

            doc.ReplaceText(0, 0, "Updated. ");
            var controller = new MergeController();
            Assert.False(controller.IsNewTemplate());
            // With a template id on the document IsNewTemplate is false, and SaveExistingDocument
            // uploads over the revision without creating another one.
            controller.SaveExistingDocument();
            Assert.Equal(SavedFile(), ServerBytes(revisionId));

            var client = WordRequestManager.Instance;
            // The template list shows the first id but not its revision, while the revisions of
            // the first id list both in order.
            Assert.Contains(id, client.MailMergeGetWordTemplateList(1001, false).Select(t => t.Id.Value));
            Assert.DoesNotContain(revisionId, client.MailMergeGetWordTemplateList(1001, false).Select(t => t.Id.Value));
            Assert.Equal(new[] { id, revisionId }, client.MailMergeGetTemplateRevisions(id, true).Select(t => t.Id.Value));
            Assert.Equal("Revised", new MergeController().GetTemplateInfo(revisionId).Name);
        }

        [Fact]
        public void Template_OpensWithTheSameBytes_AndItsItemType()
        {
            // more than one 250,000-byte chunk each way
            var random = new Random(7);
            var text = new StringBuilder();
            // 500,000 printable ASCII characters from a seeded Random give a saved file above
            // 250,000 bytes, as the assert below checks.
            for (int i = 0; i < 500000; i++)
                text.Append((char)random.Next(33, 127));
            int id = SaveNewTemplate(text.ToString());
            byte[] saved = SavedFile();
            Assert.True(saved.Length > 250000);
            _fixture.NewDocument();
            // A new document with its item type reset ensures that the type and fields seen after
            // opening come from the template.
            MergeController.ResetItemType(_fixture.Ribbon);

            MergeController.OpenTemplate(new MergeController().GetTemplateInfo(id), true);

            // The file opened from the server equals the one saved, so the chunked transfer kept
            // every byte.
            Assert.Equal(saved, SavedFile());
            Assert.Equal(id.ToString(), Globals.ThisAddIn.GetDocumentCbProperty("CBMergeTemplateId"));
            Assert.Equal(1001, _fixture.Ribbon.SelectedMergeItemType.ObjectType);
            Assert.True(_fixture.Ribbon.FieldsGallery.Visible);
            Assert.Contains("Matter number", _fixture.Ribbon.FieldsGallery.Items.Select(i => i.Label));
        }

        [Fact]
        public void DeletedTemplate_IsNoLongerListed()
        {
            int id = SaveNewTemplate("To be deleted");
            bool deleted = false;

            // DeleteTemplate asks for confirmation in a message box; AnswerMessageBox answers Yes
            // so the call can return.
            AddInFixture.AnswerMessageBox(DialogResult.Yes,
                () => deleted = MergeController.DeleteTemplate(new MergeController().GetTemplateInfo(id)));

            Assert.True(deleted);
            Assert.DoesNotContain(id, WordRequestManager.Instance.MailMergeGetWordTemplateList(1001, false).Select(t => t.Id.Value));
            Assert.Null(_fixture.Server.Store.GetTemplate(id));
            // Deleting also clears the template id from the active document.
            Assert.Equal("", Globals.ThisAddIn.GetDocumentCbProperty("CBMergeTemplateId"));
        }
    }
}
