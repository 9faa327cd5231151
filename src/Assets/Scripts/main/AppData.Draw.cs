using System;
using java.io;
using java.util;

using bririlin.unity.ui;
using bririlin.unity.io;
using bririlin.unity.util;
using bririlin.unity.form;

using Image = bririlin.unity.ui.Image;

using game;
using data;

namespace main
{
	public partial class AppData : SaveRecorder
	{
		public void LoadGame(int slot, bool auto)
		{
			RecordStore rsSys = null;
			ByteArrayInputStream bais = null;
			/*
			 * システムデータロード
			 */
			currentSaveSlot_ = slot;
			sysSave_.ints[SYSSAVEI_CURRENT_SAVE] = slot;
			SaveSystem();
			try
			{
				rsSys = RecordStore.OpenRecordStore(RS_SYSTEM);
				byte[] dataSys = RecordStore.ReadRecord(RS_SYSTEM, (auto ? RSSYS_AUTO1 : RSSYS_SAVE1) + currentSaveSlot_);
				Log.Info("data.Length =" + dataSys.Length, null);

				// セーブデータ
				save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
				save_.Load(dataSys);

				if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO)
				{
					save_.strs[SAVES_NAME] = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(save_.strs[SAVES_NAME]);
					save_.strs[SAVES_BEST_EFFICACY] = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(save_.strs[SAVES_BEST_EFFICACY]);
					save_.strs[SAVES_BEST_MOOD] = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(save_.strs[SAVES_BEST_MOOD]);
				}

				/*
				 * マップデータロード
				 */
				JarInflater ji = null;
				try
				{
					ji = new JarInflater(RSFILENAMESS[RS_RESOURCE][RSRES_MAP]);
					map_ = new Map();
					map_.LoadMap(java.lang.JString.New(ji.GetData("map00.map")));
				}
				finally
				{
					if (ji != null)
					{
						ji.Close();
					}
					ji = null;
				}

				NewData();

				// 文字列テーブル
				strTable_ = new Vector();
				if (save_.bins[SAVEB_STRTBLE].Length > 0)
				{
					bais = new ByteArrayInputStream(save_.bins[SAVEB_STRTBLE]);
					int num = StreamUtil.ReadInt(bais);
					for (int i = 0; i < num; i++)
					{
						strTable_.AddElement(StreamUtil.ReadString(bais));
					}
					bais.Close();
				}

				// ポップアップバッファ
				bais = new ByteArrayInputStream(save_.bins[SAVEB_POPUP_BUFFER]);
				popupScriptBuffer_ = new Vector();
				int sizePopup = StreamUtil.ReadInt(bais);
				for (int i = 0; i < sizePopup; i++)
				{
					int[] nums = new int[StreamUtil.ReadByte(bais)];
					for (int j = 0; j < nums.Length; j++)
					{
						nums[j] = StreamUtil.ReadInt(bais);
					}
					int type = StreamUtil.ReadInt(bais);
					string str = StreamUtil.ReadString(bais);
					popupScriptBuffer_.AddElement(new object[] { nums, new java.lang.JInteger(type), str });
				}
				bais.Close();

				// キャラクター
				characters_ = new Character[characterSource_.Length];
				for (int i = 0; i < characterSource_.Length; i++)
				{
					characters_[i] = new Character(i, characterSource_[i]);
				}
				characters_ = (Character[])AdjustDataList(characters_, DATA_CHARA);

				bais = new ByteArrayInputStream(save_.bins[SAVEB_CHARAS]);
				for (int i = 0; i < characters_.Length; i++)
				{
					characters_[i].Deserialize(bais);
				}
				bais.Close();

				// 人間関連、キャラデータが必要
				bais = new ByteArrayInputStream(save_.bins[SAVEB_HUMANS]);
				humans_ = DeserializeHumans(bais);
				bais.Close();

				// 客の指定
				bais = new ByteArrayInputStream(save_.bins[SAVEB_CUSTOMER_TASK]);
				int righNums = StreamUtil.ReadInt(bais);
				customerTask_ = new Vector();
				for (int i = 0; i < righNums; i++)
				{
					int[] righNum = new int[CTASK_END];
					for (int j = 0; j < righNum.Length; j++)
					{
						righNum[j] = StreamUtil.ReadInt(bais);
					}
					customerTask_.AddElement(righNum);
				}
				bais.Close();

				// マップオブジェクト、人間関連が必要
				bais = new ByteArrayInputStream(save_.bins[SAVEB_MAP]);
				map_.Deserialize(bais);
				bais.Close();

				// エベントカウンタ
				eventNum_ = new int[eventData_.Length];
				Array.Copy(save_.pros[SAVEP_EVENT_NUM].ints, eventNum_, save_.pros[SAVEP_EVENT_NUM].ints.Length);

				// 訪問人間の追加設定
				for (int i = 0; i < humans_.Size(); i++)
				{
					Human h = (Human)humans_.ElementAt(i);
					h.Deserialize2();
				}

				// 在庫
				bais = new ByteArrayInputStream(save_.bins[SAVEB_STOCK]);
				stock_ = DeserializeStock(bais);
				bais.Close();

				// アイテム
				for (int i = 0; i < itemData_.Length; i++)
				{
					if (itemData_[i] == null) continue;
					itemData_[i].NewGame();
				}
				bais = new ByteArrayInputStream(save_.bins[SAVEB_ITEMS]);
				int itemNums = StreamUtil.ReadInt(bais);
				for (int i = 0; i < itemNums && i < itemData_.Length; i++)
				{
					if (itemData_[i] == null) continue;
					itemData_[i].Deserialize(bais);
				}
				bais.Close();

				// 投資情報
				bais = new ByteArrayInputStream(save_.bins[SAVEB_INVESTS]);
				int investNums = StreamUtil.ReadInt(bais);
				for (int i = 0; i < investNums && i < investData_.Length; i++)
				{
					investData_[i].Deserialize(bais);
				}
				bais.Close();

				// 遅延イベント
				delayEvents_ = new Vector();

				bais = new ByteArrayInputStream(save_.bins[SAVEB_DELAY_EVENTS]);
				int delayNum = StreamUtil.ReadInt(bais);
				for (int i = 0; i < delayNum; i++)
				{
					DelayEvent d = new DelayEvent();
					d.Deserialize(bais);
					delayEvents_.AddElement(d);
				}
				bais.Close();
				// 取得済みチップ
				haveChipModels_ = ByteArrayToInt(save_.bins[SAVEB_HAVE_CHIPS], chipModels_.Length);

				// 営業日報
				bais = new ByteArrayInputStream(save_.bins[SAVEB_RECORD]);
				try
				{
					recordReports_ = JTool.MakeArray<long[][][]>(new int[] { REPORTTERM_END, REPORTTYPE_END, REPORT_END });
					for (int i = 0; i < recordReports_.Length; i++)
					{
						for (int j = 0; j < recordReports_[i].Length; j++)
						{
							for (int k = 0; k < recordReports_[i][j].Length; k++)
							{
								recordReports_[i][j][k] = StreamUtil.ReadLong(bais);
							}
						}
					}
				}
				catch (Exception) { }

				bais.Close();

				// チップ類
				bais = new ByteArrayInputStream(save_.bins[SAVEB_CHIP_MODELS]);
				for (int i = 0; i < chipModels_.Length; i++)
				{
					if (chipModels_[i] != null)
					{
						chipModels_[i].Deserialize(bais);
					}
				}
				bais.Close();

				// 案内本
				bais = new ByteArrayInputStream(save_.bins[SAVEB_GUIDEBOOKS]);
				int guideBookNum = StreamUtil.ReadInt(bais);
				for (int i = 0; i < guideBookNum && i < guideBookData_.Length; i++)
				{
					guideBookData_[i].Deserialize(bais);
					if (!guideBookData_[i].Check(GuideBookData.FLAG_SPECIAL) && !guideBookData_[i].entry_)
					{
						guideBookData_[i].votes_ = new Vector();
						guideBookData_[i].buildingVotePoints_ = new Vector();
					}
				}
				bais.Close();

				// 客のスロット番号
				bais = new ByteArrayInputStream(save_.bins[SAVEB_CUSTOMER_SLOT]);
				customerSlot_ = new int[CUSTOMERSLOT_MAX];
				for (int i = 0; i < customerSlot_.Length; i++)
				{
					customerSlot_[i] = -1;
				}
				int csNum = StreamUtil.ReadInt(bais);
				for (int i = 0; i < csNum; i++)
				{
					customerSlot_[i] = StreamUtil.ReadInt(bais);
				}
				bais.Close();

				// チェックイン待ち
				bais = new ByteArrayInputStream(save_.bins[SAVEB_RESERVE]);
				reserveCustomerNum_ = new int[characters_.Length];
				int reserveNum = StreamUtil.ReadByte(bais);
				for (int i = 0; i < reserveNum; i++)
				{
					reserveCustomerNum_[i] = StreamUtil.ReadInt(bais);
				}
				bais.Close();

				// ログ
				lodgingLog_ = new Vector();
				if (save_.bins[SAVEB_LOG].Length > 0)
				{
					bais = new ByteArrayInputStream(save_.bins[SAVEB_LOG]);
					int logNum = StreamUtil.ReadByte(bais);
					for (int i = 0; i < logNum; i++)
					{
						int[] log = new int[LOG_END];
						for (int j = 0; j < log.Length; j++)
						{
							log[j] = StreamUtil.ReadInt(bais);
						}
						lodgingLog_.AddElement(log);
					}
					bais.Close();
				}

				map_.DeserializeFinal();

				// 零タイム設定
				if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO)
				{
					save_.ints[SAVEI_GAME_SPEED] = 0;
				}
			}
			finally
			{
				if (bais != null)
				{
					bais.Close();
				}
				bais = null;

				if (rsSys != null)
				{
					rsSys.CloseRecordStore();
				}
				rsSys = null;
			}

			// クリア
			destructSmokes_.RemoveAllElements();

			canvas_.SetLinearFilterEnable(save_.ints[SAVEI_QUALITY] == 1);
		}

		public void DrawWindow(Graphics g, int GWidth, int GHeight, int GTop, string T_S)
		{
			DrawWindow(g, GWidth, GHeight, GTop, T_S, 120);
		}

		public void DrawWindow(Graphics g, int GWidth, int GHeight, int GTop, string T_S, int center)
		{
			T_S = Language.TranslateSoftLabel(T_S);
			int idx = T_S.LastIndexOf(' ');
			if (idx != -1)
			{
				string s1 = java.lang.StringEx.SubstringJ(T_S, 0, idx);
				if (T_S.IndexOf("投資計画書") != -1) {
					Log.Info(s1, null);
				}
				string s2 = Language.TranslateText(s1, true);
				if (s1 != s2)
				{
					T_S = s2 + java.lang.StringEx.SubstringJ(T_S, idx);
				}
			}
			Font drawFont = g.GetFont(null);

			int screenWidth = 240;
			int screenHeight = 240;

			// ダークエッジ
			g.SetColor(Graphics.GetColorOfRGB(77, 62, 56)); // オリジナル 4D3E38
			g.DrawRect(screenWidth / 2 - GWidth / 2 - 1, screenHeight / 2 - GHeight / 2 - 1 + GTop - 1, GWidth + 1, GHeight + 2);

			// 背景
			g.SetColor(Graphics.GetColorOfRGB(236, 224, 203)); // オリジナル ECE0CB
			g.FillRect(screenWidth / 2 - GWidth / 2, screenHeight / 2 - GHeight / 2 - 1 + GTop, GWidth, GHeight - 1);

			// 通気孔枠
			g.SetColor(Graphics.GetColorOfRGB(174, 158, 137)); // オリジナル ae9e89
			g.DrawRect(screenWidth / 2 - GWidth / 2, screenHeight / 2 - GHeight / 2 - 1 + GTop, GWidth - 1, GHeight);

			g.SetColor(Graphics.GetColorOfRGB(224, 206, 166)); // オリジナル E0CEA6
			g.DrawRect(screenWidth / 2 - GWidth / 2, screenHeight / 2 - GHeight / 2 - 1 + GTop, GWidth - 2, GHeight - 1);

			Seb titleBar = resCom_.seb[RESCOM_SEB_TITLEBAR];
			DrawSeb(g, screenWidth / 2 - GWidth / 2 + 1, screenHeight / 2 - GHeight / 2 + GTop, titleBar, resCom_.img, 0, 1000, 1000, GWidth - 2, -1);
			g.SetColor(Graphics.GetColorOfRGB(174, 158, 137));
			g.FillRect(screenWidth / 2 - GWidth / 2, screenHeight / 2 - GHeight / 2 + GTop + 16, GWidth - 2, 1);
			g.SetColor(Graphics.GetColorOfRGB(240, 232, 210));
			g.FillRect(screenWidth / 2 - GWidth / 2, screenHeight / 2 - GHeight / 2 + GTop + 16 + 1, GWidth - 2, 1);

			g.SetColor(Graphics.GetColorOfRGB(245, 255, 241));
			g.DrawString(T_S, center - drawFont.StringWidthF(T_S) / 2, screenHeight / 2 - GHeight / 2 - 1 + GTop + 3);
		}

		public void DrawBox(Graphics g, int BoxX1, int BoxY1, int BoxX2, int BoxY2)
		{
			DrawBox(g, BoxX1, BoxY1, BoxX2, BoxY2, 0);
		}

		public void DrawBox(Graphics g, int BoxX1, int BoxY1, int BoxX2, int BoxY2, int head)
		{
			int Box_Width = BoxX2 - BoxX1;
			int Box_Height = BoxY2 - BoxY1;
			g.SetColor(Graphics.GetColorOfRGB(254, 242, 222)); // オリジナル FEF2DE
			g.FillRect(BoxX1, BoxY1, Box_Width, Box_Height);
			g.SetColor(Graphics.GetColorOfRGB(180, 160, 134)); // オリジナル B4A086
			g.DrawRect(BoxX1, BoxY1, Box_Width - 1, Box_Height - 1);
			g.SetColor(Graphics.GetColorOfRGB(252, 231, 200)); // オリジナル FCE7C8
			g.DrawRect(BoxX1 + 1, BoxY1 + 1, Box_Width - 2 - 1, Box_Height - 2 - 1);
			g.SetColor(Graphics.GetColorOfRGB(206, 187, 153)); // オリジナル CEBB99
			g.DrawRect(BoxX1 + 2, BoxY1 + 2, Box_Width - 4 - 1, Box_Height - 4 - 1);

			resCom_.seb[RESCOM_SEB_WNDCORNER].DrawFrame(g, BoxX1, BoxY1, resCom_.img, head, -1);

			resCom_.seb[RESCOM_SEB_WNDCORNER].DrawFrame(g, BoxX2, BoxY1, resCom_.img, head + 1, -1);

			resCom_.seb[RESCOM_SEB_WNDCORNER].DrawFrame(g, BoxX2, BoxY2, resCom_.img, head + 2, -1);

			resCom_.seb[RESCOM_SEB_WNDCORNER].DrawFrame(g, BoxX1, BoxY2, resCom_.img, head + 3, -1);
		}

		public void DrawFillArcRect(Graphics g, int x, int y, int w, int h, int r, int r0, int g0, int b0, int r1, int g1, int b1)
		{
			g.SetColor(Graphics.GetColorOfRGB(r1, g1, b1));
			g.FillRoundRect(x, y, w, h, r);
			g.SetColor(Graphics.GetColorOfRGB(r0, g0, b0));
			g.FillRoundRect(x + 1, y + 1, w - 2, h - 2, r);
		}

		public void Draw3DBox(Graphics g, int offset_x, int offset_y, int width, int height, int[][] colors)
		{
			int bx = offset_x;
			int by = offset_y;
			int bw = width;
			int bh = height;
			g.SetColor(Graphics.GetColorOfRGB(colors[0][0], colors[0][1], colors[0][2]));
			g.DrawRect(bx, by, bw - 1, bh - 1);
			int bx2 = offset_x + 1;
			int by2 = offset_y + 1;
			int bw2 = width - 2;
			int bh2 = height - 2;
			g.SetColor(Graphics.GetColorOfRGB(colors[2][0], colors[2][1], colors[2][2]));
			g.DrawLine(bx2, by2, bx2 + bw2 - 1, by2, 1);
			g.DrawLine(bx2, by2 + 1, bx2, by2 + bh2 - 2, 1);
			g.SetColor(Graphics.GetColorOfRGB(colors[3][0], colors[3][1], colors[3][2]));
			g.DrawLine(bx2, by2 + bh2 - 1, bx2 + bw2 - 1, by2 + bh2 - 1, 1);
			g.DrawLine(bx2 + bw2 - 1, by2 + 1, bx2 + bw2 - 1, by2 + bh2 - 2, 1);
			int bx3 = offset_x + 2;
			int by3 = offset_y + 2;
			int bw3 = width - 4;
			int bh3 = height - 4;
			g.SetColor(Graphics.GetColorOfRGB(colors[1][0], colors[1][1], colors[1][2]));
			g.FillRect(bx3, by3, bw3, bh3);
		}

		public bool IsTopForm(FormBase formBase)
		{
			form.FormManager fm = form.FormManager.GetInstance();
			return formBase == fm.GetTopForm();
		}

		public int DrawSeb(Graphics g, int x, int y, Seb seb, Image[] imgs, int frame, int w1000, int h1000)
		{
			return this.DrawSeb(g, x, y, seb, imgs, frame, w1000, h1000, -1, -1);
		}
		
		public int DrawSeb(Graphics g, int x, int y, Seb seb, Image[] imgs, int frame, int w1000, int h1000, int maxWidth, int maxHeight)
		{
			int maxX = x;
			w1000 = Clamp(w1000, 0, 1000);
			h1000 = Clamp(h1000, 0, 1000);
			if (w1000 <= 0 || h1000 <= 0) {
				return maxX;
			}
			int[][] sprites = seb.GetSprites(frame);

			foreach (int[] sprite in sprites) {
				int wk_maxWidth = maxWidth;
				int wk_maxHeight = maxHeight;
				if (wk_maxWidth == -1) {
					wk_maxWidth = sprite[4];
				}
				if (wk_maxHeight == -1) {
					wk_maxHeight = sprite[5];
				}
				Image i = imgs[sprite[1]];
				g.DrawImage(i, x + sprite[6], y + sprite[7]
					, sprite[2], sprite[3], wk_maxWidth * w1000 / 1000, wk_maxHeight * h1000 / 1000);
				
				int newMaxX = x + sprite[6] + wk_maxWidth * w1000 / 1000;
				if (maxX < newMaxX) {
					maxX = newMaxX;
				}
			}

			return maxX;
		}

		public void DrawSeb(Graphics g, int x, int y, Seb seb, Image[] imgs, int frame, int ucnt)
		{
			int[][] sprites = seb.GetSprites(frame);
			foreach (int[] sprite in sprites)
			{
				Image i = imgs[sprite[1]];
				if (sprite[2] + ucnt * sprite[4] + sprite[4] < i.GetWidth())
				{
					g.DrawImage(i, x + sprite[6], y + sprite[7], sprite[2] + ucnt * sprite[4], sprite[3], sprite[4], sprite[5]);
				}
				else
				{
					g.DrawImage(i, x + sprite[6], y + sprite[7], sprite[2] + ucnt * sprite[4], sprite[3], sprite[4], sprite[5]);
				}
			}
		}

		public void DrawSebV(Graphics g, int x, int y, Seb seb, Image[] imgs, int frame, int vcnt)
		{
			int[][] sprites = seb.GetSprites(frame);
			foreach (int[] sprite in sprites)
			{
				Image i = imgs[sprite[1]];
				if (sprite[3] + vcnt * sprite[5] + sprite[5] < i.GetHeight())
				{
					g.DrawImage(i, x + sprite[6], y + sprite[7], sprite[2], sprite[3] + vcnt * sprite[5], sprite[4], sprite[5]);
				}
				else
				{
					g.DrawImage(i, x + sprite[6], y + sprite[7], sprite[2], sprite[3] + vcnt * sprite[5], sprite[4], sprite[5]);
				}
			}
		}

		public void DrawSeb(Graphics g, int x, int y, Seb seb, Image img, int frame)
		{
			int[][] sprites = seb.GetSprites(frame);

			foreach (int[] sprite in sprites) {
				if (sprite[1] < 0) {
					continue;
				}
				g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
			}

		}

		public void DrawSebScale(Graphics g, int x, int y, Seb seb, int frame, int width)
		{
			DrawSebScale(g, x, y, seb, frame, width, -1);
		}

		public void DrawSebScale(Graphics g, int x, int y, Seb seb, int frame, int width, int height)
		{
			ResourceManager manager = seb.GetManager();
			int[][] sprites = seb.GetSprites(frame);

			foreach (int[] sprite in sprites) {
				if (sprite[1] < 0) {
					continue;
				}
				int wk_width = width;
				int wk_height = height;
				if (wk_width == -1) {
					wk_width = sprite[4];
				}
				if (wk_height == -1) {
					wk_height = sprite[5];
				}
				Image i = manager.img[sprite[1]];
				g.DrawScaledImage(i, x + sprite[6], y + sprite[7], wk_width, wk_height
						, sprite[2], sprite[3], sprite[4], sprite[5]);
			}

		}

		public void DrawSebScale(Graphics g, int x, int y, int width, int height,
				Seb seb, int frame, int sx, int sy, int swidth, int sheight)
		{
			ResourceManager manager = seb.GetManager();
			int[][] sprites = seb.GetSprites(frame);

			foreach (int[] sprite in sprites) {
				if (sprite[1] < 0) {
					continue;
				}
				int wk_width = width != -1 ? width : sprite[4];
				int wk_height = height != -1 ? height : sprite[5];
				int wk_sx = sx != -1 ? sx : sprite[2];
				int wk_sy = sy != -1 ? sy : sprite[3];
				int wk_swidth = swidth != -1 ? swidth : sprite[4];
				int wk_sheight = sheight != -1 ? sheight : sprite[5];
				Image i = manager.img[sprite[1]];
				g.DrawScaledImage(i, x + sprite[6], y + sprite[7], wk_width, wk_height
						, wk_sx, wk_sy, wk_swidth, wk_sheight);
			}

		}


		public void DrawSebReverse(Graphics g, int x, int y, Seb seb, int frame, Image[] imgs)
		{
			int[][] sprites = seb.GetSprites(frame);

			foreach (int[] sprite in sprites)
			{
				if (sprite[1] < 0)
				{
					continue;
				}
				g.DrawImage(imgs[sprite[1]], x - sprite[6] - sprite[4], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
			}
		}
	
		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, Human human)
		{
			int flag = 0;
			if (BitUtil.Check(human.flag_, Human.FLAG_BATHROBE))
			{
				flag |= HUMANFLAG_BATHROBE;
			}
			if (BitUtil.Check(human.flag_, Human.FLAG_NUDE))
			{
				flag |= HUMANFLAG_NUDE;
			}
			int[] group = null;
			if (human.groupChara_.Length > 0)
			{
				group = human.groupChara_;
			}
			DrawHuman(g, x, y, sebId, frame, human.type_, human.GetCharacter(), flag, 0, group);
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara)
		{
			DrawHuman(g, x, y, sebId, frame, type, chara, 0, 0, null);
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara, int flag)
		{
			DrawHuman(g, x, y, sebId, frame, type, chara, flag, 0, null);
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara, int flag, int outlineColor)
		{
			DrawHuman(g, x, y, sebId, frame, type, chara, flag, 0, null);
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara, int flag, int outlineColor, int[] group)
		{
			if (group == null && chara.group_.Length > 0)
			{
				group = chara.group_;
			}

			if (group != null && group.Length > 1)
			{
				// アレンジ表示
				int[][] pos = null;
				if (chara.group_.Length == 3)
				{
					pos = new int[][] { new int[]{ -6, -3 }, new int[]{ 6, 3 }, new int[]{ -8, 4 } };
					if (sebId == RESBODY_EAT || sebId == RESBODY_SIT_DRINK)
					{
						pos = new int[][] { new int[]{ -8, -4 }, new int[]{ 8, 4 }, new int[2] };
					}
					if (sebId == RESBODY_BATH)
					{
						pos = new int[][] { new int[]{ -2, -5 }, new int[]{ 10, 1 }, new int[]{ -4, 2 } };
					}
					if (sebId == RESBODY_HEAD)
					{
						if ( frame == HEAD_SLEEP) {
							pos = new int[][] { new int[]{ -4, -2 }, new int[]{ 4, 2 }, new int[2] };
						} else {
							pos = new int[][] { new int[]{ -8, 0 }, new int[2], new int[]{ 8, 0 } };
						}
					}
				}
				else
				{
					if (chara.group_.Length == 2)
					{
						pos = new int[][] { new int[]{ -4, -2 }, new int[]{ 4, 2 } };
						if (sebId == RESBODY_EAT || sebId == RESBODY_SIT_DRINK)
						{
							pos = new int[][] { new int[]{ -6, -3 }, new int[]{ 6, 3 } };
						}
						if (sebId == RESBODY_BATH)
						{
							pos = new int[][] { new int[]{ -4, -2 }, new int[]{ 4, 2 } };
						}
						if (sebId == RESBODY_HEAD)
						{
							if (frame == HEAD_SLEEP) {
								pos = new int[][] { new int[]{ -4, -2 }, new int[]{ 4, 2 } };
							} else {
								pos = new int[][] { new int[]{ -4, 0 }, new int[]{ 4, 0 } };
							}
						}
					}
				}
				int[] rank = new int[pos.Length];
				for (int i = 0; i < rank.Length; i++)
				{
					rank[i] = i;
				}
				for (int i = 0; i < rank.Length - 1; i++)
				{
					for (int j = rank.Length - 1; j > i; j--)
					{
						if (pos[rank[j]][1] < pos[rank[j - 1]][1])
						{
							int c = rank[j];
							rank[j] = rank[j - 1];
							rank[j - 1] = c;
						}
					}
				}
				for (int i = 0; i < rank.Length; i++)
				{
					int target = rank[i];
					int id = chara.group_[target];
					bool flg = false;
					for (int j = 0; j < group.Length; j++)
					{
						if (group[j] == id)
						{
							flg = true;
						}
					}
					if (!flg)
					{
						continue;
					}
					data.Character tg = characters_[chara.group_[target]];
					int tgx = x + pos[target][0];
					int tgy = y + pos[target][1];
					if (sebId == RESBODY_HEAD) {
						tgy += tg.height_;
					}
					DrawHuman(g, tgx, tgy, sebId, frame, type, characters_[chara.group_[target]], flag, outlineColor);
				}
			}
			else
			{
				// シングル表示
				if (group != null)
				{
					chara = characters_[group[0]];
				}
				if (BitUtil.Check(flag, HUMANFLAG_REVERSE))
				{
					g.SetFlipMode(1);
				}

				int bodymin = 10;

				ResourceManager man = resBody_;

				// 老人用の動き
				if (chara.physique_ == data.Character.PHYSIQUE_OLD)
				{
					if (sebId == RESBODY_RACKET_L)
					{
						sebId = RESBODY_RACKET_L2;
					}
					if (sebId == RESBODY_DRINK)
					{
						sebId = RESBODY_DRINK2;
					}
				}
				// 幼女用の動き
				if (chara.physique_ == data.Character.PHYSIQUE_CHILD)
				{
					if (sebId == RESBODY_DRINK)
					{
						sebId = RESBODY_DRINK3;
					}
					else if (sebId == RESBODY_SONG)
					{
						sebId = RESBODY_SONG3;
					}
				}

				foreach (int[] sprite in man.seb[sebId].GetSprites(frame))
				{
					Image[] imgs = man.img;

					int sex = sprite[2];
					int sey = sprite[3];
					int dx = sprite[6];
					int dy = sprite[7];
					int imgId = sprite[1];
					if (imgId < 0)
					{
						continue;
					}

					bool isBody = imgId >= bodymin;
					bool isHead = imgId == 0 || imgId == 1;

					if (isHead)
					{
						int head = chara.head_;
						if (head < ZLOW)
						{
							sex %= 112;
							sey %= 16;
							// 表情位置は、一行15つまで
							int mod = head % 30;
							sex += mod / 15 * 112;
							sey += (mod % 15) * 16;
							imgId = head / 30;
						}
						else
						{
							sex %= 144;
							sey %= 16;
							sey += head % ZLOW * 16;
							imgId = 2;
						}
						imgs = resHead_.img;
						dy -= chara.height_;
					}
					else if (isBody)
					{
						imgId = bodymin + chara.body1_;
						if (BitUtil.Check(flag, HUMANFLAG_BATHROBE))
						{
							imgId = bodymin + chara.body2_;
						}
						if (BitUtil.Check(flag, HUMANFLAG_NUDE))
						{
							imgId = bodymin + chara.body3_;
						}
					}
					if (BitUtil.Check(flag, HUMANFLAG_OUTLINE))
					{
						// アウトライン描画はあきらめる
						continue;
					}

					if (BitUtil.Check(flag, HUMANFLAG_REVERSE))
					{
						g.DrawImage(imgs[imgId], x - dx - sprite[4], y + dy
							, sex, sey, sprite[4], sprite[5]);
					}
					else
					{
						int flipMode = sprite[8] * 1 + sprite[9] * 2;
						if (flipMode != 0)
						{
							g.SetFlipMode(flipMode);
						}
						g.DrawImage(imgs[imgId], x + dx, y + dy
							, sex, sey, sprite[4], sprite[5]);
						if (flipMode != 0)
						{
							g.SetFlipMode(0);
						}
					}
				}
				if (BitUtil.Check(flag, HUMANFLAG_REVERSE))
				{
					g.SetFlipMode(0);
				}
			}
		}

		public void DrawResident(Graphics g, int x, int y, int seb, int frame, int id)
		{
			int[][] sprites = resResident_.seb[seb].GetSprites(frame);
			foreach (int[] sprite in sprites)
			{
				int imgId = sprite[1];
				if (imgId == -1)
				{
					continue;
				}
				if (imgId == 0)
				{
					imgId = id;
				}
				g.DrawImage(resResident_.img[imgId], x + sprite[6], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
			}
		}

		public static bool ColRect(int x, int y, int left, int top, int right, int bottom)
		{
			return left < x && x < right && top < y && y < bottom;
		}

		public static bool ColRect(int left1, int top1, int right1, int bottom1, int left2, int top2, int right2, int bottom2)
		{
			if (right1 < left2 || bottom1 < top2 || left1 > right2 || top1 > bottom2)
			{
				return false;
			}
			return true;
		}

		public static string CommaSeparate(long value)
		{
			bool f = value < 0;
			if (f)
			{
				value = -value;
			}
			string vs = string.Empty + value;
			string s = string.Empty;
			int c = 0;
			for (int i = java.lang.StringEx.Length(vs) - 1; i >= 0; i--)
			{
				if (c > 0 && c % 3 == 0)
				{
					s = ',' + s;
				}
				s = java.lang.StringEx.CharAt(vs, i) + s;
				c++;
			}
			if (f)
			{
				s = '-' + s;
			}

			return s;
		}

		public int[] GetBRectSeb(Seb seb, int x, int y, int frame)
		{
			int[] rect = seb.GetBoundingRect();
			tmpInt4_[0] = x + rect[0];
			tmpInt4_[1] = y + rect[1];
			tmpInt4_[2] = rect[2];
			tmpInt4_[3] = rect[3];
			return tmpInt4_;
		}
	}
}
