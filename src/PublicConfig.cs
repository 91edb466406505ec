/*
 * Holds process-wide settings as static members of a struct: folder and file paths built from the
 * application base directory, server addresses without a scheme, download limits and feature
 * switches. Most members are plain fields that other code reads and overwrites at run time. Static
 * fields are set in textual order when the type is first used, so derived paths, file-existence
 * flags and the startup-minute query values are fixed once per process. A few members do work on
 * access: FFMPEGFileMD5 downloads and caches a text on first read, the cookie property caches a
 * value and mirrors it to an encrypted file, and LogData hands one line at a time from a waiting
 * writer to a reader that empties it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Web;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// Every member is static, so instances carry no data. Static initializers run top to bottom,
    /// which is why each path sits below the directory it is built from. If ImgTempDir were moved
    /// above TempDir, it would read null and become just @"Img\".
    /// </summary>
    public struct PublicConfig
    {
        /// <summary>
        /// 随机数
        /// </summary>
        public static string Random
        {
            get
            {
                // NextDouble gives a value in [0, 1). The invariant culture guarantees a '.'
                // separator, and Substring(2) drops the leading "0.", so 0.4827 yields "4827".
                // Each read draws a new value from the shared PublicVar.Random.
                return PublicVar.Random.NextDouble().ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(2);
            }
        }
        /// <summary>
        /// 分钟随机数
        /// </summary>
        public static string RandomMinute
        {
            get
            {
                // Twelve digits of local time, down to the minute. The property changes on each
                // read, but every field below that appends it is initialized once, so it keeps the
                // minute of type initialization.
                return DateTime.Now.ToString("yyyyMMddHHmm");
            }
        }

        /// <summary>
        /// Being const, the value is compiled into referencing code rather than read at run time.
        /// </summary>
        public const bool HighQualityAudio = true;


        /// <summary>
        /// 配置文件目录
        /// </summary>
        public static readonly string ConfigDir = AppDomain.CurrentDomain.BaseDirectory + @"Config\";
        /// <summary>
        /// 缓存目录
        /// </summary>
        public static readonly string TempDir = AppDomain.CurrentDomain.BaseDirectory + @"Temp\";
        /// <summary>
        /// 截图缓存目录
        /// </summary>
        public static readonly string ImgTempDir = TempDir + @"Img\";
        /// <summary>
        /// 组件目录
        /// </summary>
        public static readonly string OrderExeDir = AppDomain.CurrentDomain.BaseDirectory + @"Common\";

        /// <summary>
        /// 更新目录
        /// </summary>
        public static readonly string UpdateDir = AppDomain.CurrentDomain.BaseDirectory + @"Update\";

        /// <summary>
        /// 语言文件夹
        /// </summary>
        public static readonly string LanguageDir = AppDomain.CurrentDomain.BaseDirectory + @"Language\";

        /// <summary>
        /// A file named save, with no extension, inside the language folder. Each directory field
        /// ends in a backslash so that file names can be appended directly.
        /// </summary>
        public static readonly string LanguageSaveFile = LanguageDir + @"save";
        public static readonly string LogDir = AppDomain.CurrentDomain.BaseDirectory + @"Log\";

        /// <summary>
        /// 调试模式
        /// </summary>
        public static readonly bool Debug = File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Debug");
        /// <summary>
        /// 显示日志
        /// </summary>
        public static readonly bool ShowLog = File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Debug");

        public static readonly string HttpProt = Environment.OSVersion.Version.Major >= 6 ? "https://" : "http://";

        /// <summary>
        /// 默认下载目录
        /// </summary>
        public static string DownloadDir = AppDomain.CurrentDomain.BaseDirectory + @"Download";

        /// <summary>
        /// 更新链接
        /// </summary>
        public static readonly string UpdateUrl = "downloads." + "example/help/client_auto.html" + "?t=" + RandomMinute;
        /// <summary>
        /// 控制链接
        /// </summary>
        public static string ControlUrl = "downloads." + "example/help/control.html" + "?t=" + RandomMinute;
        /// <summary>
        /// 番剧下载
        /// </summary>
        public static bool AnimeDownload = true;
        /// <summary>
        /// 1080下载
        /// </summary>
        public static bool _1080Download = true;
        /// <summary>
        /// 资源下载
        /// </summary>
        public static bool Download = true;

        public static string UpdateBatFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Update.bat";

        public static string DownloadUrlStart = "http://";

        /// <summary>
        /// 弹幕XML地址，{0}为HttpProt，{1}为cid
        /// </summary>
        public static string DanmuXmlUrl = "{0}comment." + "example/{1}.xml";

        /// <summary>
        /// 更新信息TXT路径
        /// </summary>
        public static readonly string AutoUpInfo = "downloads." + "example/info_auto" + "?t=" + RandomMinute;

        /// <summary>
        /// Ffmpeg文件路径
        /// </summary>
        public static readonly string FFMPEGFilePath = OrderExeDir + "ffmpeg.exe";


        public static string FFMPEGAutoUpdate = OrderExeDir + "FFMPEG_Update.ini";
        /// <summary>
        /// This download address pairs with the local ini path above. Like the other addresses, it
        /// ends in ?t= plus the startup minute, so runs started in different minutes request
        /// different URLs.
        /// </summary>
        public static string FFMPEGUpdateUrlPath = "downloads." + "example/soft/FFMPEG_Update.ini" + "?t=" + RandomMinute;

        /// <summary>
        /// 解压软件路径
        /// </summary>
        public static readonly string UnzipFilePath = AppDomain.CurrentDomain.BaseDirectory + "7za.exe";
        /// <summary>
        /// 解压软件下载地址
        /// </summary>
        public static readonly string UnzipUrlPath = "downloads." + "example/soft/7za.exe" + "?t=" + RandomMinute;

        /// <summary>
        /// An empty string marks the value as not yet fetched; the getter and setter share this
        /// field.
        /// </summary>
        private static string ffmpegFileMD5 = string.Empty;

        /// <summary>
        /// FFmpeg文件MD5
        /// </summary>
        public static string FFMPEGFileMD5
        {
            get
            {
                // Fetches only while the cache is empty. If the download returns an empty string,
                // the next read tries again. A non-empty value assigned through the setter
                // prevents the download altogether.
                if (ffmpegFileMD5 == string.Empty)
                {
                    ffmpegFileMD5 = NewC.GET_HTTP(HttpProt + FFMPEGFileMD5Url, "", false);
                }
                return ffmpegFileMD5;
            }
            set
            {
                // Assigning an empty string makes the next read fetch again.
                ffmpegFileMD5 = value;
            }
        }

        /// <summary>
        /// FFmpeg文件MD5地址
        /// </summary>
        public static readonly string FFMPEGFileMD5Url = "downloads." + "example/soft/FFMPEG.MD5" + "?t=" + RandomMinute;

        /// <summary>
        /// Ass转换工具路径
        /// </summary>
        public static readonly string Danmu2AssFilePath = OrderExeDir + "danmaku2ass.exe";
        /// <summary>
        /// IronPythonMod模块文件夹(IronPython.Modules.dll)路径
        /// </summary>
        public static readonly string IronPythonModules = OrderExeDir + "IronPython.Modules.dll";

        /// <summary>
        /// Microsoft动态组件
        /// </summary>
        public static readonly string MicrosoftDynamic = OrderExeDir + "Microsoft.Scripting.ExtensionAttribute.dll";
        /// <summary>
        /// Microsoft ASP.Net组件
        /// </summary>
        public static readonly string MicrosoftScriptingAspNet = OrderExeDir + "Microsoft.Dynamic.dll";
        /// <summary>
        /// Microsoft 脚本组件
        /// </summary>
        public static readonly string MicrosoftScripting = OrderExeDir + "Microsoft.Scripting.dll";

        /// <summary>
        /// Microsoft解析组件
        /// </summary>
        public static readonly string MicrosoftScriptingMetadata = OrderExeDir + "Microsoft.Scripting.Metadata.dll";
        public static string MicrosoftScriptingMetadataUrlPath = "downloads." + "example/soft/Microsoft.Scripting.Metadata.dll" + "?t=" + RandomMinute;

        /// <summary>
        /// 公告页的URL
        /// </summary>
        public static readonly string BgInfoUrl = "downloads." + "example/help/BGInfo.html" + "?t=" + RandomMinute;
        /// <summary>
        /// 加入我们的URL
        /// </summary>
        public static readonly string JoinUsUrl = "downloads." + "example/help/JoinUs.html" + "?t=" + RandomMinute;

        /// <summary>
        /// AD.JSON的URL
        /// </summary>
        public static readonly string AdJsonUrl = "downloads." + "example/help/client_auto.html" + "?t=" + RandomMinute;
        /// <summary>
        /// 公告页设置文件的路径
        /// </summary>
        public static readonly string BgConfigPath = ConfigDir + @"BgConfig.xml";
        /// <summary>
        /// 公告页背景的路径
        /// </summary>	
        public static readonly string BgImagePath = ConfigDir + @"BackImg.png";
        /// <summary>
        /// 自定义公告页的路径
        /// </summary>
        public static readonly string DIYBgPath = ConfigDir + @"BGInfo.txt";

        /// <summary>
        /// CNZZ统计
        /// </summary>
        public static readonly string CNZZUrl = "downloads.example/help/CNZZ/CNZZ.html?t=" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

        /// <summary>
        /// 配置文件路径
        /// </summary>
        public static readonly string ConfigFilePath = ConfigDir + @"Config.xml";
        /// <summary>
        /// 退出程序时显示的HTML
        /// </summary>
        public static readonly string ShowFilepath = AppDomain.CurrentDomain.BaseDirectory + @"show.html";

        /// <summary>
        /// 无任务时停止Socket服务器
        /// </summary>
        public static bool TaskBlank = true;
        public static bool GetBarrage = false;

        /// <summary>
        /// CURL下载框架路径
        /// </summary>
        public static readonly string CurlPath = OrderExeDir + @"CURL_x86_64.dll";
        public static string CurlMd5 = "36b131fce4a8eab60528439901e999d1";
        /// <summary>
        /// CURL SSL补丁文件路径
        /// </summary>
        public static readonly string CurlSSLPath = OrderExeDir + @"libssl32.dll";
        public static string CurlSSLMd5 = "e7fd89faad2992a8fd2c8671a16430f2";

        /// <summary>
        /// CURL下载地址
        /// </summary>
        public static string CurlDownUrl = "downloads." + "example/soft/CURL_x86_64.dll" + "?t=" + RandomMinute;
        /// <summary>
        /// CURL SSL补丁文件下载地址
        /// </summary>
        public static string CurlSSLDownUrl = "downloads." + "example/soft/libssl32.dll" + "?t=" + RandomMinute;
        public static bool CurlDownType = false;

        /// <summary>
        /// 强制开启FIPS
        /// </summary>
        public static bool ForcedEnabled = false;

        /// <summary>
        /// 最大下载任务数
        /// </summary>
        public static int MaxTask = 1;

        /// <summary>
        /// 正在下载任务数
        /// </summary>
        public static object NowTask_lock = new object();
        /// <summary>
        /// NowTask is a plain int with no guard of its own; NowTask_lock above is the object to
        /// lock on when reading or changing it against MaxTask.
        /// </summary>
        public static int NowTask = 0;

        /// <summary>
        /// 每个下载任务线程数
        /// </summary>
        public static int MaxDownThreadNum = 1;

        /// <summary>
        /// 单文件达1G线程数
        /// </summary>
        public static int BigFileMaxDownThreadNum = 3;

        /// <summary>
        /// 文件大小1G
        /// </summary>
        public static int BigFileLength = 1024 * 1024 * 1024;

        /// <summary>
        /// 单个文件大小
        /// </summary>
        public static readonly double DLength = 2048;

        public static bool speedMode = true;
        /// <summary>
        /// 下载最大速度
        /// </summary>
        public static float MaxSpeed = 1.5f;

        /// <summary>
        /// 文件下载失败最大尝试次数
        /// </summary>
        public static int MaxDownloadErrorNum = 60;

        /// <summary>
        /// 计算CDN下载速度时，计算时间
        /// </summary>
        public static float NewMaxSpeed = 0;

        /// <summary>
        /// 是否右下角显示下载完成托盘菜单
        /// </summary>
        public static bool ShowDownTips = true;

        /// <summary>
        /// 下载完成后是否播放提示声
        /// </summary>
        public static bool PlayDownedSound = false;

        /// <summary>
        /// BV号下载过的文件记录地址
        /// </summary>
        public static string HistoryPath = ConfigDir + @"DownInfo.ini";
        /// <summary>
        /// 已经下载过的History记录
        /// </summary>
        public static string HistoryListPath = ConfigDir + @"HistoryList.ini";

        /// <summary>
        /// 为监听粘贴剪切板
        /// </summary>
        public static bool MonitorClip = true;

        /// <summary>
        /// 监听剪切板自动计算
        /// </summary>
        public static bool MonitorClip_AutoOpen = false;

        /// <summary>
        /// 底部是否有下载链接
        /// </summary>
        public static bool LowProfile = false;

        /// <summary>
        /// 检测网络图片
        /// </summary>
        public static string CloseFIPSPath = OrderExeDir + "CloseFIPS.jpg";
        /// <summary>
        /// The expected byte length of the file at CloseFIPSPath, 11 × 1024 = 11264.
        /// </summary>
        public static int CloseFIPSFileLength = 11264;
        public static string CloseFIPSUrl = MicrosoftScriptingMetadataUrlPath = "downloads." + "example/soft/Microsoft.Scripting.Metadata.dll" + "?t=" + new Random().NextDouble().ToString();

        /// <summary>
        /// Bilibili Cookie文件地址
        /// </summary>
        public static string BilibiliCookieFilePath = ConfigDir + @"BilibiliCookie.ini";

        /// <summary>
        /// Bilibili Cookie
        /// </summary>
        public static string BilibiliCookie
        {
            get
            {
                // Any exception from reading or decrypting is swallowed, and the current cache,
                // possibly "", is returned.
                try
                {
                    // The file is read only while the cache is empty. A missing or unreadable file
                    // leaves "" and is retried on every read. Once a value is cached, later
                    // changes to the file are not seen until the setter runs or the process
                    // restarts.
                    if (bilibiliCookieCache == "")
                    {
                        if (File.Exists(BilibiliCookieFilePath))
                        {
                            // The file holds the Encrypt_AES output, so the getter decrypts it.
                            bilibiliCookieCache = Aes.Decrypt_AES(File.ReadAllText(BilibiliCookieFilePath, Encoding.UTF8));
                        }
                    }
                }
                catch { }
                return bilibiliCookieCache;
            }
            set
            {
                // The cache is updated before the write, so if the write fails and its exception
                // is swallowed, this process still sees the new value but the next start reads the
                // old file.
                bilibiliCookieCache = value;
                try
                {
                    File.WriteAllText(BilibiliCookieFilePath, Aes.Encrypt_AES(value), Encoding.UTF8);
                }
                catch { }
            }
        }

        /// <summary>
        /// A single-slot handoff: the setter fills the slot when it is empty, and the getter takes
        /// the value out.
        /// </summary>
        public static string LogData
        {
            get
            {
                // Reading is destructive. It returns the pending line and clears the slot, so each
                // line reaches exactly one reader, and a read with nothing pending returns "".
                lock (logDataLock)
                {
                    string Data = logData;
                    logData = "";
                    return Data;
                }
            }
            set
            {
                // With ShowLog off, the value is dropped at once and the writer never waits.
                if (PublicConfig.ShowLog)
                {
                    // Polls every 10 ms until a reader takes the previous line, so a writer blocks
                    // for as long as nobody reads; the wait lets readers and other writers in.
                    lock (logDataLock)
                    {
                        while (logData != "")
                        {
                            System.Threading.Monitor.Wait(logDataLock, 10);
                        }
                        // Example: writer A stores "x". Writer B loops until a reader takes "x"
                        // and the slot reads "", then B stores its own line. Storing "" leaves the
                        // slot counted as empty, so the next writer does not wait.
                        logData = value;
                    }
                }
            }
        }

        /// <summary>
        /// Bilibili Cookie
        /// </summary>
        private static string bilibiliCookieCache = "";
        /// <summary>
        /// Bilibili账号别登录
        /// </summary>
        public static bool BilibiliIsLogin = false;

        /// <summary>
        /// 缓存截图信息ID
        /// </summary>
        public static string AppID = "YOUR_APP_ID";
        /// <summary>
        /// 缓存截图信息SK
        /// </summary>
        public static string SK = "YOUR_SECRET_KEY";
        /// <summary>
        /// History信息地址
        /// </summary>
        public static string DownInfoPath = ConfigDir + @"HistoryInfo";
        /// <summary>
        /// History信息地址
        /// </summary>
        public static string DownInfoPathBak = ConfigDir + @"DownInfo";

        /// <summary>
        /// These three values come from LookupString at type initialization. Unlike BaseDirectory,
        /// Application.StartupPath has no trailing backslash.
        /// </summary>
        public static string AudioFormat = LookupString(29900);
        public static string ExtractAudioFilePath = Application.StartupPath + LookupString(29910);
        public static string ExtractMp4FilePath = Application.StartupPath + LookupString(29960);


        /// <summary>
        /// 需要登录信息的百分比键值
        /// </summary>
        public static string[] NeedLoginKeys = { "webLink", "bangumiLink", "shareBtn" };

        /// <summary>
        /// b站协议处理配置文件
        /// </summary>
        public static string RegProtocolConfigPath = ConfigDir + @"bili_wid_pro.config";
        /// <summary>
        /// Checked once at type initialization. Creating or deleting the file later leaves this
        /// flag unchanged unless code assigns it.
        /// </summary>
        public static bool RegProtocolExists = File.Exists(RegProtocolConfigPath);
        
        /// <summary>
        /// 统计点击解析次数列表
        /// </summary>
        public static List<string> analysisClickList = new List<string>();

        /// <summary>
        /// 语言
        /// </summary>
        public static string Language = "";

        public static bool JJ_Get = false;

        /// <summary>
        /// HTTP请求UA
        /// </summary>
        public static string HTTP_UserAgent = LookupString(30212) + RandomNumber(70, 85) + LookupString(30392) + RandomNumber(4000, 5000) + LookupString(26600) + RandomNumber(0, 120) + LookupString(30402);

        /// <summary>
        /// HTTP请求Host
        /// </summary>
        public static string HTTP_Header_Host = "www." + "example";

        /// <summary>
        /// 3DES默认密钥
        /// </summary>
        public static string DesKey = "YOUR_DES_KEY_HERE";

        /// <summary>
        /// 手机端请求UA
        /// </summary>
        public static string HTTP_UserAgentMobile = "Mozilla/5.0 (iPhone; CPU iPhone OS 13_2_3 like Mac OS X) AppleWebKit/605.1.15 (KHTML, like Gecko) Version/13.0.3 Mobile/15E148 Safari/604.1";

        /// <summary>
        /// 登录接口请求UA
        /// </summary>
        public static string HTTP_UserAgentLogin = "Mozilla/5.0 (Windows NT 6.3; WOW64; rv:44.0) Gecko/20100101 Firefox/44.0";

        /// <summary>
        /// 请求接收文档语言
        /// </summary>
        public static string Accept_Language = "Accept-Language:zh-cn,zh;q=0.5\r\n";

        public static bool FileNameAppendSource = true;

        public static string SocketAddress = LookupString(30610);
        public static int SocketPort = 10010;
        /// <summary>
        /// 开启socket监听获取bili登录状态
        /// </summary>
        public static bool UseHelpClient = false;

        /// <summary>
        /// FLV转MP4
        /// </summary>
        public static bool AutoFlvToMp4 = true;

        /// <summary>
        /// The pending log line, where "" means none. Both accessors of LogData touch it only while
        /// holding logDataLock.
        /// </summary>
        private static string logData = "";
        private static readonly object logDataLock = new object();

        /// <summary>
        /// 修复软件
        /// </summary>
        public static Dictionary<string, string> QA_AutoRepair = new Dictionary<string, string>() {
                {"DLL修复",OrderExeDir + @"Microsoft_Visual_C++_Check.exe" },
                {"网络修复",OrderExeDir + @"CloseFIPS.jpg" }
            };
        /// <summary>
        /// Each key matches a key in QA_AutoRepair and gives the download address for that entry's
        /// local file. The query value is PublicConfig.Random, drawn once when this dictionary is
        /// built.
        /// </summary>
        public static Dictionary<string, string> QA_AutoRepairDown = new Dictionary<string, string>() {
                 {"DLL修复", "downloads." + "example/soft/Microsoft_Visual_C++_Check.exe" + "?t=" + PublicConfig.Random },
                {"网络修复","downloads." + "example/soft/Microsoft.Scripting.Metadata.dll" + "?t=" + PublicConfig.Random }
            };
        /// <summary>
        /// 修复完成后重启进程名
        /// </summary>
        public static List<string> QA_AutoRepairRestart = new List<string>() { "网络修复" };

        /// <summary>
        /// 自动进行直播签到获取奖励
        /// </summary>
        public static bool LiveAutoGetAward = true;

        /// <summary>
        /// 自动进行直播签到
        /// </summary>
        public static bool LiveAutoSign = true;


        /// <summary>
        /// Four texts are taken from LookupString at type initialization and stay fixed in the
        /// listed order.
        /// </summary>
        public static string[] NetworkTestErrorKey = {
                LookupString(30924),
                LookupString(30994),
                LookupString(31058),
                LookupString(31132)
};

        /// <summary>
        /// 最小化托盘后自动隐藏
        /// </summary>
        public static bool MinWindowAutoHide = true;

        /// <summary>
        /// 允许下载完成自动定时关机
        /// </summary>
        public static bool AllowToShutdownWhenFinished = false;
        public static string WhatAboutShutdownWhenFinished = "";

        public static bool _1080P = true;

        /// <summary>
        /// 不显示无用广告帮助介绍
        /// </summary>
        public static bool NotShowAD = true;

        /// <summary>
        /// Used by HTTP_UserAgent, so its numbers can differ between runs. Next excludes its upper
        /// bound, so RandomNumber(70, 85) yields 70 to 84.
        /// </summary>
        private static string RandomNumber(int min, int max)
        {
            return (new Random().Next(min, max)).ToString();
        }

        /// <summary>
        /// Every looked-up string in this type passes through here. The id goes to TDBcPuwyCh
        /// unchanged, and its result is cast to string, so a result of any other type throws
        /// InvalidCastException.
        /// </summary>
        private static string LookupString(int id)
        {
            return (string)HJf05QJ7X5bfioLDhH.CXDi2FaRPGac25b1J2.TDBcPuwyCh(id);
        }
    }
}
