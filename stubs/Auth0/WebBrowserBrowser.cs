// Stands in for Auth0.OidcClient (Auth0 is not rebuilt): the WinForms WebBrowserBrowser, which shows the tenant's pages.
// Instead of a web page, the tenant's sign-in page (/auth0/authorize) is a small window asking for a user name and a
// password, which it then posts to the tenant with the page's parameters; other pages (logout) are fetched without a
// window. The tenant's JSON reply is the result's Response.

using System;
using System.Drawing;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IdentityModel.OidcClient.Browser;
using Newtonsoft.Json.Linq;

namespace Auth0.OidcClient
{
    public class WebBrowserBrowser : IBrowser
    {
        private readonly string _title;
        private readonly int _width;
        private readonly int _height;

        public WebBrowserBrowser(string title = "Authenticating...", int width = 1024, int height = 768)
        {
            _title = title;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Stand-in only: called with the sign-in window once it is shown, so that a test can fill it in
        /// (text boxes "txtUserName", "txtPassword"; buttons "btnSignIn", "btnCancel").
        /// </summary>
        public static Action<Form> SignInWindowShown { get; set; }

        /// <summary>
        /// options.EndUrl is ignored here, whereas Auth0's WebBrowserBrowser waits for its browser
        /// to navigate to EndUrl and only then completes.
        /// </summary>
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            HttpContent credentials = null;
            if (new Uri(options.StartUrl).AbsolutePath.EndsWith("/authorize", StringComparison.OrdinalIgnoreCase))
            {
                var context = SynchronizationContext.Current;
                var entered = AskUser(options.StartUrl);
                // the window installs WinForms' context on this thread: a caller without a message loop keeps its own
                SynchronizationContext.SetSynchronizationContext(context);
                if (entered == null) return new BrowserResult { ResultType = BrowserResultType.UserCancel };
                credentials = new StringContent(entered.ToString(), Encoding.UTF8, "application/json");
            }

            try
            {
                using (var response = credentials == null
                           ? await Auth0Client.Http.GetAsync(options.StartUrl, cancellationToken).ConfigureAwait(false)
                           : await Auth0Client.Http.PostAsync(options.StartUrl, credentials, cancellationToken).ConfigureAwait(false))
                {
                    var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (response.Content.Headers.ContentType?.MediaType != "application/json")
                        return new BrowserResult { ResultType = BrowserResultType.HttpError, Error = $"{(int)response.StatusCode} {response.ReasonPhrase}" };
                    // Response holds the tenant's JSON text, unlike Auth0's WebBrowserBrowser,
                    // which returns the URL the browser was redirected to.
                    return new BrowserResult { ResultType = BrowserResultType.Success, Response = text };
                }
            }
            catch (HttpRequestException ex)
            {
                return new BrowserResult { ResultType = BrowserResultType.HttpError, Error = ex.Message };
            }
            catch (TaskCanceledException)
            {
                return new BrowserResult { ResultType = cancellationToken.IsCancellationRequested ? BrowserResultType.UserCancel : BrowserResultType.Timeout };
            }
        }

        // The sign-in window: {username, password} as entered, or null when the user cancels.
        private JObject AskUser(string startUrl)
        {
            var uri = new Uri(startUrl);
            var org = Regex.Match(uri.Query, "[?&]organization=([^&]*)");
            var txtUserName = new TextBox { Name = "txtUserName", Width = 260 };
            var txtPassword = new TextBox { Name = "txtPassword", Width = 260, PasswordChar = '*' };
            var btnSignIn = new Button { Name = "btnSignIn", Text = "Sign In", AutoSize = true, DialogResult = DialogResult.OK };
            var btnCancel = new Button { Name = "btnCancel", Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
            var heading = new Label { AutoSize = true, Text = "Sign in to " + uri.Authority + (org.Success ? " (organization " + Uri.UnescapeDataString(org.Groups[1].Value) + ")" : "") };
            layout.Controls.Add(heading, 0, 0);
            layout.SetColumnSpan(heading, 2);
            layout.Controls.Add(new Label { Text = "User name", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(txtUserName, 1, 1);
            layout.Controls.Add(new Label { Text = "Password", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            layout.Controls.Add(txtPassword, 1, 2);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnSignIn);
            layout.Controls.Add(buttons, 0, 3);
            layout.SetColumnSpan(buttons, 2);

            using (var window = new Form
                   {
                       Text = _title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen,
                       MinimizeBox = false, MaximizeBox = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                       MaximumSize = new Size(_width, _height), AcceptButton = btnSignIn, CancelButton = btnCancel, TopMost = true,
                   })
            {
                window.Controls.Add(layout);
                window.Shown += (s, e) => SignInWindowShown?.Invoke(window);
                if (window.ShowDialog() != DialogResult.OK) return null;
                return new JObject { ["username"] = txtUserName.Text.Trim(), ["password"] = txtPassword.Text };
            }
        }
    }
}
