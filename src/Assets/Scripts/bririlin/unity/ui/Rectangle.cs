namespace bririlin.unity.ui
{
	/// <summary>
	/// 矩形（整数、左上右下）.
	/// </summary>
	public class Rectangle
	{
		public int left, top, right, bottom;

		public Rectangle()
		{
		}

		public Rectangle(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
}
