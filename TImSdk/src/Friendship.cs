/*
 * Maps friend-relation data to the snake_case JSON names the IM SDK uses. This covers profiles,
 * editable profile items, pending requests and their pages, and the parameters to add, respond to
 * and delete friends.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TImSdk
{
    /// <summary>
    /// 好友申请未决信息
    /// </summary>
    public class FriendAddPendency
    {
    }

    /// <summary>
    /// 好友资料更新信息
    /// </summary>
    public class FriendProfileUpdate
    {
    }

    /// <summary>
    /// 好友资料
    /// </summary>
    public class FriendProfile
    {
        [JsonProperty("friend_profile_identifier")]
        public string Friend_Profile_Identifier { get; set; }
    }

    /// <summary>
    /// 好友资料可修改的各个项
    /// </summary>
    public class FriendProfileItem
    {
        [JsonProperty("friend_profile_item_remark")]
        public string Friend_Profile_Item_Remark { get; set; }
    }

    /// <summary>
    /// 拉取好友申请列表的参数
    /// </summary>
    public class FriendshipGetPendencyListParam
    {
        /// <summary>
        /// The start sequence comes first and the pendency type second. Both map to their own JSON
        /// names, so the argument order matters only to callers.
        /// </summary>
        public FriendshipGetPendencyListParam(int seq, TIMFriendPendencyType type)
        {
            Friendship_Get_Pendency_List_Param_Start_Seq = seq;
            Friendship_Get_Pendency_List_Param_Type = type;
        }

        [JsonProperty("friendship_get_pendency_list_param_type")]
        public TIMFriendPendencyType Friendship_Get_Pendency_List_Param_Type { get; set; }

        [JsonProperty("friendship_get_pendency_list_param_start_seq")]
        public int Friendship_Get_Pendency_List_Param_Start_Seq { get; set; }
    }

    /// <summary>
    /// 好友申请列表的一页
    /// </summary>
    public class PendencyPage
    {
        /// <summary>
        /// The page reports its current sequence as an int, the same type as the start sequence in
        /// FriendshipGetPendencyListParam.
        /// </summary>
        [JsonProperty("pendency_page_current_seq")]
        public int Pendency_Page_Current_Seq { get; set; }
    }

    /// <summary>
    /// 添加好友的参数
    /// </summary>
    public class FriendshipAddFriendParam
    {
        [JsonProperty("friendship_add_friend_param_identifier")]
        public string Friendship_Add_Friend_Param_Identifier { get; set; }
    }

    /// <summary>
    /// 处理好友申请的响应
    /// </summary>
    public class FriendRespone
    {
        [JsonProperty("friend_respone_identifier")]
        public string Friend_Respone_Identifier { get; set; }
    }

    /// <summary>
    /// 删除好友的参数
    /// </summary>
    public class FriendshipDeleteFriendParam
    {
        /// <summary>
        /// Takes a list, so one request can name several identifiers. A null list serializes as
        /// JSON null.
        /// </summary>
        [JsonProperty("friendship_delete_friend_param_identifier_array")]
        public List<string> Friendship_Delete_Friend_Param_Identifier_Array { get; set; }
    }
}
