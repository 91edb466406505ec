namespace Mode
{
    /// <summary>
    /// 广告
    /// </summary>
    public class Ad
    {
    }
}
