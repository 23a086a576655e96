/*
 * Holds the startup settings of the SDK wrapper. The constructor fills in default config and log
 * folders under the process's current directory and creates an empty SdkInfo. TIMSetConfig stays
 * unset until a caller assigns it.
 */
using System;

namespace TImSdk
{
    public class ConfigSetting
    {
        public ConfigSetting()
        {
            // Each path joins the current directory with a backslash, so a current directory of
            // C:\app gives C:\app\TIMConfig and C:\app\TIMLogs. The Java VM entry stays null.
            sdkConfig = new SdkConfig()
            {
                kTIMSdkConfigConfigFilePath = Environment.CurrentDirectory + "\\TIMConfig",
                kTIMSdkConfigLogFilePath = Environment.CurrentDirectory + "\\TIMLogs",
            };

            sdkInfo = new SdkInfo();
        }

        public SdkInfo sdkInfo { get; set; }

        public SdkConfig sdkConfig { get; set; }

        public TIMSetConfig tIMSetConfig { get; set; }
    }

    public class SdkConfig
    {
        /// <summary>
        /// None of these properties has a JsonProperty attribute, so Newtonsoft uses the property
        /// names themselves as JSON keys.
        /// </summary>
        public string kTIMSdkConfigConfigFilePath { get; set; }
        public string kTIMSdkConfigLogFilePath { get; set; }
        public string kTIMSdkConfigJavaVM { get; set; }
    }

    public class SdkInfo
    {
        /// <summary>
        /// url 访问后台的标识
        /// </summary>
        public int sdkAppID { get; set; }

        /// <summary>
        /// 腾讯后台配置签名用的加密key
        /// </summary>
        public string appKey { get; set; }
    }

    public class TIMSetConfig
    {
        public TIMLogLevel kTIMSetConfigLogLevel { get; set; }

        public TIMLogLevel kTIMSetConfigCackBackLogLevel { get; set; }

        public bool kTIMSetConfigIsLogOutputConsole { get; set; }
        public object kTIMSetConfigUserConfig { get; set; }

        public string kTIMSetConfigUserDefineData { get; set; }
        public object kTIMSetConfigHttpProxyInfo { get; set; }
        public object kTIMSetConfigSocks5ProxyInfo { get; set; }
    }
}
