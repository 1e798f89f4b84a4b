/*
 * Ribbon event handlers for the Word add-in send each button and gallery to a controller or a
 * dialog. The document save, save-as, template save and time-entry handlers share one preamble:
 * reject WebDav paths where that check is made, require a login, then copy the object and parent
 * identifiers from the server's session record into the document's custom properties, so the forms
 * and controllers that run next read current values. Document saves also compare the server
 * recorded in the document with the current one before choosing between a save form and an
 * in-place save. Exceptions from wrapped handlers are reported in two message-box steps, and a
 * timer refreshes an editing-time label computed from a start time stored in the document.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using ZenreZo.Controllers;
using ZenreZo.Models;
using ZenreZo.Utilities;
using ZenreZo;
using ZenreZo.Forms;
using CBWordAddIn.Controllers;
using CBWordAddIn.Forms;

namespace CBWordAddIn {
  public partial class CBRibbon : RibbonBase {

    #region Ribbon Events

    /// <summary>
    /// Runs once when the ribbon loads. It fills the timer label at once rather than waiting for
    /// the first tick, then hands the ribbon to MergeController with both toggles set to false and
    /// lets it show or hide the prohibited fields.
    /// </summary>
    private void CBRibbon_Load(object sender, RibbonUIEventArgs e) {

      // Calling GetTimerDisplay here also stores a start time in the active document when it has
      // none yet.
      this.lblTimer.Label = GetTimerDisplay();
      MergeController.ToggleItemTypeSelected(this, false);
      MergeController.ToggleOptions(this, false);
      MergeController.ShowHideProhibitedFields(this);
    }

    /// <summary>
    /// Opens the document picker; any exception from the dialog or controller is caught and
    /// reported instead of reaching Word.
    /// </summary>
    private void btnOpenDoc_Click(object sender, RibbonControlEventArgs e) {

      try {
        OpenController.ShowOpenDialog();
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Order matters: the WebDav and login checks come first, so nothing is written into the
    /// document when the save cannot go ahead; the session properties are then refreshed before
    /// IsNewDocument chooses between the save form and an in-place save.
    /// </summary>
    private void btnSave_Click(object sender, RibbonControlEventArgs e) {

      try {

        // A document on a WebDav mapped drive is refused with a message, and the handler returns
        // before any property is touched.
        if (Globals.ThisAddIn.isWebDavPath(null)) {
          MessageBox.Show("Torlaro does not support using CBSave with a file on a WebDav mapped network drive.\n\nFile Location: " + Globals.ThisAddIn.GetDocumentFilePath() + "\n\nUse Word's native save instead.", "TorlaRo Word Add-in");
          return;
        }

        // When VerifyLoggedIn returns false, the handler ends without any message of its own.
        if (!WordRequestManager.VerifyLoggedIn())
          return;

        SaveController saveCtrl = new SaveController();
        // The session id stored in the document is parsed into a Guid and used to fetch the
        // server's record for this editing session; a null record skips the whole copy block and
        // leaves the existing properties as they are.
        Guid wordSessionGuid = MesaUtilities.NorleNiaBase.ParseGuid(ZenreZo.AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBWordSessionId"));
        MesaUtilities.WordAddinSession wordAddinSession = WordRequestManager.Instance.GetWordSessionInfo(wordSessionGuid);
        if (wordAddinSession != null) {
          Guid? objectId = wordAddinSession.ObjectId;
          // GetValueOrDefault turns a missing ObjectId into Guid.Empty, so both null and empty ids
          // skip the write, and .Value is read only when a real id is present.
          if (objectId.GetValueOrDefault() != Guid.Empty)
            ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBObjectId", objectId.Value.ToString());
          // Parent details are written as a set of three only when ParentId is non-empty, so the
          // linked type, name and id come from the same session record; ParentName is written as
          // given.
          if (wordAddinSession.ParentId.GetValueOrDefault() != Guid.Empty) {
            ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedType", wordAddinSession.ParentType.ToString());
            ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedName", wordAddinSession.ParentName);
            ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedId", wordAddinSession.ParentId.Value.ToString());
          }
        }
        var saveServerAddress = ZenreZo.AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBServer");
        // The warning appears only when the document records a server different from the current
        // one, and only an empty string skips the comparison. Example: stored "A" with current "B"
        // shows the warning; a stored "" goes straight on.
        if (WordRequestManager.Instance.ServerAddress != saveServerAddress && saveServerAddress != "") {
          string title = "Warning!";
          MessageBoxButtons buttons = MessageBoxButtons.OKCancel;

          // Cancel aborts the save; OK continues to the same new-or-existing branch that a
          // matching server takes.
          var result = MessageBox.Show("The current document is from a different server location, this will be saved as a new document. Click Ok to continue.", title, buttons);

          if (result != DialogResult.OK) {
            return;
          }
        }
        // IsNewDocument chooses between collecting details through the save form and
        // SaveExistingDocument, which this handler runs without showing any form.
        if (saveCtrl.IsNewDocument()) {
          ShowSaveForm(SaveMode.Normal);
        }
        else {
          saveCtrl.SaveExistingDocument();
        }
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Save-as never saves in place. A new document opens the save form in Normal mode and an
    /// existing one in CopyDestination mode; the preamble matches btnSave_Click.
    /// </summary>
    private void btnSaveAsDoc_Click(object sender, RibbonControlEventArgs e) {

      try {
        if (Globals.ThisAddIn.isWebDavPath(null)) {
          MessageBox.Show("Torlaro does not support using CBSave with a file on a WebDav mapped network drive.\n\nFile Location: " + Globals.ThisAddIn.GetDocumentFilePath() + "\n\nUse Word's native save instead.", "TorlaRo Word Add-in");
          return;
        }
        if (WordRequestManager.VerifyLoggedIn()) {
          SaveController saveCtrl = new SaveController();
          Guid wordSessionGuid = MesaUtilities.NorleNiaBase.ParseGuid(ZenreZo.AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBWordSessionId"));
          MesaUtilities.WordAddinSession wordAddinSession = WordRequestManager.Instance.GetWordSessionInfo(wordSessionGuid);
          if (wordAddinSession != null) {
            Guid? objectId = wordAddinSession.ObjectId;
            if (objectId.GetValueOrDefault() != Guid.Empty)
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBObjectId", objectId.Value.ToString());
            if (wordAddinSession.ParentId.GetValueOrDefault() != Guid.Empty) {
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedType", wordAddinSession.ParentType.ToString());
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedName", wordAddinSession.ParentName);
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedId", wordAddinSession.ParentId.Value.ToString());
            }
          }
          var saveServerAddress = ZenreZo.AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBServer");
          // On a server mismatch, the same Normal or CopyDestination choice is made only after OK;
          // Cancel leaves the try block with nothing shown.
          if (WordRequestManager.Instance.ServerAddress != saveServerAddress && saveServerAddress != "") {
            string title = "Warning!";
            MessageBoxButtons buttons = MessageBoxButtons.OKCancel;

            var result = MessageBox.Show("The current document is from a different server location, this will be saved as a new document. Click Ok to continue.", title, buttons);

            if (result == DialogResult.OK) {
              if (saveCtrl.IsNewDocument()) {
                ShowSaveForm(SaveMode.Normal);
              }
              else {
                ShowSaveForm(SaveMode.CopyDestination);
              }
            }
          }
          else if (saveCtrl.IsNewDocument()) {
            ShowSaveForm(SaveMode.Normal);
          }
          else {
            ShowSaveForm(SaveMode.CopyDestination);
          }
        }
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Refreshes the same session properties as the save handlers before opening the billing form,
    /// so the form reads the linked object and parent of the current session; no WebDav or server
    /// check is made here.
    /// </summary>
    private void btnTimeEntry_Click(object sender, RibbonControlEventArgs e) {

      try {
        if (WordRequestManager.VerifyLoggedIn()) {
          SaveController saveCtrl = new SaveController();
          Guid wordSessionGuid = MesaUtilities.NorleNiaBase.ParseGuid(ZenreZo.AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBWordSessionId"));
          MesaUtilities.WordAddinSession wordAddinSession = WordRequestManager.Instance.GetWordSessionInfo(wordSessionGuid);
          if (wordAddinSession != null) {
            Guid? objectId = wordAddinSession.ObjectId;
            if (objectId.GetValueOrDefault() != Guid.Empty)
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBObjectId", objectId.Value.ToString());
            if (wordAddinSession.ParentId.GetValueOrDefault() != Guid.Empty) {
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedType", wordAddinSession.ParentType.ToString());
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedName", wordAddinSession.ParentName);
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedId", wordAddinSession.ParentId.Value.ToString());
            }
          }
          ShowBillingForm();
        }
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Shows the form modally with Word's window as owner, and the using block disposes it once
    /// ShowDialog returns, whatever the user chose; timeEntry defaults to false and is passed to
    /// the form constructor.
    /// </summary>
    private void ShowSaveForm(SaveMode mode, bool timeEntry = false) {
      using (FileSaveForm saveForm = new FileSaveForm(mode, timeEntry)) {
        saveForm.ShowDialog(WordWindow.Window);
      }
    }

    /// <summary>
    /// Modal billing dialog, owned by Word's window and disposed on return in the same way as the
    /// save form.
    /// </summary>
    private void ShowBillingForm() {
      using (BillingForm billingForm = new BillingForm()) {
        billingForm.ShowDialog(WordWindow.Window);
      }
    }

    /// <summary>
    /// Opens the login form with no error handling; the second settings button wraps the same call
    /// in the two-step error report.
    /// </summary>
    private void btnSettings_Click(object sender, RibbonControlEventArgs e) {
      WordRequestManager.ShowLoginForm();
    }

    private void btnHelp_Click(object sender, RibbonControlEventArgs e) {
      // The help and properties forms are shown modeless with Show, so these handlers return while
      // the form stays open, and neither is wrapped in using or try blocks.
      HelpForm helpForm = new HelpForm();
      helpForm.Show();
    }

    private void btnProperties_Click(object sender, RibbonControlEventArgs e) {
      PropertiesForm propsForm = new PropertiesForm();
      propsForm.Show();
    }

    /// <summary>
    /// For six fixed CB keys, updates the custom document property when ReadDocumentProperty finds
    /// it and otherwise adds it as a string property not linked to content, so running it twice
    /// still leaves one property per key. With no active document it does nothing.
    /// </summary>
    private void setDocumentProperties() {

      Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.GetActiveDocument();

      if (doc != null) {

        // Casting to DocumentProperties lets entries be read by name through the indexer and
        // created with Add.
        Microsoft.Office.Core.DocumentProperties props = (Microsoft.Office.Core.DocumentProperties)doc.CustomDocumentProperties;

        if (Globals.ThisAddIn.ReadDocumentProperty("CBName") != null) {
          props["CBName"].Value = "Intake Form from Sample Client";
        }
        else {
          // Add takes the name, LinkToContent set to false, the string property type and the
          // value.
          props.Add("CBName", false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, "Intake Form from Sample Client");
        }
        if (Globals.ThisAddIn.ReadDocumentProperty("CBCategory") != null) {
          props["CBCategory"].Value = "Pleadings";
        }
        else {
          props.Add("CBCategory", false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, "Pleadings");
        }
        if (Globals.ThisAddIn.ReadDocumentProperty("CBFileName") != null) {
          props["CBFileName"].Value = "Intake Form from Sample Client.docx";
        }
        else {
          props.Add("CBFileName", false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, "Intake Form from Sample Client.docx");
        }
        if (Globals.ThisAddIn.ReadDocumentProperty("CBObjectId") != null) {
          props["CBObjectId"].Value = "c241741b-240c-4b40-9fae-c47c82536fc9";
        }
        else {
          props.Add("CBObjectId", false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, "c241741b-240c-4b40-9fae-c47c82536fc9");
        }
        if (Globals.ThisAddIn.ReadDocumentProperty("CBVersion") != null) {
          props["CBVersion"].Value = "1";
        }
        else {
          props.Add("CBVersion", false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, "1");
        }
        if (Globals.ThisAddIn.ReadDocumentProperty("CBDescription") != null) {
          props["CBDescription"].Value = "the long description goes here......";
        }
        else {
          props.Add("CBDescription", false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, "the long description goes here......");
        }
      }
    }

    /// <summary>
    /// Each tick recomputes the label from the stored start time rather than counting ticks, so a
    /// delayed tick does not skew the display.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e) {
      lblTimer.Label = GetTimerDisplay();
    }

    /// <summary>
    /// Returns "Editing Time: mm:ss", measured from the CBStartEditDateTime document property to
    /// the current local time.
    /// </summary>
    private string GetTimerDisplay() {

      DateTime timerStart = DateTime.MinValue;
      DateTime timerNow = DateTime.Now;

      //Use GALRANIA time for start time
      string scbStartTime = Globals.ThisAddIn.GetDocumentCbProperty("CBStartEditDateTime");
      // When no start is stored, the current time is saved as an ISO string and also used for this
      // call, so the first display is near 00:00 and later calls parse the stored value.
      if (string.IsNullOrEmpty(scbStartTime)) {
        Globals.ThisAddIn.SetDocumentCbProperty("CBStartEditDateTime", MesaUtilities.DateMethods.ToIsoString(DateTime.Now));
        scbStartTime = MesaUtilities.DateMethods.ToIsoString(DateTime.Now);
      }
      // DateTime.Parse throws FormatException if the stored text is not a date it recognises.
      timerStart = DateTime.Parse(scbStartTime);

      // Minutes are the whole elapsed minutes and do not wrap at 60, while Seconds is only the
      // 0–59 seconds part. Example: 75 minutes 7 seconds elapsed gives TotalMinutes 75.11, which
      // becomes 75, and Seconds 7, displayed as "75:07".
      int minutes = (int)(timerNow - timerStart).TotalMinutes;
      int seconds = (timerNow - timerStart).Seconds;
      // Values under 10 get a leading zero, so 4 minutes 5 seconds shows as "04:05"; minutes of
      // three or more digits show in full.
      string strMinutes = (minutes < 10) ? "0" + minutes.ToString() : minutes.ToString();
      string strSeconds = (seconds < 10) ? "0" + seconds.ToString() : seconds.ToString();
      return "Editing Time: " + strMinutes + ":" + strSeconds;
    }

    /// <summary>
    /// Opens the template picker through MergeController, with failures reported in the same two
    /// steps.
    /// </summary>
    private void btnOpenTemplate_Click(object sender, RibbonControlEventArgs e) {

      try {
        MergeController.ShowOpenDialog();
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Template version of btnSave_Click, with the same WebDav, login and session-property steps
    /// but no server comparison; IsNewTemplate picks either the template save form or an in-place
    /// save by the merge controller.
    /// </summary>
    private void btnSaveTemplate_Click(object sender, RibbonControlEventArgs e) {
      try {
        if (Globals.ThisAddIn.isWebDavPath(null)) {
          MessageBox.Show("Torlaro does not support using CBSave with a file on a WebDav mapped network drive.\n\nFile Location: " + Globals.ThisAddIn.GetDocumentFilePath() + "\n\nUse Word's native save instead.", "TorlaRo Word Add-in");
          return;
        }
        if (WordRequestManager.VerifyLoggedIn()) {
          MergeController templateCtrl = new MergeController();
          Guid wordSessionGuid = MesaUtilities.NorleNiaBase.ParseGuid(ZenreZo.AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBWordSessionId"));
          MesaUtilities.WordAddinSession wordAddinSession = WordRequestManager.Instance.GetWordSessionInfo(wordSessionGuid);
          if (wordAddinSession != null) {
            Guid? objectId = wordAddinSession.ObjectId;
            if (objectId.GetValueOrDefault() != Guid.Empty)
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBObjectId", objectId.Value.ToString());
            if (wordAddinSession.ParentId.GetValueOrDefault() != Guid.Empty) {
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedType", wordAddinSession.ParentType.ToString());
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedName", wordAddinSession.ParentName);
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedId", wordAddinSession.ParentId.Value.ToString());
            }
          }
          if (templateCtrl.IsNewTemplate()) {
            ShowSaveTemplateForm(SaveMode.Normal);
          }
          else {
            templateCtrl.SaveExistingDocument();
          }
        }
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Template version of btnSaveAsDoc_Click without the server check: a new template opens
    /// TemplateSaveForm in Normal mode and an existing one in CopyDestination mode.
    /// </summary>
    private void btnSaveAsTemplate_Click(object sender, RibbonControlEventArgs e)
    {
      try
      {
        if (Globals.ThisAddIn.isWebDavPath(null)) {
          MessageBox.Show("Torlaro does not support using CBSave with a file on a WebDav mapped network drive.\n\nFile Location: " + Globals.ThisAddIn.GetDocumentFilePath() + "\n\nUse Word's native save instead.", "TorlaRo Word Add-in");
          return;
        }
        if (WordRequestManager.VerifyLoggedIn())
        {
          MergeController templateCtrl = new MergeController();
          Guid wordSessionGuid = MesaUtilities.NorleNiaBase.ParseGuid(ZenreZo.AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBWordSessionId"));
          MesaUtilities.WordAddinSession wordAddinSession = WordRequestManager.Instance.GetWordSessionInfo(wordSessionGuid);
          if (wordAddinSession != null)
          {
            Guid? objectId = wordAddinSession.ObjectId;
            if (objectId.GetValueOrDefault() != Guid.Empty)
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBObjectId", objectId.Value.ToString());
            if (wordAddinSession.ParentId.GetValueOrDefault() != Guid.Empty)
            {
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedType", wordAddinSession.ParentType.ToString());
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedName", wordAddinSession.ParentName);
              ZenreZo.AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBLinkedId", wordAddinSession.ParentId.Value.ToString());
            }
          }
          if (templateCtrl.IsNewTemplate())
          {
            ShowSaveTemplateForm(SaveMode.Normal);
          }
          else
          {
            ShowSaveTemplateForm(SaveMode.CopyDestination);
          }
        }
      }
      catch (Exception ex)
      {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK)
        {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Modal template save form owned by Word's window and disposed when the dialog closes.
    /// </summary>
    private void ShowSaveTemplateForm(SaveMode mode)
    {
      using (TemplateSaveForm saveForm = new TemplateSaveForm(mode))
      {
        saveForm.ShowDialog(WordWindow.Window);
      }
    }

    /// <summary>
    /// Runs before the gallery shows its items; MergeController fills the item-type gallery from
    /// this ribbon.
    /// </summary>
    private void ItemTypesGallery_ItemsLoading(object sender, RibbonControlEventArgs e) {
      MergeController.LoadItemTypes(this, -1);
    }

    private void ItemTypesGallery_Click(object sender, RibbonControlEventArgs e) {
      try {
        // The clicked item's Tag carries the item type; the as cast yields null for any other Tag
        // type, and that null is passed to ItemSelected unchanged.
        cbItemTypesTag itemTypeTag = ItemTypesGallery.SelectedItem.Tag as cbItemTypesTag;
        MergeController.ItemSelected(this, itemTypeTag);

      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Fills the fields gallery through MergeController before its items are shown.
    /// </summary>
    private void FieldsGallery_ItemsLoading(object sender, RibbonControlEventArgs e) {
      MergeController.LoadFields(this);
    }

    private void FieldsGallery_Click(object sender, RibbonControlEventArgs e) {
      try {
        // The field's display label and the tag's ItemID together build the field properties that
        // InsertField puts into the document; a missing selection or a Tag of another type throws,
        // and the catch reports it.
        RibbonGallery item = sender as RibbonGallery;
        cbInsertFieldTag fieldTag = item.SelectedItem.Tag as cbInsertFieldTag;
        MergeController.InsertField(new cbFieldProperties(item.SelectedItem.Label, fieldTag.ItemID).getFieldProperties());
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    private void btnFieldProperties_Click(object sender, RibbonControlEventArgs e) {
      try {
        // Hands off to MergeController.ViewFieldProperties; exceptions go to the two-step error
        // report.
        MergeController.ViewFieldProperties();
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    private void btnRemove_Click(object sender, RibbonControlEventArgs e) {
      try {
        // RemoveFields is called with true as passed; failures are reported in a message box
        // instead of being thrown to Word.
        MergeController.RemoveFields(true);
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    private void btnReset_Click(object sender, RibbonControlEventArgs e) {
      try {
        // Any answer other than Yes, including closing the box, returns before ResetItemType runs,
        // because the prompt warns that the reset removes all fields.
        if (System.Windows.Forms.MessageBox.Show("Resetting Item Type will remove all fields from the document.\nDo you want to continue?", "Reset Item Type", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
          return;
        MergeController.ResetItemType(this);
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    /// <summary>
    /// Opens the same login form as btnSettings_Click, but wrapped so that a failure shows the
    /// error report; homeSettings_Click routes here.
    /// </summary>
    private void btnSettings2_Click(object sender, RibbonControlEventArgs e)
    {
      try {
        WordRequestManager.ShowLoginForm();
      }
      catch (Exception ex) {
        string title = "Error!";
        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
        DialogResult result;

        result = MessageBox.Show(ex.Message + " Click Ok to view more details", title, buttons);

        if (result == DialogResult.OK) {
          title = "Details";
          buttons = MessageBoxButtons.OK;
          result = MessageBox.Show(ex.ToString(), title, buttons);
        }
      }
    }

    #endregion

    /// <summary>
    /// These alias handlers let a second set of buttons reuse the main handlers; button1 opens a
    /// document.
    /// </summary>
    private void button1_Click(object sender, RibbonControlEventArgs e) {
      btnOpenDoc_Click(sender, e);
    }

    /// <summary>
    /// The home save button runs save-as, not btnSave_Click, so it always goes through the save
    /// form in Normal or CopyDestination mode.
    /// </summary>
    private void homeSaveDoc_Click(object sender, RibbonControlEventArgs e) {
      btnSaveAsDoc_Click(sender, e);
    }

    /// <summary>
    /// The home billing button runs the time-entry flow, including its session-property refresh.
    /// </summary>
    private void homeBillingEntry_Click(object sender, RibbonControlEventArgs e) {
      btnTimeEntry_Click(sender, e);
    }

    private void homeSettings_Click(object sender, RibbonControlEventArgs e) {
      btnSettings2_Click(sender, e);
    }

    /// <summary>
    /// The components container is released only when disposing is true, and the base ribbon then
    /// disposes its own resources.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
