/*
 * Runs the real LoginForm modally against the fixture server with SSO switched on. It checks that
 * the form turns its password field into an organization ID, signs in through the hooked sign-in
 * window and leaves the shared WordRequestManager client logged in. Handlers on Shown and on the
 * password label's TextChanged play the user's two clicks, and a FormContext installed before
 * ShowDialog makes the form's awaits resume on its own thread. The finally block restores the
 * context, turns SSO back off and logs the client out, because the store and the client outlive
 * the test.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CBServer;
using Domain;
using Xunit;
using ZenreZo;
using ZenreZo.Forms;
using static Tests.Auth0API.Auth0Fixture;

namespace Tests.Auth0API
{
    [Collection("Auth0 sign-in")]
    public class LoginFormSSOTests
    {
        private readonly Auth0Fixture _fixture;

        public LoginFormSSOTests(Auth0Fixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Resumes the form's awaits on the form's thread: Mono's WinForms context posts to the first thread that made a
        /// control, which under xunit may be another test's
        /// </summary>
        internal sealed class FormContext : SynchronizationContext
        {
            private readonly Control _form;

            public FormContext(Control form)
            {
                _form = form;
            }

            /// <summary>
            /// Posts through the form's message loop; once the form's handle is gone BeginInvoke
            /// throws InvalidOperationException and the callback falls back to the base context,
            /// which queues it on the thread pool.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                try { _form.BeginInvoke(d, state); } catch(InvalidOperationException) { base.Post(d, state); }
            }
        }

        [Fact]
        public void LoginForm_OnAnSSOServer_SignsInWithTheOrganizationAndLogsTheClientIn()
        {
            CBStore store = _fixture.Server.Store;
            store.SetServerSetting("SSO_Enabled", "true");
            store.SetRegistryValue("UserSettings", "DisplayName", Demo, "Demo (registry)");
            AnswerSignIn("demo", "demo");
            CBRestRequestManager client = WordRequestManager.Instance;
            SynchronizationContext previous = SynchronizationContext.Current;
            string askedFor = null;
            try
            {
                using(var form = new LoginForm())
                using(var timeout = new System.Windows.Forms.Timer { Interval = 30000, Enabled = true })
                {
                    // The 30-second timer closes a form that never finishes, so ShowDialog returns
                    // and the assertion below reports lblMessage instead of hanging.
                    timeout.Tick += (s, e) => form.Close();
                    form.Shown += (s, e) =>
                    {
                        Find(form, "txtServer").Text = _fixture.Server.BaseAddress + "CBServer";
                        ((Button)Find(form, "btnLogin")).PerformClick();
                    };
                    // the server enables SSO: the form asks for the organization ID in place of the password
                    Find(form, "lblPassword").TextChanged += (s, e) => form.BeginInvoke(new Action(() =>
                    {
                        // Deferred with BeginInvoke so the second click runs from the message loop
                        // and not inside the label's text change.
                        askedFor = Find(form, "lblPassword").Text;
                        Find(form, "txtPassword").Text = "torlaro-demo";
                        ((Button)Find(form, "btnLogin")).PerformClick();
                    }));
                    // Installed just before ShowDialog so the awaits started by the clicks capture
                    // this context.
                    SynchronizationContext.SetSynchronizationContext(new FormContext(form));
                    form.ShowDialog();
                    // If the login failed, the message label's text becomes the assertion message.
                    Assert.True(form.DialogResult == DialogResult.OK, Find(form, "lblMessage").Text);
                }

                Assert.Equal("Organization ID", askedFor);
                Assert.Equal(Demo, client.UserData.UserId);
                Assert.True(store.IsSessionOpen(client.UserData.SessionId));
                // The display name comes from the registry value set above, not from the sign-in's
                // own display name.
                Assert.Equal("Demo (registry)", client.UserData.DisplayName);
                Assert.Equal("en-US", client.GetServerSetting("Culture_DefaultCulture"));
                string token = client.UserData.SSOUserProfile.AccessToken;
                // A forged token makes the next server call fail with CBException, showing the
                // client sends the SSO access token; the real one is put back before the logout in
                // finally.
                client.UserData.SSOUserProfile.AccessToken = "forged";
                Assert.Throws<CBException>(() => client.GetServerSetting("Culture_DefaultCulture"));
                client.UserData.SSOUserProfile.AccessToken = token;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
                // SSO_Enabled is a setting of the shared store, so it is switched off again for
                // the other tests of the collection.
                store.SetServerSetting("SSO_Enabled", "false");
                client.Logout();
            }
        }
    }
}
