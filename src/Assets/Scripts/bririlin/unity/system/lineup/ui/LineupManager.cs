/*
 * Manages the in-app banner lineup. It reads a list of banner entries, keeps the ones for the
 * best-matching language, and draws banners at random weighted by each entry's ratio. Start runs
 * the whole path: refresh the list from the server, parse it with LoadLineupList, grow the
 * per-game show counters, draw, then fetch each drawn banner's image from the archive, the
 * preference cache or the server. Load and Write persist those show counters, which decide whether
 * a priority game still gets its weight boost. Cached data lives under a 'lineup/' storage prefix
 * through the static preference helpers.
 */
namespace bririlin.unity.system.lineup.ui {
	
	using java.lang;
	using java.util;
	using java.io;

	using bririlin.common.cfg;
	
	using bririlin.unity.io;
	using bririlin.unity.system;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	
	public class LineupManager {

		/// <summary>
		/// Shared instance handed out by GetInstance.
		/// </summary>
		protected static LineupManager instance_;
		
        // アプリリンクURLを括りだす。
		private string appliLinkUrl_ = null;
        /// <summary>
        /// Entries kept for one language after LoadLineupList. The draw in Start indexes this
        /// array, and UnloadImage releases the images it holds.
        /// </summary>
        private LineupData[] lineupList_ = new LineupData[0];

		/// <summary>
		/// Indexed by game id, not by position in lineupList_. Start grows it to at least the
		/// largest id plus one, so every entry's id is a valid index.
		/// </summary>
		private int[] showCount_ = new int[0];		// バナー表示回数

		// 表示するバナー
		protected LineupData[] showLineups_ = new LineupData[0];
		
		protected LineupManager() {
		}
		
		public static LineupManager GetInstance() {
			return instance_;
		}
		
		// 初期化処理を行います.
		public void Init() {
		}

        // ロードを行います。
        public void Load(byte[] data) {
            ByteArrayInputStream input = null;
	        try {
		        input = new ByteArrayInputStream(data);
			
		        // Same format Write produces: a 16-bit count, then one byte per game id.
		        int listSize = StreamUtil.ReadShort(input);
		        showCount_ = new int[listSize];
		        for (int i=0; i<showCount_.Length; i++) {
			        showCount_[i] = StreamUtil.ReadByte(input);
		        }
		
	        } finally {
		        if (input != null) {
			        input.Close();
                }
                input = null;
	        }
		}
		
		// 書き出しメソッド.
		public byte[] Write() {
            // Each count is cast to a byte, so only 0–255 survive; for example, a count of 300 is
            // stored as 44.
            ByteArrayOutputStream output = null;
            byte[] array;
	        try {
		        output = new ByteArrayOutputStream();
			
		        StreamUtil.WriteShort(output, (short)showCount_.Length);
		        for (int i=0; i<showCount_.Length; i++) {
			        StreamUtil.WriteByte(output, (byte)showCount_[i]);
                }
                array = output.ToByteArray();

	        } finally {
		        if (output != null) {
			        output.Close();
                }
                output = null;
	        }

            return array;
        }

		/// <summary>
		/// Expands the compressed data and reads one line per game in the form
		/// 'id&lt;TAB&gt;banner&lt;TAB&gt;banner…'. Each banner's column position is a language
		/// index. Only entries with a positive ratio are kept. Any exception is logged and leaves
		/// lineupList_ unchanged, because it is assigned only at the end.
		/// </summary>
		private void LoadLineupList(byte[] data) {
            
            try {
                data = Compressor.Expand(data);

                Vector list = new Vector();
            
		        string[] apps = StringUtil.Split(JString.New(data, "UTF-8"), "\n");
		        LineupData[][] arrayList = new LineupData[apps.Length][];
		        for (int i=0; i<apps.Length; i++) {
			        string[] gameData = StringUtil.Split(apps[i], "\t");
			        int gameId = JInteger.ParseInt(gameData[0]);
			        LineupData[] banners = new LineupData[gameData.Length-1];
			        for (int j=1; j<gameData.Length; j++) {
				        LineupData data2 = new LineupData();
				        data2.Load(gameId, gameData[j]);
				        if (data2.url_.IndexOf("http://") == -1) {
					        data2.url_ = StringUtil.Replace(appliLinkUrl_, data2.url_);
				        }
				        // Slots for zero-weight entries stay null, and the language loop below
				        // skips them.
				        if (data2.GetRatio() > 0) {
					        banners[j-1] = data2;
					
				        }
			        }
			        arrayList[i] = banners;
		        }

		        // Tries the current language column first and steps down toward column 0, stopping
		        // at the first column that yields any entry. For example, if Language.Get() is 2
		        // and column 2 has no entries but column 1 does, column 1's entries are used.
		        for (int i=Language.Get(); i>=0; i--) {
			        for (int j=0; j<arrayList.Length; j++) {
				        if (arrayList[j] == null) {
					        continue;
                        }
				        if (i < arrayList[j].Length && arrayList[j][i] != null) {
					        list.AddElement(arrayList[j][i]);
                        }
			        }
			        if (list.Size() > 0) {
				        break;
                    }
		        }
		
		        lineupList_ = new LineupData[list.Size()];
		        for (int i=0; i<lineupList_.Length; i++) {
			        lineupList_[i] = (LineupData)list.ElementAt(i);
                }

            } catch (System.Exception e) {
                if (Config.PRINT) {
                    Log.Info(e);
                }
            }
        }

		// ビルボード広告表示処理を行います.
		public void Start(int num) {
            // Draws num banners. showLineups_ is replaced only when num banners with loaded images
            // were drawn; otherwise images are unloaded and the previous selection stays.
            BririlinBase bririlin = BririlinBase.GetInstance();

		    string packageName = IApplication.GetCurrentApp().GetPackageName();
            // Keeps only the last dotted segment of the package name for the referrer text; for
            // example, "a.b.quiz" becomes "quiz".
            int pos = packageName.LastIndexOf('.');
            if (pos != -1) {
			    packageName = packageName.Substring(pos+1);
            }

            appliLinkUrl_ = "market://details?id=<0>&referrer=utm_source%3Dappli%26utm_medium%3Dhouse_ad%26utm_content%3D" + packageName + "_title%26utm_campaign%3Dbanner";

		    const string UPDATE_DATA = "update.txt";
		    const string LINEUP_DATA = "list.bin";

		    JarInflater jarInflater = null;
		    try {

			    // Everything below runs only if the lineup archive can be read; without it Start
			    // changes nothing.
			    byte[] data = Storage.Read(3, false, "lineup.dat");
				if (data != null) {
                    jarInflater = new JarInflater(data);

                    // サーバの最新データchecksum確認.
                    string checksumServer = string.Empty;
                    // Sends the checksum saved with the last successful download to
                    // ConnectLineupList. A read failure is only logged, and the initial value is
                    // kept.
                    try {
                        byte[] checksumServerData = GetPreferences(UPDATE_DATA);
                        if (checksumServerData != null) {
                            checksumServer = JString.New(checksumServerData);
                        }
                    } catch (System.Exception e) {
                        if (Config.PRINT) {
                            Log.Info(e);
                        }
                    }

                    // lineup全データ(データ+checksum)の取得.
                    byte[][] result;
                    try {
                        result = bririlin.ConnectLineupList(checksumServer);
                        // Row 0 is the list and row 1 its checksum. Both are cached only when the
                        // call returns data, so a failed request keeps the previous cache.
                        if (result != null) {
                            // データ保存.
                            PutPreferences(LINEUP_DATA, result[0]);
                            PutPreferences(UPDATE_DATA, result[1]);
                        }
                    } catch (System.Exception e) {
                        if (Config.PRINT) {
                            Log.Info(e);
                        }
                    }

                    // lineupデータの読み込み.
                    byte[] listData = null;
                    try {
                        listData = GetPreferences(LINEUP_DATA);
                    } catch (System.Exception e) {
                        if (Config.PRINT) {
                            Log.Info(e);
                        }
                    }
                    // 万が一取得に失敗した場合、キャッシュファイルから.
                    if (listData == null) {
                        try {
                            listData = jarInflater.GetData(LINEUP_DATA);
                        } catch (System.Exception e) {
                            if (Config.PRINT) {
                                Log.Info(e);
                            }
                        }
                    }
                    // どうしてもデータ取得出来なかった場合は、バナー抽選を行わない。
                    if (listData == null) {
                        return;
                    }
			
				    // ラインナップ情報の読み込みを行います.
				    LoadLineupList(listData);
			
				    // lineup情報表示数保存配列用意.
				    int maxId = 0;
				    int i;
				    // Grows showCount_ to cover the largest game id while keeping the earlier
				    // counts, so the showCount_[gameId_] lookups below stay in range.
				    for (i=0; i<lineupList_.Length; i++) {
					    if (maxId < lineupList_[i].gameId_) {
						    maxId = lineupList_[i].gameId_;
                        }
				    }

				    int c = maxId+1;
				    if (c < showCount_.Length) {
					    c = showCount_.Length;
                    }
				    int[] list = new int[c];
				    if (showCount_.Length > 0) {
					    JSystem.Arraycopy(showCount_, 0, list, 0, showCount_.Length);
                    }
				    showCount_ = list;
			
				    // 抽選を行います.
				    int[] tmp = new int[lineupList_.Length];
				    // Each weight starts at the entry's ratio. A priority entry that has never
				    // been shown gets 10,000,000 added, so it almost always wins. The running app
				    // is zeroed in non-trial builds.
				    for (i=0; i<lineupList_.Length; i++) {
					    LineupData data2 = lineupList_[i];
					    tmp[i] = data2.GetRatio();
					    if (showCount_[data2.gameId_] == 0 && data2.GetPriority() > 0) {
						    tmp[i] += 10000000;
					    }
					    if (data2.gameId_ == Config.PID && !Config.TRIAL_VERSION) {
						    tmp[i] = 0;
					    }
				    }

				    JRandom random = new JRandom();
				    random.SetSeed(JSystem.CurrentTimeMillis());
		
				    Vector imageList = new Vector();
				    // Weighted draw without replacement: a random value below the weight total
				    // picks the entry whose cumulative range contains it. For example, with
				    // weights {3,0,5} and value 4, index 2 is picked, because 4 is below 3+0+5 but
				    // not below 3. The winner's weight is then zeroed, so each entry is tried at
				    // most once even when its image fails to load.
				    while (imageList.Size() < num) {
					    LineupData entry = null;
					    int sum = 0;
					    for (i=0; i<tmp.Length; i++) {
						    sum += tmp[i];
                        }
					    // Stops once every weight is spent, which can leave fewer than num
					    // banners.
					    if (sum <= 0) {
						    break;
                        }
					    sum = random.NextInt(sum);
					    int p = -1;
					    int ac = 0;
					    for (i=0; i<tmp.Length; i++) {
						    ac += tmp[i];
						    if (sum < ac) {
							    p = i;
							    break;
                            }
					    }
					    if (p == -1) {
						    break;
                        }

					    entry = lineupList_[p];
					
					    // Image sources are tried in order: archive entry, cached preference, then
					    // a server download that is also cached for later draws.
					    try {
						    string name = entry.GetFileName();
						    if (jarInflater.Exist(name)) {
							    entry.image_ = Image.Load(jarInflater.GetData(name), Image.Format.Default, Image.Filter.Default);
						    } else if (ExistPreferences(name)) {
                                entry.image_ = Image.Load(GetPreferences(name), Image.Format.Default, Image.Filter.Default);
                            } else {
                                byte[][] lineupImage = bririlin.ConnectLineupImage(name);
                                if (lineupImage.Length > 0) {
                                    PutPreferences(name, lineupImage[0]);
                                    entry.image_ = Image.Load(lineupImage[0], Image.Format.Default, Image.Filter.Default);
                                }
						    }						
					    } catch (System.Exception e) {
						    if (Config.PRINT) {
							    Log.Info(e);
						    }
					    }
					
					    if (entry.image_ != null) {
						    imageList.AddElement(entry);
					    }
					    tmp[p] = 0;
				    }

				    // A partial draw is discarded: its images are released and showLineups_ keeps
				    // its previous contents.
				    if (imageList.Size() < num) {
                        UnloadImage();
					    return;
				    }
			
				    // Each shown banner increments its game's count, which removes that game's
				    // priority boost from later draws.
				    showLineups_ = new LineupData[num];
				    for (i=0; i<showLineups_.Length; i++) {
					    showLineups_[i] = (LineupData)imageList.ElementAt(i);
					    int gameId = showLineups_[i].gameId_;
					    if (gameId < showCount_.Length) {
						    showCount_[gameId]++;
					    }
				    }
			    }
		    } catch (System.Exception e) {
			    if (Config.PRINT) {
				    Log.Info(e);
			    }
		    } finally {
		        if (jarInflater != null) {
			        jarInflater.Close();
                }
                jarInflater = null;
		    }
		}
		
		// キャッシュのバナー画像を全て削除する.
		public void UnloadImage() {
            // Only entries in lineupList_ are visited; showLineups_ holds the same objects, so
            // their images are cleared as well.
            if (lineupList_ == null) {
                return;
            }

			for (int i=0; i<lineupList_.Length; i++) {
				if (lineupList_[i] != null && lineupList_[i].image_ != null) {
					lineupList_[i].image_.Dispose();
					lineupList_[i].image_ = null;
				}
			}
		}

		// 表示するバナーが存在するか確認します.
		// $return 表示するバナーが存在する場合は true、存在しない場合は false を返します.
		public bool CheckShowableLineup() {
			return showLineups_.Length > 0;
		}
		
		// 表示すべきlineupデータを取得します.
		public LineupData[] GetShowableLineups() {
			return showLineups_;
		}

		// 設定したデータを取得する処理を行います.
		// $return 全てのラインナップ情報.
		public LineupData[] GetLineups() {
			// Returns the parsed list if it already has entries. Otherwise it parses the cached or
			// archived copy without contacting the server. It returns null only when the archive
			// exists but neither copy of the list can be read.
			if (lineupList_ != null && lineupList_.Length > 0) {
				return lineupList_;
            }
			
            BririlinBase bririlin = BririlinBase.GetInstance();

            string packageName = IApplication.GetCurrentApp().GetPackageName();
            int pos = packageName.LastIndexOf('.');
            if (pos != -1) {
                packageName = packageName.Substring(pos+1);
            }

            appliLinkUrl_ = "market://details?id=<0>&referrer=utm_source%3Dappli%26utm_medium%3Dhouse_ad%26utm_content%3D" + packageName + "_title%26utm_campaign%3Dbanner";
             
            const string LINEUP_DATA = "list.bin";

		    JarInflater jarInflater = null;
		    try {

			    byte[] data = Storage.Read(3, false, "lineup.dat");
			    if (data != null) {
				    jarInflater = new JarInflater(data);		
                    // キャッシュからデータを取得.
                    byte[] listData = null;
                    try {
                        listData = GetPreferences(LINEUP_DATA);
                    } catch (System.Exception e) {
                        if (Config.PRINT) {
                            Log.Info(e);
                        }
                    }
                    // 万が一取得に失敗した場合、キャッシュファイルから.
                    if (listData == null) {
                        try {
                            listData = jarInflater.GetData(LINEUP_DATA);
                        } catch (System.Exception e) {
                            if (Config.PRINT) {
                                Log.Info(e);
                            }
                        }
                    }
                    if (listData == null) {
                        return null;
                    }
				    LoadLineupList(listData);
			    }
		    } catch (System.Exception e) {
                if (Config.PRINT) {
				    Log.Info(e);
                }
		    } finally {
		        if (jarInflater != null) {
			        jarInflater.Close();
                }
                jarInflater = null;
		    }
            return lineupList_;
		}
		
		/// <summary>
		/// A null payload is stored as an empty array instead of being skipped.
		/// </summary>
		internal static void PutPreferences(string key, byte[] data) {
			IApplication app = IApplication.GetCurrentApp();
            key = "lineup/" + key;
            if (data == null) {
				data = new byte[0];
            }
            Storage.Write(1, true, key, data);
		}
		
		internal static byte[] GetPreferences(string key) {
			IApplication app = IApplication.GetCurrentApp();
            // Keys share the 'lineup/' prefix with PutPreferences and ExistPreferences, so callers
            // pass bare names such as "list.bin".
            key = "lineup/" + key;
            return Storage.Read(1, true, key);
		}
		
		internal static bool ExistPreferences(string key) {
			IApplication app = IApplication.GetCurrentApp();
			key = "lineup/" + key;
            Storage storage = Storage.Open(1, true);
            bool result;
            try {
			    result = storage.Exists(key);
			} finally {
			    // The storage handle is closed even if Exists throws.
			    storage.Close();
			}
			return result;
		}
	}
}
