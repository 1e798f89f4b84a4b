using System;
using System.Drawing;
using System.Windows.Forms;
using Auth0API;
using Domain;
using MesaUtilities;

namespace ZenreZo.Forms {
	/// <summary>
	/// The add-in's settings: the CB server to use and the user to log in as
	/// </summary>
	public class LoginForm : Form {
		private TextBox txtServer;
		private TextBox txtUserName;
		private TextBox txtPassword;
		private Label lblPassword;
		private bool _sso;
		private Label lblMessage;
		private Button btnLogin;
		private Button btnCancel;

		public LoginForm() {
			InitializeComponent();
			CBRestRequestManager client = WordRequestManager.Instance;
			txtServer.Text = client.ServerAddress;
			if(WordRequestManager.IsLoggedIn) {
				txtUserName.Text = client.UserData.UserName;
				lblMessage.Text = "Logged in as " + client.UserData.DisplayName;
			}
		}

		private void InitializeComponent() {
			txtServer = new TextBox { Name = "txtServer", Width = 300 };
			txtUserName = new TextBox { Name = "txtUserName", Width = 300 };
			txtPassword = new TextBox { Name = "txtPassword", Width = 300, PasswordChar = '*' };
			lblMessage = new Label { Name = "lblMessage", AutoSize = true, MaximumSize = new Size(420, 0), ForeColor = Color.DarkRed };
			btnLogin = new Button { Name = "btnLogin", Text = "Log In", AutoSize = true };
			btnCancel = new Button { Name = "btnCancel", Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
			btnLogin.Click += btnLogin_Click;

			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
			layout.Controls.Add(new Label { Text = "Server address", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			layout.Controls.Add(txtServer, 1, 0);
			layout.Controls.Add(new Label { Text = "User name", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			layout.Controls.Add(txtUserName, 1, 1);
			lblPassword = new Label { Name = "lblPassword", Text = "Password", AutoSize = true, Anchor = AnchorStyles.Left };
			layout.Controls.Add(lblPassword, 0, 2);
			layout.Controls.Add(txtPassword, 1, 2);
			layout.Controls.Add(lblMessage, 0, 3);
			layout.SetColumnSpan(lblMessage, 2);
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnLogin);
			layout.Controls.Add(buttons, 0, 4);
			layout.SetColumnSpan(buttons, 2);

			Text = "Torlaro Settings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			AcceptButton = btnLogin;
			CancelButton = btnCancel;
			Controls.Add(layout);
		}

		// a server that enables SSO signs in through Auth0 with the organization ID entered in place of the password
		private void SetSSOMode(bool sso) {
			_sso = sso;
			lblPassword.Text = sso ? "Organization ID" : "Password";
			txtPassword.PasswordChar = sso ? '\0' : '*';
			txtPassword.Text = "";
			txtUserName.Enabled = !sso;
			lblMessage.Text = sso ? "This server signs in through SSO: enter your organization ID." : "This server signs in with a password.";
		}

		private async void btnLogin_Click(object sender, EventArgs e) {
			lblMessage.Text = "";
			if(string.IsNullOrEmpty(txtServer.Text.Trim())) {
				lblMessage.Text = "Enter the server address.";
				return;
			}

			CBRestRequestManager client = WordRequestManager.Instance;
			try {
				Cursor.Current = Cursors.WaitCursor;
				btnLogin.Enabled = false;
				client.ServerAddress = txtServer.Text.Trim();
				if(client.GetIsSSOLoginEnabled() != _sso) {
					SetSSOMode(!_sso);
					return;
				}
				if(_sso) {
					SSOUserProfile profile = await new Auth0APIHelper().LoginAsync(txtPassword.Text.Trim());
					if(!string.IsNullOrEmpty(profile.ErrorMessage)) {
						lblMessage.Text = profile.ErrorMessage;
						return;
					}
					client.SetUserDataWithSSOUserProfile(profile);
				} else if(string.IsNullOrEmpty(txtUserName.Text.Trim())) {
					lblMessage.Text = "Enter your user name.";
					return;
				} else {
					Guid userId;
					client.Login(txtUserName.Text.Trim(), txtPassword.Text, "WordAddIn", "Torlaro Word Add-in", out userId);
				}
				DialogResult = DialogResult.OK;
				Close();
			} catch(CBException ex) {
				lblMessage.Text = ex.Message;
			} catch(Exception ex) {
				lblMessage.Text = "Could not reach the server: " + ex.Message;
			} finally {
				Cursor.Current = Cursors.Default;
				btnLogin.Enabled = true;
			}
		}
	}
}
