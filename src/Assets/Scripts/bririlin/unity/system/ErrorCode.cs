/*
 * Holds integer error codes as compile-time constants in numeric bands: common codes 1 to 11,
 * database codes 100 to 104, friend codes 200 to 206, and a gift code at 210.
 */
namespace bririlin.unity.system
{
	/// <summary>
	/// エラーコード
	/// </summary>
	public class ErrorCode
	{
		// 共通
		public const int ERROR_NG = 1;
		/// <summary>
		/// Being const, these values are copied into calling code at compile time, so renumbering
		/// needs every using assembly rebuilt.
		/// </summary>
		public const int ERROR_MAINTENANCE = 2;
		public const int ERROR_CHECK_SUM = 3;
		public const int ERROR_VERSIONUP = 4;
		public const int ERROR_PARAM_MISSING = 5;
		public const int ERROR_PARAM_NG = 6;
		public const int ERROR_USER_AGENT = 7;
		public const int ERROR_SIGNATURE = 8;
		public const int ERROR_WRITE_FILE = 9;
		public const int ERROR_READ_FILE = 10;
		public const int ERROR_MAKE_DIR = 11;
		// DB
		public const int ERROR_DB_CONNECT = 100;
		public const int ERROR_DB_TRANSACTION = 101;
		public const int ERROR_DB_COMMIT = 102;
		public const int ERROR_DB_ROLLBACK = 103;
		public const int ERROR_DB_QUERY = 104;
		// フレンド
		public const int ERROR_FRIEND_FULL = 200; // 上限数オーバー
		/// <summary>
		/// Friend codes run 200 through 206 without gaps.
		/// </summary>
		public const int ERROR_FRIEND_APPLY_FULL = 201; // 受信申請数オーバー
		public const int ERROR_FRIEND_ALREADY_APPLY = 202; // 既に申請済み
		public const int ERROR_FRIEND_ALREADY_FRIEND = 203; // 既にフレンド
		public const int ERROR_FRIEND_SEARCH_NOT_FOUND = 204; // 不明なDNUMコード
		public const int ERROR_FRIEND_FAILE_APPROBE = 205; // フレンド承認失敗
		public const int ERROR_FRIEND_CONNECTION = 206; // フレンドコネクション失敗
		// おくりもの
		public const int ERROR_GIFT_NOT_FOUND = 210; // 不明なプレゼントBOX
	}
}
