namespace bririlin.unity.ui
{
	/// <summary>
	/// 矩形（実数、左上右下）.
	/// </summary>
	public class RectangleF
	{
		public float left, top, right, bottom;

		public RectangleF Set(float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
			return this;
		}

		public RectangleF Set(RectangleF r)
		{
			return Set(r.left, r.top, r.right, r.bottom);
		}

		public float Width()
		{
			return right - left;
		}

		public float Height()
		{
			return bottom - top;
		}
	}
}
