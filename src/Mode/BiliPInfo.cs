/*
 * Settable record for one part of a video. NewC.GetFilePath builds file names from its values, and
 * wrapped in a JJDownInfo it identifies a download task.
 */
namespace Mode
{
    /// <summary>
    /// 分P信息
    /// </summary>
    public class BiliPInfo
    {
        public string Name { get; set; }
        public string PName { get; set; }
        public double P { get; set; }
        public int Av { get; set; }
        public int Cid { get; set; }
        /// <summary>
        /// 文件类型，小写后作为临时文件的扩展名
        /// </summary>
        public string Type { get; set; }
    }
}
