/*
 * Runs the IM SDK wrapper (the TImSdkService singleton) and the raw ImApis entry points through
 * init, login, conversations, messages, friends, profiles and downloads. Each test checks both the
 * DoTIMResult codes and what ImRecorder captured from the callbacks. Every test class instance
 * binds a fresh recorder to the shared singleton in its constructor, so only that test's callbacks
 * are seen. Results are asserted right after each call, so the tests depend on the callbacks
 * having fired before the call returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Galvivel.Service;
using Galvivel.TIMSdk;
using TImSdk;
using Xunit;

namespace Galvivel.Tests
{
    /// <summary>
    /// Records what the IM callbacks receive, as a client's handlers would.
    /// </summary>
    public class ImRecorder : ITIMKickedOfflineCallabck, ITIMConvCallback, ITIMsgCallback, ITIMLoginCallabck,
        ITIMRelationShipCallabck, ITIMProfileCallback, ITimDownLoadCallBack
    {
        /// <summary>
        /// Counts kicked-offline notifications; the login test expects it to stay 0 when the same
        /// user logs in again and to reach 1 when another user logs in.
        /// </summary>
        public int Kicked;
        public List<uint> LoginCodes = new List<uint>();
        public List<ConvInfo> Created = new List<ConvInfo>();
        public List<string> ConvEvents = new List<string>();
        /// <summary>
        /// Replaced, not appended, on each list callback, so after a second listing it shows only
        /// the latest local conversation list.
        /// </summary>
        public List<ConvInfo> LocalConvs;
        public List<Message> Received = new List<Message>();
        public List<Message> History;
        public List<FriendProfile> Friends;
        public PendencyPage Pendency;
        public List<UserProfile> Profiles;
        public int Module;
        public string Downloaded;

        public void OnTIMKickedOfflineNotifyEvent() => Kicked++;
        public void OnTIMLoginCallback(uint code, string desc) => LoginCodes.Add(code);
        public void OnIMConvCreateCallBack(ConvInfo convInfo) => Created.Add(convInfo);
        /// <summary>
        /// Stores one "event:convId" string per conversation using the enum name, e.g.
        /// "kTIMConvEvent_Add:conv-a" for an add event on conv-a.
        /// </summary>
        public void OnNewConvNotify(TIMConvEvent tIMConvEvent, List<ConvInfo> convInfos) => ConvEvents.AddRange(convInfos.Select(c => tIMConvEvent + ":" + c.Conv_Id));
        public void OnLocalConvList(List<ConvInfo> convInfos) => LocalConvs = convInfos;
        public void OnTIMRecvNewMsg(List<Message> messages) => Received.AddRange(messages);
        public void OnTIMMsgGetMsgList(List<Message> messages) => History = messages;
        public void OnTIMFriendshipGetFriendProfileList(List<FriendProfile> friendProfiles) => Friends = friendProfiles;
        public void OnTIMFriendshipGetPendencyList(PendencyPage pendencyPage) => Pendency = pendencyPage;
        public void GetUserProfileList(List<UserProfile> userProfiles, int module) { Profiles = userProfiles; Module = module; }
        /// <summary>
        /// Packs the three callback arguments into one string, e.g. id 123456789012, file type and
        /// conv-x give "123456789012|kTIMDownload_File|conv-x".
        /// </summary>
        public void DownloadComplate(long id, TIMDownloadType type, string convId) => Downloaded = $"{id}|{type}|{convId}";
    }

    public class ImSdkTests
    {
        /// <summary>
        /// The SDK is one shared instance, so login state and data left by one test can still be
        /// there in the next.
        /// </summary>
        private readonly TImSdkService sdk = TImSdkService.GetInstance;
        private readonly ImRecorder rec = new ImRecorder();

        public ImSdkTests()
        {
            // Each of the seven callback slots is pointed at this test's recorder, replacing
            // whatever an earlier test instance set.
            sdk.tIMKickedOfflineCallabck = rec;
            sdk.tIMConvCallback = rec;
            sdk.tIMsgCallback = rec;
            sdk.tIMLoginCallabck = rec;
            sdk.tIMRelationShipCallabck = rec;
            sdk.tIMProfileCallback = rec;
            sdk.timDownLoadCallBack = rec;
        }

        private void InitAndLogin(string user)
        {
            // The signature passed is "sig-" plus the user name, and both steps must return code 0
            // before the test goes on.
            Assert.Equal(0, sdk.InitTImSdk(1400000000).Code);
            Assert.Equal(0, sdk.Login(user, "sig-" + user).Code);
        }

        [Fact]
        public void InitAnswersSuccessAndTheVersion()
        {
            DoTIMResult result = sdk.InitTImSdk(1400000000);

            Assert.Equal(0, result.Code);
            Assert.Equal("成功", result.Message);
            // The version string is whatever the loaded library reports, read here through the
            // wrapper.
            Assert.Equal("1.0.0-standin", sdk.GetTIMGetSDKVersion());

            // A config file set later is the one the next init applies.
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "{\"tIMSetConfig\":{\"kTIMSetConfigUserDefineData\":\"from-file\"}}");
            // Console output is captured because the only sign of which config was applied is what
            // the init prints.
            var console = new StringWriter();
            TextWriter standard = Console.Out;
            Console.SetOut(console);
            sdk.SetConfigJsonPath(config);
            sdk.InitTImSdk(1400000000);
            // Console.Out is put back before the assertion, so a failing check does not leave
            // later output redirected.
            Console.SetOut(standard);
            Assert.Contains("\"kTIMSetConfigUserDefineData\":\"from-file\"", console.ToString());
        }

        [Fact]
        public void LoginLogoutAndKickedOffline()
        {
            // Init followed by logout starts the test logged out, whatever the shared SDK was left
            // in.
            sdk.InitTImSdk(1400000000);
            sdk.TIMLogout();
            // Codes are cleared after that logout, so only the calls below are counted.
            rec.LoginCodes.Clear();
            Assert.Equal(0, sdk.Login("lena", "sig").Code);
            // A second login as the same user still returns 0 and, as the next assertion shows,
            // kicks nobody.
            Assert.Equal(0, sdk.Login("lena", "sig").Code);
            Assert.Equal(0, rec.Kicked);

            Assert.Equal(0, sdk.Login("otto", "sig").Code);
            Assert.Equal(1, rec.Kicked);
            Assert.Equal(0, sdk.TIMLogout().Code);
            // Four zero codes: three logins plus the logout, which reports through the same login
            // callback.
            Assert.Equal(new uint[] { 0, 0, 0, 0 }, rec.LoginCodes);
            // An empty user name is refused with -4.
            Assert.Equal(-4, sdk.Login("", "sig").Code);
        }

        [Fact]
        public void ConversationsAreCreatedListedAndDeleted()
        {
            InitAndLogin("conv-user");
            sdk.IMConvCreate("conv-a", TIMConvType.kTIMConv_C2C);
            sdk.IMConvCreate("conv-b", TIMConvType.kTIMConv_Group);

            // Contains rather than an exact list lets the local list hold other conversations as
            // well.
            Assert.Equal(0, sdk.TIMConvGetLocalConvList().Code);
            Assert.Contains(rec.LocalConvs, c => c.Conv_Id == "conv-a" && c.Conv_Type == TIMConvType.kTIMConv_C2C);
            Assert.Contains(rec.LocalConvs, c => c.Conv_Id == "conv-b" && c.Conv_Type == TIMConvType.kTIMConv_Group);
            // Created holds only the two creations from this test, in call order, because the
            // recorder is new.
            Assert.Equal(new[] { "conv-a", "conv-b" }, rec.Created.Select(c => c.Conv_Id));

            Assert.Equal(0, sdk.TIMConvDelete("conv-a", TIMConvType.kTIMConv_C2C).Code);
            sdk.TIMConvGetLocalConvList();
            Assert.DoesNotContain(rec.LocalConvs, c => c.Conv_Id == "conv-a");
            // Deleting conv-a adds a Del event after the two Add events, in that order.
            Assert.Equal(new[] { "kTIMConvEvent_Add:conv-a", "kTIMConvEvent_Add:conv-b", "kTIMConvEvent_Del:conv-a" }, rec.ConvEvents);
        }

        [Fact]
        public void MessagesSentToSelfAreReceivedAndKept()
        {
            sdk.InitTImSdk(1400000000);
            sdk.TIMLogout();
            DoTIMResult notLoggedIn = sdk.TIMMsgSendTextMsg("me", TIMConvType.kTIMConv_C2C, "x");
            // Sending while logged out returns -2 together with the fixed not-logged-in text
            // checked below.
            Assert.Equal(-2, notLoggedIn.Code);
            Assert.Equal("用户未登录", notLoggedIn.Message);

            InitAndLogin("me");
            Assert.Equal(0, sdk.TIMMsgSendTextMsg("me", TIMConvType.kTIMConv_C2C, "你好 hello").Code);
            // Every received copy carries the same text element, including the mixed-script
            // content.
            Assert.All(rec.Received, m => Assert.Equal("你好 hello", Assert.IsType<TextElem>(m.Message_Elem_Array[0]).Text_Elem_Content));
            Assert.Equal(2, rec.Received.Count); // the send answer and the new-message event
            // The sound, image and video sends are not checked here; the history below shows what
            // they stored.
            sdk.TIMMsgSendSoundMsg("me", TIMConvType.kTIMConv_C2C, "a.amr", 10, 3);
            sdk.TIMMsgSendImageMsg("me", TIMConvType.kTIMConv_C2C, "a.png");
            sdk.TIMMsgSendViedoMsg("me", TIMConvType.kTIMConv_C2C, "v.jpg", 4, 3, 12, "v.mp4", 99, 5, "mp4");

            // A count of 20 is more than the four messages sent, so the whole conversation comes
            // back in one page.
            Assert.Equal(0, sdk.TIMMsgGetMsgList("me", TIMConvType.kTIMConv_C2C, new MsgGetMsgListParam { Msg_Getmsglist_Param_Count = 20 }).Code);
            // The exact type sequence shows history is returned in send order: text, sound, image,
            // video.
            Assert.Equal(new[] { typeof(TextElem), typeof(SoundElem), typeof(ImageElem), typeof(VideoElem) },
                rec.History.Select(m => m.Message_Elem_Array[0].GetType()));
            SoundElem sound = (SoundElem)rec.History[1].Message_Elem_Array[0];
            // The sound element keeps the two numbers passed to the send, 10 and 3, as file size
            // and file time.
            Assert.Equal((10, 3), (sound.Sound_Elem_File_Size, sound.Sound_Elem_File_Time));
            Assert.Equal("a.png", ((ImageElem)rec.History[2].Message_Elem_Array[0]).Image_Elem_Orig_Path);
            Assert.Equal("v.mp4", ((VideoElem)rec.History[3].Message_Elem_Array[0]).Video_Elem_Video_Path);
            // Reporting read with a null message is only called, not checked, so the test requires
            // just that it does not throw.
            sdk.TIMMsgReportReaded("me", TIMConvType.kTIMConv_C2C, null);
        }

        [Fact]
        public void FriendsAreAddedListedAndDeleted()
        {
            InitAndLogin("friendly");
            sdk.TIMFriendshipAddFriend(new FriendshipAddFriendParam { Friendship_Add_Friend_Param_Identifier = "amy" });
            sdk.TIMFriendshipAddFriend(new FriendshipAddFriendParam { Friendship_Add_Friend_Param_Identifier = "ben" });
            sdk.TIMFriendshipGetFriendProfileList();
            // Sorted first because the order of the friend list is not part of what is checked.
            Assert.Equal(new[] { "amy", "ben" }, rec.Friends.Select(f => f.Friend_Profile_Identifier).OrderBy(x => x));

            Assert.Equal(0, sdk.TIMFriendshipModifyFriendProfile("amy", new FriendProfileItem { Friend_Profile_Item_Remark = "A" }).Code);
            // The list after the deletion holds only ben, so handling this request for cat added
            // no friend.
            Assert.Equal(0, sdk.TIMFriendshipHandleFriendAddRequest(new FriendRespone { Friend_Respone_Identifier = "cat" }).Code);
            sdk.TIMFriendshipDeleteFriend(new FriendshipDeleteFriendParam { Friendship_Delete_Friend_Param_Identifier_Array = new List<string> { "amy" } });
            sdk.TIMFriendshipGetFriendProfileList();
            Assert.Equal(new[] { "ben" }, rec.Friends.Select(f => f.Friend_Profile_Identifier));

            Assert.Equal(0, sdk.TIMFriendshipGetPendencyList(7).Code);
            // The pendency page echoes the start sequence 7 that was passed in.
            Assert.Equal(7, rec.Pendency.Pendency_Page_Current_Seq);
            // Deleting ben leaves this account with no friends after the test.
            sdk.TIMFriendshipDeleteFriend(new FriendshipDeleteFriendParam { Friendship_Delete_Friend_Param_Identifier_Array = new List<string> { "ben" } });
        }

        [Fact]
        public void ProfilesAreFetchedWithTheModuleAndSelfModified()
        {
            InitAndLogin("prof");
            Assert.Equal(0, sdk.TIMProfileGetUserProfileList(new[] { "u1", "u2" }, true, 42).Code);

            // Profiles come back for exactly the requested ids, in request order.
            Assert.Equal(new[] { "u1", "u2" }, rec.Profiles.Select(p => p.User_Profile_Identifier));
            // The module number 42 passes unchanged to the callback's second argument.
            Assert.Equal(42, rec.Module);
            // Both ModifySelfUserProfile overloads are exercised: one with a number, one with a
            // field-name dictionary.
            Assert.Equal(0, sdk.TIMProfileModifySelfUserProfile(1).Code);
            Assert.Equal(0, sdk.TIMProfileModifySelfUserProfile(new Dictionary<string, object> { { "user_profile_item_nick_name", "P" } }).Code);
        }

        [Fact]
        public void DownloadArrivesWholeAndIsReported()
        {
            InitAndLogin("dl");
            string source = Path.GetTempFileName();
            string target = source + ".copy";
            // 100000 bytes counting 0 to 255 over and over, so any reordered or missing chunk
            // changes the comparison.
            byte[] data = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(source, data);

            // The URL is a local file path here, and the download copies that file to the target
            // path.
            var param = new DownloadElemParam { Msg_Download_Elem_Param_Type = TIMDownloadType.kTIMDownload_File, Msg_Download_Elem_Param_Url = source };
            Assert.Equal(0, sdk.TIMMsgDownloadElemToPath(123456789012, param, target, "conv-x").Code);

            Assert.Equal(data, File.ReadAllBytes(target));
            Assert.Equal("123456789012|kTIMDownload_File|conv-x", rec.Downloaded);
            // Cleared so the next assertion can show that the failed download reported nothing.
            rec.Downloaded = null;
            param.Msg_Download_Elem_Param_Url = source + ".missing";
            // The source no longer exists; the result code is not checked, only that the
            // completion callback stays silent.
            sdk.TIMMsgDownloadElemToPath(1, param, target, "conv-x");
            Assert.Null(rec.Downloaded);
        }

        /// <summary>
        /// Static so the list outlives this test instance, as the delegate below needs.
        /// </summary>
        private static readonly List<string> rawReceived = new List<string>();
        // Kept in a static field: the native library holds its pointer after the test.
        private static readonly ImApis.DelegateTIMRecvNewMsgCallback rawCallback = (json, userData) => rawReceived.Add(json);

        [Fact]
        public void RawApisDeliverASelfSentMessage()
        {
            Assert.Equal(0, ImApis.TIMInit(1400000000, "{}"));
            Assert.Equal(0, ImApis.TIMLogin("raw", "sig", IntPtr.Zero));
            // The delegate is turned into a native function pointer and registered as the receiver
            // for new messages.
            ImApis.TIMAddRecvNewMsgCallback(Marshal.GetFunctionPointerForDelegate(rawCallback), IntPtr.Zero);

            // A single text element of type 0, with mixed-script content to check UTF-8 handling.
            string json = "{\"message_elem_array\":[{\"elem_type\":0,\"text_elem_content\":\"原生 raw\"}]}";
            Assert.Equal(0, ImApis.TIMMsgSendNewMsg("raw", TIMConvType.kTIMConv_C2C, json, IntPtr.Zero, IntPtr.Zero));

            // Exactly one callback, whose JSON is the sent message wrapped in an array.
            Assert.Equal("[" + json + "]", Assert.Single(rawReceived));
            // The native version is a pointer to a UTF-8 string and is read with PtrToStringUTF8.
            Assert.Equal("1.0.0-standin", Marshal.PtrToStringUTF8(ImApis.TIMGetSDKVersion()));
        }
    }
}
