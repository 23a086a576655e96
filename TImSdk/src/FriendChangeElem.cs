/*
 * Maps the JSON of a friend-change notice onto a message element. It holds a change type enum
 * alongside arrays of identifiers, pending-request records, profile updates and group names. The
 * JsonProperty attributes fix the keys, so renaming a property leaves the wire format unchanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TImSdk
{
    public class FriendChangeElem : Elem
    {
        [JsonProperty("friend_change_elem_change_type")]
        public TIMFriendChangeType Friend_Change_Elem_Change_Type { get; set; }

        [JsonProperty("friend_change_elem_friend_add_identifier_array")]
        public string[] Friend_Change_Elem_Friend_Add_Identifier_Array { get; set; }

        [JsonProperty("friend_change_elem_friend_del_identifier_array")]
        public string[] Friend_Change_Elem_Friend_Del_Identifier_Array { get; set; }

        /// <summary>
        /// Pending requests are parsed as FriendAddPendency objects rather than as plain identifier
        /// strings.
        /// </summary>
        [JsonProperty("friend_change_elem_friend_add_pendency_array")]
        public List<FriendAddPendency> Friend_Change_Elem_Friend_Add_Pendency_Array { get; set; }

        [JsonProperty("friend_change_elem_pendency_del_identifier_array")]
        public string[] Friend_Change_Elem_Pendency_Del_Identifier_Array { get; set; }

        /// <summary>
        /// The timestamp is a 32-bit int, so the incoming value must fit in that range to be read.
        /// </summary>
        [JsonProperty("friend_change_elem_pendency_readed_report_timestamp")]
        public int Friend_Change_Elem_Pendency_Readed_Report_Timestamp { get; set; }

        [JsonProperty("friend_change_elem_blacklist_add_identifier_array")]
        public string[] Friend_Change_Elem_Blacklist_Add_Identifier_Array { get; set; }

        /// <summary>
        /// Starts out null, like the other arrays, which also stay null when their key is missing
        /// from the JSON.
        /// </summary>
        [JsonProperty("friend_change_elem_blacklist_del_identifier_array")]
        public string[] Friend_Change_Elem_Blacklist_Del_Identifier_Array { get; set; } = null;

        [JsonProperty("friend_change_elem_friend_profile_update_item_array")]
        public List<FriendProfileUpdate> Friend_Change_Elem_Friend_Profile_Update_Item_Array { get; set; }

        [JsonProperty("friend_change_elem_friend_group_add_array")]
        public string[] Friend_Change_Elem_Friend_Group_Add_Array { get; set; }

        [JsonProperty("friend_change_elem_friend_group_del_array")]
        public string[] Friend_Change_Elem_Friend_Group_Del_Array { get; set; }

        [JsonProperty("friend_change_elem_friend_group_update_array")]
        public string[] Friend_Change_Elem_Friend_Group_Update_Array { get; set; }
    }
}
