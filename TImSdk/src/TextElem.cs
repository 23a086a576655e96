/*
 * Maps a text message element: its content string under a single JSON key.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class TextElem : Elem
    {
        [JsonProperty("text_elem_content")]
        public string Text_Elem_Content { get; set; }
    }
}
