namespace bririlin.unity.ui
{
	/// <summary>
	/// Seb のフレーム内の奥行き（隠し矩形・隠し線）情報.
	/// </summary>
	public class DepthInfo
	{
		public Seb seb;
		/** 奥行き (scale 倍) */
		public int depth;
		public int scale;
		/** 対象スプライトの開始位置と数 */
		public int start, length;
		/** 範囲 x, y, w, h */
		public int[] rect;
		/** 隠し線：奥行き, X の組 */
		public int[] depthLines;

		public DepthInfo(Seb seb)
		{
			this.seb = seb;
		}

		public void SetBoundingRect(int x, int y, int w, int h)
		{
			rect = new int[] { x, y, w, h };
		}

		/// <summary>
		/// 隠し線スプライトの両端から奥行き線を作ります.
		/// </summary>
		public void CreateDepthLines(int[] sprite, int scale)
		{
			int x = sprite[Seb.SP_TRANS_X];
			int y = sprite[Seb.SP_TRANS_Y];
			depthLines = new int[] { y * scale, x, (y + sprite[Seb.SP_H]) * scale, x + sprite[Seb.SP_W] };
		}
	}
}
