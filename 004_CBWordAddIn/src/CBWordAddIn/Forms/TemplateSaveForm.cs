/*
 * Asks for a template's name and item type, then saves the active document to the server as a
 * mail-merge template. The mode passed to the constructor decides the layout: CopyDestination adds
 * the revision, update and new choices, with revision checked first, and fills the name from the
 * server's copy. Save checks the input and moves the document to the chosen item type when it
 * differs. It then calls MergeController.SaveAsDocument.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CBWordAddIn.Controllers;
using MesaUtilities;
using ZenreZo;
using ZenreZo.Utilities;

namespace CBWordAddIn.Forms {
  /// <summary>
  /// Save Template: the template's name and item type; for a template already on the server (CopyDestination) also
  /// whether to save a new template, a new revision of it, or to update it
  /// </summary>
  public class TemplateSaveForm : Form {
    private readonly SaveMode mode;
    private TextBox txtName;
    private ComboBox cboItemType;
    private RadioButton rbNew;
    private RadioButton rbRevision;
    private RadioButton rbUpdate;
    private Label lblMessage;
    private Button btnSave;
    private Button btnCancel;

    public TemplateSaveForm(SaveMode mode) {
      this.mode = mode;
      InitializeComponent();
    }

    private void InitializeComponent() {
      txtName = new TextBox { Name = "txtName", Width = 300 };
      cboItemType = new ComboBox { Name = "cboItemType", DropDownStyle = ComboBoxStyle.DropDownList, Width = 300, DisplayMember = "Name" };
      rbNew = new RadioButton { Name = "rbNew", Text = "Save as a new template", AutoSize = true };
      rbRevision = new RadioButton { Name = "rbRevision", Text = "Save as a new revision of this template", AutoSize = true, Checked = true };
      rbUpdate = new RadioButton { Name = "rbUpdate", Text = "Update this template", AutoSize = true };
      lblMessage = new Label { Name = "lblMessage", AutoSize = true, MaximumSize = new Size(420, 0), ForeColor = Color.DarkRed };
      btnSave = new Button { Name = "btnSave", Text = "Save", AutoSize = true };
      btnCancel = new Button { Name = "btnCancel", Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
      btnSave.Click += btnSave_Click;

      TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
      layout.Controls.Add(new Label { Text = "Template name", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
      layout.Controls.Add(txtName, 1, 0);
      layout.Controls.Add(new Label { Text = "Item type", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
      layout.Controls.Add(cboItemType, 1, 1);
      if (mode == SaveMode.CopyDestination) {
        FlowLayoutPanel choices = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
        choices.Controls.Add(rbRevision);
        choices.Controls.Add(rbUpdate);
        choices.Controls.Add(rbNew);
        layout.Controls.Add(choices, 1, 2);
      }
      layout.Controls.Add(lblMessage, 0, 3);
      layout.SetColumnSpan(lblMessage, 2);
      FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
      buttons.Controls.Add(btnCancel);
      buttons.Controls.Add(btnSave);
      layout.Controls.Add(buttons, 0, 4);
      layout.SetColumnSpan(buttons, 2);

      Text = mode == SaveMode.CopyDestination ? "Save Template As" : "Save Template";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = false;
      MaximizeBox = false;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
      AcceptButton = btnSave;
      CancelButton = btnCancel;
      Controls.Add(layout);
      Load += TemplateSaveForm_Load;
    }

    private void TemplateSaveForm_Load(object sender, EventArgs e) {
      try {
        SchemaObject[] itemTypes = WordRequestManager.Instance.GetObjectTypeList(ObjectVisibility.Mail_Merge, true) ?? new SchemaObject[0];
        cboItemType.Items.AddRange(itemTypes);
        int current = Globals.ThisAddIn.GetDocumentTemplateObjectType();
        // When the document's type is not in the list, SelectedItem becomes null and the user must
        // choose a type before saving.
        cboItemType.SelectedItem = itemTypes.FirstOrDefault(t => t.Id == current);

        // the template's name on the server, else the document's
        int templateId = NorleNiaBase.ParseInteger(Globals.ThisAddIn.GetDocumentCbProperty("CBMergeTemplateId"), -1);
        // The server is asked only in CopyDestination mode with a stored CBMergeTemplateId above
        // 0; a missing id falls back to the default -1.
        MailMergeTemplate template = mode == SaveMode.CopyDestination && templateId > 0 ? new MergeController().GetTemplateInfo(templateId) : null;
        txtName.Text = template != null ? template.Name : Path.GetFileNameWithoutExtension(Globals.ThisAddIn.GetActiveDocument().Name);
      }
      catch (Exception ex) {
        CustomExceptionHandler.HandleException(ex);
      }
    }

    private void btnSave_Click(object sender, EventArgs e) {
      lblMessage.Text = "";
      SchemaObject itemType = cboItemType.SelectedItem as SchemaObject;
      // A name of only whitespace counts as empty.
      if (string.IsNullOrEmpty(txtName.Text.Trim()) || itemType == null) {
        lblMessage.Text = "Enter the template's name and choose its item type.";
        return;
      }

      SaveMode saveMode = SaveMode.AddNew;
      // Only CopyDestination reads the radio buttons, since only that mode puts them on the form;
      // every other mode saves as AddNew.
      if (mode == SaveMode.CopyDestination)
        saveMode = rbRevision.Checked ? SaveMode.AddRevision : rbUpdate.Checked ? SaveMode.UpdateExisting : SaveMode.AddNew;

      try {
        Cursor.Current = Cursors.WaitCursor;
        // the template is for the chosen item type: the document (and the ribbon) take it first
        if (itemType.Id != Globals.ThisAddIn.GetDocumentTemplateObjectType())
          MergeController.ItemSelected(Globals.Ribbons.CBRibbon1, new cbItemTypesTag(itemType.Id, itemType.SingularName));

        MailMergeTemplate template = new MailMergeTemplate {
          Name = txtName.Text.Trim(),
          ObjectType = itemType.Id,
          ObjectTypeName = itemType.SingularName
        };
        new MergeController().SaveAsDocument(saveMode, template);
        DialogResult = DialogResult.OK;
        Close();
      }
      catch (Exception ex) {
        // A failure keeps the dialog open and shows the message, so the user can retry or cancel.
        lblMessage.Text = "The template was not saved: " + ex.Message;
      }
      finally {
        // Restores the cursor whether the save worked or failed.
        Cursor.Current = Cursors.Default;
      }
    }
  }
}
