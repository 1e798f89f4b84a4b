/*
 * Exercises MergeController's mail-merge functions through the ribbon of the add-in in the shared
 * AddInFixture. The tests load item types from the server, select the matter type 1001, insert
 * MERGEFIELD fields at the Word selection, remove them and reset the item type. Each test starts
 * from a new active document and reads back the ribbon galleries and buttons, the document's CB
 * properties and, in one case, the saved .docx parsed with the Open XML SDK. The permission test
 * edits the server user's permissions under the store's lock and restores them in finally.
 */
using System.IO;
using System.Linq;
using CBWordAddIn;
using CBWordAddIn.Controllers;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace Tests.WordAddIn
{
    /// <summary>
    /// The item-type and field galleries, inserting merge fields, removing them and resetting the item type
    /// </summary>
    [Collection(AddInCollection.Name)]
    public class MergeFieldTests
    {
        private readonly AddInFixture _fixture;

        public MergeFieldTests(AddInFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// LoadItemTypes fills the item-type gallery and returns the tag for 1001; ItemSelected
        /// then switches the ribbon to that type's fields, so the inserts below depend on it.
        /// </summary>
        private cbItemTypesTag SelectMatter()
        {
            cbItemTypesTag matter = MergeController.LoadItemTypes(_fixture.Ribbon, 1001);
            MergeController.ItemSelected(_fixture.Ribbon, matter);
            return matter;
        }

        /// <summary>
        /// Builds field properties from a label and an id of the form itemType:field, such as
        /// 1001:1083, and inserts them at the current selection.
        /// </summary>
        private static void InsertField(string label, string fieldId)
        {
            MergeController.InsertField(new cbFieldProperties(label, fieldId).getFieldProperties());
        }

        [Fact]
        public void ItemTypesAndTheirFields_AreListedFromTheServer()
        {
            _fixture.NewDocument();
            CBRibbon ribbon = _fixture.Ribbon;

            cbItemTypesTag matter = SelectMatter();

            Assert.Equal(new[] { "Contacts", "Matters" }, ribbon.ItemTypesGallery.Items.Select(i => i.Label));
            Assert.Equal(1001, matter.ObjectType);
            Assert.Equal("Matter", matter.SingularName);
            Assert.Same(matter, ribbon.SelectedMergeItemType);
            Assert.Equal(new[] { "Name", "Matter number", "Open date", "Responsible attorney" }, ribbon.FieldsGallery.Items.Select(i => i.Label));
            // The second field's tag pairs the item type with the field number.
            Assert.Equal("1001:1083", ((cbInsertFieldTag)ribbon.FieldsGallery.Items[1].Tag).ItemID);
            Assert.True(ribbon.FieldsGallery.Visible);
            Assert.False(ribbon.ItemTypesGallery.Visible);
            Assert.True(ribbon.btnRemove.Enabled);
            // The selected item type is stored on the document as the CBMergeItemType property.
            Assert.Equal("1001", Globals.ThisAddIn.GetDocumentCbProperty("CBMergeItemType"));
        }

        [Fact]
        public void InsertedField_IsAtTheSelection_InTheSavedDocx()
        {
            var doc = _fixture.NewDocument();
            doc.ReplaceText(0, 0, "Re: , thanks");
            SelectMatter();
            // Offset 4 is just after "Re: ", so the field lands between that space and the comma.
            _fixture.Word.Selection.SetRange(4, 4);

            InsertField("Matter number", "1001:1083");
            // A unique temp file name keeps runs from overwriting each other's file.
            string path = Path.Combine(Path.GetTempPath(), "merge-field-" + System.Guid.NewGuid() + ".docx");
            doc.SaveAs2(path);

            using (var docx = WordprocessingDocument.Open(path, false))
            {
                Paragraph paragraph = docx.MainDocumentPart.Document.Body.Elements<Paragraph>().First();
                SimpleField field = paragraph.Elements<SimpleField>().Single();
                // Word saves the field as a simple field whose instruction quotes the label; the
                // text before it and the paragraph text with « » around the label show it sits at
                // offset 4.
                Assert.Equal("MERGEFIELD \"Matter number\"", field.Instruction.Value.Trim());
                Assert.Equal("Re: ", string.Concat(field.ElementsBefore().SelectMany(e => e.Descendants<Text>()).Select(t => t.Text)));
                Assert.Equal("Re: \u00ABMatter number\u00BB, thanks", paragraph.InnerText);
            }
        }

        [Fact]
        public void RemoveFields_ThenResetItemType_LeaveNoFieldsNorItemType()
        {
            var doc = _fixture.NewDocument();
            doc.ReplaceText(0, 0, "Dear ");
            SelectMatter();
            _fixture.Word.Selection.SetRange(5, 5);
            InsertField("Name", "1001:1026");
            InsertField("Open date", "1001:1084");
            Assert.Equal(2, doc.Fields.Count);

            MergeController.RemoveFields();

            Assert.Equal(0, doc.Fields.Count);
            // RemoveFields deletes the fields together with their text, leaving "Dear " and the
            // paragraph mark that ends the document's text.
            Assert.Equal("Dear \r", doc.Text);

            InsertField("Name", "1001:1026");
            // ResetItemType also removes the field inserted just before it and clears both merge
            // properties to the empty string.
            MergeController.ResetItemType(_fixture.Ribbon);

            Assert.Equal(0, doc.Fields.Count);
            Assert.True(_fixture.Ribbon.ItemTypesGallery.Visible);
            Assert.False(_fixture.Ribbon.FieldsGallery.Visible);
            Assert.False(_fixture.Ribbon.btnReset.Enabled);
            Assert.Equal("", Globals.ThisAddIn.GetDocumentCbProperty("CBMergeItemType"));
            Assert.Equal("", Globals.ThisAddIn.GetDocumentCbProperty("CBMergeItemTypeName"));
        }

        [Fact]
        public void MailMergeControls_AreHiddenFromAUserWithoutThePermission()
        {
            var demo = _fixture.Server.Store.FindUser("demo");
            try
            {
                // The store serves requests on other threads, so its user data is changed under
                // SyncRoot; finally restores the permission even when an assert fails, since every
                // add-in test shares this user.
                lock (_fixture.Server.Store.SyncRoot) demo.Permissions.Remove("MailMerge");
                MergeController.ShowHideProhibitedFields(_fixture.Ribbon);
                Assert.False(_fixture.Ribbon.btnOpenTemplate.Visible);
                Assert.False(_fixture.Ribbon.ItemTypesGallery.Visible || _fixture.Ribbon.FieldsGallery.Visible);
            }
            finally
            {
                lock (_fixture.Server.Store.SyncRoot) demo.Permissions.Add("MailMerge");
            }

            // Called again after the permission is back, showing that the controls return.
            MergeController.ShowHideProhibitedFields(_fixture.Ribbon);
            Assert.True(_fixture.Ribbon.btnOpenTemplate.Visible);
            Assert.True(_fixture.Ribbon.ItemTypesGallery.Visible || _fixture.Ribbon.FieldsGallery.Visible);
        }
    }
}
