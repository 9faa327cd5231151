/*
 * Exception for a missing app permission, carrying the PermissionType and a localized display
 * message.
 */
using System;

namespace bririlin.unity.util
{
	public class NotPermitException : BririlinException
	{
		public enum PermissionType
		{
			Storage
		}

		private NotPermitException.PermissionType type_;

		public NotPermitException.PermissionType Type
		{
			get
			{
				return this.type_;
			}
		}

		public NotPermitException(NotPermitException.PermissionType type, string message, string displayMessage, Exception exception) : base(message, displayMessage, exception)
		{
			this.type_ = type;
		}

		/// <summary>
		/// Builds displayMessage_ from a fixed text chosen by type, localized through Language.LT,
		/// then '&lt;br&gt;' and the technical message.
		/// </summary>
		public NotPermitException(NotPermitException.PermissionType type, string message, Exception exception) : base(message, string.Empty, exception)
		{
			this.type_ = type;
			if (type == NotPermitException.PermissionType.Storage)
			{
				this.displayMessage_ = "権限：ストレージを許可して起動し直してください。<br>※ゲームの保存に必要となります。";
			}
			else
			{
				this.displayMessage_ = "アプリの設定画面から「アプリの権限」をすべてオンにして再起動して下さい。";
			}
			this.displayMessage_ = Language.LT(this.displayMessage_, string.Empty) + "<br>" + message;
		}

		/// <summary>
		/// Reports the inner exception's text when one is wrapped, otherwise the default text.
		/// </summary>
		public override string ToString()
		{
			if (base.InnerException != null)
			{
				return base.InnerException.ToString();
			}
			return base.ToString();
		}
	}
}
