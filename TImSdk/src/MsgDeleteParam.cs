/*
 * Pairs the Message to delete with a flag string, each under a fixed JSON key.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class MsgDeleteParam
    {
        [JsonProperty("msg_delete_param_msg")]
        public Message Msg_Delete_Param_Msg { get; set; }

        [JsonProperty("msg_delete_param_is_remble")]
        public string Msg_Delete_Param_Is_Remble { get; set; }
    }
}
