/*
 * Two independent static helpers: one loads a typed settings object from a JSON file, the other
 * turns an int return code into readable text using the Description attributes on the enum T.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace TImSdk.Util
{
    public static class Tools
    {
        /// <summary>
        /// 读取json配置文件，文件不存在时返回新对象
        /// </summary>
        public static T GetConfigSetting<T>(string path) where T : new()
        {
            if (!File.Exists(path))
            {
                return new T();
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        /// <summary>
        /// 获取返回码在枚举T中的Description，未定义的返回码返回其数字
        /// </summary>
        public static string GetEnumDescription<T>(this int code)
        {
            string name = Enum.GetName(typeof(T), code);
            if (name == null)
            {
                return code.ToString();
            }
            // A defined code without a Description falls back to its enum name; for example, -2 in
            // TIMResult finds TIM_ERR_NOTLOGIN and returns that member's Description text.
            DescriptionAttribute attribute = typeof(T).GetField(name).GetCustomAttribute<DescriptionAttribute>();
            return attribute == null ? name : attribute.Description;
        }
    }
}
