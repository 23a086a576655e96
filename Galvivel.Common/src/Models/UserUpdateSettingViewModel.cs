/*
 * Carries one web app's version settings as the server sends them. Newtonsoft matches the
 * snake_case property names to the JSON fields. The package at zip_path is checked against
 * file_hash_code, and FileUtil.GetFileMd5 yields the same lowercase-hex form for that comparison.
 */
namespace Galvivel.Common.Models
{
    /// <summary>
    /// 应用版本设置，即本地 appversion 表的一行
    /// </summary>
    public class UserUpdateSettingViewModel
    {
        public string software_id { get; set; }

        public string software_name { get; set; }

        public string app_package_name { get; set; }

        public string webapp_url { get; set; }

        /// <summary>
        /// 压缩包下载地址
        /// </summary>
        public string zip_path { get; set; }

        public string version { get; set; }

        public string version_id { get; set; }

        public bool force_update { get; set; }

        /// <summary>
        /// 压缩包的MD5
        /// </summary>
        public string file_hash_code { get; set; }

        public bool using_online_url { get; set; }

        public bool current_version { get; set; }

        public string local_path { get; set; }
    }
}
