/*
 * Drives Auth0APIHelper's sign-in, user-info and logout calls against the tenant served by
 * Auth0Fixture, and checks each returned SSOUserProfile against that server's session store. Each
 * call first sets the sign-in window hook through AnswerSignIn, so the window the helper opens is
 * filled in and submitted without a user. The tests then compare the profile's session id and
 * access token with what the store recorded for that session.
 */
using System.Threading.Tasks;
using Auth0API;
using MesaUtilities;
using Xunit;

namespace Tests.Auth0API
{
    [Collection("Auth0 sign-in")]
    public class Auth0APIHelperTests
    {
        private readonly Auth0Fixture _fixture;

        public Auth0APIHelperTests(Auth0Fixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// AnswerSignIn must run before LoginAsync because the hook only answers windows shown
        /// after it is set; the default organization is the one the demo user signs in to
        /// successfully below.
        /// </summary>
        private static Task<SSOUserProfile> SignIn(string userName, string password, string organization = "torlaro-demo")
        {
            Auth0Fixture.AnswerSignIn(userName, password);
            return new Auth0APIHelper().LoginAsync(organization);
        }

        [Fact]
        public async Task LoginAsync_MapsTheClaimsOfTheSignInIntoTheProfile()
        {
            SSOUserProfile profile = await SignIn("demo", "demo");

            Assert.Null(profile.ErrorMessage);
            Assert.Equal(Auth0Fixture.Demo, profile.CBUserID);
            Assert.True(profile.IsAdmin);
            // The profile's session id must resolve in the store to the demo user, and the store's
            // token for that session must be the one the client received.
            Assert.Equal(Auth0Fixture.Demo, _fixture.Server.Store.GetSession(profile.CBSessionID).UserId);
            Assert.Equal(_fixture.Server.Store.GetSession(profile.CBSessionID).AccessToken, profile.AccessToken);
            Assert.Equal("demo", profile.UserName);
            Assert.Equal("Demo User", profile.DisplayName);
            Assert.Equal("demo@example.com", profile.Email);
        }

        [Fact]
        public async Task LoginAsync_WrongPasswordOtherOrganizationOrCancel_GiveAnErrorAndNoSession()
        {
            // Comparing the session count before and after shows that none of the three failures
            // opens a session on the server.
            int sessions = _fixture.Server.Store.Sessions.Count;

            Assert.Equal("Wrong username or password.", (await SignIn("demo", "wrong")).ErrorMessage);
            Assert.Equal("User demo is not a member of organization 'acme'.", (await SignIn("demo", "demo", "acme")).ErrorMessage);
            // A null user name makes the hook click Cancel instead of Sign in, which comes back as
            // the UserCancel error message.
            Assert.Equal("UserCancel", (await SignIn(null, null)).ErrorMessage);
            Assert.Equal(sessions, _fixture.Server.Store.Sessions.Count);
        }

        [Fact]
        public async Task GetUserInfo_ReadsTheClaimsOfTheAccessToken()
        {
            SSOUserProfile signedIn = await SignIn("demo", "demo");

            SSOUserProfile info = await new Auth0APIHelper().GetUserInfo(signedIn.AccessToken);

            Assert.Null(info.ErrorMessage);
            Assert.Equal(Auth0Fixture.Demo, info.CBUserID);
            Assert.Equal(signedIn.CBSessionID, info.CBSessionID);
            Assert.True(info.IsAdmin);
            Assert.Equal("demo", info.UserName);
            Assert.Equal("Demo User", info.DisplayName);
            // A token the server never issued gives an error message on the profile rather than an
            // exception.
            Assert.Equal("The access token is not valid.", (await new Auth0APIHelper().GetUserInfo("forged")).ErrorMessage);
        }

        [Fact]
        public async Task LogoutAsync_ClosesTheSessionOfTheSignIn()
        {
            // One helper serves both calls because LogoutAsync takes no token, so it can only end
            // the sign-in this instance made.
            var helper = new Auth0APIHelper();
            Auth0Fixture.AnswerSignIn("demo", "demo");
            SSOUserProfile profile = await helper.LoginAsync("torlaro-demo");

            // An empty string from LogoutAsync means success; afterwards the store reports the
            // session closed and the old access token gets an error.
            Assert.Equal("", await helper.LogoutAsync());
            Assert.False(_fixture.Server.Store.IsSessionOpen(profile.CBSessionID));
            Assert.NotNull((await helper.GetUserInfo(profile.AccessToken)).ErrorMessage);
        }
    }
}
