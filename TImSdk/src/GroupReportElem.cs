/*
 * Maps a group report notice onto a message element. It holds a report type enum, the group's id
 * and name, and free-form message, user-data and platform strings. The operating user appears as a
 * plain identifier and also as full profile and member records, and each field is tied to a fixed
 * JSON key.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class GroupReportElem : Elem
    {
        [JsonProperty("group_report_elem_report_type")]
        public TIMGroupReportType Group_Report_Elem_Report_Type { get; set; }

        [JsonProperty("group_report_elem_group_id")]
        public string Group_Report_Elem_Group_Id { get; set; }

        [JsonProperty("group_report_elem_group_name")]
        public string Group_Report_Elem_Group_Name { get; set; }

        [JsonProperty("group_report_elem_op_user")]
        public string Group_Report_Elem_Op_User { get; set; }

        [JsonProperty("group_report_elem_msg")]
        public string Group_Report_Elem_Msg { get; set; }

        [JsonProperty("group_report_elem_user_data")]
        public string Group_Report_Elem_User_Data { get; set; }

        /// <summary>
        /// Both nested records stay null when the JSON omits them.
        /// </summary>
        [JsonProperty("group_report_elem_op_user_info")]
        public UserProfile Group_Report_Elem_Op_User_Info { get; set; }

        [JsonProperty("group_report_elem_op_group_memberinfo")]
        public GroupMemberInfo Group_Report_Elem_Op_Group_Memberinfo { get; set; }

        [JsonProperty("group_report_elem_platform")]
        public string Group_Report_Elem_Platform { get; set; }
    }
}
