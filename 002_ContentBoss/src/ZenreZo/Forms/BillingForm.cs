/*
 * Records a time entry for the object the active document is linked to. The constructor builds the
 * controls, reads the link from the document's CB properties and seeds Hours from
 * SaveController.CalculateEditTime. A document with no linked id gets a message and a disabled
 * Save button. Save checks the login first, then SaveTimeEntry posts a product line item whose
 * parent is the linked object, keyed by field ids. A saved entry closes the form with OK, and a
 * refused one leaves the server's message under the fields.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Domain;
using MesaUtilities;
using ZenreZo.Controllers;

namespace ZenreZo.Forms {
	/// <summary>
	/// A time entry (billing entry) for the object the document is linked to, its hours taken from the document's editing time
	/// </summary>
	public class BillingForm : Form {
		private TextBox txtMatter;
		private DateTimePicker dtpDate;
		private NumericUpDown numHours;
		private TextBox txtDescription;
		private Label lblMessage;
		private Button btnSave;
		private Button btnCancel;

		private Guid linkedId = Guid.Empty;
		private int linkedType;

		public BillingForm() {
			InitializeComponent();
			LoadLinkedObject();
			// Hours is set only after InitializeComponent and LoadLinkedObject, because its setter
			// writes numHours, which must already exist.
			Hours = GetEditTimeHours();
		}

		/// <summary>The id of the time entry once it is saved</summary>
		public Guid SavedEntryId { get; private set; }

		public string MatterName {
			get { return txtMatter.Text; }
		}

		public DateTime EntryDate {
			get { return dtpDate.Value.Date; }
			set { dtpDate.Value = value.Date; }
		}

		public decimal Hours {
			get { return numHours.Value; }
			// Rounds to two places and clamps into the control's range so NumericUpDown does not
			// throw: 3.456 becomes 3.46, 1200 becomes 999.99, and a negative value becomes 0.
			set { numHours.Value = Math.Min(numHours.Maximum, Math.Max(numHours.Minimum, Math.Round(value, 2))); }
		}

		public string Description {
			get { return txtDescription.Text; }
			set { txtDescription.Text = value; }
		}

		/// <summary>The error or confirmation shown under the fields</summary>
		public string Message {
			get { return lblMessage.Text; }
		}

		private void InitializeComponent() {
			txtMatter = new TextBox { Name = "txtMatter", Width = 300, ReadOnly = true };
			dtpDate = new DateTimePicker { Name = "dtpDate", Width = 150, Format = DateTimePickerFormat.Short, Value = DateTime.Today };
			numHours = new NumericUpDown { Name = "numHours", Width = 100, DecimalPlaces = 2, Increment = 0.1m, Minimum = 0, Maximum = 999.99m };
			txtDescription = new TextBox { Name = "txtDescription", Width = 300, Height = 80, Multiline = true, ScrollBars = ScrollBars.Vertical };
			lblMessage = new Label { Name = "lblMessage", AutoSize = true, MaximumSize = new Size(420, 0), ForeColor = Color.DarkRed };
			btnSave = new Button { Name = "btnSave", Text = "Save", AutoSize = true };
			btnCancel = new Button { Name = "btnCancel", Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
			btnSave.Click += btnSave_Click;

			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
			layout.Controls.Add(new Label { Text = "Matter", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			layout.Controls.Add(txtMatter, 1, 0);
			layout.Controls.Add(new Label { Text = "Date", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			layout.Controls.Add(dtpDate, 1, 1);
			layout.Controls.Add(new Label { Text = "Hours", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
			layout.Controls.Add(numHours, 1, 2);
			layout.Controls.Add(new Label { Text = "Description", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, 3);
			layout.Controls.Add(txtDescription, 1, 3);
			layout.Controls.Add(lblMessage, 0, 4);
			layout.SetColumnSpan(lblMessage, 2);
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnSave);
			layout.Controls.Add(buttons, 0, 5);
			layout.SetColumnSpan(buttons, 2);

			Text = "Torlaro Time Entry";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			CancelButton = btnCancel;
			Controls.Add(layout);
			ActiveControl = txtDescription;
		}

		/// <summary>
		/// The object the document is linked to (CBLinkedId / CBLinkedType), named by the server, or by CBLinkedName when the server can't
		/// </summary>
		private void LoadLinkedObject() {
			IAddIn addIn = AddInGlobals.ThisAddIn;
			linkedId = NorleNiaBase.ParseGuid(addIn.GetDocumentCbProperty("CBLinkedId"));
			// The matter object type is passed as the fallback type.
			linkedType = NorleNiaBase.ParseInteger(addIn.GetDocumentCbProperty("CBLinkedType"), MatterFields.ObjectType);
			// The form still opens without a link, but it cannot save. SaveTimeEntry repeats this
			// check in case it is called directly.
			if(linkedId == Guid.Empty) {
				lblMessage.Text = "This document is not linked to a matter. Save it to a matter first.";
				btnSave.Enabled = false;
				return;
			}
			txtMatter.Text = GetLinkedObjectName(addIn.GetDocumentCbProperty("CBLinkedName"));
		}

		private string GetLinkedObjectName(string documentName) {
			try {
				// The server is asked only when logged in. An empty name or any exception falls
				// back to the name stored in the document.
				if(WordRequestManager.IsLoggedIn) {
					string name = NorleNiaBase.ParseString(WordRequestManager.Instance.GetFieldValue(linkedId, linkedType, GenericFields.Name));
					if(!string.IsNullOrEmpty(name))
						return name;
				}
			} catch(Exception) {
				// the name the document was saved with will do
			}
			return documentName;
		}

		private static decimal GetEditTimeHours() {
			try {
				// Only a FormatException is turned into 0 hours; any other exception escapes the
				// constructor.
				return SaveController.CalculateEditTime();
			} catch(FormatException) {
				return 0m;
			}
		}

		/// <summary>
		/// Saves the time entry on the server; a refused entry leaves the server's message in the form
		/// </summary>
		public bool SaveTimeEntry() {
			lblMessage.Text = "";
			if(linkedId == Guid.Empty) {
				lblMessage.Text = "This document is not linked to a matter. Save it to a matter first.";
				return false;
			}

			CBRestRequestManager client = WordRequestManager.Instance;
			CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
			fields.Add(EntryFieldId(ProductLineItemFields.EntryDate), EntryDate.ToIsoString());
			// Invariant culture writes 1.5 as "1.5" whatever the user's locale, so a comma is
			// never sent as the decimal separator.
			fields.Add(EntryFieldId(ProductLineItemFields.Quantity), Hours.ToString(CultureInfo.InvariantCulture));
			fields.Add(EntryFieldId(ProductLineItemFields.Description), Description.Trim());
			fields.Add(EntryFieldId(ProductLineItemFields.BillableEventLinkedObject), linkedId.ToString());
			// The user field is sent only when a user id is known.
			if(client.UserData != null && client.UserData.UserId != Guid.Empty)
				fields.Add(EntryFieldId(ProductLineItemFields.User), client.UserData.UserId.ToString());

			global::Models.CBObjectInfo entryInfo = new global::Models.CBObjectInfo {
				ObjectType = ProductLineItemFields.ObjectType,
				ParentId = linkedId.ToString(),
				ParentType = linkedType
			};
			try {
				Cursor.Current = Cursors.WaitCursor;
				// Validation and server refusals are caught below and shown in the label, and the
				// method returns false; any other exception propagates to the caller.
				CBObjectData saved = client.SaveObject(entryInfo, fields, checkRequiredFields: true);
				SavedEntryId = NorleNiaBase.ParseGuid(saved.ID);
				lblMessage.Text = "Time entry saved.";
				return true;
			} catch(ValidationException ex) {
				lblMessage.Text = ex.Message;
			} catch(CBException ex) {
				lblMessage.Text = ex.Message;
			} finally {
				// The cursor is restored on success, refusal and exceptions alike.
				Cursor.Current = Cursors.Default;
			}
			return false;
		}

		private static string EntryFieldId(int itemType) {
			return NorleNiaBase.GetFieldId(ProductLineItemFields.ObjectType, itemType);
		}

		private void btnSave_Click(object sender, EventArgs e) {
			if(!WordRequestManager.VerifyLoggedIn())
				return;
			if(SaveTimeEntry()) {
				// Only a successful save sets OK, so the caller can read SavedEntryId afterwards.
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
