/*
 * Describes the local client (clientId and ip) and the toolbar menus the server sends.
 * GlobalVariable.DeviceInfo starts as an AppClientInfo whose clientId is null.
 */
using System.Collections.Generic;

namespace Galvivel.Common.Models.Common
{
    /// <summary>
    /// 客户端信息
    /// </summary>
    public class AppClientInfo
    {
        public AppClientInfo(string clientId)
        {
            this.clientId = clientId;
        }

        public string clientId { get; set; }

        public string ip { get; set; }
    }

    /// <summary>
    /// 工具栏
    /// </summary>
    public class AppDomainToolbarViewModel
    {
        public List<string> menus { get; set; }
    }
}
