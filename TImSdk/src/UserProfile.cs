/*
 * Maps a user's profile: identifier, nickname, gender and add-permission enums, face URL,
 * signature, location, numeric language, birthday, level and role, and a list of custom key-value
 * strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TImSdk
{
    public class UserProfile
    {
        [JsonProperty("user_profile_identifier")]
        public string User_Profile_Identifier { get; set; }

        [JsonProperty("user_profile_nick_name")]
        public string User_Profile_Nick_Name { get; set; }

        [JsonProperty("user_profile_gender")]
        public TIMGenderType User_Profile_Gender { get; set; }

        [JsonProperty("user_profile_face_url")]
        public string User_Profile_Face_Url { get; set; }

        [JsonProperty("user_profile_self_signature")]
        public string User_Profile_Self_Signature { get; set; }

        [JsonProperty("user_profile_add_permission")]
        public TIMProfileAddPermission User_Profile_Add_Permission { get; set; }

        [JsonProperty("user_profile_location")]
        public string User_Profile_Location { get; set; }

        [JsonProperty("user_profile_language")]
        public int User_Profile_Language { get; set; }

        /// <summary>
        /// The birthday is a plain 32-bit int, like language, level and role, rather than a date
        /// type.
        /// </summary>
        [JsonProperty("user_profile_birthday")]
        public int User_Profile_Birthday { get; set; }

        [JsonProperty("user_profile_level")]
        public int User_Profile_Level { get; set; }

        [JsonProperty("user_profile_role")]
        public int User_Profile_Role { get; set; }

        /// <summary>
        /// This list has no JsonProperty attribute, so its key is the property name itself. It
        /// stays null when that key is missing from the JSON.
        /// </summary>
        public List<UserProfileCustemStringInfo> user_profile_custom_string_array { get; set; }
    }
}
