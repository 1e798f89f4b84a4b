using System;
using System.Windows.Forms;

namespace ZenreZo.Forms {
	/// <summary>
	/// The document's Torlaro properties (the CB* custom properties the add-in keeps in it)
	/// </summary>
	public class PropertiesForm : Form {
		/// <summary>The label shown for each CB property, in the order shown</summary>
		private static readonly string[,] ShownProperties = {
			{ "Name", "CBName" },
			{ "File name", "CBFileName" },
			{ "Category", "CBCategory" },
			{ "Description", "CBDescription" },
			{ "Object id", "CBObjectId" },
			{ "Version", "CBVersion" },
			{ "Linked object", "CBLinkedName" },
			{ "Linked object type", "CBLinkedType" },
			{ "Linked object id", "CBLinkedId" },
			{ "Server", "CBServer" },
			{ "Word session id", "CBWordSessionId" },
			{ "Editing started", "CBStartEditDateTime" },
			{ "Merge template id", "CBMergeTemplateId" },
			{ "Merge item type", "CBMergeItemTypeName" }
		};

		private ListView lvProperties;
		private Button btnClose;

		public PropertiesForm() {
			InitializeComponent();
			LoadProperties();
		}

		private void InitializeComponent() {
			lvProperties = new ListView { Name = "lvProperties", View = View.Details, FullRowSelect = true, GridLines = true, HeaderStyle = ColumnHeaderStyle.Nonclickable, Width = 520, Height = 250 };
			lvProperties.Columns.Add("Property", 140);
			lvProperties.Columns.Add("Value", 360);
			btnClose = new Button { Name = "btnClose", Text = "Close", AutoSize = true };
			btnClose.Click += delegate { Close(); };

			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, AutoSize = true, Padding = new Padding(10) };
			layout.Controls.Add(lvProperties, 0, 0);
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.Add(btnClose);
			layout.Controls.Add(buttons, 0, 1);

			Text = "Torlaro Document Properties";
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

		/// <summary>
		/// Reads the CB properties from the document
		/// </summary>
		public void LoadProperties() {
			IAddIn addIn = AddInGlobals.ThisAddIn;
			lvProperties.BeginUpdate();
			lvProperties.Items.Clear();
			for(int i = 0; i < ShownProperties.GetLength(0); i++) {
				string value = addIn == null ? "" : addIn.GetDocumentCbProperty(ShownProperties[i, 1]) ?? "";
				lvProperties.Items.Add(new ListViewItem(new[] { ShownProperties[i, 0], value }));
			}
			lvProperties.EndUpdate();
		}

		/// <summary>
		/// The value shown for a property label (e.g. "Object id"), or null when there is no such row
		/// </summary>
		public string GetShownValue(string label) {
			foreach(ListViewItem item in lvProperties.Items) {
				if(string.Equals(item.Text, label, StringComparison.Ordinal))
					return item.SubItems[1].Text;
			}
			return null;
		}
	}
}
