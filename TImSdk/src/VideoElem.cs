/*
 * Maps a video message element in two halves, the video and an image, each with a type, size,
 * path, id, download flag and URL. It also holds the video's duration, a business id, the image's
 * width and height, and a task id.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class VideoElem : Elem
    {
        /// <summary>
        /// In both halves the types are strings and the sizes are ints.
        /// </summary>
        [JsonProperty("video_elem_video_type")]
        public string Video_Elem_Video_Type { get; set; }

        [JsonProperty("video_elem_video_size")]
        public int Video_Elem_Video_Size { get; set; }

        /// <summary>
        /// Duration, sizes and dimensions are 32-bit ints, so a value above 2,147,483,647 cannot be
        /// read into them.
        /// </summary>
        [JsonProperty("video_elem_video_duration")]
        public int Video_Elem_Video_Duration { get; set; }

        [JsonProperty("video_elem_video_path")]
        public string Video_Elem_Video_Path { get; set; }

        [JsonProperty("video_elem_video_id")]
        public string Video_Elem_Video_Id { get; set; }

        [JsonProperty("video_elem_business_id")]
        public int Video_Elem_Business_Id { get; set; }

        [JsonProperty("video_elem_video_download_flag")]
        public int Video_Elem_Video_Download_Flag { get; set; }

        [JsonProperty("video_elem_video_url")]
        public string Video_Elem_Video_Url { get; set; }

        [JsonProperty("video_elem_image_type")]
        public string Video_Elem_Image_Type { get; set; }

        [JsonProperty("video_elem_image_size")]
        public int Video_Elem_Image_Size { get; set; }

        [JsonProperty("video_elem_image_width")]
        public int Video_Elem_Image_Width { get; set; }

        [JsonProperty("video_elem_image_height")]
        public int Video_Elem_Image_Height { get; set; }

        [JsonProperty("video_elem_image_path")]
        public string Video_Elem_Image_Path { get; set; }

        [JsonProperty("video_elem_image_id")]
        public string Video_Elem_Image_Id { get; set; }

        [JsonProperty("video_elem_image_download_flag")]
        public int Video_Elem_Image_Download_Flag { get; set; }

        [JsonProperty("video_elem_image_url")]
        public string Video_Elem_Image_Url { get; set; }

        /// <summary>
        /// The task id is a string, as in SoundElem.
        /// </summary>
        [JsonProperty("video_elem_task_id")]
        public string Video_Elem_Task_Id { get; set; }
    }
}
