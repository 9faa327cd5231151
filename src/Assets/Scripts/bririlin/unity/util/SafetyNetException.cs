/*
 * Exception carrying an ErrorCode that selects one of two fixed display texts; the text is
 * localized and combined with the numeric code and the message.
 */
using System;

namespace bririlin.unity.util
{
	public class SafetyNetException : BririlinException
	{
		/// <summary>
		/// Members following Error = 100 without a value count up from it, so ErrorCommunication is
		/// 101 and ErrorCheckEnabledPackageNameUndefined is 107; later members set explicit values
		/// in steps of ten.
		/// </summary>
		public enum ErrorCode
		{
			Error = 100,
			ErrorCommunication,
			ErrorCheckEnabledCommunication,
			ErrorGooglePlayServicesCommunication,
			ErrorGetNonceCommunication,
			ErrorSafetyNetCommunication,
			ErrorJwsValidationCommunication,
			ErrorCheckEnabledPackageNameUndefined,
			ActionNotSupported = 110,
			PostJwsNone = 120,
			AppliVersion = 130,
			PackageName = 140,
			PackageNameDefinition = 150,
			AppliVersionDefinition = 160,
			InvalidNonce = 170,
			InvalidTimestamp = 180,
			InvalidPackageName = 190,
			InvalidApkCertificateDigest = 200,
			InvalidApkDigest = 210,
			InvalidCtsProfileMatchIsFalse = 220,
			InvalidBasicIntegrityIsFalse = 230,
			PidDefinition = 240
		}

		private SafetyNetException.ErrorCode errorCode_;

		public SafetyNetException.ErrorCode Error
		{
			get;
			private set;
		}

		public SafetyNetException(SafetyNetException.ErrorCode errorCode, string message = "", Exception exception = null) : base(message, string.Empty, exception)
		{
			this.Error = errorCode;
			// Codes listed here get the first text; every other code, including the communication
			// errors, gets the default text.
			switch (errorCode)
			{
			case SafetyNetException.ErrorCode.ErrorCheckEnabledPackageNameUndefined:
			case SafetyNetException.ErrorCode.InvalidTimestamp:
			case SafetyNetException.ErrorCode.InvalidPackageName:
			case SafetyNetException.ErrorCode.InvalidApkCertificateDigest:
			case SafetyNetException.ErrorCode.InvalidApkDigest:
			case SafetyNetException.ErrorCode.InvalidCtsProfileMatchIsFalse:
			case SafetyNetException.ErrorCode.InvalidBasicIntegrityIsFalse:
				this.displayMessage_ = "ストアから再ダウンロードをお願いします。";
				break;
			default:
				this.displayMessage_ = "電波状況と端末時刻<br>を確認して下さい。";
				break;
			}
			// The result is the localized text, '<br>(', the numeric code, ')<br>' and the
			// message; InvalidNonce, for example, adds '(170)'.
			this.displayMessage_ = string.Concat(new object[]
			{
				Language.LT(this.displayMessage_, string.Empty),
				"<br>(",
				(int)errorCode,
				")<br>",
				message
			});
		}

		/// <summary>
		/// Shows the wrapped exception's text when there is one.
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
