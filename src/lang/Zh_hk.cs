/*
 * Traditional Chinese (Hong Kong) table of interface strings, keyed by the same ids as the other
 * tables.
 */
using System.Collections.Generic;

namespace Common.lang
{
    /// <summary>
    /// 繁體中文（香港）字串，鍵與 Zh_tw 相同。
    /// </summary>
    public static class Zh_hk
    {
        /// <summary>
        /// LanguageTests expects a newline directly before 這樣能防外洩 in anti_leak_hint. Rewording the
        /// text after the first \\n marker, or removing the marker, fails that test.
        /// </summary>
        public static Dictionary<string, string> Default = new Dictionary<string, string>()
        {
            { "account", "帳戶" },
            { "Added", "已加入" },
            { "add_folder", "加入資料夾" },
            { "Address", "地址" },
            { "Algorithm", "演算法" },
            { "all", "全部" },
            { "An account is needed to use this software.", "使用本軟件需要一個帳戶。" },
            { "an_exception_has_occurred", "發生意外錯誤" },
            { "Anime", "動畫" },
            { "answer", "答案" },
            { "answer_code", "認證碼" },
            { "anti_leak", "防外洩" },
            { "anti_leak_hint", "啟用此選項後，用戶看不到下載位置，也不能從下載列表打開檔案和資料夾。\\n這樣能防外洩和保護版權。\\n" + "如果這是你自己的電腦，就不必啟用。" },
            { "app_will_now_exit", "軟件將於{0}秒後關閉。" },
            { "app_will_restart", "軟件將會重新啟動" },
            { "AsianSEX", "亞洲成人" },
            { "Author", "作者" },
            { "Automatically_start_at_system_startup", "系統啟動時自動執行" }
        };
    }
}
