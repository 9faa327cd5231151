namespace bririlin.unity.ui
{
	/// <summary>
	/// UI 処理の失敗とその状態コード.
	/// </summary>
	public class UIException : System.Exception
	{
		private int status_;

		public UIException(int status, string message = null) : base(message)
		{
			status_ = status;
		}

		public int GetStatus()
		{
			return status_;
		}
	}
}
