/*
 * Runs the ffmpeg jobs FormatMp4, GenMp3File and MergeVideo on two-second clips generated for each
 * test, and checks their output with ffprobe. It also covers the danmu XML download, which writes
 * an .ass subtitle file. Each test starts a job and polls its completion flags with WaitFor before
 * reading results. Each job is also fed a file that is not media, to check that a failed run
 * leaves the inputs and any existing output as they were.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Common.ffmpeg;
using Xunit;

namespace Common.Tests
{
    /// <summary>
    /// Media is made here with ffmpeg's lavfi sources and read back with ffprobe.
    /// </summary>
    public class MediaTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own fresh folder under
        /// the temp path.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public MediaTests()
        {
            Directory.CreateDirectory(dir);
        }

        private static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                // Standard error is drained in the background while standard output is read.
                // Reading one pipe to the end while the other fills up could block both processes.
                process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        private string Make(string name, string sources)
        {
            string path = Path.Combine(dir, name);
            // -y overwrites an existing file, so the same name can be made again. -t 2 caps every
            // clip at two seconds.
            Run("ffmpeg", "-v error -y " + sources + " -t 2 \"" + path + "\"");
            Assert.True(File.Exists(path));
            return path;
        }

        /// <summary>
        /// A file that ffmpeg can't read, so the converter exits with an error.
        /// </summary>
        private string Broken(string name)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "not media");
            return path;
        }

        private const string Video = "-f lavfi -i testsrc=duration=2:size=64x48:rate=10";
        private const string Audio = "-f lavfi -i sine=duration=2";

        /// <summary>
        /// The container's format name, its duration in seconds, and its stream types.
        /// </summary>
        private static (string Format, double Duration, string Streams) Probe(string path)
        {
            // With nw=1:nk=1 only bare values are printed, one per line. The stream types come
            // first and the format name and duration come last. That is why the last two lines are
            // taken as format and duration and the rest are joined with commas, e.g. lines video,
            // audio, name, 2.0 give Streams "video,audio".
            var lines = Run("ffprobe", "-v error -show_entries format=format_name,duration:stream=codec_type -of default=nw=1:nk=1 \"" + path + "\"")
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return (lines[lines.Length - 2], double.Parse(lines[lines.Length - 1], CultureInfo.InvariantCulture), string.Join(",", lines.Take(lines.Length - 2)));
        }

        private static void WaitFor(Func<bool> done)
        {
            // Up to 600 polls of 100 ms each, so a job has about a minute to finish.
            for (int i = 0; i < 600 && !done(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(done(), "the conversion did not end");
        }

        [Fact]
        public void FormatMp4ConvertsInPlace()
        {
            // The .mp4 name holds FLV data (the -f flv output option), which gives the converter
            // something to change. The spaces in the name also test quoting.
            string path = Make("clip one - av1 - P1.mp4", Video + " -f flv");
            Assert.Equal("flv", Probe(path).Format);
            var job = new FormatMp4(path);
            job.Start();
            WaitFor(() => job.isComplete);
            Assert.False(job.isError, job.errStr);
            Assert.Contains("mp4", Probe(path).Format);
            // Converting in place leaves no .bak file behind, both after success and after
            // failure.
            Assert.False(File.Exists(path + ".bak"));

            string broken = Broken("broken.flv");
            var failed = new FormatMp4(broken);
            failed.Start();
            WaitFor(() => failed.isComplete);
            Assert.True(failed.isError);
            // A failed conversion keeps the original bytes.
            Assert.Equal("not media", File.ReadAllText(broken));
            Assert.False(File.Exists(broken + ".bak"));
        }

        [Fact]
        public void GenMp3FileTakesTheSoundOfAVideo()
        {
            string video = Make("av.mkv", Video + " " + Audio);
            // The out folder does not exist yet when the job starts.
            string mp3 = Path.Combine(dir, "out", "sound.mp3");
            var job = new GenMp3File(video, mp3);
            job.Start();
            WaitFor(() => job.isComplete);
            Assert.False(job.isError, job.errStr);
            // Progress is exactly 100 once the job completes without error.
            Assert.Equal(100f, job.progress);
            Assert.Equal("mp3", Probe(mp3).Format);
            Assert.Equal("audio", Probe(mp3).Streams);

            var failed = new GenMp3File(Broken("broken.mkv"), Path.Combine(dir, "out", "broken.mp3"));
            failed.Start();
            WaitFor(() => failed.isComplete);
            Assert.True(failed.isError);
        }

        [Fact]
        public void MergeVideoTranscodesOneFile()
        {
            string source = Make("in.avi", Video);
            string target = Path.Combine(dir, "out", "one.mp4");
            // The third argument is the source size in kilobytes, here its byte length divided by
            // 1024.
            var job = new MergeVideo(source, target, new FileInfo(source).Length / 1024);
            job.Start();
            // MergeVideo is waited on through isExit or isError rather than isComplete.
            WaitFor(() => job.isExit || job.isError);
            Assert.False(job.isError, job.errStr);
            Assert.Contains("mp4", Probe(target).Format);
            // A single-file transcode keeps its source.
            Assert.True(File.Exists(source));

            File.WriteAllText(target, "old");
            var failed = new MergeVideo(Broken("broken.avi"), target, 1);
            failed.Start();
            WaitFor(() => failed.isExit || failed.isError);
            Assert.True(failed.isError);
            // The failed run leaves the earlier target content untouched.
            Assert.Equal("old", File.ReadAllText(target));
        }

        [Fact]
        public void MergeVideoJoinsAList()
        {
            var parts = new List<string> { Make("a.mp4", Video), Make("b.mp4", Video) };
            string target = Path.Combine(dir, "joined.mp4");
            var job = new MergeVideo(parts, target);
            job.Start();
            WaitFor(() => job.isExit || job.isError);
            Assert.False(job.isError, job.errStr);
            // Two two-second clips joined end to end last about four seconds, and the range allows
            // for container rounding.
            Assert.InRange(Probe(target).Duration, 3.8, 4.2);
            // Joined parts are deleted after success.
            Assert.DoesNotContain(parts, File.Exists);
        }

        [Fact]
        public void MergeVideoMuxesVideoAndAudio()
        {
            var parts = new List<string> { Make("v.mp4", Video), Make("a.m4a", Audio) };
            string target = Path.Combine(dir, "muxed.mp4");
            // With true, the parts end up as separate streams of one file, as the "video,audio"
            // check below shows.
            var job = new MergeVideo(parts, target, true);
            job.Start();
            WaitFor(() => job.isExit || job.isError);
            Assert.False(job.isError, job.errStr);
            Assert.Equal("video,audio", Probe(target).Streams);
            Assert.DoesNotContain(parts, File.Exists);

            // MP4 can't hold the PCM sound of a WAV, so every try writes an empty file.
            parts = new List<string> { Make("v.mp4", Video), Make("a.wav", Audio) };
            var failed = new MergeVideo(parts, target, true);
            failed.Start();
            WaitFor(() => failed.isExit || failed.isError);
            Assert.True(failed.isError);
            // When the merge fails, the parts are kept.
            Assert.All(parts, p => Assert.True(File.Exists(p)));
        }

        [Fact]
        public void DownloadXmlFileSavesCommentsAndMakesSubtitles()
        {
            const string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><i><d p=\"12.5,1,25,16777215\">第二条</d><d p=\"1.25,5,25,16711680\">first</d></i>";
            // The server answers only /42.xml with the XML, and every other path gets an empty
            // body.
            using (var server = new LoopbackServer(c => LoopbackServer.Reply(c, c.Request.Url.AbsolutePath == "/42.xml" ? xml : "")))
            {
                // {1} in the template is where the id passed to DownloadXmlFile is expected, here
                // 42.
                PublicConfig.DanmuXmlUrl = server.Url + "{1}.xml";
                string path = Path.Combine(dir, "42.xml");
                Assert.True(Helper.DownloadXmlFile(path, 42));
                Assert.Equal(xml, File.ReadAllText(path));
                // The subtitle file is written beside the XML, with the same name and an .ass
                // extension.
                var dialogue = File.ReadAllLines(Path.Combine(dir, "42.ass")).Where(l => l.StartsWith("Dialogue:")).ToArray();
                Assert.Equal(2, dialogue.Length);
                // Dialogue is ordered by start time, not by XML order. The entry at 1.25 s comes
                // first and runs until 5.25 s, and the one at 12.5 s comes second.
                Assert.StartsWith("Dialogue: 0,0:00:01.25,0:00:05.25,", dialogue[0]);
                Assert.EndsWith("first", dialogue[0]);
                Assert.StartsWith("Dialogue: 0,0:00:12.50,", dialogue[1]);
                Assert.EndsWith("第二条", dialogue[1]);
            }
        }
    }
}
