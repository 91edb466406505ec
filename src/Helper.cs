/*
 * Fetches the comment XML for a cid, saves it as UTF-8, then runs an external converter on the
 * saved file and waits for it to finish. Converter errors are swallowed, so success depends only
 * on the download and write.
 */
using System;

namespace Common
{
   
    public static class Helper
    {
        /// <summary>
        /// 创建弹幕库
        /// </summary>
        public static bool DownloadXmlFile(string saveFilePath, int cid)
        {
            string text;
            try
            {

                // The format string receives the protocol as its first argument and the cid as its
                // second.
                string url = string.Format(PublicConfig.DanmuXmlUrl, PublicConfig.HttpProt, cid);
                text = NewC.GET_HTTP(url, "", false);
                System.IO.File.WriteAllText(saveFilePath, text, System.Text.Encoding.UTF8);

                GetAss(saveFilePath);


                return true;
            }
            catch (Exception)


            {
                // Any download or write exception returns false.
                return false;
            }


        }
        /// <summary>
        /// 创建Ass文件
        /// </summary>
        public static void GetAss(string xmlPath)
        {
            try
            {
                var p = new System.Diagnostics.Process();
                p.StartInfo.FileName = PublicConfig.Danmu2AssFilePath;
                // Quotes keep a path with spaces as one argument.
                p.StartInfo.Arguments = " " + '"' + xmlPath + '"';
                p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                p.Start();
                // Blocks until the converter exits, so its output exists on return.
                p.WaitForExit();
                p.Close();
            }
            catch
            {



            }
        }
    }
}
