/*
 * Drives CBRestRequestManager against the fixture's running server: logging in and out, saving an
 * object and reading a field back, and how server errors surface as exceptions. Each test gets its
 * own client from the fixture, either new or already logged in. Several assertions read the
 * server's store directly to confirm what the client reports.
 */
using System;
using System.Linq;
using Domain;
using MesaUtilities;
using Models;
using Xunit;

namespace Tests.Domain
{
    public class CBRestRequestManagerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;

        public CBRestRequestManagerTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Login_OpensASessionForTheUser()
        {
            var client = _fixture.NewClient();
            Guid userId;

            // A successful login returns the session id and also records it in the client's
            // UserData, along with the user's display name.
            Guid sessionId = client.Login("demo", "demo", "WordAddIn", "CB Word Add-in", out userId);

            Assert.NotEqual(Guid.Empty, sessionId);
            Assert.Equal(sessionId, client.UserData.SessionId);
            Assert.Equal("Demo User", client.UserData.DisplayName);
            Assert.True(client.CheckIsValidSession(sessionId));
        }

        [Fact]
        public void Login_WithAWrongPasswordFails()
        {
            var client = _fixture.NewClient();
            Guid userId;

            // A wrong password is expected to raise a CBException with error code 2 and to leave
            // the client with no session.
            var error = Assert.Throws<CBException>(() => client.Login("demo", "wrong", "WordAddIn", "CB Word Add-in", out userId));

            Assert.Equal(2, error.ErrorCode);
            Assert.Equal(Guid.Empty, client.UserData.SessionId);
        }

        [Fact]
        public void SaveObject_ThenTheFieldsReadBack()
        {
            var client = _fixture.LoggedInClient();
            var fields = new CBKeyValuePairCollection();
            // Field keys are written as the object type and the field id joined by a colon.
            fields.Add("1001:1026", "Coyote v. Acme");
            fields.Add("1001:1083", "M-0100");

            CBObjectData saved = client.SaveObject(new CBObjectInfo { ObjectType = 1001 }, fields, true);

            // The saved object's ID comes back as a string and must be parsed before fields can be
            // read with it.
            Guid id = NorleNiaBase.ParseGuid(saved.ID);
            Assert.Equal("Coyote v. Acme", saved.Name);
            // The value is read twice, once through the client and once straight from the store,
            // so the two paths must agree.
            Assert.Equal("M-0100", NorleNiaBase.ParseString(client.GetFieldValue(id, 1001, 1083)));
            Assert.Equal("M-0100", _fixture.Server.Store.GetFieldValue(id, 1083));
        }

        [Fact]
        public void AMethodTheServerDoesNotHandle_IsACBExceptionNamingIt()
        {
            var client = _fixture.LoggedInClient();

            // The exception message is expected to contain the call's name with a Set_ prefix.
            var error = Assert.Throws<CBException>(() => client.ConvertAttachmentDocToDocx(Guid.NewGuid()));

            Assert.Contains("Set_ConvertAttachmentDocToDocx", error.Message);
        }

        [Fact]
        public void ARefusedValue_IsAValidationException()
        {
            var client = _fixture.LoggedInClient();
            var fields = new CBKeyValuePairCollection();
            // This is the same field set as the earlier save but with no value for field 1026, and
            // the save is refused with exactly one validation error.
            fields.Add("1001:1083", "M-0101");

            var error = Assert.Throws<ValidationException>(() => client.SaveObject(new CBObjectInfo { ObjectType = 1001 }, fields, true));

            Assert.Single(error.Errors);
        }

        [Fact]
        public void AnUnknownSession_IsForgotten()
        {
            // The session id is a new random Guid the server has never issued; the address joins
            // the fixture's base address with CBServer.
            var client = new CBRestRequestManager(new UserData { SessionId = Guid.NewGuid() }) { ServerAddress = _fixture.Server.BaseAddress + "CBServer" };

            var error = Assert.Throws<CBException>(() => client.GetServerSetting("EnterpriseServerId"));

            // Error code 52 is expected here, and the client then clears its own session id.
            Assert.Equal(52, error.ErrorCode);
            Assert.Equal(Guid.Empty, client.UserData.SessionId);
        }

        [Fact]
        public void Logout_ClosesTheSession()
        {
            var client = _fixture.LoggedInClient();
            Guid sessionId = client.UserData.SessionId;

            client.Logout();

            Assert.Equal(Guid.Empty, client.UserData.SessionId);
            // Logout is expected to close the session in the server's store as well, not only to
            // clear it on the client.
            Assert.False(_fixture.Server.Store.IsSessionOpen(sessionId));
        }
    }
}
