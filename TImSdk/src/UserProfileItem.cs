/*
 * Maps the set of profile fields that ProfileChangeElem carries. Every field is a string, plus a
 * list of custom key-value entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TImSdk
{
    public class UserProfileItem
    {
        /// <summary>
        /// Two properties are lower-case and the rest are Pascal-style, but every one carries an
        /// attribute, so all the JSON keys follow one pattern.
        /// </summary>
        [JsonProperty("user_profile_item_nick_name")]
        public string user_profile_item_nick_name { get; set; }

        /// <summary>
        /// Gender, permission, language, birthday, level and role are strings here, while
        /// UserProfile holds them as enums and ints.
        /// </summary>
        [JsonProperty("user_profile_item_gender")]
        public string User_Profile_Item_Gender { get; set; }

        [JsonProperty("user_profile_item_face_url")]
        public string User_Profile_Item_Face_Url { get; set; }

        [JsonProperty("user_profile_item_self_signature")]
        public string user_profile_item_self_signature { get; set; }

        [JsonProperty("user_profile_item_add_permission")]
        public string User_Profile_Item_Add_Permission { get; set; }

        [JsonProperty("user_profile_item_location")]
        public string User_Profile_Item_Location { get; set; }

        [JsonProperty("user_profile_item_language")]
        public string User_Profile_Item_Language { get; set; }

        [JsonProperty("user_profile_item_birthday")]
        public string User_Profile_Item_Birthday { get; set; }

        [JsonProperty("user_profile_item_level")]
        public string User_Profile_Item_Level { get; set; }

        [JsonProperty("user_profile_item_role")]
        public string User_Profile_Item_Role { get; set; }

        [JsonProperty("user_profile_item_custom_string_array")]
        public List<UserProfileCustemStringInfo> User_Profile_Item_Custom_String_Array { get; set; }
    }
}
