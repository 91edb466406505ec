/*
 * Runs ffmpeg as a child process to concatenate a list of videos through a concat list file, to
 * re-encode one input, or to mux a video stream and an audio stream by stream copy. Start picks
 * the worker by constructor mode and runs it on a background thread. The worker sends ffmpeg's
 * output to a randomly named temp file beside the target, while a second thread reads stderr to
 * update progress and progressStr. On success, _DeleteTsFile runs once under finishLock, replaces
 * the target with the temp file and, outside debug mode, deletes the sources. Callers poll the
 * public fields: isError and errStr report failure, and isExit is set after the file step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text.RegularExpressions;
namespace Common.ffmpeg
{
    public class MergeVideo
    {
        /// <summary>
        /// Set true when the file step begins or an error is recorded; the progress loop stops once
        /// it is true.
        /// </summary>
        public bool isComplete = false;//  是否处理完毕
        public bool isExit = false;//  是否已结束
        public bool isError = false;//  是否出错
        public string errStr = "";//  错误消息
        public string progressStr = "";//  进度文本
        /// <summary>
        /// Percentage of Length read from ffmpeg's size field, clamped at 100.
        /// </summary>
        public float progress = 0;//  进度
        /// <summary>
        /// Stays empty with the transcode constructor, so _MergeVideo drops the concat options and
        /// the file step deletes no sources.
        /// </summary>
        private readonly List<string> inputFilePaths = new List<string>();//  输入文件
        private readonly string inFileName = "";//  输入文件
        private readonly string videoFilePath;
        private readonly string tmpVideoFilePath;
        private readonly bool videoAndAudio;
        private readonly string ffmpegPath = PublicConfig.FFMPEGFilePath;
        /// <summary>
        /// Divisor for ffmpeg's size value. The merge constructor stores the summed source bytes
        /// divided by 1024, so two files of 1,048,576 bytes give 2048.
        /// </summary>
        private readonly long Length = 0;
        /// <summary>
        /// One Process object serves every run; the retry loop in _MergeVideoAndAudio closes it and
        /// starts it again.
        /// </summary>
        private readonly Process process = new Process();
        private readonly object finishLock = new object();
        /// <summary>
        /// 视频转码
        /// </summary>
        public MergeVideo(string _fromFilePath, string _saveFilePath,long _length)
        {
            Length = _length;
            inFileName = _fromFilePath;
            videoFilePath = _saveFilePath;
            // The temp file sits in the target's folder, so the final File.Move stays within that
            // folder.
            tmpVideoFilePath = Path.Combine(Path.GetDirectoryName(videoFilePath), PublicConfig.Random + Path.GetExtension(videoFilePath));
        }
        /// <summary>
        /// 视频合并
        /// </summary>
        public MergeVideo(List<string> _files, string _saveFilePath,bool _videoAndAudio=false)
        {
            videoAndAudio = _videoAndAudio;
            this.videoFilePath = _saveFilePath;
            this.inputFilePaths = _files;
            this.tmpVideoFilePath = Path.Combine(Path.GetDirectoryName(this.videoFilePath), PublicConfig.Random + Path.GetExtension(this.videoFilePath));
            if (!_videoAndAudio)
            {
                // Only concat mode needs the list file. In mux mode inFileName stays empty and
                // each source is passed as its own -i.
                this.inFileName = PublicConfig.TempDir + PublicConfig.Random + ".txt";
                NewC.CheckDownloadDir(this.inFileName);
                File.WriteAllText(this.inFileName, _GetConcatList(_files));
            }
            //  计算大小
            foreach(string item in _files)
            {
                Length += new FileInfo(item).Length;
            }
            // Integer division drops the remainder, so 1,500 bytes in total becomes 1.
            Length /= 1024;
        }
        private string _GetConcatList(List<string> o)
        {
            StringBuilder t = new StringBuilder();
            foreach (string item in o)
            {
                // Each line reads file 'path'. A single quote in the path is closed, escaped and
                // reopened, as the list format asks.
                t.Append("file \'" + item.Replace("'", "'\\''") + "\'" + Environment.NewLine);
            }
            return t.ToString();
        }
        /// <summary>
        /// 开始转换
        /// </summary>
        public void Start()
        {
            //  分音视频
            if(videoAndAudio)
            {
                // Start returns at once. Background threads do not keep the application alive if
                // it exits mid-run.
                Thread ts = new Thread(new ThreadStart(_MergeVideoAndAudio))
                {
                    IsBackground = true
                };
                ts.Start();
            }
            else
            {
                //  合并视频
                Thread ts = new Thread(new ThreadStart(_MergeVideo))
                {
                    IsBackground = true
                };
                ts.Start();
            }
        }
        /// <summary>
        /// 合并视频
        /// </summary>
        private void _MergeVideo()
        {
            //  创建目录
            NewC.CheckDownloadDir(this.videoFilePath);
            //   合并
            try
            {
                process.StartInfo.FileName = ffmpegPath;
                // For a merge this builds -f concat -safe 0 -i "list.txt" -c:a aac -c:v libx264
                // "temp". -safe 0 lets the list hold absolute paths. Without sources, the single
                // input file is re-encoded directly.
                process.StartInfo.Arguments = (inputFilePaths.Count > 0 ? "-f concat -safe 0 " : "") + "-i \"" + inFileName + "\" -c:a aac -c:v libx264 \"" + this.tmpVideoFilePath + "\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                //  获取进度
                Thread tp = new Thread(new ThreadStart(_GetProgress))
                {
                    IsBackground = true
                };
                tp.Start();
                // Stderr is read on tp while this thread waits, so ffmpeg does not stall on a full
                // stderr pipe.
                process.WaitForExit();
                int exitCode = process.ExitCode;
                process.Close();
                // A failed run leaves the target and the sources as they were.
                if (exitCode != 0)
                {
                    throw new Exception("ffmpeg exit code " + exitCode);
                }
                _DeleteTsFile();
            }
            catch (Exception ex)
            {
                // Setting isComplete ends the progress loop and blocks a later file step.
                isComplete = isError = true;
                errStr = ex.Message;
            }
        }
        /// <summary>
        /// 合并音视频
        /// </summary>
        private void _MergeVideoAndAudio()
        {
            //   合并音视频
            int ix = 0;
            string str = "";
            foreach (string item in inputFilePaths)
            {
                str += "-i \"" + item + "\" ";
            }
            // Video comes from the first input and audio from the second, both copied without
            // re-encoding. -y overwrites a temp file left by an earlier try.
            str += " -c:v copy -c:a copy -map 0:v -map 1:a -y \"" + tmpVideoFilePath + "\"";
            while (true)
            {
                //  创建目录
                NewC.CheckDownloadDir(this.videoFilePath);
                try
                {
                    process.StartInfo.FileName = ffmpegPath;
                    process.StartInfo.Arguments = str;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.Start();
                    //  获取进度
                    Thread tp = new Thread(new ThreadStart(_GetProgress))
                    {
                        IsBackground = true
                    };
                    tp.Start();
                    process.WaitForExit();
                    int exitCode = process.ExitCode;
                    process.Close();
                    //  是否成功
                    if (new FileInfo(tmpVideoFilePath).Length == 0 && ix < 5)
                    {
                        ix++;
                        continue;
                    }
                    // After the last try, a failed run or an empty file leaves the target and the
                    // sources as they were.
                    if (exitCode != 0 || new FileInfo(tmpVideoFilePath).Length == 0)
                    {
                        throw new IOException("ffmpeg left no usable output, exit code " + exitCode);
                    }
                    _DeleteTsFile();
                    break;
                }
                catch (Exception ex)
                {
                    isComplete = isError = true;
                    errStr = ex.Message;
                    break;
                }
            }
        }
        /// <summary>
        /// 获取进度
        /// </summary>
        private void _GetProgress()
        {
            while (!isComplete)
            {
                try
                {
                    // ReadLine blocks until ffmpeg writes a line. At end of stream it returns
                    // null, ToLower then throws, and the catch swallows it, so the loop keeps
                    // polling until isComplete is set.
                    string s = process.StandardError.ReadLine();
                    //  提取进度
                    MatchCollection matchCollection = Regex.Matches(s.ToLower(), @"size=\s*(\d*).*time=(\d+):(\d+):(\d+)\.(\d+)");
                    if(matchCollection.Count == 0)
                    {
                        // This runs only when the line has no progress match. The failure is
                        // reported here, and it stops further progress reading and the file step.
                        matchCollection = Regex.Matches(s.ToLower(), @"failed to open file");
                        if(matchCollection.Count > 0)
                        {
                            //  访问被拒绝
                            isComplete = isError = true;
                            errStr = s;
                        }
                    }
                    if(matchCollection.Count > 0)
                    {
                        //  正在转码
                        long i = Convert.ToInt64(matchCollection[0].Groups[1].Value);
                        // With i = 1024 and Length = 2048 this gives 50. If Length is 0, the float
                        // division yields infinity or NaN. The clamp turns infinity into 100 but
                        // leaves NaN unchanged.
                        progress = ((float)i / (float)Length) * 100;
                        if(progress>100)
                        {
                            progress = 100f;
                        }
                        progressStr = string.Format("{0}/{1}({2}%)", i, Length, progress);
                        System.Diagnostics.Debug.WriteLine(progressStr);
                        // If the matched text contains code=403, the file step starts from this
                        // thread instead of waiting for the worker.
                        if(matchCollection[0].ToString().Contains("code=403"))
                        {
                            _DeleteTsFile();
                        }
                    }
                }
                catch
                {
                }
                //  休息一会，防止IO无法写入
                Thread.Sleep(10);
            }
        }
        /// <summary>
        /// 删除合成文件
        /// </summary>
        private void _DeleteTsFile()
        {
            // The check and the set are taken together, so only one thread does the file work.
            lock (finishLock)
            {
                // A second caller, or a call after an error, returns here without touching any
                // file.
                if (isComplete)
                {
                    return;
                }
                isComplete = true;
            }
            // Retries once a second with no limit until the delete, move and source deletions all
            // succeed.
            while (true)
            {
                try
                {
                    //  删除原来文件
                    if (File.Exists(videoFilePath)) File.Delete(videoFilePath);

                    //  重命名
                    File.Move(tmpVideoFilePath, videoFilePath);

                    //  文件不存了
                    foreach (string item in inputFilePaths.Where(o => { return !PublicConfig.Debug; }))
                    {
                        File.Delete(item);
                    }
                    isExit = true;
                    return;
                }
                catch (Exception ex)
                {
                    if (PublicConfig.Debug)
                    {
                        // In debug mode each failed try shows a blocking dialog before the wait.
                        MessageBox.Show(ex.ToString());
                    }
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
