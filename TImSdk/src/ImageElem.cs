/*
 * Maps an image message element under fixed JSON keys. It holds a local original path and a level,
 * then id, size and URL fields for three renditions (original, thumbnail and large), plus a task
 * id.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class ImageElem : Elem
    {
        [JsonProperty("image_elem_orig_path")]
        public string Image_Elem_Orig_Path { get; set; }

        [JsonProperty("image_elem_level")]
        public TIMImageLevel Image_Elem_Level { get; set; }

        [JsonProperty("image_elem_format")]
        public int Image_Elem_Format { get; set; }

        [JsonProperty("image_elem_orig_id")]
        public string Image_Elem_Orig_Id { get; set; }

        /// <summary>
        /// This property is named in a different style from its siblings, but only the attribute
        /// decides the JSON key. The original's height and width are typed as strings, whereas the
        /// thumbnail and large dimensions are ints.
        /// </summary>
        [JsonProperty("image_elem_orig_pic_height")]
        public string ImageElemOrigPicHeight { get; set; }

        [JsonProperty("image_elem_orig_pic_width")]
        public string Image_Elem_Orig_Pic_Width { get; set; }

        /// <summary>
        /// The sizes, the int dimensions and the task id are 32-bit ints, so a value above
        /// 2,147,483,647 cannot be read into them.
        /// </summary>
        [JsonProperty("image_elem_orig_pic_size")]
        public int Image_Elem_Orig_Pic_Size { get; set; }

        [JsonProperty("image_elem_thumb_id")]
        public string Image_Elem_Thumb_Id { get; set; }

        [JsonProperty("image_elem_thumb_pic_height")]
        public int Image_Elem_Thumb_Pic_Height { get; set; }

        [JsonProperty("image_elem_thumb_pic_width")]
        public int Image_Elem_Thumb_Pic_Width { get; set; }

        [JsonProperty("image_elem_thumb_pic_size")]
        public int Image_Elem_Thumb_Pic_Size { get; set; }

        [JsonProperty("image_elem_large_id")]
        public string Image_Elem_Large_Id { get; set; }

        [JsonProperty("image_elem_large_pic_height")]
        public int Image_Elem_Large_Pic_Height { get; set; }

        [JsonProperty("image_elem_large_pic_width")]
        public int Image_Elem_Large_Pic_Width { get; set; }

        [JsonProperty("image_elem_large_pic_size")]
        public int Image_Elem_Large_Pic_Size { get; set; }

        /// <summary>
        /// The URLs are held as plain strings, and nothing in this class checks their form.
        /// </summary>
        [JsonProperty("image_elem_orig_url")]
        public string Image_Elem_Orig_Url { get; set; }

        [JsonProperty("image_elem_thumb_url")]
        public string Image_Elem_Thumb_Url { get; set; }

        [JsonProperty("image_elem_large_url")]
        public string Image_Elem_Large_Url { get; set; }

        [JsonProperty("image_elem_task_id")]
        public int Image_Elem_Task_Id { get; set; }
    }
}
