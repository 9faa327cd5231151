/*
 * Parses a comma-separated format of font, x, y and anchor, then applies it to the values a caller
 * supplies, leaving a value unchanged when its field was missing. X and y are stored as an
 * operation code plus the value times ten, and GetXY replays that operation on a base coordinate.
 * Create reuses one static instance and re-parses it on each call, so an instance it returned
 * earlier changes with the next Create, while the constructors build independent instances.
 */
using System;
using java.lang;
using java.util;
using bririlin.unity.util;
using bririlin.common.cfg;
using UnityEngine;

namespace bririlin.unity.ui
{
	public class TextFormat
	{
		//--------------------------------------------
		/** インスタンス */
		protected static TextFormat textFormat_;

		//--------------------------------------------
		/** フォント */
		protected int font_;
		/** X座標 */
		protected int[] x_;
		/** Y座標 */
		protected int[] y_;
		/** 基準点 */
		protected int anchor_;

		public TextFormat() {
			Init(null);
		}

		public TextFormat(String format) {
			Init(format);
		}

		public static TextFormat Create(String format) {
			if (textFormat_ == null) {
				textFormat_ = new TextFormat();
			}
			textFormat_.Init(format);
			return textFormat_;
		}

		//------------------------------------------------
		// 初期化
		//------------------------------------------------
		private void Init(String format)
		{
			// Markers for fields that were not given: GetFont then returns -1, and the other
			// getters return the caller's value.
			font_ = -1;
			x_ = null;
			y_ = null;
			anchor_ = -1;

			if (format == null) {
				return;
			}
			String[] array = StringUtil.Split(format, ",");
			// Fields are positional and blank ones are skipped: "12,,+5" sets only font 12 and y
			// +5. Fields after the fourth are ignored.
			for (int i = 0; i < array.Length; i++) {
				String str = array[i].Trim();
				if (StringEx.Length(str) == 0) {
					continue;
				}
				if (i == 0) {
					font_ = JInteger.ParseInt(str);
				} else if (i == 1 || i == 2) {
					// A leading + - * / selects operation code 1 to 4 and is removed. Any other
					// first character leaves code 0, an absolute coordinate.
					char c = StringEx.CharAt(str, 0);
					switch (c) {
					case '+':
					case '-':
					case '*':
					case '/':
						str = str.Substring(1);
						break;
					}
					// The value is scaled by ten and truncated, so one decimal survives: "+2.5"
					// stores {1, 25} and GetX(100) returns 102.5, while "*1.55" stores 15, which
					// is 1.5.
					int n = (int)(JFloat.ParseFloat(str) * 10f);
					int[] temp = new int[2];
					if (c == '+') {
						temp[0] = 1;
					} else if (c == '-') {
						temp[0] = 2;
					} else if (c == '*') {
						temp[0] = 3;
					} else if (c == '/') {
						temp[0] = 4;
					}
					temp[1] = n;
					if (i == 1) {
						x_ = temp;
					} else {
						y_ = temp;
					}
				} else if (i == 3) {
					anchor_ = JInteger.ParseInt(str);
				}
			}
		}

		//------------------------------------------------
		/** フォントを取得 */
		public int GetFont()
		{
			return font_;
		}

		//------------------------------------------------
		/** X座標を取得 */
		public float GetX(float x)
		{
			return GetXY(x, x_);
		}

		//------------------------------------------------
		/** Y座標を取得 */
		public float GetY(float y)
		{
			return GetXY(y, y_);
		}

		//------------------------------------------------
		// X、Y座標を取得
		//------------------------------------------------
		private float GetXY(float basis, int[] elem)
		{
			if (elem == null) {
				return basis;
			}
			float n = elem[1] / 10.0f;
			if (elem[0] == 0) {
				// Code 0 makes the stored value replace the base.
				return n;
			}
			if (elem[0] == 1) {
				return basis + n;
			}
			if (elem[0] == 2) {
				return basis - n;
			}
			if (elem[0] == 3) {
				return basis * n;
			}
			// Code 4, and any code not matched above, divides.
			return basis / n;
		}

		//------------------------------------------------
		/** 基準点を取得 */
		public int GetAnchor(int anchor)
		{
			// -1 means no anchor was given, so the caller's anchor passes through.
			if (anchor_ == -1) {
				return anchor;
			}
			// For each bit group, mask 7 and mask 112, that BitUtil.Check reports for anchor_, the
			// caller's bits in that group are cleared so anchor_'s bits replace them rather than
			// mix with them; the caller's other bits are kept.
			if (BitUtil.Check(anchor_, 7)) {
				anchor = BitUtil.Off(anchor, 7);
			}
			if (BitUtil.Check(anchor_, 112)) {
				anchor = BitUtil.Off(anchor, 112);
			}
			return anchor | anchor_;
		}
	}
}
