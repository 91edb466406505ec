/*
 * Converts a media file with ffmpeg on background threads, writing the result under the file's
 * original path. The constructor renames the source to a ".bak" backup at once. Start runs
 * WorkRun, which launches ffmpeg and a reader thread that parses ffmpeg's error output into
 * progress. Callers poll the public flags and strings, which both threads write. CheckResult
 * finalises the files, and the catch in WorkRun puts the backup back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
namespace Common.ffmpeg
{
    public class FormatMp4
    {
        public bool isComplete;
        public bool isExit;
        public bool isError;
        public string errStr;
        public string progressStr;
        public float progress;
        private readonly string fromFilePath;
        private readonly string tarFilePath;
        private readonly string ffmpegPath;
        private long allSeconds;
        private Process process;

        /// <summary>
        /// File.Move throws if the source is missing, and then no backup exists. Any older ".bak"
        /// is deleted first so that the move can succeed.
        /// </summary>
        public FormatMp4(string _fromFilePath)
        {
            errStr = "";
            progressStr = "";
            ffmpegPath = PublicConfig.FFMPEGFilePath;
            allSeconds = 0;
            process = new Process();
            string text = _fromFilePath + ".bak";
            if (File.Exists(text))
            {
                File.Delete(text);
            }
            File.Move(_fromFilePath, text);
            fromFilePath = text;
            tarFilePath = _fromFilePath;
        }

        /// <summary>
        /// Pads each item with a space on both sides, so ["-i", "a"] gives " -i  a ".
        /// </summary>
        private string GetParam(List<string> cmdList)
        {
            var stringBuilder = new System.Text.StringBuilder();
            foreach (string cmd in cmdList)
            {
                stringBuilder.Append(" ").Append(cmd).Append(" ");
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns at once. The outcome shows only later, through isComplete, isError and errStr.
        /// </summary>
        public void Start()
        {
            var thread = new Thread(WorkRun);
            thread.IsBackground = true;
            thread.Start();
        }

        private void WorkRun()
        {
            NewC.CheckDownloadDir(tarFilePath);
            try
            {
                process.StartInfo.FileName = ffmpegPath;
                // The paths are quoted so that names with spaces stay single arguments. -y makes
                // ffmpeg overwrite the target, which is needed because the target path is the
                // original name.
                process.StartInfo.Arguments = string.Concat(new string[]
                {
                    "-i \"", fromFilePath, "\" -y \"", tarFilePath, "\" -hide_banner"
                });
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                // Only the error stream is redirected, since that is where ffmpeg prints the
                // duration and time= lines that CheckFormatToMp4 parses.
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                // The reader starts only after process.Start, because StandardError is available
                // only once the process is running.
                var thread = new Thread(CheckFormatToMp4);
                thread.IsBackground = true;
                thread.Start();
                process.WaitForExit();
                int exitCode = process.ExitCode;
                process.Close();
                // A non-zero exit is sent to the catch block, which restores the backup.
                if (exitCode != 0)
                {
                    throw new Exception("ffmpeg exit code " + exitCode);
                }
                CheckResult();
            }
            catch (Exception ex)
            {
                isComplete = true;
                isError = true;
                errStr = ex.Message;
                // The original goes back under the caller's name, in place of any partial output.
                if (File.Exists(fromFilePath))
                {
                    File.Delete(tarFilePath);
                    File.Move(fromFilePath, tarFilePath);
                }
            }
        }

        private void CheckFormatToMp4()
        {
            // Loops until CheckResult or WorkRun's catch sets isComplete. Every exception in the
            // loop body is ignored, and the loop pauses 10 ms per pass.
            while (!isComplete)
            {
                try
                {
                    string text = process.StandardError.ReadLine();
                    // The header line "duration: 00:01:30.00, start" yields "00:01:30.00", which
                    // sets allSeconds to 90.
                    MatchCollection matches = Regex.Matches(text.ToLower(), "duration: (.*?),");
                    if (matches.Count > 0)
                    {
                        allSeconds = FormatTimeToLong(matches[0].Groups[1].Value);
                    }
                    matches = Regex.Matches(text.ToLower(), "time=(.*?) bitrate");
                    if (matches.Count > 0)
                    {
                        long num = FormatTimeToLong(matches[0].Groups[1].Value);
                        // For example, time=00:00:45.00 with a duration of 90 gives progress 50.
                        progress = (float)num / (float)allSeconds * 100f;
                        progressStr = string.Format("{0}  {1}  {2}", num, allSeconds, progress);
                        if (matches[0].ToString().Contains("befound"))
                        {
                            CheckResult();
                        }
                    }
                }
                catch
                {
                }
                Thread.Sleep(10);
            }
        }

        private void CheckResult()
        {
            // Both WorkRun and the reader thread can call this method, so the flag makes any later
            // call do nothing.
            if (isComplete)
            {
                return;
            }
            // If no output was produced, the backup is moved back to the target path so that the
            // file is not lost.
            if (!File.Exists(tarFilePath))
            {
                File.Move(fromFilePath, tarFilePath);
            }
            if (File.Exists(fromFilePath))
            {
                File.Delete(fromFilePath);
            }
            isComplete = true;
            isExit = true;
        }

        /// <summary>
        /// Prepends a fixed date so that Convert.ToDateTime reads "hh:mm:ss.ff" as a time of day.
        /// The cast to long drops the fractional part, so "00:01:30.75" becomes 90.
        /// </summary>
        private long FormatTimeToLong(string time)
        {
            time = "2021-09-01 " + time;
            DateTime date = Convert.ToDateTime(time);
            return (long)date.TimeOfDay.TotalSeconds;
        }
    }
}
