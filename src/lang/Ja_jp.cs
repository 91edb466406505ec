/*
 * Japanese table of interface strings, keyed by the same ids as the English and Chinese tables.
 */
using System.Collections.Generic;

namespace Common.lang
{
    /// <summary>
    /// 日本語の文字列。キーは Zh_tw と同じ。
    /// </summary>
    public static class Ja_jp
    {
        /// <summary>
        /// Values keep the {0} slot wherever Japanese word order needs it; in app_will_now_exit the
        /// seconds come before 秒後. The two literal \\n markers in anti_leak_hint must stay, because
        /// GetMsg turns them into line breaks.
        /// </summary>
        public static Dictionary<string, string> Default = new Dictionary<string, string>()
        {
            { "account", "アカウント" },
            { "Added", "追加済み" },
            { "add_folder", "フォルダを追加" },
            { "Address", "アドレス" },
            { "Algorithm", "アルゴリズム" },
            { "all", "すべて" },
            { "An account is needed to use this software.", "このソフトウェアを使うにはアカウントが必要です。" },
            { "an_exception_has_occurred", "予期しないエラーが発生しました" },
            { "Anime", "アニメ" },
            { "answer", "回答" },
            { "answer_code", "認証コード" },
            { "anti_leak", "流出防止" },
            { "anti_leak_hint", "このオプションを有効にすると、ユーザーは保存先を見ることができず、ダウンロード一覧からファイルやフォルダを開くこともできません。\\n流出を防ぎ、著作権を守ります。\\n" + "ご自分のパソコンであれば、有効にする必要はありません。" },
            { "app_will_now_exit", "{0}秒後にアプリを終了します。" },
            { "app_will_restart", "アプリを再起動します" },
            { "AsianSEX", "アジアアダルト" },
            { "Author", "作者" },
            { "Automatically_start_at_system_startup", "システム起動時に自動的に開始" }
        };
    }
}
