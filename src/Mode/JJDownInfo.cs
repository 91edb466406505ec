namespace Mode
{
    /// <summary>
    /// 下载任务，DownListInfo 按 Pinfo 的 JSON 匹配任务
    /// </summary>
    public class JJDownInfo
    {
        public BiliPInfo Pinfo { get; set; }
    }
}
