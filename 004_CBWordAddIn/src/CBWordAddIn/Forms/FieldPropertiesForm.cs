/*
 * Shows a Word merge field's name and code read-only, with the template's item type name and the
 * server search field whose name matches. The constructor keeps the field and builds the controls.
 * The lookup waits for Load, so the server is asked only when the dialog opens.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MesaUtilities;
using ZenreZo;
using Word = Microsoft.Office.Interop.Word;

namespace CBWordAddIn.Forms {
  /// <summary>
  /// Field Properties: a merge field's name and code, and the search field of the template's item type it maps to
  /// </summary>
  public class FieldPropertiesForm : Form {
    private readonly Word.Field field;
    private TextBox txtName;
    private TextBox txtCode;
    private TextBox txtItemType;
    private TextBox txtSearchField;
    private TextBox txtFieldId;
    private Button btnClose;

    public FieldPropertiesForm(Word.Field field) {
      this.field = field;
      InitializeComponent();
    }

    private void InitializeComponent() {
      txtName = ReadOnlyBox("txtName");
      txtCode = ReadOnlyBox("txtCode");
      txtItemType = ReadOnlyBox("txtItemType");
      txtSearchField = ReadOnlyBox("txtSearchField");
      txtFieldId = ReadOnlyBox("txtFieldId");
      btnClose = new Button { Name = "btnClose", Text = "Close", AutoSize = true, DialogResult = DialogResult.Cancel };

      TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
      AddRow(layout, 0, "Field name", txtName);
      AddRow(layout, 1, "Field code", txtCode);
      AddRow(layout, 2, "Item type", txtItemType);
      AddRow(layout, 3, "Search field", txtSearchField);
      AddRow(layout, 4, "Field id", txtFieldId);
      FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
      buttons.Controls.Add(btnClose);
      layout.Controls.Add(buttons, 0, 5);
      layout.SetColumnSpan(buttons, 2);

      Text = "Field Properties";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = false;
      MaximizeBox = false;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
      AcceptButton = btnClose;
      CancelButton = btnClose;
      Controls.Add(layout);
      Load += FieldPropertiesForm_Load;
    }

    private static TextBox ReadOnlyBox(string name) {
      return new TextBox { Name = name, Width = 300, ReadOnly = true, BackColor = SystemColors.Window };
    }

    private static void AddRow(TableLayoutPanel layout, int row, string label, Control control) {
      layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
      layout.Controls.Add(control, 1, row);
    }

    private void FieldPropertiesForm_Load(object sender, EventArgs e) {
      string code = field.Code.Text.Trim();
      string name = GetMergeFieldName(code);
      txtName.Text = name;
      txtCode.Text = code;
      txtItemType.Text = Globals.ThisAddIn.GetDocumentCbProperty("CBMergeItemTypeName");

      int objectType = Globals.ThisAddIn.GetDocumentTemplateObjectType();
      // GetDocumentTemplateObjectType gives -1 when the document stores no item type, so there is
      // nothing to look up and the field id stays blank.
      if (objectType <= 0) {
        txtSearchField.Text = "(no item type chosen)";
        return;
      }
      if (!WordRequestManager.IsLoggedIn) {
        txtSearchField.Text = "(log in to see the search field)";
        return;
      }
      try {
        // A null list counts as empty; the first search field whose name StringsAreEqual with the
        // merge field's name wins.
        SearchField searchField = (WordRequestManager.Instance.GetSearchFields(objectType) ?? new SearchField[0])
          .FirstOrDefault(f => NorleNiaBase.StringsAreEqual(f.Name, name));
        txtSearchField.Text = searchField != null ? searchField.Name : "(not a field of " + txtItemType.Text + ")";
        txtFieldId.Text = searchField != null ? searchField.FieldId : "";
      }
      catch (Exception ex) {
        // Server failures show in the box instead of escaping the dialog.
        txtSearchField.Text = "(" + ex.Message + ")";
      }
    }

    /// <summary>
    /// The field name of a MERGEFIELD code: MERGEFIELD Name \* MERGEFORMAT, or MERGEFIELD "Field name"
    /// </summary>
    public static string GetMergeFieldName(string code) {
      string rest = (code ?? "").Trim();
      if (rest.StartsWith("MERGEFIELD", StringComparison.OrdinalIgnoreCase))
        rest = rest.Substring("MERGEFIELD".Length).Trim();
      // Quoted names may hold spaces. For MERGEFIELD "First Name" \* MERGEFORMAT, rest starts with
      // the quote, close is 11 and the result is First Name. Without a closing quote, everything
      // after the opening quote is used.
      if (rest.StartsWith("\"")) {
        int close = rest.IndexOf('"', 1);
        return (close < 0 ? rest.Substring(1) : rest.Substring(1, close - 1)).Trim();
      }
      // Unquoted names end at the first space or tab: MERGEFIELD City \* MERGEFORMAT gives City,
      // and a null code gives an empty string.
      int space = rest.IndexOfAny(new[] { ' ', '\t' });
      return space < 0 ? rest : rest.Substring(0, space);
    }
  }
}
