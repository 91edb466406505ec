/*
 * xUnit tests of Language.GetMsg. They cover the language chosen by PublicConfig.Language, the
 * fallback to zh-cn for missing keys and the empty string for unknown keys. They also cover JSON
 * files in LanguageDir overriding keys or adding a new language, and \\n markers becoming
 * newlines.
 */
using System;
using System.IO;
using Xunit;

namespace Common.Tests
{
    public class LanguageTests : IDisposable
    {
        /// <summary>
        /// GetMsg reads the Language folder once a process, on its first call, so the files are
        /// in place before any test here calls it.
        /// </summary>
        public LanguageTests()
        {
            Directory.CreateDirectory(PublicConfig.LanguageDir);
            // en-us.json overrides a built-in key and tries to add one that no table has;
            // xx-yy.json defines a language with no built-in table at all.
            File.WriteAllText(PublicConfig.LanguageDir + "en-us.json", "{\"account\":\"Login name\",\"not_built_in\":\"x\"}");
            File.WriteAllText(PublicConfig.LanguageDir + "xx-yy.json", "{\"Save_5\":\"Keep\"}");
        }

        public void Dispose()
        {
            // Resetting to the empty language after each test keeps the next test's first lookup
            // on the default zh-cn table.
            PublicConfig.Language = "";
        }

        [Fact]
        public void GetMsgReadsTheCurrentLanguageAndFallsBackToZhCn()
        {
            // With Language empty, lookups use zh-cn.
            Assert.Equal("保存", Language.GetMsg("Save_5"));
            PublicConfig.Language = "zh-tw";
            Assert.Equal("帳號", Language.GetMsg("account"));
            // zh-tw has no Save_5, so the zh-cn text is returned instead.
            Assert.Equal("保存", Language.GetMsg("Save_5"));
            Assert.Equal("", Language.GetMsg("no such key"));
            PublicConfig.Language = "ja-jp";
            Assert.Equal("アカウント", Language.GetMsg("account"));
        }

        [Fact]
        public void JsonFilesOverrideKeysAndAddLanguages()
        {
            PublicConfig.Language = "en-us";
            Assert.Equal("Login name", Language.GetMsg("account"));
            // A JSON file can only override keys the built-in tables know, so not_built_in still
            // reads as empty.
            Assert.Equal("", Language.GetMsg("not_built_in"));
            PublicConfig.Language = "xx-yy";
            Assert.Equal("Keep", Language.GetMsg("Save_5"));
            // GetMsg writes the zh-cn table out as a file in LanguageDir.
            Assert.True(File.Exists(PublicConfig.LanguageDir + "zh-cn.json"));
        }

        [Fact]
        public void LineBreakMarkersBecomeNewLines()
        {
            PublicConfig.Language = "zh-hk";
            Assert.Contains(Environment.NewLine + "這樣能防外洩", Language.GetMsg("anti_leak_hint"));
        }
    }
}
