/*
 * Maps one message as JSON: its element list, conversation id and type, sender and sender records,
 * priority, client and server times, read and self flags, status, identifiers, custom fields and
 * offline push settings. Nested types such as UserProfile and OfflinePushConfig are parsed through
 * their own JsonProperty keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TImSdk
{
    public class Message
    {
        /// <summary>
        /// The list is typed by the base Elem class, and concrete element classes such as TextElem
        /// and ImageElem derive from it.
        /// </summary>
        [JsonProperty("message_elem_array")]
        public List<Elem> Message_Elem_Array { get; set; }

        [JsonProperty("message_conv_id")]
        public string Message_Conv_Id { get; set; }

        [JsonProperty("message_conv_type")]
        public TIMConvType Message_Conv_Type { get; set; }

        [JsonProperty("message_sender")]
        public string Message_Sender { get; set; }

        [JsonProperty("message_priority")]
        public TIMMsgPriority Message_Priority { get; set; }

        /// <summary>
        /// Both the client time and the server time are 64-bit longs.
        /// </summary>
        [JsonProperty("message_client_time")]
        public long Message_Client_Time { get; set; }

        [JsonProperty("message_server_time")]
        public long Message_Server_Time { get; set; }

        [JsonProperty("message_is_from_self")]
        public bool Message_Is_From_Self { get; set; }

        [JsonProperty("message_is_read")]
        public bool Message_Is_Read { get; set; }

        [JsonProperty("message_is_online_msg")]
        public bool Message_Is_Online_Msg { get; set; }

        [JsonProperty("message_is_peer_read")]
        public bool Message_Is_Peer_Read { get; set; }

        [JsonProperty("message_status")]
        public TIMMsgStatus Message_Status { get; set; }

        [JsonProperty("message_unique_id")]
        public long Message_Unique_Id { get; set; }

        /// <summary>
        /// Rand, seq and the custom int are typed as strings, unlike the long unique id.
        /// </summary>
        [JsonProperty("message_rand")]
        public string Message_Rand { get; set; }

        [JsonProperty("message_seq")]
        public string Message_Seq { get; set; }

        [JsonProperty("message_custom_int")]
        public string Message_Custom_Int { get; set; }

        [JsonProperty("message_custom_str")]
        public string Message_Custom_Str { get; set; }

        [JsonProperty("message_sender_profile")]
        public UserProfile Message_Sender_Profile { get; set; }

        [JsonProperty("message_sender_group_member_info")]
        public GroupMemberInfo Message_Sender_Group_Member_Info { get; set; }

        /// <summary>
        /// The key is spelled exactly as shown, and the incoming key must match that spelling for
        /// this field to be filled.
        /// </summary>
        [JsonProperty("message_offlie_push_config")]
        public OfflinePushConfig Message_Offlie_Push_Config { get; set; }
    }
}
