/*
 * Drives mail-merge template work in the Word add-in: picking an object type fills the ribbon's
 * galleries, merge fields are inserted, inspected and removed in the active document, and
 * templates are opened from, saved to and deleted on the data server. Static methods handle ribbon
 * and document state. Document properties CBMergeItemType, CBMergeItemTypeName, CBMergeTemplateId
 * and CBServer link a document to its object type, template and server. OpenTemplate downloads the
 * file in 250000-byte chunks to a temporary .docx, opens it, stamps those properties and restores
 * the ribbon through LoadObjectTypeOptions. On the save side, IsNewTemplate or
 * SaveExistingDocument reads the stored template id, SaveAsDocument registers the template
 * settings with the server, and UploadDocument saves the document locally, then sends it chunk by
 * chunk before setting the template's object type.
 */
using ZenreZo;
using ZenreZo.Models;
using ZenreZo.Utilities;
using CBWordAddIn;
using CBWordAddIn.Controllers;
using CBWordAddIn.Forms;
using Domain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using MesaUtilities;
using Microsoft.Office.Tools.Ribbon;

namespace CBWordAddIn.Controllers
{
    public partial class MergeController
    {
        public MesaUtilities.MailMergeTemplate SelectedTemplate;
        /// <summary>
        /// Cached by IsNewTemplate; SaveExistingDocument reloads it from the CBMergeTemplateId
        /// property whenever it is zero or less.
        /// </summary>
        private int TemplateId;
        private string DocumentFilePath;
        public cbItemTypesTag SelectedMergeItemType;

        /// <summary>
        /// Holds the same singleton as WordRequestManager.Instance and is used by the instance
        /// upload and info methods.
        /// </summary>
        private CBRestRequestManager _requestManager;

        public MergeController()
        {
            _Addin = Globals.ThisAddIn;
            _requestManager = WordRequestManager.Instance;
            DocumentFilePath = "";
            // Starts as a default tag rather than null.
            SelectedMergeItemType = new cbItemTypesTag();
        }


        /// <summary>
        /// Rebuilds ItemTypesGallery from the mail-merge object types and returns a tag for the one
        /// whose Id equals selectedObjectType. With the default -1, or when not logged in (gallery
        /// left untouched), a fresh default tag is returned. Example: selectedObjectType 5 and a
        /// type with Id 5 named "Contact" yields tag (5, "Contact").
        /// </summary>
        public static cbItemTypesTag LoadItemTypes(CBRibbon CBRibbon, int selectedObjectType = -1)
        {
            cbItemTypesTag selectedMergeItemTypeTag = new cbItemTypesTag();

            if (WordRequestManager.VerifyLoggedIn())
            {
                // Cleared first so repeated calls do not stack duplicate entries.
                CBRibbon.ItemTypesGallery.Items.Clear();
                SchemaObject[] itemTypeObjs = WordRequestManager.Instance.GetObjectTypeList(ObjectVisibility.Mail_Merge, true);

                foreach (SchemaObject itemTypeObj in itemTypeObjs)
                {
                    RibbonDropDownItem itmType = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                    itmType.Label = itemTypeObj.Name;
                    // The tag carries the id and singular name that ItemSelected later reads back.
                    itmType.Tag = new cbItemTypesTag(itemTypeObj.Id, itemTypeObj.SingularName);

                    CBRibbon.ItemTypesGallery.Items.Add(itmType);

                    // If several types share the Id, the last one in the list wins.
                    if (selectedObjectType > -1 && itemTypeObj.Id == selectedObjectType)
                    {
                        selectedMergeItemTypeTag = new cbItemTypesTag(itemTypeObj.Id, itemTypeObj.SingularName);
                    }
                }
            }
            return selectedMergeItemTypeTag;
        }

        /// <summary>
        /// A null tag is ignored. Otherwise it stores the selection, fills the fields gallery and
        /// relabels it, e.g. " Insert Contact Field ". It then swaps the galleries, enables the
        /// options and records the type in document properties so the choice stays with the
        /// document.
        /// </summary>
        public static void ItemSelected(CBRibbon cbRibbon, cbItemTypesTag itmTypesTag)
        {
            if (itmTypesTag != null)
            {
                cbRibbon.SelectedMergeItemType = itmTypesTag;
                PopulateFieldsGallery(itmTypesTag.ObjectType, cbRibbon);
                cbRibbon.FieldsGallery.Label = " Insert " + itmTypesTag.SingularName + " Field ";
                ToggleItemTypeSelected(cbRibbon, true);
                ToggleOptions(cbRibbon, true);
                Globals.ThisAddIn.SetDocumentCbProperty("CBMergeItemType", itmTypesTag.ObjectType.ToString());
                Globals.ThisAddIn.SetDocumentCbProperty("CBMergeItemTypeName", itmTypesTag.SingularName);
            }
        }

        /// <summary>
        /// Refreshes the fields gallery for the ribbon's current selection, and does nothing when
        /// none is set.
        /// </summary>
        public static void LoadFields(CBRibbon cbRibbon)
        {
            cbItemTypesTag SelectedItemtypeTag = cbRibbon.SelectedMergeItemType;
            if (SelectedItemtypeTag != null)
            {
                PopulateFieldsGallery(SelectedItemtypeTag.ObjectType, cbRibbon);
            }
        }

        /// <summary>
        /// When not logged in, the gallery keeps its old items. The fields are fetched before the
        /// gallery is cleared, so an exception from the fetch leaves it unchanged. A null or empty
        /// result leaves it empty.
        /// </summary>
        public static void PopulateFieldsGallery(int objectType, CBRibbon cbRibbon)
        {
            if (WordRequestManager.VerifyLoggedIn())
            {
                SearchField[] fieldObjs = WordRequestManager.Instance.GetSearchFields(objectType);
                cbRibbon.FieldsGallery.Items.Clear();

                if (!NorleNiaBase.CollectionIsNullOrEmpty(fieldObjs))
                {
                    foreach (SearchField fieldObj in fieldObjs)
                    {
                        RibbonDropDownItem itmField = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                        itmField.Label = fieldObj.Name;
                        // Only the field id is kept in the tag; the label shows the name.
                        itmField.Tag = new cbInsertFieldTag(fieldObj.FieldId);
                        cbRibbon.FieldsGallery.Items.Add(itmField);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a MERGEFIELD at the current selection range using fieldText as the field's text,
        /// and does nothing without an active document.
        /// </summary>
        public static void InsertField(string fieldText)
        {
            Microsoft.Office.Interop.Word.Document currentDoc = Globals.ThisAddIn.GetActiveDocument();
            if (currentDoc != null)
            {
                Microsoft.Office.Interop.Word.Range currentSelectionRange =
                    Globals.ThisAddIn.Application.Selection.Range;
                Microsoft.Office.Interop.Word.Fields fields = currentDoc.Fields;
                object fieldType = Microsoft.Office.Interop.Word.WdFieldType.wdFieldMergeField;
                object fieldTextValue = fieldText;
                // False means Word adds no MERGEFORMAT switch to the inserted field.
                object fieldPreserveFormatting = false;
                fields.Add(currentSelectionRange, ref fieldType, ref fieldTextValue, ref fieldPreserveFormatting);
            }
        }


        /// <summary>
        /// Finds the merge field at the selection and shows its properties dialog, or warns when
        /// none is found.
        /// </summary>
        public static void ViewFieldProperties()
        {
            Microsoft.Office.Interop.Word.Document currentDoc = Globals.ThisAddIn.Application.ActiveDocument;
            Microsoft.Office.Interop.Word.Selection selection = Globals.ThisAddIn.Application.ActiveWindow.Selection;
            Microsoft.Office.Interop.Word.Field fldResult = null;

            if (selection.Fields.Count > 0)
            {
                // A field inside the selection is taken directly, whatever its type.
                fldResult = selection.Fields[1];
            }
            else
            {
                Microsoft.Office.Interop.Word.Range currentSelectionRange = selection.Range;
                Microsoft.Office.Interop.Word.Range currentFindRange = currentSelectionRange.Duplicate;

                // This range spans from the document start to one character past the selection
                // end, so its field count is the number of fields starting at or before the
                // cursor.
                currentFindRange.Start = currentDoc.Content.Start;
                currentFindRange.End = currentSelectionRange.End + 1;

                if (currentFindRange.Fields.Count > 0)
                {
                    // Fields are ordered by position, so using that count as an index gives the
                    // last field before the cursor. Example: a cursor in the result of the third
                    // field gives count 3, then Fields[3].
                    Microsoft.Office.Interop.Word.Field fld = currentDoc.Fields[currentFindRange.Fields.Count];

                    // Accepted only when the selection lies inside that field's displayed result
                    // and it is a merge field; a cursor after a field's end yields no match.
                    if (currentSelectionRange.InRange(fld.Result) &&
                        fld.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldMergeField)
                    {
                        fldResult = fld;
                    }
                }
            }
            if (fldResult != null)
            {
                FieldPropertiesForm fieldPropertiesForm = new FieldPropertiesForm(fldResult);
                fieldPropertiesForm.ShowDialog();
            }
            else
            {
                MessageBox.Show("Please select a Valid Torlaro field to view its properties.", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        /// <summary>
        /// Deletes only merge fields. With doVerify false, as ResetItemType calls it, there is no
        /// confirmation and no "no fields" message. The empty check counts fields of every type.
        /// </summary>
        public static void RemoveFields( bool doVerify = false)
        {
            DialogResult result = DialogResult.Yes;
            Microsoft.Office.Interop.Word.Document currentDoc = Globals.ThisAddIn.Application.ActiveDocument;

            if (currentDoc.Fields.Count > 0)
            {
                if (doVerify)
                {
                    result = MessageBox.Show(
                         "You are about to delete all Torlaro fields from this document.\nDo you want to continue?",
                         "Delete All Fields", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
                if (result == DialogResult.Yes)
                {
                    // Iterates from the last index down because deleting a field shifts the
                    // indexes of the fields after it.
                    for (int i = currentDoc.Fields.Count; i >= 1; i--)
                    {
                        Microsoft.Office.Interop.Word.Field fld = currentDoc.Fields[i];
                        if (fld.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldMergeField)
                        {
                            fld.Delete();
                        }
                    }
                }
            }
            else if (doVerify)
            {
                MessageBox.Show("There are no Torlaro fields in this document to remove.", "No Fields",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Merge fields are removed first because they belong to the type being cleared. The
        /// item-type gallery is then shown again, the options disabled and both type properties
        /// blanked.
        /// </summary>
        public static void ResetItemType(CBRibbon cbRibbon)
        {
            RemoveFields();
            ToggleItemTypeSelected(cbRibbon, false);
            ToggleOptions(cbRibbon, false);
            Globals.ThisAddIn.SetDocumentCbProperty("CBMergeItemType", "");
            Globals.ThisAddIn.SetDocumentCbProperty("CBMergeItemTypeName", "");
        }


        /// <summary>
        /// These three buttons only apply once an object type is chosen.
        /// </summary>
        public static void ToggleOptions(CBRibbon cbRibbon, bool enabled)
        {
            cbRibbon.btnFieldProperties.Enabled = enabled;
            cbRibbon.btnRemove.Enabled = enabled;
            cbRibbon.btnReset.Enabled = enabled;
        }

        /// <summary>
        /// Exactly one of the two galleries is visible at any time.
        /// </summary>
        public static void ToggleItemTypeSelected(CBRibbon cbRibbon, bool itemTypeSelected)
        {
            if (itemTypeSelected == true)
            {
                cbRibbon.FieldsGallery.Visible = true;
                cbRibbon.ItemTypesGallery.Visible = false;
            }
            else
            {
                cbRibbon.FieldsGallery.Visible = false;
                cbRibbon.ItemTypesGallery.Visible = true;
            }
        }

        /// <summary>
        /// Any exception from login, the dialog or opening the template goes to
        /// CustomExceptionHandler instead of propagating.
        /// </summary>
        public static void ShowOpenDialog()
        {
            try
            {
                if (WordRequestManager.VerifyLoggedIn())
                {
                    using (TemplateOpenForm dlg = new TemplateOpenForm())
                    {
                        if (dlg.ShowDialog(WordWindow.Window) == DialogResult.OK)
                        {
                            bool isTypeValid;
                            MesaUtilities.MailMergeTemplate template = dlg.GetSelectedTemplate(out isTypeValid);
                            // Only a confirmed dialog with a positive template Id opens anything;
                            // isTypeValid is passed through unchanged.
                            if (template != null && template.Id != null && template.Id > 0)
                            {
                                OpenTemplate(template, isTypeValid);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }


        /// <summary>
        /// Downloads and opens the template, writes its id, server, type and open time into
        /// document properties, then sets up the ribbon for its type.
        /// </summary>
        public static void OpenTemplate(MesaUtilities.MailMergeTemplate template, bool isTypeValid)
        {
            if (template == null)
                return;

            string filePath = DownloadTemplate(template);
            Microsoft.Office.Interop.Word.Documents docs = Globals.ThisAddIn.Application.Documents;
            int? objectType = template.ObjectType;


            docs.Open(filePath);
            Globals.ThisAddIn.SetDocumentCbProperty("CBMergeTemplateId", template.Id.ToString());
            Globals.ThisAddIn.SetDocumentCbProperty("CBServer", WordRequestManager.Instance.ServerAddress);
            Globals.ThisAddIn.SetDocumentCbProperty("CBMergeItemType", template.ObjectType.ToString());
            Globals.ThisAddIn.SetDocumentCbProperty("CBMergeItemTypeName", template.ObjectTypeName);
            // The time the editing session started, stored as an ISO string.
            Globals.ThisAddIn.SetDocumentCbProperty("CBMergeTemplateEditStrated", DateMethods.ToIsoString(DateTime.Now));

            // For an invalid type, ResetItemType strips merge fields and blanks the type
            // properties just written. The null objectType makes the ribbon fall back to type
            // selection.
            if (!isTypeValid)
            {
                ResetItemType(Globals.Ribbons.CBRibbon1);
                objectType = null;
            }

            LoadObjectTypeOptions(objectType);
        }

        /// <summary>
        /// With a type, it rebuilds the item-type gallery and selects the matching tag. If nothing
        /// matched, ItemSelected still receives LoadItemTypes' default tag, which is not null.
        /// Without a type, the ribbon returns to type selection with the options disabled.
        /// </summary>
        private static void LoadObjectTypeOptions(int? objectType)
        {
            if (objectType != null)
            {
                cbItemTypesTag cbOjectTypeTag = LoadItemTypes(Globals.Ribbons.CBRibbon1, (int)objectType);
                ItemSelected(Globals.Ribbons.CBRibbon1, cbOjectTypeTag);
            }
            else
            {
                ToggleItemTypeSelected(Globals.Ribbons.CBRibbon1, false);
                ToggleOptions(Globals.Ribbons.CBRibbon1, false);
            }
        }

        /// <summary>
        /// Asks the ZenreZo controller to delete the template from the data server, and reset the locked templateId property.
        /// </summary>
        /// <param name="template">The template that will be deleted.</param>
        /// <returns>True if the template was successfully deleted. False if the user cancelled, or the template was not deleted.</returns>
        public static bool DeleteTemplate(MesaUtilities.MailMergeTemplate template)
        {
            bool deleted;
            if (MessageBox.Show("You are about to delete the template: '" + template.Name + "'.\nDo you want to continue?",
                    "Delete Template", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    // A null Id makes this cast throw, which the catch below reports, returning
                    // false.
                    WordRequestManager.Instance.MailMergeDeleteTemplate((int)template.Id);
                    string templateId = Globals.ThisAddIn.GetDocumentCbProperty("CBMergeTemplateId");

                    // The property is cleared only when the open document is linked to this same
                    // template, so other documents keep their link.
                    if (!string.IsNullOrEmpty(templateId) && templateId == template.Id.ToString())
                    {
                        Globals.ThisAddIn.SetDocumentCbProperty("CBMergeTemplateId", string.Empty);
                    }

                    deleted = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not delete the template: '" + template.Name + "'.\nError: " + ex.Message);
                    deleted = false;
                }
            }
            else return false;
            return deleted;
        }

        /// <summary>
        /// Downloads an existing merge template from the data server.
        /// </summary>
        /// <param name="template">The template being downloaded.</param>
        /// <returns>file path for the download document.</returns>
        private static string DownloadTemplate(MesaUtilities.MailMergeTemplate template)
        {
            if (WordRequestManager.VerifyLoggedIn() == false)
                return "";
            string path = GetDownloadFilePath();
            // A missing size or id becomes 0; a size of 0 means nothing is downloaded and the file
            // stays empty.
            long TemplateFileSize = (long)template.FileSize.GetValueOrDefault();
            int templateId = (int)template.Id.GetValueOrDefault();
            DownloadDocument(TemplateFileSize, templateId, path);
            return path;
        }

        /// <summary>
        /// GetTempFileName creates a unique empty .tmp file. Renaming it to .docx keeps the name
        /// unique, and the file already exists and is empty for DownloadDocument to append to.
        /// </summary>
        public static string GetDownloadFilePath()
        {
            string tempFilePath = Path.GetTempFileName();
            string extension = "docx"; // Files should always be .docx
            string path = Path.ChangeExtension(tempFilePath, extension);
            File.Move(tempFilePath, path);
            return path;
        }

        /// <summary>
        /// Validates the active Word document and verifies the document contains a valid TemplateId.
        /// </summary>
        /// <returns>True if the Active Word document is a new document {TemplateId = -1}, or contains a TemplateId that belongs to a different data server.</returns>
        public bool IsNewTemplate()
        {
            // Cached for a later SaveExistingDocument call.
            TemplateId = GetThisDocumentTemplateId();
            if (TemplateId > 0)
            {
                string server = _Addin.GetDocumentCbProperty("CBServer");
                // An empty CBServer counts as the current server. Example: id 12 with no server
                // recorded returns false, but id 12 recorded on another server returns true.
                if (!string.IsNullOrEmpty(server) && !NorleNiaBase.StringsAreEqual(server, WordRequestManager.Instance.ServerAddress))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds this document's template id. This is a read/writable document property associated with this Word document.
        /// </summary>
        /// <returns>TempId property if defined else -1</returns>
        private int GetThisDocumentTemplateId()
        {
            return NorleNiaBase.ParseInteger(_Addin.GetDocumentCbProperty("CBMergeTemplateId"), -1);
        }

        /// <summary>
        /// Saves changes to this existing merge template.
        /// Gets the value of this document's merge template Id, and asks the ZenreZo controller to upload the active document.
        /// </summary>
        public void SaveExistingDocument()
        {
            // Uses the id cached by IsNewTemplate if one was cached, otherwise rereads the
            // document property.
            if (TemplateId <= 0)
            {
                TemplateId = GetThisDocumentTemplateId();
            }
            UploadDocument(TemplateId);
        }

        /// <summary>
        /// Uploads a new merge template to the data server.
        /// </summary>
        /// <param name="saveMode">Value defining how the template will be saved.</param>
        /// <param name="template">The template that will be uploaded.</param>
        public void SaveAsDocument(SaveMode saveMode, MesaUtilities.MailMergeTemplate template)
        {
            int templateId;

            //Getting the current merge template Id property assuming this is an existing template, and we are updating or addingRevision.
            if (saveMode == SaveMode.AddRevision || saveMode == SaveMode.UpdateExisting)
            {
                templateId = GetThisDocumentTemplateId();
                template.Id = templateId;
            }

            // AddNew clears the Id so the server creates a record. AddRevision keeps the
            // document's current id and flags a revision. Example: AddRevision on a document whose
            // id is 12 sends Id 12 with AddRevision true.
            if (saveMode == SaveMode.AddNew || saveMode == SaveMode.AddRevision)
            {
                if (saveMode == SaveMode.AddNew)
                {
                    template.Id = null;
                }

                if (saveMode == SaveMode.AddRevision)
                {
                    template.AddRevision = true;
                }

                // The id the server returns is used for the upload, because a new template has no
                // id until this call.
                templateId = WordRequestManager.Instance.MailMergeAddUpdateTemplate(template);
                UploadDocument(templateId, template.Name);
            }
            else if (saveMode == SaveMode.UpdateExisting)
            {
                //Asking the sever to update the template settings.
                templateId = WordRequestManager.Instance.MailMergeAddUpdateTemplate(template);
                UploadDocument(templateId, template.Name);
            }
        }

        /// <summary>
        /// Uploads both new merge templates to the data server, as well as updates existing merge templates.
        /// </summary>
        /// <param name="templateId">The Id of the template used to identify it's associated template on the data server.</param>
        /// <param name="templateName">The name of the template being uploaded. May be null in some cases.</param>
        private void UploadDocument(int templateId, string templateName = null)
        {
            bool append = false;

            string DocumentFilePath = Globals.ThisAddIn.GetDocumentFilePath();
            bool docReadOnly = Globals.ThisAddIn.GetDocumentIsReadOnly();

            // A path without a backslash means the document was never saved to disk, e.g. an
            // unsaved new document. Such a document, or a read-only one, is written as a temporary
            // local copy instead.
            if (!DocumentFilePath.Contains("\\") || docReadOnly)
            {
                try
                {
                    DocumentFilePath =  Globals.ThisAddIn.SaveTemporaryLocalCopy(templateName);
                }
                catch (Exception ex) 
                {
                    MessageBox.Show("Error encountered while saving a local copy of the Template.\n" +
                                    "Contact Torlaro if this Error persists.\n" +
                                    "Error Details: " + ex.Message);
                    // Rethrown after the message so the caller's save stops here.
                    throw;
                }
            }
            else
            {
                DocumentFilePath = Globals.ThisAddIn.SaveActiveDocument();
            }

            // Links the document to the template id and current server before the data is sent.
            Globals.ThisAddIn.SetDocumentCbProperty("CBMergeTemplateId", templateId.ToString());
            Globals.ThisAddIn.SetDocumentCbProperty("CBServer", WordRequestManager.Instance.ServerAddress);

            try
            {
                // FileShare.ReadWrite allows reading the file while Word still has it open.
                using (Stream source = File.Open(DocumentFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    long fileSize = source.Length;
                    // Sent in 250000-byte chunks. Example: 600000 bytes go as 250000, 250000, then
                    // a new 100000-byte array. append is false only for the first chunk, so the
                    // server replaces earlier data and then appends.
                    byte[] chunk = new byte[250000];

                    while (fileSize > 0)
                    {
                        if (fileSize < 250000)
                        {
                            chunk = new byte[fileSize];
                        }

                        int bytesRead = source.Read(chunk, 0, chunk.Length);
                        _requestManager.SetMergeTemplateData(templateId, chunk, append);
                        fileSize -= bytesRead;
                        append = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not save the template: '" + templateName + 
                                "'.\nContact Torlaro if this Error persists.\nError Details: " + ex.Message);
                throw;
            }

            // The object type is set on the server only after all data has been sent.
            int DocumentTemplateObjectType = Globals.ThisAddIn.GetDocumentTemplateObjectType();
            _requestManager.SetMailMergeTemplateObjectType(templateId, DocumentTemplateObjectType);
        }

        /// <summary>
        /// Downloads an existing merge template from the data server.
        /// </summary>
        /// <param name="fileSize">The size of the file being downloaded in bytes.</param>
        /// <param name="templateId">The id of the template being downloaded.</param>
        private static void DownloadDocument(long fileSize, int templateId, string DocumentFilePath)
        {
            // Requests chunks by position and appends each one to the end of the file.
            long chunkSize = 250000;
            long downloadSize = fileSize;
            long filePosition = 0;
            long bytesDownloaded = 0;

            using (FileStream fileStream = File.Open(DocumentFilePath, FileMode.OpenOrCreate))
            {
                while (downloadSize > 0)
                {
                    if (downloadSize < chunkSize)
                    {
                        chunkSize = downloadSize;
                    }

                    // Offset of the next chunk from the start of the file, taken from the
                    // remaining count.
                    filePosition = fileSize - downloadSize;

                    // The position sent is one-based. Example: 600000 bytes are requested at 1,
                    // 250001 and 500001 with sizes 250000, 250000 and 100000.
                    MesaFile resultFile = WordRequestManager.Instance.GetMergeTemplateData(templateId, filePosition + 1, chunkSize);
                    byte[] ThisChunk = resultFile.FileContents_Bytes;
                    bytesDownloaded = resultFile.BytesRead;

                    // Seeking to the end on every pass appends chunks in request order.
                    fileStream.Seek(0, SeekOrigin.End);
                    fileStream.Write(ThisChunk, 0, (int)chunkSize);

                    // Progress follows the byte count the server reports, not the size requested.
                    downloadSize -= bytesDownloaded;
                }
            }
        }

        /// <summary>
        /// Fetches the template's stored settings by id from the server.
        /// </summary>
        public MesaUtilities.MailMergeTemplate GetTemplateInfo(int templateId )
        {
            return _requestManager.MailMergeGetTemplateInfo(templateId);
        }

        /// <summary>
        /// Divides by 1024 until the value drops below 1024 or reaches GB, using integer division.
        /// Example: 1536 gives "1 KB" and 5000000 gives 5000000/1024 = 4882, then 4882/1024 = 4, so
        /// "4 MB".
        /// </summary>
        public static String HumanReadableFileSize(int fileSize)
        {
            String[] suffix = { "Bytes", "KB", "MB", "GB" };
            int suffixIndex = 0;

            while (fileSize >= 1024 && suffixIndex + 1 < suffix.Length)
            {
                suffixIndex++;
                fileSize /= 1024;
            }

            return String.Format("{0:0.##} {1}", fileSize, suffix[suffixIndex]);
        }
    }
}
