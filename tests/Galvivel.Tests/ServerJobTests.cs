/*
 * Exercises the login, log upload, QR, phone binding, app download, organisation change and client
 * update calls against the server process that StandInServer runs. Each call's result is checked,
 * and server-side effects are checked through the lines the server prints, which WaitFor and
 * SmsCode read. QR scans are played through StandInServer.Scan. Several tests write process-wide
 * state in GlobalVariable, DbService and the TImSdkService singleton, and later steps read those
 * values back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Galvivel.Common;
using Galvivel.Common.Models;
using Galvivel.Common.Models.Librarys;
using Galvivel.Common.Models.Login;
using Galvivel.Common.Models.Update;
using Galvivel.Service;
using Galvivel.TIMSdk;
using NLog;
using TImSdk;
using Xunit;

namespace Galvivel.Tests
{
    public class ServerJobTests
    {
        /// <summary>
        /// The client id "client-1" matches the id used in the client update checks below.
        /// </summary>
        private readonly LoginService login = new LoginService("client-1");

        public ServerJobTests()
        {
            // Blocks each test until the server has printed that it is listening, so no request
            // goes out before then.
            StandInServer.EnsureStarted();
        }

        private ApiResult<LoginViewModel> PasswordLogin(string user, string password)
        {
            // A password login goes through SmsDoLogin too, told apart by UserLoginType.Password.
            return login.SmsDoLogin(new LoginInput { userName = user, password = password }, UserLoginType.Password);
        }

        /// <summary>
        /// Takes a QR session, scans it as the given user and returns the code from the check,
        /// which WechatLogin and BindPhone accept.
        /// </summary>
        private string ScannedCode(QrCodeLoginType type, string user)
        {
            string sessionId = login.GetLoginQrCode(type).sessionId;
            StandInServer.Scan(sessionId, user);
            return login.CheckQrCodeLoginLogin(type, sessionId).Data;
        }

        [Fact]
        public async System.Threading.Tasks.Task UploadedLogReachesTheServer()
        {
            Assert.True(await CommonService.UploadLog(new LogViewModel(LogLevel.Warn, "0001", "log from the test", "Upload")));

            string line = StandInServer.WaitFor(l => l.Contains("log from the test"));
            // The log level is sent by name, so Warn arrives as "Warn".
            Assert.Contains("\"errLevel\":\"Warn\"", line);
        }

        [Fact]
        public void SmsCodesAreIssuedForLoginAndBinding()
        {
            Assert.True(login.GetLoginValidateCode("13900000001").Flag);
            // The code issued for each phone is read back from the server's print and must be
            // exactly six digits.
            Assert.Matches("^[0-9]{6}$", StandInServer.SmsCode("login", "13900000001"));
            Assert.True(login.GetBindPhoneValidateCode("13900000002").Flag);
            Assert.Matches("^[0-9]{6}$", StandInServer.SmsCode("bind", "13900000002"));

            // An empty phone number fails with a message, not with an exception.
            ApiResult empty = login.GetLoginValidateCode("");
            Assert.False(empty.Flag);
            Assert.False(string.IsNullOrEmpty(empty.Message));
        }

        [Fact]
        public void LoginByPasswordAndBySmsCode()
        {
            ApiResult<LoginViewModel> ok = PasswordLogin("alice", "secret");
            Assert.True(ok.Flag);
            Assert.Equal("alice", ok.Data.userId);
            Assert.False(string.IsNullOrEmpty(ok.Data.token));
            // The password check is case-sensitive: "Secret" fails and returns no data.
            ApiResult<LoginViewModel> wrong = PasswordLogin("alice", "Secret");
            Assert.False(wrong.Flag);
            Assert.Null(wrong.Data);

            login.GetLoginValidateCode("13900000003");
            var sms = new LoginInput { userName = "13900000003", loginCode = StandInServer.SmsCode("login", "13900000003") };
            Assert.True(login.SmsDoLogin(sms, UserLoginType.MobileCheckCode).Flag);
            // Reusing the same SMS code fails, so a login code works only once.
            Assert.False(login.SmsDoLogin(sms, UserLoginType.MobileCheckCode).Flag);
        }

        [Fact]
        public void QrLoginWaitsForTheScanThenLogsIn()
        {
            var wx = new WxLoginService();
            var pairs = new List<(Func<QrCodeViewModel> get, Func<string, ApiResult<string>> check)>
            {
                (() => login.GetLoginQrCode(QrCodeLoginType.WeChat), id => login.CheckQrCodeLoginLogin(QrCodeLoginType.WeChat, id)),
                (() => login.GetLoginQrCode(QrCodeLoginType.WxWork), id => login.CheckQrCodeLoginLogin(QrCodeLoginType.WxWork, id)),
                (wx.GetWechatQRCode, wx.CheckWechatLogin),
            };
            foreach (var (get, check) in pairs)
            {
                QrCodeViewModel qr = get();
                Assert.False(string.IsNullOrEmpty(qr.sessionId));
                // Each request makes a new session, so two calls in a row give different ids.
                Assert.NotEqual(qr.sessionId, get().sessionId);
                // Before the scan the check reports no success.
                Assert.False(check(qr.sessionId).Flag);

                StandInServer.Scan(qr.sessionId, "alice");
                ApiResult<string> scanned = check(qr.sessionId);
                Assert.True(scanned.Flag);

                // The code from a successful check logs in as the user who scanned, for all three
                // QR sources alike.
                ApiResult<LoginViewModel> result = login.WechatLogin(new WechatLoginInput { code = scanned.Data });
                Assert.Equal("alice", result.Data.userId);
            }
            // A code the server never issued is refused.
            Assert.False(login.WechatLogin(new WechatLoginInput { code = "made-up" }).Flag);
        }

        [Fact]
        public void PhoneIsBoundToTheScannedUser()
        {
            string code = ScannedCode(QrCodeLoginType.WeChat, "bob");
            login.GetBindPhoneValidateCode("13900000004");
            string smsCode = StandInServer.SmsCode("bind", "13900000004");
            // Confirming before any binding fails, since no phone is linked to bob yet.
            Assert.False(login.BindPhoneConfirm(new BindPhoneConfirmInput { code = code, phone = "13900000004" }).Flag);
            // A wrong validation code (the real one with "x" in front) blocks the binding.
            Assert.False(login.BindPhone(new BindPhoneInput { code = code, phone = "13900000004", validateCode = "x" + smsCode }).Flag);

            ApiResult<LoginViewModel> bound = login.BindPhone(new BindPhoneInput { code = code, phone = "13900000004", validateCode = smsCode });
            Assert.Equal("bob", bound.Data.userId);
            // After binding, both the confirm and a later SMS login by that phone resolve to bob.
            Assert.Equal("bob", login.BindPhoneConfirm(new BindPhoneConfirmInput { code = code, phone = "13900000004" }).Data.userId);
            login.GetLoginValidateCode("13900000004");
            var sms = new LoginInput { userName = "13900000004", loginCode = StandInServer.SmsCode("login", "13900000004") };
            Assert.Equal("bob", login.SmsDoLogin(sms, UserLoginType.MobileCheckCode).Data.userId);
        }

        [Fact]
        public void ConfigAfterLoginDownloadsAppsThenTheNewerVersion()
        {
            // The Versions folder and the database are cleared first, so the first config must
            // download everything.
            string versions = Path.Combine(Environment.CurrentDirectory, "Versions");
            if (Directory.Exists(versions))
            {
                Directory.Delete(versions, true);
            }
            DbService.GetInstance().EmptyDatabase();

            Assert.True(login.DoConfigAfterLogin(PasswordLogin("alice", "secret")).Flag);

            // Web apps are extracted into a folder per version, while resources sit straight under
            // their package folder.
            Assert.Equal("portal 1.0.0", File.ReadAllText(Path.Combine(versions, "portal", "1.0.0", "index.html")));
            Assert.Equal("resources 1.0.0", File.ReadAllText(Path.Combine(versions, "resources", "theme.css")));
            Assert.Equal("1.0.0", DbService.GetInstance().QueryLocalVersionsBySoftwareId("resources").Single().version);
            // Only portal appears as a menu; resources is installed but not listed.
            Assert.Equal(new[] { "portal" }, GlobalVariable.SiderBarForms.menus);
            Assert.Equal("alice", GlobalVariable.UserInfo.userId);
            Assert.Equal("127.0.0.1", GlobalVariable.DeviceInfo.ip);

            // Publishing portal 1.1.0 on the server makes the next config plan exactly one update.
            StandInServer.AddApp("portal", "1.1.0", "index.html");
            Assert.True(login.DoConfigAfterLogin(PasswordLogin("alice", "secret")).Flag);
            Assert.Single(GlobalVariable.DownloadPlans.webApps);
            // The version result still lists portal at 1.0.0 while the plan already holds the
            // update.
            Assert.Equal("1.0.0", GlobalVariable.AppVersionResult.Data.webApps.Single(a => a.software_id == "portal").version);
            // The install finishes in the background, so this polls up to 100 times 100 ms (10 s)
            // for version 1.1.0.
            for (int i = 0; i < 100 && DbService.GetInstance().QueryLocalVersionsBySoftwareId("portal").Single().version != "1.1.0"; i++)
            {
                Thread.Sleep(100);
            }

            // Only 1.1.0 is recorded, so installing the new version replaces the 1.0.0 record.
            Assert.Equal(new[] { "1.1.0" }, DbService.GetInstance().QueryLocalVersionsBySoftwareId("portal").Select(v => v.version));
            Assert.Equal("portal 1.1.0", File.ReadAllText(Path.Combine(versions, "portal", "1.1.0", "index.html")));

            // A download whose hash differs from the one the server gave is not installed.
            var damaged = new UserUpdateSettingViewModel { software_id = "damaged", app_package_name = "damaged", version = "1.0.0",
                zip_path = $"{StandInServer.BaseUrl}/download/portal/1.0.0.zip", file_hash_code = new string('0', 32) };
            // The plan is replaced so that DownloadPlanApps handles only this one entry.
            GlobalVariable.DownloadPlans = new UserWebAppUpdateSettingViewModel { webApps = { damaged } };
            login.DownloadPlanApps();
            Assert.False(File.Exists(Path.Combine(versions, "damaged", "1.0.0", "index.html")));
            Assert.Empty(DbService.GetInstance().QueryLocalVersionsBySoftwareId("damaged"));
        }

        [Fact]
        public void ChangeOrganizationGivesANewToken()
        {
            // ChangeOrganization reads the token from this global, so it must be set first.
            GlobalVariable.LoginViewModel = PasswordLogin("alice", "secret").Data;
            string oldToken = GlobalVariable.LoginViewModel.token;

            ApiResult<string> result = login.ChangeOrganization("org-2");

            Assert.True(result.Flag);
            Assert.NotEqual(oldToken, result.Data);
            // The new token is also written back into the global login model.
            Assert.Equal(result.Data, GlobalVariable.LoginViewModel.token);
            StandInServer.WaitFor(l => l == "alice changes to organisation org-2");
        }

        [Fact]
        public void ClientUpdateCheckAndReports()
        {
            ClientUpdateViewModel old = login.GetAppClientUpdateViewModel(new ClientUpdateInput { clientId = "client-1", version = "1.1.9" }).Data;
            // The server was started with client version 1.2.0, so 1.1.9 needs an update to 1.2.0.
            Assert.True(old.needUpdate);
            Assert.Equal("1.2.0", old.version);
            // 1.10.0 needs none, so versions are compared part by part as numbers; as plain text
            // "1.10.0" would sort below "1.2.0".
            Assert.False(login.GetAppClientUpdateViewModel(new ClientUpdateInput { clientId = "client-1", version = "1.10.0" }).Data.needUpdate);

            Assert.True(login.UpdateClientInstall(new ClientInstallViewModel { clientId = "client-1", version = "1.2.0" }).Flag);
            // The server prints each report with an "Install:" or "Versions:" prefix, and these
            // waits look for them.
            StandInServer.WaitFor(l => l.StartsWith("Install:") && l.Contains("client-1"));
            Assert.True(login.UpdateClientVersion(new List<ClientWebAppVersion> { new ClientWebAppVersion { software_id = "portal", version = "1.1.0" } }).Flag);
            StandInServer.WaitFor(l => l.StartsWith("Versions:") && l.Contains("portal"));
        }

        private class LoginRecorder : ITIMLoginCallabck
        {
            public List<uint> Codes = new List<uint>();
            public void OnTIMLoginCallback(uint code, string desc) => Codes.Add(code);
        }

        [Fact]
        public void TimLoginUsesAndKeepsTheFetchedSig()
        {
            var recorder = new LoginRecorder();
            // Replaces the singleton's login callback, so this recorder sees the IM login started
            // by TimLogin.
            TImSdkService.GetInstance.tIMLoginCallabck = recorder;
            GlobalVariable.LoginViewModel = PasswordLogin("alice", "secret").Data;

            login.TimLogin();

            // A single 0 code shows TimLogin made one successful IM login with the signature it
            // fetched.
            Assert.Equal(new uint[] { 0 }, recorder.Codes);
            Assert.Equal(0, TImSdkService.GetInstance.TIMMsgSendTextMsg("alice", TIMConvType.kTIMConv_C2C, "hi").Code);
            // The fetched signature is also stored in the database under the user id.
            UserSigViewModel sig = DbService.GetInstance().QueryUserSig();
            Assert.Equal("alice", sig.userId);
            Assert.False(string.IsNullOrEmpty(sig.userSig));
        }
    }
}
