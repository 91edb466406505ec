/*
 * Returns interface strings for the current language from five built-in dictionaries keyed by
 * lowercase culture codes such as "zh-cn". The static constructor loads them and marks a one-time
 * refresh as pending. The first GetMsg call then runs Update, which reads the saved language
 * choice, merges .json files from the language folder and writes the zh-cn table back out. Lookups
 * fall back to the default language from app settings, and any failure yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// 多语言库
    /// </summary>
    public static class Language
    {
        private static Dictionary<string, string> dicZh_CN;

        private static Dictionary<string, string> dicEn_US;

        private static Dictionary<string, string> dicZh_HK;

        private static Dictionary<string, string> dicJa_JP;

        private static Dictionary<string, string> dicZh_TW;

        private static Dictionary<string, Dictionary<string, string>> dicAll;

        /// <summary>
        /// True until the first GetMsg call runs Update.
        /// </summary>
        private static bool isStdLoad;

        /// <summary>
        /// 从语言字典中获取对应的多语言字符串
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string GetMsg(string Key)
        {
            string msg;
            try
            {
                if (isStdLoad)
                {
                    Update();
                }
                // Both the language and the key must exist here; otherwise the key is looked up in
                // the default language, where a missing entry throws and the result is "".
                if (dicAll.ContainsKey(PublicConfig.Language) && dicAll[PublicConfig.Language].ContainsKey(Key))
                {
                    // Turns the literal two-character sequence backslash-n stored in the text into
                    // a real line break.
                    msg = dicAll[PublicConfig.Language][Key].Replace("\\n", Environment.NewLine);
                }
                else
                {
                    // The default is the "DefaultLanguage" app setting if present, else "zh-cn".
                    msg = dicAll[ConfigurationManager.AppSettings["DefaultLanguage"] ?? "zh-cn"][Key].Replace("\\n", Environment.NewLine);
                }
            }
            catch
            {
                msg = "";
            }
            return msg;
        }



        static Language()
        {
            dicZh_CN = Common.lang.Zh_cn.Default;
            dicEn_US = Common.lang.En_us.Default;
            dicZh_HK = Common.lang.Zh_hk.Default;
            dicJa_JP = Common.lang.Ja_jp.Default;
            dicZh_TW = Common.lang.Zh_tw.Default;
            dicAll = new Dictionary<string, Dictionary<string, string>> { { "zh-cn", dicZh_CN }, { "zh-hk", dicZh_HK }, { "zh-tw", dicZh_TW }, { "en-us", dicEn_US }, { "ja-jp", dicJa_JP } };
            isStdLoad = true;
        }

        private static void Update()
        {
            try
            {
                // Cleared before any file access, so Update runs at most once per process even if
                // it throws partway.
                isStdLoad = false;
                if (File.Exists(PublicConfig.LanguageSaveFile))
                {
                    // The file's whole text becomes the language code with no trimming, so it must
                    // match a dicAll key exactly, case included, for lookups to use it.
                    PublicConfig.Language = File.ReadAllText(PublicConfig.LanguageSaveFile, Encoding.UTF8);
                }
                DirectoryInfo directory = new DirectoryInfo(PublicConfig.LanguageDir);
                if (!directory.Exists)
                {
                    // A freshly created folder has no files, so the merge and the zh-cn export are
                    // skipped on this run.
                    directory.Create();
                }
                else
                {
                    FileInfo[] files = directory.GetFiles();
                    foreach (var item in files)
                    {
                        // Config.json in the folder is excluded by exact name.
                        if (item.Extension.ToLower() != ".json" || item.Name == "Config.json")
                        {
                            continue;
                        }
                        try
                        {
                            // The file name without its extension, lowercased, is the language
                            // code: "EN-US.json" gives "en-us".
                            string key = item.Name.Replace(item.Extension, "").ToLower();
                            string text = File.ReadAllText(item.FullName, Encoding.UTF8);
                            // For a language already present, only keys it already has are
                            // overwritten and extra keys in the file are ignored; an unknown code
                            // is added with all its entries.
                            if (dicAll.ContainsKey(key))
                            {
                                Dictionary<string, string> dic = JsonToDictionary.JsonToObject<Dictionary<string, string>>(text);
                                foreach (var msgKey in dic.Keys)
                                {
                                    if (dicAll[key].ContainsKey(msgKey))
                                    {
                                        dicAll[key][msgKey] = dic[msgKey];
                                    }
                                }
                            }
                            else
                            {
                                dicAll.Add(key, JsonToDictionary.JsonToObject<Dictionary<string, string>>(text));
                            }
                            continue;
                        }
                        catch
                        {
                            // A file that cannot be read or parsed is skipped and the remaining
                            // files still load.
                            continue;
                        }
                    }
                    // Only the zh-cn table is exported, including any overrides merged above.
                    foreach (var langCode in dicAll.Keys)
                    {
                        if (langCode == "zh-cn")
                        {
                            string json = JsonToDictionary.ObjectToJson(dicAll[langCode]);
                            // Carriage-return/line-feed pairs in the serialised text are replaced
                            // with the escaped sequence before writing.
                            json = json.Replace("\r\n", "\\r\\n");
                            File.WriteAllText(PublicConfig.LanguageDir + @"\" + langCode + ".json", json, Encoding.UTF8);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
