/*
 * Holds a message element's download type and URL under the JSON names
 * msg_download_elem_param_type and msg_download_elem_param_url.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    /// <summary>
    /// 下载消息元素的参数
    /// </summary>
    public class DownloadElemParam
    {
        [JsonProperty("msg_download_elem_param_type")]
        public TIMDownloadType Msg_Download_Elem_Param_Type { get; set; }

        [JsonProperty("msg_download_elem_param_url")]
        public string Msg_Download_Elem_Param_Url { get; set; }
    }
}
