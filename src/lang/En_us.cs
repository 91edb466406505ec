/*
 * English table of interface strings, keyed by the same ids as the other language tables.
 */
using System.Collections.Generic;

namespace Common.lang
{
    /// <summary>
    /// English strings, with the keys of Zh_tw.
    /// </summary>
    public static class En_us
    {
        /// <summary>
        /// Keys mix snake_case ids with whole English sentences, and a lookup only succeeds on an
        /// exact match, so a key must read the same in every table. A value's {0} is a format slot.
        /// In anti_leak_hint, \\n is a literal backslash followed by n, which GetMsg turns into a
        /// newline. Language\en-us.json can override single keys, as LanguageTests does for
        /// account.
        /// </summary>
        public static Dictionary<string, string> Default = new Dictionary<string, string>()
        {
            { "account", "Account" },
            { "Added", "Added" },
            { "add_folder", "Add folder" },
            { "Address", "Address" },
            { "Algorithm", "Algorithm" },
            { "all", "All" },
            { "An account is needed to use this software.", "An account is needed to use this software." },
            { "an_exception_has_occurred", "An exception has occurred" },
            { "Anime", "Anime" },
            { "answer", "Answer" },
            { "answer_code", "Answer code" },
            { "anti_leak", "Anti-leak" },
            { "anti_leak_hint", "When this option is on, users cannot see the download location, nor open files and folders from the download list.\\nThis prevents leaks and protects copyright.\\n" + "If this is your own computer, there is no need to turn it on." },
            { "app_will_now_exit", "The application will close in {0} seconds." },
            { "app_will_restart", "The application will restart" },
            { "AsianSEX", "Asian adult" },
            { "Author", "Author" },
            { "Automatically_start_at_system_startup", "Start automatically at system startup" }
        };
    }
}
