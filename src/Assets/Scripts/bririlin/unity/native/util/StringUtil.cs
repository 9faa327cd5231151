/*
 * Serializes string arrays of one, two or three dimensions into a single string and parses them
 * back. Each element is quoted and has separator and backslash characters prefixed with a
 * backslash, and levels are joined with ',', then '&', then '@'. Parsing splits the outer level
 * with Split, which steps over escaped characters, then recurses into the inner separators, and
 * finally Unescape strips the quotes and backslashes.
 */
using System;
using System.Collections.Generic;

namespace bririlin.unity.native.util {
    /// <summary>
    /// 文字列操作に関する便利クラス
    /// </summary>
    public static class StringUtil {
        // =============
        // ●　エスケープ
        // =============

        /// <summary> エスケープする文字列 </summary>
        private const string ESCAPES = ",&@\\";

        /// <summary> str をエスケープ </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Escape(string str) {
            // null は空文字列に変換
            if (str == null)
                return string.Empty;

            // Null becomes an unquoted empty string above, while a real empty string becomes two
            // quote characters; Unescape turns the first back into null and the second into an
            // empty string.
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(str.Length);

            // 文字単位でエスケープ
            for (int i = 0; i < str.Length; i++) {
                char c = str[i];
                // Example: the element a,b is written as "a\,b" with its surrounding quotes, so
                // its comma is never a split point.
                if (ESCAPES.IndexOf(c) != -1)
                    buffer.Append('\\');
                buffer.Append(c);
            }
            // "" で囲む
            return '\"' + buffer.ToString() + '\"';
        }

        /// <summary> エスケープ文字列を解除 </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Unescape(string str) {
            // 空は null
            if (str.Length == 0)
                return null;

            // Expects Escape's form: the loop bounds skip the first and last characters (the
            // quotes), and an empty input means the element was null.
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(str.Length);

            // 文字単位でアンエスケープ
            for (int i = 1; i < str.Length - 1; i++) {
                char c = str[i];
                // In Escape's output a listed character here can only be an escape prefix, so the
                // next character is taken literally; "a\,b" yields a,b.
                if (ESCAPES.IndexOf(c) != -1)
                    c = str[++i];
                buffer.Append(c);
            }
            return buffer.ToString();
        }

        /// <summary> src を sep で分割 (escape を気にする) </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private static string[] Split(string src, char sep) {
            // Escaped characters stay inside the pieces, to be removed later by Unescape or
            // handled by a deeper split.
            List<string> lst = new List<string>();

            int i;
            int st = 0;
            for (i = 0; i < src.Length; i++) {
                char c = src[i];
                // A backslash skips the following character, so an escaped separator never ends a
                // piece.
                if (c == '\\')
                    i++;
                else if (c == sep) {
                    lst.Add(src.Substring(st, i - st));
                    st = i + 1;
                }
            }
            // st never exceeds src.Length, so the last piece is always added, even when empty:
            // "x,y," gives x, y and an empty string, and an empty src gives one empty piece.
            if (st <= src.Length)
                lst.Add(src.Substring(st));

            string[] ary = new string[lst.Count];
            for (i = 0; i < ary.Length; i++)
                ary[i] = lst[i];
            return ary;
        }

        /// <summary> 文字列配列をシリアライズ </summary>
        /// <param name="ary"></param>
        /// <returns></returns>
        public static string GetString(string[] ary) {
            // An empty array gives an empty string, which GetStrArray reads back as one null
            // element rather than an empty array.
            if (ary == null)
                return null;

            System.Text.StringBuilder buffer = new System.Text.StringBuilder();
            for (int i = 0; i < ary.Length; i++) {
                if (i != 0)
                    buffer.Append(',');
                buffer.Append(Escape(ary[i]));
            }
            return buffer.ToString();
        }

        /// <summary> str[n][] の２次元配列をシリアライズ </summary>
        /// <param name="ary"></param>
        /// <returns></returns>
        public static string GetString(string[][] ary) {
            if (ary == null)
                return null;

            System.Text.StringBuilder buffer = new System.Text.StringBuilder();
            for (int i = 0; i < ary.Length; i++) {
                if (i != 0)
                    buffer.Append(',');
                // Inner elements are joined with '&'; their own commas are escaped, so the outer
                // ',' split stays correct.
                for (int j = 0; j < ary[i].Length; j++) {
                    if (j != 0)
                        buffer.Append('&');
                    buffer.Append(Escape(ary[i][j]));
                }
            }
            return buffer.ToString();
        }

        /// <summary> str[n][][] の３次元配列をシリアライズ </summary>
        /// <param name="ary"></param>
        /// <returns></returns>
        public static string GetString(string[][][] ary) {
            if (ary == null)
                return null;

            System.Text.StringBuilder buffer = new System.Text.StringBuilder();
            for (int i = 0; i < ary.Length; i++) {
                if (i != 0)
                    buffer.Append(',');
                for (int j = 0; j < ary[i].Length; j++) {
                    if (j != 0)
                        buffer.Append('&');
                    // The innermost level uses '@', so parsing splits on ',', '&', '@' in that
                    // order.
                    for (int k = 0; k < ary[i][j].Length; k++) {
                        if (k != 0)
                            buffer.Append('@');
                        buffer.Append(Escape(ary[i][j][k]));
                    }
                }
            }
            return buffer.ToString();
        }

        /// <summary> 文字列配列をアンシリアライズ </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string[] GetStrArray(string src) {
            if (src == null)
                return null;

            string[] parts = Split(src, ',');
            string[] ary = new string[parts.Length];
            for (int i = 0; i < ary.Length; i++)
                ary[i] = Unescape(parts[i]);
            return ary;
        }

        /// <summary> ２次元の文字列配列をアンシリアライズ </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string[][] GetStrArray2(string src) {
            if (src == null)
                return null;

            // Only the ',' level is split here; the private overload splits each row on '&' and
            // unescapes it.
            string[] ary = Split(src, ',');
            string[][] ary2 = new string[ary.Length][];
            for (int i = 0; i < ary2.Length; i++)
                ary2[i] = GetStrArray(ary[i], '&');
            return ary2;
        }

        /// <summary> ３次元の文字列配列をアンシリアライズ </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string[][][] GetStrArray3(string src) {
            if (src == null)
                return null;

            string[] ary = Split(src, ',');
            string[][][] ary3 = new string[ary.Length][][];
            for (int i = 0; i < ary3.Length; i++)
                ary3[i] = GetStrArray2(ary[i], '&', '@');
            return ary3;
        }

        /// <summary> sep で区切られた文字列配列をアンシリアライズ </summary>
        private static string[] GetStrArray(string src, char sep) {
            // Works like the public one-dimensional parser, but with a caller-chosen separator for
            // the inner levels.
            string[] parts = Split(src, sep);
            string[] ary = new string[parts.Length];
            for (int i = 0; i < ary.Length; i++)
                ary[i] = Unescape(parts[i]);
            return ary;
        }

        /// <summary> sep1, sep2 で区切られた２次元の文字列配列をアンシリアライズ </summary>
        private static string[][] GetStrArray2(string src, char sep1, char sep2) {
            string[] ary = Split(src, sep1);
            string[][] ary2 = new string[ary.Length][];
            for (int i = 0; i < ary2.Length; i++)
                ary2[i] = GetStrArray(ary[i], sep2);
            return ary2;
        }
    }
}
