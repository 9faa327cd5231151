using System.Collections.Generic;

namespace bririlin.unity.ui
{
	/// <summary>
	/// フォント。全角は高さと同じ幅、半角はその半分の幅で数えます.
	/// </summary>
	public class Font : System.IDisposable
	{
		/** 要求されたフォント倍率 (%) */
		public static int requestFontScale_ = 100;
		/** 文字列の自動レイアウト (タグ解釈) を止める */
		public static bool LT_DISABLE_TEXTLAYOUT;

		/* 言語パックの文字倍率 (%) と縦のずれ、ローカライズ設定の積み上げ、ロック数 */
		private static int scale_ = 100;
		internal static float offset_;
		private static Stack<bool> localize_ = new Stack<bool>();
		private static int lock_;
		private static UnityEngine.Font font_;

		private int size_ = 12;
		private int style_;

		public Font()
		{
		}

		public Font(int size)
		{
			size_ = size;
		}

		public Font(Font font)
		{
			size_ = font.size_;
			style_ = font.style_;
		}

		/** 描画に使うエンジンのフォント */
		public UnityEngine.Font GetFont()
		{
			if (font_ == null) {
				font_ = new UnityEngine.Font();
			}
			return font_;
		}

		/// <summary>
		/// 大きさを設定します。direct でなければ要求倍率を掛けます.
		/// </summary>
		public void SetSize(int size, bool direct = false)
		{
			size_ = direct ? size : size * requestFontScale_ / 100;
		}

		public int GetSize()
		{
			return size_;
		}

		public void SetStyle(int style)
		{
			style_ = style;
		}

		public int GetStyle()
		{
			return style_;
		}

		public int GetHeight()
		{
			return size_;
		}

		/** 全角1文字の幅 */
		public int GetWidth()
		{
			return size_;
		}

		public int StringWidth(string text)
		{
			return (int)(StringWidthF(text) + 0.5f);
		}

		/** 書式の大きさ指定があればその大きさでの幅 */
		public int StringWidth(TextFormat format, string text)
		{
			return format != null && format.GetFont() != -1 ? new Font(format.GetFont()).StringWidth(text) : StringWidth(text);
		}

		public float StringWidthF(string text)
		{
			float w = 0;
			foreach (char c in text) {
				w += (c < 0x100 || (c >= 0xff61 && c <= 0xff9f)) ? size_ / 2f : size_;
			}
			return w;
		}

		/** 表示倍率に合わせて、拡大後に整数の大きさになるよう調整します */
		public void AdjustFontSize(float scaleRatio)
		{
			size_ = (int)((int)(size_ * scaleRatio / 100 + 0.5f) * 100 / scaleRatio + 0.5f);
		}

		public void Draw(Graphics g, string text, float x, float y)
		{
			g.PushFont(this);
			Graphics.PushAutoTextLayout(false);
			g.DrawString(text, x, y, 17);
			Graphics.PopAutoTextLayout();
			g.PopFont();
		}

		/** エンジンのフォントは共有なので解放するものはない */
		public void Dispose()
		{
		}

		/* ---- 言語パックの文字倍率 ---- */

		public static void SetScale(int scale)
		{
			scale_ = scale;
		}

		public static void SetOffset(float offset)
		{
			offset_ = offset;
		}

		public static void PushLocalizeSetting(bool enable)
		{
			localize_.Push(enable);
		}

		public static void PopLocalizeSetting()
		{
			localize_.Pop();
		}

		public static void LockLocalizeSetting()
		{
			lock_++;
		}

		public static void UnlockLocalizeSetting()
		{
			lock_--;
		}

		/** 言語パックの倍率を掛ける必要があるか */
		public bool IsNeedLocalizeScale()
		{
			return scale_ != 100 && lock_ == 0 && (localize_.Count == 0 || localize_.Peek());
		}

		/** 言語パックの倍率を掛けた大きさ */
		public int GetLocalizeScale()
		{
			return size_ * scale_ / 100;
		}
	}
}
