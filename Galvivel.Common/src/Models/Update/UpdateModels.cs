/*
 * Carries the client update exchange. The client sends its id and version, and the server answers
 * with the latest version and a needUpdate flag. The install record and the per-web-app version
 * record use the same string form of version.
 */
namespace Galvivel.Common.Models.Update
{
    /// <summary>
    /// 客户端升级检查
    /// </summary>
    public class ClientUpdateInput
    {
        public string clientId { get; set; }

        public string version { get; set; }
    }

    /// <summary>
    /// 客户端最新版本
    /// </summary>
    public class ClientUpdateViewModel
    {
        public string version { get; set; }

        public bool needUpdate { get; set; }
    }

    /// <summary>
    /// 客户端安装信息
    /// </summary>
    public class ClientInstallViewModel
    {
        public string clientId { get; set; }

        public string version { get; set; }
    }

    /// <summary>
    /// 本地应用版本
    /// </summary>
    public class ClientWebAppVersion
    {
        public string software_id { get; set; }

        public string version { get; set; }
    }
}
