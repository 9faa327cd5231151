using System.Collections.Generic;
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.graphics;
using Material = bririlin.unity.graphics.Material;

namespace bririlin.unity.ui
{
	/// <summary>加算色の合成方法.</summary>
	public enum BlendMode { Normal, Add }

	/// <summary>
	/// 描画処理。図形・画像・文字を MeshManager のメッシュへ積み、EndPaint() でエンジンへ出します.
	/// 座標は (ローカル行列 → 原点 → 画面行列 [拡大率と描画領域]) の順に変換され、クリップと描画領域はその画面座標で掛かります.
	/// アンカーは 左1 中央2 右4 / 上16 中央32 下64 です.
	/// </summary>
	public class Graphics
	{
		public const int BRIRILIN_NORMAL = 0, ADD = 1, SUB = 2;
		public const int ALPHA_MAX = 255;
		public const BlendMode BLEND_NORMAL = BlendMode.Normal, BLEND_COLOR = BlendMode.Add;
		public const int POS_HORZ_CENTER = 2, POS_HORZ_RIGHT = 4;
		public const int POSITION_CENTER = 16 | 2, POSITION_RIGHT = 16 | 4;

		/** 半透明を前後に描き分けるときの描画段 */
		public class StageData
		{
			public const int OPAQUE = 0, TRANS = 1;
		}

		/** 描画中の Graphics */
		public static Graphics current_;

		/** 描画先イメージ (画面なら null) */
		public Image render_;
		public Offscreen offscreen_;
		private MeshManager meshMan_;
		/** この描画の間に中断している描画 (オフスクリーン描画中の画面など) */
		private Graphics previous_;

		public int renderOperator_ = BRIRILIN_NORMAL, renderSrcRatio_ = ALPHA_MAX, renderDstRatio_;
		public BlendMode blendMode_ = BLEND_NORMAL;
		public Color blendColor_;
		public bool clipEnable_, setFigureClip_, isFigureClipMask_;
		public bool fontScaleOffsetEnable_ = true;

		private Color color_ = new Color(0, 0, 0, 1);
		private Font font_ = new Font();
		private Matrix screen_ = new Matrix(), local_ = new Matrix();
		private float scale_ = 100, ox_, oy_, lx_, ly_;
		private int[] renderRect_;
		private float[] clip_ = new float[4], clipLocal_ = new float[4], imageClip_;
		private int flipMode_;
		private bool linearFilter_;
		private static bool autoTextLayout_;
		private static Stack<bool> autoTextLayoutStack_ = new Stack<bool>();
		private int depth_;
		private Stack<object> stack_ = new Stack<object>();

		/** 画面へ描画する Graphics */
		public Graphics()
		{
			meshMan_ = new MeshManager(this);
		}

		/** イメージへ描画する Graphics */
		public Graphics(Image image, Camera camera)
		{
			render_ = image;
			meshMan_ = new MeshManager(this);
			BeginPaint();
		}

		/** オフスクリーンのイメージへ描画する Graphics */
		public Graphics(Image image, Offscreen offscreen)
		{
			render_ = image;
			offscreen_ = offscreen;
			meshMan_ = new MeshManager(this, offscreen);
			BeginPaint();
		}

		public static Graphics GetCurrent()
		{
			return current_;
		}

		/* ---- 描画の開始と終了 ---- */

		public void BeginPaint()
		{
			if (current_ != this) {
				previous_ = current_;
			}
			current_ = this;
			ResetRender();
			meshMan_.BeginMesh();
		}

		public void EndPaint()
		{
			meshMan_.EndMesh();
			meshMan_.RenderMesh(Matrix4x4.identity);
			if (current_ == this) {
				current_ = previous_;
			}
		}

		/** 状態を初期値に戻します */
		public void ResetRender()
		{
			stack_.Clear();
			renderRect_ = null;
			scale_ = 100;
			screen_.Reset();
			local_.Reset();
			ox_ = oy_ = lx_ = ly_ = 0;
			clipEnable_ = false;
			imageClip_ = null;
			flipMode_ = 0;
			SetRenderMode();
		}

		public MeshManager GetMeshManager()
		{
			return meshMan_;
		}

		public bool IsGUI()
		{
			return render_ == null;
		}

		public bool IsRenderGUIMode()
		{
			return render_ == null;
		}

		public int GetDepthBits()
		{
			return 24;
		}

		public void SetDepth(int depth)
		{
			depth_ = depth;
			meshMan_.SetDepth(depth);
		}

		public int GetRenderQueue()
		{
			return depth_;
		}

		/** 深度等を消去します（描画の区切り） */
		public void GLClear(bool depth, bool color, bool stencil, int clearColor)
		{
			if (color) {
				SetColor(clearColor);
				FillRect(0, 0, TargetWidth(), TargetHeight());
			}
		}

		public void BeginGLRender(bool clip)
		{
			current_ = this;
		}

		public void EndGLRender(bool flush)
		{
		}

		/* ---- 色 ---- */

		public static int GetColorOfRGB(int r, int g, int b, int a = 255)
		{
			return (a << 24) | (r << 16) | (g << 8) | b;
		}

		public static Color ArgbToColor(int argb)
		{
			return new Color(((argb >> 16) & 0xff) / 255f, ((argb >> 8) & 0xff) / 255f, (argb & 0xff) / 255f, ((argb >> 24) & 0xff) / 255f);
		}

		public static Color RgbToColor(int rgb)
		{
			return ArgbToColor(rgb | (0xff << 24));
		}

		public static int ColorToArgb(Color c)
		{
			return GetColorOfRGB((int)(c.r * 255 + 0.5f), (int)(c.g * 255 + 0.5f), (int)(c.b * 255 + 0.5f), (int)(c.a * 255 + 0.5f));
		}

		public static int ColorToRgb(Color c)
		{
			return ColorToArgb(c) & 0xffffff;
		}

		/** 色を設定します (上位8ビットが 0 なら不透明) */
		public void SetColor(int color)
		{
			color_ = ((color >> 24) & 0xff) == 0 ? RgbToColor(color) : ArgbToColor(color);
		}

		public void SetColor(int r, int g, int b, int a = 255)
		{
			SetColor(GetColorOfRGB(r, g, b, a));
		}

		public int GetColor()
		{
			return ColorToArgb(color_);
		}

		/* ---- 描画モード ---- */

		public void SetRenderMode(int op = BRIRILIN_NORMAL, int src = ALPHA_MAX, int dst = 0)
		{
			renderOperator_ = op;
			renderSrcRatio_ = src;
			renderDstRatio_ = dst;
		}

		public void PushRenderMode(int op, int src, int dst)
		{
			stack_.Push(new int[] { renderOperator_, renderSrcRatio_, renderDstRatio_ });
			SetRenderMode(op, src, dst);
		}

		public void PopRenderMode()
		{
			int[] m = (int[])stack_.Pop();
			SetRenderMode(m[0], m[1], m[2]);
		}

		public int GetRenderModeOperator()
		{
			return renderOperator_;
		}

		public int GetRenderModeSrcRatio()
		{
			return renderSrcRatio_;
		}

		/** 0:なし 1:左右反転 2:上下反転 3:両方 */
		public void SetFlipMode(int mode)
		{
			flipMode_ = mode;
		}

		public void LinearFilter(bool enable)
		{
			linearFilter_ = enable;
		}

		public bool IsLinearFilter()
		{
			return linearFilter_;
		}

		/** 拡大時の輪郭強調 (線形補間で代用) */
		public void SetSharpnessEnable(bool enable, int level = 0, int width = 0, int height = 0)
		{
			linearFilter_ = enable;
		}

		/* ---- 座標変換 ---- */

		/** 描画領域 (画面上のサーフェス) */
		public void SetRenderRect(int x, int y, int width, int height)
		{
			renderRect_ = new int[] { x, y, width, height };
			Scale(scale_);
		}

		public void ClearRenderRect()
		{
			renderRect_ = null;
			Scale(scale_);
		}

		public int[] GetRenderRect()
		{
			return renderRect_ ?? new int[] { 0, 0, TargetWidth(), TargetHeight() };
		}

		/** 拡大率 (%) */
		public void Scale(float percent)
		{
			scale_ = percent;
			screen_.SetScale(percent / 100f, percent / 100f);
			if (renderRect_ != null) {
				screen_.PostTranslate(renderRect_[0], renderRect_[1]);
			}
		}

		public float GetScale()
		{
			return scale_;
		}

		/** 画面行列を置き換えます */
		public void SetMatrix(Matrix matrix)
		{
			screen_.Set(matrix);
		}

		public Matrix GetMatrix(Matrix matrix)
		{
			return (matrix ?? new Matrix()).Set(screen_);
		}

		public void PushMatrix()
		{
			stack_.Push(new Matrix(local_));
		}

		/** ローカル行列を積みます（後から積んだものほど先に掛かる） */
		public void PushMatrix(Matrix matrix)
		{
			PushMatrix();
			local_.PreConcat(matrix);
		}

		public void PopMatrix()
		{
			local_.Set((Matrix)stack_.Pop());
		}

		public bool CheckLocalMatrix()
		{
			return !local_.IsIdentity();
		}

		/** ローカル行列が描画位置を中心に掛かるよう、位置を原点側へ移します */
		public void BeginLocalCoordination(ref float x, ref float y)
		{
			lx_ = x;
			ly_ = y;
			x = y = 0;
		}

		public void BeginLocalCoordination(ref int x, ref int y)
		{
			float fx = x, fy = y;
			BeginLocalCoordination(ref fx, ref fy);
			x = y = 0;
		}

		public void EndLocalCoordination()
		{
			lx_ = ly_ = 0;
		}

		public void SetOrigin(float x, float y)
		{
			ox_ = x;
			oy_ = y;
		}

		public void PushOrigin(float x, float y, bool add)
		{
			stack_.Push(new float[] { ox_, oy_ });
			SetOrigin(add ? ox_ + x : x, add ? oy_ + y : y);
		}

		public void PopOrigin()
		{
			float[] o = (float[])stack_.Pop();
			SetOrigin(o[0], o[1]);
		}

		public int GetOriginX()
		{
			return (int)ox_;
		}

		public int GetOriginY()
		{
			return (int)oy_;
		}

		/** ローカル座標を描画先の座標 (左上原点) へ変換します */
		private void Transform(float x, float y, out float sx, out float sy)
		{
			local_.MapPoints(ref x, ref y);
			sx = x + ox_ + lx_;
			sy = y + oy_ + ly_;
			screen_.MapPoints(ref sx, ref sy);
		}

		public RectangleF GetTransRectGUI(float x, float y, float w, float h, RectangleF rect)
		{
			float x0, y0, x1, y1;
			Transform(x, y, out x0, out y0);
			Transform(x + w, y + h, out x1, out y1);
			return (rect ?? new RectangleF()).Set(System.MathF.Min(x0, x1), System.MathF.Min(y0, y1), System.MathF.Max(x0, x1), System.MathF.Max(y0, y1));
		}

		/* ---- クリップ ---- */

		public void SetClip(float x, float y, float w, float h)
		{
			clipEnable_ = true;
			clipLocal_ = new float[] { x + ox_, y + oy_, w, h };
			RectangleF r = GetTransRectGUI(x, y, w, h, null);
			clip_ = new float[] { r.left, r.top, r.right, r.bottom };
		}

		/** クリップを積みます (intersect:今のクリップと重ねる) */
		public void ClipRect(float x, float y, float w, float h, bool intersect)
		{
			stack_.Push(new object[] { clipEnable_, clip_, clipLocal_ });
			float[] old = intersect && clipEnable_ ? clip_ : null;
			SetClip(x, y, w, h);
			clip_ = Intersect(old, clip_);
		}

		public void PopClip()
		{
			object[] c = (object[])stack_.Pop();
			clipEnable_ = (bool)c[0];
			clip_ = (float[])c[1];
			clipLocal_ = (float[])c[2];
		}

		public void ClearClip()
		{
			clipEnable_ = false;
		}

		public bool IsClipEnable()
		{
			return clipEnable_;
		}

		/** 今の原点から見たクリップ (x, y, w, h) */
		public int[] GetClip()
		{
			if (!clipEnable_) {
				return null;
			}
			return new int[] { (int)(clipLocal_[0] - ox_), (int)(clipLocal_[1] - oy_), (int)clipLocal_[2], (int)clipLocal_[3] };
		}

		/** 画像だけに掛かるクリップ */
		public void PushImageClip(float x, float y, float w, float h)
		{
			stack_.Push(imageClip_);
			imageClip_ = new float[] { x, y, w, h };
		}

		public void PopImageClip()
		{
			imageClip_ = (float[])stack_.Pop();
		}

		public float[] GetImageClip()
		{
			return imageClip_;
		}

		/* ---- 図形 ---- */

		public void FillRect(float x, float y, float w, float h)
		{
			Quad(null, x, y, w, h, 0, 0, 1, 1);
		}

		public void DrawRect(float x, float y, float w, float h)
		{
			FillRect(x, y, w + 1, 1);
			FillRect(x, y + h, w + 1, 1);
			FillRect(x, y + 1, 1, h - 1);
			FillRect(x + w, y + 1, 1, h - 1);
		}

		/** 幅・高さちょうどの枠 */
		public void DrawRect2(float x, float y, float w, float h)
		{
			DrawRect(x, y, w - 1, h - 1);
		}

		public void FillRoundRect(float x, float y, float w, float h, float r)
		{
			FillRect(x + r, y, w - r * 2, h);
			FillRect(x, y + r, r, h - r * 2);
			FillRect(x + w - r, y + r, r, h - r * 2);
		}

		/** 線 (太さ width、両端を含む) を細長い四角形で描きます */
		public void DrawLine(float x1, float y1, float x2, float y2, float width = 1)
		{
			if (x1 == x2 || y1 == y2) {
				FillRect(System.MathF.Min(x1, x2), System.MathF.Min(y1, y2), System.MathF.Abs(x2 - x1) + width, System.MathF.Abs(y2 - y1) + width);
				return;
			}
			float len = System.MathF.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
			float angle = System.MathF.Atan2(y2 - y1, x2 - x1) * 180f / System.MathF.PI;
			PushMatrix(Matrix.TranslateTemporary(x1, y1));
			PushMatrix(Matrix.RotateTemporary(angle));
			FillRect(0, 0, len + 1, width);
			PopMatrix();
			PopMatrix();
		}

		/* ---- 画像 ---- */

		public void DrawImage(Image image, float x, float y)
		{
			DrawImage(image, x, y, 0, 0, image.GetWidth(), image.GetHeight());
		}

		public void DrawImage(Image image, float x, float y, float sx, float sy, float w, float h)
		{
			DrawScaledImage(image, x, y, w, h, sx, sy, w, h);
		}

		public void DrawScaledImage(Image image, float x, float y, float w, float h, float sx, float sy, float sw, float sh)
		{
			if (image == null) {
				return;
			}
			if (Config.COUNT_ENABLE) {
				Config.drawImageCount_++;
				Config.drawImageArea_ += (long)(w * h);
				Config.drawSourceImageArea_ += (long)(sw * sh);
			}
			float iw = image.GetWidth(), ih = image.GetHeight();
			Quad(image, x, y, w, h, sx / iw, 1 - (sy + sh) / ih, sw / iw, sh / ih);
		}

		/* ---- 文字 ---- */

		public static int GetLineSpace()
		{
			return 2;
		}

		public Font GetFont(Font font = null)
		{
			return font_;
		}

		public void SetFont(Font font)
		{
			font_ = font;
		}

		public void PushFont(Font font)
		{
			stack_.Push(font_);
			font_ = font;
		}

		public void PushFont(int size)
		{
			PushFont(new Font(size));
		}

		public void PopFont()
		{
			font_ = (Font)stack_.Pop();
		}

		public int StringWidth(string text)
		{
			return font_.StringWidth(text);
		}

		/** アンカーに合わせた左上の位置 */
		public static float[] GetAnchorPositionF(float x, float y, float w, float h, int anchor)
		{
			if ((anchor & 2) != 0) {
				x -= w / 2;
			} else if ((anchor & 4) != 0) {
				x -= w;
			}
			if ((anchor & 32) != 0) {
				y -= h / 2;
			} else if ((anchor & 64) != 0) {
				y -= h;
			}
			return new float[] { x, y };
		}

		/** 文字列のタグ (&lt;co=..&gt; 等) を TextLayout で解釈して描くか */
		public static void SetAutoTextLayout(bool enable)
		{
			autoTextLayout_ = enable;
		}

		public static void PushAutoTextLayout(bool enable)
		{
			autoTextLayoutStack_.Push(autoTextLayout_);
			autoTextLayout_ = enable;
		}

		public static void PopAutoTextLayout()
		{
			autoTextLayout_ = autoTextLayoutStack_.Pop();
		}

		public void DrawString(string text, float x, float y, int anchor = 17)
		{
			if (autoTextLayout_ && !Font.LT_DISABLE_TEXTLAYOUT) {
				DrawString2(text, x, y, anchor);
				return;
			}
			if (Config.COUNT_ENABLE) {
				Config.drawStringCount_++;
			}
			float[] p = GetAnchorPositionF(x, y, font_.StringWidthF(text), font_.GetHeight(), anchor);
			Quad(null, p[0], p[1] + (fontScaleOffsetEnable_ ? Font.offset_ : 0), font_.StringWidthF(text), font_.GetHeight(), 0, 0, 1, 1);
		}

		/** 数値を描きます */
		public void DrawString(int value, float x, float y, int anchor = 17)
		{
			DrawString(value.ToString(), x, y, anchor);
		}

		/** 書式 (大きさ・位置) 付きで描きます */
		public void DrawString(TextFormat format, string text, float x, float y, int anchor = 17)
		{
			DrawString2(format, text, x, y, anchor);
		}

		/** 文字を縁取り (color) して描きます */
		public void DrawStringBold(string text, float x, float y, int color, int anchor = 17)
		{
			Color c = color_;
			SetColor(color);
			DrawString(text, x - 1, y, anchor);
			DrawString(text, x + 1, y, anchor);
			DrawString(text, x, y - 1, anchor);
			DrawString(text, x, y + 1, anchor);
			color_ = c;
			DrawString(text, x, y, anchor);
		}

		/** 枠 (x, y, w, h) の中央へ描きます */
		public void DrawText(string text, float x, float y, float w, float h)
		{
			DrawString(text, x + w / 2, y + h / 2, 2 | 32);
		}

		/** タグ付きの文字列を TextLayout で描きます */
		public void DrawString2(string text, float x, float y, int anchor = 0)
		{
			DrawString2(null, text, x, y, anchor);
		}

		public void DrawString2(TextFormat format, string text, float x, float y, int anchor = 0)
		{
			PushAutoTextLayout(false);
			TextLayout.Draw(format, this, text, x, y, -1, -1, GetColor(), GetLineSpace(), anchor);
			PopAutoTextLayout();
		}

		/* ---- メッシュへ積む ---- */

		private int TargetWidth()
		{
			return render_ != null ? render_.GetWidth() : Screen.width;
		}

		private int TargetHeight()
		{
			return render_ != null ? render_.GetHeight() : Screen.height;
		}

		/** 2つの矩形 (左, 上, 右, 下) の重なり (a が null なら b) */
		private static float[] Intersect(float[] a, float[] b)
		{
			return a == null ? b : new float[] { System.MathF.Max(a[0], b[0]), System.MathF.Max(a[1], b[1]), System.MathF.Min(a[2], b[2]), System.MathF.Min(a[3], b[3]) };
		}

		/// <summary>
		/// 四角形 (テクスチャ座標 u, v, uw, vh) を変換・クリップして積みます.
		/// </summary>
		private void Quad(Image image, float x, float y, float w, float h, float u, float v, float uw, float vh)
		{
			if ((flipMode_ & 1) != 0) {
				u += uw;
				uw = -uw;
			}
			if ((flipMode_ & 2) != 0) {
				v += vh;
				vh = -vh;
			}
			float[] xs = new float[4], ys = new float[4];
			Transform(x, y, out xs[0], out ys[0]);
			Transform(x + w, y, out xs[1], out ys[1]);
			Transform(x + w, y + h, out xs[2], out ys[2]);
			Transform(x, y + h, out xs[3], out ys[3]);
			float[] clip = clipEnable_ ? clip_ : null;
			if (renderRect_ != null) {
				clip = Intersect(clip, new float[] { renderRect_[0], renderRect_[1], renderRect_[0] + renderRect_[2], renderRect_[1] + renderRect_[3] });
			}
			if (image != null && imageClip_ != null) {
				RectangleF r = GetTransRectGUI(imageClip_[0], imageClip_[1], imageClip_[2], imageClip_[3], null);
				clip = Intersect(clip, new float[] { r.left, r.top, r.right, r.bottom });
			}
			if (clip != null) {
				bool axis = ys[0] == ys[1] && xs[1] == xs[2] && xs[0] < xs[1] && ys[1] < ys[2];
				float l = System.MathF.Max(System.MathF.Min(xs[0], xs[2]), clip[0]), t = System.MathF.Max(System.MathF.Min(ys[0], ys[2]), clip[1]);
				float r = System.MathF.Min(System.MathF.Max(xs[0], xs[2]), clip[2]), b = System.MathF.Min(System.MathF.Max(ys[0], ys[2]), clip[3]);
				if (l >= r || t >= b) {
					return;
				}
				if (axis) {
					float fw = uw / (xs[1] - xs[0]), fh = vh / (ys[2] - ys[1]);
					u += (l - xs[0]) * fw;
					uw = (r - l) * fw;
					v += (ys[2] - b) * fh;
					vh = (b - t) * fh;
					xs[0] = xs[3] = l;
					xs[1] = xs[2] = r;
					ys[0] = ys[1] = t;
					ys[2] = ys[3] = b;
				}
			}
			if (Config.COUNT_ENABLE && image == null) {
				Config.drawShapeCount_++;
			}
			Material material = MaterialManager.GetInstance().GetMaterial(this, image, color_.a);
			Vector3[] vs = new Vector3[4];
			for (int i = 0; i < 4; i++) {
				vs[i] = new Vector3(xs[i], TargetHeight() - ys[i], 0);
			}
			meshMan_.GetMeshBuilder(material).AddQuad(vs, u, v, uw, vh, color_);
		}
	}
}
