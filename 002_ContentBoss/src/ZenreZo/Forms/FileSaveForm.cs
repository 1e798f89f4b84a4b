/*
 * Saves the active document to the server under a linked object, a name and a folder. The
 * constructor stores the mode, then builds a layout that gains the New, Revision and Overwrite
 * choices only in CopyDestination mode. It then preselects the document's linked type and item.
 * Choosing a type loads that type's items, and choosing an item loads a folder tree rooted at the
 * item's virtual path. The tree fills lazily through placeholder children and "More..." paging
 * nodes. Save checks the inputs and hands the chosen mode, link, folder and name to
 * SaveController.SaveAsDocument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Domain;
using MesaUtilities;
using ZenreZo.Controllers;
using ZenreZo.Models;
using ZenreZo.Utilities;

namespace ZenreZo.Forms {
	/// <summary>
	/// Saves the active document to the server: the object it is linked to, its name and the folder it is filed in.
	/// Opened in mode Normal for a document not yet on the server (saved as new), in mode CopyDestination for one that
	/// is (saved as new, as a new revision of it, or over it).
	/// </summary>
	public class FileSaveForm : Form {
		/// <summary>
		/// A page shorter than this ends a folder listing.
		/// </summary>
		private const int FOLDER_PAGE_SIZE = 100;
		private const string MORE_FOLDERS = "More...";

		private RadioButton rbNew;
		private RadioButton rbRevision;
		private RadioButton rbOverwrite;
		private ComboBox cboType;
		private ComboBox cboItem;
		private TextBox txtName;
		private TreeView tvFolders;
		private TextBox txtNewFolder;
		private Button btnNewFolder;
		private Label lblMessage;
		private Button btnSave;
		private Button btnCancel;

		private SaveMode _mode;
		private IAddIn _addIn = AddInGlobals.ThisAddIn;

		/// <summary>
		/// True when the form was opened to save the document before a time entry
		/// </summary>
		public bool TimeEntry { get; private set; }

		public FileSaveForm(SaveMode mode, bool timeEntry) {
			// The mode must be set before InitializeComponent, which reads it for the layout and
			// the title.
			_mode = mode;
			TimeEntry = timeEntry;
			InitializeComponent();
			LoadDocument();
		}

		/// <summary>
		/// New, Revision or Overwrite, as chosen
		/// </summary>
		public SaveMode SelectedSaveMode {
			get {
				if(rbRevision.Checked)
					return SaveMode.Revision;
				// In Normal mode only rbNew exists, and it starts checked, so the result is always
				// New.
				return rbOverwrite.Checked ? SaveMode.Overwrite : SaveMode.New;
			}
		}

		private void InitializeComponent() {
			rbNew = new RadioButton { Name = "rbNew", Text = "Save as a new document", AutoSize = true, Checked = true };
			rbRevision = new RadioButton { Name = "rbRevision", Text = "Save as a new revision of this document", AutoSize = true };
			rbOverwrite = new RadioButton { Name = "rbOverwrite", Text = "Overwrite this document", AutoSize = true };
			cboType = new ComboBox { Name = "cboType", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Label", Width = 320 };
			cboItem = new ComboBox { Name = "cboItem", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Width = 320 };
			txtName = new TextBox { Name = "txtName", Width = 320 };
			tvFolders = new TreeView { Name = "tvFolders", Width = 320, Height = 180, HideSelection = false };
			txtNewFolder = new TextBox { Name = "txtNewFolder", Width = 200 };
			btnNewFolder = new Button { Name = "btnNewFolder", Text = "New Folder", AutoSize = true };
			lblMessage = new Label { Name = "lblMessage", AutoSize = true, MaximumSize = new Size(440, 0), ForeColor = Color.DarkRed };
			btnSave = new Button { Name = "btnSave", Text = "Save", AutoSize = true };
			btnCancel = new Button { Name = "btnCancel", Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };

			rbNew.CheckedChanged += mode_CheckedChanged;
			rbRevision.CheckedChanged += mode_CheckedChanged;
			rbOverwrite.CheckedChanged += mode_CheckedChanged;
			cboType.SelectedIndexChanged += cboType_SelectedIndexChanged;
			cboItem.SelectedIndexChanged += cboItem_SelectedIndexChanged;
			tvFolders.BeforeExpand += tvFolders_BeforeExpand;
			tvFolders.AfterSelect += tvFolders_AfterSelect;
			btnNewFolder.Click += btnNewFolder_Click;
			btnSave.Click += btnSave_Click;

			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
			int row = 0;
			if(_mode == SaveMode.CopyDestination) {
				FlowLayoutPanel modes = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
				modes.Controls.Add(rbNew);
				modes.Controls.Add(rbRevision);
				modes.Controls.Add(rbOverwrite);
				layout.Controls.Add(new Label { Text = "Save", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, row);
				layout.Controls.Add(modes, 1, row++);
			}
			layout.Controls.Add(new Label { Text = "Linked to", AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			layout.Controls.Add(cboType, 1, row++);
			layout.Controls.Add(new Label { Text = "Item", AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			layout.Controls.Add(cboItem, 1, row++);
			layout.Controls.Add(new Label { Text = "Name", AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			layout.Controls.Add(txtName, 1, row++);
			layout.Controls.Add(new Label { Text = "Folder", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, row);
			layout.Controls.Add(tvFolders, 1, row++);
			FlowLayoutPanel newFolder = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, WrapContents = false };
			newFolder.Controls.Add(txtNewFolder);
			newFolder.Controls.Add(btnNewFolder);
			layout.Controls.Add(newFolder, 1, row++);
			layout.Controls.Add(lblMessage, 0, row);
			layout.SetColumnSpan(lblMessage, 2);
			row++;
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnSave);
			layout.Controls.Add(buttons, 0, row);
			layout.SetColumnSpan(buttons, 2);

			Text = _mode == SaveMode.CopyDestination ? "Save As to Torlaro" : "Save to Torlaro";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			AcceptButton = btnSave;
			CancelButton = btnCancel;
			Controls.Add(layout);
		}

		/// <summary>
		/// Fills in the document's name and the object it is linked to
		/// </summary>
		private void LoadDocument() {
			string filePath = _addIn.GetDocumentFilePath();
			// A document with no file path yet gets an empty name for the user to fill.
			txtName.Text = string.IsNullOrEmpty(filePath) ? "" : Path.GetFileName(filePath);
			// If the types cannot be listed, the combo stays empty and the error is shown.
			try {
				foreach(FieldInformation objectType in OpenController.GetObjectTypes())
					cboType.Items.Add(objectType);
			} catch(Exception ex) {
				lblMessage.Text = ex.Message;
			}

			int linkedType = NorleNiaBase.ParseInteger(_addIn.GetDocumentCbProperty("CBLinkedType"), 0);
			Guid linkedId = NorleNiaBase.ParseGuid(_addIn.GetDocumentCbProperty("CBLinkedId"));
			// Setting SelectedItem fires cboType_SelectedIndexChanged, which loads that type's
			// items. If several types match, the last one wins.
			foreach(FieldInformation objectType in cboType.Items) {
				if(objectType.LookupType == linkedType)
					cboType.SelectedItem = objectType;
			}
			if(cboType.SelectedIndex < 0 && cboType.Items.Count > 0)
				cboType.SelectedIndex = 0;
			// The linked item is selected only when the chosen type really is the linked type, so
			// a fallback first type never gets another type's id.
			if(linkedId != Guid.Empty && cboType.SelectedItem != null && ((FieldInformation)cboType.SelectedItem).LookupType == linkedType)
				OpenForm.SelectItem(cboItem, linkedId, _addIn.GetDocumentCbProperty("CBLinkedName"));
			EnableControls();
		}

		private void EnableControls() {
			SaveMode saveMode = SelectedSaveMode;
			// Only New lets the link change; Revision also locks the name and folder, while
			// Overwrite may rename and refile.
			cboType.Enabled = saveMode == SaveMode.New;
			cboItem.Enabled = saveMode == SaveMode.New;
			txtName.Enabled = saveMode != SaveMode.Revision;
			tvFolders.Enabled = saveMode != SaveMode.Revision;
			txtNewFolder.Enabled = saveMode != SaveMode.Revision;
			btnNewFolder.Enabled = saveMode != SaveMode.Revision;
		}

		#region Folders

		/// <summary>
		/// One page of the folders in a folder, from the 1-based start
		/// </summary>
		public static TreeViewModelInfo GetFolders(string path, int start) {
			List<FileSystemNodeCollection> nodes = WordRequestManager.Instance.GetNodeCollection(path, start, FOLDER_PAGE_SIZE);
			// For example, start 1 with 100 folders returned gives NewStart 101 and another page
			// to fetch, while 40 returned means the listing is finished.
			return new TreeViewModelInfo { TreeViewNodes = nodes, IsFinished = nodes.Count < FOLDER_PAGE_SIZE, NewStart = start + nodes.Count };
		}

		private static TreeNode NewFolderNode(FileSystemNodeCollection folder) {
			TreeNode node = new TreeNode(folder.Name) { Tag = folder };
			if(folder.HasChildren)
				node.Nodes.Add(new TreeNode(""));
			return node;
		}

		// Adds a page of the folder's sub-folders, and a "More..." node (its tag the next start) when there are more
		private void AddFolders(TreeNode parent, int start) {
			TreeViewModelInfo page = GetFolders(((FileSystemNodeCollection)parent.Tag).Path, start);
			foreach(FileSystemNodeCollection folder in page.TreeViewNodes)
				parent.Nodes.Add(NewFolderNode(folder));
			if(!page.IsFinished)
				parent.Nodes.Add(new TreeNode(MORE_FOLDERS) { Tag = page.NewStart });
		}

		// The folder tree starts at the folder of the linked object
		private void LoadFolderTree(Guid objectId) {
			tvFolders.Nodes.Clear();
			if(objectId == Guid.Empty)
				return;
			try {
				CBRestRequestManager requestManager = WordRequestManager.Instance;
				FileSystemNodeCollection root = requestManager.GetItem(requestManager.GetVirtualPath(objectId));
				// A missing root leaves the tree empty and no folder selectable.
				if(root == null)
					return;
				TreeNode rootNode = new TreeNode(root.Name) { Tag = root };
				tvFolders.Nodes.Add(rootNode);
				AddFolders(rootNode, 1);
				rootNode.Expand();
				tvFolders.SelectedNode = rootNode;
			} catch(Exception ex) {
				lblMessage.Text = ex.Message;
			}
		}

		private void tvFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e) {
			// Only a node still holding its lone placeholder loads; later expansions keep the
			// children already fetched.
			if(e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null) {
				e.Node.Nodes.Clear();
				try {
					AddFolders(e.Node, 1);
				} catch(Exception ex) {
					lblMessage.Text = ex.Message;
				}
			}
		}

		private void tvFolders_AfterSelect(object sender, TreeViewEventArgs e) {
			if(!(e.Node.Tag is int))
				return;
			TreeNode parent = e.Node.Parent;
			int start = (int)e.Node.Tag;
			// The paging node is removed before the next page is added, so any new "More..." node
			// ends up last.
			e.Node.Remove();
			try {
				AddFolders(parent, start);
			} catch(Exception ex) {
				lblMessage.Text = ex.Message;
			}
			tvFolders.SelectedNode = parent;
		}

		private void btnNewFolder_Click(object sender, EventArgs e) {
			lblMessage.Text = "";
			FileSystemNodeCollection parent = tvFolders.SelectedNode == null ? null : tvFolders.SelectedNode.Tag as FileSystemNodeCollection;
			// Paging and placeholder nodes have no FileSystemNodeCollection tag, so they count as
			// no folder here.
			if(parent == null || txtNewFolder.Text.Trim().Length == 0) {
				lblMessage.Text = "Choose a folder and enter the name of the new folder.";
				return;
			}
			try {
				// Expanding first loads the lazy children; adding the new node beforehand would
				// leave two children, so the placeholder check would fail and the placeholder
				// would stay.
				tvFolders.SelectedNode.Expand();
				FileSystemNodeCollection folder = WordRequestManager.Instance.AddNewFolder(parent.Path, txtNewFolder.Text.Trim());
				TreeNode node = NewFolderNode(folder);
				tvFolders.SelectedNode.Nodes.Add(node);
				tvFolders.SelectedNode = node;
				txtNewFolder.Text = "";
			} catch(Exception ex) {
				lblMessage.Text = ex.Message;
			}
		}

		#endregion

		private void mode_CheckedChanged(object sender, EventArgs e) {
			EnableControls();
		}

		private void cboType_SelectedIndexChanged(object sender, EventArgs e) {
			// A new type invalidates both the items and the folder tree; the tree reloads when an
			// item is chosen.
			cboItem.Items.Clear();
			tvFolders.Nodes.Clear();
			FieldInformation objectType = cboType.SelectedItem as FieldInformation;
			if(objectType == null)
				return;
			try {
				foreach(ListItem item in OpenController.GetItems(objectType.LookupType))
					cboItem.Items.Add(item);
			} catch(Exception ex) {
				lblMessage.Text = ex.Message;
			}
		}

		private void cboItem_SelectedIndexChanged(object sender, EventArgs e) {
			ListItem item = cboItem.SelectedItem as ListItem;
			LoadFolderTree(item == null ? Guid.Empty : item.Id);
		}

		private void btnSave_Click(object sender, EventArgs e) {
			lblMessage.Text = "";
			SaveMode saveMode = SelectedSaveMode;
			string fileName = txtName.Text.Trim();
			FieldInformation objectType = cboType.SelectedItem as FieldInformation;
			ListItem item = cboItem.SelectedItem as ListItem;
			if(fileName.Length == 0) {
				lblMessage.Text = "Enter a name for the document.";
				return;
			}
			if(saveMode == SaveMode.New && (objectType == null || item == null)) {
				lblMessage.Text = "Choose the item the document is linked to.";
				return;
			}

			// Revision never sends a folder, and a selected paging node gives null through the as
			// cast.
			FileSystemNodeCollection folder = saveMode == SaveMode.Revision || tvFolders.SelectedNode == null ? null : tvFolders.SelectedNode.Tag as FileSystemNodeCollection;
			CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
			// Only Overwrite sends the name as a field; the other modes pass fileName as an
			// argument.
			if(saveMode == SaveMode.Overwrite)
				fields.Add(NorleNiaBase.GetFieldId(AttachmentFields.ObjectType, GenericFields.Name), fileName);
			try {
				Cursor.Current = Cursors.WaitCursor;
				// With no type or item chosen, which only Revision and Overwrite allow, 0 and
				// Guid.Empty are passed.
				new SaveController().SaveAsDocument(saveMode, objectType == null ? 0 : objectType.LookupType, item == null ? Guid.Empty : item.Id,
					fields, folder == null ? "" : folder.Path, fileName, folder);
				DialogResult = DialogResult.OK;
				Close();
			} catch(Exception ex) {
				lblMessage.Text = ex.Message;
			} finally {
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
