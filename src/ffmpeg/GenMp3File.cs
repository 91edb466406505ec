/*
 * Converts a media file to MP3 by running the ffmpeg executable in the background, and exposes
 * progress and the outcome through public fields for a caller to poll. Start spawns a worker
 * thread that launches the conversion. A second thread parses ffmpeg's stderr to update progress
 * from the source duration and the current position. After the process exits, a second ffmpeg run
 * on the output checks that its duration is close enough to the source's, and every outcome ends
 * with isComplete set.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;

namespace Common.ffmpeg
{
    public class GenMp3File
    {
        /// <summary>
        /// The worker sets this last on every path, and the stderr reader stops once it turns true.
        /// </summary>
        public bool isComplete;
        public bool isError;
        public string errStr;

        public string progressStr;
        public float progress;
        private readonly string _fromFilePath; //视频文件路径
        private readonly string _saveFilePath; //保存文件的地址
        private readonly string _ffmpegFile; //ffmpeg 工具存放的地址
        private long _secondCount;
        private readonly Process _process;

        /// <summary>
        /// Only stores the paths and creates the Process; nothing runs until Start is called.
        /// </summary>
        public GenMp3File(string fromFilePath, string saveFilePath)
        {
            this.errStr = "";
            this.progressStr = "";
            this._ffmpegFile = PublicConfig.FFMPEGFilePath;
            this._process = new Process();
            this._fromFilePath = fromFilePath;
            this._saveFilePath = saveFilePath;
        }

        public void Start()
        {
            // Runs on a background thread so Start returns at once and the thread does not keep
            // the application alive.
            var thread = new Thread(Generatemp3)
            {
                IsBackground = true
            };
            thread.Start();
        }

        /// <summary>
        /// 生成MP3
        /// </summary>
        private void Generatemp3()
        {
            long tBeforeTime;
            NewC.CheckDownloadDir(_saveFilePath);
            try
            {
                this._process.StartInfo.FileName = this._ffmpegFile;
                // -y lets ffmpeg overwrite an existing output file, and -acodec libmp3lame encodes
                // the audio as MP3.
                this._process.StartInfo.Arguments = " -i \"" + _fromFilePath + "\" -y -acodec libmp3lame \"" + _saveFilePath + "\" ";
                this._process.StartInfo.UseShellExecute = false;
                this._process.StartInfo.CreateNoWindow = true;
                // ffmpeg reports duration and progress on stderr, which the reader thread parses.
                this._process.StartInfo.RedirectStandardError = true;

                this._process.Start();

                // The reader starts after the process so that StandardError already exists when it
                // reads.
                Thread t = new Thread(read_stderror);
                t.IsBackground = true;
                t.Start();

                this._process.WaitForExit();
                // The exit code is read before Close, which releases the process resources.
                int exitCode = this._process.ExitCode;
                this._process.Close();
                if (exitCode != 0)
                {
                    throw new Exception("ffmpeg exit code " + exitCode);
                }

                if (checkOutputDuration(out tBeforeTime))
                {
                    progress = 100f;
                    isComplete = true;
                }
                else
                {
                    // Message 50066 gets the source seconds in place of #### and the output
                    // seconds in place of $$$$.
                    errStr = Language.GetMsg("50066").Replace("####", _secondCount.ToString()).Replace("$$$$", tBeforeTime.ToString());
                    isError = isComplete = true;
                }
            }
            catch (Exception ex)
            {
                isError = isComplete = true;
                errStr = ex.Message;
            }
        }

        private void read_stderror()
        {
            // Polls until the worker sets isComplete. Any read or parse failure, such as a null
            // line at end of stream, is swallowed, and the loop tries again after 10 ms.
            while (!isComplete)
            {
                try
                {
                    string text = _process.StandardError.ReadLine();
                    // The "duration:" text is taken as the source duration; the "time=" match
                    // below is read as the current position, so progress is position over this value.
                    var matchs = Regex.Matches(text.ToLower(), "duration: (.*?),");
                    if (matchs.Count > 0)
                    {
                        _secondCount = tSecondCount(matchs[0].Groups[1].Value);
                    }

                    matchs = Regex.Matches(text.ToLower(), @"(time=)([0-9]+:[0-9]{2}:[0-9]{2}.[0-9]+)");
                    if (matchs.Count > 0)
                    {
                        // Example: duration 00:03:20.00 gives 200 and time=00:01:40.00 gives 100,
                        // so progress is 50 and progressStr reads "100/200 (50.00%)".
                        long current = tSecondCount(matchs[0].Groups[2].Value);
                        progress = ((float)current / (float)_secondCount) * 100f;
                        progressStr = string.Format("{0}/{1} ({2:F2}%)", current, _secondCount, progress);
                    }
                }
                catch
                {
                }

                Thread.Sleep(10);
            }
        }

        private bool checkOutputDuration(out long tBeforeTime)
        {
            // This probe runs the converter on the output file in a Process of its own, since the
            // reader thread still polls the first one, and reads its reported duration from stderr.
            tBeforeTime = getSecondCount();
            // If either duration is unknown (0), the check passes instead of failing the
            // conversion.
            if (tBeforeTime <= 0 || _secondCount <= 0)
                return true;

            // Passes when the output is at least 70% of the source; for example, 120 s against 200
            // s is 60%, so it fails.
            return !((((float)tBeforeTime / (float)_secondCount) * 100 < 70));
        }

        private long getSecondCount()
        {
            string str;
            MatchCollection matchs;
            try
            {
                var probe = new Process();
                probe.StartInfo.FileName = _ffmpegFile; //转换工具的地址
                probe.StartInfo.Arguments = " -i \"" + _saveFilePath + "\"";
                probe.StartInfo.UseShellExecute = false; ////是否启动shell模式
                probe.StartInfo.CreateNoWindow = true; //是否显示命令窗口
                probe.StartInfo.RedirectStandardError = true; //命令提示是否经过
                probe.Start(); //开始执行进程
                probe.WaitForExit();

                str = probe.StandardError.ReadToEnd();
                matchs = Regex.Matches(str.ToLower(), "duration: (.*?),");
                // A missing duration line or any exception yields 0, which checkOutputDuration
                // treats as unknown.
                if (matchs.Count == 0)
                    return 0;
                return tSecondCount(matchs[0].Groups[1].Value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取总共的时间数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private long tSecondCount(string str)
        {
            // The fixed date prefix lets Convert.ToDateTime parse an "hh:mm:ss.ff" string as a
            // time of day. TotalSeconds is then truncated, so 00:03:20.75 gives 200.
            str = "2018/12/12 " + str;
            DateTime dtBegin = Convert.ToDateTime(str);
            return (long)dtBegin.TimeOfDay.TotalSeconds;
        }
    }
}
