/*
 * Holds shared runtime state as static fields of a struct: download task lists and progress, a
 * wait list with its lock object, history maps, user info, ads, a shared Random and a few flags.
 * The static constructor gives every field a starting value, so each list and dictionary is
 * non-null and empty when first read. Instances of the struct carry no data. List and Dictionary
 * are not thread-safe, so threads sharing these collections must coordinate access themselves.
 */
using System;

using System.Collections.Generic;



using Mode;

namespace Common

{
    public struct PublicVar

    {

        public static readonly Object RuntimeDownloadingTask;



        public static List<string> DownloadingTask;    //正在下载的任务列表

        public static Dictionary<string, int> DownloadingTaskProgress;      //正在下载文件的进度

        public static List<string> DownloadWaitTask; //下载等待任务列表

        public static Object DownloadWaitTaskLock;  //下载等待任务锁


        public static List<JJDownInfo> TaskList; //[{ "url": "http://download.example?random=111\r\n", "file_name": "如果有一道爱情的城墙" }]





        public static Dictionary<string, string> Histroy;

        /// <summary>
        /// 历史记录键，{0}为类型，{1}为av号
        /// </summary>
        public static readonly string PasteKey = "{0}_av{1}";

        public static List<string> HistoryList;

        /// <summary>
        /// A single shared instance; System.Random is not safe for concurrent calls, so threads
        /// must not call it at the same time.
        /// </summary>
        public static System.Random Random;

        /// <summary>
        /// Starts at zero; being a long, it can hold counts above int.MaxValue.
        /// </summary>
        public static long DownLength;

        public static String User_Language;

        public static bool IsExit;

        public static BiliUserInfo UserInfo;

        public static List<Ad> ADList;

        static PublicVar()
        {
            DownloadWaitTask = new List<string>();
            DownloadWaitTaskLock = new Object();

            TaskList = new List<JJDownInfo>();




            Histroy = new Dictionary<string, string>();

            ADList = new List<Ad>();

            UserInfo = new BiliUserInfo();

            HistoryList = new List<string>();

            Random = new Random();
            RuntimeDownloadingTask = new Object();
            DownloadingTask = new List<string>();
            DownloadingTaskProgress = new Dictionary<string, int>();

            DownLength = 0;

            User_Language = "";

            IsExit = false;

            // ParseType is declared after the constructor, but since it has no initializer its
            // position does not matter, and this is where it gets its value.
            ParseType = new Dictionary<int, string>();

        }

        public static Dictionary<int, string> ParseType;
    }

}
