/*
 * Runs one frame of a popup sub-screen. The base update runs first, then a wait countdown can hold
 * the screen still, and combined direction keys are filtered out. A notes popup may be offered,
 * and then the code branches on type_ to handle input for that one kind of screen: dialogs, the
 * main, info, system and save menus, talk, events, config, manual, save, news, wait, the final
 * score, the build list and facility info. Branches open children with Push, close this form with
 * Pop, swap the current form through formMan_, or fall through to Update2. Answers from pushed
 * dialogs come back through dialog_ on a later frame, and result_ on this form is left for whoever
 * opened it.
 */
namespace form {

	/// <summary>
    /// 子画面(ポップアップメニュー)
    /// </summary>
    public partial class SubForm : MyFormBase {
		/// <summary>
        /// 更新
        /// </summary>
		public override bool Update() {
			// The base class update runs before the wait check, so it still runs on frames that
			// return early below.
			base.Update();

	        // These are scratch variables shared by several branches; i and j hold the two values
	        // returned by FrameMenu.
	        int i, j, x, y;

			FormManager fm = FormManager.GetInstance();
			this.untilActiveHide_ = false;

			// ウエイト(画面を固定する為)
			if (wait_ > 0) {
				// While wait_ is positive, every form is redrawn and input is ignored. For
				// example, with wait_ 3, the first two frames return early (3→2, 2→1), and the
				// third reaches 0 and goes on with normal processing in that same frame.
				this.formMan_.DrawAllForms();
				wait_--;
				if (wait_ > 0) {
					return true;
				}
			}

			// 上下左右のキー判定処理
			int cnt = 0;
			// This counts how many of the four direction keys are held. If two or more are held at
			// once, the key buffer is cleared before any branch reads it.
			if (canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_UP)) cnt++;
			if (canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_DOWN)) cnt++;
			if (canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_LEFT)) cnt++;
			if (canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_RIGHT)) cnt++;
			if (cnt >= 2) canvas_.ClearKeyBuffer();

			// 解説キーが押された
			if (GetNotes() != null && canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_POINT)) {
				// The notes array carries two strings for MakeNotes and a third value kept in
				// notes_ of the new form, and this screen's type_ goes to arg1_. Returning the
				// Push result skips all other input for this frame.
				object[] notes = GetNotes();
				SubForm sf = MakeNotes((string)notes[0], (string)notes[1]);
				sf.notes_ = notes[2];
				sf.arg1_ = type_;
				return Push(sf);
			}

			// カウンタ
			loopCounter_ = (loopCounter_+1) % int.MaxValue;
			// A pending jingle is played once and then reset to -1, so each request sounds only
			// one time.
			if (jingle_ != -1) apdat_.PlayJingle(jingle_);
			jingle_ = -1;

			// 指アニメフレーム
			apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_L].Frame();
			// Both finger animations advance on every frame that gets past the wait and notes
			// checks, whatever the screen type.
			apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Frame();

			// 選択画面
			if (type_ == TYPE_DIALOG || type_ == TYPE_NO_MYMENU) {
				// Left and right wrap around the buttons. For example, with 2 buttons and select_
				// 0, left gives (0-1+2)%2 = 1.
				if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_RIGHT)) {
					// 次の項目へカーソル移動
					select_ = (select_+1) % selectButtons_.Length;
				} else if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_LEFT)) {
					// 前の項目へカーソル移動
					select_ = (select_-1+selectButtons_.Length) % selectButtons_.Length;
				} else if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) || (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_PLUS))) {
					// result_ is set before the pop so the opener can read the chosen button. On a
					// TYPE_NO_MYMENU screen, button 0 also opens a browser page, and Jp() chooses
					// between the two pages.
					result_ = select_;
					fm.Pop();

					if (type_ == TYPE_NO_MYMENU && result_ == 0) {
						// URL起動
						if (MyFormBase.Jp()) {
							bririlin.unity.ui.Canvas.OpenBrowser("http://gamesite.example/android/faq.html#licence");
						} else {
							bririlin.unity.ui.Canvas.OpenBrowser("http://gamesite.example/android/en/faq.html#licence");
						}
					}
				} else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU)) {
					// Backing out this way pops without writing result_, so it keeps whatever
					// value it held before.
					fm.Pop();
				} else if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_MENU) && canvas_.GetSoftLabelL() == ".") {
					// The menu key, when the left soft label reads ".", shows error_ in a native
					// dialog.
					bririlin.unity.native.util.Dialog dl = new bririlin.unity.native.util.Dialog(0, "error");
					dl.SetText(error_);
					dl.Show();
				}
			}

			// 主菜单界面
			else if (type_ == TYPE_MAIN_MENU) {
				// Nested submenus are placed 81 to the right of this menu and 25 per row down,
				// plus 1. For example, select_ 2 puts the submenu at y_+51.
				const int menuAdd = 81;
				// A stored dialog answering -1 closes every menu form at once. Any other answer
				// only clears dialog_.
				if (dialog_ != null) {
					i = dialog_.result_;
					dialog_ = null;
					if (-1 == i) {
						return apdat_.RemoveAllMenuForms();
					}
				}

				// FrameMenu returns null until a choice is made. Build, customer, purchase and
				// invest push a full screen and then fall through to RemoveAllMenuForms. Info and
				// system return right after pushing a nested submenu, so this menu stays beneath
				// it. Any other id also removes all menu forms.
				int[] menu = FrameMenu();
				if (menu != null) {
					i = menu[0];
					j = menu[1];
					if (i == MENU_BUILD) {					//新しい施設
						Push(new SubForm(TYPE_BUILD));
					} else if (i == MENU_CUSTOMER) {			//顧客一覧
						Push(new SubForm(TYPE_CUSTOMER_LIST));
					} else if (i == MENU_PURCHASE) {			//アイテム購入
						Push(new SubForm(TYPE_PURCHASE));
					} else if (i == MENU_INVEST) {				//投資
						Push(new SubForm(TYPE_INVEST_LIST));
					} else if (i == MENU_INFO) {				//資料
						return Push(MakeSubMenu(TYPE_INFO_MENU, x_+menuAdd, y_+25*(select_)+1, select_));
					} else if (i == MENU_SYSTEM) {				//システム
						return Push(MakeSubMenu(TYPE_SYSTEM_MENU, x_+menuAdd, y_+25*(select_)+1, select_));
					}
					return apdat_.RemoveAllMenuForms();
				}
				// The save soft label is checked only when FrameMenu made no choice this frame.
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_SAVE)) {
					return Push(new SubForm(TYPE_SAVE));
				}

			// 资料界面
			} else if (type_ == TYPE_INFO_MENU) {
				// When a dialog has come back, answer 0 pops this info menu. Any answer clears
				// dialog_ and ends the frame with false, before the menu is polled.
				if (dialog_ != null) {
					if (dialog_.result_ == 0) {
						Pop();
					}
					dialog_ = null;
					return false;
				}

				int[] menu = FrameMenu();
				if (menu != null) {
					i = menu[0];
					j = menu[1];
					if (i == MENU_HOTEL_INFO) {				//宿情報
						Push(new SubForm(TYPE_HOTEL_INFO));
					} else if (i == MENU_FACILITY_LIST) {		//施設リスト
						Push(new SubForm(TYPE_FACILITY_GROUP_LIST));
					} else if (i == MENU_CUSTOMER_LIST) {		//常連リスト
						Push(new SubForm(TYPE_LODGING_GROUP_LIST));
					} else if (i == MENU_GUIDEBOOK) {			//ガイドブック
						// A menu[1] value of zero shows a message instead of opening the guidebook
						// list.
						if (j == 0) {
							return Push(MakeDialog("エントリーしていません"));
						}
						Push(new SubForm(TYPE_GUIDEBOOK_LIST));
					} else if (i == MENU_DICTIONARY) {			//施設相性辞典
						// The dictionary opens only if at least one combination has left
						// STATE_UNFINDED. Otherwise a message is shown.
						int found = 0;
						for (int c=0; c<apdat_.combinationData_.Length; c++) {
							if (apdat_.combinationData_[c].state_ != data.CombinationData.STATE_UNFINDED) found++;
						}
						if (found == 0) {
							return Push(MakeDialog("組み合わせは\n一つも見つかっていません"));
						}
						Push(new SubForm(TYPE_DICTIONARY));
					}
					return apdat_.RemoveAllMenuForms();
				}

			// 系统设置界面
			} else if (type_ == TYPE_SYSTEM_MENU) {
				// A confirmed dialog is routed by dialogId_: 99 opens the game site, 100 returns
				// to the title form, and any other id removes every form.
				if (dialog_ != null) {
					if (dialog_.result_ == 0) {
						if (dialog_.dialogId_ == 99) {
							// ゲームサイト
							dialog_ = null;
							bririlin.unity.ui.Canvas.OpenBrowser(GameDefines.URL_SITE);
						} else if (dialog_.dialogId_ == 100) {
							// タイトルに戻る
							dialog_ = null;
							return formMan_.ChangeCurrentForm(apdat_.frmTitle_, false);
						} else {
							return formMan_.RemoveAllForms();
						}
					}
					// A declined or cancelled dialog is cleared, and the menu keeps running in the
					// same frame.
					dialog_ = null;
				}

				int[] menu = FrameMenu();
				if (menu != null) {
					i = menu[0];
					j = menu[1];
					if (i == MENU_SAVE) {						//セーブ
						Push(new SubForm(TYPE_SAVE));
					} else if (i == MENU_CONFIG) {
						Push(new SubForm(TYPE_CONFIG));
					} else if (i == MENU_TUTORIAL) {			//チュートリアル
						Push(new SubForm(TYPE_MANUAL));
					} else if (i == m_Menu_Button_closeAd) //去广告
					{
						// This logs a warning and sets GoodsId. When Success_removeAD returns
						// false, it also raises b_isClickToPurchase. Afterwards it falls through
						// to RemoveAllMenuForms like the other items.
						UnityEngine.Debug.LogWarning("付费去广告按钮点击!!!!!!");
						GameDefines.GoodsId = "offline_ad_off_case0";
						if (!main.AppData.Success_removeAD()) //不能去广告,先记这种支付情况
						{
							main.AppData.b_isClickToPurchase = true;
							UnityEngine.Debug.LogWarning("b_clickToPurchase --->true");
						}
					} else if (i == MENU_RANKING) {				//ハイスコアランキング
						// In the trial configuration, a talk form with a message replaces the
						// ranking screen.
						if (bririlin.common.cfg.Config.TRIAL_VERSION) {
							return Push(MakeTalkForm(main.AppData.CHARA_MINAKO, "ハイスコアは<br>正式版でご利用頂けます!!", null));
						}
						Push(new RankForm());
					} else if (i == MENU_EXIT) {				//終了
						// When B_NeedCallSDKQuit is set, quitting goes through the SDK call and no
						// dialog is shown. Otherwise the confirmation is kept in dialog_ so its
						// answer is seen at the top of this branch on a later frame.
						if (GameDefines.B_NeedCallSDKQuit) {
							TalkingDataGA.DoSDKCallQuit();
							return true;
						}
						dialog_ = MakeDialog("ゲームを終了します", BUTTONSTR_HAI_IIE, 1);
						return Push(dialog_);
					} else if (i == MENU_TITLE) {				//タイトルに戻る
						// dialogId_ 100 tags this confirmation so the handler above switches to
						// the title form instead of removing all forms.
						dialog_ = MakeDialog(LT("ゲームを保存せず\nタイトルへ戻りますか？"), BUTTONSTR_HAI_IIE, 1);
						dialog_.dialogId_ = 100;
						return Push(dialog_);
					}
					return apdat_.RemoveAllMenuForms();
				}
				// The site soft label opens the page and ends the frame, leaving the menu open.
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_SITE)) {
					// ゲームサイト
					bririlin.unity.ui.Canvas.OpenBrowser(GameDefines.URL_SITE);
					return true;
				}

			} else if (type_ == TYPE_SAVE_MENU) {
				// A confirmed dialog pops this menu while result_ still holds the 1 or 2 set when
				// the dialog opened, so the opener sees the choice. Declining clears the dialog
				// and keeps the menu.
				if (dialog_ != null) {
					if (dialog_.result_ == 0) {
						return Pop();
					}
					dialog_ = null;
				}

				int[] menu = FrameMenu();
				if (menu != null) {
					i = menu[0];
					j = menu[1];
					// Continue needs no confirmation, so result_ 0 is returned at once.
					if (i == MENU_CONTINUE) {
						result_ = 0;
						return Pop();
					} else if (i == MENU_NEWGAME) {
						result_ = 1;
						dialog_ = MakeDialog("今のセーブデータに\n上書きされます", BUTTONSTR_HAI_IIE, 1);
						return Push(dialog_);
					} else if (i == MENU_DELETE) {
						result_ = 2;
						dialog_ = MakeDialog("今のセーブデータは\n消えてしまいます", BUTTONSTR_HAI_IIE, 1);
						return Push(dialog_);
					}
				}

			// 对话界面
			} else if (type_ == TYPE_TALK) {
				data.Character chara = apdat_.characters_[humanCharaIndex_];
				// The text layout advances every frame, so text keeps revealing without input.
				textLay_.Frame();

				apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Frame();
				if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) || (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_PLUS))) {
					// OK on unfinished text flushes it out in full. On finished text it moves to
					// the next page. After the last page, nextIndex_ -1 closes the talk; any other
					// value loads talks_[nextIndex_].
					if (textLay_.IsEnd()) {
						textIdx_++;
						if (textIdx_ < textAry_.Length) {
							textLay_.SetText(textAry_[textIdx_]);
						} else {
							if (nextIndex_ == -1) {
								return Pop();
							} else {
								// A talk record is split on tabs: field 0 is a character index,
								// field 1 is the next talk index, and the remaining fields are the
								// pages. For example, a record with fields 3, -1, A, B shows
								// character 3, pages A and B, and then closes.
								string talk = main.AppData.talks_[nextIndex_];
								if (talkArg_ != null) {
									// Arguments are substituted before splitting, so they may fill
									// any field.
									talk = bririlin.unity.util.StringUtil.Replace(talk, talkArg_);
								}

								string[] ss = bririlin.unity.util.StringUtil.Split(talk, "\t");
								i = java.lang.JInteger.ParseInt(ss[0]);
								// A character index of -1 falls back to the index stored in the
								// save data. If that is also -1, character 0 is used.
								if (i == -1) {
									i = apdat_.save_.ints[main.AppData.SAVEI_RIDE_TALK_CHARA];
								}
								if (i == -1) {
									i = 0;
								}
								chara = apdat_.characters_[i];
								humanCharaIndex_ = i;

								nextIndex_ = java.lang.JInteger.ParseInt(ss[1]);
								textAry_ = new string[ss.Length - 2];
								// The pages are copied from field 2 onward, so textAry_ gets
								// ss.Length-2 entries.
								java.lang.JSystem.Arraycopy(ss, 2, textAry_, 0, ss.Length - 2);
								textIdx_ = 0;
								textLay_.SetText(textAry_[textIdx_]);
							}
						}
					} else {
						textLay_.Flush();
					}
				}

			// 事件界面 
			} else if (type_ == TYPE_EVENT) {

				if (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_PLUS)) {
					// Debug input jumps frame_ straight to the threshold of 17 that gates input
					// below.
					frame_ = 17;
				}

				if (frame_ >= 17) {
					apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Frame();
					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) || (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_PLUS))) {
						// Each OK shows the next event page. If SetEvent throws, the exception is
						// logged when PRINT is on and the form closes. Passing the last page also
						// closes it.
						page_ ++;
						if (page_ < eventIds_.Length) {
							try {
								SetEvent(page_);
							} catch (System.Exception t) {
								if (bririlin.common.cfg.Config.PRINT) bririlin.unity.util.Log.Info(t);
								return Pop();
							}
						} else {
							return Pop();
						}
					}
				}

			// 施設/家/サービス
			} else if (type_ == TYPE_NEW_BUILD || type_ == TYPE_NEW_CUSTOMER || type_ == TYPE_NEW_EFFICACY) {
				// As with events, input is ignored until frame_ reaches 17, and then one OK closes
				// the notice.
				if (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_PLUS)) {
					frame_ = 17;
				}

				if (frame_ >= 17) {
					apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Frame();
					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) || (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_PLUS))) {
						return Pop();
					}
				}

			// 系统设置界面
			} else if (type_ == TYPE_CONFIG) {
				// frame_ cycles 0 to 19 here.
				frame_ = (frame_+1)%20;
				if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_UP)) {
					// Up wraps upward. For languages other than ja-JP and en-US, landing on the
					// currency row steps one more row in the same direction, so that row is
					// skipped.
					select_ = (select_-1+CONFIG_NAMES.Length) % CONFIG_NAMES.Length;
					if (bririlin.unity.util.Language.GetLanguageCode() != "ja-JP" 
						&& bririlin.unity.util.Language.GetLanguageCode() != "en-US" 
						&& select_ == CONFIG_CURRENCY) {
						select_ --;
					}
				}
				if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_DOWN)) {
					// Down wraps downward, with the same skip of the currency row.
					select_ = (select_+1) % CONFIG_NAMES.Length;
					if (bririlin.unity.util.Language.GetLanguageCode() != "ja-JP" 
						&& bririlin.unity.util.Language.GetLanguageCode() != "en-US" 
						&& select_ == CONFIG_CURRENCY) {
						select_ ++;
					}
				}
				// The stored value is mapped to what is displayed. Reversed rows flip 0 and 1. For
				// orientation, a stored -1 becomes 0 and any other value becomes 1; for example, a
				// stored 2 shows as 1.
				int val = GetTouchValue(CONFIG_VALUES[select_], 0);
				if (CONFIG_VALUE_REVERSE[select_]) val = (val+1) % 2;
				if (select_ == CONFIG_ORIENTATION) {
					if (val == -1) {
						val = 0;
					} else {
						val = 1;
					}
				}

				int _before = val;
				// The speed row can change only after SYSSAVEI_OPEN_HIGHSPEED is nonzero. Left and
				// right wrap within CONFIG_VALUE_MAX; for example, with max 3 and val 0, left
				// gives 2.
				if (select_ != CONFIG_SPEED || apdat_.sysSave_.ints[main.AppData.SYSSAVEI_OPEN_HIGHSPEED] != 0) {
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_LEFT)) {
						val = (val-1+CONFIG_VALUE_MAX[select_]) % CONFIG_VALUE_MAX[select_];
					}
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_RIGHT)) {
						val = (val+1) % CONFIG_VALUE_MAX[select_];
					}
				}
				// A value is written only when it changed. It is first mapped back: reversed rows
				// flip again, and orientation 0 becomes -1 while 1 becomes the app's current
				// orientation.
				if (_before != val) {
					if (CONFIG_VALUE_REVERSE[select_]) val = (val+1) % 2;
					if (select_ == CONFIG_ORIENTATION) {
						if (val == 0) {
							val = -1;
						} else {
							val = app_.GetOrientation();
						}
					}
					SetTouchValue(CONFIG_VALUES[select_], val);
				}
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU)) {
					try {
						// A failed system save is logged when PRINT is on, and the screen closes
						// anyway.
						apdat_.SaveSystem();
					} catch (System.Exception t1) {
						if (bririlin.common.cfg.Config.PRINT) bririlin.unity.util.Log.Info(t1);
					}
					return Pop();
				}

			// 游戏攻略
			} else if (type_ == TYPE_MANUAL) {
				frame_ = (frame_+1)%20;
				// frame2_ counts upward across frames, while frame_ cycles 0 to 19.
				frame2_ = (frame2_+1)%int.MaxValue;

				int _before = page_;
				if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) || canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_RIGHT)) {
					// OK or right advances the page and left goes back, both wrapping over
					// manualTexts_. A changed page is set and flushed so it appears whole at once.
					page_ = (page_+1)%apdat_.manualTexts_.Length;
				}
				if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_LEFT)) {
					page_ = (page_-1+apdat_.manualTexts_.Length)%apdat_.manualTexts_.Length;
				}
				if (_before != page_) {
					textLay_.SetText(apdat_.manualTexts_[page_]);
					textLay_.Flush();
				}
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU, bririlin.unity.ui.Canvas.KEY_OK)) {
					return Pop();
				}

			} else if (type_ == TYPE_SAVE) {
				// Saving is a three-step state machine. Step 0 only moves to 1, so a frame passes
				// before SaveGame runs. Step 1 saves and sets text_ to a completion or failure
				// message, the failure one including saveLine_ and the exception. Step 2 waits for
				// the player to close.
				if (saveState_ == 0) {
					saveState_ = 1;

				} else if (saveState_ == 1) {
					try {
						apdat_.SaveGame();
						text_ = "ゲームセーブ完了";
					} catch (System.Exception t2) {
						if (bririlin.common.cfg.Config.PRINT) bririlin.unity.util.Log.Info(t2);
						text_ = "セーブに失敗しました【" + apdat_.saveLine_ + "】" + t2;
					}
					saveState_ = 2;

				} else if (saveState_ == 2) {
					if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU, bririlin.unity.ui.Canvas.KEY_OK)) {
						return Pop();
					}
				}

			// 最近の出来事
			} else if (type_ == TYPE_NEWS) {
				frame_ = (frame_+1)%20;
				// Left and right wrap over pagesNum_. The +pagesNum_ on the right step does not
				// change the result.
				if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_LEFT)) {
					page_ = (page_-1+pagesNum_)%pagesNum_;
				}
				if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_RIGHT)) {
					page_ = (page_+1+pagesNum_)%pagesNum_;
				}
				if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) || (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(bririlin.unity.ui.Canvas.KEY_PLUS))) {
					// OK moves forward without wrapping, and stepping past the last page closes
					// the news.
					page_++;
					if (page_ >= pagesNum_) {
						return Pop();
					}
				}
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU)) {
					return Pop();
				}

			// ウエイト
			} else if (type_ == TYPE_WAIT) {
				// value1_ counts frames down; for example, a value1_ of 1 pops on the first frame.
				value1_--;
				if (value1_ <= 0) {
					return Pop();
				}

				// 结局界面
			} else if (type_ == TYPE_CLEARPOINT) {
				// select_ walks the score rows, and POINT_PAGE[page_] bounds how many rows this
				// page reveals. Each frame adds POINT_ADD to the shown value, capped at the
				// target. For example, a target of 250 with a step of 100 shows 100, 200, 250,
				// then moves to the next row. OK snaps the current row to its target at once.
				if (select_ < POINT_PAGE[page_]) {
					// カウントアップ表示
					edEffectPoints_[select_] = main.AppData.ClampMax(edEffectPoints_[select_]+POINT_ADD[select_], edPoints_[select_]);
					if (edEffectPoints_[select_] >= edPoints_[select_] || canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK)) {
						// スキップ
						edEffectPoints_[select_] = edPoints_[select_];
						select_++;
					}
				} else {
					// Once every row is shown, OK turns the page. Reaching page 2 finishes the
					// scoring.
					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK)) {
						page_ ++;
						if (page_ >= 2) {
							int ed = main.AppData.EVENT_ED_LOWSCORE;
							// A new high score needs a total strictly above the stored one. It
							// also stores the player name and picks the high-score ending event
							// over the low-score one.
							if (apdat_.GetHighScore() < edPoints_[POINT_TOTAL2]) {
								apdat_.SetHighScore(edPoints_[POINT_TOTAL2]);
								apdat_.sysSave_.strs[main.AppData.SYSSAVES_HIGHSCORE_NAME] = apdat_.save_.strs[main.AppData.SAVES_NAME];
								ed = main.AppData.EVENT_ED_HIGHSCORE;
							}
							apdat_.ExecEvent(ed, apdat_.save_.strs[main.AppData.SAVES_NAME] + "\t" + main.AppData.CommaSeparate(edPoints_[POINT_TOTAL2]));
							// 人气最高纪录保存

							bririlin.unity.util.Property popularity = apdat_.sysSave_;
							// The popularity byte array is created at the size of the character
							// list when it is empty. It keeps each normal customer's best value,
							// clamped to 0..100; for example, a stored 40 with popularity 55
							// becomes 55, and popularity 130 stores 100.
							if (popularity.bins[main.AppData.SYSSAVEB_POPULARITY].Length == 0) {
								popularity.bins[main.AppData.SYSSAVEB_POPULARITY] = new byte[apdat_.characters_.Length];
							}
							for (int c = 0; c < apdat_.characters_.Length; c++) {
								data.Character chara = apdat_.characters_[c];
								if (chara.CheckNormalCustomer() && popularity.bins[main.AppData.SYSSAVEB_POPULARITY][c] < chara.popularity_) {
									popularity.bins[main.AppData.SYSSAVEB_POPULARITY][c] = (byte)main.AppData.Clamp(chara.popularity_, 0, 100);
								}
							}
							//  ガーデン関連
							int[][] gardens = new int[][] {
								new int[] {main.AppData.SYSSAVEI_AZALEA, main.AppData.CHIP_AZALEA},
								new int[] {main.AppData.SYSSAVEI_LANTERN, main.AppData.CHIP_LANTERN},
								new int[] {main.AppData.SYSSAVEI_BAMBOO, main.AppData.CHIP_BAMBOO},
								new int[] {main.AppData.SYSSAVEI_MAPLE, main.AppData.CHIP_MAPLE},
								new int[] {main.AppData.SYSSAVEI_UME, main.AppData.CHIP_UME},
								new int[] {main.AppData.SYSSAVEI_LAKE, main.AppData.CHIP_LAKE}
							};
							// Each pair holds a system-save slot and a chip model. A slot is set
							// to 1 when its model is found, and it is never cleared here.
							for (int b = 0; b < gardens.Length; b++) {
								int model = gardens[b][1];
								if (apdat_.chipModels_[model].state_ == data.ChipModel.STATE_FINDED) {
									popularity.ints[gardens[b][0]] = 1;
								}
							}
							//  男宴会場関連
							if (apdat_.chipModels_[main.AppData.CHIP_LBATH_MALE].state_ == data.ChipModel.STATE_FINDED) {
								// The first placed building of the male bath model supplies the
								// efficacies when one exists; otherwise the model's own values are
								// used. The loop length comes from the saved array.
								game.Building building = null;
								if (apdat_.map_.modelTable_[main.AppData.CHIP_LBATH_MALE].Size() > 0) {
									building = (game.Building)apdat_.map_.modelTable_[main.AppData.CHIP_LBATH_MALE].FirstElement();
								}
								data.ChipModel chipModel = apdat_.chipModels_[main.AppData.CHIP_LBATH_MALE];
								for (int c = 0; c < popularity.bins[main.AppData.SYSSAVEB_EFFICACIES_MALE].Length; c++) {
									popularity.bins[main.AppData.SYSSAVEB_EFFICACIES_MALE][c] = (byte)(building != null ? building.efficacies_[c] : chipModel.efficacies_[c]);
								}
							}
							//  女宴会場関連
							if (apdat_.chipModels_[main.AppData.CHIP_LBATH_FEMALE].state_ == data.ChipModel.STATE_FINDED) {
								// The female bath is recorded the same way as the male one above.
								game.Building building = null;
								if (apdat_.map_.modelTable_[main.AppData.CHIP_LBATH_FEMALE].Size() > 0) {
									building = (game.Building)apdat_.map_.modelTable_[main.AppData.CHIP_LBATH_FEMALE].FirstElement();
								}
								data.ChipModel chipModel = apdat_.chipModels_[main.AppData.CHIP_LBATH_FEMALE];
								for (int d = 0; d < popularity.bins[main.AppData.SYSSAVEB_EFFICACIES_FEMALE].Length; d++) {
									popularity.bins[main.AppData.SYSSAVEB_EFFICACIES_FEMALE][d] = (byte)(building != null ? building.efficacies_[d] : chipModel.efficacies_[d]);
								}
							}
							// The system save here has no try block, unlike the config screen's
							// save.
							apdat_.SaveSystem();
							return Pop();
						}
					}
				}

			// 建设界面
			} else if (type_ == TYPE_BUILD) {
				// Every form is redrawn each frame, and input waits until frame_ reaches 3.
				formMan_.DrawAllForms();

				// limit is the highest cursor index of a two-column grid. It is at least 5 and
				// forced odd so both columns share rows. For example, 8 entries give 7, 4 give 5,
				// and 10 give 9.
				int frame = 3;
				if (frame_ >= frame) {
					// カーソル移動
					int limit = 5;
					if ((buildList_[buildCategory_].Length-1) > limit) {
						limit = buildList_[buildCategory_].Length-1;
					}
					if (limit%2 == 0) limit++;
					int b = buildCategory_;
					int a = select_;
					int c = 0;
					
					// Up moves one row, which is two indices. At the top it wraps to the bottom
					// row in the same column; for example, with limit 7, select_ 1 goes to 7 and
					// select_ 0 goes to 6.
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_UP)) {
						if (select_ - 2 >= 0) {
							select_ -= 2;
						} else {
							int parity = select_%2;
							select_ = limit;
							if (select_%2 != parity) {
								select_ = main.AppData.ClampMin(select_-1, 0);
							}
						}
					}
					// Down at the bottom wraps to row 0, landing on 0 or 1 to keep the column.
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_DOWN)) {
						if (select_ + 2 <= limit) {
							select_ += 2;
						} else {
							int parity = select_%2;
							select_ = 0;
							if (select_%2 != parity) {
								select_ = main.AppData.ClampMax(select_+1, limit);
							}
						}
					}
					// Left in the right column moves left. Left in the left column asks for the
					// previous category, and right does the mirror.
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_LEFT)) {
						if (select_%2==1) {
							select_--;
						} else {
							c = -1;
						}
					}
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_RIGHT)) {
						if (select_%2==0) {
							select_++;
						} else {
							c = 1;
						}
					}
					// A category change wraps over BCATEGORY_END. It recomputes scrollMaximum_ as
					// the row count minus one (5 entries give 2) and resets the scroll. The cursor
					// lands on 1 when moving left, otherwise on 0.
					if (c != 0) {
						buildCategory_ = (buildCategory_+c+BCATEGORY_END)%BCATEGORY_END;
						scrollMaximum_ = (buildList_[buildCategory_].Length+1)/2-1;
						scrollValue_ = 0;
						select_ = 0;
						if (c == -1)
							select_ ++;
					}
					// Soft labels change only when the category or selection changed. The details
					// label appears only for a real entry whose model has FLAG_SELECT.
					if (b != buildCategory_ || a != select_) {
						if (select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] != -1 
							&& apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(data.ChipModel.FLAG_SELECT)) {
							SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_SYOUSAI], main.AppData.softLabels_[configData_[type_][1]], null);
						} else {
							SetSoftLabel(main.AppData.softLabels_[configData_[type_][0]], main.AppData.softLabels_[configData_[type_][1]], null);
						}
					}

					// スクロール
					int limitBottom = 3;
					// This keeps the selected row among the 3 visible rows. For example, with
					// scrollValue_ 0 and select_ 6, y is 3 and scrollValue_ becomes 1.
					y = select_/2;
					if (y >= scrollValue_+limitBottom) {
						scrollValue_ = y-(limitBottom-1);
					}
					if (y < scrollValue_) {
						scrollValue_ = y;
					}

					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK)) {
						// An entry whose first value is -1 asks the game form for destruct mode,
						// and the form switches only if that call returns true.
						if (select_ < buildList_[buildCategory_].Length) {
							int[] choice = buildList_[buildCategory_][select_];
							if (choice[0] == -1) {
								if (apdat_.frmGame_.DestructMode()) {
									return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
								}
							} else {
								data.ChipModel chipModel = apdat_.chipModels_[choice[1]];
								j = chipModel.price_;
								// A unique model needs a positive haveChipModels_ count. A price
								// of zero or less skips the money check.
								if (chipModel.Check(data.ChipModel.FLAG_UNIQUE) && apdat_.haveChipModels_[chipModel.id_] <= 0) {
									return Push(MakeDialog("これ以上建てられません\n既存の建物を撤去してください"));
								} else if (j > 0 && j > apdat_.save_.lngs[main.AppData.SAVEL_MONEY]) {
									return Push(MakeDialog("資金が足りません"));
								}
								// After a successful build mode, at most one explanation follows.
								// The bath event runs once per save; otherwise the build or road
								// talk runs once, remembered by bits in SAVEI_FLAG.
								if (apdat_.frmGame_.BuildMode(choice[1])) {
									apdat_.frmGame_.buildEffectWait_ = 0;
									formMan_.ChangeCurrentForm(apdat_.frmGame_, false);

									// イベント
									if (chipModel.type_ == data.ChipModel.TYPE_BATH
										&& chipModel.id_ != main.AppData.CHIP_LBATH_MALE
										&& chipModel.id_ != main.AppData.CHIP_LBATH_FEMALE
										&& !apdat_.CheckAlreadyEvent(main.AppData.EVENT_EXPL_BATH)) {
										apdat_.ExecEvent(main.AppData.EVENT_EXPL_BATH);
									} else if (apdat_.frmGame_.state_ == GameForm.STATE_BUILD
											&& !bririlin.unity.util.BitUtil.Check(apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_EXPL_BUILD)) {
										Push(MakeTalkForm(0, "画面をスクロールしながら建てる場所を選びます。建物をタッチしながら動かせば細かい調整もできます。", string.Empty));
										apdat_.save_.ints[main.AppData.SAVEI_FLAG] |= main.AppData.FLAG_EXPL_BUILD;
									} else if (apdat_.frmGame_.state_ == GameForm.STATE_BUILD_ROAD
											&& !bririlin.unity.util.BitUtil.Check(apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_EXPL_BUILD_ROAD)) {
										Push(MakeTalkForm(0, "これから廊下を敷きます!!<br>敷き始めたい場所をタッチで決めると、そのままドラッグで廊下を伸ばせます。", string.Empty));
										apdat_.save_.ints[main.AppData.SAVEI_FLAG] |= main.AppData.FLAG_EXPL_BUILD_ROAD;
									}
									return true;
								}
							}
						}
					} else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_SYOUSAI)) {
						// The details screen opens only for the same FLAG_SELECT entries that show
						// the details label.
						if (select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] != -1 
							&& apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(data.ChipModel.FLAG_SELECT)) {
							SubForm sf = new SubForm(TYPE_BUILD_INFO);
							sf.chipModel_ = apdat_.chipModels_[buildList_[buildCategory_][select_][1]];
							return Push(sf);
						}
					}
				}
				// Back is checked outside the frame_ gate, so it works from the first frame.
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU)) {
					return Pop();
				}

			// 施設情報
			} else if (type_ == TYPE_BUILD_INFO) {
				// Any stored dialog answer other than -1 closes this info form.
				if (dialog_ != null) {
					if (dialog_.result_ != -1) {
						return Pop();
					}
					dialog_ = null;
				}

				frame_ = (frame_+1)%20;

				// Page turning exists only for models with FLAG_VISIT. A page change sets soft
				// labels: rename only on the default page with a placed mapchip_, dictionary only
				// on the affinity page.
				bool checkVisit = chipModel_.Check(data.ChipModel.FLAG_VISIT);
				if (checkVisit) {
					int val;
					int _before = page_;
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_LEFT)) {
						page_ = (page_-1+buildInfoPages_.Length)%buildInfoPages_.Length;
					}
					if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_RIGHT)) {
						page_ = (page_+1)%buildInfoPages_.Length;
					}
					if (_before != page_) {
						val = buildInfoPages_[page_];
						if (val == BUILDINFOPAGE_DEFAULT && mapchip_ != null) {
							SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_KAIMEI], main.AppData.softLabels_[configData_[type_][1]], null);
						} else if (val == BUILDINFOPAGE_AFFINITY) {
							SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_DICTIONARY], main.AppData.softLabels_[configData_[type_][1]], null);
						} else {
							SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_NONE], main.AppData.softLabels_[configData_[type_][1]], null);
						}
						scrollValue_ = 0;

						// On the item page, list1_ is rebuilt with the itemData_ indices of items
						// this model can use, found by itemUseNum_ being above zero.
						if (buildInfoPages_[page_] == BUILDINFOPAGE_ITEM) {
							java.util.Vector useItems = new java.util.Vector();		//施設への利用可能アイテム
							for (int c=0; c<apdat_.itemData_.Length; c++) {
								data.ItemData itemData = apdat_.itemData_[c];
								if (chipModel_.itemUseNum_[itemData.id_] > 0) {
									useItems.AddElement(new java.lang.JInteger(c));
								}
							}
							list1_ = apdat_.IntegerVectorToIntAry(useItems);
						}
					}

					val = buildInfoPages_[page_];
					if (val == BUILDINFOPAGE_RECORD) {
						// 利用記録
						if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_UP)) {
							// Record scrolling is clamped so the last SHOW_BUILD_RECORD_H rows
							// stay filled; for example, 10 records with a height of 4 allow 0 to
							// 6.
							scrollValue_ = main.AppData.Clamp(scrollValue_-1, 0, ary1_.Size()-SHOW_BUILD_RECORD_H);
						} else if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_DOWN)) {
							scrollValue_ = main.AppData.Clamp(scrollValue_+1, 0, ary1_.Size()-SHOW_BUILD_RECORD_H);
						}
					}

					if (val == BUILDINFOPAGE_ITEM) {
						// アイテム欄
						if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_UP)) {
							// Item scrolling uses the same clamp over list1_.
							scrollValue_ = main.AppData.Clamp(scrollValue_-1, 0, list1_.Length-SHOW_BUILD_ITEM_H);
						} else if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_DOWN)) {
							scrollValue_ = main.AppData.Clamp(scrollValue_+1, 0, list1_.Length-SHOW_BUILD_ITEM_H);
						}
					}

					if (val == BUILDINFOPAGE_EFFICACY) {
						// サービス
						if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_UP)) {
							// The service cursor wraps. OK runs the selected service's
							// selectScript_ only once that service is found.
							select_ = (select_-1+list2_.Length)%list2_.Length;
						} else if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_DOWN)) {
							select_ = (select_+1)%list2_.Length;
						}
						if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) && apdat_.efficacyData_[list2_[select_]].state_ == data.EfficacyData.STATE_FINDED) {
							apdat_.ExecuteScript(apdat_.efficacyData_[list2_[select_]].selectScript_, true, null, null, 0);
						}
					}

					if (val == BUILDINFOPAGE_AFFINITY) {
						// 相性を持つ施設
						if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_UP)) {
							// Affinity scrolling wraps over ary2_ instead of clamping.
							scrollValue_ = (scrollValue_-1+ary2_.Size())%ary2_.Size();
						} else if (canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_DOWN)) {
							scrollValue_ = (scrollValue_+1)%ary2_.Size();
						}
					}
				}
				if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK)) {
					if (mapchip_ != null) {
						// OK on the default page of a placed, visitable facility collects stocked
						// items in the item category. It shows a message when there are none, or
						// otherwise pushes the item-use screen with that list, the map chip and
						// the model.
						int val = buildInfoPages_[page_];
						if (val == BUILDINFOPAGE_DEFAULT) {
							if (checkVisit) {
								java.util.Vector items = new java.util.Vector();	//アイテム一覧
								for (int c=0; c<apdat_.stock_.Length; c++) {
									if (apdat_.stock_[c] > 0 && apdat_.itemData_[c].category_ == data.CategoryData.ID_ITEM) {
										items.AddElement(new java.lang.JInteger(c));
									}
								}
								if (items.Size() == 0) {
									return Push(MakeDialog("ｱｲﾃﾑを持っていません"));
								}
								int[] useItems = apdat_.IntegerVectorToIntAry(items);
								
								SubForm sf = new SubForm(TYPE_USE_ITEM);
								sf.list1_ = useItems;
								sf.mapchip_ = mapchip_;
								sf.chipModel_ = chipModel_;
								return Push(sf);
							}
						}
					}
					
				} else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_KAIMEI)) {
					// The rename panel starts from the current name and returns true at once; the
					// callback runs later. A null or unchanged name is ignored, and a name
					// containing a banned word is refused. An accepted name updates the
					// best-service and best-mood records when this building ties or beats them, so
					// ties move a record to this building.
					game.Building building = mapchip_.GetBuilding(true);
					dalviren.panel.MainPanel namePanel = new dalviren.panel.MainPanel("施設の名前変更", building.name_, 10);
					namePanel.Show(canvas_, delegate(string name) {
						if (name != null && building.name_.Equals(name) == false) {
							//禁止語チェック
							data.StreamingData streamData = data.StreamingData.GetInstance();
							if (streamData.CheckIfHaveBanWord(name)) {
								Push("不可使用禁用词，请重试");
								return;
							}

							//赋值
							building.name_ = name;
							building.isNameChange_ = true;
							data.ChipModel chipModel = building.GetModel(true);

							//効果チェック
							if (chipModel.type_ == data.ChipModel.TYPE_BATH) {
								int val = 0;
								for (int c = 0; c < building.efficacies_.Length; c++) {
									val += building.efficacies_[c];
								}
								if (apdat_.save_.ints[main.AppData.SAVEI_BEST_EFFICACY] <= val) {
									apdat_.save_.ints[main.AppData.SAVEI_BEST_EFFICACY] = val;
									apdat_.save_.strs[main.AppData.SAVES_BEST_EFFICACY] = building.name_;
								}
							}

							//雰囲気チェック
							if (apdat_.save_.ints[main.AppData.SAVEI_BEST_MOOD] <= building.mood_) {
								apdat_.save_.ints[main.AppData.SAVEI_BEST_MOOD] = building.mood_;
								apdat_.save_.strs[main.AppData.SAVES_BEST_MOOD] = building.name_;
							}
						}
					});
					return true;
				} else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU)) {
					return Pop();
				} else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_DICTIONARY)) {
					// This collects found combinations that list this model among facilities_, or
					// among aroundFacility_ when FLAG_MUTUAL is set. facilityIndex is the model's
					// position in the first match's facilities_, and stays 0 when the match came
					// only through aroundFacility_.
					java.util.Vector v = new java.util.Vector();
					for (int c=0; c<apdat_.combinationData_.Length; c++) {
						data.CombinationData combinationData = apdat_.combinationData_[c];
						if (combinationData.state_ == data.CombinationData.STATE_UNFINDED) continue;
						
						// 施設１
						bool check = (main.AppData.SearchInteger(combinationData.facilities_, chipModel_.id_) != -1);
						// 施設２
						if (!check && combinationData.Check(data.CombinationData.FLAG_MUTUAL)) {
							for (int d=0; d<combinationData.aroundFacility_.Length && !check; d++) {
								if (combinationData.aroundFacility_[d] == chipModel_.id_) {
									check = true;
								}
							}
						}
						if (check) {
							v.AddElement(new java.lang.JInteger(c));
						}
					}
					if (v.Size() == 0) {
						return Push(MakeDialog("この施設の組み合わせは\n一つも見つかっていません"));
					}
					data.CombinationData data2 = apdat_.combinationData_[((java.lang.JInteger)v.FirstElement()).IntValue()];
					int facilityIndex = 0;
					for (int d=0; d<data2.facilities_.Length; d++) {
						if (data2.facilities_[d] == chipModel_.id_) {
							facilityIndex = d;
							break;
						}
					}
					
					// The dictionary form receives the matching combination indices in list1_ and
					// the starting facility position in value1_.
					SubForm sf = new SubForm(TYPE_DICTIONARY);
					sf.list1_ = apdat_.IntegerVectorToIntAry(v);
					sf.value1_ = facilityIndex;
					Push(sf);
				}
			}

			// Every path that did not return earlier ends here, and Update2 supplies the frame's
			// result.
			return Update2();
		}
	}
}
