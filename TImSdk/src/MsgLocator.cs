/*
 * Maps a locator that picks out one message by its conversation, revoke flag, time, sequence, self
 * flag, random value and unique id.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class MsgLocator
    {
        /// <summary>
        /// Conversation id and type, the string and enum used in Message.
        /// </summary>
        [JsonProperty("message_locator_conv_id")]
        public string Message_Locator_Conv_Id { get; set; }

        [JsonProperty("message_locator_conv_type")]
        public TIMConvType Message_Locator_Conv_Type { get; set; }

        [JsonProperty("message_locator_is_revoked")]
        public bool Message_Locator_Is_Revoked { get; set; }

        /// <summary>
        /// Time, seq, self flag, rand and unique id are all strings here, whereas Message holds the
        /// unique id as a long and the self flag as a bool.
        /// </summary>
        [JsonProperty("message_locator_time")]
        public string Message_Locator_Time { get; set; }

        [JsonProperty("message_locator_seq")]
        public string Message_Locator_Seq { get; set; }

        [JsonProperty("message_locator_is_self")]
        public string Message_Locator_Is_Self { get; set; }

        [JsonProperty("message_locator_rand")]
        public string Message_Locator_Rand { get; set; }

        [JsonProperty("message_locator_unique_id")]
        public string Message_Locator_Unique_Id { get; set; }
    }
}
