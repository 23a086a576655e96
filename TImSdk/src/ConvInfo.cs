/*
 * Identifies a conversation by its id and type, mapped to the JSON fields conv_id and conv_type.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    /// <summary>
    /// 会话信息
    /// </summary>
    public class ConvInfo
    {
        [JsonProperty("conv_id")]
        public string Conv_Id { get; set; }

        [JsonProperty("conv_type")]
        public TIMConvType Conv_Type { get; set; }
    }
}
