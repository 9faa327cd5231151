/*
 * Holds the state, result and response code of a license check. Callers start it with DoCheck and
 * then read it back through the getters. Before any call, the constructor leaves STATE_CHECKING
 * and RESULT_DONT_ALLOW. When DoCheck returns, the state is STATE_RECEIVED and the result is
 * RESULT_ALLOW.
 */
using java.lang;


namespace bririlin.unity.licensing
{
	/**
	 * ライセンスチェックを行う
	 */
	public class LicenseChecker
	{
		/** base 64 encoded version of your public key */
		private const string BASE64_PUBLIC_KEY = "YOUR_BASE64_PUBLIC_KEY";
		
		public const int RESULT_APPLICATION_ERROR = 0;
		public const int RESULT_ALLOW = 1;
		public const int RESULT_DONT_ALLOW = 2;
		
		// response
		public const int RESPONSE_LICENSED = 0;
		public const int RESPONSE_NOT_LICENSED = 1;
		public const int RESPONSE_LICENSED_OLD_KEY = 2;
		public const int RESPONSE_ERROR_NOT_MARKET_MANAGED = 3;
		public const int RESPONSE_ERROR_SERVER_FAILURE = 4;
		public const int RESPONSE_ERROR_OVER_QUOTA = 5;
		public const int RESPONSE_ERROR_CONTACTING_SERVER = 257;
		public const int RESPONSE_ERROR_INVALID_PACKAGE_NAME = 258;
		public const int RESPONSE_ERROR_NON_MATCHING_UID = 259;
		/// <summary>
		/// STATE_CHECKING shares the value 0 with RESULT_APPLICATION_ERROR and RESPONSE_LICENSED,
		/// so compare each getter's value only against its own group of constants.
		/// </summary>
		public const int STATE_CHECKING = 0;
		public const int STATE_RECEIVED = 1;

		// state
		private int mnState;

		// result
		private int mnResult;

		// error
		private int mnResponseCode;

		// error (detail)
		private string msErrorCode;

		/**
		 * constructor
		 */
		public LicenseChecker() {
			mnState = STATE_CHECKING;
			mnResult = RESULT_DONT_ALLOW;
		}

		/**
		 * Start license check
		 */
		public void DoCheck() {
			mnState = STATE_CHECKING;
			mnResult = RESULT_DONT_ALLOW;
			// int.MaxValue matches none of the RESPONSE_ codes, and DoCheck leaves it in place
			// after it finishes.
			mnResponseCode = int.MaxValue;

			// The calling thread is blocked for the whole wait.
			JThread.Sleep(200);	// wait

			mnState = STATE_RECEIVED;
			mnResult = RESULT_ALLOW;
		}

		public int GetState() {
			return this.mnState;
		}

		public int GetResult() {
			return this.mnResult;
		}

		public string GetErrorCode() {
			return this.msErrorCode;
		}

		/// <summary>
		/// Before the first DoCheck this returns the field's default of 0, the same value as
		/// RESPONSE_LICENSED.
		/// </summary>
		public int GetResponseCode() {
			return this.mnResponseCode;
		}

		public void OnDestroy() {
		}
	}
}
