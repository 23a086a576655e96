using Galvivel.Common.Models;
using Galvivel.Common.Models.Common;
using Galvivel.Common.Models.Librarys;
using Galvivel.Common.Models.Login;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Galvivel.Common
{
    /// <summary>
    /// 全局变量：登录后的状态与配置
    /// </summary>
    public static class GlobalVariable
    {
        /// <summary>
        /// 当前登录用户，API调用携带其token
        /// </summary>
        public static LoginViewModel LoginViewModel { get; set; }

        /// <summary>
        /// 服务端返回的应用版本设置
        /// </summary>
        public static ApiResult<UserWebAppUpdateSettingViewModel> AppVersionResult { get; set; }

        /// <summary>
        /// 本机信息
        /// </summary>
        public static AppClientInfo DeviceInfo { get; set; } = new AppClientInfo(null);

        /// <summary>
        /// 待下载更新的应用
        /// </summary>
        public static UserWebAppUpdateSettingViewModel DownloadPlans { get; set; }

        /// <summary>
        /// 工具栏
        /// </summary>
        public static AppDomainToolbarViewModel SiderBarForms { get; set; }

        /// <summary>
        /// 用户信息
        /// </summary>
        public static UserInfoViewModel UserInfo { get; set; }

        /// <summary>
        /// 读取当前目录下的 ConfigFiles/AppConfig.json
        /// </summary>
        public static AppConfig GetConfigs()
        {
            string path = Path.Combine(Environment.CurrentDirectory, "ConfigFiles", "AppConfig.json");
            return JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(path));
        }
    }

    /// <summary>
    /// AppConfig.json 中的配置项
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// IM SDK 的 AppID
        /// </summary>
        public int ImAppKey { get; set; }

        /// <summary>
        /// 后台服务地址
        /// </summary>
        public string ApiBaseUrl { get; set; }

        /// <summary>
        /// 微信扫码登录页地址，未设置时使用代码中的地址
        /// </summary>
        public string WechatQrCodeUrl { get; set; }

        /// <summary>
        /// 微信扫码结果查询地址，{0}:uuid,{1}:Unix时间戳
        /// </summary>
        public string WechatLoginCheckUrl { get; set; }

        /// <summary>
        /// 企业微信扫码登录页地址
        /// </summary>
        public string WxworkQrCodeUrl { get; set; }

        /// <summary>
        /// 企业微信扫码结果查询地址，{0}:key,{1}:Unix时间戳
        /// </summary>
        public string WxworkLoginCheckUrl { get; set; }
    }
}
