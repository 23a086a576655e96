/*
 * Groups the update answer into the client info, one resources package and a list of web apps.
 * Each package and web app is a UserUpdateSettingViewModel.
 */
using Galvivel.Common.Models.Common;
using System.Collections.Generic;

namespace Galvivel.Common.Models.Librarys
{
    /// <summary>
    /// 应用升级设置：客户端信息、资源包与各web应用的最新版本
    /// </summary>
    public class UserWebAppUpdateSettingViewModel
    {
        public AppClientInfo clientInfo { get; set; }

        public UserUpdateSettingViewModel resources { get; set; }

        public List<UserUpdateSettingViewModel> webApps { get; set; } = new List<UserUpdateSettingViewModel>();
    }
}
