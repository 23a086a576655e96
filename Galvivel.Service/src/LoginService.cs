/*
 * Handles the client's sign-in flow against the backend: SMS codes, password or SMS login, WeChat
 * and WeChat Work QR-code login, phone binding, and the setup that follows a successful login.
 * Most calls post a request through HttpUtils. They treat a null reply as failure and upload an
 * error log whose code is "0002" plus a six-digit number. After login, DoConfigAfterLogin stores
 * the login data in GlobalVariable, checks web app and resource versions, then loads the toolbar
 * and user info. Versions not fetched at once are queued in GlobalVariable.DownloadPlans and
 * fetched by DownloadPlanApps on a separate thread. ChangeOrganization and TimLogin rely on
 * GlobalVariable.LoginViewModel being set first.
 */
using Galvivel.Common;
using Galvivel.Common.Models;
using Galvivel.Common.Models.Common;
using Galvivel.Common.Models.Librarys;
using Galvivel.Common.Models.Login;
using Galvivel.Common.Models.Update;
using Galvivel.Common.Utils;
using Galvivel.Infrastructure.Utils;
using Galvivel.TIMSdk;
using NLog;
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using System.IO;
using System.Linq;
using System.Threading;
using Galvivel.Common.Models.Login.Request;

namespace Galvivel.Service
{
    /// <summary>
    /// Each instance is bound to one client id, which is sent with the toolbar and update requests
    /// and written into the stored client info.
    /// </summary>
    public class LoginService
    {
        /// <summary>
        /// Client id given at construction; read by GetToolbar and DownLoadWebAppVersion, and used
        /// to build the clientInfo stored after the update check.
        /// </summary>
        private string _clientId;
        private ILogger _logger= LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The QR page address is read from configuration once per instance, with the built-in
        /// value used when the config entry is null; GetWechatQRCode parses the HTML returned from
        /// it.
        /// </summary>
        private string wechat_qrcode_url = GlobalVariable.GetConfigs().WechatQrCodeUrl ??
            "https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APPID&scope=snsapi_login&redirect_uri=https%3A%2F%2Fportal.example%2F%23%2FwxRootBoot&response_type=code&scope=snsapi_login&state=200#wechat_redirect";
        /// <summary>
        /// Polling template: CheckWechatLogin fills {0} with the session id parsed from the QR
        /// image and {1} with the current Unix timestamp.
        /// </summary>
        private string wechat_login_check_url = GlobalVariable.GetConfigs().WechatLoginCheckUrl ?? "https://lp.open.weixin.qq.com/connect/l/qrconnect?uuid={0}&_={1}230";

        /// <summary>
        /// Same pattern as the WeChat fields; read by GetWxworkQRCode.
        /// </summary>
        private string wxwork_qrcode_url = GlobalVariable.GetConfigs().WxworkQrCodeUrl ?? "https://open.work.weixin.qq.com/wwopen/sso/qrConnect?appid=YOUR_WXWORK_APPID&agentid=YOUR_WXWORK_AGENTID&redirect_uri=https%3A%2F%2Fportal.example%2F%23%2FwxRootBoot";
        /// <summary>
        /// CheckWxworkLogin fills this template with the key parsed from the QR image as {0} and a
        /// Unix timestamp as {1}.
        /// </summary>
        private string wxwork_login_check_url = GlobalVariable.GetConfigs().WxworkLoginCheckUrl ?? "https://open.work.weixin.qq.com/wwopen/sso/l/qrConnect?key={0}&redirect_uri=https%3A%2F%2Fportal.example%2F%23%2FwxRootBoot&appid=YOUR_WXWORK_APPID&_={1}";
        public LoginService(string clientId)
        {
            _clientId = clientId;
        }

        /// <summary>
        /// Requests an SMS code for login. On a null reply it uploads error code 0002000006 and
        /// still returns null, so callers must check for null.
        /// </summary>
        public ApiResult GetLoginValidateCode(string phone)
        {
            var input=new MobileValidateCodeInput()
            {
                phone = phone
            };
            var result= HttpUtils.PostWebRequest<ApiResult, MobileValidateCodeInput>(AppUrls.Login.GetValidateCodeUrl, input);
            if (result == null)
            {
                UploadErrorLog(AppUrls.Login.GetValidateCodeUrl, input, result, "000006", "GetLoginValidateCode");
            }
            return result;
        }

        /// <summary>
        /// Works the same as GetLoginValidateCode but uses the phone-binding endpoint and logs
        /// 0002000007 on failure.
        /// </summary>
        public ApiResult GetBindPhoneValidateCode(string phone)
        {
            var input = new MobileValidateCodeInput()
            {
                phone = phone
            };
            var result = HttpUtils.PostWebRequest<ApiResult, MobileValidateCodeInput>(AppUrls.Login.GetBindPhoneValidateCodeUrl, input);
            if (result == null)
            {
                UploadErrorLog(AppUrls.Login.GetBindPhoneValidateCodeUrl, input, result, "000007", "GetBindPhoneValidateCode");
            }
            return result;
        }

        /// <summary>
        /// Sends a login request built from the caller's model, with the password replaced by its
        /// MD5 hash before sending.
        /// </summary>
        public ApiResult<LoginViewModel> SmsDoLogin(LoginInput model, UserLoginType loginType)
        {

            var input = new LoginInput()
            {
                loginCode = model.loginCode,
                userName = model.userName,
                password = EncriptUtil.GetMD5String(model.password),
                rememberMe = model.rememberMe
            };
            
            var url = AppUrls.Login.PasswordDoLoginUrl;
            // Only MobileCheckCode switches to the SMS endpoint; every other login type posts to
            // the password endpoint.
            if (loginType == UserLoginType.MobileCheckCode)
            {
                url = AppUrls.Login.SmsdologinUnPassword;
            }
            var result = HttpUtils.PostWebRequest<ApiResult<LoginViewModel>, LoginInput>(url, input);
            if (result == null)
            {
                // The logged copy keeps only userName and rememberMe, so neither the login code
                // nor the password hash ends up in the uploaded log.
                var logInput = new LoginInput()
                {
                    userName = input.userName,
                    rememberMe = input.rememberMe
                };
                UploadErrorLog(url, logInput, result, "000002", "SmsDoLogin");
            }
            return result;
        }
        
        /// <summary>
        /// Posts the caller's WeChat login model unchanged and logs 0002000008 when no reply comes
        /// back.
        /// </summary>
        public ApiResult<LoginViewModel> WechatLogin(WechatLoginInput model)
        {
            var result = HttpUtils.PostWebRequest<ApiResult<LoginViewModel>, WechatLoginInput>(AppUrls.Login.WechatDoLoginUrl, model);
            if (result == null)
            {
                UploadErrorLog(AppUrls.Login.WechatDoLoginUrl, model, result, "000008", "WechatLogin");
            }
            return result;
        }

        /// <summary>
        /// Posts an empty object to the endpoint and logs 0002000003 on a null reply.
        /// </summary>
        private ApiResult<YaoFaCaiLoginViewModel> DoYaoFaCaiLogin()
        {
            var input = new object();
            var result = HttpUtils.PostWebRequest<ApiResult<YaoFaCaiLoginViewModel>, object>(AppUrls.Login.YaoFaCaiLoginUrl, input);
            if (result == null)
            {
                UploadErrorLog(AppUrls.Login.YaoFaCaiLoginUrl, input, result, "000003", "DoYaoFaCaiLogin");
            }
            return result;
        }

        /// <summary>
        /// Runs after a successful login, in a fixed order: store the login data, check versions,
        /// load the toolbar, then fetch user info. A failed update check or toolbar load returns
        /// that failure at once and skips the later steps. A failed user-info fetch does not change
        /// the result. Any exception, including one caused by a null result argument, gives
        /// Flag=false and uploads code 00020020 with the stack trace.
        /// </summary>
        public ApiResult DoConfigAfterLogin(ApiResult<LoginViewModel> result)
        {
            var flag = true;
            try
            {
                // Stored before the follow-up requests; ChangeOrganization and TimLogin read it
                // later.
                GlobalVariable.LoginViewModel = result.Data;
                var updateResult = DownLoadWebAppVersion(); //升级检测
                if (!updateResult.Flag)
                {
                    return updateResult;
                }

                updateResult = GetToolbar();
                if (!updateResult.Flag)
                {
                    return updateResult;
                }
                GetUserInfo();
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                flag = false;
                WriteLog(LogLevel.Error, "0020", e.StackTrace, "DoConfigAfterLogin");
            }
            
            return new ApiResult()
            {
                Flag = flag
            };
        }

        /// <summary>
        /// Posts the bind request as given and logs 0002000004 on a null reply.
        /// </summary>
        public ApiResult<LoginViewModel> BindPhone(BindPhoneInput model)
        {
            var result = HttpUtils.PostWebRequest<ApiResult<LoginViewModel>, BindPhoneInput>(AppUrls.Login.BindPhoneUrl, model);
            if (result == null)
            {
                UploadErrorLog(AppUrls.Login.BindPhoneUrl, model, result, "000004", "BindPhone");
            }
            return result;
        }

        /// <summary>
        /// Confirms phone binding and logs 0002000011 on a null reply.
        /// </summary>
        public ApiResult<LoginViewModel> BindPhoneConfirm(BindPhoneConfirmInput input)
        {
            var result = HttpUtils.PostWebRequest<ApiResult<LoginViewModel>, BindPhoneConfirmInput>(AppUrls.Login.BindPhoneConfirmUrl, input);
            if (result == null)
            {
                UploadErrorLog(AppUrls.Login.BindPhoneConfirmUrl, input, result, "000011", "BindPhoneConfirm");
            }
            return result;
        }

        /// <summary>
        /// Fills GlobalVariable.UserInfo from the token-based lookup. Any non-null reply is stored
        /// even if its Flag is false; a null reply only uploads 0002000005.
        /// </summary>
        private void GetUserInfo()
        {
            var input = new ManageProductViewModel();
            var userInfo = HttpUtils.PostWebRequest<ApiResult<UserInfoViewModel>, ManageProductViewModel>(AppUrls.Login.SelectHumanByToken, input);
            if (userInfo != null)
            {
                GlobalVariable.UserInfo = userInfo.Data;
            }
            else
            {
                UploadErrorLog(AppUrls.Login.SelectHumanByToken, input, userInfo, "000005", "GetUserInfo");
            } 
        }

        /// <summary>
        /// Loads this client's toolbar menus into GlobalVariable.SiderBarForms. Only a null reply
        /// counts as failure, and that failure stops DoConfigAfterLogin.
        /// </summary>
        private ApiResult GetToolbar()
        {
            var flag = true;
            var input = new ToolbarInput(_clientId);
            var result =
                HttpUtils.PostWebRequest<ApiResult<AppDomainToolbarViewModel>, ToolbarInput>(
                    AppUrls.Login.GetToolbarMenus, input);
            if (result != null)
            {
                GlobalVariable.SiderBarForms = result.Data;
            }
            else
            {
                flag = false;
                UploadErrorLog(AppUrls.Login.GetToolbarMenus, input, result, "000010", "GetToolbar");
            }
            return new ApiResult() { Flag=flag };
        }

        /// <summary>
        /// Switches the data-owner organization and, on success, replaces the stored login token
        /// with the returned one. GlobalVariable.LoginViewModel must already be set, or the
        /// assignment throws.
        /// </summary>
        public ApiResult<string> ChangeOrganization(string org)
        {
            var input=new ChangeOrganizationInput()
            {
                dataOwnerOrgId= org,
                manageProductId=1    //经营版app
            };
            var result= HttpUtils.PostWebRequest<ApiResult<string>, ChangeOrganizationInput>(AppUrls.Login.RefreshTokenUrl, input);
            if (result != null && result.Flag)
            {
                GlobalVariable.LoginViewModel.token = result.Data;
            }
            return result;
        }

        /// <summary>
        /// Any type other than WeChat is served by WeChat Work.
        /// </summary>
        public QrCodeViewModel GetLoginQrCode(QrCodeLoginType loginType)
        {
            if (loginType == QrCodeLoginType.WeChat)
            {
                return GetWechatQRCode();
            }
            else
            {
                return GetWxworkQRCode();
            }
        }

        /// <summary>
        /// Dispatches the same way as GetLoginQrCode; when Flag is true, the returned Data is the
        /// authorization code.
        /// </summary>
        public ApiResult<string> CheckQrCodeLoginLogin(QrCodeLoginType loginType, string sessionId)
        {
            if (loginType == QrCodeLoginType.WeChat)
            {
                return CheckWechatLogin(sessionId);
            }
            else
            {
                return CheckWxworkLogin(sessionId);
            }
        }

        /// <summary>
        /// Downloads the QR login page with a 6-second timeout and pulls the QR image out of it
        /// with a fixed XPath. If the page layout does not match, an empty model with null url and
        /// sessionId is returned.
        /// </summary>
        public QrCodeViewModel GetWechatQRCode()
        {
            var result = new QrCodeViewModel();
            var htmlstr = HttpUtils.GetWebRequestString(wechat_qrcode_url, timeout: 6*1000);
            var doc = new HtmlDocument();
            doc.LoadHtml(htmlstr);

            var node = doc.DocumentNode.SelectSingleNode("//body//div//div//div//div[@class='waiting panelContent']//div[@class='wrp_code']//img");
            if (node != null)
            {
                var imgUrl = node.Attributes["src"].Value;
                // The session id is the last path segment of the image source; for example,
                // "/connect/qrcode/abc" gives "abc". The relative source is then prefixed with the
                // site origin to form the image URL.
                var ids = imgUrl.Split('/');
                if (ids.Length > 0)
                {
                    var sessionId = ids[ids.Length - 1];
                    result = new QrCodeViewModel()
                    {
                        url = "https://open.weixin.qq.com" + imgUrl,
                        sessionId = sessionId
                    };
                }
            }
            return result;
        }

        /// <summary>
        /// Makes one poll per call with a 6-second timeout.
        /// </summary>
        public ApiResult<string> CheckWechatLogin(string sessionId)
        {
            var checkUrl = string.Format(wechat_login_check_url, sessionId, ConvertUtil.ConvertToUnixTimestamp(DateTime.Now));
            var responseString = HttpUtils.GetWebRequestString(checkUrl, timeout: 6*1000);
            // Only this prefix counts as success. The code is what remains after removing the
            // prefix and the closing "';"; for example, "...wx_code='XYZ';" yields "XYZ". Any
            // other reply gives Flag=false with an empty message.
            if (responseString.StartsWith("window.wx_errcode=405;window.wx_code='"))
            {
                var code = responseString.Replace("window.wx_errcode=405;window.wx_code='", "").Replace("';", "");
                return new ApiResult<string>() { Flag=true, Data= code };
            }
            else
            {
                return new ApiResult<string>()
                {
                    Flag=false,
                    Message=""
                };
            }
        }

        /// <summary>
        /// Works like GetWechatQRCode but matches the WeChat Work page layout, and returns the
        /// image source itself as the URL.
        /// </summary>
        public QrCodeViewModel GetWxworkQRCode()
        {
            var result = new QrCodeViewModel();
            var htmlstr = HttpUtils.GetWebRequestString(wxwork_qrcode_url, timeout: 6 * 1000);
            var doc = new HtmlDocument();
            doc.LoadHtml(htmlstr);
            var node = doc.DocumentNode.SelectSingleNode("//body//div//div//div//div[@class='main impowerBox']//div//div[@class='waiting panelContent']//div[@class='wrp_code']//img");
            if (node != null)
            {
                var imgUrl = node.Attributes["src"].Value;
                // Protocol-relative sources starting with "//" get an https: scheme so the URL can
                // be used directly.
                if (imgUrl.StartsWith("//")) {
                    imgUrl = "https:"+imgUrl;
                }
                string sessionId = "";
                // The session id is everything after the first "key=", matched case-insensitively;
                // for example, "...?key=abc" gives "abc". Without that marker it stays empty.
                if (imgUrl.IndexOf("key=", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    sessionId = imgUrl.Substring(imgUrl.IndexOf("key=", StringComparison.CurrentCultureIgnoreCase)+4);
                }
                result = new QrCodeViewModel()
                {
                    url = imgUrl,
                    sessionId = sessionId
                };
            }
            return result;
        }

        /// <summary>
        /// Makes one poll of the WeChat Work check endpoint with a 6-second timeout.
        /// </summary>
        public ApiResult<string> CheckWxworkLogin(string sessionId)
        {
            var checkUrl = string.Format(wxwork_login_check_url, sessionId, ConvertUtil.ConvertToUnixTimestamp(DateTime.Now));
            var responseString = HttpUtils.GetWebRequestString(checkUrl, timeout: 6 * 1000);
            if (responseString.IndexOf("auth_code", StringComparison.OrdinalIgnoreCase) != -1)
            {
                // The offset of 12 skips "auth_code" (9 characters) plus the three characters
                // before the value, and the trailing "\"})" is stripped; for example,
                // {"auth_code":"abc"}) yields abc. An empty remainder is reported as failure.
                var code = responseString.Substring(responseString.IndexOf("auth_code", StringComparison.OrdinalIgnoreCase)+12).Replace("\"})", "");
                if (!string.IsNullOrEmpty(code))
                {
                    return new ApiResult<string>() { Flag = true, Data = code };
                }
                else
                {
                    return new ApiResult<string>()
                    {
                        Flag = false,
                        Message = ""
                    };
                }
            }
            else
            {
                return new ApiResult<string>()
                {
                    Flag = false,
                    Message = ""
                };
            }
        }

        /// <summary>
        /// Starts instant messaging after login. It initializes the SDK with the configured app
        /// key, and only when init returns code 0 does it fetch a user signature and log in as the
        /// stored userId. Requires GlobalVariable.LoginViewModel to be set. Exceptions are logged
        /// with their stack trace only and are not rethrown.
        /// </summary>
        public void TimLogin()
        {
            try
            {
                var appkey = GlobalVariable.GetConfigs().ImAppKey;
                var initResult = TImSdkService.GetInstance.InitTImSdk(appkey);
                if (initResult.Code == 0)
                {
                    var sigResult = GetUserSig();
                    if (sigResult.Flag)
                    {
                        TImSdkService.GetInstance.Login(GlobalVariable.LoginViewModel.userId, sigResult.Data.userSig);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.StackTrace);
            }
           
        }

        /// <summary>
        /// Fetches the IM signature and saves it to the local database only when the reply is
        /// non-null and flagged successful. The raw reply, which may be null, is returned.
        /// </summary>
        public ApiResult<UserSigViewModel> GetUserSig()
        {
            var input = new object();
            var result = HttpUtils.PostWebRequest<ApiResult<UserSigViewModel>, object>(AppUrls.Login.ImLoginUrl, input);
            if (result != null && result.Flag)
            {
                DbService.GetInstance().SaveUserSig(result.Data);
            }
            return result;
        }

        /// <summary>
        /// Fetches client update settings and logs 0002000012 on a null reply.
        /// </summary>
        public ApiResult<ClientUpdateViewModel> GetAppClientUpdateViewModel(ClientUpdateInput model)
        {
            var result = HttpUtils.PostWebRequest<ApiResult<ClientUpdateViewModel>, ClientUpdateInput>(AppUrls.Login.GetClientUpdateSetting, model);
            if (result == null)
            {
                UploadErrorLog(AppUrls.Login.GetClientUpdateSetting, model, result, "000012", "GetAppClientUpdateViewModel");
            }
            return result;
        }
        
        /// <summary>
        /// Asks the server which web apps and resource package this client should run. On success
        /// it publishes the reply and downloads forced or first-time versions right away through
        /// SaveResourceVersionInfo and SaveVersionInfo. It then starts a thread for the deferred
        /// ones. A null or unflagged reply uploads 0002000009 and returns Flag=false, which stops
        /// DoConfigAfterLogin.
        /// </summary>
        private ApiResult DownLoadWebAppVersion() 
        {
            var flag = true;
            var input = new UpdateSettingInput(_clientId)
            {
                userVersions= new List<ToolbarVersionViewModel>()
            };
            var result =
                HttpUtils.PostWebRequest<ApiResult<UserWebAppUpdateSettingViewModel>, UpdateSettingInput>(
                    AppUrls.Login.GetUserWebAppUpdateSetting, input);
            if (result != null && result.Flag)
            {
                // GlobalVariable.AppVersionResult holds the same object as result, so the
                // replacements of resources and webApps below are visible through it.
                GlobalVariable.AppVersionResult = result;
                // The IP must be copied before the next line replaces clientInfo with local client
                // info.
                GlobalVariable.DeviceInfo.ip = result.Data.clientInfo.ip;

                GlobalVariable.AppVersionResult.Data.clientInfo = new AppClientInfo(_clientId);

                // The plan is reset before the two Save calls, because they add deferred versions
                // to it.
                GlobalVariable.DownloadPlans = new UserWebAppUpdateSettingViewModel();
                var resource = SaveResourceVersionInfo(result.Data.resources);
                var webAppList = SaveVersionInfo(result.Data.webApps);
                result.Data.resources = resource;
                result.Data.webApps = webAppList;
                //启动小线程、开始下载
                Thread thread = new Thread(DownloadPlanApps);
                thread.Start();
                
            }
            else
            {
                flag = false;
                UploadErrorLog(AppUrls.Login.GetUserWebAppUpdateSetting, input, result, "000009", "DownLoadWebAppVersion");
            }
            return new ApiResult() { Flag=flag };
        }

        /// <summary>
        /// Works through GlobalVariable.DownloadPlans. The resource package, if it has a software
        /// id, is extracted to its stored local_path. Each web app is extracted to
        /// Versions/&lt;package&gt;/&lt;version&gt; under the working directory. Zips are stored at
        /// Versions/Zip/&lt;package&gt;/&lt;version&gt;.zip.
        /// </summary>
        public void DownloadPlanApps() {
            if (GlobalVariable.DownloadPlans != null) {
                //更新升级
                if (GlobalVariable.DownloadPlans.resources != null) {
                    var resource = GlobalVariable.DownloadPlans.resources;
                    if (!string.IsNullOrEmpty(resource.software_id))
                    {
                        var zipPath = Path.Combine(System.Environment.CurrentDirectory, "Versions", "Zip", resource.app_package_name, resource.version + ".zip");
                        
                        DownloadAppFile(resource, zipPath, resource.local_path);
                    }
                }
                foreach (var app in GlobalVariable.DownloadPlans.webApps)
                {
                    var zipPath = Path.Combine(System.Environment.CurrentDirectory, "Versions", "Zip", app.app_package_name, app.version + ".zip");
                    var localpath = Path.Combine(System.Environment.CurrentDirectory, "Versions", app.app_package_name, app.version);
                    DownloadAppFile(app, zipPath, localpath);
                }
            }
        }

        
        #region 升级设置保存
        /// <summary>
        /// Decides which resource package to use. A download is needed when no local record has
        /// this version_id or the Versions/&lt;package&gt; folder is missing. The package is
        /// downloaded now if the update is forced or nothing is recorded locally. Otherwise the new
        /// version is queued in DownloadPlans and the first local record is returned, so the
        /// installed version stays in use.
        /// </summary>
        private UserUpdateSettingViewModel SaveResourceVersionInfo(UserUpdateSettingViewModel m)
        {
            var localPath = Path.Combine(System.Environment.CurrentDirectory, "Versions", m.app_package_name);
            var di = new DirectoryInfo(localPath);
            // Set on the model before any return path, so a queued plan carries its extraction
            // folder into DownloadPlanApps.
            m.local_path = localPath;
            var localPlans = DbService.GetInstance().QueryLocalVersionsBySoftwareId(m.software_id);
            if (localPlans.All(e => e.version_id != m.version_id) || !di.Exists)
            {
                //下载
                string zipPath = Path.Combine(System.Environment.CurrentDirectory, "Versions", "Zip", m.app_package_name, m.version + ".zip");

                //强制升级
                if (m.force_update)
                {
                    DownloadAppFile(m, zipPath, localPath);
                }
                else
                {
                    if (localPlans.Count == 0)
                    {
                        DownloadAppFile(m, zipPath, localPath);
                    }
                    else
                    {
                        //搜索本地,无版本，遇到强制，强行下载更新，反则，下载一次更新
                        GlobalVariable.DownloadPlans.resources = m;
                        return localPlans[0];
                    }
                }
            }
            return m;
        }

         /// <summary>
         /// Fetches and installs one package; nothing happens unless both paths resolve inside the
         /// Versions folder. The zip is downloaded when it is absent, empty, or its MD5 differs
         /// from file_hash_code. An existing zip with a matching hash is reused without
         /// downloading.
         /// </summary>
         private static void DownloadAppFile(UserUpdateSettingViewModel m, string localZipPath, string localPath)
        {
            if (!IsInsideVersionsFolder(localZipPath) || !IsInsideVersionsFolder(localPath))
            {
                return;
            }

            #region 下载文件
            var fi = new FileInfo(localZipPath);
            if (!Directory.Exists(fi.DirectoryName))
            {
                Directory.CreateDirectory(fi.DirectoryName??string.Empty);
            }
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }
            if (!File.Exists(localZipPath))
            {
                HttpUtils.DownloadFile(m.zip_path, localZipPath);
            }
            else if(fi.Length==0)
            {
                // A zero-length zip is treated as unusable, deleted and downloaded again.
                File.Delete(fi.FullName);
                HttpUtils.DownloadFile(m.zip_path, localZipPath);
            }
            else
            {
                var hash = FileUtil.GetFileMd5(localZipPath);
                if (m.file_hash_code != hash)
                {
                    HttpUtils.DownloadFile(m.zip_path, localZipPath);
                }
            }
            #endregion 文件下载

            //校验下载的包与服务端给出的哈希一致，不一致不解压
            if (FileUtil.GetFileMd5(localZipPath) != m.file_hash_code)
            {
                // The hash is checked again after downloading, so a failed or mismatched download
                // leaves nothing extracted and no version saved in the database.
                return;
            }

            //解压
            ZipUtil.UnZip(localZipPath, localPath, true);

            //保存下载是否成功
            DbService.GetInstance().SaveVersion(m);
        }

         /// <summary>
         /// Resolves the path with GetFullPath so ".." segments are collapsed, then requires it to
         /// equal the Versions folder or start with that folder plus a separator. For example, with
         /// base C:\app\Versions, C:\app\Versions\Zip\a\1.zip passes, while C:\app\VersionsOld\x
         /// and C:\app\Versions\..\x fail. The comparison ignores case.
         /// </summary>
         private static bool IsInsideVersionsFolder(string path)
        {
            // Trailing separators are trimmed from both sides so "Versions\" and "Versions"
            // compare equal.
            var baseDir = Path.GetFullPath(Path.Combine(System.Environment.CurrentDirectory, "Versions"))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(path)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(fullPath, baseDir, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(baseDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

         /// <summary>
         /// Builds the web app list the client will use, with one entry per input in input order.
         /// Online apps are kept as given. Other apps need a download when no local record has
         /// their version_id or Versions/&lt;package&gt;/&lt;version&gt; is missing. Forced or
         /// first-time apps are downloaded now and kept. The rest are queued in DownloadPlans and
         /// replaced by the first local record.
         /// </summary>
         private List<UserUpdateSettingViewModel> SaveVersionInfo(List<UserUpdateSettingViewModel> models)
        {
            var result = new List<UserUpdateSettingViewModel>();
            
            foreach (var m in models)
            {
                if (m.using_online_url)
                {
                    //在线则不需要下载
                    result.Add(m);
                }
                else
                {
                    var localPath = Path.Combine(System.Environment.CurrentDirectory, "Versions", m.app_package_name, m.version);
                    var di = new DirectoryInfo(localPath);
                    // local_path points at the package folder, not the version folder that the
                    // download extracts into.
                    m.local_path = Path.Combine(System.Environment.CurrentDirectory, "Versions", m.app_package_name);
                    var localPlans = DbService.GetInstance().QueryLocalVersionsBySoftwareId(m.software_id);
                    //搜索本地,无版本，遇到强制，强行下载更新，反则，下载一次更新
                    var zipPath = Path.Combine(System.Environment.CurrentDirectory, "Versions", "Zip", m.app_package_name, m.version + ".zip");
                    if (localPlans.All(e => e.version_id != m.version_id) || !di.Exists)
                    {
                        if (m.force_update)
                        {
                            DownloadAppFile(m, zipPath, localPath);
                            result.Add(m);
                        }
                        else
                        {
                            if (localPlans.Count == 0)
                            {
                                DownloadAppFile(m, zipPath, localPath);
                                result.Add(m);
                            }
                            else
                            {
                                //存在需要更新的版本、都不进入更新结果
                                GlobalVariable.DownloadPlans.webApps.Add(m);
                                result.Add(localPlans[0]);
                            }
                        }
                    }
                    else
                    {
                        // This version is already installed, so the server entry is used as is.
                        result.Add(m);
                    }
                }
            }
            return result;
        }
         #endregion
         

        /// <summary>
        /// Uploads install info without a null check or error logging and returns the raw reply.
        /// </summary>
        public ApiResult UpdateClientInstall(ClientInstallViewModel model)
        {
            //上传桌面应用、本地应用信息
            return HttpUtils.PostWebRequest<ApiResult, ClientInstallViewModel>(AppUrls.Login.SaveClientInstallInfo, model);
        }

        /// <summary>
        /// Works the same as UpdateClientInstall, but uploads version info.
        /// </summary>
        public ApiResult UpdateClientVersion(List<ClientWebAppVersion> model)
        {
            //上传桌面应用、本地应用信息
            return HttpUtils.PostWebRequest<ApiResult, List<ClientWebAppVersion>>(AppUrls.Login.UpdateClientVersion, model);
        }

        /// <summary>
        /// Builds an error log with the serialized request, the serialized reply ("" when it is
        /// null) and the URL, then uploads it. For example, errorCode "000006" becomes
        /// "0002000006". Upload failures are caught and logged locally, returning false; no caller
        /// here checks the return value.
        /// </summary>
        private bool UploadErrorLog<T1, T2>(string url, T1 request, T2 result,string errorCode,string eventName)
        {
            try
            {
                errorCode = "0002" + errorCode;
                var log = new LogViewModel(LogLevel.Error, errorCode, "http请求报错", eventName);
                log.reqParam = ConvertUtil.SerializeObject(request);
                log.reqResult = "";
                if (result != null)
                {
                    log.reqResult = ConvertUtil.SerializeObject(result);
                }
                log.reqUrl = url;
                CommonService.UploadLog(log);
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }

        }

        /// <summary>
        /// Applies the same prefixing and upload as UploadErrorLog, without request details.
        /// DoConfigAfterLogin passes "0020", which gives "00020020".
        /// </summary>
        private bool WriteLog(LogLevel level, string errorCode, string errorMessage, string eventName)
        {
            try
            {
                errorCode = "0002" + errorCode;
                CommonService.UploadLog(new LogViewModel(level, errorCode, errorMessage, eventName));
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }
    }
}
