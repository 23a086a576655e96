/*
 * Request parameters for fetching a message list, bound to fixed JSON keys: an anchor message, a
 * count and two flags.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class MsgGetMsgListParam
    {
        /// <summary>
        /// If left null, it is written as a JSON null under default Newtonsoft settings.
        /// </summary>
        [JsonProperty("msg_getmsglist_param_last_msg")]
        public Message Msg_Getmsglist_Param_Last_Msg { get; set; } = null;

        [JsonProperty("msg_getmsglist_param_count")]
        public int Msg_Getmsglist_Param_Count { get; set; }

        [JsonProperty("msg_getmsglist_param_is_remble")]
        public bool Msg_Getmsglist_Param_Is_Remble { get; set; }

        [JsonProperty("msg_getmsglist_param_is_forward")]
        public bool Msg_Getmsglist_Param_Is_Forward { get; set; }
    }
}
