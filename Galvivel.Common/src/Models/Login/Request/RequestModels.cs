/*
 * Builds the request bodies for the toolbar and update-setting calls, each constructed with the
 * clientId it is for. userVersions stays null until the caller sets it.
 */
using System.Collections.Generic;

namespace Galvivel.Common.Models.Login.Request
{
    /// <summary>
    /// 获取工具栏
    /// </summary>
    public class ToolbarInput
    {
        public ToolbarInput(string clientId)
        {
            this.clientId = clientId;
        }

        public string clientId { get; set; }
    }

    public class ToolbarVersionViewModel
    {
    }

    /// <summary>
    /// 获取应用升级设置
    /// </summary>
    public class UpdateSettingInput
    {
        public UpdateSettingInput(string clientId)
        {
            this.clientId = clientId;
        }

        public string clientId { get; set; }

        public List<ToolbarVersionViewModel> userVersions { get; set; }
    }
}
