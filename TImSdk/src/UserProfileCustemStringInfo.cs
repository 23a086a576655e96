/*
 * One custom profile entry: a key string and a value string, used in the lists of both UserProfile
 * and UserProfileItem.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class UserProfileCustemStringInfo
    {
        [JsonProperty("user_profile_custom_string_info_key")]
        public string User_Profile_Custom_String_Info_Key { get; set; }

        [JsonProperty("user_profile_custom_string_info_value")]
        public string User_Profile_Custom_String_Info_Value { get; set; }
    }
}
