namespace Mode
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class BiliUserInfo
    {
    }
}
