/*
 * Maps a profile change notice element: a change type, the identifier it came from, and the
 * changed fields as a UserProfileItem.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class ProfileChangeElem: Elem
    {
        [JsonProperty("profile_change_elem_change_type")]
        public TIMProfileChangeType Profile_Change_Elem_Change_Type { get; set; }

        [JsonProperty("profile_change_elem_from_identifer")]
        public string Profile_Change_Elem_From_Identifer { get; set; }

        [JsonProperty("profile_change_elem_user_profile_item")]
        public UserProfileItem Profile_Change_Elem_User_Profile_Item { get; set; }
    }
}
