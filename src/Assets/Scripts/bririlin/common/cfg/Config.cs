namespace bririlin.common.cfg
{
	/// <summary>
	/// ビルド設定（Unity エディタ上のデスクトップ実行）.
	/// </summary>
	public class Config
	{
		/** エディタ実行：Android プラグイン分岐を通らない */
		public static bool UNITY_EDITOR = true;
		/** アプリ種別 (0:DoJa 1:MIDP 2:Android 3:iOS) */
		public static int APPLI_TYPE = 2;
		/** 体験版：体験版の制限を有効にする */
		public static bool TRIAL_VERSION = true;
		/** デバッグ機能 */
		public static bool DEBUG = false;
		/** ログ出力 */
		public static bool PRINT = false;
		/** 撮影用ビルド（デバッグ表示を出さない） */
		public static bool PTW = false;
		/** 製品ID */
		public static int PID = 53;
		/** ビルド種別 (2:サポートURLなし) */
		public static int BUILD_TYPE = 0;
		/** 言語 (-1:端末設定 0:日本語 1:英語) */
		public static int LANGUAGE = -1;
		/** 画像の使用確認カウンタ（毎フレーム増える） */
		public static int checkCount_;
		/** ヒープ上のストレージを使う */
		public static bool USE_HEAP_STORAGE = false;
		/** デバッグキー操作 */
		public static bool DEBUG_CMD = false;
		/** デバッグ：高速進行キー */
		public static bool DEBUG_FAST = false;
		/** デバッグ：所持金増加キー */
		public static bool DEBUG_MONEYUP = false;
		/** デバッグ：スロー再生キー */
		public static bool DEBUG_SLOW = false;
		/** 描画数の計測 */
		public static bool COUNT_ENABLE = false;
		/** デバッグ情報表示（実行中に切り替え） */
		public static bool SHOW_DEBUG = false;
		/** FPS 表示 */
		public static bool SHOW_FPS = false;
		/** メモリ表示 */
		public static bool SHOW_MEM = false;
		/** フレームレート無制限（デバッグで切り替え） */
		public static bool FPS_UNLIMITED = false;
		/** スコア登録を許可する */
		public static bool REGIST_ENABLE = true;
		/** 全画面表示 */
		public static bool FULLSCREEN = false;
		/** 横画面のゲーム */
		public static bool LANDSCAPE_GAME = false;
		/** 広告を使う */
		public static bool ADMOB_ENABLE = true;
		/** 広告サイズ種別 (4:常に広告分を空ける) */
		public static int AD_SIZE = 0;
		/** 効果音を最初から消す端末の指定 */
		public static bool MUTE_SE = false;
		/** 端末の複数ユーザー対応 */
		public static bool MULTI_USER_ENABLE = false;
		/** 使用直後に解放された画像をログに出す */
		public static bool USE_UNUSE_CHECK = false;
		/** 通信URLをログに出す */
		public static bool TRACE_URL = false;
		/** 送信データに印を付ける */
		public static bool POST_MARK = false;
		/** 言語表の書き出しファイル名 */
		public static string OUTPUT_CSV_NAME = "language";
		/** サーバーのURL（設定） */
		public static string URL_DATA = "http://127.0.0.1/data/";
		public static string URL_REGIST = "http://127.0.0.1/regist.php?gm=53";
		public static string URL_REGIST_SCORE = "http://127.0.0.1/regist_score.php?gm=53";
		public static string URL_GET_SCORE = "http://127.0.0.1/get_score.php?gm=53";
		public static string URL_RANKING = "http://127.0.0.1/ranking.php?gm=53";
		public static string URL_SP = "http://127.0.0.1/sp.php?gm=53";
		/** 描画数・面積の計測値 */
		public static int drawImageCount_, drawStringCount_, drawShapeCount_, createImageArea_;
		public static long drawImageArea_, drawSourceImageArea_;

		private static readonly string[] SOUND_EXT = { ".mld", ".mmf", ".spf", ".mid", ".wav", ".jet" };

		/// <summary>
		/// 配布元URLからデータURLを決めます.
		/// </summary>
		public static void Init(string jarUrl)
		{
			if (jarUrl != null) {
				URL_DATA = jarUrl.Substring(0, jarUrl.LastIndexOf('/') + 1);
			}
		}

		/// <summary>
		/// 他機種のサウンド拡張子をこの機種の形式 (ogg) に置き換えます.
		/// </summary>
		public static string ConvertExtension(string name)
		{
			foreach (string ext in SOUND_EXT) {
				if (name.EndsWith(ext)) {
					return name.Substring(0, name.Length - ext.Length) + ".ogg";
				}
			}
			return name;
		}
	}
}
