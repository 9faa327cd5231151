/*
 * Parses one banner entry from an '@'-separated string, loads its image on demand from the lineup
 * archive or the preference cache, and computes its weight for the banner draw. Load must run
 * before GetFileName or GetRatio, since both read the parsed fields. LoadImage and UnloadImage
 * together control how long image_ is held.
 */
namespace bririlin.unity.system.lineup.ui {
	
	using java.lang;
	using java.util;
	using java.io;

	using bririlin.common.cfg;

	using bririlin.unity.io;
	using bririlin.unity.system.appli;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	
	public class LineupData {

		internal int gameId_;				// App ID
		internal string explain_;			// 説明バナー表示文言
		internal string url_;				// 遷移先
		internal string file_;				// 画像ファイル名追加テキスト
		internal int priority_;				// 優先情報
		internal int[][] ratio_ = null;		// 各国向け表示比率
		internal Image image_ = null;		// バナー画像
		
		public void Load(int gameId, string src) {
			string[] tokens = StringUtil.Split(src, "@");
			gameId_ = gameId;
			explain_ = tokens[0];
			url_ = tokens[1];
			file_ = tokens[2];
			priority_ = JInteger.ParseInt(tokens[3]);
			string[] ratios = StringUtil.Split(tokens[4], "&");
			ratio_ = JTool.MakeArray<int[][]>(ratios.Length, 2);
			for (int i=0; i<ratios.Length; i++) {
				string[] ratio = StringUtil.Split(ratios[i], ",");
				ratio_[i] = new int[] { JInteger.ParseInt(ratio[0]), JInteger.ParseInt(ratio[1]) };
			}
		}

		/// <summary>
		/// Returns at once if an image is already held. Otherwise it tries the archive entry first
		/// and then the 'lineup/' preference cache, and never downloads. Success is judged only by
		/// whether image_ ends up non-null.
		/// </summary>
		public bool LoadImage() {
			if (image_ != null) {
				return true;
			}
			
			JarInflater jar = null;
			try {

				// 外部ストレージからLineupに関するデータを読み込みます.
                byte[] data = Storage.Read(3, false, "lineup.dat");
		        if (data != null) {
			        jar = new JarInflater(data);
			        string name = GetFileName();
		                if (jar.Exist(name)) {
			                image_ = Image.Load(jar.GetData(name), Image.Format.Default, Image.Filter.Default);
                        }
                        else if (LineupManager.ExistPreferences(name)) {
				            image_ = Image.Load(LineupManager.GetPreferences(name), Image.Format.Default, Image.Filter.Default);
                        }
		        }
		
		    } catch (System.Exception e) {
			    // Errors are logged only when Config.PRINT is set; otherwise they are silently
			    // ignored.
			    if (Config.PRINT) {
				    Log.Info(e);
			    }
		    } finally {
		        if (jar != null) {
			        jar.Close();
                }
                jar = null;
		    }
			
			return (image_ != null);
		}

		public void UnloadImage() {
			if (image_ != null) {
				image_.Dispose();
				image_ = null;
			}
		}

		// ゲームIDを取得します.
		public int GetGameId() {
			return gameId_;
		}
		
		// バナー上に表示する文言を取得します.
		public string GetExplain() {
			return explain_;
		}
		
		public string GetURL() {
			return url_;
		}
		
		public int GetPriority() {
			return priority_;
		}
		
		// ファイル名を取得します.
		public string GetFileName() {
			// With gameId_ 12 and suffix "_b" the name is "gm12_b.png"; without a suffix it is
			// "gm12.png".
			if (StringEx.Length(file_) > 0) {
				return "gm" + gameId_ + file_ + ".png";
			}
			return "gm" + gameId_ + ".png";
		}

		// バナー用の画像イメージを取得します.
		// $return バナー用の画像イメージ
		public Image GetImage() {
			return image_;
		}
		
		/// <summary>
		/// Returns 0, so the entry is never drawn, in three cases: the text or link is empty, the
		/// entry is the running app in a non-trial build, or its game is absent from BririlinBase's
		/// app list. Otherwise a per-app override whose weight is not -1 takes precedence. If there
		/// is none, the default in ratio_[0] is used, with negative values clamped to 0.
		/// </summary>
		public int GetRatio() {
			if (StringEx.Length(explain_) == 0 || StringEx.Length(url_) == 0) {
				return 0;
			}
			
			// 自動で自アプリ以外をバナー表示としますが、体験版の場合は自アプリも表示可能とします.
			if (gameId_ == Config.PID && !Config.TRIAL_VERSION) {
				return 0;
			}
			
			BririlinBase bririlin = BririlinBase.GetInstance();
			bool enable = false;
			foreach (GameAppli appli in bririlin.GetAppList(true, true)) {
				if (appli.Pid == gameId_) {
					enable = true;
				}
			}
			if (!enable) {
				return 0;
			}
			
			// Starts at 1 because row 0 holds the default weight.
			for (int i=1; i<ratio_.Length; i++) {
				if (ratio_[i][0] == Config.PID && ratio_[i][1] != -1) {
					return ratio_[i][1];
				}
			}
			
			int val = ratio_[0][1];
			if (val < 0) {
				val = 0;
			}
			return val;
		}
	}
}
