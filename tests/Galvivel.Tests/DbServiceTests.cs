/*
 * Exercises DbService through its one shared instance: remembering a login user, keeping one
 * version per software id, and wiping the database. All tests write to the same store, and the
 * assembly turns off parallel test runs.
 */
using Galvivel.Common.Models;
using Galvivel.Common.Models.Login;
using Galvivel.Service;
using Xunit;

namespace Galvivel.Tests
{
    public class DbServiceTests
    {
        private readonly DbService db = DbService.GetInstance();

        [Fact]
        public void RemembersTheLoginUserOnlyWhenAsked()
        {
            // The password holds a space and Chinese characters to check that it comes back
            // unchanged.
            Assert.True(db.SaveUserLogin(new LoginInput { userName = "alice", password = "p@ss 中文", rememberMe = true }));
            LoginInput user = db.QueryLoginUser();
            Assert.Equal("alice", user.userName);
            Assert.Equal("p@ss 中文", user.password);

            // Saving with rememberMe false leaves no remembered user, even though the same user
            // was remembered a moment before.
            Assert.True(db.SaveUserLogin(new LoginInput { userName = "alice", password = "p@ss", rememberMe = false }));
            Assert.Null(db.QueryLoginUser());
        }

        [Fact]
        public void ASecondVersionOfASoftwareReplacesTheFirst()
        {
            db.SaveVersion(new UserUpdateSettingViewModel { software_id = "docs", version = "1.0.0", version_id = "docs_1.0.0" });
            db.SaveVersion(new UserUpdateSettingViewModel { software_id = "docs", version = "1.1.0", version_id = "docs_1.1.0", force_update = true });

            var versions = db.QueryLocalVersionsBySoftwareId("docs");

            // Only the later version is left, and it carries the force_update flag from the second
            // save.
            Assert.Equal(new[] { "1.1.0" }, versions.ConvertAll(v => v.version));
            Assert.True(versions[0].force_update);
        }

        [Fact]
        public void EmptyDatabaseForgetsEverythingAndKeepsWorking()
        {
            db.SaveUserLogin(new LoginInput { userName = "bob", password = "x", rememberMe = true });
            db.SaveVersion(new UserUpdateSettingViewModel { software_id = "wipe", version = "1", version_id = "wipe_1" });

            db.EmptyDatabase();

            Assert.Null(db.QueryLoginUser());
            Assert.Empty(db.QueryLocalVersionsBySoftwareId("wipe"));
            // A save right after the wipe must still succeed and be read back.
            Assert.True(db.SaveUserLogin(new LoginInput { userName = "bob", password = "x", rememberMe = true }));
            Assert.Equal("bob", db.QueryLoginUser().userName);
        }
    }
}
