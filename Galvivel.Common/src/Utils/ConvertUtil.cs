/*
 * Converts DateTime values to Unix seconds and converts objects to JSON text with Newtonsoft.
 */
using Newtonsoft.Json;
using System;

namespace Galvivel.Common.Utils
{
    public static class ConvertUtil
    {
        /// <summary>
        /// 转为Unix时间戳（秒）
        /// </summary>
        public static long ConvertToUnixTimestamp(DateTime date)
        {
            // Local and Unspecified values take the local zone's offset, while Utc values take
            // offset zero.
            return new DateTimeOffset(date).ToUnixTimeSeconds();
        }

        /// <summary>
        /// 转为T类型的Unix时间戳（秒）
        /// </summary>
        public static T ConvertToUnixTimestamp<T>(DateTime date)
        {
            // With T as int, ChangeType throws OverflowException once the seconds exceed the int
            // range.
            return (T)Convert.ChangeType(ConvertToUnixTimestamp(date), typeof(T));
        }

        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
