/*
 * Lays out marked-up text into positioned, styled runs and draws them with a timed
 * character-by-character reveal, blinking, embedded pictographs and clipping. SetText translates
 * the text, parses the inline tags into TextBlock runs, wraps and aligns lines, and with auto
 * scaling shrinks the font until the text fits. Frame advances the reveal position from wall-clock
 * time, and Draw hands each block its share of the revealed characters. Size, colour, anchor and
 * line-space setters only store values, so they take effect at the next SetText, or at a relayout
 * that Draw starts when the graphics scale changes. Static members hold a process-wide pictograph
 * registry and a small ring-buffer cache of layouts that the static Draw and StringWidth helpers
 * reuse for repeated strings.
 */
using bririlin.unity.graphics;
using bririlin.common.cfg;
using java.lang;
using Seb = bririlin.unity.ui.Seb;
using Integer = java.lang.JInteger;
using bririlin.unity.util;
using System.Linq;
using System;
using System.Text.RegularExpressions;

namespace bririlin.unity.ui
{
    /// <summary>
    /// テキストレイアウトクラス
    /// </summary>
    public class TextLayout
    {
        /// <summary>
        /// Process-wide registry of pictographs by key. Layout reads it to size icons and
        /// TextBlock.Draw reads it to render them, so updating an entry affects every layout that
        /// uses its key.
        /// </summary>
        private static System.Collections.Generic.Dictionary<String, Pictograph> pictographList_;
        /// <summary>
        /// フォント
        /// </summary>
        private Font font_;
        /// <summary>
        /// カラー
        /// </summary>
        private int color_;
        /// <summary>
        /// テキスト
        /// </summary>
        private String text_;
        /// <summary>
        /// テキストのハッシュコード
        /// </summary>
        private int textHashCode_;
        /// <summary>
        /// テキストレイアウトの文字数
        /// </summary>
        private int length_;
        /// <summary>
        /// レイアウト幅
        /// </summary>
        private float width_;
        /// <summary>
        /// レイアウト高さ
        /// </summary>
        private float height_;
        /// <summary>
        /// 表示位置。ミリ秒で指定
        /// </summary>
        private int pos_;
        /// <summary>
        /// 文字送り速度。1文字何ミリ秒で表示するか
        /// </summary>
        private int speed_;
        /// <summary>
        /// 表示を開始した時刻。最初に描画した時刻となるため初期値はDrawを読んだ時に設定する。
        /// </summary>
        private long beginTime_;
        /// <summary>
        /// 行間ピクセル数
        /// </summary>
        private int lineSpace_;
        /// <summary>
        /// テキストの配置
        /// </summary>
        private int anchor_;
        /// <summary>
        /// テキストの長さ
        /// </summary>
        private float textWidth_;
        /// <summary>
        /// テキストの組み方を整形する
        /// </summary>
        private bool format_;
        /// <summary>
        /// テキストのアニメーション/点滅/ポジション用カウンタ
        /// </summary>
        private int frame_;
        /// <summary>
        /// 描画カウンタ
        /// </summary>
        private int draw_;
        /// <summary>
        /// アスペクト比が維持されるようサイズ調整するかどうか
        /// </summary>
        private bool autoScale_;
        /// <summary>
        /// スケール値
        /// </summary>
        private float scaleRatio_;
        /// <summary>
        /// Debug-only threshold set through SetTextCheckSize. 0 turns the check in Draw off, and -1
        /// means compare against the current font height.
        /// </summary>
        private int textCheckSize_;
        /// <summary>
        /// 複数行かどうか
        /// </summary>
        private bool multiLine_;
        /// <summary>
        /// When false, _makeTextBlocks pushes a disabled localize setting around layout, so the
        /// font is measured without localized scaling.
        /// </summary>
        private bool localizeFontEnable_;
        /// <summary>
        /// Set once SetText has applied the requestFontScale_ adjustment to font_. SetFontSize and
        /// SetFont clear it so the adjustment is applied again to the new font.
        /// </summary>
        private bool adjustFontSize_;
        /// <summary>
        /// テキストが描画領域以上かどうか
        /// </summary>
        public bool overArea_;
        /// <summary>
        /// Debug switch that makes Draw outline each bounded layout area in green.
        /// </summary>
        private static bool renderRectVisible_;
        /// <summary>
        /// Shared switch read by TextBlock.Draw. When false, pictographs still take space in the
        /// layout but no sprites are drawn.
        /// </summary>
        private static bool pictographVisible_;
        /* テキスト内に埋め込めるタグの定義 */
        private static readonly string[] TAG = new string[] {
		"<co=>",/* テキスト内の色を変更            */
		"</co>",/* 色を戻す                         */
		"<si=>",/* テキスト内のフォントサイズを変更 */
		"</si>",/* フォントサイズを戻す             */
		"<st=>",/* テキスト内のスタイルを変更       */
		"</st>",/* スタイルを戻す                   */
		"<bl=>",/* 点滅                             */
		"</bl>",/* 点滅解除                         */
		"<po=>",/* 座標指定                         */
		"<pic=>",/* 絵文字                           */
		"<bo=>",/* 文字縁取り                       */
		"</bo>",/* 文字縁取り解除                   */
	};

        /// <summary>
        /// レイアウトの連想キャッシュの数。必要に応じて大きくすると良い。
        /// </summary>
        static readonly int DEFAULT_CACHE_SIZE = 20;
        /// <summary>
        /// レイアウトの連想キャッシュ
        /// </summary>
        static TextLayout[] cache_;
        /// <summary>
        /// 次にキャッシュに格納する位置
        /// </summary>
        static int cachePointer_;
        /// <summary>
        /// 登録されているキャッシュの個数
        /// </summary>
        static int cacheNum_;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TextLayout() : this(!Language.Japanese()) { }

        /// <summary>
        /// Laid-out runs in layout order, rebuilt by _makeTextBlocks. Draw walks them in this
        /// order, so their sequence is also the reveal order of the characters.
        /// </summary>
        internal TextBlock[] textBlocks_ = new TextBlock[0];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="autoScale">端末解像度に合わせて拡縮する</param>
        public TextLayout(bool autoScale, bool localizeFontEnable = true)
        {
            // Init runs first because it resets the font, sizes and anchor. The two flags set
            // afterwards are not touched by Init.
            Init();
            autoScale_ = autoScale;
            localizeFontEnable_ = localizeFontEnable;
        }

        /// <summary>
        /// テキストレイアウト用のキャッシュを設定する
        /// </summary>
        static TextLayout()
        {
            // Static state set here is shared by all instances: pictographs visible, area outlines
            // hidden, and an empty cache of DEFAULT_CACHE_SIZE slots.
            pictographList_ = new System.Collections.Generic.Dictionary<String, Pictograph>();
            renderRectVisible_ = false;
            pictographVisible_ = true;
            cache_ = new TextLayout[DEFAULT_CACHE_SIZE];
            cachePointer_ = 0;
            cacheNum_ = 0;
        }
        /// <summary>
        /// テキストレイアウト用のキャッシュを設定する
        /// </summary>
        /// <param name="size">キャッシュ数</param>
        public static void SetCacheSize(int size)
        {
            // Every cached layout is disposed before the array is replaced, so a layout obtained
            // from the cache must not be used after resizing.
            for (int i = 0; i < cache_.Length; i++)
            {
                if (cache_[i] != null)
                {
                    cache_[i].Dispose();
                }
                cache_[i] = null;
            }
            // The size must be at least one. AddCache indexes and wraps by cache_.Length, so an
            // empty array leaves no slot to store into.
            cache_ = new TextLayout[size];
            cachePointer_ = 0;
            cacheNum_ = 0;
        }

        /// <summary>
        /// キャッシュの内容をクリアします。
        /// </summary>
        public static void ClearCache()
        {
            // Only the counters are reset. Old layouts stay in their slots until AddCache
            // overwrites and disposes them. SearchCache no longer reaches them because it scans
            // just the newest cacheNum_ entries.
            cachePointer_ = 0;
            cacheNum_ = 0;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Fresh Font and defaults: black text, speed 1000, no width or height bound (-1), and
            // anchor 17. _makeTextBlocks splits the anchor into left (17 & 7 = 1) and top (17 &
            // 112 = 16).
            font_ = new Font();
            color_ = Graphics.GetColorOfRGB(0, 0, 0);
            text_ = string.Empty;
            textHashCode_ = text_.GetHashCode();
            pos_ = 0;
            beginTime_ = 0;
            width_ = -1;
            height_ = -1;
            speed_ = 1000;
            lineSpace_ = Graphics.GetLineSpace();
            textWidth_ = 0;
            anchor_ = 17;
            format_ = false;
            multiLine_ = true;
            // Initial scale comes from the current application. Draw later compares it with the
            // graphics scale and lays out again if they differ.
            SetGraphicsScale(IApplication.GetCurrentApp().GetScaleRatio(false));
        }

        /// <summary>
        /// テキストを設定
        /// </summary>
        public void SetText(String text)
        {
            // Null is treated as empty text, which gives no blocks and a length of zero.
            if (text == null)
            {
                text = string.Empty;
            }
            text_ = text;
            textHashCode_ = text_.GetHashCode();
            // Changing the text restarts the reveal, because the next Frame call stamps a new
            // begin time.
            pos_ = 0;
            beginTime_ = 0;
            int size;
            // Applied once per font: the font height is scaled by 100 / Font.requestFontScale_
            // twice. adjustFontSize_ then blocks a repeat until SetFont or SetFontSize is called.
            // Single-line layouts skip this step.
            if (!adjustFontSize_ && multiLine_)
            {
                size = font_.GetHeight() * 100 / Font.requestFontScale_;
                font_.SetSize((size * 100) / Font.requestFontScale_);
                adjustFontSize_ = true;
            }
            _makeTextBlocks();
            // Snapshot of the requested font. The shrink loops below change font_ only so that
            // _makeTextBlocks lays out with smaller sizes. font_ is put back at the end, so the
            // reduced size lives only inside the blocks.
            Font font = new Font(font_);
            if (autoScale_ && height_ > 0)
            {
                if (multiLine_ && height_ > 0)
                {
                    // Shrinks one size step at a time and lays out again each time, allowing one
                    // pixel of overflow. With height_ 40 and a layout 43 high, it stops once
                    // GetHeight() is 41 or less, or when the size reaches 1.
                    while (height_ + 1 < GetHeight())
                    {   // 高さを超えていたらフォントサイズを小さくする
                        int s = font_.GetHeight() - 1;
                        font_.SetSize(s);
                        _makeTextBlocks();
                        if (s == 1)
                        {   // これ以上小さくはしない
                            break;
                        }
                    }
                    // If even the smallest tried size does not fit, the bound is raised to the
                    // laid-out height, so height_ can grow permanently as a side effect.
                    if (height_ < GetHeight())
                    {
                        height_ = GetHeight();
                    }
                }
                else if (!multiLine_ && width_ > 0)
                {
                    // When both bounds are positive, single-line text shrinks instead until its
                    // widest line fits in width_, again stopping at size 1.
                    while (width_ < textWidth_)
                    {
                        int s = font_.GetHeight() - 1;
                        font_.SetSize(s);
                        _makeTextBlocks();
                        if (s == 1)
                        {
                            break;
                        }
                    }
                }
            }
            // Reveal length in characters: each pictograph block counts as one, text blocks count
            // their characters, and tags count as nothing. Frame, Flush and IsEnd all scale this
            // value by 1000.
            length_ = 0;
            for (int i = 0; i < textBlocks_.Length; i++)
            {
                if (textBlocks_[i].isPictograph_)
                {
                    length_++;
                }
                else
                {
                    length_ += textBlocks_[i].text_.Length;
                }
            }
            // Restoring the requested font keeps GetFont, and the font size that SearchCache
            // compares, independent of any shrinking.
            font_ = font;
        }

        /// <summary>
        /// テキストを取得
        /// </summary>
        public String GetText()
        {
            return text_;
        }

        /// <summary>
        /// テキストブロック作成
        /// </summary>
        void _makeTextBlocks()
        {
            // overArea_ is recomputed in the finally block, so it reflects only the latest layout.
            overArea_ = false;
            if (text_.Length == 0)
            {
                textBlocks_ = new TextBlock[0];
                return;
            }

            // Every push here (auto text layout, and up to two localize settings) is undone in the
            // finally block in reverse order, even if layout throws.
            Graphics.PushAutoTextLayout(false);
            bool isAppendJapaneseSpaceChar = false;
            // Word-level wrapping is used only for layouts that are not Japanese-style, are
            // multi-line and contain at least one space. Otherwise lines break at any character.
            if (!Language.IsJapaneseStyleTextLayout() && multiLine_ && text_.Contains(' '))
            {   //日本語以外かつスペースが含まれている場合は、追加スペース文字調整処理を行う。
                isAppendJapaneseSpaceChar = true;
            }
            Font oldfont = this.font_;
            if (!localizeFontEnable_)
            {
                Font.PushLocalizeSetting(false);
            }
            // When the font needs localize scaling, layout uses a resized copy. The original font_
            // is restored in finally, so the scaling never leaks into the stored font.
            bool isNeedLocalizeScale = this.font_.IsNeedLocalizeScale();
            if (isNeedLocalizeScale)
            {
                this.font_ = new Font(this.font_);
                this.font_.SetSize(this.font_.GetLocalizeScale(), true);
                Font.PushLocalizeSetting(false);
            }
            try
            {
                // Static flag that is true only while this layout runs and is cleared in finally.
                Font.LT_DISABLE_TEXTLAYOUT = true;
                int style = 0;
                int color = color_;
                // Horizontal anchor bits are 1 left, 2 centre and 4 right; vertical bits are 16
                // top, 32 middle and 64 bottom, as the <po=> handling assigns them.
                int hanchor = anchor_ & 7;
                int vanchor = anchor_ & 112;
                // Working font that tags change as the scan moves on. Each new block copies it, so
                // later tag changes do not alter earlier blocks.
                Font font = new Font(this.font_);
                font.AdjustFontSize(scaleRatio_);
                // Tallest font height on the current line. It drives the line advance and centres
                // smaller runs vertically, and it is reset to the working font height when a line
                // ends.
                int max_h = this.font_.GetHeight();
                // x is the start offset of the current line and current_w is its width so far.
                // new_line_block is the index in vec of the line's first block, so alignment moves
                // only that line's blocks.
                float x = 0;
                float y = 0;
                float current_w = 0;
                int new_line_block = 0;
                textWidth_ = 0;
                // Layout runs over the translated text with every <br> turned into a newline.
                // Block start_ and length_ index into this string, not into text_.
                String str = StringUtil.Replace(Language.TranslateText(text_), "<br>", "\n");
                // create_new_block forces the next visible item into a new block; tags, line ends
                // and combined characters set it. is_line_start marks the start of a word for word
                // wrapping.
                bool create_new_block = true;
                bool is_line_start = true;
                // Outline colour for the text that follows. -1 means no outline, as TextBlock.Draw
                // checks.
                int border = -1;
                TextBlock block = null;
                // Collects blocks in creation order; they are copied into textBlocks_ after
                // vertical alignment.
                FastVector vec = new FastVector();
                for (int i = 0; i < (str.Length); i++)
                {
                    char c = str.CharAt(i);
                    bool is_icon = false;
                    int icon_w = 0;
                    string[] param = null;
                    int endp = 0;
                    if (c == ('<'))
                    {
                        // A '<' is treated as a tag only when a '>' follows it. Otherwise it is
                        // laid out as an ordinary character.
                        if ((endp = str.IndexOf('>', i)) != -1)
                        {
                            // When the '>' is more than 32 characters after the '<', this is not a
                            // tag. continue skips just the '<', and the rest is scanned as text.
                            if ((endp - i) > 32)
                            {
                                continue;
                            }
                            // tag_id is the index in TAG, and the branches below compare it by
                            // number. The order of the TAG entries is therefore part of the tag
                            // syntax.
                            int tag_id = -1;
                            String tag = str.SubstringJ(i, endp + 1);
                            for (int j = 0; j < TAG.Length; j++)
                            {
                                // Closing tags must match exactly. Tags with '=' match by the
                                // prefix up to and including '=', so "<si=24>" matches "<si=>" and
                                // gets id 2.
                                if (TAG[j].CompareTo(tag) == 0 || (
                                    TAG[j].IndexOf('=') != -1 &&
                                    tag.IndexOf('=') != -1 &&
                                    tag.StartsWith(TAG[j].Substring(0, TAG[j].IndexOf('=') + 1))
                                    ))
                                {
                                    tag_id = j;
                                    break;
                                }
                            }
                            if (tag_id != -1)
                            {   // タグが有効
                                // Skips the whole tag. An unrecognised tag leaves i unchanged, and
                                // its '<' is laid out as text.
                                i = endp;
                                int param_i = 0;
                                int param_x = 0;
                                String param_s = string.Empty;
                                if (tag.IndexOf('=') != -1)
                                {
                                    // The value between '=' and '>' is parsed both as decimal and
                                    // as hex. A failed parse leaves that form at 0 without error.
                                    param_s = tag.SubstringJ(tag.IndexOf('=') + 1, tag.Length - 1);
                                    try
                                    {
                                        param_i = Integer.ParseInt(param_s);
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    try
                                    {
                                        param_x = Integer.ParseInt(param_s, 16);
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    if (tag_id == 0 || tag_id == 10)
                                    {
                                        // For colour and outline tags, a comma list is read as
                                        // decimal red, green and blue when the hex parse gave 0.
                                        // "<co=255,128,0>" fails as hex and packs to 0xFF8000, the
                                        // same value "<co=ff8000>" gives.
                                        if (param_x == 0 && param_s.IndexOf(',') != -1)
                                        {
                                            string[] list = StringUtil.Split(param_s, ",");
                                            if (0 < list.Length)
                                            {
                                                param_x |= Integer.ParseInt(list[0]) << 16;
                                            }
                                            if (1 < list.Length)
                                            {
                                                param_x |= Integer.ParseInt(list[1]) << 8;
                                            }
                                            if (2 < list.Length)
                                            {
                                                param_x |= Integer.ParseInt(list[2]);
                                            }
                                        }
                                    }
                                }
                                if (tag_id == 0)
                                {   // 色指定
                                    // The packed value is split back into its three bytes to form
                                    // the colour.
                                    color = Graphics.GetColorOfRGB((param_x >> 16) & 0x00ff, (param_x >> 8) & 0x00ff, param_x & 0x00ff);
                                }
                                else if (tag_id == 1)
                                {   // 色指定解除
                                    color = color_;
                                }
                                else if (tag_id == 2)
                                {   // フォントサイズ指定
                                    // A size tag can only raise max_h, so a larger run raises the
                                    // height of the whole current line.
                                    font.SetSize(param_i, true);
                                    if (max_h < font.GetHeight())
                                    {
                                        max_h = font.GetHeight();
                                    }
                                }
                                else if (tag_id == 3)
                                {   // フォントサイズ指定解除
                                    // Closing a size tag returns to font_'s size, not to the size
                                    // before the last opening tag, so size tags do not nest.
                                    font.SetSize(this.font_.GetSize(), true);
                                    if (max_h < font.GetHeight())
                                    {
                                        max_h = font.GetHeight();
                                    }
                                }
                                else if (tag_id == 4)
                                {   // テキストスタイル指定
                                    font.SetStyle(param_i);
                                }
                                else if (tag_id == 5)
                                {   // テキストスタイル指定解除
                                    font.SetStyle(this.font_.GetStyle());
                                }
                                else if (tag_id == 6)
                                {   // 点滅フレーム指定
                                    // A non-zero blink count is copied into each new block. Frame
                                    // and TextBlock.Draw then hide the block for that many frames
                                    // out of every twice that many.
                                    style = param_i;
                                }
                                else if (tag_id == 7)
                                {   // 点滅フレーム指定解除
                                    style = 0;
                                }
                                else if (tag_id == 8)
                                {   // 折り返し中でのアンカー設定
                                    // Each letter present sets its axis, and later checks win on
                                    // the same axis. "<po=lr>" ends with right (4), and "<po=cb>"
                                    // gives centre and bottom.
                                    if (param_s.IndexOf('l') != -1)
                                    {
                                        hanchor = 1;
                                    }
                                    if (param_s.IndexOf('c') != -1)
                                    {
                                        hanchor = 2;
                                    }
                                    if (param_s.IndexOf('r') != -1)
                                    {
                                        hanchor = 4;
                                    }
                                    if (param_s.IndexOf('t') != -1)
                                    {
                                        vanchor = 16;
                                    }
                                    if (param_s.IndexOf('m') != -1)
                                    {
                                        vanchor = 32;
                                    }
                                    if (param_s.IndexOf('b') != -1)
                                    {
                                        vanchor = 64;
                                    }
                                    // Resets the layout origin, so text after the tag is placed
                                    // from the top-left of the area again with the new anchor.
                                    x = 0;
                                    y = 0;
                                }
                                else if (tag_id == 9)
                                {   // 絵文字
                                    is_icon = true;
                                    // Parameters are comma separated: key, frame ("∞" for
                                    // animated), wait, x offset, y offset. Layout reads the key,
                                    // frame and x offset; TextBlock.Draw reads all of them.
                                    param = StringUtil.Split(param_s, ",");
                                    Pictograph pic = GetPictograph(param[0]);
                                    if (pic != null)
                                    {
                                        int frame = pic.Frame;
                                        int icon_x = pic.X;
                                        if (1 < param.Length && param[1].Length > 0)
                                        {
                                            if (param[1] == "∞")
                                            {
                                                frame = -1;
                                            }
                                            else
                                            {
                                                frame = int.Parse(param[1]);
                                            }
                                        }
                                        if (3 < param.Length && param[3].Length > 0)
                                        {
                                            icon_x = int.Parse(param[3]);
                                        }
                                        float w, h;
                                        // Animated icons use the bounding rect over all frames. A
                                        // fixed frame is clamped to the last frame, so
                                        // "<pic=key,99>" on a three-frame animation measures frame
                                        // 2.
                                        if (frame == -1)
                                        {
                                            int[] br = pic.Seb.GetBoundingRect(); 
                                            w = br[0] + br[2];
                                            h = br[1] + br[3];
                                        }
                                        else
                                        {
                                            if (frame >= pic.Seb.GetMaxFrame())
                                            {
                                                frame = pic.Seb.GetMaxFrame() - 1;
                                            }
                                            short[] br = pic.Seb.GetBoundingRect(frame);
                                            w = (br[0] + br[2]);
                                            h = (br[1] + br[3]);
                                        }
                                        pic.Transform.MapPoints(ref w, ref h);
                                        // Width is the rounded-up sprite size plus the x offset
                                        // and margin, scaled from a 12-pixel font base. A
                                        // 23.5-wide sprite with x offset 2 and margin 1 gives 27,
                                        // which takes 54 at font height 24 (ratio 2).
                                        icon_w = icon_x + (int)(w + 0.9f) + pic.Margin;
                                        float ratio = font.GetHeight() / 12.0f;
                                        icon_w = (int)(icon_w * ratio + 0.01f);
                                    }
                                }
                                else if (tag_id == 10)
                                {   // 文字縁取り指定
                                    border = Graphics.GetColorOfRGB((param_x >> 16) & 0x00ff, (param_x >> 8) & 0x00ff, param_x & 0x00ff);
                                }
                                else if (tag_id == 11)
                                {   // 文字縁取り指定解除
                                    border = -1;
                                }
                                // Any recognised tag ends the current block, so the next character
                                // starts a run with the new attributes. A pictograph then falls
                                // through and is laid out as a one-character item.
                                create_new_block = true;
                                if (!is_icon)
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    bool continued = false;
                    // Two consecutive characters above 0xff whose pair measures the same as the
                    // first alone are treated as combined. The second adds no width, and because
                    // create_new_block is set it starts a new block whose text is filled from the
                    // source range at the end.
                    if (i > 0 && str[i - 1] > 0xff && str[i] > 0xff
                        && font.StringWidthF(str.Substring(i - 1, 2)) == font.StringWidthF(str.Substring(i - 1, 1))
                    )
                    {   // 合字
                        continued = true;
                        create_new_block = true;
                    }
                    float c_w = 0;
                    if (is_icon)
                    {
                        c_w = icon_w;
                    }
                    else
                    {
                        // Line breaks and carriage returns have no width and produce no text.
                        switch (c)
                        {
                            case '\n':
                                break;
                            case '\r':
                                break;
                            default:
                                if (!continued)
                                {
                                    // A character's width is the block's width with the character
                                    // minus its width without it. This includes kerning with the
                                    // previous character and avoids measuring the whole line each
                                    // time.
                                    if (block != null)
                                    {   // 幅を保存してStringWidth呼び出し回数を減らす
                                        c_w = font.StringWidthF(block.text_ + c) - block.width_;
                                    }
                                    else
                                    {   // 行の先頭は十分文字少ないのでidだけ値を持つString生成
                                        c_w = font.StringWidthF(JString.ValueOf(c));
                                    }
                                }
                                break;
                        }
                    }
                    bool new_line = c == ('\n');
                    // Breaks before the character that would overflow the remaining width.
                    // Unbounded width (-1), single-line layouts and combined characters never wrap
                    // here.
                    if (!new_line && width_ != -1 && !continued && current_w + c_w > (width_ - x) && multiLine_)
                    {   // 規定幅を超えたら改行
                        if (format_)
                        {   // 『。』『、』の後の空白部分は文字を送らない
                            // With formatting on, the ideographic full stop and comma may hang
                            // past the right edge with zero width, instead of starting a new line
                            // with punctuation.
                            if (c == (char)(0x3002) || c == (char)(0x3001))
                            {
                                c_w = 0;
                            }
                            else
                            {
                                new_line = true;
                            }
                        }
                        else
                        {
                            new_line = true;
                        }
                    }
                    // At the start of a word in word-wrap mode, the whole word up to the next
                    // space, newline or <br> is measured. This lets the line break before the word
                    // rather than inside it.
                    if (isAppendJapaneseSpaceChar && is_line_start && c != ' ')
                    {   //追加スペース文字調整有効かつ先頭文字が空白以外の場合、空白がぶら下がるか否かを判定する。
                        int endIdx = str.Length;
                        for (int idx = i; idx < str.Length; idx++)
                        {   //先頭が空白以外の場合は、最初に空白が出てくるのは2文字目以降なため、先頭文字のインデックス番号へのオフセットは「0」。
                            if (str.CharAt(idx) == ' ' || str.CharAt(idx) == '\n' || str.StartsWith("<br>", idx))
                            {
                                endIdx = idx;
                                break;
                            }
                        }
                        if (endIdx - i > 0)
                        {
                            float width = 0.0f;
                            for (int idx = i; idx < endIdx; idx++)
                            {
                                char ch = str.CharAt(idx);
                                if (ch == '<')
                                {
                                    // The listed tags are skipped when measuring the word. Every
                                    // other character, including those of other tags, adds its
                                    // single-character width.
                                    if (str.StartsWith("<co=", idx) || str.StartsWith("<si=", idx) || str.StartsWith("<st=", idx)
                                    || str.StartsWith("<po=", idx) || str.StartsWith("<bl=", idx) || str.StartsWith("</", idx) || str.StartsWith("<br>", idx))
                                    {
                                        int endpIdx = str.IndexOf('>', idx + 1);
                                        if (endpIdx != -1)
                                        {
                                            idx = endpIdx;
                                            continue;
                                        }
                                    }
                                }
                                width += font.StringWidthF(JString.ValueOf(ch));
                            }
                            // A word that overflows from the very first character of the text can
                            // never fit. Word wrapping is then turned off for the rest of this
                            // layout, and the loop falls back to character breaks.
                            if (width_ != -1 && current_w + width > (width_ - x))
                            {
                                if (i == 0)
                                {   //文字列の先頭から行末からはみ出すケースは、はみ出し文字調整を中断する。
                                    isAppendJapaneseSpaceChar = false;
                                }
                                else
                                {
                                    new_line = true;
                                }
                            }
                        }
                        is_line_start = false;
                    }
                    // In layouts that are not Japanese-style, a space marks the next character as
                    // a word start. A space that itself causes the break gets zero width, so it is
                    // dropped instead of indenting the next line.
                    if (!Language.IsJapaneseStyleTextLayout() && c == ' ')
                    {   //日本語以外の言語で、空白が出た場合は、行頭フラグをオンにする。
                        is_line_start = true;
                        if (new_line)
                        {   //空白の文字サイズはなしとする。
                            c_w = 0;
                        }
                    }
                    if (new_line)
                    {   // 行末に達したので文字寄せ
                        // Centre alignment with a bound puts the line in the middle of the
                        // remaining width: width_ 200, x 0 and current_w 120 give x 40. Without a
                        // bound, the line is centred around x.
                        if (hanchor == 2)
                        {
                            if (width_ == -1)
                            {
                                x -= current_w / 2;
                            }
                            else
                            {
                                x = x + (width_ - x) / 2 - current_w / 2;
                            }
                        }
                        // Right alignment ends the line at width_, for example 200 - 120 = 80.
                        // Unbounded lines end at x.
                        if (hanchor == 4)
                        {
                            if (width_ == -1)
                            {
                                x -= current_w;
                            }
                            else
                            {
                                x = width_ - current_w;
                            }
                        }
                        // Places the line's blocks side by side from x and centres each one
                        // vertically within max_h. With max_h 32, a 24-high block moves down by 4.
                        for (int k = new_line_block; k < vec.Size(); k++)
                        {   // 現在の行のブロック群を再配置
                            TextBlock t = (TextBlock)vec.ElementAt(k);
                            t.x_ = x;
                            t.y_ = y + ((max_h - t.font_.GetHeight()) / 2);
                            x += t.width_;
                        }
                        // 後始末
                        current_w = 0;
                        new_line_block = vec.Size();
                        x = 0;
                        // The next line starts below the tallest run plus the line space. The
                        // character that caused the break is then laid out on this new line.
                        y += max_h + lineSpace_;
                        max_h = font.GetHeight();
                        create_new_block = true;
                    }

                    // テキストの計算
                    if (c_w > 0 || is_icon || continued)
                    {
                        // A block is created only when a character with width, a pictograph or a
                        // combined character arrives, so a tag on its own creates none.
                        if (create_new_block)
                        {   // ブロックの生成。同じモノが続いたら新規にブロックを生成しない
                            block = new TextBlock(this, font, color, 0, 0, style);
                            if (!is_icon)
                            {
                                block.borderColor_ = border;
                            }
                            vec.AddElement(block);
                            create_new_block = false;
                        }
                    }
                    if (is_icon)
                    {   // アイコン
                        // The pictograph takes the block created just above. A new empty block
                        // follows at once, so the next text cannot be appended to the icon.
                        block.isPictograph_ = true;
                        block.pictographParam_ = param;
                        block.width_ = icon_w;
                        current_w += icon_w;
                        if (textWidth_ < current_w)
                        {
                            textWidth_ = current_w;
                        }
                        // アイコンの描画処理は遅いので色変更しない作る
                        block = new TextBlock(this, font, color, 0, 0, style);
                        vec.AddElement(block);
                    }
                    else if (c_w > 0 || continued)
                    {
                        // ブロックにテキスト内容を反映
                        if (!continued)
                        {
                            // Measured again because block may have just been replaced by a new
                            // empty one, which makes the earlier measurement relative to the wrong
                            // text.
                            c_w = font.StringWidthF(block.text_ + c) - block.width_;
                        }
                        if (block.start_ == -1)
                        {
                            // start_ and length_ cover the block's source range, including
                            // combined characters that were not added to text_ during the scan.
                            block.start_ = i;
                        }
                        block.length_ = (i - block.start_ + 1);
                        if (!continued)
                        {
                            block.text_ += c;
                        }
                        block.width_ += c_w;
                        current_w += c_w;
                        if (textWidth_ < current_w)
                        {
                            textWidth_ = current_w;
                        }
                    }
                }
                // The last line has no trailing newline, so it is aligned here the same way. No
                // line space is added after it, so y ends as the total text height.
                if (new_line_block < vec.Size())
                {   // 末尾行の文字寄せを行う
                    if (hanchor == 2)
                    {
                        if (width_ == -1)
                        {
                            x -= current_w / 2;
                        }
                        else
                        {
                            x = x + (width_ - x) / 2 - current_w / 2;
                        }
                    }
                    if (hanchor == 4)
                    {
                        if (width_ == -1)
                        {
                            x -= current_w;
                        }
                        else
                        {
                            x = width_ - current_w;
                        }
                    }
                    for (int i = new_line_block; i < vec.Size(); i++)
                    {   // 現在の行のブロック群を再配置
                        TextBlock t = (TextBlock)vec.ElementAt(i);
                        t.x_ = x;
                        t.y_ = y + ((max_h - t.font_.GetHeight()) / 2);
                        x += t.width_;
                    }
                    y += max_h;
                }

                // 文字列上下方向寄せ処理
                if (vanchor == 32)
                {
                    // Middle and bottom shift the whole text: with height_ 100 and 60 of text,
                    // middle gives 20 and bottom gives 40. Unbounded layouts centre on, or end at,
                    // the origin using a negative offset.
                    if (height_ == -1)
                    {
                        y = -y / 2;
                    }
                    else
                    {
                        y = (height_ - y) / 2;
                    }
                }
                else if (vanchor == 64)
                {
                    if (height_ == -1)
                    {
                        y = -y;
                    }
                    else
                    {
                        y = (height_ - y);
                    }
                }
                else
                {
                    y = 0;
                }
                // With a height bound, text taller than the area is pinned to the top, so the
                // overflow falls at the bottom where the overArea_ clip cuts it.
                if (height_ != -1 && y < 0)
                {
                    y = 0;
                }

                // テキストブロック
                textBlocks_ = new TextBlock[vec.Size()];
                for (int i = 0; i < textBlocks_.Length; i++)
                {
                    textBlocks_[i] = (TextBlock)vec.ElementAt(i);
                    textBlocks_[i].y_ += y;
                    if (textBlocks_[i].start_ != -1)
                    {
                        // Block text is replaced by its source range so that combined characters
                        // are drawn. Blocks that never received a character keep empty text.
                        textBlocks_[i].text_ = str.Substring(textBlocks_[i].start_, textBlocks_[i].length_);
                    }
                }
            }
            finally
            {
                Font.LT_DISABLE_TEXTLAYOUT = false;
                if (isNeedLocalizeScale)
                {
                    Font.PopLocalizeSetting();
                    this.font_ = oldfont;
                }
                if (!localizeFontEnable_)
                {   //追加したPushを外す。
                    Font.PopLocalizeSetting();
                }
                Graphics.PopAutoTextLayout();
                // The overflow flag is computed only for a bounded width. Any block past the right
                // edge, or below height_ when that is bounded, makes Draw clip.
                if (width_ != -1)
                {
                    for (int i = 0; i < textBlocks_.Length; i++)
                    {
                        if (textBlocks_[i].x_ + textBlocks_[i].width_ > width_ || (height_ != -1 && textBlocks_[i].y_ + textBlocks_[i].font_.GetHeight() > height_))
                        {
                            overArea_ = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 現在の表示文字列の高さを取得 (メッセージウィンドウのスクロール用)
        /// </summary>
        public int GetHeight()
        {
            // Only blocks with text count, so pictograph blocks, whose text_ stays empty, do not
            // extend the height. The result is rounded up for fractional positions.
            float max_y = 0;
            for (int i = 0; i < textBlocks_.Length; i++)
            {
                TextBlock t = textBlocks_[i];
                if (t.text_.Length != 0)
                {
                    if (t.y_ + t.font_.GetHeight() > max_y)
                    {
                        max_y = t.y_ + t.font_.GetHeight();
                    }
                }
            }
            return (int)(max_y + 0.9f);
        }

        /// <summary>
        /// 次の表示文字列分の高さを考慮した高さを取得 (メッセージウィンドウのスクロール用)
        /// </summary>
        public int GetNextHeight()
        {
            // Computes the reveal position that Frame would set now, without changing any state,
            // then returns the lowest bottom edge among the blocks reached so far.
            long t_begin = beginTime_;
            if (t_begin == 0)
            {
                t_begin = JSystem.CurrentTimeMillis() - 50;
            }
            int t_cur_pos = (int)((JSystem.CurrentTimeMillis() - t_begin) * speed_ / 50);
            if (t_cur_pos < 0)
            {
                t_cur_pos = 0;
            }
            if (t_cur_pos > (length_ * 1000))
            {
                t_cur_pos = length_ * 1000;
            }
            int max_y = 0;
            // Whole revealed characters. Each block subtracts its text length and the scan stops
            // once they are used up, so a block counts as soon as its first character shows.
            int t_i = t_cur_pos / 1000;
            for (int i = 0; i < textBlocks_.Length; i++)
            {
                if (t_i <= 0)
                {
                    break;
                }
                TextBlock t = textBlocks_[i];
                t_i -= t.text_.Length;
                if (t.text_.Length != 0)
                {
                    if (t.y_ + t.font_.GetHeight() > max_y)
                    {
                        max_y = (int)(t.y_ + t.font_.GetHeight());
                    }
                }
            }
            return max_y;
        }

        /// <summary>
        /// 描画
        /// </summary>
        public void Draw(Graphics g, float dx, float dy)
        {
            this.Draw(g, dx, dy, 0);
        }

        /// <summary>
        /// 描画
        /// </summary>
        public void Draw(Graphics g, float dx, float dy, int scrollV)
        {
            bool isNeedLocalizeScale = false;
            // Under a local transform, the transformed font box gives the horizontal and vertical
            // scale. If the horizontal scale is larger, a temporary horizontal squeeze keeps the
            // glyph proportions; ratios 2 and 1 give a 0.5 scale.
            if (g.CheckLocalMatrix())
            {
                RectangleF rt = g.GetTransRectGUI(0, 0, font_.GetWidth(), font_.GetHeight(), null);
                float fxRatio = rt.Width() / font_.GetWidth();
                float fyRatio = rt.Height() / font_.GetHeight();
                float newFontScale = fyRatio / fxRatio;
                if (newFontScale < 1.0f)
                {
                    isNeedLocalizeScale = true;
                    g.PushMatrix(Matrix.ScaleTemporary(newFontScale, 1));
                }
            }
            // dx and dy are converted by reference into local coordinates. EndLocalCoordination in
            // the finally block closes the pair.
            g.BeginLocalCoordination(ref dx, ref dy);
            try
            {
                Graphics.PushAutoTextLayout(false);
                // The layout depends on scaleRatio_, so a change in the graphics scale forces a
                // full relayout before drawing.
                if (g.GetScale() != scaleRatio_)
                {
                    SetGraphicsScale(g.GetScale());
                    _makeTextBlocks();
                }
                Font.PushLocalizeSetting(false);

                int lineHeightOver = 0;
                // Bounded text outside Japanese gets two extra pixels of clip height below the
                // area.
                if (!Language.Japanese() && 0 < height_)
                {
                    lineHeightOver = 2;
                }

                // 表示エリアを描画 (テスト用)
                if (renderRectVisible_ && width_ != -1 && height_ != -1)
                {
                    g.SetColor(0, 255, 0);
                    g.DrawRect2(dx - 2, dy - 2, width_ + 4, height_ + 4);
                }

                //80%場ね対応-フォント縮小チェック
                if (textCheckSize_ != 0 && autoScale_ && width_ != -1 && height_ != -1)
                {
                    // Debug check: a red double outline marks a layout whose first block was
                    // shrunk below the checked size. For example, with check size -1, a requested
                    // height of 24 rendered at 20 is outlined.
                    int checkSize = textCheckSize_;
                    if (checkSize == -1)
                    {
                        checkSize = font_.GetHeight();
                    }

                    int tsize = GetRenderingFontSize();
                    if (tsize != -1 && tsize != font_.GetHeight() && tsize < checkSize)
                    {
                        g.SetColor(255, 0, 0);
                        g.DrawRect2(dx - 2, dy - 2, width_ + 4, height_ + 4);
                        g.DrawRect2(dx - 3, dy - 3, width_ + 6, height_ + 6);
                    }
                }

                // 文字が収まらないならクリッピングする
                if (overArea_)
                {
                    // The clip uses the height bound, or the laid-out height when the height is
                    // unbounded. The matching PopClip runs after the finally block.
                    g.ClipRect(dx, dy, width_, (height_ == -1 ? GetHeight() : height_) + lineHeightOver, true);
                }
                // pos_ is in thousandths of a character. Each block draws up to the remaining
                // count and returns how many it consumed, so the reveal flows across the blocks in
                // order.
                int t_cur_pos = pos_ / 1000;
                for (int i = 0; i < textBlocks_.Length; i++)
                {   // テキストブロック描画
                    if (t_cur_pos <= 0)
                    {
                        break;
                    }
                    // Blocks are offset by scrollV, while the unscrolled dy and height_ are passed
                    // as the visible box used for culling.
                    t_cur_pos -= textBlocks_[i].Draw(g, dx, dy - scrollV, dy, height_, t_cur_pos);
                }
            }
            finally
            {
                Font.PopLocalizeSetting();
                g.EndLocalCoordination();
                if (isNeedLocalizeScale)
                {
                    g.PopMatrix();
                }
                Graphics.PopAutoTextLayout();
            }
            if (overArea_)
            {
                g.PopClip();
            }
            // The counter saturates instead of wrapping. Animated pictographs derive their frame
            // from it, so they advance once per Draw call.
            if (draw_ < int.MaxValue)
            {
                draw_++;
            }
        }

        /// <summary>
        /// フレーム処理。文字送りと点滅を進める
        /// </summary>
        public void Frame()
        {
            // The first call stamps the start 50 ms in the past, so one step is already revealed;
            // at speed 1000 that is 1000 units, or one character.
            if (beginTime_ == 0)
            {
                beginTime_ = JSystem.CurrentTimeMillis() - 50;
            }
            // The position grows by speed_/50 units per millisecond, so at speed 1000, 50 ms
            // reveal one character (1000 units). The result is clamped to the full text.
            long cur_pos = (JSystem.CurrentTimeMillis() - beginTime_) * speed_ / 50;
            if (cur_pos < 0)
            {
                cur_pos = 0;
            }
            if (cur_pos > length_ * 1000)
            {
                cur_pos = length_ * 1000;
            }
            pos_ = (int)cur_pos;
            for (int i = 0; i < textBlocks_.Length; i++)
            {
                if (textBlocks_[i].blink_ > 0)
                {
                    // Cycles from 0 to twice blink_ minus one. TextBlock.Draw hides the block
                    // while the count is at least blink_, so blink 15 shows for 15 frames and then
                    // hides for 15.
                    textBlocks_[i].blinkCnt_ = (textBlocks_[i].blinkCnt_ + 1) % (textBlocks_[i].blink_ * 2);
                }
            }
            // Saturating frame counter.
            if (frame_ < int.MaxValue)
            {
                frame_++;
            }
        }

        /// <summary>
        /// 文字送りを最初に戻す
        /// </summary>
        public void Reset()
        {
            // The next Frame call stamps a new begin time, restarting the reveal from the first
            // character.
            pos_ = 0;
            beginTime_ = 0;
        }

        /// <summary>
        /// 文字送り速度を設定
        /// </summary>
        public void SetSpeed(int speed)
        {
            speed_ = speed;
            // Text outside Japanese reveals faster: a speed of 1000 is stored as 1500. GetSpeed
            // returns the adjusted value.
            if (!Language.Japanese())
            {
                speed_ = speed_ * 3 / 2;
            }
        }

        /// <summary>
        /// 文字送り速度を取得
        /// </summary>
        public int GetSpeed()
        {
            return speed_;
        }

        /// <summary>
        /// 文字色を設定
        /// </summary>
        public void SetColor(int color)
        {
            color_ = color;
        }

        /// <summary>
        /// 文字色を取得
        /// </summary>
        public int GetColor()
        {
            return color_;
        }

        /// <summary>
        /// フォントサイズを設定
        /// </summary>
        public void SetFontSize(int size)
        {
            // Takes effect at the next SetText, which rebuilds the blocks and applies the scale
            // adjustment again because the flag is cleared.
            adjustFontSize_ = false;
            font_.SetSize(size, true);
        }

        /// <summary>
        /// フォントを設定
        /// </summary>
        public void SetFont(Font font)
        {
            adjustFontSize_ = false;
            // Stores a copy, so later changes to the caller's font do not reach this layout.
            font_ = new Font(font);
        }

        /// <summary>
        /// フォントを取得
        /// </summary>
        public Font GetFont()
        {
            return font_;
        }

        /// <summary>
        /// テキストの配置を設定
        /// </summary>
        public void SetAnchor(int anchor)
        {
            // Like the other setters, this only stores the value. The blocks keep the old
            // alignment until SetText runs again.
            anchor_ = anchor;
        }

        /// <summary>
        /// テキストの配置を取得
        /// </summary>
        public int GetAnchor()
        {
            return anchor_;
        }

        /// <summary>
        /// 全文字を即時表示する
        /// </summary>
        public void Flush()
        {
            // Jumps to the end and moves the begin time back to where Frame would reach the end
            // now. The elapsed time is length times 1000 times 50 / speed, which equals the
            // expression used here, so later Frame calls keep the text complete.
            pos_ = length_ * 1000;
            beginTime_ = JSystem.CurrentTimeMillis() - length_ * 1000 * 1000L / speed_ / 20L;
        }

        /// <summary>
        /// 全文字の表示が終わったかどうか
        /// </summary>
        public bool IsEnd()
        {
            // A position of -1 also counts as finished.
            return pos_ == -1 || pos_ >= length_ * 1000;
        }

        /// <summary>
        /// レイアウトサイズを設定
        /// </summary>
        public void SetSize(float w, float h)
        {
            // A bound of -1 means unbounded in that direction. The layout uses the new bounds only
            // at the next SetText.
            width_ = w;
            height_ = h;
        }

        /// <summary>
        /// 行間ピクセル数を設定
        /// </summary>
        public void SetLineSpace(int lineSpace)
        {
            lineSpace_ = lineSpace;
        }

        /// <summary>
        /// テキストの組み方の整形有無を設定
        /// </summary>
        public void SetTextFormat(bool enable)
        {
            format_ = enable;
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            // Blocks and the font are disposed and font_ is nulled, so the layout cannot be drawn
            // or laid out again. AddCache and SetCacheSize call this on layouts they evict.
            for (int i = textBlocks_.Length - 1; i >= 0; i--)
            {
                textBlocks_[i].Dispose();
                textBlocks_[i] = null;
            }
            font_.Dispose();
            font_ = null;
            text_ = string.Empty;
        }

        /// <summary>
        /// One run of text with a uniform font, colour, blink and outline at a fixed position, or a
        /// single pictograph. parent_ gives access to the owning layout's draw counter.
        /// </summary>
        internal class TextBlock
        {
            protected TextLayout parent_;
            public Font font_;
            public int color_;
            public String text_;
            public float x_;
            public float y_;
            public int blink_;
            public int blinkCnt_;
            public float width_;
            public bool isPictograph_;
            public String[] pictographParam_;
            /// <summary>
            /// Index and length of the block's characters in the translated source string. start_
            /// stays -1 for blocks that got no character, including pictograph blocks.
            /// </summary>
            internal int start_;
            internal int length_;
            /// <summary>
            /// -1 draws plain text; any other value draws outlined text in this colour.
            /// </summary>
            internal int borderColor_;

            public TextBlock(TextLayout parent, Font font, int color, float x, float y, int blink)
            {
                parent_ = parent;
                // Copies the font, so later tag changes to the layout's working font leave this
                // block unchanged.
                font_ = new Font(font);
                color_ = color;
                x_ = x;
                y_ = y;
                blink_ = blink;
                text_ = string.Empty;
                start_ = -1;
                length_ = 0;
                borderColor_ = -1;

            }
            /// <summary>
            /// Draws up to len characters at the block position offset by x and y, and returns how
            /// many reveal characters it consumed. Blocks outside the box from boxY to boxY + boxH
            /// are skipped; a boxH of -1 turns culling off.
            /// </summary>
            public int Draw(Graphics g, float x, float y, float boxY, float boxH, int len)
            {
                float tx = x_;
                float ty = y_;
                if (g.CheckLocalMatrix())
                {
                    // Under a local transform, the block position is applied as a translation and
                    // the explicit offsets drop to zero. The finally block pops the matrix.
                    g.PushMatrix(Matrix.TranslateTemporary(tx, ty));
                    tx = ty = 0;
                }
                try
                {
                    if (isPictograph_)
                    {   // アイコン描画
                        // A pictograph counts as one revealed character whether it is drawn,
                        // culled or missing.
                        int drawLength = 1;
                        if (len == 0)
                        {
                            // Nothing is revealed yet, so nothing is drawn or consumed.
                            return 0;
                        }
                        // The pictograph is looked up at draw time, so registry updates made after
                        // layout take effect here.
                        Pictograph pic = GetPictograph(pictographParam_[0]);
                        if (pic == null)
                        {
                            return drawLength;
                        }
                        int frame = pic.Frame;
                        int wait = pic.Wait;
                        int icon_x = pic.X;
                        int icon_y = pic.Y;
                        // Tag parameters override the registered defaults. An empty field keeps
                        // the default, and "∞" selects animation.
                        if (1 < pictographParam_.Length && pictographParam_[1].Length > 0)
                        {
                            if (pictographParam_[1] == "∞")
                            {
                                frame = -1;
                            }
                            else
                            {
                                frame = int.Parse(pictographParam_[1]);
                            }
                        }
                        if (2 < pictographParam_.Length && pictographParam_[2].Length > 0)
                        {
                            wait = int.Parse(pictographParam_[2]);
                        }
                        if (3 < pictographParam_.Length && pictographParam_[3].Length > 0)
                        {
                            icon_x = int.Parse(pictographParam_[3]);
                        }
                        if (4 < pictographParam_.Length && pictographParam_[4].Length > 0)
                        {
                            icon_y = int.Parse(pictographParam_[4]);
                        }
                        x = x + icon_x;
                        y = y + icon_y;

                        // Wait is forced to at least 1 so the frame division below cannot divide
                        // by zero.
                        if (wait < 1) wait = 1;
                        if (frame == -1)
                        {
                            // The animated frame comes from the parent's draw count: draw_ 25,
                            // wait 4 and three frames give 25 / 4 = 6, and 6 % 3 = frame 0.
                            frame = (parent_.draw_ / wait) % pic.Seb.GetMaxFrame();
                        }

                        // Sprite coordinates are based on a 12-pixel font and scaled by this
                        // ratio, matching the width computed during layout.
                        float ratio = font_.GetHeight() / 12.0f;
                        short[] br = pic.Seb.GetBoundingRect(frame);

                        // 表示領域内に入っているかどうか
                        if (boxH != -1)
                        {
                            // Skips drawing when the scaled bounding rect lies fully above or
                            // below the box, but still consumes the character.
                            if (y + y_ + (br[1] + br[3]) * ratio < boxY || boxY + boxH < y + y_ + br[1] * ratio)
                            {
                                return drawLength;
                            }
                        }

                        // 実描画
                        if (pictographVisible_)
                        {
                            var spriteInfo = pic.Seb.GetSprites(frame);
                            foreach (int[] sps in spriteInfo)
                            {
                                // Entries with a negative image index are skipped.
                                if (sps[1] >= 0)
                                {
                                    bool setRenderMode = false;
                                    if (sps[10] != 0)
                                    {
                                        setRenderMode = true;
                                    }
                                    if (setRenderMode)
                                    {
                                        // Alpha comes from the top byte of sps[11]. Under operator
                                        // 0 with a source ratio other than 0xff, it is scaled by
                                        // that ratio: 200 times 128 / 255 gives 100.
                                        int alpha = (int)((sps[11] & 0xff000000L) >> 24) & 0xff;
                                        if (g.GetRenderModeOperator() == 0 && g.GetRenderModeSrcRatio() != 0xff)
                                        {  // 半透過+色付き 特殊処理
                                            alpha = alpha * g.GetRenderModeSrcRatio() / 0xff;
                                            if (alpha > 0xff)
                                            {
                                                alpha = 0xff;
                                            }
                                        }
                                        if (sps[10] == 1)
                                        {   // 内部色 色加算
                                            g.PushRenderMode(1, alpha, 0xff - alpha);
                                        }
                                        else if (sps[10] == 2)
                                        {   // 内部色 白1枚合成
                                            g.PushRenderMode(1, alpha, 0xff);
                                        }
                                        else if (sps[10] == 3)
                                        {   // 内部色 黒1枚合成
                                            g.PushRenderMode(2, alpha, 0xff);
                                        }
                                    }

                                    // Sprite offsets and size are scaled by ratio. The size is
                                    // truncated after a small bias that guards against float
                                    // error.
                                    float dx = (x + tx + sps[6] * ratio);
                                    float dy = (y + ty + sps[7] * ratio);
                                    int dw = (int)(sps[4] * ratio + 0.01f);
                                    int dh = (int)(sps[5] * ratio + 0.01f);
                                    // The pictograph's transform is pushed only when it is not the
                                    // identity, and it is popped right after the sprite.
                                    if (!pic.Transform.IsIdentity())
                                    {
                                        g.PushMatrix(pic.Transform);
                                    }
                                    g.DrawScaledImage(pic.Seb.manager_.img[sps[1]],
                                        dx, dy, dw, dh, sps[2],
                                        sps[3],
                                        sps[4],
                                        sps[5]);
                                    if (!pic.Transform.IsIdentity())
                                    {
                                        g.PopMatrix();
                                    }

                                    // A render mode pushed above is popped per sprite, so it does
                                    // not affect the next sprite or the text.
                                    if (setRenderMode)
                                    {
                                        g.PopRenderMode();
                                    }
                                }
                            }
                        }
                        return drawLength;
                    }
                    else
                    {   // 通常の文字描画
                        // Consumes at most the block's own length, so the remainder passes to the
                        // next block.
                        int t_l = len;
                        if (t_l > text_.Length)
                        {
                            t_l = text_.Length;
                        }

                        // A block in its hidden blink phase still consumes its characters, so the
                        // reveal carries on past it.
                        if (blink_ > 0 && blinkCnt_ >= blink_ || len == 0)
                        {
                            return t_l;
                        }

                        // 表示領域内に入っているかどうか
                        if (boxH != -1)
                        {
                            // Text lying fully above or below the box is skipped but still
                            // consumed.
                            if (y + y_ + font_.GetHeight() < boxY || boxY + boxH < y + y_)
                            {
                                return t_l;
                            }
                        }

                        // renderMode_ が私用されているので色指定前に戻す
                        g.SetColor(color_);
                        // Draws the full text when enough characters are revealed, and otherwise
                        // only the first len characters.
                        if (len >= text_.Length)
                        {   // 最後まで描画する
                            if (borderColor_ == -1 || isPictograph_)
                            {
                                font_.Draw(g, text_, x + tx, y + ty);
                            }
                            else
                            {
                                DrawStringBold(g, font_, text_, x + tx, y + ty, borderColor_);
                            }
                        }
                        else
                        {
                            if (borderColor_ == -1 || isPictograph_)
                            {
                                font_.Draw(g, text_.Substring(0, len), x + tx, y + ty);
                            }
                            else
                            {
                                DrawStringBold(g, font_, text_.Substring(0, len), x + tx, y + ty, borderColor_);
                            }
                        }
                        return t_l;
                    }
                }
                finally
                {
                    if (g.CheckLocalMatrix())
                    {
                        g.PopMatrix();
                    }
                }
            }

            void DrawStringBold(Graphics g, Font font, String text, float x, float y, int color)
            {
                // The font is pushed for the outlined draw and popped right after, leaving the
                // graphics font unchanged.
                g.PushFont(font);
                g.DrawStringBold(text, x, y, color);
                g.PopFont();
            }

            public void Dispose()
            {
                // Leaves the block unusable, because font_ and text_ are nulled.
                font_.Dispose();
                font_ = null;
                text_ = null;
            }
        }

        /// <summary>
        /// 絵文字登録
        /// </summary>
        /// <param name="key">絵文字指定名</param>
        /// <param name="seb">絵文字アニメーション</param>
        /// <param name="frame">絵文字アニメフレーム番号。-1指定時はアニメーション</param>
        /// <param name="wait">絵文字アニメフレーム時間</param>
        /// <param name="x">絵文字描画X位置(Font.scaledPX使用想定)</param>
        /// <param name="y">絵文字描画Y位置(Font.scaledPX使用想定)</param>
        /// <param name="margin">絵文字以外文字へのマージン</param>
        /// <returns>登録した絵文字情報</returns>
        public static Pictograph AddPictograph(string key, Seb seb, int frame = -1, int wait = 1, int x = 0, int y = 0, int margin = 0)
        {
            // Wait is clamped to at least 1, both here and again at draw time.
            if (wait < 1) wait = 1;

            // An existing key is updated in place, so laid-out text that uses it draws the new
            // sprite, and its transform is replaced by a new Matrix. Widths computed during layout
            // are not recomputed until SetText runs again.
            Pictograph pic = GetPictograph(key);
            if (pic != null)
            {
                pic.Seb = seb;
                pic.Frame = frame;
                pic.Wait = wait;
                pic.X = x;
                pic.Y = y;
                pic.Margin = margin;
                pic.Transform = new Matrix();
            }
            else
            {
                // A new key gets a new Pictograph. A later AddPictograph with the same key updates
                // this object.
                pictographList_[key] = pic = new Pictograph(key, seb, frame, wait, x, y, margin);
            }
            return pic;
        }
        /// <summary>
        /// 絵文字取得
        /// </summary>
        /// <param name="key">絵文字指定名</param>
        /// <returns>絵文字情報</returns>
        public static Pictograph GetPictograph(string key)
        {
            Pictograph pictograph = null;
            // A missing key returns null. Layout then gives the icon no width, and drawing
            // consumes its character without drawing anything.
            pictographList_.TryGetValue(key, out pictograph);
            return pictograph;
        }
        /// <summary>
        /// 絵文字文字列削除
        /// </summary>
        /// <param name="key">絵文字指定名</param>
        public static void RemovePictograph(string key)
        {
            // Layouts that use a removed key keep their reserved width but draw nothing there.
            pictographList_.Remove(key);
        }
        /// <summary>
        /// 絵文字文字列初期化
        /// </summary>
        public static void ClearPictographs()
        {
            pictographList_.Clear();
        }
        /// <summary>
        /// 絵文字表示非表示設定
        /// </summary>
        /// <param name="visible">表示有無</param>
        public static void SetPictographVisible(bool visible)
        {
            pictographVisible_ = visible;
        }
        /// <summary>
        /// 絵文字表示チェック
        /// </summary>
        /// <returns>true=表示、false=非表示</returns>
        public static bool IsPictographVisible()
        {
            return pictographVisible_;
        }
        /// <summary>
        /// MultiScriptのフォントスケーリング対応
        /// </summary>
        /// <param name="enable">フォントスケーリング対応</param>
        public void SetLocalizeFontEnable(bool enable) {
            localizeFontEnable_ = enable;
        }
        /// <summary>
        /// テキストからタグ消去
        /// </summary>
        public static string RemoveTag(String text)
        {
            // Strips opening and closing tags with an optional value made of letters, digits, '-',
            // '+' or commas, plus <br>. "<co=ff0000>red</co>" becomes "red".
            return Regex.Replace(text, @"</?(co|si|st|bl|po|pic|bo|br)(=[a-zA-Z0-9\-\+,]+)?>", string.Empty);
        }
        /// <summary>
        /// テキストから<po>タグ消去
        /// </summary>
        public static string RemovePositionTag(String text)
        {
            // Removes "<po=...>" with an alphanumeric value, and "</po>".
            return Regex.Replace(text, @"<(po=[a-zA-Z0-9]+|/po)>", string.Empty);
        }
        /// <summary>
        /// テキストから<co>タグ消去
        /// </summary>
        public static string RemoveColorTag(String text)
        {
            // Removes colour tags whether the value is hex or a comma list, and "</co>".
            return Regex.Replace(text, @"<(co=[a-zA-Z0-9,]+|/co)>", string.Empty);
        }
        /// <summary>
		/// フォント高さ調整
		/// </summary>
		/// <returns>フォント高さ</returns>
		public int GetLineHeight() {
            // Uses the first block's font, which may be smaller than font_ after auto shrinking.
            // With no blocks, it falls back to the requested font.
            if (textBlocks_.Length <= 0) {
                return font_.GetHeight();
            }
            return textBlocks_[0].font_.GetHeight();
        }
        /// <summary>
        /// 行間隔調整
        /// </summary>
        /// <returns>行間隔</returns>
        public int GetLineSpace() {
            return lineSpace_;
        }
        /// <summary>
        /// 行間隔調整
        /// </summary>
        /// <returns>行間隔</returns>
        public int GetLineStep() {
            // Distance between line tops as laid out: line height plus line space.
            return GetLineHeight() + GetLineSpace();
        }

        /// <summary>
		/// 文字列表示処理
		/// </summary>
		/// <param name="g">グラフィック</param>
		/// <param name="text">文字列</param>
		/// <param name="x">表示位置X(指定値)</param>
		/// <param name="y">表示位置Y(指定値)</param>
		/// <param name="color">文字色</param>
		/// <param name="anchor">フォントアンカー</param>
		public static void Draw(Graphics g, String text, float x, float y, int color, int anchor = 0) {
            // Unbounded width and height (-1) with the default line space.
            Draw(null, g, text, x, y, -1, -1, color, Graphics.GetLineSpace(), anchor);
        }
        /// <summary>
        /// 文字列表示処理(TextFormat対応)
        /// </summary>
        /// <param name="g">グラフィック</param>
        /// <param name="text">文字列</param>
        /// <param name="x">表示位置X(指定値)</param>
        /// <param name="y">表示位置Y(指定値)</param>
        /// <param name="color">文字色</param>
        /// <param name="anchor">フォントアンカー</param>
        public static void Draw(TextFormat lf, Graphics g, String text, float x, float y, int color, int anchor = 0) {
            Draw(lf, g, text, x, y, -1, -1, color, Graphics.GetLineSpace(), anchor);
        }
        /// <summary>
        /// 文字列表示処理
        /// </summary>
        /// <param name="g">グラフィック</param>
        /// <param name="text">文字列</param>
        /// <param name="x">表示位置X(指定値)</param>
        /// <param name="y">表示位置Y(指定値)</param>
        /// <param name="w">テキストを折り返す幅。折り返しがいやなら-1を指定</param>
        /// <param name="h">テキストを折り返す横。折り返しがいやなら-1を指定</param>
        /// <param name="color">文字色</param>
        /// <param name="lineSpace">行間ピクセル数</param>
        /// <param name="anchor">フォントアンカー</param>
        public static void Draw(Graphics g, String text, float x, float y, float w, float h, int color, int lineSpace, int anchor = 0) {
            Draw(null, g, text, x, y, w, h, color, lineSpace, anchor);
        }
        /// <summary>
        /// 文字列表示処理(TextFormat対応)
        /// </summary>
        /// <param name="g">グラフィック</param>
        /// <param name="text">文字列</param>
        /// <param name="x">表示位置X(指定値)</param>
        /// <param name="y">表示位置Y(指定値)</param>
        /// <param name="w">テキストを折り返す幅。折り返しがいやなら-1を指定</param>
        /// <param name="h">テキストを折り返す横。折り返しがいやなら-1を指定</param>
        /// <param name="color">文字色</param>
        /// <param name="lineSpace">行間ピクセル数</param>
        /// <param name="anchor">フォントアンカー</param>
        public static void Draw(TextFormat lf, Graphics g, String text, float x, float y, float w, float h, int color, int lineSpace, int anchor = 0) {
            // Draws with the graphics object's current font. Any temporary size change below is
            // undone at the end by restoring the size kept in tFontSize.
            Font font = g.GetFont();
            float gScale = g.GetScale();
            // Anchor 0 means the default 17, which is left and top.
            if (anchor == 0) {
                anchor = 17;
            }
            int tFontSize = -1;
            // A TextFormat applies only to text outside Japanese. It may override the font size,
            // the position (truncated after a small bias) and the anchor.
            if (!Language.Japanese() && lf != null) {
                if (lf.GetFont() != -1 && lf.GetFont() != font.GetSize()) {
                    tFontSize = font.GetSize();
                    font.SetSize(lf.GetFont(), true);
                }
                x = ((int)(lf.GetX(x) + 0.01f));
                y = ((int)(lf.GetY(y) + 0.01f));
                anchor = lf.GetAnchor(anchor);
            }
            // Localize scaling applies only when no TextFormat font size was given. For anchors
            // without the middle or bottom bits, y moves by half the height change to keep the
            // text centred, so height 24 scaled to 20 moves y down by 2.
            bool isNeedLocalizeScale = (lf == null || lf.GetFont() == -1) && font.IsNeedLocalizeScale();
            int targetSize;
            if (isNeedLocalizeScale)
            {
                tFontSize = font.GetSize();
                targetSize = font.GetHeight();
                font.SetSize(font.GetLocalizeScale(), true);
                if ((anchor & 96) == 0)
                {
                    y += (targetSize - font.GetHeight()) / 2f;
                }
                // Stays locked until drawing is done and is unlocked below.
                Font.LockLocalizeSetting();
            }
            // Middle and bottom anchors turn off the graphics font scale offset while drawing, and
            // it is turned back on afterwards.
            if ((anchor & 96) != 0){
                g.fontScaleOffsetEnable_ = false;
            }

            // The cache key covers text, bounds, colour, line space, anchor, font size and scale.
            // A hit reuses the laid-out blocks without a relayout.
            TextLayout tl = SearchCache(text, w, h, color, lineSpace, anchor, font.GetSize(), gScale);
            if (tl != null) {   // キャッシュにあるテキストなのでそのまま描画
                tl.Draw(g, x, y);
            }
            else {
                // レイアウトを生成して描画
                tl = new TextLayout(true, true);
                // New layouts use auto scaling, are multi-line only when lineSpace is positive,
                // and are flushed so the text appears complete at once. The setters come before
                // SetText because only SetText lays out.
                tl.SetGraphicsScale(gScale);
                tl.SetSize(w, h);
                tl.SetColor(color);
                tl.SetLineSpace(lineSpace);
                tl.SetAnchor(anchor);
                tl.multiLine_ = lineSpace > 0;
                tl.SetFontSize(font.GetSize());
                tl.SetText(text);
                tl.Flush();
                // Stored before drawing. The slot it overwrites has its old layout disposed.
                AddCache(tl);
                tl.Draw(g, x, y);
            }
            if ((anchor & 96) != 0) {
                g.fontScaleOffsetEnable_ = true;
            }
            if (isNeedLocalizeScale)
            {
                Font.UnlockLocalizeSetting();
            }
            if (tFontSize != -1)
            {
                font.SetSize(tFontSize, true);
            }
        }
        /// <summary>
        /// 文字の横幅取得
        /// </summary>
        /// <param name="font">フォントクラス</param>
        /// <param name="text">文字列</param>
        /// <returns>文字の横幅</returns>
        internal static int StringWidth(Font font, String text) {
            // A small bias before truncation guards against float results just below a whole
            // number.
            return (int)(StringWidthF(null, font, text) + 0.01f);
        }
        /// <summary>
        /// 文字の横幅取得(TextFormat対応)
        /// </summary>
        /// <param name="lf">描画物の書式</param>
        /// <param name="font">フォントクラス</param>
        /// <param name="text">文字列</param>
        /// <returns>文字の横幅</returns>
        internal static int StringWidth(TextFormat lf, Font font, String text) {
            return (int)(StringWidthF(lf, font, text) + 0.01f);
        }
        /// <summary>
        /// 文字の横幅取得
        /// </summary>
        /// <param name="font">フォントクラス</param>
        /// <param name="text">文字列</param>
        /// <returns>文字の横幅</returns>
        internal static float StringWidthF(Font font, String text) {
            return StringWidthF(null, font, text);
        }
        /// <summary>
        /// 文字の横幅取得(TextFormat対応)
        /// </summary>
        /// <param name="lf">描画物の書式</param>
        /// <param name="font">フォントクラス</param>
        /// <param name="text">文字列</param>
        /// <returns>文字の横幅</returns>
        internal static float StringWidthF(TextFormat lf, Font font, String text) {
            int tFontSize = -1;
            // Same TextFormat and localize size handling as the static Draw, so measured widths
            // match the drawn text.
            if (!Language.Japanese() && lf != null && lf.GetFont() != -1 && lf.GetFont() != font.GetSize()) {
                tFontSize = font.GetSize();
                font.SetSize(lf.GetFont(), true);
            }
            bool isNeedLocalizeScale = (lf == null || lf.GetFont() == -1) && font.IsNeedLocalizeScale();
            if (isNeedLocalizeScale)
            {
                tFontSize = font.GetSize();
                font.SetSize(font.GetLocalizeScale(), true);
                Font.LockLocalizeSetting();
            }

            // Measures through a single-line layout 1000 wide and one font line high at scale 100.
            // Because auto scaling is on, SetText shrinks the font for text wider than 1000, so
            // such text reports its width at the reduced size.
            int anchor = 17;
            int w = 1000;
            int h = font.GetHeight();
            int color = Graphics.GetColorOfRGB(0, 0, 0);
            // Shares the cache with Draw. The key includes scale 100 and line space 0, so it
            // matches a layout made by Draw only when those values and the bounds coincide.
            TextLayout tl = SearchCache(text, w, h, Graphics.GetColorOfRGB(0, 0, 0), 0, anchor, font.GetSize(), 100);
            if (tl == null) {
                tl = new TextLayout(true, true);
                tl.SetGraphicsScale(100);
                tl.SetSize(w, h);
                tl.SetColor(color);
                tl.SetLineSpace(0);
                tl.SetAnchor(anchor);
                tl.multiLine_ = false;
                tl.SetFontSize(font.GetSize());
                tl.SetText(text);
                tl.Flush();
                AddCache(tl);
            }
            // Width of the widest line, as computed by the layout.
            float width = tl.GetTextWidthF();
            if (isNeedLocalizeScale)
            {
                Font.UnlockLocalizeSetting();
            }
            if (tFontSize != -1)
            {
                font.SetSize(tFontSize, true);
            }
            return width;
        }
        /// <summary>
        /// テキストレイアウト用の連想キャッシュを検索する
        /// 指定した引数のキャッシュが見つからない場合は、nullを返す。
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="w">テキストレイアウト幅</param>
        /// <param name="h">テキストレイアウト高さ</param>
        /// <param name="color">文字色</param>
        /// <param name="lineSpace">行間ピクセル数</param>
        /// <param name="anchor">フォントアンカー</param>
        /// <returns>テキストレイアウトオブジェクト</returns>
        private static TextLayout SearchCache(String text, float w, float h, int color,
                                       int lineSpace, int anchor, int font, float scaleRatio)
        {
            // The text hash is compared first as a cheap filter, before the length and full
            // equality checks.
            int textHash = text.GetHashCode();
            for (int i = 0; i < cacheNum_; i++)
            {
                // Scans newest first: with 20 slots and cachePointer_ 3, i = 0, 1, 2 and 3 read
                // slots 2, 1, 0 and 19.
                TextLayout lay = cache_[(cachePointer_ - 1 - i + cache_.Length) % (cache_.Length)];
                if (lay == null)
                {
                    continue;
                }
                // Every layout input must match exactly, including the float bounds and the scale.
                // The font size comes from font_, which SetText keeps at the requested size.
                if (lay.textHashCode_ == textHash && lay.text_.Length == text.Length &&
                    lay.text_.Equals(text) && lay.width_ == w && lay.height_ == h &&
                    lay.color_ == color && lay.lineSpace_ == lineSpace && lay.anchor_ == anchor &&
                    lay.font_.GetSize() == font && lay.scaleRatio_ == scaleRatio)
                {
                    return lay;
                }
            }
            return null;
        }

        /// <summary>
		/// テキストレイアウト用のキャッシュにレイアウトを登録する
		/// </summary>
		/// <param name="lay">レイアウト</param>
		private static void AddCache(TextLayout lay)
        {
            // Ring buffer: the entry being overwritten is disposed, the pointer wraps, and
            // cacheNum_ saturates at the array length.
            if (cache_[cachePointer_] != null)
            {
                cache_[cachePointer_].Dispose();
            }
            cache_[cachePointer_] = lay;
            cachePointer_ = (cachePointer_ + 1) % cache_.Length;
            cacheNum_++;
            if (cacheNum_ > cache_.Length)
            {
                cacheNum_ = cache_.Length;
            }
        }

        /// <summary>
        /// テキスト幅を返す。
        /// 複数行の場合は最も長い行の幅を返す。
        /// </summary>
        public int GetTextWidth()
        {
            // Rounds up most fractional widths: 120.2 gives 121, while 120.05 gives 120.
            return (int)(textWidth_ + 0.9f);
        }
        /// <summary>
        /// テキスト幅を返す。
        /// 複数行の場合は最も長い行の幅を返す。
        /// </summary>
        public float GetTextWidthF()
        {
            return textWidth_;
        }

        /// <summary>
        /// スケールを設定する
        /// </summary>
        public void SetGraphicsScale(float scaleRatio)
        {
            // Only stores the value. Draw compares it with the graphics scale, and _makeTextBlocks
            // applies it to the working font.
            scaleRatio_ = scaleRatio;
        }

        //2015/03/02 80%場ね対応-フォント縮小チェック------------->Start
        /// <summary>
        /// 描画用フォントサイズを返す
        /// 有効なフォントデータが無い場合は-1を返す
        /// </summary>
        /// <returns>The rendering font size.</returns>
        public int GetRenderingFontSize()
        {
            if (0 < textBlocks_.Length)
            {
                // Returns the first block's font height, which reflects any auto shrinking.
                return textBlocks_[0].font_.GetHeight();
            }
            return -1;
        }

        /// <summary>
        /// 描画用横幅を返す
        /// </summary>
        /// <returns>The rendering width integer.</returns>
        public int GetRenderingWidth()
        {
            // Truncated bound; -1 means unbounded.
            return (int)width_;
        }

        /// <summary>
        /// 描画用高さを返す
        /// </summary>
        /// <returns>The rendering height integer.</returns>
        public int GetRenderingHeight()
        {
            return (int)height_;
        }

        /// <summary>
        /// 描画用横幅を返す
        /// </summary>
        /// <returns>The rendering with float.</returns>
        public float GetRenderingWidthF()
        {
            return width_;
        }

        /// <summary>
        /// 描画用高さを返す
        /// </summary>
        /// <returns>The rendering height float.</returns>
        public float GetRenderingHeightF()
        {
            return height_;
        }

        /// <summary>
        /// 縮小チェック情報初期化
        /// </summary>
        /// <param name="size">チェックするフォントサイズ。-1指定時は現在のフォントサイズ</param>
        public void SetTextCheckSize(int size = -1)
        {
            // The value is stored only when Config.DEBUG is set, so otherwise the red shrink
            // outline in Draw never appears.
            if (Config.DEBUG)
            {
                textCheckSize_ = size;
            }
        }
        //2015/03/02 80%場ね対応-フォント縮小チェック-------------<End

        /// <summary>
        /// 表示領域を可視化する。
        /// </summary>
        /// <param name="visible">可視化フラグ</param>
        public static void SetRenderRectVisible(bool visible)
        {
            // Applies to every layout at once.
            renderRectVisible_ = visible;
        }

        /// <summary>
        /// 表示領域を可視化フラグを取得する。
        /// </summary>
        public static bool GetRenderRectVisible()
        {
            return renderRectVisible_;
        }
    }
}
