/*
 * Extension shortcuts over JsonConvert with default settings, so the JsonProperty attributes on
 * the model types alone decide the key names.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public static class JsonExtension
    {
        /// <summary>
        /// 转化为json字符串
        /// </summary>
        public static string ToJsonString<T>(this T t)
        {
            return JsonConvert.SerializeObject(t);
        }

        /// <summary>
        /// json转对象
        /// </summary>
        public static T StringToObject<T>(this string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
