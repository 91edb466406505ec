/*
 * Tests of PinYinConverter on single characters and strings. They check capitalized syllables,
 * initials, GB2312 level-1 span boundaries, the few characters mapped beyond level 1, and
 * pass-through of other text.
 */
using Xunit;

namespace Common.Tests
{
    public class PinYinTests
    {
        [Fact]
        public void ChineseTextBecomesPinyin()
        {
            // Get capitalizes each syllable and joins them without a separator, while GetFirst
            // keeps only their initials; an empty input gives an empty result.
            Assert.Equal("ZhongGuo", PinYinConverter.Get("中国"));
            Assert.Equal("ZG", PinYinConverter.GetFirst("中国"));
            Assert.Equal("", PinYinConverter.GetFirst(""));
        }

        [Fact]
        public void EachSyllableSpansFromItsFirstToItsLastCharacter()
        {
            // 啊 and 阿 open and close the span of "a"; 座, the last level-1 character, closes "zuo".
            Assert.Equal("A", PinYinConverter.Get('啊'));
            Assert.Equal("A", PinYinConverter.Get('阿'));
            Assert.Equal("Ai", PinYinConverter.Get('埃'));
            Assert.Equal("Zuo", PinYinConverter.Get('座'));
            // ü is written as v.
            Assert.Equal("Lv", PinYinConverter.Get('绿'));
        }

        [Fact]
        public void BeyondLevelOneOnlyKeptWordsHavePinyin()
        {
            // Beyond level 1, only kept characters have pinyin; any other character becomes the
            // empty string rather than passing through.
            Assert.Equal("Di", PinYinConverter.Get("氐"));
            Assert.Equal("", PinYinConverter.Get("亍"));
        }

        [Fact]
        public void OtherTextPassesUnchanged()
        {
            // ASCII and full-width punctuation are copied unchanged, even between Chinese
            // characters.
            Assert.Equal("abc, 1!", PinYinConverter.Get("abc, 1!"));
            Assert.Equal("。", PinYinConverter.Get("。"));
            Assert.Equal("Zhong-Wen", PinYinConverter.Get("中-文"));
        }
    }
}
