/*
 * Declares the interfaces a consumer implements to receive IM results and events as typed values.
 * These are lists of Message, ConvInfo, FriendProfile or UserProfile, rather than the raw JSON
 * pointers the NativeTIm delegates carry.
 */
using System.Collections.Generic;

namespace TImSdk
{
    /// <summary>
    /// 踢下线回调
    /// </summary>
    public interface ITIMKickedOfflineCallabck
    {
        /// <summary>
        /// Takes no arguments, just like TIMKickedOfflineCallbackDelegate, which carries only
        /// user_data.
        /// </summary>
        void OnTIMKickedOfflineNotifyEvent();
    }

    /// <summary>
    /// 会话回调
    /// </summary>
    public interface ITIMConvCallback
    {
        void OnIMConvCreateCallBack(ConvInfo convInfo);

        void OnNewConvNotify(TIMConvEvent tIMConvEvent, List<ConvInfo> convInfos);

        void OnLocalConvList(List<ConvInfo> convInfos);
    }

    /// <summary>
    /// 消息回调
    /// </summary>
    public interface ITIMsgCallback
    {
        void OnTIMRecvNewMsg(List<Message> messages);

        void OnTIMMsgGetMsgList(List<Message> messages);
    }

    /// <summary>
    /// IM登录回调
    /// </summary>
    public interface ITIMLoginCallabck
    {
        /// <summary>
        /// code is uint, matching the native login delegate, so it can be compared directly with
        /// that delegate's code argument.
        /// </summary>
        void OnTIMLoginCallback(uint code, string desc);
    }

    /// <summary>
    /// 好友关系回调
    /// </summary>
    public interface ITIMRelationShipCallabck
    {
        void OnTIMFriendshipGetFriendProfileList(List<FriendProfile> friendProfiles);

        void OnTIMFriendshipGetPendencyList(PendencyPage pendencyPage);
    }

    /// <summary>
    /// 用户资料回调
    /// </summary>
    public interface ITIMProfileCallback
    {
        void GetUserProfileList(List<UserProfile> userProfiles, int module);
    }

    /// <summary>
    /// 下载回调
    /// </summary>
    public interface ITimDownLoadCallBack
    {
        void DownloadComplate(long messgaeUniqueId, TIMDownloadType tIMDownloadType, string convId);
    }
}
