/*
 * Maps offline push settings: a description, an extra string and a flag, plus per-platform
 * sub-objects for iOS and Android nested under their own keys.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    /// <summary>
    /// This class has no JsonProperty attributes, so Newtonsoft reads and writes the snake_case
    /// property names themselves as keys. Renaming a property here therefore changes the wire
    /// format.
    /// </summary>
    public class AndroidOfflinePushConfig
    {
        public string android_offline_push_config_title { get; set; }

        public string android_offline_push_config_sound { get; set; }

        public string android_offline_push_config_notify_mode { get; set; }

        public string android_offline_push_config_oppo_channel_id { get; set; }
    }
    public class IOSOfflinePushConfig
    {
        [JsonProperty("ios_offline_push_config_title")]
        public string Ios_Offline_Push_Config_Title { get; set; }

        [JsonProperty("ios_offline_push_config_sound")]
        public string Ios_Offline_Push_Config_Sound { get; set; }

        /// <summary>
        /// The ignore-badge value is typed as a string, not a bool.
        /// </summary>
        [JsonProperty("ios_offline_push_config_ignore_badge")]
        public string Ios_Offline_Push_Config_Ignore_Badge { get; set; }
    }

    public class OfflinePushConfig
    {
        [JsonProperty("offline_push_config_desc")]
        public string Offline_Push_Config_Desc { get; set; }

        [JsonProperty("offline_push_config_ext")]
        public string Offline_Push_Config_Ext { get; set; }

        [JsonProperty("offline_push_config_flag")]
        public TIMOfflinePushFlag Offline_Push_Config_Flag { get; set; }

        /// <summary>
        /// Either platform object is null when the JSON omits it.
        /// </summary>
        [JsonProperty("offline_push_config_ios_config")]
        public IOSOfflinePushConfig Offline_Push_Config_Ios_Config { get; set; }

        [JsonProperty("offline_push_config_android_config")]
        public AndroidOfflinePushConfig Offline_Push_Config_Android_Config { get; set; }
    }
}
