namespace bririlin.unity.system {

	using System;
	using java.io;
	using java.lang;
	using java.net;

	using bririlin.common.cfg;

	using bririlin.unity.io;
	using bririlin.unity.system.appli;
	using bririlin.unity.util;

	// サーバー (ユーザー登録・各種CGI) との通信と、サービスデータの保存を受け持つ基底クラスです.
	public abstract class BririlinBase {

		// サーバーのアドレスです (設定).
		public static string URL = "http://127.0.0.1/bririlin/";

		// サービスデータの保存ファイルです.
		private const string DATA_FILE = "bririlin.dat";

		protected static BririlinBase instance_;

		protected bool login_;

		protected bool start_;

		// 予約された保存 (0:なし 1:Save 2:SaveAll) です.
		public int reserveSave;

		public bool reserveSaveEnable = true;

		private bool gamePlaying_;

		private string userId_ = string.Empty;

		private string friendId_ = "0";

		protected HttpObject http_ = new HttpObject();

		public static BririlinBase GetInstance() {
			return instance_;
		}

		protected virtual void OnInit() {
		}

		public virtual void OnStart() {
		}

		protected virtual void OnLoad(InputStream stream) {
		}

		protected virtual void OnWrite(OutputStream os) {
		}

		protected virtual void OnNewGame(bool take) {
		}

		protected virtual void OnLoadGame(InputStream stream) {
		}

		protected virtual void OnWriteGame(OutputStream os) {
		}

		// システムデータを保存します.
		public abstract void Save();

		// ゲームデータとシステムデータを保存します.
		public abstract void SaveAll();

		// 毎フレームの処理です. 最初の呼び出しで初期化とサービスデータの読み込みを行います.
		public virtual void Update() {
			if (start_) {
				return;
			}
			OnInit();
			byte[] data = Storage.Read(Storage.MEDIA_DATAFOLDER, false, DATA_FILE);
			if (data != null) {
				ByteArrayInputStream input = new ByteArrayInputStream(data);
				userId_ = StreamUtil.ReadString(input);
				friendId_ = StreamUtil.ReadString(input);
				login_ = userId_.Length > 0;
				OnLoad(input);
			}
			start_ = true;
			OnStart();
		}

		// 終了処理です.
		public virtual void Finish() {
			WriteData();
		}

		// 読み込み済みのサービスデータを保存します.
		private void WriteData() {
			if (!start_) {
				return;
			}
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteString(os, userId_);
			StreamUtil.WriteString(os, friendId_);
			OnWrite(os);
			Storage.Write(Storage.MEDIA_DATAFOLDER, false, DATA_FILE, os.ToByteArray());
		}

		public void SetGameState(bool playing) {
			gamePlaying_ = playing;
		}

		public bool IsGamePlaying() {
			return gamePlaying_;
		}

		// 次のフレームの終わりに保存します (all:true なら SaveAll).
		public void SetReserveSave(bool all) {
			reserveSave = System.Math.Max(reserveSave, all ? 2 : 1);
		}

		public void SetReserveSaveEnable(bool enable) {
			reserveSaveEnable = enable;
		}

		// ゲームの保存中は予約された保存を行いません. 保存が終わったらサービスデータも保存します.
		public void OnSaveGameBegin() {
			reserveSaveEnable = false;
		}

		public void OnSaveGameEnd() {
			reserveSaveEnable = true;
			WriteData();
		}

		public string GetUserId() {
			return userId_;
		}

		public string GetFriendId() {
			return friendId_;
		}

		// ユーザー登録が済んでいるか確認し, まだなら登録します.
		public bool CheckUserId() {
			if (userId_.Length > 0) {
				return true;
			}
			try {
				string[] ids = StringUtil.Split(JString.New(http_.Connect(MakeUrl("regist.php"), null, false)), "\n");
				userId_ = ids[0];
				friendId_ = ids[1];
				login_ = true;
				WriteData();
			} catch (System.Exception e) {
				Log.Info(e);
			}
			return login_;
		}

		// CGI のアドレスを作ります. 最初のクエリの前にゲームとユーザーのIDを付け, 送信データがあればその検査値を付けます.
		public string MakeUrl(string cgi, byte[] send = null) {
			int pos = cgi.IndexOf('&');
			string query = (pos == -1) ? string.Empty : cgi.Substring(pos);
			return URL + ((pos == -1) ? cgi : cgi.Substring(0, pos)) + "?gm=" + Config.PID + "&uid=" + userId_ + query
				+ ((send != null) ? "&crc=" + CRC64.GetValue(send) : string.Empty);
		}

		// CGI に付けるクエリ "&key=value" を作ります.
		public static string MakeQuery(string key, string value) {
			return "&" + key + "=" + URLEncoder.Encode(value);
		}

		public static byte[] Connect(string cgi) {
			return instance_.Connect(cgi, null, false)[0];
		}

		protected byte[][] Connect(string cgi, byte[] send, bool split) {
			byte[][] result = http_.Connect(MakeUrl(cgi, send), send, true, split);
			Connected(cgi, send, split);
			return result;
		}

		// 通信が成功した後に呼ばれます.
		protected virtual void Connected(string cgi, byte[] send, bool split) {
		}

		// アクセス数を数えます. 通信の失敗は無視します.
		public void AccessCounter(int type, string name) {
			try {
				Connect("access_counter.php" + MakeQuery("type", JString.ValueOf(type)) + MakeQuery("name", name));
			} catch (System.Exception e) {
				Log.Info(e);
			}
		}

		public void AddPaymentMoney(string productId, string orderId, string token, int value, int count, bool test) {
			Connect("payment/add_money.php" + MakeQuery("product", productId) + MakeQuery("order", orderId) + MakeQuery("token", token)
				+ MakeQuery("value", JString.ValueOf(value)) + MakeQuery("count", JString.ValueOf(count)) + MakeQuery("test", test ? "1" : "0"));
		}

		// DBに格納する値 (Base64 のテキスト) にします.
		public byte[] ToDBValue(string table, string name, byte[] value) {
			return (value != null) ? StringEx.GetBytes(System.Convert.ToBase64String(value)) : null;
		}

		public byte[][] ConnectLangPackLib() {
			return Connect("langpack/get_lib.php" + MakeQuery("lang", Language.GetLanguageCode()), null, true);
		}

		// 新しい一覧があれば {一覧, checksum} を、変わりなければ null を返します.
		public byte[][] ConnectLineupList(string checksum) {
			byte[][] result = Connect("lineup/get_list.php" + MakeQuery("checksum", checksum), null, true);
			return (result.Length >= 2) ? result : null;
		}

		public byte[][] ConnectLineupImage(string name) {
			return Connect("lineup/get_image.php" + MakeQuery("name", name), null, true);
		}

		public void ConnectNotificationSend(string friendId, string text, string id) {
			Connect("notification/send.php" + MakeQuery("friendid", friendId) + MakeQuery("text", text) + ((id != null) ? MakeQuery("id", id) : string.Empty));
		}

		// リリース済みのアプリ一覧 (行ごとにタブ区切り) です. 取得できなければ空です.
		public GameAppli[] GetAppList(bool android, bool ios) {
			string[] lines;
			try {
				lines = StringUtil.Split(JString.New(Connect("appli/get_list.php"), "UTF-8"), "\n", true);
			} catch (System.Exception e) {
				Log.Info(e);
				lines = new string[0];
			}
			System.Collections.Generic.List<GameAppli> list = new System.Collections.Generic.List<GameAppli>();
			foreach (string line in lines) {
				string[] v = line.Split('\t');
				GameAppli a = new GameAppli { Pid = JInteger.ParseInt(v[0]), Language = v[1], Name = v[2], AndPkg = v[3], AndPrice = JInteger.ParseInt(v[4]), AndDate = JInteger.ParseInt(v[5]),
					IOSPkg = v[6], IOSId = v[7], IOSPrice = JInteger.ParseInt(v[8]), IOSDate = JInteger.ParseInt(v[9]) };
				if (android && a.IsReleaseAndroid() || ios && a.IsReleaseIOS()) {
					list.Add(a);
				}
			}
			return list.ToArray();
		}
	}
}
