/*
 * Lets the user pick a mail-merge template, or one of its revisions, from the server. Load fills
 * the item-type list. Choosing a type or toggling the public filter reloads the templates,
 * choosing a template reloads its revisions, and each reload ends in UpdateButtons. Each row's Tag
 * holds its MailMergeTemplate, and GetSelectedTemplate reads the choice back. Open sets
 * DialogResult OK; Delete goes through MergeController and reloads.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CBWordAddIn.Controllers;
using MesaUtilities;
using ZenreZo;

namespace CBWordAddIn.Forms {
  /// <summary>
  /// Open Template: the object types visible to mail merge, the templates of the chosen type with their sizes, and the
  /// revisions of the chosen template; a template or revision can be opened or deleted
  /// </summary>
  public class TemplateOpenForm : Form {
    private ComboBox cboItemType;
    private CheckBox chkHidePublic;
    private ListView lvTemplates;
    private ListView lvRevisions;
    private Label lblMessage;
    private Button btnOpen;
    private Button btnDelete;
    private Button btnCancel;
    /// <summary>
    /// Starts empty so GetSelectedTemplate can test types before Load runs or after Load fails.
    /// </summary>
    private SchemaObject[] itemTypes = new SchemaObject[0];

    public TemplateOpenForm() {
      InitializeComponent();
    }

    private void InitializeComponent() {
      cboItemType = new ComboBox { Name = "cboItemType", DropDownStyle = ComboBoxStyle.DropDownList, Width = 260, DisplayMember = "Name" };
      chkHidePublic = new CheckBox { Name = "chkHidePublic", Text = "Hide public templates", AutoSize = true };
      lvTemplates = NewList("lvTemplates");
      lvRevisions = NewList("lvRevisions");
      lvRevisions.Height = 110;
      lblMessage = new Label { Name = "lblMessage", AutoSize = true, ForeColor = Color.DarkRed };
      btnOpen = new Button { Name = "btnOpen", Text = "Open", AutoSize = true, Enabled = false };
      btnDelete = new Button { Name = "btnDelete", Text = "Delete", AutoSize = true, Enabled = false };
      btnCancel = new Button { Name = "btnCancel", Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };

      cboItemType.SelectedIndexChanged += (s, e) => LoadTemplates();
      chkHidePublic.CheckedChanged += (s, e) => LoadTemplates();
      lvTemplates.SelectedIndexChanged += (s, e) => LoadRevisions();
      lvRevisions.SelectedIndexChanged += (s, e) => UpdateButtons();
      lvTemplates.DoubleClick += (s, e) => OpenSelected();
      lvRevisions.DoubleClick += (s, e) => OpenSelected();
      btnOpen.Click += (s, e) => OpenSelected();
      btnDelete.Click += btnDelete_Click;

      TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
      layout.Controls.Add(new Label { Text = "Item type", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
      FlowLayoutPanel typeRow = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, Margin = new Padding(0) };
      typeRow.Controls.Add(cboItemType);
      typeRow.Controls.Add(chkHidePublic);
      layout.Controls.Add(typeRow, 1, 0);
      layout.Controls.Add(new Label { Text = "Templates", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, 1);
      layout.Controls.Add(lvTemplates, 1, 1);
      layout.Controls.Add(new Label { Text = "Revisions", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, 2);
      layout.Controls.Add(lvRevisions, 1, 2);
      layout.Controls.Add(lblMessage, 0, 3);
      layout.SetColumnSpan(lblMessage, 2);
      FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
      buttons.Controls.Add(btnCancel);
      buttons.Controls.Add(btnOpen);
      buttons.Controls.Add(btnDelete);
      layout.Controls.Add(buttons, 0, 4);
      layout.SetColumnSpan(buttons, 2);

      Text = "Open Template";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = false;
      MaximizeBox = false;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
      AcceptButton = btnOpen;
      CancelButton = btnCancel;
      Controls.Add(layout);
      Load += TemplateOpenForm_Load;
    }

    private static ListView NewList(string name) {
      ListView list = new ListView { Name = name, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Width = 420, Height = 180 };
      list.Columns.Add("Name", 300);
      list.Columns.Add("Size", 100);
      return list;
    }

    private void TemplateOpenForm_Load(object sender, EventArgs e) {
      try {
        itemTypes = WordRequestManager.Instance.GetObjectTypeList(ObjectVisibility.Mail_Merge, true) ?? new SchemaObject[0];
        cboItemType.Items.AddRange(itemTypes);
        // the item type of the open template, else the first one
        int current = Globals.ThisAddIn.GetDocumentTemplateObjectType();
        SchemaObject selected = itemTypes.FirstOrDefault(t => t.Id == current) ?? itemTypes.FirstOrDefault();
        // Setting SelectedItem fires SelectedIndexChanged, wired in InitializeComponent, which
        // runs LoadTemplates.
        if (selected != null)
          cboItemType.SelectedItem = selected;
        else
          lblMessage.Text = "No item types are available for mail merge.";
      }
      catch (Exception ex) {
        CustomExceptionHandler.HandleException(ex);
      }
    }

    private void LoadTemplates() {
      lvTemplates.Items.Clear();
      // Revisions belong to the previous template, so a new type or filter never shows stale
      // revisions.
      lvRevisions.Items.Clear();
      lblMessage.Text = "";
      SchemaObject itemType = cboItemType.SelectedItem as SchemaObject;
      if (itemType != null) {
        try {
          MailMergeTemplate[] templates = WordRequestManager.Instance.MailMergeGetWordTemplateList(itemType.Id, chkHidePublic.Checked) ?? new MailMergeTemplate[0];
          foreach (MailMergeTemplate template in templates)
            lvTemplates.Items.Add(NewItem(template));
          if (templates.Length == 0)
            lblMessage.Text = "There are no " + itemType.SingularName + " templates.";
        }
        catch (Exception ex) {
          CustomExceptionHandler.HandleException(ex);
        }
      }
      // Runs even when no type is chosen or the call failed, so the buttons turn off with the
      // emptied lists.
      UpdateButtons();
    }

    private void LoadRevisions() {
      // Clearing here also drops any revision choice, so GetSelectedTemplate falls back to the
      // template just chosen.
      lvRevisions.Items.Clear();
      MailMergeTemplate template = Selected(lvTemplates);
      // A template without an Id has no revisions to ask for; the nullable Id is cast to int for
      // the call.
      if (template != null && template.Id != null) {
        try {
          foreach (MailMergeTemplate revision in WordRequestManager.Instance.MailMergeGetTemplateRevisions((int)template.Id, true) ?? new MailMergeTemplate[0])
            lvRevisions.Items.Add(NewItem(revision));
        }
        catch (Exception ex) {
          CustomExceptionHandler.HandleException(ex);
        }
      }
      UpdateButtons();
    }

    private static ListViewItem NewItem(MailMergeTemplate template) {
      ListViewItem item = new ListViewItem(template.Name ?? "");
      item.SubItems.Add(MergeController.HumanReadableFileSize((int)template.FileSize.GetValueOrDefault()));
      item.Tag = template;
      return item;
    }

    private static MailMergeTemplate Selected(ListView list) {
      // MultiSelect is off, so the first selected item is the only one; a Tag that is not a
      // MailMergeTemplate gives null.
      return list.SelectedItems.Count > 0 ? list.SelectedItems[0].Tag as MailMergeTemplate : null;
    }

    private void UpdateButtons() {
      bool any = GetSelectedTemplate(out bool isTypeValid) != null;
      btnOpen.Enabled = any;
      btnDelete.Enabled = any;
    }

    private void OpenSelected() {
      if (GetSelectedTemplate(out bool isTypeValid) == null)
        return;
      // Close on a form shown with ShowDialog hides it without disposing it, so
      // GetSelectedTemplate still reads the selection afterwards.
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnDelete_Click(object sender, EventArgs e) {
      MailMergeTemplate template = GetSelectedTemplate(out bool isTypeValid);
      // The lists reload only when DeleteTemplate reports success, and reloading also clears the
      // revisions.
      if (template != null && MergeController.DeleteTemplate(template))
        LoadTemplates();
    }

    /// <summary>
    /// The chosen revision, else the chosen template (null when none); isTypeValid tells whether its object type is
    /// one of the types visible to mail merge
    /// </summary>
    public MailMergeTemplate GetSelectedTemplate(out bool isTypeValid) {
      MailMergeTemplate template = Selected(lvRevisions) ?? Selected(lvTemplates);
      // False when nothing is chosen, the template has no ObjectType, or its type is not among the
      // types loaded in Load.
      isTypeValid = template != null && template.ObjectType != null && itemTypes.Any(t => t.Id == template.ObjectType);
      return template;
    }
  }
}
