/*
 * Wraps a native instant-messaging library for .NET: it loads a JSON configuration, initializes
 * the library, and turns managed calls into native calls that take JSON text and a callback
 * delegate. Most request methods return a DoTIMResult built from the native call's immediate
 * return code, while the real result arrives later in a private handler that reads the native
 * UTF-8 text, deserializes it with Newtonsoft.Json and forwards it to whichever public
 * callback-interface property is set. InitTImSdk has to succeed before most requests, because it
 * creates the delegates those requests pass and registers the global event listeners. Delegates
 * live in static NativeTIm fields so the garbage collector does not reclaim them while the library
 * can still call them. Shared state is the singleton instance, the loaded configuration, and those
 * static delegate fields.
 */
using TImSdk.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using TImSdk;
namespace Galvivel.TIMSdk
{
    public class TImSdkService
    {
        /// <summary>
        /// 配置文件路径，可以通过SetConfigJsonPath方法修改
        /// </summary>
        private string configJsonPath = Environment.CurrentDirectory + "\\Config.json";
        /// <summary>
        /// 配置文件对象
        /// </summary>
        private ConfigSetting configSetting { get; set; }
        /// <summary>
        /// 踢下线回调
        /// </summary>
        public ITIMKickedOfflineCallabck tIMKickedOfflineCallabck { get; set; }
        /// <summary>
        /// 会话回调
        /// </summary>
        public ITIMConvCallback tIMConvCallback { get; set; }
        /// <summary>
        /// 消息回调
        /// </summary>
        public ITIMsgCallback tIMsgCallback { get; set; }
        /// <summary>
        /// IM登录回调
        /// </summary>
        public ITIMLoginCallabck tIMLoginCallabck { get; set; }
        /// <summary>
        /// 好友关系回调
        /// </summary>
        public ITIMRelationShipCallabck tIMRelationShipCallabck { get; set; }
        /// <summary>
        /// 用户资料回调
        /// </summary>
        public ITIMProfileCallback tIMProfileCallback { get; set; }
        /// <summary>
        /// 下载回调
        /// </summary>
        public ITimDownLoadCallBack timDownLoadCallBack { get; set; }
        /// <summary>
        /// 设置配置文件路径
        /// </summary>
        /// <param name="path"></param>
        public void SetConfigJsonPath(string path)
        {
            // The new configuration object replaces the old one at once, so an sdkAppID that
            // InitTImSdk wrote into the previous object is lost from memory after this call.
            configJsonPath = path;
            this.configSetting = Tools.GetConfigSetting<ConfigSetting>(this.configJsonPath);
        }
        /// <summary>
        /// Guards only the first creation of the shared instance in GetInstance.
        /// </summary>
        private static object lockobj = new object();
        private static TImSdkService mInstance;

        /// <summary>
        /// Gives one shared instance, created on first use. Handlers bound in InitCallbackDelegate
        /// belong to whichever instance ran InitTImSdk, so callers should use this one throughout.
        /// </summary>
        public static TImSdkService GetInstance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops a second thread that waited on the lock from creating
                // another instance.
                if (mInstance == null)
                {
                    lock (lockobj)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new TImSdkService();
                        }
                    }
                }

                return mInstance;
            }
        }

        public TImSdkService()
        {
            // The configuration is read from the path held at construction time; a later
            // SetConfigJsonPath reads it again from the new path.
            this.configSetting = Tools.GetConfigSetting<ConfigSetting>(this.configJsonPath);
        }

        #region 初始化释放SDK相关方法


        /// <summary>
        /// 取消回调函数
        /// </summary>
        private void UnInitCallbackDelegate()
        {

        }

        /// <summary>
        /// Order matters: native configuration first, then TIMInit, then delegate creation and
        /// listener registration. The listeners are registered only when TIMInit returns 0, so a
        /// failed init leaves no event handlers in place.
        /// </summary>
        public DoTIMResult InitTImSdk(int appId)
        {
            // Writes the id into the loaded configuration object, so later serialization of that
            // object carries the same id that is passed to TIMInit.
            this.configSetting.sdkInfo.sdkAppID = appId;
            // A non-zero code from TIMSetConfig stops initialization and is returned as it is, so
            // TIMInit is never reached in that case.
            DoTIMResult beforeInit = SetTImConfig();
            if (beforeInit.Code == 0)
            {
                // Only the sdkConfig section of the loaded configuration goes to TIMInit; the
                // tIMSetConfig section was already sent by SetTImConfig.
                string tIMConfig = Newtonsoft.Json.JsonConvert.SerializeObject(this.configSetting.sdkConfig);
                int code = NativeTIm.TIMInit(appId, tIMConfig);
                if (code == 0)
                {
                    // InitCallbackDelegate must run before AddListenerCallback, because
                    // AddListenerCallback hands the library the static delegate fields that
                    // InitCallbackDelegate fills; reversed, the listeners would receive unset
                    // fields.
                    InitCallbackDelegate();
                    AddListenerCallback();
                }

                return GetTIMResult<TIMResult>(code);
            }
            else
            {
                return beforeInit;
            }
        }
        /// <summary>
        /// Calls only TIMUninit; the delegates in the static NativeTIm fields are left as they are
        /// and are replaced on the next successful InitTImSdk.
        /// </summary>
        public DoTIMResult UnInitTImSdk()
        {
            int code = NativeTIm.TIMUninit();
            return GetTIMResult<TIMResult>(code);
        }


        public string GetTIMGetSDKVersion()
        {
            // The returned pointer is decoded as ANSI text here, while callback payloads elsewhere
            // are decoded as UTF-8 by MarshalNativeToManaged.
            return PtrToString(NativeTIm.TIMGetSDKVersion());
        }
        #endregion

        #region 返回值结果
        /// <summary>
        /// 获取通用返回值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="code"></param>
        /// <returns></returns>
        public static DoTIMResult GetTIMResult<T>(int code)
        {
            // Pairs the numeric code with a text looked up through GetEnumDescription for the enum
            // type T; every request method in this class uses TIMResult as T.
            return new DoTIMResult(code, code.GetEnumDescription<T>());
        }
        /// <summary>
        /// 获取通用返回值
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static DoTIMResult GetTIMResult(int code,string message)
        {
            return new DoTIMResult(code, message);
        }

        #endregion

        #region 网络连接回调外调方法


        /// <summary>
        /// Static, so it touches no instance state and forwards to no callback interface; network
        /// status changes are only written to the console.
        /// </summary>
        private static void OnIMNetworkStatusListenerCallbackEvent(TIMNetworkStatus status, int code, string desc, IntPtr user_data)
        {
            Console.WriteLine($"TIMNetworkStatus:{status}" +
                $"code:{code};" +
                $"desc:{desc}");
        }
        /// <summary>
        /// The console line is written before the optional handler runs, and nothing is forwarded
        /// when tIMKickedOfflineCallabck is null.
        /// </summary>
        private void OnTIMKickedOfflineCallbackEvent(IntPtr user_data)
        {
            Console.WriteLine("被踢下线");
            this.tIMKickedOfflineCallabck?.OnTIMKickedOfflineNotifyEvent();
        }
        #endregion



        #region 会话回调、会话方法

        /// <summary>
        /// 创建会话
        /// </summary>
        public int IMConvCreate(string conv_id, TIMConvType conv_type)
        {
            // The delegate is made once and kept in a static field of its own, so it stays
            // reachable while the library may still call it back, whatever is called meanwhile.
            NativeTIm.onIMConvCreateCallBackDelegate ??= new NativeTIm.TIMCommCallbackDelegate(OnIMConvCreateCallBack);
            int code = NativeTIm.TIMConvCreate(conv_id, conv_type, NativeTIm.onIMConvCreateCallBackDelegate, IntPtr.Zero);
            // Unlike the other request methods, the raw native code is returned without wrapping
            // it in a DoTIMResult.
            return code;
        }

        /// <summary>
        /// 创建会话回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="json_params"></param>
        /// <param name="user_data"></param>
        private  void OnIMConvCreateCallBack(UInt32 code, string desc, string json_params, IntPtr user_data)
        {
            // A non-zero code or an empty payload is dropped without logging; only a successful
            // creation with data is parsed, forwarded and then logged.
            if (code == 0 && !string.IsNullOrEmpty(json_params))
            {
                // The payload is read as a single ConvInfo object, not a list as in the
                // conversation event handler below.
                ConvInfo convInfos = json_params.StringToObject<ConvInfo>();
                tIMConvCallback?.OnIMConvCreateCallBack(convInfos);

                Console.WriteLine("OnIMConvCreateCallBack:" +
                    "code:" + code + ";" +
                    "desc:" + desc + ";" +
                    "json_params=" + json_params);
            }
        }
        /// <summary>
        /// 会话创建、删除回调
        /// </summary>
        /// <param name="tIMConvEvent"></param>
        /// <param name="json_conv_array"></param>
        /// <param name="user_data"></param>
        public  void OnTIMConvCreateCallBackEvent(TIMConvEvent tIMConvEvent, IntPtr jsonConvArray, IntPtr user_data)
        {
            // Registered in InitCallbackDelegate as the single conversation event listener, so it
            // gets every event kind the library reports, with tIMConvEvent telling create, delete
            // and others apart. The raw text is logged before any parsing.
            string jsonStr = MarshalNativeToManaged(jsonConvArray);
            Console.WriteLine($"tIMConvEvent:{tIMConvEvent},json_conv_array:{jsonStr}");

            if (!string.IsNullOrEmpty(jsonStr))
            {
                try
                {
                    // Parse and handler exceptions are caught and logged so they do not unwind
                    // into the native caller; a null or empty list is not forwarded.
                    List<ConvInfo> convInfos = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ConvInfo>>(jsonStr);

                    if (convInfos != null && convInfos.Count > 0)
                    {
                        tIMConvCallback?.OnNewConvNotify(tIMConvEvent, convInfos);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMConvCreateCallBackEvent:" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 获取本地会话列表
        /// </summary>
        /// <returns></returns>
        public DoTIMResult TIMConvGetLocalConvList()
        {
            // The delegate passed here is set in this class only by InitCallbackDelegate, so this
            // request needs a successful InitTImSdk first.
            int code = NativeTIm.TIMConvGetConvList(NativeTIm.onTIMConvGetLocalConvListCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        /// <summary>
        /// 获取本地会话列表回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="jsonParams"></param>
        /// <param name="user_data"></param>
        private  void OnTIMConvGetLocalConvListCallBack(uint code, string desc, IntPtr jsonParams, IntPtr user_data)
        {
            // The result code is not checked here; whether anything is forwarded depends only on
            // the payload text, which MarshalNativeToManaged returns as null for a zero pointer
            // and as "" for an empty string.
            string jsonStr = MarshalNativeToManaged(jsonParams);
            if (!string.IsNullOrEmpty(jsonStr))
            {
                try
                {
                    List<ConvInfo> convInfos = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ConvInfo>>(jsonStr);

                    if (convInfos != null && convInfos.Count > 0)
                    {
                        // An empty list is not forwarded, so the handler never sees the case of no
                        // local conversations.
                        tIMConvCallback?.OnLocalConvList(convInfos);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMConvCreateCallBackEvent:" + ex.Message);
                }
            }
        }

        public DoTIMResult TIMConvDelete(string convId, TIMConvType tIMConvType)
        {
            // The delegate is made once and kept in a static field of its own, for the same
            // reachability reason as in IMConvCreate.
            NativeTIm.tIMConvDeleteCallbackDelegate ??= new NativeTIm.TIMCommCallbackDelegate(TIMConvDeleteCallbackDelegate);
            int code = NativeTIm.TIMConvDelete(convId, tIMConvType, NativeTIm.tIMConvDeleteCallbackDelegate, IntPtr.Zero);
            // Only the immediate return code is reported; the callback created above does nothing
            // with the later result.
            return GetTIMResult<TIMResult>(code);
        }

        private void TIMConvDeleteCallbackDelegate(UInt32 code, string desc, string json_params, IntPtr user_data)
        {

        }
        #endregion
        #region 初始化TIMConfig
        /// <summary>
        /// SetTImConfig
        /// </summary>
        public DoTIMResult SetTImConfig()
        {
            // Sends the tIMSetConfig section of the loaded configuration; InitTImSdk calls this
            // before TIMInit, and it can also be called on its own.
            string tIMSetConfig = Newtonsoft.Json.JsonConvert.SerializeObject(this.configSetting.tIMSetConfig);
            // The delegate is made once and kept in a static field of its own while TIMSetConfig
            // may call back. The call's own return code is what decides whether InitTImSdk goes on.
            NativeTIm.tIMSetConfigCallbackDelegate ??= new NativeTIm.TIMCommCallbackDelegate(TIMSetConfigCallbackEvent);
            int code = NativeTIm.TIMSetConfig(tIMSetConfig, NativeTIm.tIMSetConfigCallbackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        /// <summary>
        /// Only logs the asynchronous result; InitTImSdk decides from the synchronous return code
        /// of TIMSetConfig.
        /// </summary>
        private  void TIMSetConfigCallbackEvent(UInt32 code, string desc, string json_params, IntPtr user_data)
        {
            Console.WriteLine("TIMSetConfigCallbackEvent:" +
                "code:" + code + ";" +
                "desc:" + desc + ";" +
                "json_params=" + json_params);
        }
        #endregion
        #region 用户登录
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userSign"></param>
        /// <returns></returns>
        public DoTIMResult Login(string userId, string userSign)
        {
            // Uses the login delegate created in InitCallbackDelegate, so Login needs a successful
            // InitTImSdk first.
            int code = NativeTIm.TIMLogin(userId, userSign, NativeTIm.onTIMLoginCallbackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        /// <summary>
        /// 用户登出
        /// </summary>
        /// <returns></returns>
        public DoTIMResult TIMLogout()
        {
           // Shares the login delegate with Login, so the logout result also reaches
           // OnTIMLoginCallback; the handler gets only code and desc and cannot tell the two
           // requests apart.
           int code= NativeTIm.TIMLogout(NativeTIm.onTIMLoginCallbackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        /// <summary>
        /// 登录回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="json_params"></param>
        /// <param name="user_data"></param>
        private void OnTIMLoginCallbackEvent(UInt32 code, string desc, string json_params, IntPtr user_data)
        {
            // The json_params argument is not passed on; the handler receives only the code and
            // description.
            tIMLoginCallabck?.OnTIMLoginCallback(code, desc);

        }
        #endregion

        #region Msg
        #region 消息已读
        public void TIMMsgReportReaded(string conv_id, TIMConvType conv_type, string json_msg_param)
        {
            // The native return code is discarded, so a rejected request is seen only in the
            // console line written by OnSendTIMMsgReportReadedCallBack, if that callback runs.
            NativeTIm.TIMMsgReportReaded(conv_id, conv_type, json_msg_param, NativeTIm.onTIMSendTIMMsgReportReadedDelegate, IntPtr.Zero);
        }
        /// <summary>
        /// 发送已读通知回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="jsonParams"></param>
        /// <param name="user_data"></param>
        private void OnSendTIMMsgReportReadedCallBack(UInt32 code, string desc, IntPtr jsonParams, IntPtr user_data)
        {
            // Only logs; the read-report result is not forwarded to any callback interface.
            string jsonStr = MarshalNativeToManaged(jsonParams);
            Console.WriteLine("OnSendTIMMsgReportReadedCallBack:" +
               "code:" + code + ";" +
               "desc:" + desc + ";" +
               "json_params=" + jsonStr);
        }
        #endregion


        /// <summary>
        /// 获取历史消息
        /// </summary>
        /// <param name="convId">会话ID</param>
        /// <param name="tIMConvType">会话类型</param>
        /// <param name="msgGetMsg">获取消息列表的所需的参数json字符串，建议每次获取20条消息上送1 </param>
        /// <returns></returns>
        public DoTIMResult TIMMsgGetMsgList(string conv_id, TIMConvType tIMConvType, MsgGetMsgListParam msgGetMsg)
        {
            // The parameter object is serialized with Newtonsoft.Json and passed as UTF-8 bytes,
            // as the other message calls that use ToUTF8Bytes do.
            string jsonParamsJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(msgGetMsg);
            int code = NativeTIm.TIMMsgGetMsgList(conv_id, tIMConvType, jsonParamsJsonStr.ToUTF8Bytes(), NativeTIm.onTIMMsgGetMsgListCallbackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        /// <summary>
        /// 获取消息列表回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="jsonParams"></param>
        /// <param name="user_data"></param>
        private void OnTIMMsgGetMsgListCallback(uint code, string desc, IntPtr jsonParams, IntPtr user_data)
        {
            string jsonStr = MarshalNativeToManaged(jsonParams);
            // Both a zero code and non-empty text are required; a failure code is dropped without
            // logging.
            if (code == 0 && !string.IsNullOrEmpty(jsonStr))
            {
                try
                {
                    // A payload of JSON null deserializes to a null list, which is forwarded as it
                    // is; parse and handler exceptions are logged instead of returning to native
                    // code.
                    List<Message> msgList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Message>>(jsonStr);
                    tIMsgCallback?.OnTIMMsgGetMsgList(msgList);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMRecvNewMsgCallbackEvent:" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 发送文本消息
        /// </summary>
        /// <param name="convId">会话id</param>
        /// <param name="tIMConvType">会话类型</param>
        /// <param name="content">消息类容</param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public DoTIMResult TIMMsgSendTextMsg(string convId, TIMConvType tIMConvType, string content, int mode = 0)
        {
            // Builds a single text element and delegates to TIMMsgSendNewMsg, which wraps it in a
            // one-element message.
            TextElem textElem = new TextElem();
            textElem.Elem_Type = TIMElemType.kTIMElem_Text;
            textElem.Text_Elem_Content = content;
            return TIMMsgSendNewMsg(convId, tIMConvType, textElem, mode);
        }

        /// <summary>
        /// 发送语音消息
        /// </summary>
        /// <param name="convId"></param>
        /// <param name="tIMConvType"></param>
        /// <param name="content"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public DoTIMResult TIMMsgSendSoundMsg(string convId, TIMConvType tIMConvType, string soundPath, long size, int fileTime, int mode = 0)
        {
            SoundElem soundElem = new SoundElem();
            soundElem.Elem_Type = TIMElemType.kTIMElem_Sound; //语音消息
            soundElem.Sound_Elem_File_Path = soundPath;
            // The cast narrows the long size to int, because the element field is an int.
            soundElem.Sound_Elem_File_Size = (int)size;
            soundElem.Sound_Elem_File_Time = fileTime;
            return TIMMsgSendNewMsg(convId, tIMConvType, soundElem, mode);
        }
        /// <summary>
        /// 发送图片消息
        /// </summary>
        /// <param name="convId"></param>
        /// <param name="tIMConvType"></param>
        /// <param name="content"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public DoTIMResult TIMMsgSendImageMsg(string convId, TIMConvType tIMConvType, string imagePath, int mode = 0)
        {
            ImageElem imageElem = new ImageElem();
            imageElem.Elem_Type = TIMElemType.kTIMElem_Image; //图片消息
            imageElem.Image_Elem_Orig_Path = imagePath;
            // The level and the format number are fixed here; callers cannot choose them through
            // this method.
            imageElem.Image_Elem_Level = TIMImageLevel.kTIMImageLevel_Compression;
            imageElem.Image_Elem_Format = 1;
            return TIMMsgSendNewMsg(convId, tIMConvType, imageElem, mode);
        }
        /// <summary>
        /// 发送视屏消息
        /// </summary>
        /// <param name="convId"></param>
        /// <param name="tIMConvType"></param>
        /// <param name="content"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public DoTIMResult TIMMsgSendViedoMsg(string convId, TIMConvType tIMConvType, string imagePath, int imageWidth, int imageHeight, int imageSize, string filePath, int fileSize, int durtion, string fileExt, int mode = 0)
        {
            // Only the fields set below are filled; the element is otherwise left at its defaults
            // before TIMMsgSendNewMsg wraps it.
            VideoElem video = new VideoElem();//视频消息
            video.Elem_Type = TIMElemType.kTIMElem_Video;

            //(视频类型)视频格式名称
            video.Video_Elem_Video_Type = fileExt;
            //(视频大小)视频大小
            video.Video_Elem_Video_Size = fileSize;
            //(视频时长)视频时长
            video.Video_Elem_Video_Duration = durtion;
            //(本地视频路径)视频在本地的位置
            video.Video_Elem_Video_Path = filePath;

            //(缩略图类型)缩略图类型，后续支持多种类型
            video.Video_Elem_Image_Type = "1";
            //(缩略图大小)缩略图的大小
            video.Video_Elem_Image_Size = imageSize;
            //(缩略图宽度)缩略图的宽度
            video.Video_Elem_Image_Width = imageWidth;
            //(缩略图高度)缩略图的高度
            video.Video_Elem_Image_Height = imageHeight;

            //(视频截图文件路径)视频截图文件路径
            video.Video_Elem_Image_Path = imagePath;

            return TIMMsgSendNewMsg(convId, tIMConvType, video, mode);
        }


        public DoTIMResult TIMMsgSendNewMsg(string convId, TIMConvType tIMConvType, Elem elem, int mode = 0)
        {
            // Each message built here carries exactly one element, whichever send method supplied
            // it.
            Message message = new Message();
            message.Message_Elem_Array = new List<Elem>() { elem };

            // The mode value goes in the argument slot that other calls use for user data, and
            // OnTIMMsgSendNewMsgCallBack takes an int in the matching fourth position.
            int code = NativeTIm.TIMMsgSendNewMsg(convId, tIMConvType, message.ToJsonString().ToUTF8Bytes(), NativeTIm.onTIMMsgSendNewMsgCallBackDelegate, mode);
            return GetTIMResult<TIMResult>(code);
        }

        public void OnTIMMsgSendNewMsgCallBack(uint code, string desc, IntPtr jsonParams, int mode)
        {
            // Accepts a null payload past the empty-string check; only "" is filtered out, and
            // anything that then fails to deserialize is logged by the catch below.
            string jsonStr = MarshalNativeToManaged(jsonParams);
            if (code == 0 && jsonStr != "")
            {
                try
                {
                    Message message = Newtonsoft.Json.JsonConvert.DeserializeObject<Message>(jsonStr);
                    if (message != null)
                    {
                        // The sent message is wrapped in a one-item list and handed to
                        // OnTIMRecvNewMsg, so the handler gets sent messages through the same
                        // method as received ones.
                        List<Message> messageList = new List<Message>();
                        messageList.Add(message);
                        tIMsgCallback?.OnTIMRecvNewMsg(messageList);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMMsgSendNewMsgCallBack:" + ex.Message);
                }
            }
        }
        #endregion

        #region 关系链模块
        /// <summary>
        /// 拉取好友
        /// </summary>
        /// <returns></returns>
        public DoTIMResult TIMFriendshipGetFriendProfileList()
        {
            // Uses a delegate created in InitCallbackDelegate, so it needs a successful InitTImSdk
            // first.
            int code = NativeTIm.TIMFriendshipGetFriendProfileList(NativeTIm.onTIMFriendshipGetFriendProfileListCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        /// <summary>
        /// 拉取好友信息回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="jsonParams"></param>
        /// <param name="user_data"></param>
        private void OnTIMFriendshipGetFriendProfileListCallBack(uint code, string desc, IntPtr jsonParams, IntPtr user_data)
        {
            // The friend list is forwarded only on code 0 and when deserialization gives a
            // non-null list. Parse and handler errors are logged, so they do not return into the
            // native caller.
            if (code == 0)
            {
                try
                {
                    // Reading and parsing are inside the try, so a failure anywhere in conversion
                    // is logged instead of reaching the native caller.
                    string jsonParamsJsonStr = MarshalNativeToManaged(jsonParams);
                    List<FriendProfile> friendProfileList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<FriendProfile>>(jsonParamsJsonStr);
                    if (friendProfileList != null)
                    {
                        tIMRelationShipCallabck?.OnTIMFriendshipGetFriendProfileList(friendProfileList);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMFriendshipGetFriendProfileListCallBack:" + ex.Message);
                }
            }
 
        }
        /// <summary>
        /// 修改指定好友的资料
        /// </summary>
        /// <param name="identifier">被添加好友的 userid</param>
        /// <param name="json_modify_friend_info_param">修改的好友信息，其中 增加 key = identifier 表示被修改好友的 userid</param>
        /// <returns></returns>
        public DoTIMResult TIMFriendshipModifyFriendProfile(string identifier, FriendProfileItem json_modify_friend_info_param)
        {
            // The payload has two keys: identifier for the friend's user id and json_params for
            // the serialized FriendProfileItem.
            string jsonParamsJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(new { identifier = identifier, json_params = json_modify_friend_info_param });
            int code = NativeTIm.TIMFriendshipModifyFriendProfile(jsonParamsJsonStr.ToUTF8Bytes(), NativeTIm.onTIMFriendshipModifyFriendProfileCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }

        /// <summary>
        /// 修改用户信息回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="jsonParams"></param>
        /// <param name="user_data"></param>
        private void OnTIMFriendshipModifyFriendProfileCallBack(uint code, string desc, string jsonParams, IntPtr user_data)
        {
        }
        /// <summary>
        /// 拉取好友申请列表
        /// </summary>
        /// <param name="seq">分页拉取的游标，第一次默认取传入 0，分页拉取时，后台会返回下一页位置的 seq。 详细用法请参考好友申请列表分页拉取示例。</param>
        /// <param name="tIMFriendPendencyType">拉取类型，设置一个或多个类型的组合 </param>
        /// <returns></returns>
        public DoTIMResult TIMFriendshipGetPendencyList(int seq = 0, TIMFriendPendencyType tIMFriendPendencyType=TIMFriendPendencyType.FriendPendencyTypeComeIn)
        {
            // With the defaults, seq 0 asks for the first page of incoming requests; later pages
            // take the seq that the library returns in the PendencyPage.
            string jsonParams = new FriendshipGetPendencyListParam(seq, tIMFriendPendencyType).ToJsonString();
            int code = NativeTIm.TIMFriendshipGetPendencyList(jsonParams.ToUTF8Bytes(), NativeTIm.onTIMFriendshipGetPendencyListCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        /// <summary>
        /// 拉取好友请求结果回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="jsonParams"></param>
        /// <param name="user_data"></param>
        private void OnTIMFriendshipGetPendencyListCallBack(uint code, string desc, IntPtr jsonParams, IntPtr user_data)
        {
            // The pendency page is forwarded only on code 0 and when it parses to a non-null
            // object. Parse and handler errors are logged, as for the friend list.
            if (code == 0)
            {
                try
                {
                    string jsonStr = MarshalNativeToManaged(jsonParams);
                    PendencyPage friendpendencyPage = Newtonsoft.Json.JsonConvert.DeserializeObject<PendencyPage>(jsonStr);
                    if (friendpendencyPage != null)
                    {
                        tIMRelationShipCallabck?.OnTIMFriendshipGetPendencyList(friendpendencyPage);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMFriendshipGetPendencyListCallBack:" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 添加好友
        /// </summary>
        /// <param name="friendshipAddFriend"></param>
        /// <returns></returns>
        public DoTIMResult TIMFriendshipAddFriend(FriendshipAddFriendParam friendshipAddFriend)
        {
            // The native result goes to an empty handler, so only the immediate return code tells
            // the caller anything.
            string jsonParams = friendshipAddFriend.ToJsonString();
            int code = NativeTIm.TIMFriendshipAddFriend(jsonParams.ToUTF8Bytes(), NativeTIm.onTIMFriendshipAddFriendCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }

        private void OnTIMFriendshipAddFriendCallBack(uint code, string desc, IntPtr jsonParams, IntPtr user_data)
        {
        }

        /// <summary>
        /// 通过/拒绝好友申请
        /// </summary>
        /// <param name="friendRespone"></param>
        /// <returns></returns>
        public DoTIMResult TIMFriendshipHandleFriendAddRequest(FriendRespone friendRespone)
        {
            string jsonParams = friendRespone.ToJsonString();
            // The delegate is made once and kept in a static field of its own, so it outlives the
            // native call and its callback.
            NativeTIm.handleFriendAddRequestCallBackDelegate ??= new NativeTIm.TIMCommCallbackDelegate(HandleFriendAddRequestCallBack);
            int code = NativeTIm.TIMFriendshipHandleFriendAddRequest(jsonParams.ToUTF8Bytes(), NativeTIm.handleFriendAddRequestCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }

        private void HandleFriendAddRequestCallBack(uint code, string desc, string json_params, IntPtr user_data)
        {
            // Only logs that a result came; code, description and payload are not looked at.
            Console.WriteLine("HandleFriendAddRequestCallBack");
        }

        /// <summary>
        /// 删除好友
        /// </summary>
        /// <param name="friendshipDeleteFriendParam"></param>
        /// <returns></returns>
        public DoTIMResult TIMFriendshipDeleteFriend(FriendshipDeleteFriendParam friendshipDeleteFriendParam)
        {
            string jsonParams = friendshipDeleteFriendParam.ToJsonString();
            // The delegate is made once and kept in a static field of its own, so it outlives the
            // native call and its callback.
            NativeTIm.onTIMFriendshipDeleteFriendCallBackDelegate ??= new NativeTIm.TIMCommCallbackDelegate(OnTIMFriendshipDeleteFriendCallBack);
            int code = NativeTIm.TIMFriendshipDeleteFriend(jsonParams.ToUTF8Bytes(), NativeTIm.onTIMFriendshipDeleteFriendCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }

        private void OnTIMFriendshipDeleteFriendCallBack(uint code, string desc, string json_params, IntPtr user_data)
        {
            // Only logs that a result came; the outcome is not forwarded to any callback
            // interface.
            Console.WriteLine("OnTIMFriendshipDeleteFriendCallBack");
        }
        #endregion

        #region 用户资料
        /// <summary>
        /// 获取用户资料
        /// </summary>
        /// <param name="identifierArr">要获取的 userid 列表，数组长度不能超过 100</param>
        /// <param name="force_update">是否跳过缓存</param>
        /// <param name="module">模块分类 ErrorCode.NativeModule。默认值0</param>
        /// <returns></returns>
        public DoTIMResult TIMProfileGetUserProfileList(string[] identifierArr, bool force_update = false, int module = 0)
        {
            // Builds the request object with the keys force_update and identifier_array from the
            // arguments.
            string jsonParams = Newtonsoft.Json.JsonConvert.SerializeObject(new { force_update = force_update, identifier_array = identifierArr });
            // module goes into the user-data slot, and the callback's int user_data is handed
            // unchanged to GetUserProfileList, so callers can tag which request a result belongs
            // to.
            int code = NativeTIm.TIMProfileGetUserProfileList(jsonParams.ToUTF8Bytes(), NativeTIm.onTIMProfileGetUserProfileListCallBackDelegate, module);
            return GetTIMResult<TIMResult>(code);
        }
        private void OnTIMProfileGetUserProfileListCallBack(uint code, string desc, IntPtr jsonParams, int user_data)
        {
            string jsonParamsJsonStr = MarshalNativeToManaged(jsonParams);
            // The raw text is logged before parsing, and only when the code is 0; failures are
            // dropped.
            if (code == 0)
            {
                Console.WriteLine("OnTIMProfileGetUserProfileListCallBack:" + jsonParamsJsonStr);
                try
                {
                    List<UserProfile> userProfiles = jsonParamsJsonStr.StringToObject<List<UserProfile>>();
                    // The parsed list is forwarded together with the module value that
                    // TIMProfileGetUserProfileList placed in the user-data slot.
                    this.tIMProfileCallback?.GetUserProfileList(userProfiles, user_data);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMProfileGetUserProfileListCallBack:" + ex.Message);
                }
            }
        }
        public DoTIMResult TIMProfileModifySelfUserProfile(Dictionary<string, object> modifyInfo)
        {
            // Each dictionary entry becomes one key of the JSON object, so the keys must be the
            // field names the library expects.
            string jsonParams = Newtonsoft.Json.JsonConvert.SerializeObject(modifyInfo);
            int code = NativeTIm.TIMProfileModifySelfUserProfile(jsonParams, NativeTIm.onTIMProfileModifySelfUserProfileCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }
        public DoTIMResult TIMProfileModifySelfUserProfile(int tIMProfileAddPermission)
        {
            // The int is cast to TIMProfileAddPermission before serialization under the key
            // ProfileAddPermission; how the enum value is written follows that enum's Newtonsoft
            // settings.
            string jsonParams = Newtonsoft.Json.JsonConvert.SerializeObject(new { ProfileAddPermission = (TIMProfileAddPermission)tIMProfileAddPermission });
            int code = NativeTIm.TIMProfileModifySelfUserProfile(jsonParams, NativeTIm.onTIMProfileModifySelfUserProfileCallBackDelegate, IntPtr.Zero);
            return GetTIMResult<TIMResult>(code);
        }

        private void OnTIMProfileModifySelfUserProfileListCallBack(uint code, string desc, IntPtr jsonParams, IntPtr user_data)
        {
            // Only logs the result; neither callback interface is told about it.
            string jsonParamsJsonStr = MarshalNativeToManaged(jsonParams);
            Console.WriteLine("OnTIMProfileModifySelfUserProfileListCallBack:" + jsonParamsJsonStr);
        }
        #endregion
        #region 下载消息
        /// <summary>
        /// 下载图片指定场景
        /// </summary>
        /// <param name="messgaeUniqueId">消息唯一ID</param>
        /// <param name="downloadElemParam">下载参数{"Msg_Download_Elem_Param_Type":5,"Msg_Download_Elem_Param_Img_Level":1,"Msg_Download_Elem_Param_Url":"http://sdfv09922none/2sdf32sdf.jpg|222./sdfs.png|333./sdfs.jpg"}</param>
        /// <param name="savePath">需要保存的本地路径，包括文件名和文件扩展</param>
        /// <returns></returns>
        public DoTIMResult TIMMsgDownloadElemToPath(long messgaeUniqueId, DownloadElemParam downloadElemParam, string savePath, string convId)
        {

            // Packs the message id, the download type and the conversation id into the native user
            // data as "id|type|convId". For example, id 123, type 5 and conv "c1" give "123|5|c1".
            // The callback splits this text on '|', so convId must not contain '|'. The text is
            // copied to native memory, which the callback frees when the download ends, or this
            // method frees when the call fails and no callback follows.
            IntPtr userData = Marshal.StringToCoTaskMemUTF8($"{messgaeUniqueId}|{downloadElemParam.Msg_Download_Elem_Param_Type}|{convId}");
            int code = NativeTIm.TIMMsgDownloadElemToPath(downloadElemParam.ToJsonString().ToUTF8Bytes(), savePath.ToUTF8Bytes(), NativeTIm.onTIMMsgDownloadElemToPathCallbackDelegate, userData);
            if (code != 0)
            {
                Marshal.FreeCoTaskMem(userData);
            }
            return GetTIMResult<TIMResult>(code);
        }

        /// <summary>
        /// May be called several times for one download as progress arrives; the user data from
        /// TIMMsgDownloadElemToPath is freed only at completion or on a non-zero code, so it stays
        /// readable for every progress call.
        /// </summary>
        public void OnTIMMsgDownloadElemToPathCallback(uint code, string desc, IntPtr jsonParams, IntPtr userData)
        {
            string jsonParamsJsonStr = MarshalNativeToManaged(jsonParams);
            if (code == 0 && jsonParamsJsonStr != "")
            {
                // Parse and handler errors are logged, so they do not return into the native caller.
                try
                {
                    MsgDownloadElemResult msgGetMsgResult = jsonParamsJsonStr.StringToObject<MsgDownloadElemResult>();
                    // Only the call where the current size equals the total size counts as
                    // completion; earlier progress calls just fall through to the log line.
                    if (msgGetMsgResult.Msg_Download_Elem_Result_Current_Size == msgGetMsgResult.Msg_Download_Elem_Result_Total_Size)
                    {
                        // The text must be read before the free on the next line, because the
                        // pointer is invalid afterwards. For "123|5|c1" the parts are "123", "5"
                        // and "c1".
                        string[] userIdDatas = MarshalNativeToManaged(userData).Split('|');
                        Marshal.FreeCoTaskMem(userData);
                        // long.Parse turns "123" into 123, and Enum.Parse accepts the numeric text
                        // "5" as the TIMDownloadType with that value, so the type survives the
                        // round trip through text.
                        this.timDownLoadCallBack?.DownloadComplate(long.Parse(userIdDatas[0]), (TIMDownloadType)Enum.Parse(typeof(TIMDownloadType), userIdDatas[1]), userIdDatas[2]);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMMsgDownloadElemToPathCallback:" + ex.Message);
                }

                // Written for every successful call with non-empty text, progress or completion,
                // after any handler call.
                Console.WriteLine("OnTIMMsgDownloadElemToPathCallback:" +
                    "code:" + code + ";" +
                    "desc:" + desc + ";" +
                    "json_params=" + jsonParamsJsonStr);
            }
            else if (code != 0)
            {
                // A failed download ends here; its user data is freed.
                Marshal.FreeCoTaskMem(userData);
            }
        }

        #endregion
        #region native 回调

        /// <summary>
        /// 初始化native回调函数
        /// </summary>
        private void InitCallbackDelegate()
        {
            // Each delegate is kept in a static NativeTIm field so it stays reachable while the
            // library holds its function pointer; every call makes fresh delegates bound to this
            // instance, replacing the ones from any earlier call.
            NativeTIm.onTIMLoginCallbackDelegate = new NativeTIm.OnTIMLoginCallbackDelegate(OnTIMLoginCallbackEvent);
            NativeTIm.tIMRecvNewMsgCallbackDelegate = new NativeTIm.TIMRecvNewMsgCallbackDelegate(OnTIMRecvNewMsgCallbackEvent);
            // The receive and remove fields wrap the same handler, OnTIMRecvNewMsgCallbackEvent.
            NativeTIm.tIMRemoveRecvNewMsgCallbackDelegate = new NativeTIm.TIMRemoveRecvNewMsgCallbackDelegate(OnTIMRecvNewMsgCallbackEvent);
            NativeTIm.tIMMsgReadedReceiptCallbackDelegate = new NativeTIm.TIMMsgReadedReceiptCallbackDelegate(OnIMMsgReadedReceiptCallbackEvent);
            NativeTIm.tIMMsgRevokeCallbackDelegate = new NativeTIm.TIMMsgRevokeCallbackDelegate(OnIMMsgRevokeCallbackEvent);
            NativeTIm.tIMMsgElemUploadProgressCallbackDelegate = new NativeTIm.TIMMsgElemUploadProgressCallbackDelegate(OnIMMsgElemUploadProgressCallbackEvent);
            NativeTIm.tIMGroupTipsEventCallbackDelegate = new NativeTIm.TIMGroupTipsEventCallbackDelegate(OnIMGroupTipsEventCallbackEvent);
            NativeTIm.tIMConvEventCallbackDelegate = new NativeTIm.TIMConvEventCallbackDelegate(OnTIMConvCreateCallBackEvent);
            NativeTIm.tIMNetworkStatusListenerCallbackDelegate = new NativeTIm.TIMNetworkStatusListenerCallbackDelegate(OnIMNetworkStatusListenerCallbackEvent);
            NativeTIm.tIMKickedOfflineCallbackDelegate = new NativeTIm.TIMKickedOfflineCallbackDelegate(OnTIMKickedOfflineCallbackEvent);
            NativeTIm.tIMUserSigExpiredCallbackDelegate = new NativeTIm.TIMUserSigExpiredCallbackDelegate(OnTIMUserSigExpiredCallbackEvent);
            NativeTIm.tIMOnAddFriendCallbackDelegate = new NativeTIm.TIMOnAddFriendCallbackDelegate(OnTIMOnAddFriendCallbackEvent);
            NativeTIm.tIMOnDeleteFriendCallbackDelegate = new NativeTIm.TIMOnDeleteFriendCallbackDelegate(OnTIMOnDeleteFriendCallbackEvent);
            NativeTIm.tIMUpdateFriendProfileCallbackDelegate = new NativeTIm.TIMUpdateFriendProfileCallbackDelegate(OnTIMUpdateFriendProfileCallbackEvent);
            NativeTIm.tIMFriendAddRequestCallbackDelegate = new NativeTIm.TIMFriendAddRequestCallbackDelegate(OnIMFriendAddRequestCallbackEvent);
            NativeTIm.tIMLogCallbackDelegate = new NativeTIm.TIMLogCallbackDelegate(OnIMLogCallbackCallbackEvent);
            NativeTIm.tIMMsgUpdateCallbackDelegate = new NativeTIm.TIMMsgUpdateCallbackDelegate(OnIMMsgUpdateCallbackEvent);
            NativeTIm.onTIMSendTIMMsgReportReadedDelegate = new NativeTIm.OnTIMSendTIMMsgReportReadedDelegate(OnSendTIMMsgReportReadedCallBack);
            NativeTIm.onTIMFriendshipGetFriendProfileListCallBackDelegate = new NativeTIm.OnTIMFriendshipGetFriendProfileListCallBackDelegate(OnTIMFriendshipGetFriendProfileListCallBack);
            NativeTIm.onTIMConvGetLocalConvListCallBackDelegate = new NativeTIm.OnTIMConvGetLocalConvListCallBackDelegate(OnTIMConvGetLocalConvListCallBack);
            NativeTIm.onTIMProfileGetUserProfileListCallBackDelegate = new NativeTIm.OnTIMProfileGetUserProfileListCallBackDelegate(OnTIMProfileGetUserProfileListCallBack);
            NativeTIm.onTIMProfileModifySelfUserProfileCallBackDelegate = new NativeTIm.OnTIMProfileModifySelfUserProfileCallBackDelegate(OnTIMProfileModifySelfUserProfileListCallBack);
            NativeTIm.onTIMFriendshipModifyFriendProfileCallBackDelegate = new NativeTIm.OnTIMFriendshipModifyFriendProfileCallBackDelegate(OnTIMFriendshipModifyFriendProfileCallBack);
            NativeTIm.onTIMMsgGetMsgListCallbackDelegate = new NativeTIm.OnTIMMsgGetMsgListCallbackDelegate(OnTIMMsgGetMsgListCallback);
            NativeTIm.onTIMMsgDownloadElemToPathCallbackDelegate = new NativeTIm.OnTIMMsgDownloadElemToPathCallbackDelegate(OnTIMMsgDownloadElemToPathCallback);
            NativeTIm.onTIMMsgSendNewMsgCallBackDelegate = new NativeTIm.OnTIMMsgSendNewMsgCallBackDelegate(OnTIMMsgSendNewMsgCallBack);
            NativeTIm.onTIMFriendshipGetPendencyListCallBackDelegate = new NativeTIm.OnTIMFriendshipGetPendencyListCallBackDelegate(OnTIMFriendshipGetPendencyListCallBack);
            NativeTIm.onTIMFriendshipAddFriendCallBackDelegate = new NativeTIm.OnTIMFriendshipAddFriendCallBackDelegate(OnTIMFriendshipAddFriendCallBack);
           
        }

        /// <summary>
        /// Registers 14 global listeners with the library, each using a field that
        /// InitCallbackDelegate must already have set; InitTImSdk calls the two in that order.
        /// </summary>
        public void AddListenerCallback()
        {
            NativeTIm.TIMAddRecvNewMsgCallback(NativeTIm.tIMRecvNewMsgCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetMsgReadedReceiptCallback(NativeTIm.tIMMsgReadedReceiptCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetMsgRevokeCallback(NativeTIm.tIMMsgRevokeCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetMsgElemUploadProgressCallback(NativeTIm.tIMMsgElemUploadProgressCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetGroupTipsEventCallback(NativeTIm.tIMGroupTipsEventCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetConvEventCallback(NativeTIm.tIMConvEventCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetNetworkStatusListenerCallback(NativeTIm.tIMNetworkStatusListenerCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetKickedOfflineCallback(NativeTIm.tIMKickedOfflineCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetUserSigExpiredCallback(NativeTIm.tIMUserSigExpiredCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetOnAddFriendCallback(NativeTIm.tIMOnAddFriendCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetOnDeleteFriendCallback(NativeTIm.tIMOnDeleteFriendCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetUpdateFriendProfileCallback(NativeTIm.tIMUpdateFriendProfileCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetFriendAddRequestCallback(NativeTIm.tIMFriendAddRequestCallbackDelegate, IntPtr.Zero);
            NativeTIm.TIMSetMsgUpdateCallback(NativeTIm.tIMMsgUpdateCallbackDelegate, IntPtr.Zero);
            
        }
        /// <summary>
        /// 消息变更回调
        /// </summary>
        /// <param name="json_msg_array"></param>
        /// <param name="user_data"></param>
        private void OnIMMsgUpdateCallbackEvent(IntPtr jsonMsgArray, IntPtr user_data)
        {
            // Only logs the changed messages; tIMsgCallback is not told about updates.
            string jsonStr = MarshalNativeToManaged(jsonMsgArray);
            Console.WriteLine("OnIMMsgUpdateCallbackEvent:" +
                "json_msg_array:" + jsonStr);
        }
        /// <summary>
        /// 日志回调
        /// </summary>
        /// <param name="tIMLogLevel"></param>
        /// <param name="log"></param>
        /// <param name="user_data"></param>
        private void OnIMLogCallbackCallbackEvent(TIMLogLevel tIMLogLevel, string log, IntPtr user_data)
        {
            // The log text comes as a managed string here, while most other handlers here read a
            // pointer through MarshalNativeToManaged.
            Console.WriteLine($"OnIMLogCallbackCallbackEvent:" +
                $"tIMLogLevel:{tIMLogLevel};" +
                $"log:{log}");
        }
        private void OnIMFriendAddRequestCallbackEvent(IntPtr jsonFriendProfileUpdateArray, IntPtr user_data)
        {

        }

        private void OnTIMUpdateFriendProfileCallbackEvent(IntPtr jsonFriendProfileUpdateArray, IntPtr user_data)
        {
            // Only logs the update; tIMRelationShipCallabck is not told.
            string jsonStr = MarshalNativeToManaged(jsonFriendProfileUpdateArray);
            Console.WriteLine("OnTIMUpdateFriendProfileCallbackEvent:" + jsonStr);
        }

        private void OnTIMOnAddFriendCallbackEvent(IntPtr jsonIdentifierArray, IntPtr user_data)
        {
            string jsonStr = MarshalNativeToManaged(jsonIdentifierArray);
            // Only logs the added user ids; no callback interface is told.
            Console.WriteLine("OnTIMOnAddFriendCallbackEvent:" + jsonStr);
        }

        private void OnTIMOnDeleteFriendCallbackEvent(IntPtr jsonIdentifierArray, IntPtr user_data)
        {
            string jsonStr = MarshalNativeToManaged(jsonIdentifierArray);
            Console.WriteLine("OnTIMOnAddFriendCallbackEvent:" + jsonStr);
        }

        private void OnIMGroupTipsEventCallbackEvent(IntPtr jsonGroupTipArray, IntPtr user_data)
        {
            string jsonStr = MarshalNativeToManaged(jsonGroupTipArray);
            // Only logs group tip events; no callback interface is told.
            Console.WriteLine("OnIMGroupTipsEventCallbackEvent:" + jsonStr);
        }

        private void OnTIMUserSigExpiredCallbackEvent(IntPtr jsonIdentifierArray, IntPtr user_data)
        {
            string jsonStr = MarshalNativeToManaged(jsonIdentifierArray);
            // Only logs the expiry; no callback interface is told, so callers learn of it only
            // from the console.
            Console.WriteLine("OnTIMUserSigExpiredCallbackEvent:" + jsonStr);
        }

        private void OnIMMsgElemUploadProgressCallbackEvent(IntPtr jsonMsg, uint index, uint cur_size, uint total_size, IntPtr user_data)
        {
            // The index and the sizes are received but not logged; only the message text is
            // written out.
            string jsonStr = MarshalNativeToManaged(jsonMsg);
            Console.WriteLine("OnIMMsgElemUploadProgressCallbackEvent:" + jsonStr);
        }

        private void OnIMMsgRevokeCallbackEvent(IntPtr jsonMsgLocatorArray, IntPtr user_data)
        {
            string jsonStr = MarshalNativeToManaged(jsonMsgLocatorArray);
            // Only logs revoked-message locators; tIMsgCallback is not told.
            Console.WriteLine("OnIMMsgRevokeCallbackEvent:" + jsonStr);
        }

        private void OnIMMsgReadedReceiptCallbackEvent(IntPtr jsonMsgReadedReceiptArray, IntPtr user_data)
        {
            string jsonStr = MarshalNativeToManaged(jsonMsgReadedReceiptArray);
            // Only logs read receipts; no callback interface is told.
            Console.WriteLine("OnIMMsgReadedReceiptCallbackEvent:" + jsonStr);
        }

        /// <summary>
        /// 新消息接收回调
        /// </summary>
        /// <param name="json_msg_array"></param>
        /// <param name="user_data"></param>
        private void OnTIMRecvNewMsgCallbackEvent(IntPtr jsonMsgArray, IntPtr user_data)
        {
            // Registered both for new messages and in the removal slot; a null or empty payload is
            // ignored, and parse or handler exceptions are logged so they do not return into
            // native code.
            string jsonStr = MarshalNativeToManaged(jsonMsgArray);
            if (!string.IsNullOrEmpty(jsonStr))
            {
                try
                {
                    List<Message> msgList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Message>>(jsonStr);
                    tIMsgCallback?.OnTIMRecvNewMsg(msgList);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnTIMRecvNewMsgCallbackEvent:" + ex.Message);
                }
            }
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 拷贝
        /// </summary>
        /// <param name="source"></param>
        /// <param name="sourceOffset"></param>
        /// <param name="target"></param>
        /// <param name="targetOffset"></param>
        /// <param name="count"></param>
        /// <exception cref="ArgumentException"></exception>
        public unsafe static void Copy(byte[] source, int sourceOffset, byte[] target, int targetOffset, int count)
        {
            // Null arrays and negative offsets or count are all reported as ArgumentException,
            // with no parameter name.
            if (source == null || target == null)
            {
                throw new ArgumentException();
            }
            if (sourceOffset < 0 || targetOffset < 0 || count < 0)
            {
                throw new ArgumentException();
            }
            // Subtraction keeps the range check free of overflow. For a source of length 10,
            // offset 8 and count 3, 10 - 8 = 2 is less than 3, so it throws.
            if (source.Length - sourceOffset < count || target.Length - targetOffset < count)
            {
                throw new ArgumentException();
            }
            // Pinning both arrays stops the garbage collector from moving them while the raw
            // pointers are in use.
            fixed (byte* sourceStart = source)
            {
                fixed (byte* targetStart = target)
                {
                    byte* sourcePtr = sourceStart + sourceOffset;
                    byte* targetPtr = targetStart + targetOffset;
                    // Copies one byte per step, so count 0 copies nothing and returns after
                    // pinning.
                    for (int i = 0; i < count; i++)
                    {
                        targetPtr[0] = sourcePtr[0];
                        targetPtr++;
                        sourcePtr++;
                    }
                }
            }
        }

        private static string PtrToString(IntPtr intPtr)
        {
            // Used only for the version string; a zero pointer gives null.
            return Marshal.PtrToStringAnsi(intPtr);
        }
        public string MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Callers tell a zero pointer (null) from an empty native string ("") by this
            // difference.
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }

            // The length is the count of bytes before the first zero byte, so the terminating zero
            // is not copied or decoded.
            var size = GetNativeDataSize(pNativeData);
            if (size == 0)
            {
                return "";
            }
            byte[] buffer = new byte[size];

            // The bytes are copied into a managed buffer first and then decoded as UTF-8, so
            // multi-byte characters are handled, unlike the ANSI decoding in PtrToString.
            Marshal.Copy(pNativeData, buffer, 0, size);
            return System.Text.Encoding.UTF8.GetString(buffer);
        }


        public int GetNativeDataSize(IntPtr ptr)
        {
            // Counts bytes up to the first zero byte. For the bytes 'a', 'b', 0 the loop stops at
            // offset 2 and returns 2; the pointer must not be zero, which MarshalNativeToManaged
            // checks first.
            int i = 0;
            while (Marshal.ReadByte(ptr, i) > 0)
            {
                i += 1;
            }

            return i;
        }
        #endregion
    }
}
