/*
 * Tests of the stores kept in ConfigDir. They check that DownListInfo changes only after Start and
 * replaces tasks with equal part info, and that History keeps the newest entry first with a cap of
 * 100. They also check the AES round trip, the encrypted cookie file, log dropping and desktop
 * shortcut creation and removal.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Mode;
using Xunit;

namespace Common.Tests
{
    public class StoreTests
    {
        public StoreTests()
        {
            // Every store writes under ConfigDir, so the folder must exist before any test runs.
            Directory.CreateDirectory(PublicConfig.ConfigDir);
        }

        private static JJDownInfo Task(int av, string name)
        {
            // Cid equals av and PName varies, so each av names one distinct task.
            return new JJDownInfo { Pinfo = new BiliPInfo { Av = av, P = 1, Cid = av, Name = "n", PName = name, Type = "mp4" } };
        }

        [Fact]
        public void DownListInfoChangesOnlyAfterStart()
        {
            // Deleting the saved list makes the file read at the end reflect only this test's Set
            // and Del calls.
            File.Delete(PublicConfig.DownInfoPath);
            DownListInfo.Start = false;
            DownListInfo.Set(Task(901, "a"));
            // Before Start is true, Set leaves the list unchanged.
            Assert.DoesNotContain(DownListInfo.DownListInfoList, t => t.Pinfo.Av == 901);

            DownListInfo.Start = true;
            DownListInfo.Set(Task(901, "a"));
            DownListInfo.Set(Task(902, "b"));
            var replaced = Task(901, "a");
            DownListInfo.Set(replaced);
            // A second Set with equal part info replaces the stored task instead of adding one,
            // and Same shows the new instance is the one kept.
            Assert.Single(DownListInfo.DownListInfoList, t => t.Pinfo.Av == 901);
            Assert.Same(replaced, DownListInfo.DownListInfoList.First(t => t.Pinfo.Av == 901));

            // Del matches by value, so a fresh instance with the same fields removes task 902.
            DownListInfo.Del(Task(902, "b"));
            Assert.DoesNotContain(DownListInfo.DownListInfoList, t => t.Pinfo.Av == 902);
            // The list is saved to DownInfoPath as a JSON array after each change.
            var saved = JsonToDictionary.JsonToObject<JJDownInfo[]>(File.ReadAllText(PublicConfig.DownInfoPath));
            Assert.Contains(saved, t => t.Pinfo.Av == 901);
            Assert.DoesNotContain(saved, t => t.Pinfo.Av == 902);
        }

        [Fact]
        public void HistoryKeepsTheNewestFirstAndIsSaved()
        {
            History.DeleteAllHistory();
            History.AddHistory(1, "down", "one");
            History.AddHistory(2, "down", "two");
            History.AddHistory(1, "down", "one again");
            string key1 = string.Format(PublicVar.PasteKey, "down", 1), key2 = string.Format(PublicVar.PasteKey, "down", 2);
            // Keys come from PasteKey with the type and av. Re-adding av 1 moves its key to the
            // front with no duplicate, so the order is key1, key2.
            Assert.Equal(new[] { key1, key2 }, PublicVar.HistoryList);
            // HistoryPath maps each key to its latest value, so the key for av 1 now holds "one
            // again".
            Assert.Equal("one again", JsonToDictionary.JsonToObject<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(PublicConfig.HistoryPath))[key1]);

            History.DeleteHistory(key1);
            Assert.Equal(new[] { key2 }, JsonToDictionary.JsonToObject<string[]>(File.ReadAllText(PublicConfig.HistoryListPath)));

            for (int av = 100; av < 205; av++)
            {
                History.AddHistory(av, "down", "v");
            }
            // Worked numbers: after the delete only key2 remains, and 105 more adds make 106. Both
            // the list and the dictionary are cut to 100, keeping the keys for av 105 to 204.
            Assert.Equal(100, PublicVar.HistoryList.Count);
            Assert.Equal(100, PublicVar.Histroy.Count);
            // The newest key stays at the front.
            Assert.Equal(string.Format(PublicVar.PasteKey, "down", 204), PublicVar.HistoryList[0]);

            History.DeleteAllHistory();
            // The saved list may start with a UTF-8 byte-order mark, which is trimmed before the
            // text is compared with an empty JSON array.
            Assert.Equal("[]", File.ReadAllText(PublicConfig.HistoryListPath).TrimStart('\uFEFF'));
        }

        [Fact]
        public void AesRoundTripsAndRejectsBadInput()
        {
            string secret = Aes.Encrypt_AES("中文 cookie=1");
            Assert.NotEqual("中文 cookie=1", secret);
            Assert.Equal("中文 cookie=1", Aes.Decrypt_AES(secret));
            // Decrypt_AES returns the empty string, rather than throwing, for input that is too
            // short or not base64.
            Assert.Equal("", Aes.Decrypt_AES("short"));
            Assert.Equal("", Aes.Decrypt_AES("this is not base64 at all"));
        }

        [Fact]
        public void CookieIsStoredEncrypted()
        {
            PublicConfig.BilibiliCookie = "SESSDATA=abc";
            // The setter keeps the value in a cache and writes only the encrypted form to
            // BilibiliCookieFilePath.
            Assert.Equal("SESSDATA=abc", PublicConfig.BilibiliCookie);
            string stored = File.ReadAllText(PublicConfig.BilibiliCookieFilePath, Encoding.UTF8);
            Assert.NotEqual("SESSDATA=abc", stored);
            Assert.Equal("SESSDATA=abc", Aes.Decrypt_AES(stored));
            // An empty value empties the cache, so the next read decrypts what the file holds.
            PublicConfig.BilibiliCookie = "";
            File.WriteAllText(PublicConfig.BilibiliCookieFilePath, Aes.Encrypt_AES("SESSDATA=x"), Encoding.UTF8);
            Assert.Equal("SESSDATA=x", PublicConfig.BilibiliCookie);
        }

        [Fact]
        public void LogDataIsDroppedWithoutTheDebugFile()
        {
            // The test folder holds no debug file, so ShowLog is off.
            Assert.False(PublicConfig.ShowLog);
            PublicConfig.LogData = "line";
            // With logging off, assigned log text is discarded.
            Assert.Equal("", PublicConfig.LogData);
        }

        [Fact]
        public void ShortcutIsCreatedAndRemoved()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Directory.CreateDirectory(desktop);
            var shortcut = new Desktop();
            // CreateShortCut writes a .lnk on the desktop whose target is this executable and
            // whose WindowStyle is 1; RemoveShortCut deletes that same path.
            shortcut.CreateShortCut();
            string path = desktop + "/SHORTCUT_NAME.lnk";
            string text = File.ReadAllText(path);
            Assert.Contains("TargetPath=" + System.Windows.Forms.Application.ExecutablePath, text);
            Assert.Contains("WindowStyle=1", text);
            shortcut.RemoveShortCut();
            Assert.False(File.Exists(path));
        }
    }
}
