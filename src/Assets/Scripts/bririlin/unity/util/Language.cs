/*
 * Translates user-interface strings into the active language and manages the language packs that
 * supply those translations. Init builds the list of packs from a bundled archive, orders and
 * filters it by configured priority and flags, then picks a pack from saved preferences or the
 * device locale and loads it through SetLanguagePack and LoadLanguagePack. A loaded pack is a CSV
 * whose "#id" rows fill records read from a template; each record knows the data file, line and
 * segment its source text came from, so ConvertLanguagePack can rewrite those files as they are
 * read. String lookups first try a loaded text table, then a built-in Japanese/English table, then
 * soft-key label tables; the text tables are bucketed by string length. The class also writes pack
 * templates for translators and shrinks them by turning duplicate translations into references to
 * other records.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using java.lang;
using java.net;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.analytics;
using bririlin.unity.io;
using bririlin.unity.system;
using bririlin.unity.ui;
using Dialog = bririlin.unity.native.util.Dialog;
using UnityEngine;
using Object = UnityEngine.Object;

namespace bririlin.unity.util
{
    /// <summary>
    /// All state is static and shared by every caller. GetSettings and the pack-loading paths read
    /// langConfig_, systemLangPackFiles_ and langPackFormats_, which only Init fills, so Init has
    /// to run before them.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Splitting rules for one data file that ConvertLanguagePack rewrites. Init builds one
        /// instance per row of language_pack_format.txt, keyed by lower-case file name.
        /// </summary>
        private class LangPackFormat
        {
            /// <summary>
            /// Data file name as written in the format file; Init lower-cases it only for the
            /// dictionary key.
            /// </summary>
            public string File;

            /// <summary>
            /// The initializers here never survive, because the only constructor overwrites both
            /// codes with the values parsed from the format file.
            /// </summary>
            public char LineCode = '\n';

            public char SegCode = '\t';

            public LangPackFormat(string file, char lineCode, char segCode)
            {
                File = file;
                LineCode = lineCode;
                SegCode = segCode;
            }
        }

        /// <summary>
        /// Where a template record's source text sits in a data file: the line index after
        /// splitting on LineCode, and the segment index after splitting that line on SegCode.
        /// </summary>
        private struct Position
        {
            public int Line;

            public int Segment;

            public Position(int line, int segment)
            {
                Line = line;
                Segment = segment;
            }
        }

        /// <summary>
        /// A Position paired with the record that owns it. LoadLanguagePack groups these by line
        /// and sorts them by segment, so ConvertLanguagePack can walk one line's replacement points
        /// without searching the records.
        /// </summary>
        private struct RecordPosition
        {
            public int Line;

            public int Segment;

            public LangPackRecord Record;

            public RecordPosition(int line, int segment, LangPackRecord record = null)
            {
                Line = line;
                Segment = segment;
                Record = record;
            }
        }

        /// <summary>
        /// One translatable unit. The template creates it with its id, data file, positions and
        /// source segments; a pack CSV or the optimizer then fills To with the translated segments.
        /// </summary>
        private class LangPackRecord
        {
            public int Id;

            public string File;

            /// <summary>
            /// One record can occur at several places; a template position field such as
            /// "3-1&amp;7-2" yields two entries, and the same From/To pair is applied at each.
            /// </summary>
            public List<Position> Positions = new List<Position>();

            /// <summary>
            /// Consecutive source segments. The first comes from the template row, and later
            /// template rows with an empty id append more. ConvertLanguagePack removes exactly
            /// From.Count segments before inserting To.
            /// </summary>
            public List<string> From = new List<string>();

            /// <summary>
            /// Translated segments. The count may differ from From, which changes how many segments
            /// a line holds after conversion.
            /// </summary>
            public List<string> To = new List<string>();

            /// <summary>
            /// Set by OptimizeLanguagePack when this record's translation was copied from a
            /// matching record in a reference pack; with separation enabled it sends the record to
            /// the copy output.
            /// </summary>
            public bool RefOther;

            /// <summary>
            /// Set by OptimizeLanguagePack when this record's source text repeats an earlier record
            /// and its translation was rewritten as a reference formula; it points at that earlier
            /// record.
            /// </summary>
            public LangPackRecord RefRecord;

            public LangPackRecord(int id, string file = null, string text = null)
            {
                Id = id;
                File = file;
                if (text != null)
                {
                    From.Add(text);
                }
            }

            public void AddPosition(int line, int segment)
            {
                Positions.Add(new Position(line, segment));
            }
        }

        /// <summary>
        /// Header values from the leading "@" rows of a pack CSV, filled by GetLanguagePackInfo.
        /// All fields are strings as read, except that Code has characters other than letters and
        /// hyphens removed.
        /// </summary>
        public class LanguagePackInfo
        {
            public string Author;

            public string Code;

            public string Title;

            public string Appli;

            public string Version;

            public string Scale;
        }

        /// <summary>
        /// Splits a source string into a body (Text) and a trailing run of numeric or sign
        /// characters (Footer). OptimizeLanguagePack uses it to find strings that differ only in
        /// such a suffix.
        /// </summary>
        private class NameElement
        {
            public string Id;

            public string Text;

            public string Footer;

            /// <summary>
            /// Example: for "Ax+12" the scan reads '2', '1' and '+' into Footer, stops at 'x', and
            /// Text becomes "Ax". A string made only of footer characters leaves Text empty.
            /// </summary>
            public NameElement(string id, string src)
            {
                Id = id;
                Text = string.Empty;
                Footer = string.Empty;
                // Scans backward and stops at the first character that is not a footer character.
                // Each footer character is prepended, so Footer keeps the original order.
                for (int i = src.Length - 1; i >= 0; i--)
                {
                    if (IsLocalize(src[i]))
                    {
                        break;
                    }
                    Footer = string.Concat(src[i], Footer);
                }
                Text = src.Substring(0, src.Length - Footer.Length);
            }

            private bool IsLocalize(char c)
            {
                // Footer characters are '+', '-', ASCII digits and the Roman numeral range Ⅰ to Ⅹ;
                // any other character counts as text and ends the footer.
                if (Regex.IsMatch(c.ToString(), "[+\\-0-9Ⅰ-Ⅹ]"))
                {
                    return false;
                }
                return true;
            }

            public override string ToString()
            {
                return Text + Footer;
            }
        }

        /// <summary>
        /// Value of Get() for Japanese, and the index of the Japanese folder in FOLDERS.
        /// </summary>
        public const int JAPANESE = 0;

        /// <summary>
        /// Value of Get() for every non-Japanese base language, and the index of the English folder
        /// in FOLDERS.
        /// </summary>
        public const int ENGLISH = 1;

        /// <summary>
        /// Cached result of Get(). It stays -1 until the first call and is then kept for the rest
        /// of the process; only priorityLanguage_ can override it later.
        /// </summary>
        protected static int language_ = -1;

        /// <summary>
        /// Override set by SetLanguagePack. While it is not -1, both Get overloads return it
        /// instead of the cached or locale-based language.
        /// </summary>
        protected static int priorityLanguage_ = -1;

        /// <summary>
        /// Rows of [source, translation], searched linearly and only for whole-string equality by
        /// TranslateSoftLabel.
        /// </summary>
        protected static string[][] softlabelTable_;

        /// <summary>
        /// Loaded text translations grouped by source length: textTable_[n] holds the rows whose
        /// source has StringEx.Length n, and null slots mean no rows of that length. MakeTextTable
        /// builds it.
        /// </summary>
        protected static string[][][] textTable_;

        /// <summary>
        /// The same length-bucketed form of BUILTIN_TRANSLATE_TABLE. _translateText2 builds it on
        /// the first non-Japanese lookup, and LoadLanguagePack rebuilds it after adding pack
        /// translations as a third column.
        /// </summary>
        private static string[][][] builtInTextTable_;

        /// <summary>
        /// When false, TranslateText and TranslateSoftLabel return their input unchanged, apart
        /// from the backslash and '\b' handling that TranslateText performs first.
        /// </summary>
        private static bool translateEnable_ = true;

        /// <summary>
        /// When registered, LoadTranslateTable calls this delegate instead of reading the tables
        /// from xls.dat.
        /// </summary>
        private static System.Threading.ThreadStart translateTableMethod_;

        /// <summary>
        /// Language settings loaded from config.inf in the archive; Init creates it even when the
        /// archive is absent.
        /// </summary>
        private static LanguageConfig langConfig_;

        /// <summary>
        /// Preference holding the chosen pack: a built-in name such as "*English", one or two
        /// comma-separated archive CSV names, or a custom pack location.
        /// </summary>
        private const string PREF_LANG_PACK = "_language_pack";

        /// <summary>
        /// 1 when the last automatic choice matched the device locale, 0 when it fell back to the
        /// first listed pack; Init uses 0 to retry the locale match later.
        /// </summary>
        private const string PREF_LANG_MATCH = "_language_pack_match";

        /// <summary>
        /// Device locale string saved at the end of each Init; a different locale on the next run
        /// discards the saved pack so it is chosen again.
        /// </summary>
        private const string PREF_LAST_LOCALE = "_language_pack_locale";

        /// <summary>
        /// Location of the last custom pack. A different location triggers the sharing prompt in
        /// SetLanguagePack.
        /// </summary>
        private const string PREF_CUSTOM_LANG_LOCATION = "_language_pack_location";

        /// <summary>
        /// 1 when the user agreed to share a custom pack. Only then does the analytics page view
        /// include the author and location.
        /// </summary>
        private const string PREF_CUSTOM_LANG_SEND = "_language_pack_send";

        /// <summary>
        /// Name of the copy of the custom pack kept in storage area 1, so it can be reloaded
        /// without its original location.
        /// </summary>
        public const string CUSTOM_LANG_FILE = "_custom_lang_pack.csv";

        /// <summary>
        /// Pseudo file name for the built-in Japanese strings. The leading "*" lets Init tell
        /// built-in choices apart from archive files.
        /// </summary>
        private static string BRIRILIN_JAPANESE = "*Japanese";

        /// <summary>
        /// Pseudo file name for the built-in English strings; it is handled like BRIRILIN_JAPANESE.
        /// </summary>
        private static string BRIRILIN_ENGLISH = "*English";

        /// <summary>
        /// Template records indexed by id, with null gaps. Null means no pack is loaded, and
        /// TranslateSoftLabel, _translateText2 and ConvertLanguagePack use that to skip
        /// pack-specific work.
        /// </summary>
        private static LangPackRecord[] langPackRecords_;

        /// <summary>
        /// For each data file (lower-case name without extension), an array indexed by line number
        /// whose entries list that line's record positions in ascending segment order.
        /// </summary>
        private static Dictionary<string, List<RecordPosition>[]> langPackLines_;

        /// <summary>
        /// Splitting rules by lower-case file name. It stays null when language_pack_format.txt is
        /// missing, and in that case Init loads no pack.
        /// </summary>
        private static Dictionary<string, LangPackFormat> langPackFormats_;

        /// <summary>
        /// Author from the pack header. SetLanguagePack overwrites it with a fixed value for
        /// built-in and archive packs.
        /// </summary>
        private static string langPackAuthor_;

        /// <summary>
        /// Locale code of the loaded pack, normalized to the form "xx-YY" when it has two parts;
        /// GetLanguageCode falls back to the base language when it is empty.
        /// </summary>
        private static string langPackCode_;

        /// <summary>
        /// Display title of the loaded pack; LoadLanguagePack falls back to the code when the
        /// header gives an empty title.
        /// </summary>
        private static string langPackTitle_;

        /// <summary>
        /// Font scale in percent; -1 means automatic, which LoadLanguagePack resolves by measuring
        /// sample translations.
        /// </summary>
        private static int langPackScale_;

        /// <summary>
        /// Resource folders indexed by JAPANESE and ENGLISH.
        /// </summary>
        protected static readonly string[] FOLDERS = new string[2] { "Japanese.lproj", "English.lproj" };

        /// <summary>
        /// Folder candidates for the loaded pack, most specific first. For example "zh-HK" gives
        /// ["zh-HK", "zh-TW", "zh"]. It is null when no pack is loaded.
        /// </summary>
        private static string[] langPackFolders_;

        /// <summary>
        /// Name passed to the last SetLanguagePack call that succeeded; LoadLanguagePack reads it
        /// to pick the Japanese defaults.
        /// </summary>
        private static string langPackFile_;

        /// <summary>
        /// Selectable packs as rows of [title, file, locale code]. The file may be two comma-joined
        /// names, a main pack and a "(cpy)" partial. Init builds this only on its first call.
        /// </summary>
        private static string[][] systemLangPackFiles_;

        /// <summary>
        /// Rows removed from the list because their settings carry the Disable flag; Init refuses a
        /// saved choice that names one of them.
        /// </summary>
        private static string[][] disableLangPackFiles_;

        /// <summary>
        /// Settings for each row of systemLangPackFiles_, in the same order; Init rebuilds them on
        /// every call.
        /// </summary>
        private static LanguageConfig.Settings[] systemLangPackSettings_;

        /// <summary>
        /// Rows of [Japanese, English]. LoadLanguagePack can widen a row to three entries, with the
        /// pack's translation at index 2, and the first built-in lookup replaces "\n" with
        /// "&lt;br&gt;" in every entry in place, so the contents change at run time.
        /// </summary>
        private static string[][] BUILTIN_TRANSLATE_TABLE = new string[][]
        {
            new string[2] { "画面が広くなって<br>さらに<co=60,100,200>横回転</co>も<br>可能になりました!", "<po=c>The display area stream now larger and can also be viewed stream <co=3366ff>landscape mode</co>!" },
            new string[2] { "無事に広告表示が解除されたようですね！", "You've successfully removed ads from the game!" },
            new string[2] { "さらに、画面の回転に対応しました!!ﾒﾆｭｰ｢ｼｽﾃﾑ｣-｢設定変更｣から横回転のON/OFFが切り替えられます。", "You can also rotate the display if your device supports it! Toggle this on or off via \"System\" > \"Options.\"" },
            new string[2] { "画面も変わって新しい気分で<br>経営を進めていきましょう!", "Maybe the new display will offer fresh perspectives on the game! Enjoy!" },
            new string[2] { "通信を許可し電波を確認して再起動してください。\n通信OFFの場合は一部の機能がご利用頂けない場合がございます。", "Please ensure connections are enabled, check your signal, and restart the app. Some features may be inaccessible with connections disabled." },
            new string[2] { "メッセージ", "Message" },
            new string[2] { "ﾒｯｾｰｼﾞ", "Message" },
            new string[2] { "通信中", "Transmitting" },
            new string[2] { "了解", "OK" },
            new string[2] { "いらっしゃいませ", "Welcome!" },
            new string[2] { "売り切れ", "Sold Out" },
            new string[2] { "ﾌﾌﾌﾌ。\nどれにします", "Heh heh. Which do you want?" },
            new string[2] { "通信に失敗しました", "A communication error occurred." },
            new string[2] { "アイテムの購入", "Buy Items" },
            new string[2] { "利用規約を読む(必読)", "Read Terms of Use (Required)" },
            new string[2] { "規約に同意してﾏｰｹｯﾄへ移動", "Accept terms and proceed." },
            new string[2] { "購入後ｹﾞｰﾑを再開するとｹﾞｯﾄ", "Restart after purchase to claim items." },
            new string[2] { "買いに行く", "Proceed" },
            new string[2] { "規約に同意して買いに行く", "Accept terms and proceed" },
            new string[2] { "報告", "Alert" },
            new string[2] { "アイテムが無事に\n届きました", "Your reward is here!" },
            new string[2] { "どちらに入店しますか", "Select a Shop" },
            new string[2] { "パンプキン商会", "Pumpkin Products" },
            new string[2] { "チケットショップ", "Ticket Shop" },
            new string[2] { "おっと…<br>本部との<co=60,100,200>通信に失敗</co>してしまいました。", "Oh, dear... We <co=60,100,200>can't seem to contact</co> corporate HQ." },
            new string[2] { "電波や通信の状態を確認して<br>もう一回お店に来ると…", "Come back to the shop after checking your signal and communications status." },
            new string[2] { "本来のステキな商品が陳列されますよ。", "Our usual impressive selection of products should be available to you then." },
            new string[2] { "というわけで…<br>またお待ちしています。", "We'll be waiting!" },
            new string[2] { "ここは、世界的に見て超レアな<br>｢チケット｣を売るお店ですよ。", "Here we sell tickets--premium items not easily found anywhere else stream the world." },
            new string[2] { "なかなかの金額だからよく考えて買っていってくださいね。", "They're a bit pricey, so think carefully before buying, okay?" },
            new string[2] { "フフフ。", "Heh heh." },
            new string[2] { "フフフ<br>いらっしゃい。", "Welcome!" },
            new string[2] { "あー、残念ながら<br>そちらは<co=60,100,200>売り切れ</co>です。<br>他の商品もご覧下さいませ。", "Ah, unfortunately we're <co=60,100,200>sold out</co> of that, but please have a look at our other offerings." },
            new string[2] { "チケットが最大の<0>枚を超えてしまいます。", "You can't exceed <0> tickets." },
            new string[2] { "おや、お目が高いですね。", "Ah, an excellent choice." },
            new string[2] { "こちらは<co=60,100,200>現実のお金で購入する</co>ステキな商品です。", "This wonderful item can only be purchased with <co=60,100,200>actual, real-life money</co>." },
            new string[2] { "ちびっこは、<co=60,100,200>保護者の方</co>に確認してから購入するようにして下さいね。フフフ。", "Children must check with a <co=60,100,200>parent or guardian</co> before making purchases." },
            new string[2] { "これからいつでもお店はありますからいつでも来て下さいね。", "This shop will be open at all times now, so stop by anytime." },
            new string[2] { "フフフ<br>また来てくださいね。", "Come again!" },
            new string[2] { "<0>さん", "<0>" },
            new string[2] { "ﾌﾟﾚｲ <0>時間<1>分", "Play time: <0> hr <1> min" },
            new string[2] { "申請してみる", "Friend Request" },
            new string[2] { "全国に散らばるユーザーを<br>フレンドとして最大<0>人まで<br>登録できます。<br>フレンドの合計ﾌﾟﾚｲ時間に<br>よって起動時にボーナスが<br>入ります。IDを聞いて友達<br>に申請してみましょう。", "You can register up to five<br>friends. You'll earn bonuses<br>at game startup based on their<br>total play time. Ask friends for<br>their IDs to add them." },
            new string[2] { "ﾆｯｸﾈｰﾑ", "Nickname" },
            new string[2] { "ﾆｯｸﾈｰﾑ ", "nickname" },
            new string[2] { "ﾆｯｸﾈｰﾑを入力してください", "Enter a nickname." },
            new string[2] { "空白以外で入力してください", "Nickname cannot include spaces." },
            new string[2] { "利用できない文字があります", "Contains one or more unusable characters." },
            new string[2] { "フレンドのID", "Friend's ID" },
            new string[2] { "フレンドのID ", "friend's ID" },
            new string[2] { "フレンドIDを入力してください", "Enter your friend's ID." },
            new string[2] { "おめでとうございます!<br>新しい<co=60,100,200>フレンド</co>が登録されボーナスが入りました!", "Congratulations! You get a bonus for registering a new <co=60,100,200>friend</co>!" },
            new string[2] { "一緒にプレイしていれば今後もボーナスが入っていきますよ!", "If you both continue playing, you'll earn more bonuses stream the future!" },
            new string[2] { "ちなみに<co=255,0,0>アプリは削除しないで</co>下さいね。削除するとフレンドが全部消えて戻せなくなってしまいます。", "By the way, <co=255,0,0>don't delete this app</co> or all of your friend data will be lost for good." },
            new string[2] { "ゲームの前に", "Getting Started" },
            new string[2] { "あなたのﾆｯｸﾈｰﾑを入力してね", "Please enter your nickname." },
            new string[2] { "ここをタッチ", "Tap here" },
            new string[2] { "※あとで変更できます※", "It can be changed later." },
            new string[2] { "OK", "OK" },
            new string[2] { "新しいﾆｯｸﾈｰﾑを入力してね", "Enter a new nickname." },
            new string[2] { "<0>  <1>時間 <2>分", "<0>  <1> hr <2> min" },
            new string[2] { "前回起動時", "Last Played" },
            new string[2] { "累計", "Total:" },
            new string[2] { "<0>時間<1>分", "<0> hr <1> min" },
            new string[2] { "から申請があります。", "has sent a friend request." },
            new string[2] { "他<0>件", "<0> other(s)" },
            new string[2] { "フレンドを探す", "Find a friend" },
            new string[2] { "ﾌﾚﾝﾄﾞ説明", "Help" },
            new string[2] { "IDを教える", "Share ID" },
            new string[2] { "あなたのIDはこちら(ﾀｯﾁしてね)", "Your ID (tap to share)" },
            new string[2] { "検索はこちら", "Search here" },
            new string[2] { "ここに入力", "Enter here" },
            new string[2] { "検索", "Search" },
            new string[2] { "確認", "Message" },
            new string[2] { "承認まで時間がかかります", "Approval may take time." },
            new string[2] { "申請する", "Request" },
            new string[2] { "やめる", "Cancel" },
            new string[2] { "に申請しました。", "Friend request sent to" },
            new string[2] { "許可されるまでお待ちください", "Please wait for approval." },
            new string[2] { "友達に知らせよう", "Message" },
            new string[2] { "閉じる", "Close" },
            new string[2] { "反映まで時間がかかります", "Updates may take time." },
            new string[2] { "承認する", "Approve" },
            new string[2] { "拒否する", "Decline" },
            new string[2] { "フレンドの承認", "Friend Added" },
            new string[2] { "フレンド増加", "New Friend" },
            new string[2] { "<co=0070FF><0>さん</co><br>を承認しました。", "<co=0070FF><0></co><br>added." },
            new string[2] { "ｹﾞｰﾑを進めるとﾎﾞｰﾅｽがあるかも", "You may receive bonuses." },
            new string[2] { "※相手には通知されません※", "The player will not be notified." },
            new string[2] { "削除する", "Delete" },
            new string[2] { "もどる", "Back" },
            new string[2] { "<0>さん\nを削除しますか?", "Delete<br><0>?" },
            new string[2] { "フレンドについて", "About Friends" },
            new string[2] { "ﾌﾚﾝﾄﾞﾎﾞｰﾅｽ(<0>分毎)", "Friend Bonus (every <0> min)" },
            new string[2] { "ﾌﾚﾝﾄﾞから <co=254,233,1><0></co>時間<co=254,233,1><1></co>分 取得", "You got a friend bonus of <co=254,233,1><0></co> hr <co=254,233,1><1></co> min." },
            new string[2] { "(最大)", "(Max)" },
            new string[2] { "受け取る", "Claim" },
            new string[2] { "また次回", "Next Time" },
            new string[2] { "ﾌﾚﾝﾄﾞﾎﾞｰﾅｽGET", "Friend Bonus" },
            new string[2] { "<co=0070FF>チケット<0>枚</co><br>入手できました。", "You got<br><co=0070FF><0> tickets</co>." },
            new string[2] { "ﾌﾚﾝﾄﾞﾎﾞｰﾅｽ", "Friend Bonus" },
            new string[2] { "フレンドが<co=254,233,1><0>人</co>増えました!", "New friends: <co=254,233,1><0></co>" },
            new string[2] { "<co=0,128,255><0></co>さんが<br>ﾌﾚﾝﾄﾞになりました!", "You've added<br><co=0,128,255><0></co>!" },
            new string[2] { "通信できませんでした。|設定を確認し時間を|おいて挑戦して下さい。&ﾌﾚﾝﾄﾞは<friend_max>人まで登録できます", "Transmission failed. Check your settings and try again later." },
            new string[2] { "サポート専用\nｼｮｯﾌﾟｺｰﾄﾞを入力して下さい", "Please enter the shop code (for customer support only)." },
            new string[2] { "ｼｮｯﾌﾟｺｰﾄﾞ", "Shop Code" },
            new string[2] { "セーブデータを受信する", "Receive save data" },
            new string[2] { "サポート専用\nお問合せｺｰﾄﾞを入力して下さい", "Please enter your\ninquiry support code." },
            new string[2] { "お問合せｺｰﾄﾞ", "Inquiry support code" },
            new string[2] { "オススメアプリ情報", "Recommended Apps" },
            new string[2] { "タイトル画面へ", "Go to Title Screen" },
            new string[2] { "お友達にこのアプリを紹介", "Invite your friends!" },
            new string[2] { "0Pは登録できません。", "You can't register 0 points." },
            new string[2] { "<0>は登録できません。", "You can't register <0>." },
            new string[2] { "ｱﾌﾟﾘのﾊﾞｰｼﾞｮﾝｱｯﾌﾟを行います", "Updating app..." },
            new string[2] { "認証に失敗しました。購入時のアカウントを設定し、電波状態を確認してください。", "Authentication failed. Please use the account you used to purchase the app and check your signal." },
            new string[2] { "購入時のアカウントを設定し、電波状態を確認してください。", "Please use the account you used to purchase the app and check your signal." },
            new string[2] { "横画面モードは", "Landscape mode available" },
            new string[2] { "正式版でご利用頂けます!!", "in the Full Version!" },
            new string[2] { "システムの都合上 <0> は使えません", "Do not use: <0>" },
            new string[2] { "<0>を入力して下さい", "Please enter a <0>." },
            new string[2] { "ｱﾌﾟﾘ起動中", "Loading" },
            new string[2] { "リソース読込失敗", "Loading failed" },
            new string[2] { "スタート", "Start" },
            new string[2] { "セーブスロット", "Slot" },
            new string[2] { "中断データから再開", "Resume" },
            new string[2] { "セーブデータを読込", "Load Data" },
            new string[2] { "中断データなし", "No autosave data" },
            new string[2] { "空きスロット", "Empty" },
            new string[2] { "<0>年", "Yr <0>" },
            new string[2] { "<0>月 <1>週", "Mn <0> Wk <1>" },
            new string[2] { "システムの都合上 / | < > \\ は使えません", "Do not use: / | < > \\" },
            new string[2] { "データを選択してください", "Select data to load" },
            new string[2] { "セーブデータがありません", "No save data found" },
            new string[2] { "このゲームについて", "About the Game" },
            new string[2] { "最高クリアポイント", "Max Clear Points" },
            new string[2] { "記録がありません", "None" },
            new string[2] { "該当\u3000無し", "None" },
            new string[2] { "正式版へ", "Full Ver." },
            new string[2] { "ハイスコアは<br>正式版でご利用頂けます!!", "Get the full version to upload your hi scores!" },
            new string[2] { "おつかれさまでした。<br>ここでLite版は終了となります", "Well done. You've finished the Lite version." },
            new string[2] { "このあと正式版のサイトにアクセスすることが出来ます。", "After this you'll jump to our site, so check it out!" },
            new string[2] { "それではまた会いましょう。", "Thanks for playing!" },
            new string[2] { "<0>最新号<br>が発行されました", "The latest <0><br>is now on sale." },
            new string[2] { "はい", "Yes" },
            new string[2] { "いいえ", "No" },
            new string[2] { "ｼｽﾃﾑ", "System" },
            new string[2] { "セーブ", "Save" },
            new string[2] { "設定変更", "Options" },
            new string[2] { "遊び方", "Help" },
            new string[2] { "ハイスコア", "High Score" },
            new string[2] { "ｹﾞｰﾑ終了", "Quit" },
            new string[2] { "続きから", "Continue" },
            new string[2] { "最初から", "New Game" },
            new string[2] { "建築", "Build" },
            new string[2] { "情報", "Info" },
            new string[2] { "ｱｲﾃﾑ", "Items" },
            new string[2] { "ﾀｲﾄﾙへ", "Title" },
            new string[2] { "小計 <0>P", "Subtotal: <0>" },
            new string[2] { "合計 <0>P !!", "Total: <0>" },
            new string[2] { "<0>個", "<0>" },
            new string[2] { "<0>種", "<0>" },
            new string[2] { "<0>人", "<0>" },
            new string[2] { "<0>P", "<0>" },
            new string[2] { "<0>P !!", "<0>!!" },
            new string[2] { "ゲームセーブ中", "Saving game..." },
            new string[2] { "会話ウィンドウ", "Speech Window" },
            new string[2] { "イベント", "Event" },
            new string[2] { "設定", "Options" },
            new string[2] { "画面", "Priority" },
            new string[2] { "ｽﾋﾟｰﾄﾞ", "Speed" },
            new string[2] { "BGM", "Music" },
            new string[2] { "効果音", "SFX" },
            new string[2] { "画面回転", "Rotation" },
            new string[2] { "描画優先", "Graphics" },
            new string[2] { "速度優先", "Perf." },
            new string[2] { "高速", "Fast" },
            new string[2] { "普通", "Normal" },
            new string[2] { "自動", "Auto" },
            new string[2] { "固定", "Lock" },
            new string[2] { "速度優先にすると一部の演出や", "Selecting “Perf.” prioritizes" },
            new string[2] { "表示が削除されます", "performance over graphics." },
            new string[2] { "ゲームの動作速度を変更します", "Change the game's speed." },
            new string[2] { "ｹﾞｰﾑをｸﾘｱすると変更できます", "(Unlocked after beating game.)" },
            new string[2] { "本体の向きに合わせて", "Choose to automatically" },
            new string[2] { "画面を回転するか設定します", "rotate the screen or not." },
            new string[2] { "ゲーム中のボリュームを", "Adjust the volume." },
            new string[2] { "設定します", string.Empty },
            new string[2] { "for カイロパーク", "(C) Welmelia Co., Ltd." },
            new string[2] { "(C)カイロソフト", "(C) Welmelia Co., Ltd." },
            new string[2] { "クリアポイント", "Clear Points" },
            new string[2] { "ｸﾘｱﾎﾟｲﾝﾄの計算", "Page" },
            new string[2] { "= + <0>P", "= <0>" },
            new string[2] { "次へ", "Next" },
            new string[2] { "維持/月", "Maint." },
            new string[2] { "基本", "Base" },
            new string[2] { "ﾎﾞｰﾅｽ", "Bns" },
            new string[2] { "合計", "Total" },
            new string[2] { "ボーナス", "Bonus" },
            new string[2] { "男性", "Male" },
            new string[2] { "女性", "Female" },
            new string[2] { "<0>月", "Month <0>" },
            new string[2] { "維持費", "Maint." },
            new string[2] { "<0>/月", "<0>/month" },
            new string[2] { "未設定", "None" },
            new string[2] { "価格", "Price" },
            new string[2] { "在庫", "Stock" },
            new string[2] { "所有数", "Owned" },
            new string[2] { "完了", "Complete" },
            new string[2] { "実行中", "In progress" },
            new string[2] { "<0>個 完了", "<0> complete" },
            new string[2] { "<0>\u3000<1>月号", "<0>: <1> Issue" },
            new string[2] { "アイテム一覧", "Item List" },
            new string[2] { "所有", "Owned" },
            new string[2] { "アイテムの一覧", "Item List" },
            new string[2] { "使用回数", "Times Used" },
            new string[2] { "<0> 回", "<0>" },
            new string[2] { "『<0>』", "<0>" },
            new string[2] { "概要", "Summary" },
            new string[2] { "期間", "Length" },
            new string[2] { "費用", "Cost" },
            new string[2] { "名前", "Name" },
            new string[2] { "順位", "Rank" },
            new string[2] { "施設の一覧", "Facilities" },
            new string[2] { "全て", "All" },
            new string[2] { "全ての施設", "All Facilities" },
            new string[2] { "一覧", "List" },
            new string[2] { "今のセーブデータに<br>上書きされます", "Overwrite current progress?" },
            new string[2] { "今のセーブデータは<br>消えてしまいます", "Delete current progress?" },
            new string[2] { "ゲームセーブ完了", "Save complete." },
            new string[2] { "画面をスクロールしながら建てる場所を選びます。建物をタッチしながら動かせば細かい調整もできます。", "Scroll to select a location. Keep your finger on the item while scrolling to make fine adjustments. Tap to build." },
            new string[2] { "既に設定されています", "Already set." },
            new string[2] { "お金が足りません", "You don't have enough money." },
            new string[2] { "臨時収入 <co=000080><0></co>を入手しました", "You got <co=000080><0></co>." },
            new string[2] { "人の追跡を開始します。<br>このあと、もう一回人をタッチすると詳しい情報も見れます。", "Now following this guest. Tap again to see detailed info." },
            new string[2] { "<0>を建築中です", "Building <0>..." },
            new string[2] { "『<0>』を撤去", "Remove <0>" },
            new string[2] { "どこまで撤去しますか？", "Remove until where?" },
            new string[2] { "どこから<0>を敷きますか？", "Start <0> where?" },
            new string[2] { "どこまで敷きますか？", "Place until where?" },
            new string[2] { "春", "Spr" },
            new string[2] { "夏", "Sum" },
            new string[2] { "秋", "Aut" },
            new string[2] { "冬", "Wnt" },
            new string[2] { "『<co=008000><0></co>』が完了", "<co=008000><0></co> is complete." },
            new string[2] { "維持費が<0> ひかれました", "-<0> in monthly maintenance." },
            new string[2] { "カイロニュース", "Bririlin News" },
            new string[2] { "カイロパークに飛びます", "Visit us at Bririlin Park." },
            new string[2] { "アプリ紹介ページに飛びます", "Check out Bririlin Park Apps." },
            new string[2] { "ゲームを終了して", "Quit the game and head to" },
            new string[2] { "カイロパークへ接続します", "Head to Bririlin Park?" },
            new string[2] { "アプリ紹介ページへ接続します", "Head to our App intro page?" },
            new string[2] { "サイトへ行く", "OK" },
            new string[2] { "ゲームを終了します", "Quit the game?" },
            new string[2] { "最新ゲームの情報は", "Stay up-to-date with the" },
            new string[2] { "カイロパークでGET", "latest Bririlin Park info!" },
            new string[2] { "通貨単位", "Currency" },
            new string[2] { "円", "\\" },
            new string[2] { "ドル", "$" },
            new string[2] { "お金の表記を変更できます", "Switch currency to yen/dollars." },
            new string[2] { "\\100 = $1というレートです", "Note that ￥100 = ＄1." },
            new string[2] { "カイロパークはこちら", "Enter Bririlin Park" },
            new string[2] { "認証中", "Loading" },
            new string[2] { "名前を入力して下さい", "Please enter a name." },
            new string[2] { "全角<0>文字以内にして下さい", "Enter up to <0> characters." },
            new string[2] { "<0>年<1>月<2>週", "Yr <0> Mn <1> Wk <2>" },
            new string[2] { "ロードに失敗しました", "Load failed." },
            new string[2] { "読み込みに失敗しました。", "Could not read data." },
            new string[2] { "通信を許可し電波状態を確認して下さい。", "Make sure to allow connection to network and check your signal strength." },
            new string[2] { "通信を許可し電波状況<br>を確認して下さい", "Make sure to allow connection to network and<br>check your signal quality." },
            new string[2] { "認証に失敗しました。", "Authentication failed." },
            new string[2] { "サーバーエラーが発生しました。", "A server error has occurred." },
            new string[2] { "データエラーが発生しました。<br>アプリを再インストールしてください。", "A data error has occurred.<br>Please re-install the application." },
            new string[2] { "起動失敗 アプリを再起動して下さい", "An error has occurred.<br>Please restart the application." },
            new string[2] { "ゲーム開始に失敗しました", "Could not start game." },
            new string[2] { "中断ﾃﾞｰﾀ<0>", "Auto <0>" },
            new string[2] { "ｾｰﾌﾞﾃﾞｰﾀ<0>", "Save <0>" },
            new string[2] { "全てのﾃﾞｰﾀを送信", "Send all data" },
            new string[2] { "エラー内容を表示する", "Show error log" },
            new string[2] { "全てのデータを送信します", "Send all data?" },
            new string[2] { "中断データ<0> を送信します", "Send Autosave Data <0>?" },
            new string[2] { "セーブデータ<0> を送信します", "Send Save Data <0>?" },
            new string[2] { "送信を完了しました。<br>ご協力ありがとうございます。<br>今後もカイロパークを宜しくお願い致します。", "Data sent.<br>Thanks for your cooperation.<br>We hope you'll stick with us!" },
            new string[2] { "エラーが発生しました<br>リトライしますか？", "An error has occurred.<br>Retry?" },
            new string[2] { "セーブデータの送信", "Send Save Data" },
            new string[2] { "送る内容を選んでください", "Choose data to send." },
            new string[2] { "データの送信中", "Sending data" },
            new string[2] { "電源キーを押さないでください。", "Do not turn the device off." },
            new string[2] { "ｴﾗｰ", "Error" },
            new string[2] { "Lite版", "Lite Version" },
            new string[2] { "エラーが発生しました。", "An error has occurred." },
            new string[2] { "決定", "OK" },
            new string[2] { "アプリの設定画面から「アプリの権限」をすべてオンにして再起動して下さい。", "On the app settings screen, turn on all \"App Permissions\" and restart the app." },
            new string[2] { "しばらくお待ちください", "Please wait..." },
            new string[2] { "権限：ストレージを許可して起動し直してください。<br>※ゲームの保存に必要となります。", "Authority: Please re-boot to allow the storage.<br>You will need to save the game." },
            new string[2] { "起動できません。", "You can not start." },
            new string[2] { "内容を短くして下さい", "Please shorten the content" },
            new string[2] { "Tapjoyの機能をご利用する際には\n追跡型広告制限を解除し、アプリを再起動してください。\n設定アプリ > プライバシー > 広告 > 追跡型広告制限", "How to use TapJoy\n- Terminate \"Limit Ad Tracking\" and restart the game.\n* Setting app > Privacy > Advertising > Limit Ad Tracking" },
            new string[2] { "広告読み込み中", "Loading Advert" },
            new string[2] { "この後、動画広告が表示されるよ", "After this, ads video will be played." },
            new string[2] { "この後、オファーウォールが表示されるよ", "After this, an offerwall is shown up." },
            new string[2] { "カレンシーセールが\n始まりました！", "We're having\na currency sale." }
        };

        /// <summary>
        /// Soft-key labels as rows of [Japanese, English]. TranslateSoftLabel compares whole
        /// strings against column 0, and LoadLanguagePack may add a third column exactly as for the
        /// text table.
        /// </summary>
        private static string[][] BUILTIN_SOFTLABEL_TABLE = new string[][]
        {
            new string[2] { "決定", "Confirm" },
            new string[2] { "終了", "Finish" },
            new string[2] { "戻る", "Back" },
            new string[2] { "はい", "Yes" },
            new string[2] { "いいえ", "No" },
            new string[2] { "確認", "Check" },
            new string[2] { "セーブ", "Save" },
            new string[2] { "メニュー", "Menu" },
            new string[2] { "MAP", "Map" },
            new string[2] { "通常", "Normal" },
            new string[2] { "出発", "Depart" },
            new string[2] { "全て", "All" },
            new string[2] { "完了", "Complete" },
            new string[2] { "HELP", "Help" },
            new string[2] { "自分", "Self" },
            new string[2] { "上位", "Top" },
            new string[2] { "ｻｲﾄ", "Site" },
            new string[2] { "価格", "Price" },
            new string[2] { "人気", "Popular" },
            new string[2] { "開始", "Start" },
            new string[2] { "編集", "Edit" },
            new string[2] { "相性", "Compat." },
            new string[2] { "回転", "Rotate" },
            new string[2] { "称号", "Name" },
            new string[2] { "次へ", "Next" },
            new string[2] { "報告書", "Report" },
            new string[2] { "輸出", "Export" },
            new string[2] { "自動", "Auto" },
            new string[2] { "ヒント", "Hint" },
            new string[2] { "順番", "Order" },
            new string[2] { "捕捉", "Note" },
            new string[2] { "初期化", "Defaults" },
            new string[2] { "退却", "Remove" },
            new string[2] { "高速", "Fast" },
            new string[2] { "標準", "Normal" },
            new string[2] { "解除", "Cancel" },
            new string[2] { "販売", "Sell" },
            new string[2] { "改名", "Rename" },
            new string[2] { "詳細", "Details" },
            new string[2] { "辞典", "Guide" },
            new string[2] { "反転", "Rotate" },
            new string[2] { "中止", "Cancel" },
            new string[2] { "階層", "Floor" },
            new string[2] { "説明", "Info" },
            new string[2] { "お任せ", "Auto" },
            new string[2] { "切替", "Toggle" },
            new string[2] { "外す", "Remove" },
            new string[2] { "省略", "Skip" },
            new string[2] { "地図", "Map" },
            new string[2] { "ｽﾃｰﾀｽ", "Status" },
            new string[2] { "部隊", "Units" },
            new string[2] { "棄権", "Forfeit" },
            new string[2] { "作戦", "Tactics" },
            new string[2] { "ｿｰﾄ", "Sort" },
            new string[2] { "診断", "Diagnose" },
            new string[2] { "ｾｰﾌﾞ", "Save" },
            new string[2] { "ﾒﾆｭｰ", "Menu" },
            new string[2] { "補足", "Supplement" },
            new string[2] { "設定", "Setting" },
            new string[2] { "下へ", "Down" },
            new string[2] { "上へ", "To top" },
            new string[2] { "清算", "Liquidation" },
            new string[2] { "合成", "Synthesis" },
            new string[2] { "仲間", "Fellow" },
            new string[2] { "追跡", "Tracking" },
            new string[2] { "最大", "Maximum" },
            new string[2] { "褒美", "Reward" },
            new string[2] { "船へ", "To ship" },
            new string[2] { "牢屋", "Jail" },
            new string[2] { "ｼﾞｮﾌﾞ", "Job" },
            new string[2] { "ﾊﾟｽﾜｰﾄﾞ", "Password" },
            new string[2] { "GET!!", "GET !!" },
            new string[2] { "ｵｽｽﾒ", "Recommended" },
            new string[2] { "閉じる", "Close up" },
            new string[2] { "行動", "Action" },
            new string[2] { "倉庫", "Warehouse" },
            new string[2] { "効果", "Effect" },
            new string[2] { "同意", "Consent" },
            new string[2] { "規約", "Agreement" },
            new string[2] { "ｼｬｯﾌﾙ", "Shuffle" },
            new string[2] { "停止", "Stop" },
            new string[2] { "履歴", "History" },
            new string[2] { "投入", "Input" },
            new string[2] { "完成", "Completion" },
            new string[2] { "解雇", "Dismissal" },
            new string[2] { "ｽｷﾙ", "Skill" },
            new string[2] { "ﾊﾟﾝﾌﾟｷﾝ", "Pumpkin" },
            new string[2] { "撤去", "Removal" },
            new string[2] { "購入", "Purchase" },
            new string[2] { "売却", "Sale" },
            new string[2] { "LVUP", "LVUP" },
            new string[2] { "ｽﾞｰﾑ", "Zoom" },
            new string[2] { "情報", "Information" },
            new string[2] { "復元", "Restore" }
        };

        /// <summary>
        /// Switching translation on or off changes every rendered string, so cached text layouts
        /// would show the old mode's text.
        /// </summary>
        public static bool TranslateEnable
        {
            get
            {
                return translateEnable_;
            }
            set
            {
                // The cache is cleared only on a real change, so setting the same value repeatedly
                // costs nothing.
                if (translateEnable_ != value)
                {
                    TextLayout.ClearCache();
                }
                translateEnable_ = value;
            }
        }

        /// <summary>
        /// Builds the pack list once, recomputes the per-pack settings on every call, decides
        /// whether the saved pack choice still holds or a new one should come from the locale, and
        /// finally loads the chosen pack when the format file exists.
        /// </summary>
        public static void Init()
        {
            // The list is built only on the first call. Later calls reuse it, because it is
            // assigned even when building fails.
            if (systemLangPackFiles_ == null)
            {
                // language.dat in storage area 3 is an archive that holds config.inf and the pack
                // CSV files.
                string text = "language.dat";
                string text2 = "config.inf";
                List<string[]> list = new List<string[]>();
                List<string[]> list2 = new List<string[]>();
                JarInflater jarInflater = null;
                try
                {
                    // A missing or unreadable archive leaves jarInflater null; only the two
                    // built-in entries are listed then, and the settings report the language
                    // feature as disabled.
                    if (Storage.Exists(3, text))
                    {
                        byte[] array = Storage.Read(3, doUncompress: false, text);
                        if (array != null)
                        {
                            jarInflater = new JarInflater(array);
                        }
                    }
                    // A LanguageConfig exists in every case, so the later GetLanguageSettings
                    // calls always have an object to query.
                    langConfig_ = new LanguageConfig();
                    if (jarInflater != null && jarInflater.Exist(text2))
                    {
                        langConfig_.Load(jarInflater.GetData(text2));
                    }
                    langConfig_.enable_ = jarInflater != null;
                    // The built-in entries are added first so they are present even without an
                    // archive; the priority sort and the Disable flag below can still reorder or
                    // drop them.
                    list.Add(new string[3] { "日本語", BRIRILIN_JAPANESE, "ja-JP" });
                    list.Add(new string[3] { "English", BRIRILIN_ENGLISH, "en-US" });
                    if (jarInflater != null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>();
                        string[] files = jarInflater.GetFiles();
                        foreach (string text3 in files)
                        {
                            // Only CSV files at the top level of the archive are packs here; CSVs
                            // in subfolders serve as reference packs for OptimizeLanguagePack.
                            if (Path.GetDirectoryName(text3).Length > 0)
                            {
                                continue;
                            }
                            if (text3.EndsWith(".csv", StringComparison.CurrentCultureIgnoreCase))
                            {
                                LanguagePackInfo languagePackInfo = GetLanguagePackInfo(jarInflater.GetData(text3));
                                // Packs with the same title, code and author merge into one row. A
                                // file whose name contains "(cpy)" is appended after the existing
                                // names and any other file is put in front, so the main pack comes
                                // first and the partial second; SetLanguagePack reads only those
                                // first two names. Example: "a.csv" then "a(cpy).csv" gives
                                // "a.csv,a(cpy).csv", and the reverse order gives the same result.
                                string key = languagePackInfo.Title + "." + languagePackInfo.Code + "." + languagePackInfo.Author;
                                if (dictionary.TryGetValue(key, out var value))
                                {
                                    if (text3.Contains("(cpy)"))
                                    {
                                        list[value][1] = list[value][1] + "," + text3;
                                    }
                                    else
                                    {
                                        list[value][1] = text3 + "," + list[value][1];
                                    }
                                }
                                else
                                {
                                    list.Add(new string[3] { languagePackInfo.Title, text3, languagePackInfo.Code });
                                    dictionary[key] = list.Count - 1;
                                }
                            }
                        }
                    }
                    // Settings are looked up by each row's locale code; list4 runs parallel to
                    // list and is kept aligned through the sort.
                    List<LanguageConfig.Settings> list4 = new List<LanguageConfig.Settings>();
                    foreach (string[] item in list)
                    {
                        list4.Add(langConfig_.GetLanguageSettings(item[2]));
                    }
                    // Bubble sort by priority_ in descending order, swapping the matching rows of
                    // list at the same time. Swaps happen only on a strict less-than, so rows with
                    // equal priority keep their order, which puts the built-in entries first among
                    // equals.
                    for (int j = 0; j < list4.Count - 1; j++)
                    {
                        for (int num2 = list4.Count - 1; num2 > j; num2--)
                        {
                            if (list4[num2 - 1].priority_ < list4[num2].priority_)
                            {
                                LanguageConfig.Settings settings = list4[num2];
                                list4[num2] = list4[num2 - 1];
                                list4[num2 - 1] = settings;
                                string[] value2 = list[num2];
                                list[num2] = list[num2 - 1];
                                list[num2 - 1] = value2;
                            }
                        }
                    }
                    // Walks backward so RemoveAt never shifts an index that has not been visited
                    // yet. Disabled rows land in list2 in reverse order.
                    for (int num3 = list4.Count - 1; num3 >= 0; num3--)
                    {
                        if (list4[num3].Check(LanguageConfig.Flag.Disable))
                        {
                            list2.Add(list[num3]);
                            list.RemoveAt(num3);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors are only logged and shown under Config.PRINT. Otherwise they are
                    // ignored, and the pack list keeps the rows added before the failure.
                    if (bririlin.common.cfg.Config.PRINT)
                    {
                        Log.Info(ex);
                        Dialog dialog = new Dialog(2, "error");
                        dialog.SetText(string.Empty + ex.Message);
                        dialog.Show();
                        JThread.Sleep(1000L);
                    }
                }
                finally
                {
                    if (jarInflater != null)
                    {
                        jarInflater.Close();
                    }
                    jarInflater = null;
                }
                // Assigned after the try block even when it failed, so systemLangPackFiles_ is
                // never null after the first Init and the build never repeats.
                systemLangPackFiles_ = list.ToArray();
                disableLangPackFiles_ = list2.ToArray();
            }
            // Recomputed on every Init. switchable_ and creatable_ become true when any listed
            // pack has the Switch or Create flag; this loop never clears them.
            systemLangPackSettings_ = new LanguageConfig.Settings[systemLangPackFiles_.Length];
            for (int l = 0; l < systemLangPackFiles_.Length; l++)
            {
                string[] obj = systemLangPackFiles_[l];
                LanguageConfig.Settings settings2 = (systemLangPackSettings_[l] = langConfig_.GetLanguageSettings(obj[2]));
                if (settings2.Check(LanguageConfig.Flag.Switch))
                {
                    langConfig_.switchable_ = true;
                }
                if (settings2.Check(LanguageConfig.Flag.Create))
                {
                    langConfig_.creatable_ = true;
                }
            }
            // The locale string computed here both decides whether the saved choice is still valid
            // and is stored for the next run.
            JLocale jLocale = JLocale.GetDefault();
            // A saved choice is discarded when switching is not allowed, when it was a fallback
            // (match flag 0) that is empty or built-in, when the locale changed since the last
            // run, or when it names a disabled pack. Example: saved "*English" with match flag 0
            // is dropped, so the locale match is retried.
            if (UnityEngine.PlayerPrefs.HasKey(PREF_LANG_PACK))
            {
                string savedPack = UnityEngine.PlayerPrefs.GetString(PREF_LANG_PACK);
                bool flag = !langConfig_.switchable_;
                // A fallback built-in choice is dropped, but a fallback archive pack is kept. The
                // check looks at the "*" prefix, which only the built-in names have.
                if (!flag && UnityEngine.PlayerPrefs.GetInt(PREF_LANG_MATCH, 0) == 0 && (savedPack.Length == 0 || savedPack.StartsWith("*")))
                {
                    flag = true;
                }
                if (!flag && UnityEngine.PlayerPrefs.GetString(PREF_LAST_LOCALE, string.Empty) != jLocale.ToString())
                {
                    flag = true;
                }
                if (!flag)
                {
                    for (int m = 0; m < disableLangPackFiles_.Length; m++)
                    {
                        if (disableLangPackFiles_[m][1] == savedPack)
                        {
                            flag = true;
                        }
                    }
                }
                if (flag)
                {
                    UnityEngine.PlayerPrefs.DeleteKey(PREF_LANG_PACK);
                    if (bririlin.common.cfg.Config.PRINT)
                    {
                        Log.Info("PlayerPrefs.DeleteKey(PREF_LANG_PACK)");
                    }
                }
            }
            // Saved after the comparison above, so the next launch compares against the locale
            // seen now.
            UnityEngine.PlayerPrefs.SetString(PREF_LAST_LOCALE, jLocale.ToString());
            // Runs when nothing was saved or the saved choice was just deleted; it picks a pack by
            // matching the locale against each row's code.
            if (!UnityEngine.PlayerPrefs.HasKey(PREF_LANG_PACK))
            {
                // Chinese regions are remapped before matching: Singapore to "ch", and Hong Kong
                // and Macau to "tw".
                string language = jLocale.GetLanguage().ToLower();
                string country = jLocale.GetCountry().ToLower();
                if (language == "zh")
                {
                    if (country == "sg")
                    {
                        country = "ch";
                    }
                    if (country == "hk")
                    {
                        country = "tw";
                    }
                    if (country == "mo")
                    {
                        country = "tw";
                    }
                }
                string[] exactMatch = null;
                string[] languageMatch = null;
                // Neither match stops the loop, so the last row of each kind wins. A full
                // language-country match beats a language-only match. Example: locale fr-CA with a
                // row coded fr-FR gives only a language match, and fr-FR is chosen with match flag
                // 1.
                foreach (string[] packFile in systemLangPackFiles_)
                {
                    string packLocale = packFile[2].ToLower();
                    if (language + "-" + country == packLocale)
                    {
                        exactMatch = packFile;
                    }
                    if (language == packLocale.Split('-')[0])
                    {
                        languageMatch = packFile;
                    }
                }
                string[] chosenPack = exactMatch ?? languageMatch;
                // The flag records whether the locale matched anything. Falling back to the first
                // (highest-priority) row stores 0, so the next launch can still move to a proper
                // match.
                UnityEngine.PlayerPrefs.SetInt(PREF_LANG_MATCH, (chosenPack != null) ? 1 : 0);
                if (chosenPack == null && systemLangPackFiles_.Length > 0)
                {
                    chosenPack = systemLangPackFiles_[0];
                }
                if (chosenPack != null)
                {
                    UnityEngine.PlayerPrefs.SetString(PREF_LANG_PACK, chosenPack[1]);
                }
            }
            // Without the format file no pack is loaded and langPackFormats_ stays null, so Init
            // ends with only the built-in behaviour.
            byte[] formatData = Storage.Read(3, doUncompress: false, "language_pack_format.txt");
            if (formatData != null)
            {
                // One row per data file in the form "name,lineCode,segCode", where the codes are
                // decimal character codes; for example "items,10,9" means lines split on newline
                // and segments on tab.
                string[] lines = StringUtil.GetString(formatData).Replace("\r", string.Empty).Split('\n');
                langPackFormats_ = new Dictionary<string, LangPackFormat>();
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] fields = lines[i].Split(',');
                    LangPackFormat langPackFormat = new LangPackFormat(fields[0], (char)int.Parse(fields[1]), (char)int.Parse(fields[2]));
                    langPackFormats_[langPackFormat.File.ToLower()] = langPackFormat;
                }
                string savedPack = UnityEngine.PlayerPrefs.GetString(PREF_LANG_PACK, null);
                // save is false so that restoring the stored choice neither rewrites preferences
                // nor dispatches analytics. If it fails, SetLanguagePack(null) loads no pack data.
                if (!SetLanguagePack(savedPack, null, false))
                {
                    SetLanguagePack(null);
                }
            }
        }

        /// <summary>
        /// Language part of the device locale, regardless of which pack is loaded.
        /// </summary>
        public static string GetGlobalCode()
        {
            return JLocale.GetDefault().GetLanguage();
        }

        /// <summary>
        /// Precedence: the SetLanguagePack override, then the cached value, then Config.LANGUAGE,
        /// where -1 means derive it from the device locale.
        /// </summary>
        public static int Get()
        {
            if (priorityLanguage_ != -1)
            {
                return priorityLanguage_;
            }
            if (language_ != -1)
            {
                return language_;
            }
            if (bririlin.common.cfg.Config.LANGUAGE == -1)
            {
                language_ = Get(JLocale.GetDefault());
            }
            else
            {
                language_ = bririlin.common.cfg.Config.LANGUAGE;
            }
            return language_;
        }

        /// <summary>
        /// Only the Japan and Japanese locales give 0; every other locale gives 1. An active
        /// override takes precedence even here.
        /// </summary>
        public static int Get(JLocale locale)
        {
            if (priorityLanguage_ != -1)
            {
                return priorityLanguage_;
            }
            if (JLocale.JAPAN.Equals(locale) || JLocale.JAPANESE.Equals(locale))
            {
                return 0;
            }
            return 1;
        }

        public static bool Japanese()
        {
            return Get() == 0;
        }

        public static bool English()
        {
            return Get() == 1;
        }

        /// <summary>
        /// Tests the pack code, or the ja-JP/en-US fallback, case-insensitively at its start.
        /// Example: "zh-TW" returns true and "en-US" returns false.
        /// </summary>
        public static bool IsJapaneseStyleCalendar()
        {
            string languageCode = GetLanguageCode();
            if (languageCode != null && Regex.IsMatch(languageCode, "^(ja|zh|ko)", RegexOptions.IgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same prefix test as IsJapaneseStyleCalendar, with Thai and Arabic in place of Korean.
        /// </summary>
        internal static bool IsJapaneseStyleTextLayout()
        {
            string languageCode = GetLanguageCode();
            if (languageCode != null && Regex.IsMatch(languageCode, "^(ja|zh|th|ar)", RegexOptions.IgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edits the caller's arrays in place. Backslashes become the yen sign in both columns, the
        /// same substitution TranslateText applies to its input, so the two can compare equal.
        /// </summary>
        public static void SetSoftLabelTable(string[][] softlabelTable)
        {
            softlabelTable_ = softlabelTable;
            if (softlabelTable_ != null)
            {
                for (int i = 0; i < softlabelTable_.Length; i++)
                {
                    softlabelTable_[i][0] = StringUtil.Replace(softlabelTable_[i][0], "\\", "¥");
                    softlabelTable_[i][1] = StringUtil.Replace(softlabelTable_[i][1], "\\", "¥");
                }
            }
        }

        /// <summary>
        /// Passing null clears the table. Otherwise MakeTextTable rewrites the given rows in place
        /// and returns the length-bucketed form.
        /// </summary>
        public static void SetTextTable(string[][] textTable)
        {
            textTable_ = null;
            if (textTable != null)
            {
                textTable_ = MakeTextTable(textTable);
            }
        }

        internal static void ClearSoftLabelTable()
        {
            softlabelTable_ = null;
        }

        internal static void ClearTextTable()
        {
            textTable_ = null;
        }

        /// <summary>
        /// Turns [source, translation, ...] rows into length buckets. Along the way it normalizes
        /// color tags in the sources, strips "&lt;po=...&gt;" prefixes, and adds variant rows so a
        /// lookup written in another equivalent form still finds its row. It mutates the input
        /// rows.
        /// </summary>
        private static string[][][] MakeTextTable(string[][] textTable)
        {
            foreach (string[] array in textTable)
            {
                string text = array[0];
                // First pass: lower-cases hex color tags in the source column, e.g. "<co=FF0000>"
                // becomes "<co=ff0000>". The rebuild copies the text before the first tag, then
                // each rewritten tag followed by the text up to the next tag or the end of the
                // string.
                MatchCollection matchCollection = Regex.Matches(text, "<co=([0-9A-F]+)>");
                if (matchCollection.Count > 0)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    for (int j = 0; j < matchCollection.Count; j++)
                    {
                        Match match = matchCollection[j];
                        if (j == 0)
                        {
                            stringBuilder.Append(text.Substring(0, match.Index));
                        }
                        stringBuilder.Append("<co=" + match.Groups[1].Value.ToLower() + ">");
                        int num3 = text.Length;
                        if (j + 1 < matchCollection.Count)
                        {
                            num3 = matchCollection[j + 1].Index;
                        }
                        stringBuilder.Append(text.Substring(match.Index + match.Length, num3 - (match.Index + match.Length)));
                    }
                    text = stringBuilder.ToString();
                }
                // Second pass: turns decimal RGB tags into lower-case hex. Example:
                // "<co=60,100,200>" becomes "<co=3c64c8>" (60=0x3c, 100=0x64, 200=0xc8).
                matchCollection = Regex.Matches(text, "<co=([0-9\\s]+),([0-9\\s]+),([0-9\\s]+)>");
                if (matchCollection.Count > 0)
                {
                    StringBuilder stringBuilder2 = new StringBuilder();
                    for (int k = 0; k < matchCollection.Count; k++)
                    {
                        Match match2 = matchCollection[k];
                        if (k == 0)
                        {
                            stringBuilder2.Append(text.Substring(0, match2.Index));
                        }
                        string c = string.Format("{0:x2}{1:x2}{2:x2}", int.Parse(match2.Groups[1].Value.Trim()), int.Parse(match2.Groups[2].Value.Trim()), int.Parse(match2.Groups[3].Value.Trim()));
                        stringBuilder2.Append("<co=" + c + ">");
                        int num4 = text.Length;
                        if (k + 1 < matchCollection.Count)
                        {
                            num4 = matchCollection[k + 1].Index;
                        }
                        stringBuilder2.Append(text.Substring(match2.Index + match2.Length, num4 - (match2.Index + match2.Length)));
                    }
                    text = stringBuilder2.ToString();
                }
                array[0] = text;
            }
            // Collects the original rows plus any variants; only the source column of a variant
            // differs from its row.
            List<string[]> list = new List<string[]>();
            foreach (string[] array2 in textTable)
            {
                for (int l = 0; l < array2.Length; l++)
                {
                    // Any column starting with "<po=...>" loses that prefix up to the first '>'.
                    // Translation columns also get unclosed tags closed by AdjustMacroScope; the
                    // source column is left as it is.
                    if (!array2[l].StartsWith("<po="))
                    {
                        continue;
                    }
                    int num5 = array2[l].IndexOf('>');
                    if (num5 != -1)
                    {
                        array2[l] = array2[l].Substring(num5 + 1);
                    }
                    if (l != 0)
                    {
                        array2[l] = AdjustMacroScope(array2[l]);
                    }
                }
                list.Add(array2);
                string text3 = array2[0];
                string text4 = text3;
                // The variant source has unclosed tags closed and its color tags switched to the
                // other notation: hex tags become decimal triples, or, when there are none,
                // decimal triples become upper-case hex. Example: "<co=3c64c8>" becomes
                // "<co=60,100,200>".
                text4 = AdjustMacroScope(text4);
                MatchCollection matchCollection2 = Regex.Matches(text4, "<co=([0-9a-f]+)>");
                bool flag = matchCollection2.Count != 0;
                if (matchCollection2.Count == 0)
                {
                    matchCollection2 = Regex.Matches(text4, "<co=([0-9\\s]+),([0-9\\s]+),([0-9\\s]+)>");
                }
                if (matchCollection2.Count > 0)
                {
                    StringBuilder stringBuilder3 = new StringBuilder();
                    for (int m = 0; m < matchCollection2.Count; m++)
                    {
                        Match match3 = matchCollection2[m];
                        if (m == 0)
                        {
                            stringBuilder3.Append(text4.Substring(0, match3.Index));
                        }
                        string value = string.Empty;
                        value = ((!flag) ? $"{int.Parse(match3.Groups[1].Value.Trim()):X2}{int.Parse(match3.Groups[2].Value.Trim()):X2}{int.Parse(match3.Groups[3].Value.Trim()):X2}" : (int.Parse(match3.Groups[1].Value.Substring(0, 2), NumberStyles.HexNumber) + "," + int.Parse(match3.Groups[1].Value.Substring(2, 2), NumberStyles.HexNumber) + "," + int.Parse(match3.Groups[1].Value.Substring(4, 2), NumberStyles.HexNumber)));
                        stringBuilder3.Append("<co=" + value + ">");
                        int num6 = text4.Length;
                        if (m + 1 < matchCollection2.Count)
                        {
                            num6 = matchCollection2[m + 1].Index;
                        }
                        stringBuilder3.Append(text4.Substring(match3.Index + match3.Length, num6 - (match3.Index + match3.Length)));
                    }
                    text4 = stringBuilder3.ToString();
                }
                // A variant row is added only when the source actually changed, so plain strings
                // are not duplicated.
                if (text4 != text3)
                {
                    string[] array3 = new string[array2.Length];
                    Array.Copy(array2, array3, array2.Length);
                    array3[0] = text4;
                    list.Add(array3);
                }
                text3 = text4;
                // A further variant replaces the full-width tilde (U+FF5E) with the wave dash
                // (U+301C). It starts from the previous variant, so closed tags and switched
                // colors carry over.
                text4 = text4.Replace("～", "〜");
                if (text4 != text3)
                {
                    string[] array4 = new string[array2.Length];
                    Array.Copy(array2, array4, array2.Length);
                    array4[0] = text4;
                    list.Add(array4);
                }
            }
            // The bucket array is one longer than the longest source so that every length can be
            // used directly as an index; StringEx.Length is the same measure _translateText2 uses
            // at lookup.
            int num7 = 0;
            for (int n = 0; n < list.Count; n++)
            {
                if (num7 < StringEx.Length(list[n][0]))
                {
                    num7 = StringEx.Length(list[n][0]);
                }
            }
            num7++;
            Vector[] array5 = new Vector[num7];
            for (int num8 = 0; num8 < list.Count; num8++)
            {
                int num9 = StringEx.Length(list[num8][0]);
                if (array5[num9] == null)
                {
                    array5[num9] = new Vector();
                }
                array5[num9].Add(list[num8]);
                // For a non-Japanese language, backslashes become the yen sign in both columns.
                // Bucket membership was decided just before, from the unreplaced text.
                if (!Japanese())
                {
                    list[num8][0] = StringUtil.Replace(list[num8][0], "\\", "¥");
                    list[num8][1] = StringUtil.Replace(list[num8][1], "\\", "¥");
                }
            }
            // Converts each bucket to an array; lengths with no rows stay null, which the lookups
            // check before indexing.
            string[][][] array6 = new string[array5.Length][][];
            for (int num10 = 0; num10 < array6.Length; num10++)
            {
                if (array5[num10] != null)
                {
                    array6[num10] = new string[array5[num10].Size()][];
                    for (int num11 = 0; num11 < array6[num10].Length; num11++)
                    {
                        array6[num10][num11] = (string[])array5[num10].ElementAt(num11);
                    }
                }
            }
            return array6;
        }

        /// <summary>
        /// Closes tags left open. A stack records a closing tag for each "&lt;co=", "&lt;si=" or
        /// "&lt;st=" opener, and an explicit closer removes the most recent matching entry.
        /// Whatever remains is appended in the order the tags were opened. Example:
        /// "&lt;co=1&gt;&lt;si=2&gt;a" becomes "&lt;co=1&gt;&lt;si=2&gt;a&lt;/co&gt;&lt;/si&gt;".
        /// </summary>
        private static string AdjustMacroScope(string src)
        {
            List<string> list = null;
            for (int num = 0; (num = src.IndexOf('<', num)) != -1; num++)
            {
                if (StringEx.StartsWith(src, "<co=", num) || StringEx.StartsWith(src, "<si=", num) || StringEx.StartsWith(src, "<st=", num))
                {
                    if (list == null)
                    {
                        list = new List<string>();
                    }
                    // The two characters after '<' are the tag name, so the pushed closer is
                    // "</co>", "</si>" or "</st>".
                    list.Add("</" + src.Substring(num + 1, 2) + ">");
                    continue;
                }
                // Any other tag is ignored, including a closer of a different name.
                if (!StringEx.StartsWith(src, "</co>", num) && !StringEx.StartsWith(src, "</si>", num) && !StringEx.StartsWith(src, "</st>", num))
                {
                    continue;
                }
                if (list != null)
                {
                    string text = src.Substring(num, 5);
                    // Searches from the top, so the closer matches the latest opener of that name;
                    // a closer with no open tag has no effect.
                    for (int num2 = list.Count - 1; num2 >= 0; num2--)
                    {
                        if (list[num2] == text)
                        {
                            list.RemoveAt(num2);
                            break;
                        }
                    }
                }
            }
            if (list != null && list.Count > 0)
            {
                string text2 = string.Empty;
                for (int i = 0; i < list.Count; i++)
                {
                    text2 += list[i];
                }
                src += text2;
            }
            return src;
        }

        /// <summary>
        /// Whole-string lookup: first the loaded soft-key table, then, for non-Japanese languages,
        /// the built-in table. Null, empty and unmatched labels come back unchanged.
        /// </summary>
        public static string TranslateSoftLabel(string softlabel)
        {
            if (softlabel == null || softlabel.Length <= 0)
            {
                return softlabel;
            }
            if (!TranslateEnable)
            {
                return softlabel;
            }
            string text = softlabel;
            string text2;
            // The loaded table is used for every language, including Japanese.
            if (softlabelTable_ != null)
            {
                for (int i = 0; i < softlabelTable_.Length; i++)
                {
                    text2 = softlabelTable_[i][0];
                    // Comparing lengths first cheaply rejects most rows before the full Equals.
                    if (text.Length == text2.Length && text.Equals(text2))
                    {
                        return softlabelTable_[i][1];
                    }
                }
            }
            // The built-in table holds Japanese sources, so it is consulted only when the current
            // language is not Japanese.
            int num = Get();
            if (num != 0)
            {
                try
                {
                    for (int j = 0; j < BUILTIN_SOFTLABEL_TABLE.Length; j++)
                    {
                        text2 = BUILTIN_SOFTLABEL_TABLE[j][0];
                        if (text.Length == text2.Length && text.Equals(text2))
                        {
                            // Column choice: the language index, reduced to 1 when the row has no
                            // such column, and switched to 2 when a pack is loaded and
                            // LoadLanguagePack added a pack translation to this row. Example:
                            // English with no pack returns column 1.
                            if (num >= BUILTIN_SOFTLABEL_TABLE[j].Length)
                            {
                                num = 1;
                            }
                            if (langPackRecords_ != null && BUILTIN_SOFTLABEL_TABLE[j].Length >= 3)
                            {
                                num = 2;
                            }
                            return BUILTIN_SOFTLABEL_TABLE[j][num];
                        }
                    }
                }
                catch
                {
                }
            }
            return softlabel;
        }

        /// <summary>
        /// Translates first and then substitutes the argument, so table keys still contain the
        /// placeholder; e.g. a row keyed "&lt;0&gt;P" matches before the number is filled in.
        /// </summary>
        public static string LT(string text, string arg = "")
        {
            return StringUtil.Replace(TranslateText(text), arg);
        }

        /// <summary>
        /// Formats the number as a string and defers to the string overload.
        /// </summary>
        public static string LT(string text, long arg)
        {
            return LT(text, arg.ToString());
        }

        /// <summary>
        /// Substitutes the exception's full ToString text, which includes its type and message.
        /// </summary>
        public static string LT(string text, System.Exception e)
        {
            return LT(text, e.ToString());
        }

        /// <summary>
        /// Normalizes the text and tries several equivalent forms until one is found in the tables.
        /// On a miss it returns the normalized text, not the raw input.
        /// </summary>
        public static string TranslateText(string text, bool tabCheck = true)
        {
            // Tables are stored with the yen sign in place of backslashes, so the input is
            // converted the same way before matching.
            text = StringUtil.Replace(text, "\\", "¥");
            // A backspace character marks text as not to be translated; the marker is removed and
            // the rest is returned as it is.
            if (text.IndexOf('\b') != -1)
            {
                text = StringUtil.Replace(text, "\b", string.Empty);
                return text;
            }
            if (!TranslateEnable)
            {
                return text;
            }
            // Upper-case hex color tags are lower-cased to match the sources MakeTextTable
            // normalized, e.g. "<co=3366FF>" becomes "<co=3366ff>".
            if (text.IndexOf("<") != -1)
            {
                MatchCollection matchCollection = Regex.Matches(text, "<co=[0-9A-Z]+>");
                if (matchCollection.Count > 0)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    for (int i = 0; i < matchCollection.Count; i++)
                    {
                        Match match = matchCollection[i];
                        if (i == 0)
                        {
                            stringBuilder.Append(text.Substring(0, match.Index));
                        }
                        stringBuilder.Append(match.Value.ToLower());
                        int num = text.Length;
                        if (i + 1 < matchCollection.Count)
                        {
                            num = matchCollection[i + 1].Index;
                        }
                        stringBuilder.Append(text.Substring(match.Index + match.Length, num - (match.Index + match.Length)));
                    }
                    text = stringBuilder.ToString();
                }
            }
            // Text with tabs tries three forms: the whole string with tabs written as "¥t", the
            // same with newlines as "<br>", and, when tabCheck is set, each tab-separated piece on
            // its own. Example: "A\tB" with no whole-string row becomes translate("A") + "\t" +
            // translate("B").
            if (text.Contains("\t"))
            {
                string text2 = StringUtil.Replace(text, "\t", "¥t");
                string text3 = text2;
                string text4 = _translateText(text3);
                if (text3 != text4)
                {
                    return StringUtil.Replace(text4, "¥t", "\t");
                }
                text3 = StringUtil.Replace(text2, "\n", "<br>");
                text4 = _translateText(text3);
                if (text3 != text4)
                {
                    return StringUtil.Replace(text4, "¥t", "\t");
                }
                if (tabCheck)
                {
                    string[] array = StringUtil.Split(text, "\t");
                    text = string.Empty;
                    for (int j = 0; j < array.Length; j++)
                    {
                        if (j != 0)
                        {
                            text += "\t";
                        }
                        text += _translateText(array[j]);
                    }
                    return text;
                }
                return text;
            }
            // Plain text is tried as it is, then with CRLF and LF written as "<br>", the form the
            // built-in table uses after its first lookup.
            string text5 = text;
            string text6 = _translateText(text);
            if (text6 != text)
            {
                return text6;
            }
            text = StringUtil.Replace(text, "\r\n", "<br>");
            text = StringUtil.Replace(text, "\n", "<br>");
            text6 = _translateText(text);
            if (text6 != text)
            {
                return text6;
            }
            // Returns the normalized text from before the newline replacement, so unmatched text
            // keeps its original line breaks.
            return text5;
        }

        /// <summary>
        /// A result that differs from the input counts as a match. Otherwise trailing closing tags
        /// are peeled off one at a time and the shorter text is tried again, with the peeled tags
        /// reattached to the result. Example: "Hi&lt;/co&gt;" fails, "Hi" matches "X", and the
        /// result is "X&lt;/co&gt;".
        /// </summary>
        private static string _translateText(string text)
        {
            string text2 = _translateText2(text);
            if (text2.Length != text.Length || text2 != text)
            {
                return text2;
            }
            string text3 = string.Empty;
            Match match;
            while ((match = Regex.Match(text2, "</[a-z]+>$")).Success)
            {
                text3 = match.Value + text3;
                text2 = text2.Substring(0, match.Index);
                string text4 = _translateText2(text2);
                if (text4 != text2)
                {
                    return text4 + text3;
                }
            }
            return text;
        }

        /// <summary>
        /// Strips a leading "&lt;po=...&gt;" prefix, looks up the remaining body, and puts the
        /// prefix back in front of the result. The order is the loaded text table, the built-in
        /// table for non-Japanese languages, then the soft-key lookup, which returns the body
        /// unchanged on a miss.
        /// </summary>
        private static string _translateText2(string text)
        {
            string text2 = text;
            string text3 = null;
            if (text2.StartsWith("<po="))
            {
                int num = text2.IndexOf('>');
                if (num != -1)
                {
                    text3 = text2.Substring(0, num + 1);
                    text2 = text2.Substring(num + 1);
                }
            }
            // Only rows of the same StringEx.Length are compared, which is why MakeTextTable
            // groups rows by that measure.
            int num2 = StringEx.Length(text2);
            if (textTable_ != null && num2 < textTable_.Length && textTable_[num2] != null)
            {
                for (int i = 0; i < textTable_[num2].Length; i++)
                {
                    if (!text2.Equals(textTable_[num2][i][0]))
                    {
                        continue;
                    }
                    string text4 = textTable_[num2][i][1];
                    // A "<po=...>" prefix on the translation is dropped so that the caller's
                    // prefix is the one kept.
                    if (text4.StartsWith("<po="))
                    {
                        text4 = text4.Substring(text4.IndexOf('>') + 1);
                    }
                    return (text3 != null) ? (text3 + text4) : text4;
                }
            }
            int num3 = Get();
            if (num3 != 0)
            {
                try
                {
                    // On the first build, "\n" becomes "<br>" in the static table in place, so the
                    // built-in rows match the second form TranslateText tries.
                    if (builtInTextTable_ == null)
                    {
                        for (int j = 0; j < BUILTIN_TRANSLATE_TABLE.Length; j++)
                        {
                            for (int k = 0; k < BUILTIN_TRANSLATE_TABLE[j].Length; k++)
                            {
                                BUILTIN_TRANSLATE_TABLE[j][k] = StringUtil.Replace(BUILTIN_TRANSLATE_TABLE[j][k], "\n", "<br>");
                            }
                        }
                        builtInTextTable_ = MakeTextTable(BUILTIN_TRANSLATE_TABLE);
                    }
                    if (builtInTextTable_ != null && num2 < builtInTextTable_.Length && builtInTextTable_[num2] != null)
                    {
                        for (int l = 0; l < builtInTextTable_[num2].Length; l++)
                        {
                            if (text2.Equals(builtInTextTable_[num2][l][0]))
                            {
                                // Same column choice as in TranslateSoftLabel: the language index,
                                // reduced to 1 when out of range, or 2 when a pack is loaded and
                                // the row carries a pack translation.
                                if (num3 >= builtInTextTable_[num2][l].Length)
                                {
                                    num3 = 1;
                                }
                                if (langPackRecords_ != null && builtInTextTable_[num2][l].Length >= 3)
                                {
                                    num3 = 2;
                                }
                                return (text3 != null) ? (text3 + builtInTextTable_[num2][l][num3]) : builtInTextTable_[num2][l][num3];
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            text2 = TranslateSoftLabel(text2);
            return (text3 != null) ? (text3 + text2) : text2;
        }

        /// <summary>
        /// Only JAPANESE or ENGLISH are valid indexes here.
        /// </summary>
        public static string GetFolder(int language)
        {
            return FOLDERS[language];
        }

        /// <summary>
        /// Uses the effective language, so a priority override from SetLanguagePack changes the
        /// folder as well.
        /// </summary>
        public static string GetFolder()
        {
            return FOLDERS[Get()];
        }

        /// <summary>
        /// Switches the active language or pack. Built-in names only set the language and load no
        /// pack data; names of the form "x.csv" or "x.csv,y.csv" are read from language.dat; any
        /// other non-empty name is a custom location whose data is either passed in or read from
        /// the stored copy. Null reloads without changing the override. It returns false on
        /// failure, with LoadLanguagePack restoring the previous pack fields.
        /// </summary>
        public static bool SetLanguagePack(string file, byte[] data = null, bool save = true)
        {
            if (bririlin.common.cfg.Config.PRINT)
            {
                Log.Info("SetLanguagePack[" + ((file != null) ? file : "null") + "]");
            }
            // The override is reset first, so English() and Japanese() below report the base
            // language. On an English base, Japanese sets override 0. On a Japanese base, built-in
            // English or any pack sets override 1, and built-in English also loads the translation
            // table.
            if (file != null)
            {
                priorityLanguage_ = -1;
                if (English())
                {
                    if (file == BRIRILIN_JAPANESE)
                    {
                        priorityLanguage_ = 0;
                        ClearSoftLabelTable();
                        ClearTextTable();
                    }
                }
                else if (Japanese())
                {
                    if (file == string.Empty || file == BRIRILIN_JAPANESE)
                    {
                        ClearSoftLabelTable();
                        ClearTextTable();
                    }
                    else if (file == BRIRILIN_ENGLISH)
                    {
                        priorityLanguage_ = 1;
                        LoadTranslateTable();
                    }
                    else
                    {
                        priorityLanguage_ = 1;
                    }
                }
            }
            // langPackFile_ is set before LoadLanguagePack(null) because that method picks the
            // Japanese code and title from it. The null load clears the pack records and folders
            // and reloads the xls.dat tables.
            if (file == BRIRILIN_JAPANESE || file == BRIRILIN_ENGLISH)
            {
                if (save)
                {
                    UnityEngine.PlayerPrefs.SetString(PREF_LANG_PACK, file);
                    UnityEngine.PlayerPrefs.Save();
                }
                langPackFile_ = file;
                langPackCode_ = ((!(file == BRIRILIN_JAPANESE)) ? "en-US" : "ja-JP");
                langPackTitle_ = ((!(file == BRIRILIN_JAPANESE)) ? "English" : "日本語");
                langPackAuthor_ = "Welmelia";
                langPackScale_ = -1;
                string code = "UA-XXXXXXXX-XX";
                AnalyticsTracker.TrackPageView(sp: true, code, file);
                if (save)
                {
                    if (bririlin.common.cfg.Config.PRINT)
                    {
                        Log.Info("DispatchPageView[SetLanguagePack    MultiType]");
                    }
                    AnalyticsTracker.DispatchPageView();
                }
                LoadLanguagePack(null);
                return true;
            }
            // True for a custom pack: any non-empty name that does not match one or two
            // comma-joined CSV names made of letters, digits, '_', '-', '(' and ')'. Example:
            // "pack_fr.csv,pack_fr(cpy).csv" is bundled; a name containing '/' is custom.
            bool flag = file != null && file.Length > 0 && !Regex.IsMatch(file, "^[a-zA-Z0-9_\\-\\(\\)]+\\.csv(,[a-zA-Z0-9_\\-\\(\\)]+\\.csv)?$");
            JarInflater jarInflater = null;
            try
            {
                byte[] partialData = null;
                // Data passed by the caller is used as given; nothing is read from storage then.
                if (file != null && file.Length > 0 && data == null)
                {
                    if (!flag)
                    {
                        jarInflater = new JarInflater(Storage.Read(3, doUncompress: false, "language.dat"));
                        string[] array = file.Split(',');
                        // Two names mean a main pack and a partial pack. LoadLanguagePack applies
                        // the partial first and the main second, so rows present in both take the
                        // main pack's text.
                        if (array.Length <= 1)
                        {
                            data = jarInflater.GetData(file);
                        }
                        else
                        {
                            data = jarInflater.GetData(array[0]);
                            partialData = jarInflater.GetData(array[1]);
                        }
                    }
                    else
                    {
                        // A custom name without data loads the stored copy; this is how Init
                        // restores a custom pack on a later launch. If no copy exists the call
                        // returns false without changing state.
                        if (!Storage.Exists(1, CUSTOM_LANG_FILE))
                        {
                            return false;
                        }
                        data = Storage.Read(1, doUncompress: false, CUSTOM_LANG_FILE);
                    }
                }
                LoadLanguagePack(data, partialData);
                // Bundled packs get their title from the known-language table when the code is
                // listed there, and a fixed author; custom packs keep the values from their own
                // header.
                if (!flag)
                {
                    string title = GetTitle(langPackCode_);
                    if (title != null)
                    {
                        langPackTitle_ = title;
                    }
                    langPackAuthor_ = "Welmelia";
                }
                if (save)
                {
                    // Asks for sharing consent only when the custom location changes; a dialog
                    // result of 4 stores consent. The pack data is then saved as CUSTOM_LANG_FILE
                    // so it can be reloaded later.
                    if (flag)
                    {
                        if (UnityEngine.PlayerPrefs.GetString(PREF_CUSTOM_LANG_LOCATION, string.Empty) != file)
                        {
                            Dialog dialog = new Dialog(3, "Message");
                            dialog.SetText("Data downloaded.\nUpload language pack and creator's name to Welmelia for sharing?\nNo personal data will be sent.");
                            int num = dialog.Show();
                            UnityEngine.PlayerPrefs.SetInt(PREF_CUSTOM_LANG_SEND, (num == 4) ? 1 : 0);
                        }
                        UnityEngine.PlayerPrefs.SetString(PREF_CUSTOM_LANG_LOCATION, file);
                        Storage.Write(1, doCompress: false, CUSTOM_LANG_FILE, data);
                    }
                    UnityEngine.PlayerPrefs.SetString(PREF_LANG_PACK, file);
                    UnityEngine.PlayerPrefs.Save();
                }
                // Author and URL-encoded location go to analytics only for a custom pack whose
                // sharing the user allowed; otherwise only the language code is sent.
                bool flag2 = flag && UnityEngine.PlayerPrefs.GetInt(PREF_CUSTOM_LANG_SEND, 0) == 1;
                string code2 = "UA-XXXXXXXX-XX";
                if (flag2)
                {
                    AnalyticsTracker.TrackPageView(sp: true, code2, langPackCode_, langPackAuthor_, URLEncoder.Encode(file));
                }
                else
                {
                    AnalyticsTracker.TrackPageView(sp: true, code2, langPackCode_);
                }
                if (save)
                {
                    if (bririlin.common.cfg.Config.PRINT)
                    {
                        Log.Info("DispatchPageView[SetLanguagePack]");
                    }
                    AnalyticsTracker.DispatchPageView();
                }
                // Reached only on success, so a failed switch leaves the previous file name in
                // place.
                langPackFile_ = file;
            }
            catch (System.Exception ex)
            {
                if (bririlin.common.cfg.Config.PRINT)
                {
                    Log.Info(ex);
                }
                // Only custom packs show an error dialog, with the exception message or a generic
                // text; a failing bundled pack just returns false.
                if (flag)
                {
                    string text = ex.Message.Trim();
                    if (text.Length <= 0)
                    {
                        text = "An error has occurred.";
                    }
                    Dialog dialog2 = new Dialog(0, "Error");
                    dialog2.SetText(text);
                    dialog2.Show();
                }
                return false;
            }
            finally
            {
                if (jarInflater != null)
                {
                    jarInflater.Close();
                }
                jarInflater = null;
            }
            return true;
        }

        public static string GetCustomLanguagePackLocation()
        {
            return UnityEngine.PlayerPrefs.GetString(PREF_CUSTOM_LANG_LOCATION, null);
        }

        /// <summary>
        /// Parses pack CSV data against the English template into langPackRecords_, resolves
        /// formula translations, checks the pack targets this application, builds the line index
        /// used by ConvertLanguagePack, adds pack text to the built-in tables, reloads the xls.dat
        /// tables and sets the font scale. On any exception it restores the previous pack fields
        /// and rethrows.
        /// </summary>
        private static void LoadLanguagePack(byte[] data, byte[] partialData = null)
        {
            byte[][] array = null;
            // The partial data comes first so that rows from the main data, processed second,
            // replace it for the same ids.
            array = ((partialData != null) ? new byte[2][] { partialData, data } : new byte[1][] { data });
            JarInflater jarInflater = null;
            // Snapshot of the fields that the catch block restores when loading fails.
            LangPackRecord[] array2 = langPackRecords_;
            string[] array3 = langPackFolders_;
            string text = langPackAuthor_;
            string text2 = langPackCode_;
            string text3 = langPackTitle_;
            int num = langPackScale_;
            try
            {
                // Defaults come first, and header rows in the data override them.
                langPackCode_ = "en-US";
                langPackAuthor_ = "Welmelia";
                langPackTitle_ = "English";
                langPackScale_ = -1;
                if (langPackFile_ == BRIRILIN_JAPANESE)
                {
                    langPackCode_ = "ja-JP";
                    langPackTitle_ = "日本語";
                }
                Dictionary<string, List<LangPackRecord>> dictionary = new Dictionary<string, List<LangPackRecord>>();
                // Null data means no pack: records and folders are cleared, but the xls.dat tables
                // and the font reset below still run.
                if (data == null)
                {
                    langPackRecords_ = null;
                    langPackFolders_ = null;
                }
                else
                {
                    // The English template defines every record's id, data file, positions and
                    // source segments. Without it the load throws and the previous state is
                    // restored.
                    byte[] data2 = Storage.Read(3, doUncompress: false, "language_pack_template_en.txt");
                    if (data2 == null)
                    {
                        throw new System.Exception();
                    }
                    langPackRecords_ = new LangPackRecord[0];
                    langPackFolders_ = null;
                    dictionary = ReadTemplate(data2, out langPackRecords_);
                    data2 = null;
                    int num2 = -1;
                    for (int i = 0; i < array.Length; i++)
                    {
                        string text4 = null;
                        using (MemoryStream memoryStream = new MemoryStream(array[i]))
                        {
                            using (StreamReader streamReader = new StreamReader(memoryStream, Encoding.UTF8))
                            {
                                text4 = streamReader.ReadToEnd().Replace("\r", string.Empty);
                            }
                        }
                        LangPackRecord langPackRecord = null;
                        string text5 = string.Empty;
                        string text6 = string.Empty;
                        int num3 = 0;
                        // Each row splits at its first comma into a key and a value that runs to
                        // the end of the line, and surrounding quotes are stripped from both. "@"
                        // keys are header fields, "#n" starts record n, and an empty key adds
                        // another segment to the current record.
                        while (num3 < text4.Length)
                        {
                            int num4 = text4.IndexOf(',', num3);
                            int num5 = text4.IndexOf('\n', num4 + 1);
                            if (num5 == -1)
                            {
                                num5 = text4.Length;
                            }
                            int num6 = num5;
                            if (text4[num5 - 1] == '\r')
                            {
                                num5--;
                            }
                            string text7 = text4.Substring(num3, num4 - num3);
                            string text8 = text4.Substring(num4 + 1, num5 - (num4 + 1));
                            if (text7.StartsWith("\"") && text7.EndsWith("\""))
                            {
                                text7 = text7.Substring(1, text7.Length - 2);
                            }
                            if (text8.StartsWith("\"") && text8.EndsWith("\""))
                            {
                                text8 = text8.Substring(1, text8.Length - 2);
                            }
                            if (text7.StartsWith("@"))
                            {
                                if (text7 == "@author")
                                {
                                    langPackAuthor_ = text8;
                                }
                                if (text7 == "@language")
                                {
                                    langPackCode_ = Regex.Replace(text8, "[^a-zA-Z\\-]", string.Empty);
                                }
                                if (text7 == "@title")
                                {
                                    langPackTitle_ = text8;
                                }
                                // "@scale" accepts "auto" (-1), a number with or without "%", e.g.
                                // "80%" gives 80; anything else gives 100.
                                if (text7 == "@scale")
                                {
                                    langPackScale_ = 100;
                                    if (text8.EndsWith("%"))
                                    {
                                        text8 = text8.Substring(0, text8.Length - 1);
                                    }
                                    if (text8.Equals("auto", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        langPackScale_ = -1;
                                    }
                                    else if (int.TryParse(text8, out var result))
                                    {
                                        langPackScale_ = result;
                                    }
                                }
                                // Keeps the first run of digits, which is compared with Config.PID
                                // after parsing; a pack without this row keeps -1.
                                if (text7 == "@appli")
                                {
                                    Match match = Regex.Match(text8, "([0-9]+)");
                                    if (match.Success)
                                    {
                                        num2 = int.Parse(match.Groups[1].Value);
                                    }
                                }
                            }
                            else if (text7.StartsWith("#"))
                            {
                                if (int.TryParse(text7.Substring(1), out var result2))
                                {
                                    // Records are found by id in the template's array, so every
                                    // "#n" id has to exist in the template array; a larger id
                                    // throws, and the whole load is rolled back.
                                    langPackRecord = langPackRecords_[result2];
                                    if (langPackRecord != null)
                                    {
                                        // When the template source starts with "<po=...>" or ends
                                        // with "</po>", each translated segment is wrapped the
                                        // same way unless it already is, and repeated leading
                                        // prefixes collapse into one. Example: source
                                        // "<po=c>Hi</po>" with translation "Salut" stores
                                        // "<po=c>Salut</po>".
                                        Match match2 = Regex.Match(langPackRecord.From[0], "^<po=[^>]+>");
                                        text5 = (match2.Success ? match2.Value : string.Empty);
                                        match2 = Regex.Match(langPackRecord.From[0], "</po>$");
                                        text6 = (match2.Success ? match2.Value : string.Empty);
                                        string text9 = text8;
                                        if (text5.Length > 0 && !text9.StartsWith(text5))
                                        {
                                            text9 = text5 + text9;
                                        }
                                        if (text6.Length > 0 && !text9.EndsWith(text6))
                                        {
                                            text9 += text6;
                                        }
                                        if (text5.Length > 0)
                                        {
                                            text9 = Regex.Replace(text9, "^(" + text5 + "){2,}", "$1");
                                        }
                                        // A "#n" row replaces any translation from an earlier file
                                        // or row for that id.
                                        langPackRecord.To.Clear();
                                        langPackRecord.To.Add(text9);
                                    }
                                }
                            }
                            else if (text7.Length <= 0 && langPackRecord != null)
                            {
                                // Continuation segments get the same prefix and suffix wrapping as
                                // the first segment of the record.
                                string text10 = text8;
                                if (text5.Length > 0 && !text10.StartsWith(text5))
                                {
                                    text10 = text5 + text10;
                                }
                                if (text6.Length > 0 && !text10.EndsWith(text6))
                                {
                                    text10 += text6;
                                }
                                if (text5.Length > 0)
                                {
                                    text10 = Regex.Replace(text10, "^(" + text5 + "){2,}", "$1");
                                }
                                langPackRecord.To.Add(text10);
                            }
                            // Continues after the newline; the value is always taken up to the end
                            // of its line, so it never continues to the next row.
                            num3 = num6 + 1;
                        }
                    }
                    // Second pass: translations starting with "=" and containing "#n" are
                    // formulas. "=#n" alone shares record n's To list. Other formulas concatenate
                    // "&'text'" literals and "MID(#n,start,length)" substrings of record n's first
                    // translation, which is the form OptimizeLanguagePack writes.
                    if (langPackRecords_ != null)
                    {
                        foreach (LangPackRecord langPackRecord2 in langPackRecords_)
                        {
                            if (langPackRecord2 == null || langPackRecord2.To == null)
                            {
                                continue;
                            }
                            for (int k = 0; k < langPackRecord2.To.Count; k++)
                            {
                                if (!Regex.IsMatch(langPackRecord2.To[k], "^\\s*=.*#[0-9]+"))
                                {
                                    continue;
                                }
                                // For "=#n" the record takes record n's list object itself, so
                                // both share it; an unknown id leaves the formula text in place.
                                Match match3 = Regex.Match(langPackRecord2.To[k], "^\\s*=\\s*#([0-9]+)\\s*$");
                                if (match3.Success)
                                {
                                    int num5 = int.Parse(match3.Groups[1].Value);
                                    if (num5 < langPackRecords_.Length && langPackRecords_[num5] != null)
                                    {
                                        langPackRecord2.To = langPackRecords_[num5].To;
                                    }
                                    // The To list was replaced, so the scan over the old list
                                    // stops here.
                                    break;
                                }
                                string text11 = langPackRecord2.To[k].TrimStart('=');
                                StringBuilder stringBuilder = new StringBuilder();
                                string text12 = string.Empty;
                                int num6 = -1;
                                // Tokenizer: spaces, including the ideographic space, are skipped
                                // between tokens. "&" starts a quoted literal and "MID" starts a
                                // call; a literal ends at its closing quote and a call at ")", and
                                // the token is then trimmed of spaces, parentheses and quotes.
                                foreach (char c in text11)
                                {
                                    if (text12.Length <= 0 && (c == ' ' || c == '\u3000'))
                                    {
                                        continue;
                                    }
                                    text12 += c;
                                    if (num6 == -1)
                                    {
                                        if (text12 == "&")
                                        {
                                            num6 = 0;
                                        }
                                        else if (text12.Equals("MID", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            num6 = 1;
                                        }
                                        if (num6 != -1)
                                        {
                                            text12 = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        if (text12.Length <= 1)
                                        {
                                            continue;
                                        }
                                        if ((num6 != 1 || c != ')') && (num6 != 0 || c != '\''))
                                        {
                                            continue;
                                        }
                                        text12 = text12.Trim().Trim('(', ')', '\'', '"');
                                        if (num6 == 1)
                                        {
                                            string[] array5 = text12.Split(',');
                                            array5[0] = array5[0].Trim();
                                            Match match4 = Regex.Match(array5[0], "#([0-9]+)");
                                            if (match4.Success)
                                            {
                                                int num7 = int.Parse(match4.Groups[1].Value);
                                                if (num7 < langPackRecords_.Length && langPackRecords_[num7] != null && langPackRecords_[num7].To.Count > 0)
                                                {
                                                    array5[0] = langPackRecords_[num7].To[0];
                                                }
                                            }
                                            // Start index: a positive start is 1-based, and a
                                            // negative start counts back from the end. Example:
                                            // length 5 with start "-2" gives index 3.
                                            int num8 = 0;
                                            array5[1] = array5[1].Trim();
                                            if (array5[1].StartsWith("-"))
                                            {
                                                num8 = array5[0].Length + int.Parse(array5[1]);
                                            }
                                            else
                                            {
                                                num8 = int.Parse(array5[1]) - 1;
                                            }
                                            // Length: it defaults to the rest of the string; a
                                            // negative third argument trims that many characters
                                            // from the end. Example: "Sword" with MID(#n,1,-2)
                                            // gives start 0 and length 3, so "Swo".
                                            int num9 = array5[0].Length - num8;
                                            if (2 < array5.Length)
                                            {
                                                array5[2] = array5[2].Trim();
                                                if (array5[2].StartsWith("-"))
                                                {
                                                    num9 = array5[0].Length - num8 + int.Parse(array5[2]);
                                                }
                                                else
                                                {
                                                    num9 = int.Parse(array5[2]);
                                                }
                                            }
                                            stringBuilder.Append(array5[0].Substring(num8, num9));
                                        }
                                        else if (num6 == 0)
                                        {
                                            stringBuilder.Append(text12);
                                        }
                                        num6 = -1;
                                        text12 = string.Empty;
                                    }
                                }
                                // The concatenated result replaces the record's first translated
                                // segment.
                                langPackRecord2.To[0] = stringBuilder.ToString();
                            }
                        }
                    }
                    // Checked after all data is parsed so the "@appli" value is known; a pack for
                    // another application fails the load and is rolled back.
                    if (num2 != bririlin.common.cfg.Config.PID)
                    {
                        throw new System.Exception("The language packs for different applications.");
                    }
                    // Normalizes two-part codes, e.g. "FR-fr" becomes "fr-FR"; other forms are
                    // kept as written.
                    if (langPackCode_ != null && langPackCode_.Length > 0)
                    {
                        string[] array6 = langPackCode_.Split('-');
                        if (array6.Length == 2)
                        {
                            langPackCode_ = array6[0].ToLower() + "-" + array6[1].ToUpper();
                        }
                    }
                    // An empty title falls back to the code, so the pack still has a display name.
                    if (langPackTitle_.Length == 0)
                    {
                        langPackTitle_ = langPackCode_;
                    }
                    langPackFolders_ = null;
                    // Folder order is the exact code, then a regional substitute for Chinese, then
                    // the bare language. Example: "zh-SG" gives ["zh-SG", "zh-CN", "zh"].
                    if (langPackCode_ != null)
                    {
                        string[] array7 = langPackCode_.Split('-');
                        List<string> list2 = new List<string>();
                        list2.Add(langPackCode_);
                        if (langPackCode_ == "zh-SG")
                        {
                            list2.Add("zh-CN");
                        }
                        if (langPackCode_ == "zh-HK")
                        {
                            list2.Add("zh-TW");
                        }
                        if (langPackCode_ == "zh-MO")
                        {
                            list2.Add("zh-TW");
                        }
                        if (array7.Length >= 2)
                        {
                            list2.Add(array7[0]);
                        }
                        langPackFolders_ = list2.ToArray();
                    }
                    // Builds the per-file line index that ConvertLanguagePack reads. Each file's
                    // array is sized to its highest line number plus one.
                    langPackLines_ = new Dictionary<string, List<RecordPosition>[]>();
                    foreach (KeyValuePair<string, List<LangPackRecord>> item in dictionary)
                    {
                        int num10 = 0;
                        foreach (LangPackRecord item2 in item.Value)
                        {
                            foreach (Position position in item2.Positions)
                            {
                                if (num10 < position.Line)
                                {
                                    num10 = position.Line;
                                }
                            }
                        }
                        num10++;
                        List<RecordPosition>[] array8 = new List<RecordPosition>[num10];
                        foreach (LangPackRecord item3 in item.Value)
                        {
                            foreach (Position position2 in item3.Positions)
                            {
                                if (array8[position2.Line] == null)
                                {
                                    array8[position2.Line] = new List<RecordPosition>();
                                }
                                array8[position2.Line].Add(new RecordPosition(position2.Line, position2.Segment, item3));
                            }
                        }
                        foreach (List<RecordPosition> list3 in array8)
                        {
                            if (list3 == null)
                            {
                                continue;
                            }
                            // Ascending bubble sort by segment within each line.
                            // ConvertLanguagePack relies on this order to apply replacements from
                            // the last segment backward.
                            for (int l = 0; l < list3.Count - 1; l++)
                            {
                                for (int num11 = list3.Count - 1; num11 > l; num11--)
                                {
                                    if (list3[num11 - 1].Segment > list3[num11].Segment)
                                    {
                                        RecordPosition recordPosition = list3[num11];
                                        list3[num11] = list3[num11 - 1];
                                        list3[num11 - 1] = recordPosition;
                                    }
                                }
                            }
                        }
                        langPackLines_[item.Key] = array8;
                    }
                    // Records under "lib.language" hold this library's own strings. When the
                    // template has any, their pack translations are copied into a third column of
                    // the built-in tables, and builtInTextTable_ is rebuilt.
                    if (dictionary.TryGetValue("lib.language", out var value) && value != null)
                    {
                        byte[] data3 = Storage.Read(3, doUncompress: false, "language_pack_template_ja.txt");
                        if (data3 == null)
                        {
                            throw new System.Exception();
                        }
                        // The Japanese template has the same four-field rows,
                        // "id,file,positions,text", but with Japanese source text.
                        string source = StringUtil.GetString(data3).Replace("\r", string.Empty);
                        data3 = null;
                        // Maps each Japanese library string to the ids of its lib.language rows,
                        // so built-in rows can be tied to template records by their Japanese text.
                        Dictionary<string, List<int>> dictionary2 = new Dictionary<string, List<int>>();
                        int j = 0;
                        while (j < source.Length)
                        {
                            int num12 = source.IndexOf(',', j);
                            int num13 = source.IndexOf(',', num12 + 1);
                            int num14 = source.IndexOf(',', num13 + 1);
                            int num15 = source.IndexOf('\n', num14 + 1);
                            if (num15 == -1)
                            {
                                num15 = source.Length;
                            }
                            string text13 = source.Substring(j, num12 - j).Trim();
                            string text14 = source.Substring(num12 + 1, num13 - (num12 + 1)).ToLower();
                            string text15 = source.Substring(num13 + 1, num14 - (num13 + 1)).Trim();
                            string key = source.Substring(num14 + 1, num15 - (num14 + 1));
                            if (text14 == "lib.language" && text13.Length > 0)
                            {
                                if (!dictionary2.TryGetValue(key, out var value2))
                                {
                                    dictionary2[key] = value2 = new List<int>();
                                }
                                value2.Add(int.Parse(text13));
                            }
                            j = num15 + 1;
                        }
                        string[][][] obj = new string[2][][] { BUILTIN_TRANSLATE_TABLE, BUILTIN_SOFTLABEL_TABLE };
                        for (int m = 0; m < obj.Length; m++)
                        {
                            for (int n = 0; n < obj[m].Length; n++)
                            {
                                string text16 = obj[m][n][1];
                                int num16 = -1;
                                // Rows whose Japanese text appears in the Japanese template are
                                // matched by id. Other rows are matched by their English text
                                // against the English template source, taking the last such record
                                // that has a translation.
                                if (dictionary2.TryGetValue(obj[m][n][0], out var value3))
                                {
                                    foreach (int item4 in value3)
                                    {
                                        for (int num17 = 0; num17 < value.Count; num17++)
                                        {
                                            if (value[num17].Id == item4)
                                            {
                                                num16 = num17;
                                                break;
                                            }
                                        }
                                        if (num16 == -1)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int num18 = value.Count - 1; num18 >= 0; num18--)
                                    {
                                        LangPackRecord langPackRecord3 = value[num18];
                                        if (langPackRecord3.From[0].Length == text16.Length && langPackRecord3.From[0] == text16 && langPackRecord3.To.Count > 0)
                                        {
                                            num16 = num18;
                                            break;
                                        }
                                    }
                                }
                                if (num16 == -1)
                                {
                                    continue;
                                }
                                LangPackRecord langPackRecord4 = value[num16];
                                // The static row is widened to three columns once; lookups use
                                // column 2 only while langPackRecords_ is not null.
                                if (obj[m][n].Length <= 2)
                                {
                                    string[] array9 = new string[3];
                                    Array.Copy(obj[m][n], 0, array9, 0, 2);
                                    obj[m][n] = array9;
                                }
                                if (langPackRecord4.To.Count <= 0)
                                {
                                    obj[m][n][2] = string.Empty;
                                }
                                else
                                {
                                    obj[m][n][2] = langPackRecord4.To[0];
                                }
                                // Each match uses up one position of the record, and the record
                                // leaves the candidate list when none remain, so repeated sources
                                // map to successive records.
                                if (langPackRecord4.Positions.Count > 0)
                                {
                                    langPackRecord4.Positions.RemoveAt(0);
                                }
                                if (langPackRecord4.Positions.Count <= 0)
                                {
                                    value.RemoveAt(num16);
                                }
                            }
                        }
                        builtInTextTable_ = MakeTextTable(BUILTIN_TRANSLATE_TABLE);
                    }
                }
                // Runs for every load, including a null load, reloading the soft-key and text
                // tables from xls.dat in storage area 3.
                string[] file = null;
                string[][] array11 = null;
                jarInflater = new JarInflater(Storage.Read(3, doUncompress: false, "xls.dat"));
                if (jarInflater.Exist("softkey.txt"))
                {
                    file = StringUtil.LoadStringArray(jarInflater, "softkey.txt");
                    if (file != null)
                    {
                        array11 = new string[file.Length][];
                        for (int num19 = 0; num19 < array11.Length; num19++)
                        {
                            array11[num19] = StringUtil.Split(file[num19], "\t", false, false, false);
                        }
                        SetSoftLabelTable(array11);
                    }
                }
                if (jarInflater.Exist("text.txt"))
                {
                    file = StringUtil.LoadStringArray(jarInflater, "text.txt");
                    if (file != null)
                    {
                        array11 = new string[file.Length][];
                        for (int num20 = 0; num20 < array11.Length; num20++)
                        {
                            // In text rows, the two-character sequence backslash n becomes a real
                            // newline before splitting on tabs.
                            file[num20] = StringUtil.Replace(file[num20], "\\n", "\n");
                            array11[num20] = StringUtil.Split(file[num20], "\t", false, false, false);
                        }
                        SetTextTable(array11);
                    }
                }
                jarInflater.Close();
                jarInflater = null;
                // The font scale and offset are reset before any pack scale is applied, so
                // switching to a built-in language always restores the defaults.
                bririlin.unity.ui.Font.SetScale(100);
                bririlin.unity.ui.Font.SetOffset(0f);
                if (langPackRecords_ != null)
                {
                    // Automatic scale: sample "text" records that have one source segment, one
                    // translated segment and a source 50 to 199 characters long, stepping so about
                    // 20 are taken. Each sample adds source width * 100 / translation width, and
                    // the sum is averaged; an average above 95 becomes 100. Example: ratios 80 and
                    // 70 give 75.
                    if (langPackScale_ == -1 && dictionary.ContainsKey("text"))
                    {
                        List<LangPackRecord> list4 = new List<LangPackRecord>();
                        foreach (LangPackRecord item5 in dictionary["text"])
                        {
                            if (item5.From.Count > 1 || item5.To.Count > 1 || item5.To.Count == 0)
                            {
                                continue;
                            }
                            if (50 <= item5.From[0].Length && item5.From[0].Length < 200)
                            {
                                list4.Add(item5);
                            }
                        }
                        int num21 = 0;
                        int num22 = 0;
                        // The step is count/20 and at least 1; e.g. 45 candidates give a step of
                        // 2, so 23 samples.
                        int num23 = list4.Count / 20;
                        if (num23 <= 0)
                        {
                            num23 = 1;
                        }
                        langPackScale_ = 0;
                        bririlin.unity.ui.Font font = new bririlin.unity.ui.Font();
                        while (num21 < list4.Count)
                        {
                            LangPackRecord langPackRecord5 = list4[num21];
                            try
                            {
                                langPackScale_ += font.StringWidth(langPackRecord5.From[0]) * 100 / font.StringWidth(langPackRecord5.To[0]);
                                num21 += num23;
                                num22++;
                            }
                            catch
                            {
                                // A sample that throws while measuring is skipped but still
                                // advances the index, so the loop always ends.
                                num21 += num23;
                            }
                        }
                        if (num22 <= 0)
                        {
                            langPackScale_ = 100;
                        }
                        else
                        {
                            langPackScale_ /= num22;
                        }
                        if (langPackScale_ > 95)
                        {
                            langPackScale_ = 100;
                        }
                    }
                    // A zero or negative scale, whether from the header or from measuring, becomes
                    // 100.
                    if (langPackScale_ <= 0)
                    {
                        langPackScale_ = 100;
                    }
                    float num24 = 0f;
                    // Thai text is reduced a further 15%, e.g. 100 becomes 85.
                    if (langPackCode_.ToLower().StartsWith("th"))
                    {
                        langPackScale_ = (int)((float)langPackScale_ * 0.85f);
                    }
                    if (langPackScale_ != 100)
                    {
                        bririlin.unity.ui.Font.SetScale(langPackScale_);
                    }
                    if (num24 != 0f)
                    {
                        bririlin.unity.ui.Font.SetOffset(num24);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Rolls back the pack fields captured on entry and rethrows, so the caller can
                // report the failure while the previous pack stays active.
                langPackRecords_ = array2;
                langPackFolders_ = array3;
                langPackAuthor_ = text;
                langPackCode_ = text2;
                langPackTitle_ = text3;
                langPackScale_ = num;
                throw ex;
            }
            finally
            {
                if (jarInflater != null)
                {
                    jarInflater.Close();
                }
                jarInflater = null;
            }
        }

        internal static string[] GetLanguagePackFolders()
        {
            return langPackFolders_;
        }

        public static string[][] GetSystemLanguagePackFiles()
        {
            return systemLangPackFiles_;
        }

        public static string GetLanguagePackFile()
        {
            return langPackFile_;
        }

        /// <summary>
        /// Without a loaded pack code, this reports ja-JP or en-US according to the effective
        /// language.
        /// </summary>
        public static string GetLanguageCode()
        {
            if (langPackCode_ == null || langPackCode_.Length <= 0)
            {
                if (Japanese())
                {
                    return "ja-JP";
                }
                return "en-US";
            }
            return langPackCode_;
        }

        /// <summary>
        /// Rewrites a ".txt" data file with pack translations. It needs a loaded pack, line
        /// positions and a format for the lower-case base name; otherwise the data is returned
        /// unchanged.
        /// </summary>
        internal static byte[] ConvertLanguagePack(string file, byte[] data)
        {
            file = StringUtil.Replace(file, "\r", string.Empty);
            if (langPackRecords_ == null || !file.EndsWith(".txt"))
            {
                return data;
            }
            // The key is the lower-case name without directory or extension, e.g. "Data/Items.txt"
            // becomes "items".
            file = Path.GetFileNameWithoutExtension(file).ToLower();
            List<RecordPosition>[] value = null;
            if (!langPackLines_.TryGetValue(file, out value))
            {
                return data;
            }
            LangPackFormat value2 = null;
            if (!langPackFormats_.TryGetValue(file, out value2))
            {
                return data;
            }
            string @string = StringUtil.GetString(data);
            if (@string == null)
            {
                return data;
            }
            // Each line is joined back with the same line code, so untouched lines are reproduced
            // exactly.
            string[] array = @string.Split(value2.LineCode);
            @string = null;
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                if (i != 0)
                {
                    stringBuilder.Append(value2.LineCode);
                }
                // Lines without recorded positions, including lines beyond the index, are copied
                // unchanged.
                if (i >= value.Length || value[i] == null || value[i].Count <= 0)
                {
                    stringBuilder.Append(array[i]);
                    array[i] = null;
                    continue;
                }
                List<string> list = new List<string>(array[i].Split(value2.SegCode));
                array[i] = null;
                // Works from the highest segment down, so replacing a segment with a different
                // count of segments never shifts positions not yet applied. Example: "a\tb\tc"
                // with From ["b"] and To ["x","y"] at segment 1 becomes "a\tx\ty\tc".
                for (int num = value[i].Count - 1; num >= 0; num--)
                {
                    RecordPosition recordPosition = value[i][num];
                    // Records without a translation leave their source segments in place.
                    if (recordPosition.Record.To.Count > 0)
                    {
                        list.RemoveRange(recordPosition.Segment, recordPosition.Record.From.Count);
                        list.InsertRange(recordPosition.Segment, recordPosition.Record.To);
                    }
                }
                for (int j = 0; j < list.Count; j++)
                {
                    if (j != 0)
                    {
                        stringBuilder.Append(value2.SegCode);
                    }
                    stringBuilder.Append(list[j]);
                }
            }
            return StringEx.GetBytes(stringBuilder.ToString());
        }

        /// <summary>
        /// Reads only the header block of a pack CSV: it stops at the first line without a comma or
        /// whose key does not start with "@". Keys are lower-cased and quotes are stripped from
        /// keys and values. Null data gives an empty info object.
        /// </summary>
        public static LanguagePackInfo GetLanguagePackInfo(byte[] data)
        {
            LanguagePackInfo languagePackInfo = new LanguagePackInfo();
            if (data == null)
            {
                return languagePackInfo;
            }
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                {
                    string text;
                    while ((text = streamReader.ReadLine()) != null)
                    {
                        int num = text.IndexOf(',');
                        if (num == -1)
                        {
                            break;
                        }
                        string text2 = text.Substring(0, num);
                        string input = text.Substring(num + 1);
                        Match match = Regex.Match(text2, "^\\s*\"(.*)\"\\s*$");
                        if (match.Success)
                        {
                            text2 = match.Groups[1].Value;
                        }
                        text2 = text2.Trim().ToLower();
                        match = Regex.Match(input, "^\\s*\"(.*)\"\\s*$");
                        if (match.Success)
                        {
                            input = match.Groups[1].Value;
                        }
                        if (!text2.StartsWith("@"))
                        {
                            break;
                        }
                        switch (text2)
                        {
                            case "@title":
                                languagePackInfo.Title = input;
                                break;
                            case "@language":
                                languagePackInfo.Code = Regex.Replace(input, "[^a-zA-Z\\-]", string.Empty);
                                break;
                            case "@scale":
                                languagePackInfo.Scale = input;
                                break;
                            case "@appli":
                                languagePackInfo.Appli = input;
                                break;
                            case "@version":
                                // Keeps the first run of digits and dots, e.g. "1.02 - Do not
                                // change" gives "1.02".
                                match = Regex.Match(input, "([0-9.]+)");
                                if (match.Success)
                                {
                                    languagePackInfo.Version = match.Groups[1].Value;
                                }
                                break;
                            case "@author":
                                languagePackInfo.Author = input;
                                break;
                        }
                    }
                }
            }
            // A known language code overrides the header title, and the author is always replaced
            // with a fixed value.
            string title = GetTitle(languagePackInfo.Code);
            if (title != null)
            {
                languagePackInfo.Title = title;
            }
            languagePackInfo.Author = "Welmelia";
            return languagePackInfo;
        }

        /// <summary>
        /// Writes the template without a separate copy output and discards the copy data.
        /// </summary>
        public static void MakeLangPackTemplate(bool japanese, int version, out string file, out string data)
        {
            MakeLangPackTemplate(japanese, version, out file, out data, out var _, false);
        }

        /// <summary>
        /// Builds a translator-ready pack CSV from a template, writes the unoptimized text to
        /// storage, then optimizes it into a main part and, when separating, a copy part. The
        /// returned file name combines Config.OUTPUT_CSV_NAME with a language suffix.
        /// </summary>
        public static void MakeLangPackTemplate(bool japanese, int version, out string file, out string orgData, out string copyData, bool separate = true)
        {
            // Separate output applies only to the Japanese template with no pack loaded; every
            // other case writes a single file.
            if (!japanese)
            {
                separate = false;
            }
            if (langPackRecords_ != null && langPackRecords_.Length > 0)
            {
                separate = false;
            }
            // In debug builds with a pack loaded, the export writes the current pack's
            // translations instead of the template text.
            bool flag = bririlin.common.cfg.Config.DEBUG && langPackRecords_ != null && langPackRecords_.Length > 0;
            string @string = null;
            string[][] array = null;
            // For a non-Japanese export outside debug, library translations are fetched: each
            // returned array is one column of "id,text" lines, stored at array[id][column].
            if (!japanese && !flag)
            {
                BririlinBase instance = BririlinBase.GetInstance();
                byte[][] array2 = instance.ConnectLangPackLib();
                if (array2.Length > 0)
                {
                    array = JTool.MakeArray<string[][]>(new int[] { 1000, 2 });
                    for (int i = 0; i < array2.Length; i++)
                    {
                        string[] array3 = Encoding.UTF8.GetString(array2[i]).TrimStart().Split('\n');
                        foreach (string text in array3)
                        {
                            int num = text.IndexOf(',');
                            int num2 = int.Parse(text.Substring(0, num));
                            array[num2][i] = text.Substring(num + 1).Replace("\r", string.Empty).Trim('"');
                        }
                    }
                }
            }
            // Keeps only ids that have both columns, as pairs used below to replace lib.language
            // template text.
            List<string[]> list = new List<string[]>();
            if (array != null)
            {
                for (int k = 0; k < array.Length; k++)
                {
                    if (array[k][0] != null && array[k][1] != null)
                    {
                        list.Add(array[k]);
                    }
                }
            }
            string path = ((!japanese) ? "language_pack_template_en.txt" : "language_pack_template_ja.txt");
            byte[] bin = Storage.Read(3, doUncompress: false, path);
            string value = StringUtil.GetString(bin);
            value = value.Replace("\r\n", "\n");
            string text2 = ((!japanese) ? "en-US" : "ja-JP");
            string text3 = ((!japanese) ? "English" : "日本語");
            if (flag)
            {
                text2 = langPackCode_;
                text3 = langPackTitle_;
            }
            StringBuilder stringBuilder = new StringBuilder();
            // Formats the version as major.minor with two minor digits, e.g. 102 gives "1.02" and
            // 1005 gives "10.05".
            string text4 = version / 100 + "." + StringUtil.FormatString(string.Empty + version % 100, 2, '0');
            string[][] array4 = new string[6][]
            {
                new string[2] { "@title", text3 },
                new string[2] { "@language", text2 },
                new string[2] { "@scale", "auto" },
                new string[2]
                {
                    "@appli",
                    string.Empty + bririlin.common.cfg.Config.PID + " - Do not change"
                },
                new string[2] { "@version", text4 + " - Do not change" },
                new string[2] { "@author", "Your Name" }
            };
            foreach (string[] obj in array4)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("\n");
                }
                stringBuilder.Append("\"" + obj[0] + "\",\"" + obj[1] + "\"");
            }
            bool flag2 = false;
            int num4 = 0;
            // Template rows are "id,file,positions,text"; rows with an empty id continue the
            // previous record.
            while (num4 < value.Length)
            {
                int num5 = value.IndexOf(',', num4);
                int num6 = value.IndexOf(',', num5 + 1);
                int num7 = value.IndexOf(',', num6 + 1);
                int num8 = value.IndexOf('\n', num7 + 1);
                if (num8 == -1)
                {
                    num8 = value.Length;
                }
                string text5 = value.Substring(num4, num5 - num4);
                string text6 = value.Substring(num5 + 1, num6 - (num5 + 1));
                string value2 = value.Substring(num7 + 1, num8 - (num7 + 1));
                // After a record was written from the loaded pack, its template continuation rows
                // are skipped, since the pack already supplied all of its segments.
                if (flag2 && text5.Length <= 0)
                {
                    num4 = num8 + 1;
                    continue;
                }
                flag2 = false;
                // Writes each pack segment: the first as "#" plus the id zero-padded to five
                // digits, e.g. 12 becomes "#00012", and the rest as continuation rows. Quotes are
                // doubled for CSV.
                if (flag && text5.Length > 0 && int.Parse(text5) < langPackRecords_.Length)
                {
                    int num9 = int.Parse(text5);
                    LangPackRecord langPackRecord = langPackRecords_[num9];
                    if (langPackRecord != null && langPackRecord.To.Count > 0)
                    {
                        for (int j = 0; j < langPackRecord.To.Count; j++)
                        {
                            if (stringBuilder.Length > 0)
                            {
                                stringBuilder.Append("\n");
                            }
                            string text7 = langPackRecord.To[j].Replace("\"", "\"\"");
                            if (j == 0)
                            {
                                while (text5.Length < 5)
                                {
                                    text5 = "0" + text5;
                                }
                                stringBuilder.Append("\"#" + text5 + "\",\"" + text7 + "\"");
                            }
                            else
                            {
                                stringBuilder.Append(",\"" + text7 + "\"");
                            }
                            // Remembering the pack code lets the file name get that code as a
                            // suffix.
                            @string = langPackCode_;
                        }
                        num4 = num8 + 1;
                        flag2 = true;
                        continue;
                    }
                }
                // A library string is replaced by the fetched translation whose first column
                // equals it, and each pair is used at most once.
                if (array != null && text6 == "lib.language" && !bririlin.common.cfg.Config.DEBUG)
                {
                    for (int k = 0; k < list.Count; k++)
                    {
                        if (list[k][0] == value2)
                        {
                            value2 = list[k][1];
                            list.RemoveAt(k);
                            break;
                        }
                    }
                }
                // Repeatedly strips a leading "<po=...>" and a trailing "</po>" until none remain,
                // e.g. "<po=c><po=c>Hi</po>" becomes "Hi".
                while (true)
                {
                    int length = value2.Length;
                    value2 = Regex.Replace(value2, "^<po=[^>]+>|</po>$", string.Empty);
                    if (length == value2.Length)
                    {
                        break;
                    }
                }
                // Rows whose text ends up empty are left out of the output entirely.
                if (value2.Length > 0)
                {
                    value2 = value2.Replace("\"", "\"\"");
                    if (text5.Length <= 0)
                    {
                        if (stringBuilder.Length > 0)
                        {
                            stringBuilder.Append("\n");
                        }
                        stringBuilder.Append(",\"" + value2 + "\"");
                    }
                    else
                    {
                        while (text5.Length < 5)
                        {
                            text5 = "0" + text5;
                        }
                        if (stringBuilder.Length > 0)
                        {
                            stringBuilder.Append("\n");
                        }
                        stringBuilder.Append("\"#" + text5 + "\",\"" + value2 + "\"");
                    }
                }
                num4 = num8 + 1;
            }
            // The unoptimized CSV is written to storage area 1 as a compressed text.txt before
            // optimization runs.
            Storage.Write(1, doCompress: true, "text.txt", StringEx.GetBytes(stringBuilder.ToString()));
            orgData = stringBuilder.ToString();
            copyData = null;
            string text8 = null;
            // Optimization errors are rethrown only in debug builds; otherwise the unoptimized
            // text is returned and copyData stays null.
            try
            {
                OptimizeLanguagePack(orgData, value, out text8, out var data2, out var copyText, separate);
                orgData = data2;
                if (copyText.Length > 0)
                {
                    copyData = copyText;
                }
            }
            catch (System.Exception ex)
            {
                if (bririlin.common.cfg.Config.DEBUG)
                {
                    throw ex;
                }
            }
            // Suffix choice: a footer from a reference pack file name, otherwise "_ja" for the
            // Japanese template, otherwise the exported pack code when it is not en-US. Example:
            // "zh-TW" gives "_zh_TW". Characters other than letters, digits and '_' are then
            // removed.
            if (text8 == null && japanese)
            {
                text8 = "_ja";
            }
            file = bririlin.common.cfg.Config.OUTPUT_CSV_NAME;
            if (text8 != null && text8.Length > 0)
            {
                if (!text8.StartsWith("_"))
                {
                    text8 = "_" + text8;
                }
                file += text8;
            }
            if (text8 == null && @string != null && !@string.Equals("en-US", StringComparison.CurrentCultureIgnoreCase))
            {
                text8 = @string.Replace('-', '_');
                if (!text8.StartsWith("_"))
                {
                    text8 = "_" + text8;
                }
                file += text8;
            }
            file = Regex.Replace(file, "[^a-zA-Z0-9_]", string.Empty);
            file += ".csv";
            if (bririlin.common.cfg.Config.PRINT)
            {
                Log.Info("OUTPUT_NAME    file[" + file + "]");
            }
        }

        /// <summary>
        /// The template text has carriage returns removed before parsing, so line ends are plain
        /// newlines.
        /// </summary>
        private static Dictionary<string, List<LangPackRecord>> ReadTemplate(byte[] bin, out LangPackRecord[] records)
        {
            return ReadTemplate(StringUtil.GetString(bin).Replace("\r", string.Empty), out records);
        }

        /// <summary>
        /// Parses template rows "id,file,positions,text" into records indexed by id and grouped by
        /// lower-case file name. Positions are "line-segment" pairs joined by "&amp;"; rows with an
        /// empty id add source segments to the previous record. Example: "12,items,3-1&amp;7-2,Ax"
        /// gives record 12 at (3,1) and (7,2).
        /// </summary>
        private static Dictionary<string, List<LangPackRecord>> ReadTemplate(string templateSource, out LangPackRecord[] records)
        {
            Dictionary<string, List<LangPackRecord>> dictionary = new Dictionary<string, List<LangPackRecord>>();
            records = new LangPackRecord[0];
            LangPackRecord langPackRecord = null;
            int i = 0;
            while (i < templateSource.Length)
            {
                int num = templateSource.IndexOf(',', i);
                int num2 = templateSource.IndexOf(',', num + 1);
                int num3 = templateSource.IndexOf(',', num2 + 1);
                int num4 = templateSource.IndexOf('\n', num3 + 1);
                if (num4 == -1)
                {
                    num4 = templateSource.Length;
                }
                string text = templateSource.Substring(i, num - i).Trim();
                string text2 = templateSource.Substring(num + 1, num2 - (num + 1)).ToLower();
                string value = templateSource.Substring(num2 + 1, num3 - (num2 + 1)).Trim();
                string text3 = templateSource.Substring(num3 + 1, num4 - (num3 + 1));
                if (text.Length > 0)
                {
                    langPackRecord = new LangPackRecord(int.Parse(text), text2, text3);
                    string[] array = value.Split('&');
                    foreach (string text4 in array)
                    {
                        string[] array2 = text4.Split('-');
                        langPackRecord.AddPosition(int.Parse(array2[0]), int.Parse(array2[1]));
                    }
                    // The array grows in steps of 512 until the id fits, so ids can be sparse and
                    // in any order.
                    while (langPackRecord.Id >= records.Length)
                    {
                        LangPackRecord[] array3 = new LangPackRecord[records.Length + 512];
                        Array.Copy(records, 0, array3, 0, records.Length);
                        records = array3;
                    }
                    records[langPackRecord.Id] = langPackRecord;
                    if (!dictionary.TryGetValue(langPackRecord.File, out var value2))
                    {
                        dictionary[langPackRecord.File] = value2 = new List<LangPackRecord>();
                    }
                    value2.Add(langPackRecord);
                }
                else if (langPackRecord != null)
                {
                    langPackRecord.From.Add(text3);
                }
                i = num4 + 1;
            }
            return dictionary;
        }

        /// <summary>
        /// Parses the "#n" and continuation rows of a pack CSV into a list indexed by id, padding
        /// gaps with null; header rows are ignored. A repeated "#n" appends to the existing
        /// record's translations.
        /// </summary>
        private static LangPackRecord[] ReadLangPackRecords(string langSource)
        {
            List<LangPackRecord> list = new List<LangPackRecord>();
            LangPackRecord langPackRecord = null;
            string text = string.Empty;
            string text2 = string.Empty;
            int i = 0;
            while (i < langSource.Length)
            {
                int num2 = langSource.IndexOf(',', i);
                int num3 = langSource.IndexOf('\n', num2 + 1);
                if (num3 == -1)
                {
                    num3 = langSource.Length;
                }
                int num4 = num3;
                if (langSource[num3 - 1] == '\r')
                {
                    num3--;
                }
                string text3 = langSource.Substring(i, num2 - i);
                string text4 = langSource.Substring(num2 + 1, num3 - (num2 + 1));
                if (text3.StartsWith("\"") && text3.EndsWith("\""))
                {
                    text3 = text3.Substring(1, text3.Length - 2);
                }
                if (text4.StartsWith("\"") && text4.EndsWith("\""))
                {
                    text4 = text4.Substring(1, text4.Length - 2);
                }
                if (text3.StartsWith("#"))
                {
                    if (int.TryParse(text3.Substring(1), out var result))
                    {
                        for (; result >= list.Count; list.Add(null))
                        {
                        }
                        if (list[result] == null)
                        {
                            list[result] = new LangPackRecord(result);
                        }
                        langPackRecord = list[result];
                        langPackRecord.To.Add(text4);
                    }
                }
                else if (text3.Length <= 0 && langPackRecord != null)
                {
                    langPackRecord.To.Add(text + text4 + text2);
                }
                i = num4 + 1;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Shrinks a generated pack. Records whose source differs from an earlier one only by a
        /// numeric footer become reference formulas. Records matching a reference pack bundled in a
        /// language.dat subfolder take its translations. With separate set, records tied to the
        /// reference pack go to copyText and the rest to originalText.
        /// </summary>
        private static void OptimizeLanguagePack(string data, string templateSource, out string fileFooter, out string originalText, out string copyText, bool separate = true)
        {
            fileFooter = null;
            // The header is everything before the first record row, i.e. the "@" rows
            // MakeLangPackTemplate wrote.
            string value = data.Substring(0, data.IndexOf("\n\"#"));
            LangPackRecord[] langPackRecords = ReadLangPackRecords(data);
            // Copies file, positions and source segments from the template onto the parsed
            // records, since the pack CSV itself holds only ids and translations.
            ReadTemplate(templateSource, out var records);
            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] == null || i >= langPackRecords.Length || langPackRecords[i] == null)
                {
                    continue;
                }
                langPackRecords[i].File = records[i].File;
                langPackRecords[i].Positions = records[i].Positions;
                langPackRecords[i].From = records[i].From;
            }
            // num counts all translated characters and num2 the characters still written after
            // optimization; the debug log reports the difference.
            int num = 0;
            int num2 = 0;
            foreach (LangPackRecord langPackRecord in langPackRecords)
            {
                if (langPackRecord == null)
                {
                    continue;
                }
                for (int j = 0; j < langPackRecord.To.Count; j++)
                {
                    num += langPackRecord.To[j].Length;
                    num2 += langPackRecord.To[j].Length;
                }
            }
            // Keyed by source body. The first record with a body keeps its text; a later record
            // with the same body is rewritten. If the first has no footer it becomes "=#00007".
            // Otherwise the first's footer is cut and this record's footer appended, e.g. "Ax+2"
            // after "Ax+1" (id 7) gives "=MID(#00007,1,-2)&'+2'".
            Dictionary<string, NameElement> dictionary = new Dictionary<string, NameElement>();
            foreach (LangPackRecord langPackRecord2 in langPackRecords)
            {
                if (langPackRecord2 == null || langPackRecord2.From.Count != 1 || langPackRecord2.To.Count != 1)
                {
                    continue;
                }
                NameElement nameElement = new NameElement(langPackRecord2.Id.ToString(), langPackRecord2.From[0]);
                if (nameElement.Text.Length <= 0)
                {
                    continue;
                }
                if (dictionary.TryGetValue(nameElement.Text, out var value2))
                {
                    num2 -= langPackRecord2.To[0].Length;
                    string text = "#" + StringUtil.FormatString(value2.Id, 5, '0');
                    if (value2.Footer.Length <= 0)
                    {
                        langPackRecord2.To[0] = StringUtil.Replace("=<0>", text);
                    }
                    else
                    {
                        langPackRecord2.To[0] = StringUtil.Replace("=MID(<0>,1,-<1>)", text + "\t" + value2.Footer.Length) + "&'" + nameElement.Footer + "'";
                    }
                    // Marks the record the formula points at; the separation step uses that
                    // record's RefOther to place this one.
                    langPackRecord2.RefRecord = langPackRecords[int.Parse(value2.Id)];
                }
                else
                {
                    dictionary[nameElement.Text] = nameElement;
                }
            }
            // Reference packs: for each subfolder, the CSV whose "@language" matches the device
            // locale best is chosen, scoring 2 for an exact match and 1 for a bare language equal
            // to the locale's language.
            if (Storage.Exists(3, "language.dat"))
            {
                string text2 = JLocale.GetDefault().ToString().ToLower();
                string[] array3 = text2.Split('-');
                Dictionary<string, List<string>> dictionary2 = new Dictionary<string, List<string>>();
                JarInflater jarInflater = new JarInflater(Storage.Read(3, doUncompress: false, "language.dat"));
                string[] files = jarInflater.GetFiles();
                foreach (string text3 in files)
                {
                    string directoryName = Path.GetDirectoryName(text3);
                    if (directoryName.Length <= 0)
                    {
                        continue;
                    }
                    if (!dictionary2.TryGetValue(directoryName, out var value3))
                    {
                        dictionary2[directoryName] = value3 = new List<string>();
                    }
                    value3.Add(text3);
                }
                foreach (KeyValuePair<string, List<string>> item in dictionary2)
                {
                    int num3 = 0;
                    string text4 = null;
                    foreach (string item2 in item.Value)
                    {
                        if (!item2.EndsWith(".csv"))
                        {
                            continue;
                        }
                        string @string = Encoding.UTF8.GetString(jarInflater.GetData(item2));
                        int num4 = @string.IndexOf("@language");
                        if (num4 == -1)
                        {
                            continue;
                        }
                        num4 = @string.IndexOf(',', num4) + 1;
                        string text5 = @string.Substring(num4, @string.IndexOf('\n', num4) - num4 - 1).ToLower().Trim('"');
                        string[] array4 = text5.Split('-');
                        int num5 = 0;
                        if (text5 == text2)
                        {
                            num5 = 2;
                        }
                        else if (array4.Length == 1 && array4[0] == array3[0])
                        {
                            num5 = 1;
                        }
                        if (num3 < num5)
                        {
                            num3 = num5;
                            text4 = item2;
                        }
                    }
                    if (text4 == null)
                    {
                        continue;
                    }
                    // Each subfolder has its own Japanese template; its records supply file and
                    // source segments for matching.
                    ReadTemplate(jarInflater.GetData(item.Key + "/language_pack_template_ja.txt"), out records);
                    string text6 = null;
                    using (MemoryStream memoryStream = new MemoryStream(jarInflater.GetData(text4)))
                    {
                        using (StreamReader streamReader = new StreamReader(memoryStream, Encoding.UTF8))
                        {
                            text6 = streamReader.ReadToEnd().Replace("\r", string.Empty);
                        }
                    }
                    // The reference pack's title, language and author replace the matching values
                    // in the output header.
                    string value4 = Regex.Match(text6, "\"?@title\"?,\"?([^\"\\r\\n]*)\"?").Groups[1].Value;
                    string value5 = Regex.Match(text6, "\"?@language\"?,\"?([^\"\\r\\n]*)\"?").Groups[1].Value;
                    string value6 = Regex.Match(text6, "\"?@author\"?,\"?([^\"\\r\\n]*)\"?").Groups[1].Value;
                    Match match;
                    if ((match = Regex.Match(value, "\"?@title\"?,\"?([^\"\\r\\n]*)\"?")).Success)
                    {
                        value = value.Remove(match.Groups[1].Index, match.Groups[1].Length).Insert(match.Groups[1].Index, value4);
                    }
                    if ((match = Regex.Match(value, "\"?@language\"?,\"?([^\"\\r\\n]*)\"?")).Success)
                    {
                        value = value.Remove(match.Groups[1].Index, match.Groups[1].Length).Insert(match.Groups[1].Index, value5);
                    }
                    if ((match = Regex.Match(value, "\"?@author\"?,\"?([^\"\\r\\n]*)\"?")).Success)
                    {
                        value = value.Remove(match.Groups[1].Index, match.Groups[1].Length).Insert(match.Groups[1].Index, value6);
                    }
                    // The file name suffix supplies the output name's footer, e.g. "game_fr.csv"
                    // gives "fr".
                    if ((match = Regex.Match(text4, "_([a-zA-Z]+)\\.csv$")).Success)
                    {
                        fileFooter = match.Groups[1].Value;
                    }
                    LangPackRecord[] array5 = ReadLangPackRecords(text6);
                    int num6 = 0;
                    foreach (LangPackRecord langPackRecord3 in records)
                    {
                        if (langPackRecord3 != null && num6 < langPackRecord3.Id)
                        {
                            num6 = langPackRecord3.Id;
                        }
                    }
                    num6++;
                    // Indexes the reference template records by id, then attaches the reference
                    // pack's translations to them.
                    LangPackRecord[] array7 = new LangPackRecord[num6];
                    foreach (LangPackRecord langPackRecord4 in records)
                    {
                        if (langPackRecord4 != null)
                        {
                            array7[langPackRecord4.Id] = langPackRecord4;
                        }
                    }
                    foreach (LangPackRecord langPackRecord5 in array5)
                    {
                        if (langPackRecord5 != null && langPackRecord5.Id < array7.Length && array7[langPackRecord5.Id] != null)
                        {
                            array7[langPackRecord5.Id].To = langPackRecord5.To;
                        }
                    }
                    Dictionary<string, List<LangPackRecord>> dictionary3 = new Dictionary<string, List<LangPackRecord>>();
                    for (int l = 0; l < array7.Length; l++)
                    {
                        if (array7[l] == null || array7[l].From.Count <= 0)
                        {
                            continue;
                        }
                        if (!dictionary3.TryGetValue(array7[l].File, out var value7))
                        {
                            dictionary3[array7[l].File] = value7 = new List<LangPackRecord>();
                        }
                        dictionary3[array7[l].File].Add(array7[l]);
                    }
                    // Records that are not already formulas and whose file and every source
                    // segment equal those of a reference record take its translations; their
                    // characters stop counting toward the written total.
                    foreach (LangPackRecord langPackRecord6 in langPackRecords)
                    {
                        if (langPackRecord6 == null || langPackRecord6.RefRecord != null)
                        {
                            continue;
                        }
                        if (dictionary3.TryGetValue(langPackRecord6.File, out var value8))
                        {
                            foreach (LangPackRecord langPackRecord7 in value8)
                            {
                                if (langPackRecord7 == null || langPackRecord7.From.Count <= 0 || langPackRecord7.From.Count != langPackRecord6.From.Count)
                                {
                                    continue;
                                }
                                bool flag = true;
                                for (int num7 = 0; num7 < langPackRecord7.From.Count; num7++)
                                {
                                    if (langPackRecord7.From[num7] != langPackRecord6.From[num7])
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                                if (!flag)
                                {
                                    continue;
                                }
                                for (int num8 = 0; num8 < langPackRecord6.To.Count; num8++)
                                {
                                    num2 -= langPackRecord6.To[num8].Length;
                                }
                                langPackRecord6.To = langPackRecord7.To;
                                langPackRecord6.RefOther = true;
                                break;
                            }
                        }
                    }
                }
                jarInflater.Close();
            }
            // Writes each record as a "#" row with the id zero-padded to five digits, plus
            // continuation rows. With separate set, a record goes to the copy output when it, or
            // the record it references, took its translation from a reference pack.
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder stringBuilder2 = new StringBuilder();
            stringBuilder.Append(value);
            foreach (LangPackRecord langPackRecord8 in langPackRecords)
            {
                if (langPackRecord8 == null)
                {
                    continue;
                }
                string text7 = string.Empty + langPackRecord8.Id;
                while (text7.Length < 5)
                {
                    text7 = "0" + text7;
                }
                StringBuilder stringBuilder3 = stringBuilder;
                if (separate)
                {
                    if (langPackRecord8.RefRecord != null)
                    {
                        stringBuilder3 = ((!langPackRecord8.RefRecord.RefOther) ? stringBuilder : stringBuilder2);
                    }
                    else
                    {
                        stringBuilder3 = ((!langPackRecord8.RefOther) ? stringBuilder : stringBuilder2);
                    }
                }
                if (stringBuilder3.Length > 0)
                {
                    stringBuilder3.Append("\n");
                }
                stringBuilder3.Append("\"#" + text7 + "\",\"" + langPackRecord8.To[0] + "\"");
                for (int num9 = 1; num9 < langPackRecord8.To.Count; num9++)
                {
                    stringBuilder3.Append("\n,\"" + langPackRecord8.To[num9] + "\"");
                }
            }
            // The copy output gets the same header, so it is a complete pack on its own.
            if (stringBuilder2.Length > 0)
            {
                stringBuilder2.Insert(0, value + "\n");
            }
            if (bririlin.common.cfg.Config.PRINT)
            {
                Log.Info("言語パックの最適化:" + num + " => " + num2 + " 文字 (-" + (num - num2) * 100 / num + "%)");
            }
            originalText = stringBuilder.ToString();
            copyText = stringBuilder2.ToString();
        }

        /// <summary>
        /// Maps a locale code to a native display name by case-insensitive prefix. English needs
        /// exactly "en" or "en-us", so "en-GB" returns null; "zh-cn" and "zh-sg" give Simplified
        /// and any other "zh" code Traditional. Null means unknown, and callers then keep their own
        /// title.
        /// </summary>
        private static string GetTitle(string code)
        {
            string result = null;
            if (code == null)
            {
                return result;
            }
            code = code.ToLower();
            if (Regex.IsMatch(code, "^ja"))
            {
                result = "日本語";
            }
            else if (Regex.IsMatch(code, "^en(-us)?$"))
            {
                result = "English";
            }
            else if (Regex.IsMatch(code, "^zh(-cn|-sg)"))
            {
                result = "中文(简体)";
            }
            else if (Regex.IsMatch(code, "^zh(-tw|-hk|-mo)?"))
            {
                result = "中文(繁體)";
            }
            else if (Regex.IsMatch(code, "^ko"))
            {
                result = "한국어";
            }
            return result;
        }

        /// <summary>
        /// Settings for the active pack code, or for the ja-JP/en-US fallback when no pack code is
        /// set.
        /// </summary>
        internal static LanguageConfig.Settings GetSettings()
        {
            return langConfig_.GetLanguageSettings(GetLanguageCode());
        }

        public static bool IsLanguageSwitch()
        {
            return GetSettings().Check(LanguageConfig.Flag.Switch);
        }

        public static bool IsLanguageCreate()
        {
            return GetSettings().Check(LanguageConfig.Flag.Create);
        }

        /// <summary>
        /// A registered delegate replaces the xls.dat loading in LoadTranslateTable; the last
        /// registration wins.
        /// </summary>
        public static void RegistTranslateTable(System.Threading.ThreadStart method)
        {
            translateTableMethod_ = method;
        }

        /// <summary>
        /// Loads the soft-key and text tables, either through the registered delegate or from
        /// xls.dat in storage area 3. Errors are only logged under Config.PRINT, and opened handles
        /// are closed in every case.
        /// </summary>
        public static void LoadTranslateTable()
        {
            Storage storage = null;
            JarInflater jarInflater = null;
            try
            {
                if (translateTableMethod_ != null)
                {
                    translateTableMethod_();
                    return;
                }
                string[] file = null;
                string[][] array = null;
                storage = Storage.Open(3, doUncompress: false);
                if (storage.Exists("xls.dat"))
                {
                    jarInflater = new JarInflater(storage.Read("xls.dat"));
                    file = StringUtil.LoadStringArray(jarInflater, "softkey.txt");
                    if (file != null)
                    {
                        array = new string[file.Length][];
                        for (int i = 0; i < array.Length; i++)
                        {
                            array[i] = StringUtil.Split(file[i], "\t", false, false, false);
                        }
                        SetSoftLabelTable(array);
                    }
                    // In text rows, the two-character sequence backslash n becomes a real newline,
                    // the same step LoadLanguagePack applies to this file.
                    file = StringUtil.LoadStringArray(jarInflater, "text.txt");
                    if (file != null)
                    {
                        array = new string[file.Length][];
                        for (int j = 0; j < array.Length; j++)
                        {
                            file[j] = StringUtil.Replace(file[j], "\\n", "\n");
                            array[j] = StringUtil.Split(file[j], "\t", false, false, false);
                        }
                        SetTextTable(array);
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (bririlin.common.cfg.Config.PRINT)
                {
                    Log.Info(ex);
                }
            }
            finally
            {
                if (jarInflater != null)
                {
                    jarInflater.Close();
                }
                if (storage != null)
                {
                    storage.Close();
                }
            }
        }

        /// <summary>
        /// True only when the effective language is not Japanese, the pack code is en-US, and
        /// translation is on. Example: an English base with an fr-FR pack returns false.
        /// </summary>
        public static bool IsUSA()
        {
            if (!Japanese())
            {
                if (GetLanguageCode() != null && !(GetLanguageCode() == "en-US"))
                {
                    return false;
                }
                return TranslateEnable;
            }
            return false;
        }
    }
}
