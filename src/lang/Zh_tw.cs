/*
 * Holds Traditional Chinese display text in one static dictionary, keyed either by short
 * identifiers or by the full English text.
 */
using System.Collections.Generic;

namespace Common.lang
{
    public static class Zh_tw
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, and a repeated key would throw when the
        /// class first initializes. The entry with {0} expects a format argument, and each \\n
        /// stays a literal backslash and n in the stored text.
        /// </summary>
        public static Dictionary<string, string> Default = new Dictionary<string, string>()
        {
            { "account", "帳號" },
            { "Added", "已添加" },
            { "add_folder", "添加文件夾" },
            { "Address", "地址" },
            { "Algorithm", "算法" },
            { "all", "全部" },
            { "An account is needed to use this software.", "本程式需要一個帳戶。" },
            { "an_exception_has_occurred", "捕獲意外錯誤" },
            { "Anime", "動畫" },
            { "answer", "解答" },
            { "answer_code", "認證碼" },
            { "anti_leak", "防外流" },
            { "anti_leak_hint", "當啟用這個選項時，用戶看不到下載位置、也不能從下載列表打開文件和文件夾。\\n這樣能防外流和維護版權。\\n" + "如果這是你自己的電腦，那沒有必要啟用它。" },
            { "app_will_now_exit", "軟件將於{0}秒後關閉。" },
            { "app_will_restart", "軟件將重啟" },
            { "AsianSEX", "亞洲色情" },
            { "Author", "作者" },
            { "Automatically_start_at_system_startup", "系統啟動時自動啟動" }
        };
    }
}
