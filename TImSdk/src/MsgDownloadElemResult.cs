/*
 * Maps download progress as a current size and a total size. MsgDownloadElemComplate pairs a
 * message unique id with a TIMDownloadType.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class MsgDownloadElemResult
    {
        /// <summary>
        /// The progress fraction is current divided by total; for example, 512 of 2048 gives 25%. A
        /// total of zero must be checked before dividing.
        /// </summary>
        [JsonProperty("msg_download_elem_result_current_size")]
        public int Msg_Download_Elem_Result_Current_Size { get; set; }

        [JsonProperty("msg_download_elem_result_total_size")]
        public int Msg_Download_Elem_Result_Total_Size { get; set; }
    }

    public class MsgDownloadElemComplate
    {
        public long messgaeUniqueId { get; set; }

        public TIMDownloadType tIMDownloadType { get; set; }

        /// <summary>
        /// This is the only constructor and it takes both values. Neither property carries a JSON
        /// key attribute.
        /// </summary>
        public MsgDownloadElemComplate(long messgaeUniqueId, TIMDownloadType tIMDownloadType)
        {
            this.messgaeUniqueId = messgaeUniqueId;
            this.tIMDownloadType = tIMDownloadType;
        }
    }
}
