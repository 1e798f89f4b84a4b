/*
 * Runs the add-in inside the shared AddInCollection fixture and checks two things: its start-up
 * state and its login form. The first test opens a document and checks the ribbon and the window
 * that owns the dialogs. It then backdates the document's start-edit property and fires the ribbon
 * timer's tick through reflection, so the editing-time label can be read at once. The second test
 * logs out and drives the login form against the fixture's server, first with a wrong password and
 * then with the right one. It swaps the synchronization context only while the dialog runs and
 * restores it in finally.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CBWordAddIn;
using MesaUtilities;
using Xunit;
using ZenreZo;
using ZenreZo.Forms;
using static Tests.Auth0API.Auth0Fixture;

namespace Tests.WordAddIn
{
    /// <summary>
    /// The add-in started in the Word stand-in, and logging in to the server from its login form
    /// </summary>
    [Collection(AddInCollection.Name)]
    public class StartTests
    {
        private readonly AddInFixture _fixture;

        public StartTests(AddInFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AddIn_StartsWithItsRibbon_AndTheEditingTimeCountsFromTheDocumentsStart()
        {
            _fixture.NewDocument();
            CBRibbon ribbon = _fixture.Ribbon;
            Assert.Same(ribbon, Globals.Ribbons.CBRibbon1);
            // the add-in's dialogs are owned by Word's window
            Assert.Equal(new IntPtr(_fixture.Word.ActiveWindow.Hwnd), WordWindow.Window.Handle);
            // Backdating the start by 65 seconds should make the label read 01:05. The pattern
            // also accepts 01:06 and 01:07 to cover the time that passes before the tick below
            // runs.
            Globals.ThisAddIn.SetDocumentCbProperty("CBStartEditDateTime", DateMethods.ToIsoString(DateTime.Now.AddSeconds(-65)));

            // the ribbon's timer runs, ticking each second; a tick is raised here as the timer raises it
            var timer = (System.Windows.Forms.Timer)typeof(CBRibbon).GetField("timer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ribbon);
            Assert.True(timer.Enabled && timer.Interval == 1000);
            // OnTick is protected, so it is invoked by reflection. This runs the ribbon's tick
            // handler synchronously instead of waiting up to a second for the message loop.
            typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty });

            Assert.Matches("^Editing Time: 01:0[5-7]$", ribbon.lblTimer.Label);
        }

        [Fact]
        public void LoginForm_ShowsTheServersMessageForAWrongPassword_ThenLogsIn()
        {
            // Logging out first means the IsLoggedIn and session checks at the end can only pass
            // through this form's login.
            WordRequestManager.Instance.Logout();
            string wrongPasswordMessage = null;
            SynchronizationContext previous = SynchronizationContext.Current;
            try
            {
                using(var form = new LoginForm())
                using(var timeout = new System.Windows.Forms.Timer { Interval = 30000, Enabled = true })
                {
                    // If the flow stalls, the 30-second timer closes the form so ShowDialog
                    // returns. The DialogResult assertion then fails with the form's message
                    // instead of hanging the test run.
                    timeout.Tick += (s, e) => form.Close();
                    Control message = Find(form, "lblMessage");
                    // Shown fires once the modal loop is running, so the fields are filled and the
                    // click is performed inside the dialog's own message loop.
                    form.Shown += (s, e) =>
                    {
                        Find(form, "txtServer").Text = _fixture.Server.BaseAddress + "CBServer";
                        Find(form, "txtUserName").Text = "demo";
                        Find(form, "txtPassword").Text = "wrong";
                        ((Button)Find(form, "btnLogin")).PerformClick();
                    };
                    message.TextChanged += (s, e) =>
                    {
                        // The handler ignores the label being cleared and any change after the
                        // first message is captured. This keeps the retry with the right password
                        // to a single attempt.
                        if(message.Text == "" || wrongPasswordMessage != null) return;
                        wrongPasswordMessage = message.Text;
                        // BeginInvoke queues the retry on the form, so it runs only after this
                        // TextChanged handler has returned rather than starting a second login
                        // from inside it.
                        form.BeginInvoke(new Action(() =>
                        {
                            Find(form, "txtPassword").Text = "demo";
                            ((Button)Find(form, "btnLogin")).PerformClick();
                        }));
                    };
                    // Code in the form that reads SynchronizationContext.Current while the dialog
                    // is open gets the context built around this form.
                    SynchronizationContext.SetSynchronizationContext(new Tests.Auth0API.LoginFormSSOTests.FormContext(form));
                    form.ShowDialog();
                    Assert.True(form.DialogResult == DialogResult.OK, message.Text);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            Assert.Equal("Invalid user name or password.", wrongPasswordMessage);
            Assert.True(WordRequestManager.IsLoggedIn);
            // The session id held on the client must be open in the fixture server's store, which
            // ties the client's logged-in state to a real server session.
            Assert.True(_fixture.Server.Store.IsSessionOpen(WordRequestManager.Instance.UserData.SessionId));
        }
    }
}
