/*
 * Keeps a most-recent-first history of values keyed by category and number. It holds a
 * key-to-value map and an ordered key list in PublicVar, and after each change writes both to JSON
 * files at the paths in PublicConfig. Adding an entry moves its key to the front and trims the
 * oldest entry. Every add or delete ends in SaveHistory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// 历史记录
    /// </summary>
    public static class History
    {

        /// <summary>
        /// 添加历史记录
        /// </summary>
        /// <param name="av"></param>
        /// <param name="type">历史记录大类</param>
        /// <param name="value">历史记录值</param>
        public static void AddHistory(int av, string type, string value)
        {
            try
            {
                // The key comes from the PasteKey format pattern with type as {0} and av as {1},
                // so the same type and number always map to one entry, whose value is overwritten.
                string text = string.Format(PublicVar.PasteKey, type, av);
                if (!PublicVar.Histroy.ContainsKey(text))
                {
                    PublicVar.Histroy.Add(text, value);
                }
                else
                {
                    PublicVar.Histroy[text] = value;
                }
                // Removes every copy of the key before inserting it at index 0, so the list holds
                // it once, newest first.
                while (PublicVar.HistoryList.Remove(text))
                {
                }
                PublicVar.HistoryList.Insert(0, text);
                if (PublicVar.HistoryList.Contains(value))
                {
                    PublicVar.HistoryList.Remove(value);
                }
                // Only the last, oldest entry is dropped, once per call: a list of 100 grows to
                // 101 on insert and returns to 100 here.
                if (PublicVar.HistoryList.Count > 100)
                {
                    string key = PublicVar.HistoryList[PublicVar.HistoryList.Count - 1];
                    PublicVar.Histroy.Remove(key);
                    PublicVar.HistoryList.Remove(key);
                }
                SaveHistory();
            }
            catch
            {
            }
        }
        public static void DeleteAllHistory()
        {
            PublicVar.Histroy.Clear();
            PublicVar.HistoryList.Clear();
            SaveHistory();
        }
        public static void DeleteHistory(string Key)
        {
            PublicVar.Histroy.Remove(Key);
            PublicVar.HistoryList.Remove(Key);
            SaveHistory();
        }

        public static void SaveHistory()
        {
            // Any failure in serialising or writing is swallowed, so the files can silently lag
            // behind the in-memory history.
            try
            {
                string obj = JsonToDictionary.ObjectToJson(PublicVar.Histroy);
                File.WriteAllText(PublicConfig.HistoryPath, obj, Encoding.UTF8);
                obj = JsonToDictionary.ObjectToJson(PublicVar.HistoryList);
                File.WriteAllText(PublicConfig.HistoryListPath, obj, Encoding.UTF8);
                return;
            }
            catch
            {
            }
        }
    }
}
