/*
 * Static text helpers for substituting numbered placeholders, replacing and splitting strings,
 * joining values, decoding backslash escapes, padding to a byte width, loading lines from streams
 * and guessing a byte array's character encoding. Split does the parsing for Replace(value, args),
 * SplitIntegers and LoadStringArray, and calls Escape on each piece when escape handling is on.
 * GetString decodes with whatever GetCode reports. GetCode tries plain decodings first, then
 * byte-pattern checks, then a score comparison. No state is kept between calls.
 */
using System;
using System.Text;

namespace bririlin.unity.util
{
    /// <summary>
    /// 文字列操作のユーティリティ。
    /// </summary>
    public class StringUtil
    {
        /// <summary>
        /// Private so the class cannot be instantiated; every member is static.
        /// </summary>
        private StringUtil()
        {
        }

        /// <summary>
        /// value 中の「&lt;n&gt;」を、タブ区切りの args の n 番目の要素（翻訳済み）に置き換える。
        /// </summary>
        public static String Replace(String value, String args)
        {
            // Arguments are split on tabs without trimming, so surrounding spaces are kept; e.g.
            // args "x\ty" puts the translation of "x" at <0> and that of "y" at <1>.
            String[] items = Split(args, "\t", false, false, false);
            for (int i = 0; i < items.Length; i++)
            {
                // Placeholders are replaced in index order, so text inserted for <0> that itself
                // contains "<1>" is substituted again on the next pass.
                value = Replace(value, "<" + i + ">", Language.TranslateText(items[i], false));
            }
            return value;
        }

        /// <summary>
        /// value 中の oldStr をすべて newStr に置き換える。
        /// </summary>
        public static String Replace(String value, String oldStr, String newStr)
        {
            int index;
            int start = 0;
            // An empty oldStr stops the loop at once, so value comes back unchanged.
            while (java.lang.StringEx.Length(oldStr) > 0 && (index = value.IndexOf(oldStr, start, StringComparison.Ordinal)) != -1)
            {
                value = java.lang.StringEx.SubstringJ(value, 0, index) + newStr
                    + java.lang.StringEx.SubstringJ(value, index + java.lang.StringEx.Length(oldStr));
                // The search resumes after the inserted text, so it is never rescanned; e.g.
                // replacing "a" with "aa" in "aa" gives "aaaa" and stops.
                start = index + (newStr == null ? 0 : java.lang.StringEx.Length(newStr));
            }
            return value;
        }

        public static String[] Split(String value, String sep)
        {
            // Defaults: trim each piece, keep empty pieces, no escape handling.
            return Split(value, sep, true, false, false);
        }

        public static String[] Split(String value, String sep, bool zeroSkip)
        {
            return Split(value, sep, true, zeroSkip, false);
        }

        /// <summary>
        /// 文字列を区切り文字で分割する。
        /// </summary>
        /// <param name="text">分割する文字列</param>
        /// <param name="sep">区切り文字</param>
        /// <param name="trim">各要素の前後の空白・制御文字を取り除くか</param>
        /// <param name="excludeZeroLength">長さ0の要素を除外するか</param>
        /// <param name="escape">「\」による区切り文字のエスケープを有効にするか</param>
        public static String[] Split(String text, String sep, bool trim, bool excludeZeroLength, bool escape)
        {
            // Null or empty input gives an empty array, not one empty element.
            if (text == null || java.lang.StringEx.Length(text) == 0)
            {
                return new String[0];
            }

            FastVector parts = new FastVector();
            int start = 0;
            String current = "";
            // Each pass finishes one piece, and the pass that finds no further separator takes the
            // rest of the text and ends the loop. So n separators give n+1 pieces before
            // filtering; e.g. "a,,b," gives "a", "", "b", "".
            while (true)
            {
                int found = text.IndexOf(sep, start);
                if (found == -1)
                {
                    current += text.Substring(start);
                }
                else
                {
                    if (escape)
                    {
                        // 直前の「\」が奇数個ならエスケープされた区切り文字
                        bool separated = true;
                        // Counts the backslashes just before the separator, and an odd count
                        // leaves separated false. E.g. a\,b,c split on "," with escape on gives
                        // "a,b" and "c".
                        for (int k = found - 1; k >= start; k--)
                        {
                            if (java.lang.StringEx.CharAt(text, k) != '\\') break;
                            separated = !separated;
                        }
                        if (!separated)
                        {
                            // One backslash is dropped and the separator is kept as text. The
                            // piece continues, and start moves past the separator.
                            current = current + java.lang.StringEx.SubstringJ(text, start, found - 1) + sep;
                            start = found + java.lang.StringEx.Length(sep);
                            continue;
                        }
                    }
                    current += java.lang.StringEx.SubstringJ(text, start, found);
                    start = found + java.lang.StringEx.Length(sep);
                }

                if (escape)
                {
                    // Escape runs on the finished piece, so pairs such as \\ and \t are decoded
                    // after splitting.
                    current = Escape(current);
                }
                if (trim)
                {
                    // Removes every character at or below ' ' (spaces and control characters) from
                    // both ends; an all-blank piece becomes empty.
                    int first = 0;
                    while (first < current.Length && current[first] <= ' ') first++;
                    int last = current.Length - 1;
                    while (last >= 0 && current[last] <= ' ') last--;
                    current = (last < first) ? "" : current.Substring(first, last - first + 1);
                }
                if (!excludeZeroLength || java.lang.StringEx.Length(current) > 0)
                {
                    parts.AddElement(current);
                }
                current = "";
                if (found == -1)
                {
                    break;
                }
            }

            String[] result = new String[parts.Size()];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (String)parts.ElementAt(i);
            }
            return result;
        }

        /// <summary>
        /// 引数（配列は展開する）を区切り文字で連結する。
        /// </summary>
        public static String Join(String sep, params object[] args)
        {
            StringBuilder sb = new StringBuilder();
            Join(sb, sep, args);
            // The inner Join writes a separator before every element, so the first sep's length is
            // cut off. E.g. Join(",", 1, new[]{2,3}, null) builds ",1,2,3," and returns "1,2,3,".
            return sb.ToString().Substring(Math.Min(sb.Length, sep == null ? 0 : sep.Length));
        }

        private static void Join(StringBuilder sb, String sep, params object[] args)
        {
            foreach (object arg in args)
            {
                // Arrays, nested ones included, are flattened by recursing one element at a time.
                // A null argument still adds a separator, which gives an empty element.
                if (arg != null && arg.GetType().IsArray)
                {
                    Array array = (Array)arg;
                    for (int i = 0; i < array.Length; i++)
                    {
                        Join(sb, sep, new object[] { array.GetValue(i) });
                    }
                }
                else
                {
                    if (sep != null)
                    {
                        sb.Append(sep);
                    }
                    if (arg != null)
                    {
                        sb.Append(arg);
                    }
                }
            }
        }

        /// <summary>
        /// 「\\」「\t」「\n」のエスケープを元の文字に戻す。
        /// </summary>
        public static String Escape(String text)
        {
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            while (pos < java.lang.StringEx.Length(text))
            {
                // Copies the text up to the next backslash, then decodes the pair that backslash
                // starts. A backslash followed by any other character is dropped together with
                // that character, e.g. a\xb becomes "ab". A backslash at the very end is dropped
                // as well.
                int backslash = text.IndexOf('\\', pos);
                if (backslash == -1)
                {
                    sb.Append(text.Substring(pos));
                    break;
                }
                sb.Append(java.lang.StringEx.SubstringJ(text, pos, backslash));
                if (backslash + 1 < java.lang.StringEx.Length(text))
                {
                    char next = java.lang.StringEx.CharAt(text, backslash + 1);
                    if (next == '\\') sb.Append('\\');
                    else if (next == 't') sb.Append('\t');
                    else if (next == 'n') sb.Append('\n');
                }
                pos = backslash + 2;
            }
            return sb.ToString();
        }

        public static String FormatString(String value, int len)
        {
            return FormatString(value, len, ' ', false);
        }

        public static String FormatString(String value, int len, char padding)
        {
            return FormatString(value, len, padding, false);
        }

        /// <summary>
        /// バイト数が len になるまで padding で埋める。
        /// </summary>
        /// <param name="left">true:右側を埋める（左寄せ）、false:左側を埋める</param>
        public static String FormatString(String value, int len, char padding, bool left)
        {
            // Width is counted in bytes from StringEx.GetBytes, not in characters; e.g. "ab" with
            // len 5 and ' ' gives "   ab". If value already has len bytes or more, no padding is
            // added and nothing is cut.
            String pad = "";
            int paddingBytes = java.lang.StringEx.GetBytes(java.lang.JString.ValueOf(padding)).Length;
            int shortage = len - java.lang.StringEx.GetBytes(value).Length;
            // filled grows by the padding character's byte width. So with a two-byte padding
            // character and a shortage of 3, two characters (4 bytes) are added.
            for (int filled = 0; filled < shortage; filled += paddingBytes)
            {
                pad += padding;
            }
            return left ? value + pad : pad + value;
        }

        public static String[] LoadStringArray(JarInflater jar, String fileName)
        {
            return LoadStringArray(jar, fileName, false);
        }

        public static String[] LoadStringArray(JarInflater jar, String fileName, bool zeroSkip)
        {
            java.io.InputStream stream = null;
            try
            {
                // A missing entry gives null rather than an empty array, and the stream is closed
                // in finally whether reading succeeds or throws.
                stream = jar.GetInputStream(fileName);
                if (stream == null)
                {
                    return null;
                }
                return LoadStringArray(stream, zeroSkip);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        public static String[] LoadStringArray(java.io.InputStream stream)
        {
            return LoadStringArray(stream, false);
        }

        public static String[] LoadStringArray(java.io.InputStream stream, bool zeroSkip)
        {
            byte[] data = StreamUtil.Read(stream);
            // Bytes are decoded with the one-argument JString.New and split on "\n" only, without
            // trimming, so lines keep any trailing "\r".
            return Split(java.lang.JString.New(data), "\n", false, zeroSkip, false);
        }

        /// <summary>
        /// 半角の英数記号を全角に変換する。
        /// </summary>
        public static String ToWideString(String text)
        {
            String result = "";
            for (int i = 0; i < java.lang.StringEx.Length(text); i++)
            {
                char c = java.lang.StringEx.CharAt(text, i);
                // Only characters from '!' to '~' are changed, by offsetting from 0xFF41, the
                // full-width 'a': 'a' becomes U+FF41 and 'b' U+FF42. All other characters are
                // copied as they are.
                if ('!' <= c && c <= '~')
                {
                    c = (char)(0xFF41 + (c - 'a'));
                }
                result += c;
            }
            return result;
        }

        public static int[] SplitIntegers(String src, String sep)
        {
            // Pieces are trimmed and empty ones dropped, so "1, 2,,3" split on "," gives {1, 2,
            // 3}.
            String[] items = Split(src, sep, true, true, false);
            int[] values = new int[items.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = java.lang.JInteger.ParseInt(items[i]);
            }
            return values;
        }

        /// <summary>
        /// 文字コードを判定して文字列に変換する。
        /// </summary>
        public static String GetString(byte[] bytes)
        {
            String code = GetCode(bytes);
            if (code != null)
            {
                try
                {
                    // A null code or an exception from decoding with the detected name falls
                    // through to the one-argument JString.New.
                    return java.lang.JString.New(bytes, code);
                }
                catch (Exception)
                {
                }
            }
            return java.lang.JString.New(bytes);
        }

        /// <summary>
        /// バイト列の文字コードを判定する。判定できない場合は null。
        /// </summary>
        public static String GetCode(byte[] bytes)
        {
            String[] candidates = { "UTF-8", "Shift_JIS" };
            // Empty input counts as UTF-8.
            if (bytes.Length == 0)
            {
                return candidates[0];
            }

            // 置換文字が出ずに変換できる文字コードを優先する
            foreach (String code in candidates)
            {
                // First pass: the first candidate, UTF-8 before Shift_JIS, whose decoding is
                // non-empty and has no U+FFFD replacement character wins at once. The heuristics
                // below run only when both candidates fail.
                String decoded = java.lang.JString.New(bytes, code);
                if (java.lang.StringEx.Length(decoded) == 0)
                {
                    continue;
                }
                bool broken = false;
                for (int i = 0; i < java.lang.StringEx.Length(decoded); i++)
                {
                    if (java.lang.StringEx.CharAt(decoded, i) == '\uFFFD')
                    {
                        broken = true;
                        break;
                    }
                }
                if (!broken)
                {
                    return code;
                }
            }

            int length = bytes.Length;

            // バイナリ判定
            bool binary = false;
            // Any byte at or below 0x06, or equal to 0x7F or 0xFF, marks the data as binary, which
            // gives null. A 0x00 followed by a byte at or below 0x7F instead returns "UTF-16" at
            // once, even after earlier binary bytes.
            for (int i = 0; i < length; i++)
            {
                int b = bytes[i] & 0xFF;
                if (b <= 0x06 || b == 0x7F || b == 0xFF)
                {
                    binary = true;
                    if (b == 0 && i < length - 1 && (bytes[i + 1] & 0xFF) <= 0x7F)
                    {
                        return "UTF-16";
                    }
                }
            }
            if (binary)
            {
                return null;
            }

            // ASCII 判定
            bool ascii = true;
            // With no 0x1B byte and no byte at or above 0x80, the data is reported as "ASCII".
            for (int i = 0; i < length; i++)
            {
                int b = bytes[i] & 0xFF;
                if (b == 0x1B || 0x80 <= b)
                {
                    ascii = false;
                    break;
                }
            }
            if (ascii)
            {
                return "ASCII";
            }

            // JIS のエスケープシーケンス判定
            for (int i = 0; i < length - 2; i++)
            {
                // Looks for a 0x1B byte followed by one of the listed two-, three- or five-byte
                // patterns. The bounds checks keep the longer patterns from reading past the end.
                int b1 = bytes[i] & 0xFF;
                int b2 = bytes[i + 1] & 0xFF;
                int b3 = bytes[i + 2] & 0xFF;
                if (b1 != 0x1B)
                {
                    continue;
                }
                if (b2 == 0x24 && (b3 == 0x40 || b3 == 0x42))
                {
                    return "JIS";
                }
                if (b2 == 0x28 && (b3 == 0x42 || b3 == 0x4A || b3 == 0x49))
                {
                    return "JIS";
                }
                if (i < length - 3)
                {
                    int b4 = bytes[i + 3] & 0xFF;
                    if (b2 == 0x24 && b3 == 0x28 && b4 == 0x44)
                    {
                        return "JIS";
                    }
                    if (i < length - 5 && b2 == 0x26 && b3 == 0x40 && b4 == 0x1B
                        && (bytes[i + 4] & 0xFF) == 0x24 && (bytes[i + 5] & 0xFF) == 0x42)
                    {
                        return "JIS";
                    }
                }
            }

            // Shift_JIS らしさ
            int sjisScore = 0;
            // Each byte pair that fits the Shift_JIS lead and trail ranges scores two points. The
            // trail byte is then skipped so it is not read again as a lead.
            for (int i = 0; i < length - 1; i++)
            {
                int b1 = bytes[i] & 0xFF;
                int b2 = bytes[i + 1] & 0xFF;
                if ((0x81 <= b1 && b1 <= 0x9F || 0xE0 <= b1 && b1 <= 0xFC)
                    && (0x40 <= b2 && b2 <= 0x7E || 0x80 <= b2 && b2 <= 0xFC))
                {
                    sjisScore += 2;
                    i++;
                }
            }

            // UTF-8 らしさ
            int utf8Score = 0;
            // Two-byte UTF-8 forms score 2 and three-byte forms score 3; longer forms are not
            // counted.
            for (int i = 0; i < length - 1; i++)
            {
                int b1 = bytes[i] & 0xFF;
                int b2 = bytes[i + 1] & 0xFF;
                if (0xC0 <= b1 && b1 <= 0xDF && 0x80 <= b2 && b2 <= 0xBF)
                {
                    utf8Score += 2;
                    i++;
                }
                else if (i < length - 2)
                {
                    int b3 = bytes[i + 2] & 0xFF;
                    if (0xE0 <= b1 && b1 <= 0xEF && 0x80 <= b2 && b2 <= 0xBF && 0x80 <= b3 && b3 <= 0xBF)
                    {
                        utf8Score += 3;
                        i += 2;
                    }
                }
            }

            // Scores are multiplied by 10 so the +1 from APPLI_TYPE decides only ties. E.g. both
            // scores 6 give 60 against 60; APPLI_TYPE 2 makes it 61 against 60, so UTF-8 is tried
            // first.
            int[] scores = { utf8Score * 10, sjisScore * 10 };
            String[] order = { "UTF-8", "Shift_JIS" };
            int appliType = bririlin.common.cfg.Config.APPLI_TYPE;
            if (appliType == 2 || appliType == 3)
            {
                scores[0]++;
            }
            else
            {
                scores[1]++;
            }
            // The order swaps only when Shift_JIS scores strictly higher.
            if (scores[0] < scores[1])
            {
                String tmp = order[0];
                order[0] = order[1];
                order[1] = tmp;
            }

            // Unlike the first pass, an empty decoding is accepted here. Null means neither
            // decoding was free of U+FFFD.
            foreach (String code in order)
            {
                String decoded = java.lang.JString.New(bytes, code);
                bool broken = false;
                for (int i = 0; i < java.lang.StringEx.Length(decoded); i++)
                {
                    if (java.lang.StringEx.CharAt(decoded, i) == '\uFFFD')
                    {
                        broken = true;
                        break;
                    }
                }
                if (!broken)
                {
                    return code;
                }
            }
            return null;
        }
    }
}
