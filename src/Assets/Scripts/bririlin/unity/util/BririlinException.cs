using System;

namespace bririlin.unity.util
{
	/// <summary>
	/// ユーザーに表示するメッセージを持つ例外.</summary>
	public class BririlinException : Exception
	{
		protected string displayMessage_;

		public BririlinException(string message, string displayMessage, Exception exception) : base(message, exception)
		{
			displayMessage_ = displayMessage;
		}
	}
}
