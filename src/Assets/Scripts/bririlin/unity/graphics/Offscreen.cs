using bririlin.unity.ui;
using Graphics = bririlin.unity.ui.Graphics;

namespace bririlin.unity.graphics
{
	/// <summary>
	/// 画面外のイメージへ描画し、そのイメージを描画に使います.
	/// </summary>
	public class Offscreen : System.IDisposable
	{
		public delegate bool RenderMethod(Graphics g, Offscreen offscreen);

		public delegate void GetLayoutMethod(out int width, out int height, out Image.Format format, out Image.Filter filterMode);

		/** 深度バッファが少ないときの深度の倍率 */
		internal static float lowDepthScaling_ = 1f;

		private RenderMethod render_;
		private RenderMethod staticRender_;
		private GetLayoutMethod layout_;
		private int depth_;
		private Image image_;

		public static Offscreen CreateOffscreen(RenderMethod render, RenderMethod staticRender, GetLayoutMethod layout, int depth)
		{
			Offscreen o = new Offscreen();
			o.render_ = render;
			o.staticRender_ = staticRender;
			o.layout_ = layout;
			o.depth_ = depth;
			return o;
		}

		public static void SetLowDepthScaling(float scaling)
		{
			lowDepthScaling_ = scaling;
		}

		/// <summary>
		/// レイアウトに合わせたイメージへ静的描画と動的描画を行い、そのイメージを返します.
		/// </summary>
		public Image Image {
			get {
				int w, h;
				Image.Format format;
				Image.Filter filter;
				layout_(out w, out h, out format, out filter);
				if (image_ == null || image_.GetWidth() != w || image_.GetHeight() != h) {
					Dispose();
					image_ = Image.CreateImage(w, h, format, filter);
				}
				Graphics g = new Graphics(image_, this);
				g.SetDepth(depth_);
				staticRender_(g, this);
				render_(g, this);
				g.EndPaint();
				return image_;
			}
		}

		public void Dispose()
		{
			if (image_ != null) {
				image_.Dispose();
				image_ = null;
			}
		}
	}
}
