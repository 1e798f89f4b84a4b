/*
 * Shows a fixed description of the add-in's ribbon commands in a read-only, scrollable text box,
 * with a Close button. The text is a constant built into the form, so it has to be edited here
 * whenever a command's behaviour changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZenreZo.Forms {
	/// <summary>
	/// What the add-in's ribbon buttons do
	/// </summary>
	public class HelpForm : Form {
		/// <summary>
		/// Lines end in \r\n because a multiline Windows Forms TextBox breaks lines only on
		/// carriage return plus line feed.
		/// </summary>
		private const string HelpText =
			"Torlaro Word Add-in\r\n" +
			"\r\n" +
			"DOCUMENTS\r\n" +
			"Open: opens a document kept on the Torlaro server in Word.\r\n" +
			"Save: saves the document to the server. A document opened from the server replaces its latest version there; " +
			"a new document asks for the matter, folder and name to save it under.\r\n" +
			"Save As: saves the document to the server as a new document, as a revision of the one it came from, " +
			"or over it.\r\n" +
			"Time Entry: records a time entry for the matter the document is linked to. The hours start from the " +
			"document's editing time (shown in the ribbon); the date and description can be changed before saving.\r\n" +
			"Properties: shows the document's Torlaro properties: name, object id, linked object, server, version.\r\n" +
			"\r\n" +
			"MAIL-MERGE TEMPLATES\r\n" +
			"Open Template: opens a mail-merge template from the server.\r\n" +
			"Save Template: saves the template to the server. A new template asks for its name first.\r\n" +
			"Save Template As: saves the template as a new template, as a revision, or over the existing one.\r\n" +
			"Item type gallery: chooses the kind of record the template merges (matter, contact...). " +
			"Its fields then fill the field gallery.\r\n" +
			"Field gallery (Insert ... Field): inserts the chosen merge field at the cursor.\r\n" +
			"Field Properties: shows the properties of the merge field at the cursor.\r\n" +
			"Remove Fields: removes every merge field from the document, after asking.\r\n" +
			"Reset Item Type: removes every merge field and clears the template's item type, so that another one can be chosen.\r\n" +
			"\r\n" +
			"GENERAL\r\n" +
			"Settings: the Torlaro server address, your user name and password; logs you in.\r\n" +
			"Help: this window.\r\n";

		private TextBox txtHelp;
		private Button btnClose;

		public HelpForm() {
			InitializeComponent();
		}

		/// <summary>
		/// The window background keeps the read-only box from looking greyed out. Making Close both
		/// the cancel button and the first focus lets Escape or Enter dismiss the form.
		/// </summary>
		private void InitializeComponent() {
			txtHelp = new TextBox { Name = "txtHelp", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Width = 520, Height = 360, BackColor = SystemColors.Window, Text = HelpText };
			btnClose = new Button { Name = "btnClose", Text = "Close", AutoSize = true };
			btnClose.Click += delegate { Close(); };

			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, AutoSize = true, Padding = new Padding(10) };
			layout.Controls.Add(txtHelp, 0, 0);
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.Add(btnClose);
			layout.Controls.Add(buttons, 0, 1);

			Text = "Torlaro Word Add-in Help";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			MaximizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			CancelButton = btnClose;
			Controls.Add(layout);
			ActiveControl = btnClose;
		}
	}
}
