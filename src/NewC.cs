/*
 * Static helpers for HTTP GET/POST and file downloads, marker-based substring extraction, MD5
 * hashing and 3DES string encryption, file name and path building, disk sizes, and WPF/GDI+ image
 * conversion. Most public methods swallow their exceptions and return a sentinel instead: empty
 * string, 0, false, null or int.MaxValue. Callers must test for those values rather than catch.
 * Many methods read shared settings from PublicConfig (user agent, key, directories, ffmpeg
 * checksum) and PublicVar, so those values must be in place before they run. The only mutable
 * state kept here is the content-length cache that GetFileLength fills and reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using Mode;
using System.Security.Permissions;
using System.Security.AccessControl;
using RestSharp;
using Newtonsoft.Json;
using System.Diagnostics.Contracts;
using System.Data;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Web;
namespace Common
{
    public static class NewC
    {
        /// <summary>
        /// Maps a URL's LocalPath (path only, no host or query) to the Content-Length that
        /// GetFileLength last fetched. Entries are never removed, and failed lookups are not
        /// stored, so they are retried on the next call.
        /// </summary>
        private static Dictionary<string, long> FileLengthCache = new Dictionary<string, long>();

        /// <summary>
        /// HTTPGET方式请求数据
        /// </summary>
        /// <param name="url">URL地址</param>
        /// <param name="retError">HTTP如果是报错，是否回调错误提示</param>
        public static string GET_HTTP(string url, string cookie = "", bool retError = false)
        {
            // The start time is taken before the try so the finally block can log elapsed seconds
            // whether the request returned or threw.
            var time = DateTime.Now;
            try
            {
                return GETHTTPMethod(url, cookie);
            }
            catch (System.Exception ex)
            {
                string str = ex.ToString();
                if (retError)
                {
                    return "error://GET_HTTP" + str;
                }
                return string.Empty;
            }
            finally
            {
                // Runs after both return paths, so timing is logged even for failed requests when
                // PublicConfig.Debug is on.
                if (PublicConfig.Debug)
                {
                    System.Diagnostics.Debug.WriteLine(string.Format("访问完成 - URL:{0},耗时:{1}秒", url, (DateTime.Now - time).TotalSeconds));


                }
            }
        }
        /// <summary>
        /// HTTPPOST方式请求数据
        /// </summary>
        /// <param name="url">URL地址</param>
        /// <param name="PostData">POST表单数据</param>
        /// <param name="Cookie">Cookie</param>
        /// <param name="retError">HTTP如果是报错，是否回调错误提示</param>
        public static string POST_HTTP(string url, string PostData, string Cookie, bool retError)
        {
            try
            {
                return PostHTTPMethod(url, PostData, Cookie);
            }
            catch (System.Exception ex)
            {
                string str = ex.ToString();
                if (retError)
                {
                    return "error://GET_HTTP" + str;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Builds a RestSharp GET with 15-second timeouts and returns the body text. Exceptions
        /// thrown here, such as a malformed url rejected by new Uri, reach GET_HTTP's catch.
        /// </summary>
        private static string GETHTTPMethod(string url, string cookie)
        {
            var uri = new Uri(url);
            RestClient client = new RestClient(url);
            client.UserAgent = PublicConfig.HTTP_UserAgent;
            client.ReadWriteTimeout = 15000;
            client.Timeout = 15000;
            var request = new RestRequest(Method.GET);
            //优化明文数据写入到header头里面
            request.AddHeader("Accept-Encoding", "gzip,deflate,sdch");
            // uri.Authority is the host plus the port when the port is not the scheme's default,
            // e.g. "example.com:8080".
            request.AddHeader("Host", uri.Authority);
            // The cookie string is split like a Cookie header, so "a=1; b=2" gives the pairs
            // ("a","1") and ("b","2") after trimming. A piece without '=' throws on cookieValue[1]
            // and is skipped by the empty catch; this includes the single empty piece produced by
            // the default "". A value containing '=' keeps only the text before its next '='.
            string[] array = cookie.Split(';');
            foreach (var c in array)
            {
                try
                {
                    var cookieValue = c.Split('=');
                    //这里是过滤掉path选项用的
                    if (cookieValue[0].Contains("path")) continue;
                    request.AddCookie(cookieValue[0].Trim(), cookieValue[1].Trim());
                }
                catch { }
            }
            // Only Content is read, so the status code is never checked and an error page body is
            // returned like any other.
            return client.Execute(request).Content;
        } /// <summary>
          /// POST方式获取数据
          /// </summary>
          /// <param name="url"></param>
          /// <param name="PostData"></param>
          /// <param name="Cookie"></param>
          /// <returns></returns>
        private static string PostHTTPMethod(string url, string PostData, string Cookie)
        {
            // Unlike the GET path, this client gets no user agent or timeouts, and cookies whose
            // names contain "path" are sent as well.
            RestClient client = new RestClient(url);
            var request = new RestRequest(Method.POST);
            //优化明文数据写入到header头里面
            request.AddHeader("Referer", "application/x-www-form-urlencoded");
            request.AddHeader("Accept-Encoding", "gzip,deflate,sdch");
            string[] array = Cookie.Split(';');
            foreach (var c in array)
            {
                try
                {
                    var cookieValue = c.Split('=');

                    request.AddCookie(cookieValue[0].Trim(), cookieValue[1].Trim());
                }
                catch { }
            }
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the body's
            // content type. PostData is therefore sent verbatim as a form body and must already be
            // URL-encoded, e.g. "a=1&b=2".
            request.AddParameter("application/x-www-form-urlencoded", PostData, ParameterType.RequestBody);
            return client.Execute(request).Content;
        }
        /// <summary>
        /// Returns the text from the first tou to the first wei after it; any failure returns "".
        /// Wrapping the data in "^...$" makes an empty tou mean "from the start" and an empty wei
        /// mean "to the end". pd true keeps the markers in the result, and weiyi adds that many
        /// characters past the end of wei.
        /// </summary>
        public static string GetString(string shuju, string tou, string wei, bool pd, int weiyi = 0)
        {
            #region Exceptions
            try
            {
                string str;
                if (tou == "") tou = "^";
                if (wei == "") wei = "$";
                shuju = "^" + shuju + "$";
                // Example: data "abc[x]def" with tou "[" becomes "^abc[x]def$"; IndexOf("[") is 4,
                // so str1 is "[x]def$". If tou is absent, IndexOf returns -1, Substring throws,
                // and the catch returns "".
                string str1 = shuju.Substring(shuju.IndexOf(tou, StringComparison.Ordinal), shuju.Length - shuju.IndexOf(tou, StringComparison.Ordinal));
                // Keeps str1 up to and including the first wei, plus weiyi extra characters. In
                // the example, IndexOf("]") is 2, so the length is 2+0+1 = 3, giving "[x]"; weiyi
                // 2 would give "[x]de". If wei is absent, IndexOf is -1 and the cut is weiyi +
                // wei.Length - 1 characters long.
                str = str1.Substring(0, str1.IndexOf(wei, StringComparison.Ordinal) + weiyi + wei.Length);
                if (!pd)
                {
                    // The longer marker is removed first so a shorter marker contained in it
                    // cannot split it. In the example both markers are one character, so "[" and
                    // then "]" are removed, leaving "x". Replace removes every occurrence, so
                    // copies of the markers inside the extracted text go too.
                    if (tou.Length < wei.Length)
                    {
                        str = str.Replace(wei, "").Replace(tou, "").Trim();
                    }
                    else
                    {
                        str = str.Replace(tou, "").Replace(wei, "").Trim();
                    }
                }
                // Strips the sentinels added above; any literal '^' or '$' in the extracted text
                // is removed as well.
                return str.Replace("$", "").Replace("^", "");
            }
            catch
            {
                return "";
            }
            #endregion
        }
        /// <summary>
        /// Same extraction as GetString, except that it starts at the last tou and ends at the
        /// first wei after it. With data "&lt;b&gt;1&lt;/b&gt;&lt;b&gt;2&lt;/b&gt;", tou
        /// "&lt;b&gt;", wei "&lt;/b&gt;", pd false and weiyi 0, str1 is "&lt;b&gt;2&lt;/b&gt;$".
        /// The cut is "&lt;b&gt;2&lt;/b&gt;", and removing "&lt;/b&gt;" then "&lt;b&gt;" gives "2".
        /// </summary>
        public static string GetLastString(string data, string tou, string wei, bool pd, int weiyi)
        {
            #region Exceptions
            try
            {
                string str;
                if (tou == "") tou = "^";
                if (wei == "") wei = "$";
                data = "^" + data + "$";
                string str1 = data.Substring(data.LastIndexOf(tou, StringComparison.Ordinal), data.Length - data.LastIndexOf(tou, StringComparison.Ordinal));
                str = str1.Substring(0, str1.IndexOf(wei, StringComparison.Ordinal) + weiyi + wei.Length);
                if (!pd)
                {
                    if (tou.Length < wei.Length)
                    {
                        str = str.Replace(wei, "").Replace(tou, "").Trim();
                    }
                    else
                    {
                        str = str.Replace(tou, "").Replace(wei, "").Trim();
                    }
                }
                return str.Replace("$", "").Replace("^", "");
            }
            catch
            {
                return "";
            }
            #endregion
        }

        /// <summary>
        /// 日期转化为UNIX时间戳
        /// </summary>
        /// <param name="time">日期</param>
        /// <returns>UNIX时间戳</returns>
        public static int ConvertDateTimeInt(DateTime time)
        {
            // time is taken as local time and compared with the epoch converted to local time. In
            // UTC+8 the epoch becomes 1970-01-01 08:00, so a local time of 08:00:10 on that day
            // yields 10. Dates beyond early 2038 exceed the int range.
            DateTime toVaildDate = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); //转换为Unix时间戳并转换为本地时间
            TimeSpan toNow = time.Subtract(toVaildDate);
            return (int)toNow.TotalSeconds;
        }

        /// <summary>
        /// 时间戳转换
        /// </summary>
        /// <param name="timeStamp">时间戳</param>
        /// <returns>DateTime格式日期</returns>
        public static DateTime GetTime(string timeStamp)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); //当地时区
            // Appending seven zeros multiplies the seconds by 10,000,000, the number of 100-ns
            // ticks per second. For example, "10" becomes 100000000 ticks, which is 10 seconds
            // after the local epoch. Non-numeric input throws to the caller.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime); //转换为时间刻度
            DateTime Then = dtStart.Add(toNow); //得到转换后的时间
            return Then;
        }

        /// <summary>
        /// 获取文件版本号
        /// </summary>
        /// <returns></returns>
        public static int GetVer(string FilePath)
        {

            try
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(FilePath);
                // Major and minor parts are joined as text, so version 2.5 gives "25" and then 25;
                // build and revision parts are ignored.
                string str = fvi.FileMajorPart + "" + fvi.FileMinorPart;

                return Convert.ToInt32(str);
            }
            catch
            {
                return int.MaxValue;//如果取不到版本号，则设置为最大值，这样文件不会被替换掉
            }
        }
        /// <summary>
        /// 返回一个字符串 MD5 的值
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName, bool retError = false)
        {
            // The result is 32 lowercase hex characters. With retError false, any failure such as
            // a missing or locked file returns string.Empty. With retError true, the exception
            // filter does not match and the exception reaches the caller.
            try
            {
                System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch when (!retError)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 返回一个字符串 MD5 的值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetMd5(string str, bool code)
        {
            // code true returns the 16 characters starting at index 8 of the 32-character
            // uppercase digest, which is its middle half; false returns all 32.
            return code ? ToMD5(str).ToUpper().Substring(8, 16) : ToMD5(str).ToUpper();
        }

        // ReSharper disable once InconsistentNaming
        private static string ToMD5(string s)
        {
            //获取需要生成MD5格式的原始字符串
            byte[] byteOriginal = Encoding.GetEncoding("utf-8").GetBytes(s);
            // The input is hashed as UTF-8 bytes, and the digest is written as lowercase hex, two
            // characters per byte.
            var md5 = new MD5CryptoServiceProvider();
            //生成MD5格式的字符串
            byte[] byteNew = md5.ComputeHash(byteOriginal);
            return byteNew.Aggregate(string.Empty, (current, t) => current + t.ToString("x2"));
        }
        /// <summary>
        /// Kills every process whose name contains Name, ignoring case, so "note" also matches
        /// "notepad" and an empty Name matches every process. Failures on single processes, such as
        /// access denied or already exited, are ignored and the loop goes on.
        /// </summary>
        public static void KillProcess(string Name)
        {
            Process[] pProcess = Process.GetProcesses();
            for (int i = 0; i < pProcess.Length; i++)
            {
                Process tempProcess = pProcess[i];
                try
                {
                    if (tempProcess.ProcessName.ToLower().Contains(Name.ToLower()))
                    {
                        tempProcess.Kill();
                    }
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// 发送日志数据
        /// </summary>
        /// <param name="Av"></param>
        /// <param name="P"></param>
        /// <param name="Type">0 开始，1中，2结束</param>
        /// <param name="Data"></param>
        public static void SetLog(int Av, double P, int Type, string Data)
        {
            // A log that still can't be written after three tries is dropped, so the caller goes on.
            for (int tries = 0; tries < 3 && !PublicVar.IsExit; tries++)
            {
                try
                {
                    // Each (Av, Type, P) combination gets its own file in a Log folder beside the
                    // executable, e.g. av123_0_1.txt. Each entry is appended on a new line and
                    // starts with the local timestamp.
                    string PathLog = System.Windows.Forms.Application.StartupPath + "\\Log\\";
                    if (!Directory.Exists(PathLog)) Directory.CreateDirectory(PathLog);
                    string Path = PathLog + string.Format("av{0}_{1}_{2}.txt", Av, Type, P);
                    File.AppendAllText(Path, string.Format("{0}{1}：状态：{2}", Environment.NewLine, DateTime.Now, Data));
                    break;
                }
                catch
                {

                }
                // Reached only after a failed write, because a successful write breaks out first.
                // The loop also stops early once PublicVar.IsExit is set.
                Thread.Sleep(1000);
            }

        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="maxError">最大错误次数，超出此次数后将不再重试</param>
        /// <param name="errorSleepTime">发生错误后处理完成等待时间</param>
        /// <returns>是否下载成功</returns>
        public static bool DownFile(string url, string filePath, int maxError = 0, int errorSleepTime = 0)
        {
            #region Exceptions
            int ErrorNum = 0;
            // The target directory is created first so both the ".temp" file and the final file
            // can be written.
            CheckDownloadDir(filePath);

            #region 方法

            // ErrorNum counts failures against a <= test, so maxError 2 allows three attempts
            // (ErrorNum 0, 1, 2) and the default 0 allows one.
            while (ErrorNum <= maxError)
            {
                try
                {
                    var httpReq = (HttpWebRequest)WebRequest.Create(url);
                    httpReq.Method = "GET";
                    httpReq.Headers.Set("Accept-Language", PublicConfig.Accept_Language);
                    httpReq.UserAgent = PublicConfig.HTTP_UserAgent;
                    // The URL itself is sent as Referer. Each attempt gets a fresh, empty
                    // CookieContainer, so no cookies carry over between attempts.
                    httpReq.Referer = url;
                    httpReq.CookieContainer = new CookieContainer();
                    // The 120000 ms ReadWriteTimeout limits each stalled read or write, not the
                    // whole download.
                    httpReq.ReadWriteTimeout = 120000;
                    using (var httpResp = (HttpWebResponse)httpReq.GetResponse())
                    using (FileStream fs = new FileStream(filePath + ".temp", File.Exists(filePath + ".temp") ? FileMode.Truncate : FileMode.Create))
                    {
                        Stream stream = httpResp.GetResponseStream();
                        byte[] buffer = new byte[10240];
                        if (stream != null)
                        {
                            // Copies in 10240-byte chunks until Read returns 0 at the end of the
                            // stream.
                            int i = stream.Read(buffer, 0, buffer.Length);
                            while (i > 0)
                            {
                                fs.Write(buffer, 0, i);
                                i = stream.Read(buffer, 0, buffer.Length);
                            }
                        }
                        fs.Close();
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        httpResp.Close();
                        httpReq.Abort();
                    }
                    // The target is replaced only after the whole body has been written, so a
                    // failed attempt leaves any existing file untouched. Copy with overwrite
                    // followed by Delete moves the temp file into place.
                    File.Copy(filePath + ".temp", filePath, true);
                    File.Delete(filePath + ".temp");
                    return true;
                }
                catch
                {
                    // Any exception counts as a failure, including an HTTP error status, a timeout
                    // or an IO error. The thread then sleeps errorSleepTime ms (default 0) before
                    // the next attempt.
                    ErrorNum++;
                    Thread.Sleep(errorSleepTime);
                }
            }
            return false;
            #endregion


            #endregion

        }
        /// <summary>
        /// 简体Unicode字符串转GB2312
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToGB2312(string str)
        {
            #region Exceptions

            // Replaces numeric HTML entities with the characters they number. For "&#20013;",
            // 20013 is 0x4E2D, which gives the bytes 2D 4E low byte first; Encoding.Unicode
            // (UTF-16LE) reads those as "中". Only the low 16 bits of the number are used.
            MatchCollection mc = Regex.Matches(str, @"&#(\d+);", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            byte[] buf = new byte[2];
            foreach (Match ma in mc)
            {

                int code = int.Parse(ma.Groups[1].Value);
                buf[0] = (byte)(code & 0xFF);
                buf[1] = (byte)(code >> 8);
                // Replace swaps every copy of the same entity at once, so later matches of an
                // entity already replaced change nothing.
                str = str.Replace(ma.ToString(), Encoding.Unicode.GetString(buf));
            }
            return str.Replace("&#65533;", string.Empty);
            #endregion


        }

        /// <summary>
        /// 获取网页跳转地址
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static string Get302Url(string Url)
        {
            #region Exceptions
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(Url);
                request.Referer = Url;
                // With redirects off, a 3xx response is returned as is, so its Location header can
                // be read. A response without Location gives "". Exceptions, including the ones
                // GetResponse throws for 4xx/5xx statuses, also give "".
                request.AllowAutoRedirect = false;
                using (WebResponse response = request.GetResponse())
                {
                    var str = response.Headers["Location"];
                    return str ?? string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
            #endregion

        }

        #region MD5加密

        /// <summary>
        /// 计算字节数组的 Hash 值
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        // ReSharper disable once InconsistentNaming
        public static byte[] MakeMD5(byte[] original)
        {
            // The 16-byte digest is a valid two-key 3DES key length, and every key used by the
            // 3DES methods passes through here. Keys of any length therefore work.
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            byte[] keyhash = hashmd5.ComputeHash(original);
            hashmd5 = null;
            return keyhash;
        }
        #endregion

        #region 3DS加密

        /// <summary>
        /// 3DES 加密
        /// </summary>
        /// <param name="original">明文</param>
        /// <param name="key">密钥</param>
        /// <returns>密文</returns>
        public static byte[] Encrypt(byte[] original, byte[] key)
        {
            // The key is the MD5 of the given bytes, and ECB mode uses no IV. The provider's
            // default PKCS7 padding rounds output up to whole 8-byte blocks, so 5 plaintext bytes
            // give 8 and 8 give 16.
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            des.Key = MakeMD5(key);
            des.Mode = CipherMode.ECB;
            return des.CreateEncryptor().TransformFinalBlock(original, 0, original.Length);
        }
        #endregion

        #region 3DS解密

        /// <summary>
        /// 3DES 解密
        /// </summary>
        /// <param name="encrypted">密文</param>
        /// <param name="key">密钥</param>
        /// <returns>明文</returns>
        public static byte[] Decrypt(byte[] encrypted, byte[] key)
        {
            // Applies the same MD5 key derivation and ECB mode as Encrypt(byte[], byte[]), so the
            // two are inverses only when given the same key bytes. A wrong key or damaged data
            // usually fails the padding check and throws.
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            des.Key = MakeMD5(key);
            des.Mode = CipherMode.ECB;
            return des.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
        }
        #endregion

        #region DES加密解密

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="original">明文</param>
        /// <returns>密文</returns>
        public static byte[] Encrypt(byte[] original)
        {
            // The configured key's bytes come from Encoding.Default, the same way the string
            // overloads derive key bytes, so both paths produce the same 3DES key.
            byte[] key = Encoding.Default.GetBytes(PublicConfig.DesKey);
            return Encrypt(original, key);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="encrypted">密文</param>
        /// <returns>明文</returns>
        public static byte[] Decrypt(byte[] encrypted)
        {
            byte[] key = Encoding.Default.GetBytes(PublicConfig.DesKey);
            return Decrypt(encrypted, key);
        }
        /// <summary>
        /// 加密函数
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static string Encrypt(string original)
        {
            try
            {
                // Returns Base64 ciphertext made with PublicConfig.DesKey, or string.Empty if
                // anything fails.
                return Encrypt(original, PublicConfig.DesKey);
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 解密函数
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static string Decrypt(string original)
        {
            // Decodes the plaintext with Encoding.Default, which matches Encrypt(string), since
            // that method also encodes with Encoding.Default.
            return Decrypt(original, PublicConfig.DesKey, Encoding.Default);
        }


        public static string Decrypt(string original, string key)
        {
            return Decrypt(original, key, Encoding.Default);
        }

        /// <summary>
        /// For plaintext whose bytes were produced by another encoding; the key is still read with
        /// Encoding.Default.
        /// </summary>
        public static string Decrypt(string original, Encoding encoding)
        {
            return Decrypt(original, PublicConfig.DesKey, encoding);
        }

        /// <summary>
        /// 加密函数
        /// </summary>
        /// <param name="original">明文</param>
        /// <param name="key">密钥</param>
        /// <returns>密文</returns>
        public static string Encrypt(string original, string key)
        {
            try
            {

                // Plaintext and key are both encoded with Encoding.Default. For example, 5
                // plaintext bytes become 8 cipher bytes, which Base64 renders as 12 characters.
                byte[] byteData = Encoding.Default.GetBytes(original);
                byte[] encoded = Encrypt(byteData, Encoding.Default.GetBytes(key));
                return Convert.ToBase64String(encoded);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 解密函数
        /// </summary>
        /// <param name="encrypted">密文</param>
        /// <param name="key">密钥</param>
        /// <returns>明文</returns>
        public static string Decrypt(string encrypted, string key, Encoding encoding)
        {
            #region Exceptions
            try
            {
                // Invalid Base64, a wrong key and a padding failure all end in the catch and
                // return "". An empty result therefore cannot be told apart from an empty
                // plaintext.
                var encrypt = Convert.FromBase64String(encrypted);
                byte[] byteKeys = Encoding.Default.GetBytes(key);
                // Only the plaintext uses the caller's encoding; the key bytes always come from
                // Encoding.Default, so they match the encryption side.
                return encoding.GetString(Decrypt(encrypt, byteKeys));
            }
            catch
            {
                return "";
            }
            #endregion


        }
        #endregion
        #region 格式化数据
        /// <summary>
        /// 格式化文件长度
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string FormatSize(double len)
        {
            // Divides by 1024 until the value is below 1024 or the unit reaches GB, the largest.
            // 1536 gives "1.50 KB", 5e12 gives "4656.61 GB", and values below 1024, including
            // negative ones, stay in B.
            var str = new[] { "B", "KB", "MB", "GB" };
            var index = 0;
            while (index + 1 < str.Length && (len >= 1024))
            {
                len /= 1024;
                index += 1;
            }
            var result = string.Format("{0:0.00} {1}", len, str[index]);
            return result;
        }
        /// <summary>
        /// 格式化文件名
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static string FormatFileName(string Name)
        {
            #region Exceptions

            #region 字符转换
            // Decoding first turns entities such as "&quot;" or "&lt;" into real characters, so
            // the filter below can remove them.
            Name = HttpUtility.HtmlDecode(Name); //解码HTML中的特殊字符
            #endregion
            // Characters that Windows forbids in file names, plus some quotes and punctuation, are
            // removed rather than replaced, so "a:b?c" becomes "abc".
            var filterWord = new[] { ":", "?", "\\", "|", "/", "*", "<", ">", "“", "”", "\"", "·", "~", "|", "`" };
            Name = filterWord.Aggregate(Name, (current, word) => current.Replace(word, ""));
            Name = HttpUtility.HtmlDecode(Name);
            return Name;
            #endregion
        }
        /// <summary>
        /// 获取文件名,绝对路径
        /// </summary>
        /// <returns></returns>
        public static string GetFilePath(double P, string Name, string PName, int Av, string Extension, string dirPath = "")
        {
            #region Exceptions
            // A part name made only of digits is cleared. GetFileName then always takes its
            // Contains branch, so P 1 and Name "Show" give "1_Show".
            if (Regex.IsMatch(PName, @"^\d+$"))
            {
                PName = "";
            }
            if (Name != null && Name.Length > 50)
            {
                Name = Name.Substring(0, 50);
            }
            // A null Name, or one already contained in dirPath, becomes "". The file name then
            // keeps only the part name.
            if (Name == null || (dirPath != null && dirPath.Contains(Name)))
            {
                Name = "";
            }
            Name = FormatFileName(Name);
            // Name is cut to 50 characters and PName to 40 before they are combined, which keeps
            // the final name's length bounded.
            if (PName.Length > 40)
            {
                PName = PName.Substring(0, 40);
            }
            var dirName = string.IsNullOrEmpty(dirPath) ? PublicConfig.DownloadDir : dirPath;
            // dirName is joined without a separator, so it must end with one. Example: dir
            // "D:\Down\", P 1, Name "Show", PName "Intro", Av 123 and Extension ".mp4" give
            // "D:\Down\Show - Intro - av123 - P1.mp4".
            var download_filename = string.Format("{0}{1} - av{2} - P{3}{4}", dirName, GetFileName(P, Name, PName), Av, P, Extension);
            return download_filename;
            #endregion
        }
        /// <summary>
        /// 获取文件长度
        /// </summary>
        /// <returns></returns>
        public static long GetFileLength(string Url)
        {
            #region Exceptions
            try
            {
                Uri uri = new Uri(Url);
                // The cache is keyed on LocalPath, so URLs that differ only in host or query
                // string share one cached length.
                if (FileLengthCache.ContainsKey(uri.LocalPath))
                {
                    return FileLengthCache[uri.LocalPath];
                }
                // Only the response headers are needed. The request uses 5-second timeouts and is
                // aborted right after ContentLength is read.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Referer = PublicConfig.HTTP_Header_Host;
                request.Headers.Add("Accept-Language", PublicConfig.Accept_Language);
                request.UserAgent = PublicConfig.HTTP_UserAgent;
                request.Timeout = 5000;
                request.ReadWriteTimeout = 5000;
                var response = request.GetResponse();
                // ContentLength is -1 when the server sends no length header, and that value is
                // cached and returned like any other. Any exception returns 0, which is not
                // cached.
                long contentLength = response.ContentLength;
                request.Abort();
                response.Close();
                FileLengthCache.Add(uri.LocalPath, contentLength);
                return contentLength;

            }
            catch
            {
                return 0;
            }
            #endregion

        }
        #endregion
        #region 上传相关

        /// <summary>
        /// 注册协议
        /// </summary>
        /// <returns></returns>
        public static bool RegProtocol()
        {
            try
            {
                // Registers the "normenex" URL scheme under HKEY_CLASSES_ROOT. The empty "URL
                // Protocol" value marks the key as a protocol, and shell\open\command makes
                // Windows start this executable with the full link in place of the quoted %1.
                // Writing there usually needs administrator rights; any failure returns false.
                RegistryKey ClassesKey = Registry.ClassesRoot;
                RegistryKey ProtocolKey = ClassesKey.CreateSubKey("normenex");
                RegistryKey ShellKey = ProtocolKey?.CreateSubKey("shell");
                RegistryKey OpenKey = ShellKey?.CreateSubKey("open");
                RegistryKey CommandKey = OpenKey?.CreateSubKey("command");
                ProtocolKey.SetValue("URL Protocol", "");

                string path = System.Windows.Forms.Application.ExecutablePath;
                CommandKey?.SetValue("", "\"" + path + "\" \"%1\"");

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判断ffmpeg是否存在
        /// </summary>
        /// <returns></returns>
        public static bool FfmpegIsReady()
        {
            string TempMd5;
            // A missing file means not ready. If the file exists but cannot be hashed,
            // GetMD5HashFromFile returns "", which counts as ready. Otherwise the hash must equal
            // PublicConfig.FFMPEGFileMD5, compared without regard to case.
            if (File.Exists(PublicConfig.FFMPEGFilePath))
            {
                TempMd5 = GetMD5HashFromFile(PublicConfig.FFMPEGFilePath).ToUpper();
            }
            else
            {
                return false;
            }
            return TempMd5 == ""
                ? true
                : (TempMd5 == PublicConfig.FFMPEGFileMD5.ToUpper());
        }
        /// <summary>
        /// 获取目录文件大小
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static long GetDirLength(string dirPath)
        {
            return GetFileSize.GetDirectorySpace(dirPath);
        }
       
        /// <summary>
        /// 将文件的字节数长度格式为KB、MB、GB
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string FormatFileSize(long fileSize)
        {
            string str;
            // Thresholds are binary: 1073741824 is 1024³ and 1048576 is 1024². 1536 gives "1.50
            // KB" and 500 gives "500 B", and the F format uses the current culture's decimal count
            // and separator. Negative sizes throw.
            if (fileSize < 0L)
            {
                throw new ArgumentOutOfRangeException("fileSize");
            }
            if (fileSize >= 1073741824L)
            {
                str = string.Format("{0:F} GB", fileSize / 1.073741824E+09);
                
            }
            else if (fileSize >= 1048576L)
            {
                str = string.Format("{0:F} MB", fileSize / 1.048576E+06);
            }
            else if (fileSize >= 1024L)
            {
                str = string.Format("{0:F} KB", (fileSize / 1024d));
            }
            else
            {
                str = string.Format("{0} B", fileSize);
            }
            return str;
        }
        #endregion
        /// <summary>
        /// 获取指定范围的随机数
        /// </summary>
        /// <param name="startInt"></param>
        /// <param name="endInt"></param>
        /// <returns></returns>
        public static int Get_Rand_Int(int startInt, int endInt)
        {
            // Seeding from a new Guid's hash gives each call its own seed, so calls made in quick
            // succession do not share one time-based seed. endInt is exclusive, so (1, 5) returns
            // 1 to 4; startInt greater than endInt throws ArgumentOutOfRangeException.
            Random random = new Random(Guid.NewGuid().GetHashCode());
            return random.Next(startInt, endInt);
        }
        /// <summary>
        /// 格式化文件名称
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static string GetFileName(BiliPInfo Info)
        {
            #region Exceptions

            // Three cases. If Name lacks PName, the two are joined, so "Show" and "Intro" give
            // "Show - Intro". If Name contains PName and already starts with the P number and "_",
            // it is kept as is. Otherwise the P number is prefixed, so P 2 with Name and PName
            // both "Ep" gives "2_Ep".
            if (!Info.Name.Contains(Info.PName))
                return Info.Name + " - " + Info.PName;
            if (Info.Name.StartsWith(Info.P.ToString() + "_"))
            {
                return Info.Name;
            }
            return string.Format("{0}_{1}", Info.P, Info.Name);
            #endregion


        }
        /// <summary>
        /// 格式化文件名称
        /// </summary>
        /// <param name="p"></param>
        /// <param name="name"></param>
        /// <param name="pName"></param>
        /// <returns></returns>
        public static string GetFileName(double p, string name, string pName)
        {
            #region Exceptions

            // Same three cases as the BiliPInfo overload, with every part passed through
            // FormatFileName. An empty name that does not contain pName yields the formatted pName
            // alone.
            if (!name.Contains(pName))
            {
                if (name == "")
                    return FormatFileName(pName) ?? "";
                return FormatFileName(name) + " - " + FormatFileName(pName);
            }
            // p.ToString() follows the current culture, so P 2 prints as "2" and a fractional P
            // uses the culture's decimal separator.
            if (name.StartsWith(p.ToString() + "_"))
            {
                return FormatFileName(name);
            }
            return string.Format("{0}_{1}", p, FormatFileName(name));
            #endregion


        }
        /// <summary>
        /// 获取临时文件路径
        /// </summary>
        /// <param name="Pinfo"></param>
        /// <returns></returns>
        public static string GetTempFilePath(BiliPInfo Pinfo)
        {
            // Example: TempDir "C:\Temp", Av 123, P 1, Cid 456 and a Type printing as Video give
            // "C:\Temp/123.1.456.video". The forward slash is accepted by Windows file APIs.
            return string.Format("{0}/{1}.{2}.{3}.{4}", PublicConfig.TempDir, Pinfo.Av, Pinfo.P, Pinfo.Cid, Pinfo.Type.ToString().ToLower());
        }
        /// <summary>
        /// 带音标的汉字转换为对应的拼音，并用getsort拼起来
        /// </summary>
        public static string GetProvinces(string name)
        {
            #region Exceptions
            // Tests the syllables dāo, rèn, yìng and dǐ in that order. The first one found in name
            // chooses the character passed to PinYinConverter.Get; a name with none of them
            // returns string.Empty.
            string getsort = null;
            if (name.Contains("dāo"))
            {
                getsort = PinYinConverter.Get("刀");
            }
            else
            {
                if (name.Contains("rèn"))
                {
                    getsort = PinYinConverter.Get("刃");
                }
                else
                {
                    if (name.Contains("yìng"))
                    {
                        getsort = PinYinConverter.Get("应");
                    }
                    else
                    {
                        if (name.Contains("dǐ"))
                        {
                            getsort = PinYinConverter.Get("氐");
                        }
                        else
                        {
                            getsort = string.Empty;
                        }
                    }
                }
            }
            #endregion

            return getsort;
        }
        /// <summary>
        /// 图片文本转为ImageBrush
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="Stretch"></param>
        /// <returns></returns>
        public static ImageBrush ImageFileToImageBrush(string filePath, Stretch Stretch = Stretch.UniformToFill)
        {
            // OnLoad makes EndInit read the whole stream into memory, so the using block can close
            // the file without the image needing it and the file is not left locked. Freeze makes
            // the image immutable so it can be shared across threads. A missing file throws to the
            // caller.
            using (var fs = new FileStream(filePath, FileMode.Open))
            {
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = fs;
                bi.EndInit();
                bi.Freeze();
                var ib = new ImageBrush();
                ib.ImageSource = bi;
                ib.Stretch = Stretch;
                return ib;
            }
        }
       /// <summary>
       ///获取字典类型的值，无则返回空字符
       /// </summary>
       /// <param name="dic">要取值的字典</param>
       /// <param name="key">要取值的键</param>

        public static object GetDicValue(Dictionary<string, object> dic, string key)
        {
            // A missing key yields string.Empty rather than null; a null dic throws.
            return dic.ContainsKey(key) ? dic[key] : string.Empty;
        }

        /// <summary>
        /// 释放GetHbitmap得到的GDI位图句柄
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 把Bitmap图片转换成ImageSource格式
        /// </summary>
        /// <param name="bitmap">Bitmap格式图像</param>
        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            try
            {
                // GetHbitmap creates an unmanaged GDI bitmap that the garbage collector never
                // frees. CreateBitmapSourceFromHBitmap copies its pixels, so the handle can and
                // must be released with DeleteObject straight after. Failures return null, and the
                // caller keeps ownership of bitmap.
                IntPtr hBitmap = bitmap.GetHbitmap();
                ImageSource wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                DeleteObject(hBitmap);
                return wpfBitmap;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 根据图片文件把 Bitmap转为 ImageSource格式，默认读取完成后删除文件，不删除文件传【false】
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static ImageSource ChangeBitmapToImageSource(string filePath, bool delFile = true)
        {
            // Image.FromFile keeps the file locked until the image is disposed, which is why the
            // bitmap is disposed before the delete. A failed delete is ignored, but load errors
            // are not caught and reach the caller.
            Bitmap bitmap = Image.FromFile(filePath) as Bitmap;
            var hBitmap = bitmap.GetHbitmap();
            var wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            bitmap.Dispose();
            if (delFile)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch { }
            }
            return wpfBitmap;

        }
        /// <summary>
        /// 判断当前操作系统是否为XP
        /// </summary>
        /// <returns></returns>
        public static bool IsWinXPSystem()
        {
            // Windows versions with a major number below 6 predate Vista; XP reports 5.1, or 5.2
            // for its x64 edition.
            return Environment.OSVersion.Version.Major < 6;
        }
        /// <summary>
        /// 将一个整数表示的秒数格式化为HH:mm:ss的格式字符串
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string FormatSecondToHHmmss(int second)
        {
            // Leading zero units are dropped, so 3725 gives "01:02:05", 125 gives "02:05" and 7
            // gives "07".
            TimeSpan t = new TimeSpan(0, 0, second);
            string str = string.Empty;
            if (t.Hours > 0)
            {
                str = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
            }
            if (t.Hours == 0 && t.Minutes > 0)
            {
                str = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
            }
            if (t.Hours == 0 && t.Minutes == 0)
            {
                str = string.Format("{0:00}", t.Seconds);
            }
            return str;
        }
        /// <summary>
        /// 根据图片Url获取Bitmap图片
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="CutEllipse">是否裁剪椭圆图片</param>
        /// <returns></returns>
        public static Bitmap GetBytesImage(string Url, bool CutEllipse = false)
        {
            try
            {
                // Downloads with 15-second timeouts, sending the Host header from
                // PublicConfig.HTTP_Header_Host rather than from Url. Any failure, including bytes
                // that are not an image, returns null.
                RestClient client = new RestClient(Url);
                client.UserAgent = PublicConfig.HTTP_UserAgent;
                client.ReadWriteTimeout = 15000;
                client.Timeout = 15000;
                var request = new RestRequest(Method.GET);
                request.AddHeader("Host", PublicConfig.HTTP_Header_Host);
                var response = client.Execute(request);
                var resultbytes = response.RawBytes;
                if (resultbytes == null) return new Bitmap(0, 0);
                var ms = new MemoryStream(resultbytes);
                var img = Image.FromStream(ms);
                #region 抗锯齿
                // The image is painted through a TextureBrush into a same-size bitmap, so the
                // scale factors are 1. The brush fills the ellipse inscribed in the image bounds
                // with anti-aliasing. Pixels outside the ellipse stay transparent, because a new
                // Bitmap starts blank with an alpha channel.
                if (CutEllipse)
                {
                    Size SourceSize = new Size(img.Width, img.Height);
                    Rectangle SourceRectangle = new Rectangle(0, 0, img.Width, img.Height);
                    Bitmap tBitmap = new Bitmap(SourceSize.Width, SourceSize.Height);
                    using (Graphics g = Graphics.FromImage(tBitmap))
                    {
                        using (TextureBrush brush = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Clamp, SourceRectangle))
                        {
                            brush.ScaleTransform((float)tBitmap.Width / SourceRectangle.Width, (float)tBitmap.Height / SourceRectangle.Height);
                            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            g.FillEllipse(brush, new Rectangle(Point.Empty, SourceSize));
                        }
                    }
                    return tBitmap;
                }
                // Without cropping, a new Bitmap is built from the same memory stream that img was
                // decoded from.
                return new Bitmap(ms);
                #endregion

            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 根据图片Url获取图片并存储到本地
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="CutEllipse">是否裁剪椭圆图片</param>
        /// <returns></returns>
        public static string GetFileImage(string Url, bool CutEllipse = false)
        {
            // Same download and ellipse crop as GetBytesImage, but without the Host header or a
            // try/catch, so network and image errors reach the caller. The image is saved to
            // TempDir\PublicConfig.Random and that path is returned, or null when no bytes
            // arrived.
            RestClient client = new RestClient(Url);
            client.UserAgent = PublicConfig.HTTP_UserAgent;
            client.ReadWriteTimeout = 15000;
            client.Timeout = 15000;
            var FPath = PublicConfig.TempDir + "\\" + PublicConfig.Random;

            var request = new RestRequest(Method.GET);
            var response = client.Execute(request);
            var resultbytes = response.RawBytes;
            if (resultbytes == null) return null;
            var ms = new MemoryStream(resultbytes);
            var img = Image.FromStream(ms);
            if (CutEllipse)
            {
                Size SourceSize = new Size(img.Width, img.Height);
                Rectangle SourceRectangle = new Rectangle(0, 0, img.Width, img.Height);
                Bitmap tBitmap = new Bitmap(SourceSize.Width, SourceSize.Height);
                using (Graphics g = Graphics.FromImage(tBitmap))
                {
                    using (TextureBrush brush = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Clamp, SourceRectangle))
                    {
                        brush.ScaleTransform((float)tBitmap.Width / SourceRectangle.Width, (float)tBitmap.Height / SourceRectangle.Height);
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        g.FillEllipse(brush, new Rectangle(Point.Empty, SourceSize));
                    }
                }
                tBitmap.Save(FPath);
                return FPath;
            }

            img.Save(FPath);
            return FPath;
        }

        /// <summary>
        /// 获取硬盘总容量
        /// </summary>
        /// <param name="str_HardDiskName">盘符名称</param>
        /// <returns>单位为字节的硬盘总容量</returns>
        public static long GetHardDiskSpace(string str_HardDiskName)
        {

            // Only the first character of the argument is used, so "d:\Down" becomes "D:\", which
            // is compared with each DriveInfo.Name. If no drive matches, int.MaxValue is returned.
            // A matching drive that is not ready makes TotalSize throw to the caller.
            long totalSize = int.MaxValue;
            if (str_HardDiskName.Length > 1)
            {
                str_HardDiskName = str_HardDiskName.Substring(0, 1);
            }
            str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
            var drives = DriveInfo.GetDrives();
            for (var i = 0; i < drives.Length; i++)
            {
                var drive = drives[i];
                if (drive.Name == str_HardDiskName)
                {
                    totalSize = drive.TotalSize;
                }
            }
            return totalSize;
        }

        /// <summary>
        /// 获取硬盘剩余容量
        /// </summary>
        /// <param name="str_HardDiskName">盘符名称</param>
        /// <returns>单位为字节的硬盘可用空间大小</returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            // Uses the same drive matching and int.MaxValue fallback as GetHardDiskSpace.
            // TotalFreeSpace is the drive's whole free space and ignores per-user disk quotas.
            long freeSize = int.MaxValue;
            if (str_HardDiskName.Length > 1)
            {
                str_HardDiskName = str_HardDiskName.Substring(0, 1);
            }
            str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
            var drives = DriveInfo.GetDrives();

            for (int i = 0; i < drives.Length; i++)
            {
                var drive = drives[i];
                if (drive.Name == str_HardDiskName)
                {
                    freeSize = drive.TotalFreeSpace;
                }
            }
            return freeSize;
        }

        /// <summary>
        /// 检查下载目录，不存在则创建
        /// </summary>
        /// <param name="filePath"></param>
        public static void CheckDownloadDir(string filePath)
        {
            try
            {
                // FileInfo.Directory is null for a root path such as "C:\". Otherwise Create
                // builds any missing parent folders too. All errors, including invalid paths, are
                // swallowed, so a later write is where they surface.
                var fileinfo = new FileInfo(filePath);
                if (fileinfo.Directory == null)
                {
                    return;
                }
                if (!fileinfo.Directory.Exists)
                {
                    fileinfo.Directory.Create();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 设置注册表IE版本为当前版本
        /// </summary>
        public static void SetIEVer()
        {
            try
            {
                //Fixed IE Version
                string FILE_NAME = System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".exe";
                RegistryKey currentUser = Registry.CurrentUser;
                // The FEATURE_BROWSER_EMULATION key is opened for writing but never created, so
                // nothing is written if it does not exist. The DWORD value is named after this
                // process's executable file name, e.g. "App.exe".
                RegistryKey currentUserKey = currentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (currentUserKey == null) return;
                try
                {
                    // Write failures are printed to the console and ignored; the outer catch
                    // swallows any failure to open the key.
                    currentUserKey.SetValue(FILE_NAME, 9999, RegistryValueKind.DWord);
                    currentUser.Close();
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
            }
            catch { }
        }

        /// <summary>
        /// 从Image对象获取Base64编码字符串
        /// </summary>
        /// <param name="bmp">Image对象</param>
        /// <returns>Base64编码字符串</returns>
        public static string GetBase64FromImage(Bitmap bmp)
        {
            try
            {
                // The bitmap is re-encoded as JPEG before Base64, so the result is lossy and has
                // no alpha channel even for PNG sources. Any failure is rethrown as a plain
                // Exception with a fixed message, and the original exception is not attached.
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                var arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                return Convert.ToBase64String(arr);
            }
            catch (Exception)
            {
                throw new Exception("Something wrong during convert!");
            }
        }
    }
}
