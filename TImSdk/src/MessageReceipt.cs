/*
 * Maps a read receipt: the conversation id and type it belongs to, and a time stamp kept as a
 * string.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class MessageReceipt
    {
        [JsonProperty("msg_receipt_conv_id")]
        public string Msg_Receipt_Conv_Id { get; set; }

        [JsonProperty("msg_receipt_conv_type")]
        public TIMConvType Msg_Receipt_Conv_Type { get; set; }

        [JsonProperty("msg_receipt_time_stamp")]
        public string Msg_Receipt_Time_Stamp { get; set; }
    }
}
