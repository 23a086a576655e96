/*
 * Maps the result of a batch send for one recipient: the recipient identifier, a result code and
 * description held as strings, and the sent Message parsed with its own keys.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class MsgBatchSendResult
    {
        [JsonProperty("msg_batch_send_result_identifier")]
        public string Msg_Batch_Send_Result_Identifier { get; set; }

        [JsonProperty("msg_batch_send_result_code")]
        public string Msg_Batch_Send_Result_Code { get; set; }

        [JsonProperty("msg_batch_send_result_desc")]
        public string Msg_Batch_Send_Result_Desc { get; set; }

        [JsonProperty("msg_batch_send_result_msg")]
        public Message Msg_Batch_Send_Result_Msg { get; set; }
    }
}
