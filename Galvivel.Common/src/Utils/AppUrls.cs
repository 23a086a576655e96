/*
 * Builds each backend endpoint by joining ApiBaseUrl with a fixed path, grouped under Log and
 * Login. Every property is computed when it is read. Each access therefore reads and parses
 * ConfigFiles/AppConfig.json again and picks up a changed base address.
 */
namespace Galvivel.Common.Utils
{
    /// <summary>
    /// 后台接口地址：ApiBaseUrl 加路径
    /// </summary>
    public static class AppUrls
    {
        private static string Url(string path)
        {
            // TrimEnd removes every trailing slash before the path is added, so a base of "X/" or
            // "X//" yields "X/api/log/upload" with no doubled slash. A missing ApiBaseUrl makes
            // TrimEnd throw NullReferenceException, and a missing config file makes GetConfigs
            // throw.
            return GlobalVariable.GetConfigs().ApiBaseUrl.TrimEnd('/') + path;
        }

        public static class Log
        {
            public static string UploadLogUrl => Url("/api/log/upload");
        }

        public static class Login
        {
            public static string GetValidateCodeUrl => Url("/api/login/getValidateCode");
            public static string GetBindPhoneValidateCodeUrl => Url("/api/login/getBindPhoneValidateCode");
            public static string PasswordDoLoginUrl => Url("/api/login/passwordDoLogin");
            public static string SmsdologinUnPassword => Url("/api/login/smsDoLoginUnPassword");
            public static string WechatDoLoginUrl => Url("/api/login/wechatDoLogin");
            public static string YaoFaCaiLoginUrl => Url("/api/login/yaoFaCaiLogin");
            public static string BindPhoneUrl => Url("/api/login/bindPhone");
            public static string BindPhoneConfirmUrl => Url("/api/login/bindPhoneConfirm");
            public static string SelectHumanByToken => Url("/api/user/selectHumanByToken");
            public static string GetToolbarMenus => Url("/api/toolbar/getToolbarMenus");
            public static string RefreshTokenUrl => Url("/api/login/refreshToken");
            public static string ImLoginUrl => Url("/api/im/login");
            public static string GetClientUpdateSetting => Url("/api/client/getClientUpdateSetting");
            public static string GetUserWebAppUpdateSetting => Url("/api/webapp/getUserWebAppUpdateSetting");
            public static string SaveClientInstallInfo => Url("/api/client/saveClientInstallInfo");
            public static string UpdateClientVersion => Url("/api/client/updateClientVersion");
        }
    }
}
