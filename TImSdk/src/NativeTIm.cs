/*
 * Binds the IM library imsdk.dll through platform invoke. Delegate types describe each callback
 * the native code makes, static fields hold the delegate instances that are handed over, and
 * extern methods expose initialization, login, conversations, messages, friends, profiles and
 * event registration. A caller creates a delegate, stores it in the matching field and then passes
 * it to the import, so the native side can call back into managed code. Request imports return an
 * int and take a callback, while the TIMSet and TIMAdd imports register a listener and return
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace TImSdk
{
    /// <summary>
    /// imsdk.dll 的 cdecl 导出函数、回调委托类型，以及保存回调委托的静态字段
    /// (委托须保持可达，直到原生库不再回调它)
    /// </summary>
    public static class NativeTIm
    {
        /// <summary>
        /// Every import names this file. The runtime loads it by that name from the usual DLL
        /// search locations when the first import is called.
        /// </summary>
        private const string DllName = "imsdk.dll";

        /// <summary>
        /// This one shape serves five request imports: TIMSetConfig, TIMConvCreate, TIMConvDelete,
        /// TIMFriendshipDeleteFriend and TIMFriendshipHandleFriendAddRequest. The marshaller copies
        /// desc and json_params from native text into managed strings with the default
        /// platform-invoke character set before the method runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMCommCallbackDelegate(uint code, string desc, string json_params, IntPtr user_data);

        /// <summary>
        /// Has the same parameter list as TIMCommCallbackDelegate but is a separate type. Both
        /// TIMLogin and TIMLogout take it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMLoginCallbackDelegate(uint code, string desc, string json_params, IntPtr user_data);

        /// <summary>
        /// Event delegates like this one receive the JSON as a raw IntPtr. The callee reads the
        /// text itself, for example with Marshal.PtrToStringUTF8, so the choice of encoding is left
        /// to the callee.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMRecvNewMsgCallbackDelegate(IntPtr json_msg_array, IntPtr user_data);

        /// <summary>
        /// Has the same parameter list as TIMRecvNewMsgCallbackDelegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMRemoveRecvNewMsgCallbackDelegate(IntPtr json_msg_array, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMMsgReadedReceiptCallbackDelegate(IntPtr json_msg_readed_receipt_array, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMMsgRevokeCallbackDelegate(IntPtr json_msg_locator_array, IntPtr user_data);

        /// <summary>
        /// Progress is cur_size over total_size for the element at index, so 512 of 2048 is a
        /// quarter. The sizes are uint, so compute the ratio in a floating type and handle a
        /// total_size of 0 on its own.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMMsgElemUploadProgressCallbackDelegate(IntPtr json_msg, uint index, uint cur_size, uint total_size, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMGroupTipsEventCallbackDelegate(IntPtr json_group_tip_array, IntPtr user_data);

        /// <summary>
        /// The event arrives as a TIMConvEvent value, passed as the enum's underlying integer,
        /// together with the JSON conversation array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMConvEventCallbackDelegate(TIMConvEvent conv_event, IntPtr json_conv_array, IntPtr user_data);

        /// <summary>
        /// Unlike the request callbacks, code here is a signed int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMNetworkStatusListenerCallbackDelegate(TIMNetworkStatus status, int code, string desc, IntPtr user_data);

        /// <summary>
        /// Carries no data other than user_data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMKickedOfflineCallbackDelegate(IntPtr user_data);

        /// <summary>
        /// The identifiers arrive as a JSON array behind the IntPtr, as they do with the friend add
        /// and delete delegates below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMUserSigExpiredCallbackDelegate(IntPtr json_identifier_array, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMOnAddFriendCallbackDelegate(IntPtr json_identifier_array, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMOnDeleteFriendCallbackDelegate(IntPtr json_identifier_array, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMUpdateFriendProfileCallbackDelegate(IntPtr json_friend_profile_update_array, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMFriendAddRequestCallbackDelegate(IntPtr json_friend_add_request_pendency_array, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMLogCallbackDelegate(TIMLogLevel level, string log, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TIMMsgUpdateCallbackDelegate(IntPtr json_msg_array, IntPtr user_data);

        /// <summary>
        /// json_params is an IntPtr here, while TIMMsgReportReaded itself takes its message JSON as
        /// a string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMSendTIMMsgReportReadedDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMFriendshipGetFriendProfileListCallBackDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMConvGetLocalConvListCallBackDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        /// <summary>
        /// user_data is an int here and in TIMProfileGetUserProfileList, where most delegates use
        /// IntPtr. The two signatures must stay in step.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMProfileGetUserProfileListCallBackDelegate(uint code, string desc, IntPtr json_params, int user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMProfileModifySelfUserProfileCallBackDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        /// <summary>
        /// json_params comes as a string here, unlike the IntPtr of the sibling friendship
        /// callbacks.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMFriendshipModifyFriendProfileCallBackDelegate(uint code, string desc, string json_params, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMMsgGetMsgListCallbackDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMMsgDownloadElemToPathCallbackDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        /// <summary>
        /// As in the profile list callback, user_data is an int, matching TIMMsgSendNewMsg.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMMsgSendNewMsgCallBackDelegate(uint code, string desc, IntPtr json_params, int user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMFriendshipGetPendencyListCallBackDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnTIMFriendshipAddFriendCallBackDelegate(uint code, string desc, IntPtr json_params, IntPtr user_data);

        /// <summary>
        /// Five fields share TIMCommCallbackDelegate, one for each import that takes it. The
        /// marshaller keeps a delegate passed to native code alive only for the duration of that
        /// call. If the garbage collector then collected it, a later callback would jump into freed
        /// code, so each delegate is kept here. Assigning a new delegate to a field drops the
        /// reference to the old one.
        /// </summary>
        public static TIMCommCallbackDelegate onIMConvCreateCallBackDelegate;
        public static TIMCommCallbackDelegate tIMConvDeleteCallbackDelegate;
        public static TIMCommCallbackDelegate tIMSetConfigCallbackDelegate;
        public static TIMCommCallbackDelegate handleFriendAddRequestCallBackDelegate;
        public static TIMCommCallbackDelegate onTIMFriendshipDeleteFriendCallBackDelegate;
        /// <summary>
        /// TIMLogin and TIMLogout take the same delegate type, and this one field serves both.
        /// Storing the logout callback therefore replaces the reference to the login callback.
        /// </summary>
        public static OnTIMLoginCallbackDelegate onTIMLoginCallbackDelegate;
        public static TIMRecvNewMsgCallbackDelegate tIMRecvNewMsgCallbackDelegate;
        public static TIMRemoveRecvNewMsgCallbackDelegate tIMRemoveRecvNewMsgCallbackDelegate;
        public static TIMMsgReadedReceiptCallbackDelegate tIMMsgReadedReceiptCallbackDelegate;
        public static TIMMsgRevokeCallbackDelegate tIMMsgRevokeCallbackDelegate;
        public static TIMMsgElemUploadProgressCallbackDelegate tIMMsgElemUploadProgressCallbackDelegate;
        public static TIMGroupTipsEventCallbackDelegate tIMGroupTipsEventCallbackDelegate;
        public static TIMConvEventCallbackDelegate tIMConvEventCallbackDelegate;
        public static TIMNetworkStatusListenerCallbackDelegate tIMNetworkStatusListenerCallbackDelegate;
        public static TIMKickedOfflineCallbackDelegate tIMKickedOfflineCallbackDelegate;
        public static TIMUserSigExpiredCallbackDelegate tIMUserSigExpiredCallbackDelegate;
        public static TIMOnAddFriendCallbackDelegate tIMOnAddFriendCallbackDelegate;
        public static TIMOnDeleteFriendCallbackDelegate tIMOnDeleteFriendCallbackDelegate;
        public static TIMUpdateFriendProfileCallbackDelegate tIMUpdateFriendProfileCallbackDelegate;
        public static TIMFriendAddRequestCallbackDelegate tIMFriendAddRequestCallbackDelegate;
        public static TIMLogCallbackDelegate tIMLogCallbackDelegate;
        public static TIMMsgUpdateCallbackDelegate tIMMsgUpdateCallbackDelegate;
        public static OnTIMSendTIMMsgReportReadedDelegate onTIMSendTIMMsgReportReadedDelegate;
        public static OnTIMFriendshipGetFriendProfileListCallBackDelegate onTIMFriendshipGetFriendProfileListCallBackDelegate;
        public static OnTIMConvGetLocalConvListCallBackDelegate onTIMConvGetLocalConvListCallBackDelegate;
        public static OnTIMProfileGetUserProfileListCallBackDelegate onTIMProfileGetUserProfileListCallBackDelegate;
        public static OnTIMProfileModifySelfUserProfileCallBackDelegate onTIMProfileModifySelfUserProfileCallBackDelegate;
        public static OnTIMFriendshipModifyFriendProfileCallBackDelegate onTIMFriendshipModifyFriendProfileCallBackDelegate;
        public static OnTIMMsgGetMsgListCallbackDelegate onTIMMsgGetMsgListCallbackDelegate;
        public static OnTIMMsgDownloadElemToPathCallbackDelegate onTIMMsgDownloadElemToPathCallbackDelegate;
        public static OnTIMMsgSendNewMsgCallBackDelegate onTIMMsgSendNewMsgCallBackDelegate;
        public static OnTIMFriendshipGetPendencyListCallBackDelegate onTIMFriendshipGetPendencyListCallBackDelegate;
        public static OnTIMFriendshipAddFriendCallBackDelegate onTIMFriendshipAddFriendCallBackDelegate;

        /// <summary>
        /// sdk_app_id is 64-bit, so AppConfig.ImAppKey, an int, widens to it without loss.
        /// json_sdk_config is a plain string marshalled with the default character set.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMInit(Int64 sdk_app_id, string json_sdk_config);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMUninit();

        /// <summary>
        /// Returned as IntPtr so the marshaller leaves the native text alone. A string return type
        /// would make the marshaller free the buffer with CoTaskMemFree. Read the text with a call
        /// such as Marshal.PtrToStringAnsi or Marshal.PtrToStringUTF8.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TIMGetSDKVersion();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMSetConfig(string json_config, TIMCommCallbackDelegate cb, IntPtr user_data);

        /// <summary>
        /// The callback delegate must already be stored in onTIMLoginCallbackDelegate. A local
        /// delegate passed on its own has nothing to keep it reachable once this call returns.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMLogin(string user_id, string user_sig, OnTIMLoginCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMLogout(OnTIMLoginCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMConvCreate(string conv_id, TIMConvType conv_type, TIMCommCallbackDelegate cb, IntPtr user_data);

        /// <summary>
        /// The conversation list comes back through json_params as an IntPtr, for the callee to
        /// read and parse into ConvInfo objects.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMConvGetConvList(OnTIMConvGetLocalConvListCallBackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMConvDelete(string conv_id, TIMConvType conv_type, TIMCommCallbackDelegate cb, IntPtr user_data);

        /// <summary>
        /// json_msg_param is a byte[], passed as a pointer to its first element with nothing
        /// appended. Any terminating zero the native code reads must already be in the array, for
        /// example Encoding.UTF8.GetBytes(json + "\0").
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMMsgSendNewMsg(string conv_id, TIMConvType conv_type, byte[] json_msg_param, OnTIMMsgSendNewMsgCallBackDelegate cb, int user_data);

        /// <summary>
        /// The get-message parameters follow the same byte[] rule as TIMMsgSendNewMsg.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMMsgGetMsgList(string conv_id, TIMConvType conv_type, byte[] json_get_msg_param, OnTIMMsgGetMsgListCallbackDelegate cb, IntPtr user_data);

        /// <summary>
        /// The message JSON is a string here, unlike the byte[] messages of the send and get calls.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMMsgReportReaded(string conv_id, TIMConvType conv_type, string json_msg_param, OnTIMSendTIMMsgReportReadedDelegate cb, IntPtr user_data);

        /// <summary>
        /// Both the JSON and the destination path are byte[], so the caller chooses the encoding of
        /// the path as well.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMMsgDownloadElemToPath(byte[] json_download_elem_param, byte[] path, OnTIMMsgDownloadElemToPathCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMFriendshipGetFriendProfileList(OnTIMFriendshipGetFriendProfileListCallBackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMFriendshipAddFriend(byte[] json_add_friend_param, OnTIMFriendshipAddFriendCallBackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMFriendshipModifyFriendProfile(byte[] json_modify_friend_info_param, OnTIMFriendshipModifyFriendProfileCallBackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMFriendshipDeleteFriend(byte[] json_delete_friend_param, TIMCommCallbackDelegate cb, IntPtr user_data);

        /// <summary>
        /// As with the other friendship requests, the parameter JSON goes in as bytes under the
        /// same rule as TIMMsgSendNewMsg.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMFriendshipGetPendencyList(byte[] json_get_pendency_list_param, OnTIMFriendshipGetPendencyListCallBackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMFriendshipHandleFriendAddRequest(byte[] json_handle_friend_add_param, TIMCommCallbackDelegate cb, IntPtr user_data);

        /// <summary>
        /// user_data is an int here, as it is in its delegate type.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMProfileGetUserProfileList(byte[] json_get_user_profile_list_param, OnTIMProfileGetUserProfileListCallBackDelegate cb, int user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMProfileModifySelfUserProfile(string json_modify_self_user_profile_param, OnTIMProfileModifySelfUserProfileCallBackDelegate cb, IntPtr user_data);

        /// <summary>
        /// The TIMAdd and TIMSet imports return nothing, so a registration gives no result code.
        /// The delegate passed in must stay in its field for as long as the listener can be called.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMAddRecvNewMsgCallback(TIMRecvNewMsgCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetMsgReadedReceiptCallback(TIMMsgReadedReceiptCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetMsgRevokeCallback(TIMMsgRevokeCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetMsgElemUploadProgressCallback(TIMMsgElemUploadProgressCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetGroupTipsEventCallback(TIMGroupTipsEventCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetConvEventCallback(TIMConvEventCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetNetworkStatusListenerCallback(TIMNetworkStatusListenerCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetKickedOfflineCallback(TIMKickedOfflineCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetUserSigExpiredCallback(TIMUserSigExpiredCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetOnAddFriendCallback(TIMOnAddFriendCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetOnDeleteFriendCallback(TIMOnDeleteFriendCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetUpdateFriendProfileCallback(TIMUpdateFriendProfileCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetFriendAddRequestCallback(TIMFriendAddRequestCallbackDelegate cb, IntPtr user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TIMSetMsgUpdateCallback(TIMMsgUpdateCallbackDelegate cb, IntPtr user_data);
    }
}
