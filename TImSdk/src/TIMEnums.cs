using System.ComponentModel;

namespace TImSdk
{
    /// <summary>
    /// 会话类型
    /// </summary>
    public enum TIMConvType
    {
        kTIMConv_C2C = 1,
        kTIMConv_Group = 2,
    }

    /// <summary>
    /// 消息优先级
    /// </summary>
    public enum TIMMsgPriority
    {
    }

    /// <summary>
    /// 消息状态
    /// </summary>
    public enum TIMMsgStatus
    {
    }

    /// <summary>
    /// 消息元素类型
    /// </summary>
    public enum TIMElemType
    {
        kTIMElem_Text = 0,
        kTIMElem_Image = 1,
        kTIMElem_Sound = 2,
        kTIMElem_Location = 7,
        kTIMElem_GroupReport = 8,
        kTIMElem_Video = 9,
        kTIMElem_FriendChange = 10,
        kTIMElem_ProfileChange = 11,
    }

    /// <summary>
    /// 图片质量级别
    /// </summary>
    public enum TIMImageLevel
    {
        kTIMImageLevel_Compression = 1,
    }

    /// <summary>
    /// 日志级别
    /// </summary>
    public enum TIMLogLevel
    {
    }

    /// <summary>
    /// 离线推送标志
    /// </summary>
    public enum TIMOfflinePushFlag
    {
    }

    /// <summary>
    /// 资料变更类型
    /// </summary>
    public enum TIMProfileChangeType
    {
    }

    /// <summary>
    /// 性别
    /// </summary>
    public enum TIMGenderType
    {
    }

    /// <summary>
    /// 加好友选项
    /// </summary>
    public enum TIMProfileAddPermission
    {
    }

    /// <summary>
    /// 下载类型
    /// </summary>
    public enum TIMDownloadType
    {
        kTIMDownload_File = 1,
    }

    /// <summary>
    /// 好友变更类型
    /// </summary>
    public enum TIMFriendChangeType
    {
    }

    /// <summary>
    /// 群系统消息类型
    /// </summary>
    public enum TIMGroupReportType
    {
    }

    /// <summary>
    /// 好友申请类型
    /// </summary>
    public enum TIMFriendPendencyType
    {
        FriendPendencyTypeComeIn = 0,
    }

    /// <summary>
    /// 会话事件
    /// </summary>
    public enum TIMConvEvent
    {
        kTIMConvEvent_Add = 0,
        kTIMConvEvent_Del = 1,
    }

    /// <summary>
    /// 网络连接状态
    /// </summary>
    public enum TIMNetworkStatus
    {
    }

    /// <summary>
    /// 接口返回值
    /// </summary>
    public enum TIMResult
    {
        [Description("成功")]
        TIM_SUCC = 0,
        [Description("SDK未初始化")]
        TIM_ERR_SDKUNINIT = -1,
        [Description("用户未登录")]
        TIM_ERR_NOTLOGIN = -2,
        [Description("错误的Json格式或Json Key")]
        TIM_ERR_JSON = -3,
        [Description("参数错误")]
        TIM_ERR_PARAM = -4,
        [Description("无效的会话")]
        TIM_ERR_CONV = -5,
        [Description("无效的群组")]
        TIM_ERR_GROUP = -6,
    }
}
