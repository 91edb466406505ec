/*
 * Checks NewC's static helpers one area at a time: string cutting, time and size formatting, MD5
 * and Triple DES, name and path building, processes, logs, folders, the registry and ffmpeg
 * readiness. Several tests change PublicConfig values or write under the startup folder, the
 * registry or the temp path, then read the results back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Mode;
using Xunit;

namespace Common.Tests
{
    public class NewCTests
    {
        [Fact]
        public void GetStringCutsBetweenMarkers()
        {
            // GetString returns the text between the first "<" and the next ">". Passing true
            // keeps the markers.
            Assert.Equal("b", NewC.GetString("a<b>c<d>", "<", ">", false));
            Assert.Equal("<b>", NewC.GetString("a<b>c<d>", "<", ">", true));
            // GetLastString takes the last marked pair, here "<d>".
            Assert.Equal("d", NewC.GetLastString("a<b>c<d>", "<", ">", false, 0));
            // Missing markers give "".
            Assert.Equal("", NewC.GetString("abc", "<", ">", false));
        }

        [Fact]
        public void TimesConvertBothWays()
        {
            var time = new DateTime(2021, 9, 1, 8, 30, 0);
            int stamp = NewC.ConvertDateTimeInt(time);
            // ConvertDateTimeInt and GetTime round-trip a time given in whole seconds.
            Assert.Equal(time, NewC.GetTime(stamp.ToString()));
            // 3661 s is 1 h 1 min 1 s. Under an hour the hours are dropped (125 s gives 02:05),
            // and under a minute only the seconds remain.
            Assert.Equal("01:01:01", NewC.FormatSecondToHHmmss(3661));
            Assert.Equal("02:05", NewC.FormatSecondToHHmmss(125));
            Assert.Equal("07", NewC.FormatSecondToHHmmss(7));
        }

        [Fact]
        public void Md5OfFilesTextAndBytes()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");
            // The file hash comes out in lower case, while GetMd5 gives upper case.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", NewC.GetMD5HashFromFile(path));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", NewC.GetMd5("abc", false));
            // With true, only the middle 16 hex digits are kept, characters 8 to 23 of the full
            // hash.
            Assert.Equal("3CD24FB0D6963F7D", NewC.GetMd5("abc", true));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", BitConverter.ToString(NewC.MakeMD5(Encoding.ASCII.GetBytes("abc"))).Replace("-", "").ToLower());

            // A missing file gives "", unless the second argument is true, in which case
            // FileNotFoundException is thrown.
            Assert.Equal("", NewC.GetMD5HashFromFile(path + ".missing"));
            Assert.Throws<FileNotFoundException>(() => NewC.GetMD5HashFromFile(path + ".missing", true));
        }

        [Fact]
        public void TripleDesRoundTripsWithEveryOverload()
        {
            Assert.Equal("中文abc", NewC.Decrypt(NewC.Encrypt("中文abc")));
            // Text encrypted with PublicConfig.DesKey decrypts under the default key, and
            // Encoding.Default reads the Chinese characters back.
            Assert.Equal("中文abc", NewC.Decrypt(NewC.Encrypt("中文abc", PublicConfig.DesKey), Encoding.Default));
            Assert.Equal("text", NewC.Decrypt(NewC.Encrypt("text", "other key"), "other key"));
            // Text encrypted under another key does not decrypt under the default one.
            Assert.NotEqual("text", NewC.Decrypt(NewC.Encrypt("text", "other key")));
            byte[] data = { 1, 2, 3 };
            Assert.Equal(data, NewC.Decrypt(NewC.Encrypt(data)));
            Assert.Equal(data, NewC.Decrypt(NewC.Encrypt(data, new byte[] { 9 }), new byte[] { 9 }));
            // Input that isn't Base64 decrypts to "".
            Assert.Equal("", NewC.Decrypt("not base64!"));
        }

        [Fact]
        public void SizesAreFormatted()
        {
            Assert.Equal("512.00 B", NewC.FormatSize(512));
            Assert.Equal("1.50 MB", NewC.FormatSize(1.5 * 1024 * 1024));
            // GB is the largest unit, so 2048 GB is not rolled up any further.
            Assert.Equal("2048.00 GB", NewC.FormatSize(2048.0 * 1024 * 1024 * 1024));
            // FormatFileSize prints whole bytes below 1024 and two decimals above that.
            Assert.Equal("1023 B", NewC.FormatFileSize(1023));
            Assert.Equal("1.50 KB", NewC.FormatFileSize(1536));
            Assert.Equal("3.00 GB", NewC.FormatFileSize(3L * 1024 * 1024 * 1024));
            // A negative size throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => NewC.FormatFileSize(-1));
        }

        [Fact]
        public void FileNamesAndPathsAreBuilt()
        {
            // ":", "?" and "*" are removed, and &amp; is decoded to &.
            Assert.Equal("ab&c", NewC.FormatFileName("a:b?&amp;c*"));
            // GetFileName joins title and part with " - ". An empty title leaves only the part.
            Assert.Equal("Title - Part", NewC.GetFileName(2, "Title", "Part"));
            Assert.Equal("Part", NewC.GetFileName(2, "", "Part"));
            // When the part is the start of the title, only the title is kept, prefixed with the P
            // number, as in 2_Title. A title that already has that prefix is not prefixed twice.
            Assert.Equal("2_Title", NewC.GetFileName(2, "Title", "Tit"));
            Assert.Equal("2_Title", NewC.GetFileName(2, "2_Title", "Tit"));
            Assert.Equal("Title - Part", NewC.GetFileName(new BiliPInfo { Name = "Title", PName = "Part", P = 2 }));

            // GetFilePath appends " - av5 - P2" and the extension to the name. Here the part "123"
            // is left out, "Ti?" loses its "?", and a null title leaves only the part.
            Assert.Equal("/d/2_Title - av5 - P2.mp4", NewC.GetFilePath(2, "Title", "123", 5, ".mp4", "/d/"));
            Assert.Equal("/d/Ti - Part - av5 - P2.flv", NewC.GetFilePath(2, "Ti?", "Part", 5, ".flv", "/d/"));
            Assert.Equal("/d/Part - av5 - P2.mp4", NewC.GetFilePath(2, null, "Part", 5, ".mp4", "/d/"));
            // A 60-character title is cut to 50, and the default folder is DownloadDir.
            Assert.Equal(PublicConfig.DownloadDir + new string('x', 50) + " - P - av5 - P1.mp4", NewC.GetFilePath(1, new string('x', 60), "P", 5, ".mp4"));

            var info = new BiliPInfo { Av = 5, P = 2, Cid = 7, Type = "FLV" };
            // The temp path joins av, P and cid with dots and adds the type in lower case.
            Assert.Equal(PublicConfig.TempDir + "/5.2.7.flv", NewC.GetTempFilePath(info));
        }

        [Fact]
        public void ToGB2312DecodesEntities()
        {
            // Numeric character references such as &#20013; become their characters, and plain
            // text passes through unchanged.
            Assert.Equal("中文abc", NewC.ToGB2312("&#20013;&#25991;abc"));
            Assert.Equal("plain text", NewC.ToGB2312("plain text"));
        }

        [Fact]
        public void GetVerJoinsMajorAndMinor()
        {
            Assert.Equal(12, NewC.GetVer(typeof(NewCTests).Assembly.Location));
            // A missing file gives int.MaxValue.
            Assert.Equal(int.MaxValue, NewC.GetVer("/no/such/file.exe"));
        }

        [Fact]
        public void KillProcessEndsProcessesByName()
        {
            string name = "kp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string copy = Path.Combine(Path.GetTempPath(), name);
            // A copy of sleep under a random name gives a process that only this test owns.
            File.Copy("/bin/sleep", copy, true);
            Process.Start("chmod", "+x " + copy).WaitForExit();
            var child = Process.Start(copy, "30");
            // The name is passed in upper case, so the match on process names ignores case.
            NewC.KillProcess(name.ToUpper());
            Assert.True(child.WaitForExit(5000));
        }

        [Fact]
        public void SetLogAppendsToTheTaskLog()
        {
            // The log name is built from the arguments: SetLog(7, 2.5, 1, ...) writes
            // av7_1_2.5.txt.
            string path = System.Windows.Forms.Application.StartupPath + "/Log/av7_1_2.5.txt";
            File.Delete(path);
            NewC.SetLog(7, 2.5, 1, "first");
            NewC.SetLog(7, 2.5, 1, "second");
            string text = File.ReadAllText(path);
            File.Delete(path);
            // Both calls append to the same file, and each line carries its text after 状态：.
            Assert.Matches("状态：first\\r?\\n.*状态：second$", text);

            // A log that can't be written (here a folder stands at its path) is given up.
            Directory.CreateDirectory(path);
            // The call runs on a background thread, so a hang fails the assert instead of blocking
            // the test run.
            var writer = new System.Threading.Thread(() => NewC.SetLog(7, 2.5, 1, "lost")) { IsBackground = true };
            writer.Start();
            // SetLog has to return within 20 s even though the file can't be opened.
            bool returned = writer.Join(20000);
            Directory.Delete(path);
            Assert.True(returned);
        }

        [Fact]
        public void DirectoriesAreCreatedAndMeasured()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Only the folder part of the path is created, not file.bin itself.
            NewC.CheckDownloadDir(Path.Combine(dir, "sub", "file.bin"));
            Assert.True(Directory.Exists(Path.Combine(dir, "sub")));
            File.WriteAllBytes(Path.Combine(dir, "a.bin"), new byte[100]);
            File.WriteAllBytes(Path.Combine(dir, "sub", "b.bin"), new byte[23]);
            // The total includes subfolders: 100 + 23 bytes.
            Assert.Equal(123, NewC.GetDirLength(dir));
        }

        [Fact]
        public void DiskSpaceFallsBackWithoutDriveLetters()
        {
            // Both disk helpers answer int.MaxValue for a drive they can't read.
            Assert.Equal(int.MaxValue, NewC.GetHardDiskSpace("C:\\"));
            Assert.Equal(int.MaxValue, NewC.GetHardDiskFreeSpace("c"));
        }

        [Fact]
        public void RegistryEntriesAreWritten()
        {
            Assert.True(NewC.RegProtocol());
            // The protocol's open command quotes the executable path and passes the link as "%1".
            string command = (string)Registry.ClassesRoot.OpenSubKey("normenex\\shell\\open\\command").GetValue("");
            Assert.Equal("\"" + System.Windows.Forms.Application.ExecutablePath + "\" \"%1\"", command);

            const string emulation = "Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION";
            // The emulation key is created first so that it can be opened and read below.
            Registry.CurrentUser.CreateSubKey(emulation).Close();
            NewC.SetIEVer();
            var key = Registry.CurrentUser.OpenSubKey(emulation);
            // SetIEVer adds a value named after an .exe, holding the DWORD 9999.
            Assert.Contains(key.GetValueNames(), n => n.EndsWith(".exe") && (int)key.GetValue(n) == 9999);
        }

        [Fact]
        public void FfmpegIsReadyComparesTheFileMd5()
        {
            string md5 = NewC.GetMD5HashFromFile(PublicConfig.FFMPEGFilePath);
            // If no hash can be read, the message shows the path and whether the file exists.
            Assert.True(md5 != "", PublicConfig.FFMPEGFilePath + " " + File.Exists(PublicConfig.FFMPEGFilePath));
            // Stored in upper case, the hash still makes FfmpegIsReady true, and any other stored
            // value makes it false.
            PublicConfig.FFMPEGFileMD5 = md5.ToUpper();
            Assert.True(NewC.FfmpegIsReady());
            PublicConfig.FFMPEGFileMD5 = "0";
            Assert.False(NewC.FfmpegIsReady());
        }

        [Fact]
        public void DictionaryAndRandomHelpers()
        {
            var dic = new Dictionary<string, object> { { "a", 1 } };
            Assert.Equal(1, NewC.GetDicValue(dic, "a"));
            // A missing key gives "" rather than throwing.
            Assert.Equal("", NewC.GetDicValue(dic, "b"));
            for (int i = 0; i < 20; i++)
            {
                // Every result stays within 3 to 4 for the arguments (3, 5).
                Assert.InRange(NewC.Get_Rand_Int(3, 5), 3, 4);
            }
        }

        [Fact]
        public void ProvincesMapMarkedSyllables()
        {
            // A tone-marked syllable maps to a capitalised plain form, and one with no entry, like
            // xīn, gives "".
            Assert.Equal("Dao", NewC.GetProvinces("dāo"));
            Assert.Equal("Di", NewC.GetProvinces("dǐ"));
            Assert.Equal("", NewC.GetProvinces("xīn"));
        }
    }
}
