using System;
using System.Configuration;
using System.Windows.Forms;
using Auth0.OidcClient;
using CBServer;
using Xunit;

namespace Tests.Auth0API
{
    /// <summary>
    /// The sign-in tests share the static sign-in window hook, WordRequestManager and the fixed tenant port, so they run alone
    /// </summary>
    [CollectionDefinition("Auth0 sign-in", DisableParallelization = true)]
    public class Auth0Collection : ICollectionFixture<Auth0Fixture>
    {
    }

    /// <summary>
    /// The CB server stand-in, which is also the Auth0 tenant, on the port of auth0:Domain in the tests' App.config
    /// </summary>
    public class Auth0Fixture : IDisposable
    {
        public static readonly Guid Demo = new Guid("cd0f5bde-52ed-4bb3-8c87-9f326cd289cf");

        public StandInServer Server { get; } = new StandInServer();

        public Auth0Fixture()
        {
            // auth0:Domain has the form host:port, and the port is the part after the first colon.
            // For example, "localhost:5000" starts the server on 5000. A value without a colon
            // throws here.
            Server.Start(int.Parse(ConfigurationManager.AppSettings["auth0:Domain"].Split(':')[1]));
        }

        /// <summary>The sign-in windows that come next are filled in with this user name and password (null: cancelled)</summary>
        public static void AnswerSignIn(string userName, string password)
        {
            // The hook is static and replaced on every call. The last answer given applies to
            // every sign-in window until Dispose clears it.
            WebBrowserBrowser.SignInWindowShown = window =>
            {
                if(userName != null)
                {
                    Find(window, "txtUserName").Text = userName;
                    Find(window, "txtPassword").Text = password;
                }
                ((Button)Find(window, userName != null ? "btnSignIn" : "btnCancel")).PerformClick();
            };
        }

        /// <summary>
        /// Searches nested controls as well. A name that no control has throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static Control Find(Control form, string name) => form.Controls.Find(name, true)[0];

        public void Dispose()
        {
            // Cleared before the server stops so that no later sign-in window is answered by a
            // stale hook.
            WebBrowserBrowser.SignInWindowShown = null;
            Server.Dispose();
        }
    }
}
