namespace TImSdk
{
    /// <summary>
    /// 群成员信息
    /// </summary>
    public class GroupMemberInfo
    {
    }
}
