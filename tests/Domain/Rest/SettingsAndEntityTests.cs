/*
 * Tests SettingsHelper and EntityHelper against the server fixture. It loads CBInfo settings from
 * an XML file and changes a password under a server-side validation rule. It also inserts, updates
 * and deletes user title records. Records are read and written straight in the fixture's store,
 * keyed by the entity type name held in TitleRecords and by id.
 */
using System;
using System.IO;
using CBServer;
using Domain.GalreTec;
using MesaUtilities.EntityFramework;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Domain.Rest
{
    public class SettingsAndEntityTests : IClassFixture<ServerFixture>
    {
        private const string TitleRecords = "MesaUtilities.EntityFramework.UserTitleRecord";

        private readonly ServerFixture _fixture;

        public SettingsAndEntityTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void SettingsLoadFromTheSiteFileAndPasswordsChangeByTheServerRule()
        {
            var client = _fixture.LoggedInClient();
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<CBInfo><JobOrderSearchSettings><DisplayFields><DisplayField><Key>title</Key><ItemType>1026</ItemType>"
                                    + "<Label>Title</Label></DisplayField></DisplayFields></JobOrderSearchSettings></CBInfo>");
            Assert.Equal(1026, SettingsHelper.loadCbSettings(file, client).JobOrderSearchSettings.DisplayFields[0].ItemType);
            File.Delete(file);
            // With the file gone, loadCbSettings still returns settings, with an empty display
            // field list, rather than failing.
            Assert.Empty(SettingsHelper.loadCbSettings(file, client).JobOrderSearchSettings.DisplayFields);

            var store = _fixture.Server.Store;
            // A separate user is created so that changing its password leaves the demo login used
            // by the other tests untouched.
            lock (store.SyncRoot) store.Users.Add(new StoredUser { Id = Guid.NewGuid(), UserName = "pat", PasswordHash = CBStore.HashPassword("first1") });
            // The rule needs at least 8 characters including a digit. "short1" has 6 characters
            // and is refused with the description in the message, while "longer2024" passes and
            // the result is an empty string.
            store.SetServerSetting("PasswordValidationRegex", @"^(?=.*\d).{8,}$");
            store.SetServerSetting("PasswordValidationDescription", "8 characters with a digit");
            var pat = _fixture.NewClient();
            pat.Login("pat", "first1", "WordAddIn", "CB Word Add-in", out _);

            Assert.Contains("8 characters with a digit", new SettingsHelper().newPassUpdate("first1", "short1", pat));
            Assert.Equal("", new SettingsHelper().newPassUpdate("first1", "longer2024", pat));
            Assert.Equal(store.FindUser("pat").PasswordHash, CBStore.HashPassword("longer2024"));
        }

        [Fact]
        public void UserTitleRecordsKeepTheirCreatorAndAreDeleted()
        {
            var client = _fixture.LoggedInClient();
            var creator = Guid.NewGuid();
            var store = _fixture.Server.Store;
            store.SetRecord(TitleRecords, 5, new JObject { { "id", 5 }, { "CreatedBy", creator.ToString() }, { "CreatedOn", Wire.MsDateString(new DateTime(2020, 1, 1)) } });

            // The record without an id is inserted and gets id 6, after the existing 5. The second
            // record updates 5: its own CreatedBy is not used, the stored creator stays, and
            // ModifiedBy becomes the logged-in user.
            new EntityHelper(client).InsertUpdateUserTitleRecords(new[] { new UserTitleRecord(), new UserTitleRecord { id = 5, CreatedBy = Guid.NewGuid() } });

            Assert.Equal((creator.ToString(), client.UserData.UserId.ToString()), ((string)store.GetRecord(TitleRecords, 5)["CreatedBy"], (string)store.GetRecord(TitleRecords, 5)["ModifiedBy"]));
            Assert.Equal(client.UserData.UserId.ToString(), (string)store.GetRecord(TitleRecords, 6)["CreatedBy"]);

            // Only the listed id is deleted, and record 6 stays.
            new EntityHelper(client).DeleteUserTitleRecords(new[] { 5 });
            Assert.Null(store.GetRecord(TitleRecords, 5));
            Assert.NotNull(store.GetRecord(TitleRecords, 6));
        }
    }
}
