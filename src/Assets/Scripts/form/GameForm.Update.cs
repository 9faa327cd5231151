/*
 * Runs one update step of the main game screen. It first does per-frame housekeeping: view size,
 * script arguments, any pending dialog result, passive scripts and effects. It then branches on
 * state_: the cursor glide of a catch, the step-by-step lot purchase animation, the main
 * simulation (events, time, customer arrivals, humans, rooms, buildings, focus and input), or the
 * build, destruct, road and guest-room placement modes. A frameCount above 0 marks an extra
 * catch-up call: key input and several counters run only when frameCount is 0, and skip set to
 * true bypasses the block that advances time. Forms opened here go through Push, and its result
 * becomes the return value.
 */
using System;

using java.lang;
using java.util;

using bririlin.common.cfg;
using bririlin.unity.graph;
using bririlin.unity.util;

/// <summary>
/// メイン画面を管理
/// </summary>
namespace form
{
	public partial class GameForm : MyFormBase
	{
		#region Update

		/// <summary>
		/// frameCount is 0 on the call that reads input. Returns false when this form is not on top
		/// during a catch-up call, when a script event or customer service starts, or when Push's
		/// result is false. Otherwise it returns true.
		/// </summary>
		bool _update(int frameCount, bool skip)
		{
			// Recomputed on every call from the game size minus the view offset, so the visible
			// area follows the current screen size.
			VIEW_W = view_.GetGameWidth() - VIEW_X;
			VIEW_H = view_.GetGameHeight() - VIEW_Y;

			// errLine_ is overwritten with a larger number at each stage, so after an exception it
			// holds the last stage reached.
			errLine_ = 1;

			// Cleared at the start of every call so that scripts run later in this call never see
			// arguments left from an earlier one.
			apdat_.scriptArgCharacter_ = -1;
			apdat_.scriptArgMapChip_ = null;
			apdat_.scriptArgVisitMoney_ = -1;
			apdat_.scriptArgVisitSatisfaction_ = -1;

			apdat_.PlayBgm(apdat_.GetMainBGM());
			
			errLine_ = 2;

			// A dialog_ set on an earlier call is taken only on a frameCount 0 call. Catch-up
			// calls return early and leave it in place. The finally block clears dialog_ even if
			// reading the id throws, so the same dialog is never taken twice.
			if (dialog_ != null)
			{
				if (frameCount > 0) return true;

				int did;
				try
				{
					did = (int) dialog_.dialogId_;
				}
				finally
				{
					dialog_ = null;
				}
			}
	
			errLine_ = 3;

			// Wraps to 0 at Int32.MaxValue instead of overflowing into negative values.
			frame_++;
			if (frame_ == Int32.MaxValue) frame_ = 0;
		
			// 時計
			int hour = apdat_.GetTime() / 3600;

			errLine_ = 4;

			// 受動スクリプトを調べて実行
			apdat_.UpdatePassiveScript();

			errLine_ = 5;

			// 既に画面が表示されてなければ（サブ画面の処理の後で呼ばれていれば）処理しない
			if (frameCount > 0 && !UT.Eq(formMan_.GetTopForm(), this)) return false;			

			// Reached only on the input call or when this form is the top form; catch-up calls
			// made while a sub form is on top have already returned false.
			apdat_.UpdateEffect();

			errLine_ = 6;

			errLine_ = 7;

			errLine_ = 8;

			errLine_ = 9;

			// While catching, or while isBuildTrack_ is set, the cursor glides over 5 easing steps
			// toward its target: 10 px above the caught human's head (y minus height minus 10), or
			// the catch chip's draw position plus one map step. catchFrame_ takes the values 0 to
			// 5 while moving. When the increment reaches 6, the catch returns to STATE_MAIN or
			// isBuildTrack_ is cleared.
			if (UT.Eq(state_, STATE_CATCH) || isBuildTrack_)
			{
				int catchX; int catchY;
				// When catchHuman_ is null, catchMapChip_ must be set, because its fields are read
				// with no check.
				if (catchHuman_ != null)
				{
					catchX = (int) catchHuman_.x_;
					catchY = (int) catchHuman_.y_ - 10 - catchHuman_.h_;
				}
				else
				{
					catchX = catchMapChip_.drawX_ + game.Map.STEP_X;
					catchY = catchMapChip_.drawY_ + game.Map.STEP_Y;
				}
				catchX = Graph.Easing(catchStartCursorX_, catchX, 5, catchFrame_, 0);
				catchY = Graph.Easing(catchStartCursorY_, catchY, 5, catchFrame_, 0);
				SetCursor(catchX, catchY);
				cursorHideWait_ = CURSOR_HIDE_WAIT;

				// catchStartCursorX_/Y_ stay fixed during the glide, so each step is computed from
				// the same start point, not from the previous step.
				if (++catchFrame_ >= 6)
				{
					if (UT.Eq(state_, STATE_CATCH))
						ChangeState(STATE_MAIN);
					else
						isBuildTrack_ = false;
				}
			}

			// While isBuildTrack_ is set, everything after the glide is skipped, including the
			// soft-key menu and the popup update.
			if (isBuildTrack_)
			{
				return true;
			}

			// catchFrame_ drives the lot purchase animation. Calls 0 to 9 glide the cursor over 8
			// steps to a target just outside the lot. Call 20 destroys the border strip, call 23
			// restores the outer strip, and call 28 moves the lot edge out by one row or column
			// and loops back. Once nothing remains, the count runs on to 40 and the purchase is
			// finished. Rows (purchaseLotHeight_) are handled before columns (purchaseLotWidth_).
			if (UT.Eq(state_, STATE_PURCHASE_LOT))
			{
				game.Map map = apdat_.map_;
				game.MapChip target = null;
				// While rows remain, the target is one row above lotTop_, 3 columns left of the
				// middle. For example, lotLeft_ 10 and lotRight_ 30 give widthMid 10 and column
				// 17. Otherwise the target is one column left of lotLeft_, 3 rows above the
				// middle.
				if (0 < purchaseLotHeight_)
				{
					int widthMid = (map.lotRight_ - map.lotLeft_) / 2;
					target = map.mapchips_[map.lotTop_ - 1][map.lotLeft_ + widthMid - 3];
				}
				else
				{
					int heightMid = (map.lotBottom_ - map.lotTop_) / 2;
					target = map.mapchips_[map.lotTop_ + heightMid - 3][map.lotLeft_ - 1];
				}
				int catchX = target.drawX_;
				int catchY = target.drawY_;
				if (catchFrame_ <= 9)
				{
					catchX = Graph.Easing(catchStartCursorX_, catchX, 8, catchFrame_, 0);
					catchY = Graph.Easing(catchStartCursorY_, catchY, 8, catchFrame_, 0);
					SetCursor(catchX, catchY);
					cursorHideWait_ = CURSOR_HIDE_WAIT;
				}

				// start..last covers the current lot edge: columns lotLeft_..lotRight_-1 when
				// adding a row, or rows lotTop_..lotBottom_-1 when adding a column. The loops
				// below reach one index past each end.
				int start;
				int last = 0;
				if (0 < purchaseLotHeight_)
				{
					start = map.lotLeft_;
					last = map.lotRight_ - 1;
				}
				else
				{
					start = map.lotTop_;
					last = map.lotBottom_ - 1;
				}
				// Call 20: for each index, the outer chip (two outside the lot) and the edge chip
				// (one outside) each add a smoke entry and are destructed. Both chips' model and
				// frame are inserted at the front of the outer chip's underStack_, the edge pair
				// last, so it ends up at index 0. The map's update_ flag is off during the batch,
				// and ResetOffscreen runs once afterward.
				if (catchFrame_ == 20)
				{
					apdat_.map_.update_ = false;
					for (int i = start - 1; i <= last + 1; i++)
					{
						game.MapChip outerMapChip;
						game.MapChip edgeMapChip;
						game.MapChip underMapChip;
						if (0 < purchaseLotHeight_)
						{
							// For a row, the outer chip is at lotTop_-2, the edge chip at
							// lotTop_-1, and the under chip at lotTop_+2, inside the lot two rows
							// below the edge.
							outerMapChip = map.mapchips_[map.lotTop_ - 2][i];
							edgeMapChip = map.mapchips_[map.lotTop_ - 1][i];
							underMapChip = map.mapchips_[map.lotTop_ + 2][i];
						}
						else
						{
							outerMapChip = map.mapchips_[i][map.lotLeft_ - 2];
							edgeMapChip = map.mapchips_[i][map.lotLeft_ - 1];
							underMapChip = map.mapchips_[i][map.lotLeft_ + 2];
						}
						apdat_.destructSmokes_.AddElement(new int[] { outerMapChip.drawX_, outerMapChip.drawY_, -2 });
						outerMapChip.DestructEnd(false);
						outerMapChip.underStack_.InsertElementAt(new short[] { (short) outerMapChip.GetModelId(), (short) outerMapChip.GetFrame() }, 0);
						outerMapChip.underStack_.InsertElementAt(new short[] { (short) edgeMapChip.GetModelId(), (short) edgeMapChip.GetFrame() }, 0);
						apdat_.destructSmokes_.AddElement(new int[] { edgeMapChip.drawX_, edgeMapChip.drawY_, 0 });
						edgeMapChip.DestructEnd(false);
						// 壁・ゲート＋ドアでぴったり引くと、立体感が失われるので引いたその分離れたところもクリアする
						if (UT.Eq(i, start - 1) || UT.Eq(i, last + 1))
						{
							// At the two extra end indices only, the edge chip copies the under
							// chip's model. If the under chip is a gate with a stacked entry, the
							// stacked front entry is copied instead of the gate.
							int modelId = underMapChip.GetModelId();
							int frame = underMapChip.GetFrame();
							if (UT.Eq(underMapChip.GetModel().type_, data.ChipModel.TYPE_GATE) && 0 < underMapChip.underStack_.Size())
							{
								short[] underUnderValues = (short[]) underMapChip.underStack_.ElementAt(0);
								modelId = underUnderValues[0];
								frame = underUnderValues[1];
							}
							edgeMapChip.SetModelId(modelId, frame);
						}
					}
					apdat_.map_.update_ = true;
					ResetOffscreen();
				}
				// Call 23: removes the front entry of each outer chip's underStack_ and applies it
				// to that chip. At call 20 the front entry was the edge chip's pair, and the outer
				// chip's own pair stays beneath it.
				if (catchFrame_ == 23)
				{
					apdat_.map_.update_ = false;
					for (int i = start - 1; i <= last + 1; i++)
					{
						game.MapChip mapchip = null;
						if (0 < purchaseLotHeight_)
						{
							mapchip = map.mapchips_[map.lotTop_ - 2][i];
						}
						else
						{
							mapchip = map.mapchips_[i][map.lotLeft_ - 2];
						}
						short[] values = (short[]) mapchip.underStack_.FirstElement();
						mapchip.underStack_.RemoveElementAt(0);
						mapchip.SetModelId(values[0], values[1]);
					}
					apdat_.map_.update_ = true;
					ResetOffscreen();
				}
				// Call 28: the lot grows by one row (lotTop_--) or one column (lotLeft_--). If
				// more remain, catchFrame_ becomes 19, and the increment below makes the next call
				// 20. Example with height 2 and width 1: the first 28 leaves height 1 and loops
				// back. The next 28 leaves height 0, so catchFrame_ goes to 0 and the cursor
				// glides from its current spot to the new column target. After the column,
				// catchFrame_ stays at 28 and counts up to 40.
				if (catchFrame_ == 28)
				{
					if (0 < purchaseLotHeight_ || 0 < purchaseLotWidth_)
					{
						if (0 < purchaseLotHeight_)
						{
							map.lotTop_--;
							purchaseLotHeight_--;
							if (UT.Eq(purchaseLotHeight_, 0) && 0 < purchaseLotWidth_)
							{
								catchFrame_ = 0;
								catchStartCursorX_ = catchX;
								catchStartCursorY_ = catchY;
							}
						}
						else if (0 < purchaseLotWidth_)
						{
							map.lotLeft_--;
							purchaseLotWidth_--;
						}

						// Checked again so that the reset to 0 for the row-to-column switch is not
						// replaced by 19.
						if (UT.Eq(catchFrame_, 28))
						{
							if (0 < purchaseLotHeight_ || 0 < purchaseLotWidth_)
							{
								catchFrame_ = 19;
							}
						}
					}
				}
				// Finishes the purchase: mood and the model table are refreshed, PurchaseLot runs,
				// the cursor is centred on the camera, the purchase-lot event runs, and the form
				// moves down.
				if (catchFrame_ >= 40)
				{
					apdat_.map_.UpdateMood(true);
					apdat_.map_.UpdateModelTable();
					map.PurchaseLot();
					SetCursor(camX_ + VIEW_W / 2, camY_ + VIEW_H / 2);
					ChangeState(STATE_MAIN);
					sceneMode_ = false;
					apdat_.ExecEvent(main.AppData.EVENT_PURCHASE_LOT, null, null);
					formMan_.MoveToDown(this);
				}
				// The increment comes after every check, so a value set above (0 or 19) is seen
				// one higher on the next call.
				catchFrame_++;
			}

			if (UT.Eq(state_, STATE_MAIN))
			{
				// Because of the break, at most one entrance with a reserved update is handled per
				// call.
				for (int i = 0; i < apdat_.map_.buildings_.Size(); i++)
				{
					game.Building building = (game.Building) apdat_.map_.buildings_.ElementAt(i);
					if (building.GetModel(true).type_ != data.ChipModel.TYPE_ENTRANCE) continue;
					if (building.updateEntranceReserved_)
					{
						building.UpdateEntrancies();
						break;
					}
				}

				errLine_ = 10;

				// アイテム入手のとき
				if (!apdat_.CheckAlreadyEvent(main.AppData.EVENT_EXPL_ITEM))
				{
					for (int i = 0; i < apdat_.stock_.Length; i++)
					{
						if (0 < apdat_.stock_[i]  && UT.Eq(apdat_.itemData_[i].category_, data.CategoryData.ID_ITEM))
						{
							apdat_.ExecEvent(main.AppData.EVENT_EXPL_ITEM, null, null);
							break;
						}
					}
				}

				// レジ金５万のとき
				if (!apdat_.CheckAlreadyEvent(main.AppData.EVENT_SECRET_MONEY1))
				{
					// While money stays below 50000, each call that reaches here adds 1 to the
					// counter, capped at 100. When it reaches 100, the event runs and a popup
					// shows an income of 150000. Money at or above 50000 resets the counter to 0,
					// so 100 calls in a row below the limit are needed.
					if (apdat_.save_.lngs[main.AppData.SAVEL_MONEY] < 50000)
					{
						apdat_.save_.ints[main.AppData.SAVEI_RACK_MONEY_COUNT] = main.AppData.ClampMax(apdat_.save_.ints[main.AppData.SAVEI_RACK_MONEY_COUNT] + 1, 100);
						if (apdat_.save_.ints[main.AppData.SAVEI_RACK_MONEY_COUNT] >= 100)
						{
							apdat_.ExecEvent(main.AppData.EVENT_SECRET_MONEY1, null, null);
							apdat_.AddPopupMessage(main.AppData.POPUP_ASSIST, LT("臨時収入 <co=000080><0></co>を入手しました", YEN("円", 150000L)));
						}
					}
					else
					{
						apdat_.save_.ints[main.AppData.SAVEI_RACK_MONEY_COUNT] = 0;
					}
				}

				// スクリプト系のイベント
				for (int i = 0; i < apdat_.eventData_.Length; i++)
				{
					// Null entries and events already run are skipped. The first event whose term
					// script passes is run, and the call returns false, so at most one event
					// starts per call and the rest of this update waits.
					if (apdat_.eventData_[i] == null || apdat_.CheckAlreadyEvent(apdat_.eventData_[i].id_)) continue;
					if (apdat_.CheckTermScript(apdat_.eventData_[i].termsScript_))
					{
						apdat_.ExecEvent(apdat_.eventData_[i].id_, null, null);
						return false;
					}
				}

				Script();

				errLine_ = 11;

				// While scripts are queued, or a script has changed state_, nothing below runs on
				// this call.
				if (0 < script_.Size() || !UT.Eq(state_, STATE_MAIN)) return true;

				errLine_ = 12;

				// Everything from here to the end of the main state, including time progression,
				// customers and humans, runs only when skip is false.
				if (skip == false)
				{
					// A buffered popup script runs only while no popup is shown. Each entry holds
					// the script, a boxed popup type and a name. An empty name passes true as
					// ExecuteScript's second argument. A non-empty name is shown as a popup of
					// that type.
					if (apdat_.popupMessages_.Size() == 0 && apdat_.popupScriptBuffer_.Size() > 0)
					{
						object[] values = (object[]) apdat_.popupScriptBuffer_.FirstElement();
						apdat_.popupScriptBuffer_.RemoveElementAt(0);
						string name = (string) values[2];
						apdat_.ExecuteScript((int[]) values[0], (StringEx.Length(name) == 0), null, null);
						if (0 < StringEx.Length(name))
						{
							apdat_.AddPopupMessage(((JInteger) values[1]).IntValue(), (string) values[2]);
						}
					}

					// 冊子の発売日のとき
					if (apdat_.save_.ints[main.AppData.SAVEI_NOTICE_GUIDE] != -1)
					{
						// -1 means no notice is pending. The notice waits until no popup is shown.
						// Books with entry_ set get a this-month message when passageMonth_ equals
						// publishInterval_, or a next-month message when it is one less. The index
						// is reset to -1 either way.
						if (apdat_.popupMessages_.Size() == 0)
						{
							data.GuideBookData book = apdat_.guideBookData_[apdat_.save_.ints[main.AppData.SAVEI_NOTICE_GUIDE]];
							if (book.entry_)
							{
								if (UT.Eq(book.passageMonth_, book.publishInterval_))
								{
									apdat_.AddPopupMessage(main.AppData.POPUP_ASSIST, LT("今月は<co=000080><0></co>の発売日です", book.name_));
								}
								else if (UT.Eq(book.passageMonth_, book.publishInterval_ - 1))
								{
									apdat_.AddPopupMessage(main.AppData.POPUP_ASSIST, LT("来月は<co=000080><0></co>の発売日です", book.name_));
								}
							}
							apdat_.save_.ints[main.AppData.SAVEI_NOTICE_GUIDE] = -1;
						}
					}

					// widthDelayEventの管理
					for (int size = apdat_.delayEvents_.Size(), i = 0; i < size; i++)
					{
						game.DelayEvent de = (game.DelayEvent) apdat_.delayEvents_.ElementAt(i);
						// hour_ other than -1 holds back the countdown until the clock reaches
						// that hour; hour_ then becomes -1, so the countdown continues on later
						// calls.
						if (de.hour_ != -1)
						{
							if (UT.Eq(hour, de.hour_))
							{
								de.hour_ = -1;
							}
							else
							{
								continue;
							}
						}
						de.wait_--;
						if (de.wait_ <= 0)
						{
							// Removing at i and stepping i and the cached size back keeps the next
							// event from being skipped. The ride talk character is stored before
							// the delayed script runs.
							apdat_.delayEvents_.RemoveElementAt(i);
							i--;
							size--;
							apdat_.save_.ints[main.AppData.SAVEI_RIDE_TALK_CHARA] = de.rideChara_;
							apdat_.ExecuteScript(apdat_.GetDelayScript(de.delayId_), true, de.args_, de.argi_, de.line_);
						}
					}

					errLine_ = 13;

					// Only the input call moves the two finger animations forward and checks the
					// debug money key, so catch-up calls do not speed them up.
					if (UT.Eq(frameCount, 0))
					{
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_L].Frame();
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Frame();

						if (Config.DEBUG_MONEYUP && canvas_.CheckKeyRepeat(bririlin.unity.ui.Canvas.KEY_POINT))
						{
							apdat_.save_.lngs[main.AppData.SAVEL_MONEY] += 100000;
						}
					}

					// Seconds of game time added per call. The line above divides by 3600 to get
					// hours, so a day is 86400.
					int flame = main.AppData.FRAME_TIME;

					// 全ての客が寝ているか帰っているとき時間を20倍進める
					bool night = hour < main.AppData.SAMEDAY_HOUR_START || main.AppData.SAMEDAY_HOUR_LAST < hour;

					// 当日客受付中のとき
					if (apdat_.customerTask_.Size() > 0) night = false;

					// Time runs 20 times faster only when all of these hold: the hour is outside
					// the same-day range, no same-day customer task is waiting, and every counted
					// customer is asleep. Non-customers, exiting customers, and customers with
					// lodgingDaysMax_ 0 who lack FLAG_ENTRANCE are not counted. The loop stops at
					// the first customer who is awake.
					if (night)
					{
						int returnTimeMin = Int32.MaxValue;
						for (int i = 0; i < apdat_.humans_.Size() && UT.Eq(night, true); i++)
						{
							game.Human h = (game.Human) apdat_.humans_.ElementAt(i);
							if (!UT.Eq(h.type_, game.Human.TYPE_CUSTOMER)) continue;
							if (BitUtil.Check(h.flag_, game.Human.FLAG_EXIT)) continue;

							// ・予約部屋（仮＋予約のみの予約者全員に有効→ホーム状態の客に掛かったままになって残り続けない）
							// ・予約部屋の部屋番号のない予約者
							if (UT.Eq(h.lodgingDaysMax_, 0) &&
								!BitUtil.Check(h.flag_, game.Human.FLAG_ENTRANCE)) continue;
							if (!UT.Eq(h.state_, game.Human.STATE_SLEEP))
							{
								night = false;
							}
							if (h.returnTime_ < returnTimeMin)
							{
								returnTimeMin = h.returnTime_;
							}
						}
					}
					if (night)
					{
						flame *= 20;
					}

					// Values from before ProgressTime; otime and outime are compared with the new
					// time below to detect crossing a time of day.
					int oyear = apdat_.save_.ints[main.AppData.SAVEI_YEAR];
					int omonth = apdat_.save_.ints[main.AppData.SAVEI_MONTH];
					int oweek = apdat_.save_.ints[main.AppData.SAVEI_WEEK];
					int otime = apdat_.save_.ints[main.AppData.SAVEI_TIME];
					int outime = apdat_.GetTime();

					ProgressTime(flame, frameCount);

					// hour is recomputed so the sleep checks below use the time after this step.
					int time = apdat_.GetTime();

					hour = time / 3600;

					// 体験版制限
					if (Config.TRIAL_VERSION)
					{
						// The limit fires once past year 1 month 2, or in week 3 of month 2 when
						// this step reaches 86400. For example, time2 86000 plus a step of 400
						// reaches 86400. Three talk forms are pushed, then a dialog tagged
						// DLGID_TESTLIMIT. That dialog_ is read at the top of a later call.
						int year2 = apdat_.save_.ints[main.AppData.SAVEI_YEAR];
						int month2 = apdat_.save_.ints[main.AppData.SAVEI_MONTH];
						int week2 = apdat_.save_.ints[main.AppData.SAVEI_WEEK];
						int time2 = apdat_.save_.ints[main.AppData.SAVEI_TIME];
						if (year2 > 1 ||
							(year2 == 1 && month2 > 2) ||
							(year2 == 1 && month2 == 2 && week2 == 3 && time2 + flame >= 86400))
						{
							Push(SubForm.MakeTalkForm(0, "おつかれさまでした。\nここでLite版は終了となります", null));
							Push(SubForm.MakeTalkForm(0, "なお製品版では年数制限なく心ゆくまでゲームが遊べ、素敵な温泉旅館を経営できます。", null));
							Push(SubForm.MakeTalkForm(0, "このあと正式版のサイトにアクセスすることが出来ます。", null));
							dialog_ = SubForm.MakeTalkForm(0, "それではまた会いましょう。", null);
							dialog_.dialogId_ = DLGID_TESTLIMIT;
							return Push(dialog_);
						}
					}

					// 当日客
					if (apdat_.CheckNightTime())
					{
						// At night, waiting same-day customer tasks are dropped instead of kept
						// for later.
						apdat_.customerTask_.RemoveAllElements();
					}
					else
					{
						// Walks backward so that RemoveElementAt(i) does not shift entries not yet
						// visited. A task acts only when its decremented wait reaches 0.
						for (int i = apdat_.customerTask_.Size() - 1; i >= 0; i--)
						{
							int[] t = (int[]) apdat_.customerTask_.ElementAt(i);
							if (--t[main.AppData.CTASK_WAIT] > 0) continue;

							game.MapChip adwait = null;
							// An invited-guest task first looks for the guest room whose
							// inviteInvestId_ matches, and uses that room's map chip as the
							// arrival target.
							if (!UT.Eq(t[main.AppData.CTASK_INVEST], -1))
							{
								int id = t[main.AppData.CTASK_INVEST];
								for (int j = 0; j < apdat_.map_.buildings_.Size(); j++)
								{
									game.Building bld = (game.Building) apdat_.map_.buildings_.ElementAt(j);
									if (UT.Eq(bld.GetModel(true).type_, data.ChipModel.TYPE_GUEST_ROOM) &&
										UT.Eq(bld.inviteInvestId_, id))
									{
										adwait = apdat_.map_.mapchips_[bld.yi_][bld.xi_];
										break;
									}
								}
							}
							game.Human adres = AppearReserve(t, adwait);
							if (adres != null)
							{
								apdat_.customerTask_.RemoveElementAt(i);
								if (!UT.Eq(t[main.AppData.CTASK_INVEST], -1))
								{
									SubForm inviteForm = new SubForm(SubForm.TYPE_COME_INVITE_CUSTOMER);
									inviteForm.chara_ = apdat_.characters_[apdat_.investData_[t[main.AppData.CTASK_INVEST]].inviteChara_];
									inviteForm.invest_ = apdat_.investData_[t[main.AppData.CTASK_INVEST]];
									Push(inviteForm);

									// If the guest did not take the reserved room, the room's
									// invite is cleared so it can be booked again. The cursor then
									// catches the new guest.
									if (null != adwait && (null == adres.reserve_ || !UT.Eq(adres.reserve_, adwait.GetBuilding())))
									{
										adwait.GetBuilding().inviteInvestId_ = -1;
									}
									StartCatch(adres);
								}
							}
							else
							{
								// On failure, the wait restarts at 40 plus Random(20).
								// Invited-guest tasks are dropped instead and free their room's
								// invite.
								t[main.AppData.CTASK_WAIT] = 40 + main.AppData.Random(20);
								if (!UT.Eq(t[main.AppData.CTASK_INVEST], -1))
								{
									if (adwait != null)
									{
										adwait.GetBuilding().inviteInvestId_ = -1;
									}
									apdat_.customerTask_.RemoveElementAt(i);
								}
							}
						}
					}

					int next = 38;
					int demand = apdat_.GetCustomerDemand(apdat_.save_.ints[main.AppData.SAVEI_MONTH]);
					// next = 76 - 38 * demand / 100 with integer division. Demand 100 gives 38,
					// and demand 50 gives 76 - 19 = 57. A same-day customer appears when
					// Random(next) returns 0, so higher demand means a smaller range.
					next = next + next - next * demand / 100;
					if (UT.Eq(main.AppData.Random(next), 0))
					{
						AppearSameDayCustomer();
					}

					errLine_ = 14;

					// The ending starts once, when the flag is 0 in ENDING_YEAR, month 2, week 3,
					// and this step reaches 86400. The flag is set and the system save is written
					// before the ending event runs and the clear-point form is pushed.
					if (
						UT.Eq(apdat_.save_.ints[main.AppData.SAVEI_ENDING], 0) &&
						UT.Eq(apdat_.save_.ints[main.AppData.SAVEI_YEAR], main.AppData.ENDING_YEAR) &&
						UT.Eq(apdat_.save_.ints[main.AppData.SAVEI_MONTH], 2) &&
						UT.Eq(apdat_.save_.ints[main.AppData.SAVEI_WEEK], 3) &&
						apdat_.save_.ints[main.AppData.SAVEI_TIME] + flame >= 86400
						)
					{
						apdat_.save_.ints[main.AppData.SAVEI_ENDING] = 1;
						apdat_.sysSave_.ints[main.AppData.SYSSAVEI_OPEN_HIGHSPEED] = 1;
						apdat_.SaveSystem();
						apdat_.ExecEvent(main.AppData.EVENT_ED_START, apdat_.save_.strs[main.AppData.SAVES_NAME] + "\t" + main.AppData.ENDING_YEAR, null);
						return Push(new SubForm(SubForm.TYPE_CLEARPOINT));
					}

					errLine_ = 15;

					bool find = false;
					find = false; // メッセージリセット版
					// Item finds are tried in order, and the first success stops the rest. First,
					// the month timing when the time passes 47700 (hour 13 by the rule above).
					// Second, the week timing when SAVEI_TIME passes 43200 (hour 12) outside night
					// time. Third, the always timing on a countdown.
					if (outime < 47700 && 47700 <= time)
					{
						find = apdat_.UpdateFindItems(main.AppData.TIMING_MONTH, true, true);
					}
					if (!find && !apdat_.CheckNightTime() &&
						otime < 43200 && 43200 <= apdat_.save_.ints[main.AppData.SAVEI_TIME])
					{
						find = apdat_.UpdateFindItems(main.AppData.TIMING_WEEK, true, true);
					}
					if (!find && !apdat_.CheckNightTime())
					{
						// The countdown only moves outside night time and fires only when no popup
						// is shown. It restarts at 60 after a find and at 20 otherwise.
						apdat_.save_.ints[main.AppData.SAVEI_UPDATEITEM_WAIT]--;
						if (apdat_.save_.ints[main.AppData.SAVEI_UPDATEITEM_WAIT] <= 0 && apdat_.popupMessages_.Size() == 0)
						{
							find = apdat_.UpdateFindItems(main.AppData.TIMING_ALWAYS, true, true);
							if (find)
							{
								apdat_.save_.ints[main.AppData.SAVEI_UPDATEITEM_WAIT] = 60;
							}
							else
							{
								apdat_.save_.ints[main.AppData.SAVEI_UPDATEITEM_WAIT] = 20;
							}
						}
					}

					errLine_ = 16;

					errLine_ = 17;

					errLine_ = 18;

					// Every human's Control runs before any Update, so each Update sees this
					// call's control results for all humans.
					for (int i = 0; i < apdat_.humans_.Size(); i++)
					{
						game.Human h = (game.Human) apdat_.humans_.ElementAt(i);
						h.Control(-1);
					}

					errLine_ = 19;

					for (int i = 0; i < apdat_.humans_.Size(); i++)
					{
						game.Human h = (game.Human) apdat_.humans_.ElementAt(i);
						h.Update(-1);
					}

					// At night, an occupied guest room that is not yet sleeping goes to sleep when
					// none of its guests has an exit or checkout flag and each guest is asleep or
					// at home. A guest at home counts with visitTime_ of at least 40 in both night
					// branches, or with at least 4 when CheckSleepTime accepts the current time.
					// Any other state keeps the room awake. All its guests are then switched to
					// sleeping.
					if (hour < main.AppData.SAMEDAY_HOUR_START || main.AppData.SAMEDAY_HOUR_LAST < hour)
					{
						int time2 = apdat_.GetTime();
						for (int i = 0; i < apdat_.map_.buildings_.Size(); i++)
						{
							game.Building building = (game.Building) apdat_.map_.buildings_.ElementAt(i);
							if (building.humans_.Size() == 0) continue;
							if (!UT.Eq(building.GetModel(true).type_, data.ChipModel.TYPE_GUEST_ROOM)) continue;
							if (building.sleeping_) continue;

							bool sleep = true;
							for (int j = 0; j < building.humans_.Size(); j++)
							{
								game.Human h = (game.Human) building.humans_.ElementAt(j);
								if (BitUtil.Check(h.flag_, game.Human.FLAG_EXIT | game.Human.FLAG_CHECKOUT))
								{
									sleep = false;
									break;
								}

								data.Character c = h.GetCharacter();

								// 帰宅中のとき、深夜帰宅のキャラは 40 分以上経つまでは寝ない
								if (UT.Eq(h.state_, game.Human.STATE_SLEEP))
								{
									continue;
								}
								else if (UT.Eq(h.state_, game.Human.STATE_HOME))
								{
									bool night2 = apdat_.CheckNightTime();
									if (night2 && h.visitTime_ >= 40)
									{
										continue;
									}
									if (!night2 && h.visitTime_ >= 40)
									{
										continue;
									}
									if (h.visitTime_ >= 4 && h.CheckSleepTime(time2))
									{
										continue;
									}
								}
								sleep = false;
							}
							if (sleep)
							{
								building.sleeping_ = true;
								for (int j = 0; j < building.humans_.Size(); j++)
								{
									game.Human h = (game.Human) building.humans_.ElementAt(j);
									h.ChangeState(game.Human.STATE_SLEEP);
								}
							}
						}
					}

					// A focused human who has left humans_ is no longer focused.
					if (focus_ != null && apdat_.humans_.IndexOf(focus_) == -1)
					{
						focus_ = null;
					}

					errLine_ = 20;

					// 建物の対象マップも作らなければいけないので建物側と統一
					bool maprup = false;
					// The map's update_ flag is off while buildings update. If any building
					// reports a change, the map tables are rebuilt and the offscreen is reset
					// once, not once per building.
					apdat_.map_.update_ = false;
					for (int i = 0; i < apdat_.map_.buildings_.Size(); i++)
					{
						game.Building building = (game.Building) apdat_.map_.buildings_.ElementAt(i);
						if (building.Update())
						{
							maprup = true;
						}
					}
					apdat_.map_.update_ = true;
					if (maprup)
					{
						apdat_.map_.UpdateModelTable();
						apdat_.map_.UpdateSpringEfficacy(true);
						apdat_.map_.UpdateAroundCombination();
						apdat_.map_.UpdateMood(true);
						apdat_.map_.UpdateAffinity(true);
						apdat_.map_.UpdateRoomPopularity(true);
						apdat_.map_.UpdateEntranceLink(true);
						ResetOffscreen();
					}

					errLine_ = 21;

					errLine_ = 22;

					if (UT.Eq(frameCount, 0) && UT.Eq(state_, STATE_MAIN))
					{
						// focusWait_ counts down only on input calls. After the cursor moves, a
						// human under it becomes the focus for 6 of them. With no human under the
						// cursor, the old focus is dropped when the cursor is on a selectable chip
						// or the wait has run out. Moving the cursor always stops tracking.
						focusWait_--;

						bool changed = MoveCursor();

						if (changed)
						{
							game.Human newFocus = GetHuman();

							if (focus_ != null && apdat_.humans_.IndexOf(focus_) == -1) focus_ = null;

							// 人がいないとき
							if (null == newFocus)
							{
								if (focus_ != null)
								{
									int[] csTile = GetCurCellLocation();

									if (apdat_.map_.CheckDataRange(csTile[0], csTile[1]))
									{
										game.MapChip tMapChip = apdat_.map_.mapchips_[csTile[1]][csTile[0]];

										if (tMapChip.Check(data.ChipModel.FLAG_SELECT))
										{
											focus_ = null;
										}
									}

									if (focusWait_ <= 0)
									{
										focus_ = null;
									}
								}
							}
							// 人がいるとき
							else
							{
								focus_ = newFocus;
								focusWait_ = 6;
							}

							trackingFocus_ = false;
						}
						else if (!trackingFocus_ && 0 < cursorHideWait_)
						{
							// While the cursor is shown and not tracking, a human passing under a
							// still cursor also becomes the focus.
							game.Human h = GetHuman();
							if (h != null)
							{
								focus_ = h;
								focusWait_ = 6;
							}
						}

						if (trackingFocus_)
						{
							if (focus_ == null)
							{
								trackingFocus_ = false;
							}
							else
							{
								// While tracking, the cursor is set to the focused human's head
								// each call, using the same offset as the catch glide.
								SetCursor((int)focus_.x_, (int)(focus_.y_ - 10 - focus_.h_));
							}
						}

						// 接客を開始
						if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK))
						{
							// With a focus, OK opens the customer form when tracking, or starts a
							// catch when not. Either way the call returns false. Without a focus,
							// OK on a selectable chip inside the lot opens its building info.
							if (focus_ != null)
							{
								if (trackingFocus_)
								{
									SubForm sf = new SubForm(SubForm.TYPE_CUSTOMER);
									sf.human_ = focus_;
									sf.chara_ = focus_.GetCharacter();
									Push(sf);
								}
								else
								{
									StartCatch(focus_);
								}
								return false;
							}
							else
							{
								int[] csTile = GetCurCellLocation();
								if (apdat_.map_.CheckLot(csTile[0], csTile[1]))
								{
									game.MapChip mapchip = apdat_.map_.mapchips_[csTile[1]][csTile[0]];
									if (mapchip.Check(data.ChipModel.FLAG_SELECT))
									{
										SubForm sf = new SubForm(SubForm.TYPE_BUILD_INFO);
										sf.mapchip_ = mapchip;
										return Push(sf);
									}
								}
							}
						}
					}
				}
			}
			else if (UT.Eq(state_, STATE_BUILD))
			{
				// The build effect counts down on every call but is cancelled on input calls once
				// the cursor leaves the tile it was placed on.
				if (buildEffectWait_ > 0)
				{
					buildEffectWait_--;
				}

				if (UT.Eq(frameCount, 0))
				{
					MoveCursor();

					int[] csTile = GetCurCellLocation();

					if (buildEffectWait_ > 0)
					{
						if (csTile[0] != buildEffectX_ || csTile[1] != buildEffectY_)
						{
							buildEffectWait_ = 0;
						}
					}

					// 建築
					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK))
					{
						data.ChipModel model = apdat_.chipModels_[buildNo_];
						// Tiles outside buildPermissions_ are ignored with no message. Inside
						// them, a false permission shows a refusal and a missing fund shows a
						// shortage.
						if (!(csTile[1] < 0 ||
							buildPermissions_.Length <= csTile[1] ||
							csTile[0] < 0 ||
							buildPermissions_[0].Length <= csTile[0]))
						{
							// 建造可能かどうか
							if (buildPermissions_[csTile[1]][csTile[0]])
							{
								// マップチップを作る前に初期状態にしておく
								if (model.price_ > apdat_.save_.lngs[main.AppData.SAVEL_MONEY])
								{
									return Push(SubForm.MakeDialog("資金が足りません"));
								}
								else
								{
									apdat_.SubMoney(model.price_);
									apdat_.AddReport(main.AppData.REPORTTYPE_OUT, main.AppData.REPORT_BUILD, model.price_);
									BuildBefore();

									game.MapChip underMapChip = apdat_.map_.mapchips_[csTile[1]][csTile[0]];
									// A non-walkable existing model is pushed onto the tile's
									// underStack_ before building, so it is kept under the new
									// chip.
									if (!UT.Eq(underMapChip.GetModelId(), -1) && !underMapChip.Check(data.ChipModel.FLAG_WALK))
									{
										underMapChip.underStack_.InsertElementAt(new short[] { (short) underMapChip.GetModelId(), (short) underMapChip.GetFrame() }, 0);
									}

									if (model.Check(data.ChipModel.FLAG_UNIQUE))
									{
										// A unique model uses up one owned copy, never going below
										// 0. When none are left, the mode returns to STATE_MAIN.
										// Otherwise BuildMode runs again for the next placement.
										apdat_.haveChipModels_[buildNo_] = main.AppData.ClampMin(apdat_.haveChipModels_[buildNo_] - 1, 0);
									}
									apdat_.map_.Build(buildNo_, csTile[0], csTile[1], false);
									if (apdat_.chipModels_[buildNo_].Check(data.ChipModel.FLAG_UNIQUE) &&
										apdat_.haveChipModels_[buildNo_] <= 0)
									{
										ChangeState(STATE_MAIN);
									}
									else
									{
										BuildMode(buildNo_);
									}
									buildEffectX_ = (int) csTile[0];
									buildEffectY_ = (int) csTile[1];
									buildEffectWait_ = 40;
									BuildAfter();
								}
							}
							else
							{
								return Push(SubForm.MakeDialog("そこには建てられません"));
							}
						}
					}
					// 戻る
					else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU))
					{
						apdat_.RemovePopupMessages(100);
						// 建築メニューモードに戻る
						ChangeState(STATE_MAIN);
					}
					// 回転
					else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_ROTATE))
					{
						// Rotate swaps each bath model with its _H variant. Any other model is
						// passed back to BuildMode unchanged.
						int bid = buildNo_;
						if (bid == main.AppData.CHIP_BATH_FEMALE)
						{
							bid = main.AppData.CHIP_BATH_FEMALE_H;
						}
						else if (bid == main.AppData.CHIP_BATH_FEMALE_H)
						{
							bid = main.AppData.CHIP_BATH_FEMALE;
						}
						else if (bid == main.AppData.CHIP_BATH_MALE)
						{
							bid = main.AppData.CHIP_BATH_MALE_H;
						}
						else if (bid == main.AppData.CHIP_BATH_MALE_H)
						{
							bid = main.AppData.CHIP_BATH_MALE;
						}
						BuildMode(bid);
					}
				}
			}
			else if (UT.Eq(state_, STATE_DESTRUCT))
			{
				if (UT.Eq(frameCount, 0))
				{
					MoveCursor();
					// 撤去
					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK))
					{
						bool npremit = false;
						int[] csTile = GetCurCellLocation();

						// 道連続撤去
						if (!UT.Eq(buildRoadStartX_, -1))
						{
							int price = GetDestructRoadPrice(destructRoadModel_);
							// A price of 0 or less always passes the money check.
							if (0 < price && price > apdat_.save_.lngs[main.AppData.SAVEL_MONEY])
							{
								npremit = true;
							}
							else
							{
								BuildBefore();

								apdat_.SubMoney(price);
								apdat_.AddReport(main.AppData.REPORTTYPE_OUT, main.AppData.REPORT_BUILD, price);

								apdat_.map_.update_ = false;
								Vector buildList = GetBuildRoadList();
								for (int i = 0; i < buildList.Size(); i++)
								{
									int[] tile = (int[]) buildList.ElementAt(i);
									game.MapChip mapchip = apdat_.map_.mapchips_[tile[1]][tile[0]];
									data.ChipModel model = mapchip.GetModel();
									if (null != model && UT.Eq(model.id_, destructRoadModel_))
									{
										apdat_.map_.Destruct(mapchip);
									}
								}
								apdat_.map_.update_ = true;
								apdat_.map_.UpdateAroundCombination();
								apdat_.map_.UpdateSpringEfficacy(true);
								apdat_.map_.UpdateMood(true);
								apdat_.map_.UpdateAffinity(true);
								apdat_.map_.UpdateRoomPopularity(true);
								apdat_.map_.UpdateEntranceLink(true);
								ResetOffscreen();

								DestructMode();

								BuildAfter();
							}
						}
						// 建物撤去
						else
						{
							if (!(csTile[1] < 0 ||
								buildPermissions_.Length <= csTile[1] ||
								csTile[0] < 0 ||
								buildPermissions_[0].Length <= csTile[0]))
							{
								if (buildPermissions_[csTile[1]][csTile[0]])
								{
									game.MapChip mapchip = apdat_.map_.mapchips_[csTile[1]][csTile[0]];
									// 道の撤去モードになる
									if (mapchip.Check(data.ChipModel.FLAG_CONTINUE))
									{
										destructRoadModel_ = mapchip.GetModelId();
										buildRoadStartX_ = csTile[0];
										buildRoadStartY_ = csTile[1];
									}
									// 建物撤去
									else
									{
										int price = mapchip.GetDestructCost(); ;
										if (0 < price && price > apdat_.save_.lngs[main.AppData.SAVEL_MONEY])
										{
											npremit = true;
										}
										else
										{
											BuildBefore();

											apdat_.SubMoney(price);
											apdat_.AddReport(main.AppData.REPORTTYPE_OUT, main.AppData.REPORT_BUILD, price);
											// ユニークチップを余らせる
											if (mapchip.Check(data.ChipModel.FLAG_UNIQUE))
											{
												apdat_.haveChipModels_[mapchip.GetModelId()]++;
											}
											game.Building building = mapchip.GetStructBuilding();
											if (building != null)
											{
												apdat_.haveChipModels_[building.GetModelId()]++;
											}
											apdat_.map_.Destruct(mapchip);

											DestructMode();

											BuildAfter();
										}
									}
								}
							}
						}

						if (npremit)
						{
							return Push(SubForm.MakeDialog("資金が足りません"));
						}
					}
					// 戻る
					else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU))
					{
						apdat_.RemovePopupMessages(100);
						// 建築メニューモードに戻る
						ChangeState(STATE_MAIN);
					}
				}
			}
			else if (UT.Eq(state_, STATE_BUILD_ROAD))
			{
				if (UT.Eq(frameCount, 0))
				{
					MoveCursor();
					int[] csTile = GetCurCellLocation();
					// 建築
					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK))
					{
						string buildName = apdat_.chipModels_[buildNo_].name_;
						bool npremit = (
							csTile[1] < 0 ||
							buildPermissions_.Length <= csTile[1] ||
							csTile[0] < 0 ||
							buildPermissions_[0].Length <= csTile[0]);
						// 開始地点を決める
						if (UT.Eq(buildRoadStartX_, -1))
						{
							if (!npremit)
							{
								buildRoadStartX_ = csTile[0];
								buildRoadStartY_ = csTile[1];
								SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_NONE], main.AppData.softLabels_[main.AppData.SOFT_CANCEL], null, null);
							}
						}
						// 終了地点を決めて建てる
						else
						{
							// The full road price is charged before the per-tile IsBuildPossible
							// checks, and tiles that fail are skipped without a refund.
							int price = GetBuildRoadPrice(buildNo_);
							if (price > apdat_.save_.lngs[main.AppData.SAVEL_MONEY])
							{
								return Push(SubForm.MakeDialog("資金が足りません"));
							}

							apdat_.SubMoney(price);
							apdat_.AddReport(main.AppData.REPORTTYPE_OUT, main.AppData.REPORT_BUILD, price);
							BuildBefore();

							apdat_.map_.update_ = false;
							Vector buildList = GetBuildRoadList();
							for (int i = 0; i < buildList.Size(); i++)
							{
								int[] tile = (int[]) buildList.ElementAt(i);
								game.MapChip underMapChip = apdat_.map_.mapchips_[tile[1]][tile[0]];
								if (IsBuildPossible(apdat_.chipModels_[buildNo_].id_, underMapChip.xi_, underMapChip.yi_))
								{
									if (!UT.Eq(underMapChip.GetModelId(), -1) && !underMapChip.Check(data.ChipModel.FLAG_WALK))
									{
										underMapChip.underStack_.InsertElementAt(new short[] { (short) underMapChip.GetModelId(), (short) underMapChip.GetFrame() }, 0);
									}
									underMapChip = apdat_.map_.Build(buildNo_, tile[0], tile[1], false);
								}
							}
							apdat_.map_.update_ = true;
							apdat_.map_.UpdateAroundCombination();
							apdat_.map_.UpdateSpringEfficacy(true);
							apdat_.map_.UpdateMood(true);
							apdat_.map_.UpdateAffinity(true);
							apdat_.map_.UpdateRoomPopularity(true);
							apdat_.map_.UpdateEntranceLink(true);
							ResetOffscreen();

							BuildMode(buildNo_);

							BuildAfter();
						}
					}
					// 戻る
					else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU))
					{
						apdat_.RemovePopupMessages(100);
						// 建築メニューモードに戻る
						ChangeState(STATE_MAIN);
					}
					else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_CANCEL))
					{
						apdat_.RemovePopupMessages(100);
						// 開始地点の指定からやり直す
						buildRoadStartX_ = -1;
						buildRoadStartY_ = -1;
						SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_NONE], main.AppData.softLabels_[main.AppData.SOFT_MODORU], null, null);
					}
				}
			}
			else if (UT.Eq(state_, STATE_GUIDE_ROOM))
			{
				if (UT.Eq(frameCount, 0))
				{
					MoveCursor();
					int[] csTile = GetCurCellLocation();

					// 部屋の指定
					if (canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK))
					{
						if (apdat_.map_.CheckLot(csTile[0], csTile[1]))
						{
							game.MapChip mapchip = apdat_.map_.mapchips_[csTile[1]][csTile[0]];
							// A room with an invite already set is refused. Entrance links are
							// flushed before checking that the room connects to an entrance, so
							// the check sees the current map.
							if (mapchip.GetModel().type_ == data.ChipModel.TYPE_GUEST_ROOM)
							{
								game.Building building = mapchip.GetBuilding();
								if (building.inviteInvestId_ != -1)
								{
									return Push(SubForm.MakeDialog("既に招待客が予約されてます"));
								}

								apdat_.map_.UpdateEntranceLinkFlush();
								game.Building[] temp = apdat_.map_.GetTypeMapChips(data.ChipModel.TYPE_ENTRANCE);
								if (!CheckLinkRoomEntrance(temp, mapchip))
								{
									return Push(SubForm.MakeDialog("その部屋と玄関は繋がっていません"));
								}

								building.inviteInvestId_ = inviteInvest_.id_;
								apdat_.StartInvest(inviteInvest_);
								apdat_.RemovePopupMessages(100);
								ChangeState(STATE_MAIN);

								formMan_.MoveToDown(this);
								// result_ is 1 after a room is chosen and 0 after backing out.
								// Both cases move this form down and return true.
								result_ = 1;
								return true;
							}
						}
					}
					else if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU))
					{
						apdat_.RemovePopupMessages(100);
						ChangeState(STATE_MAIN);

						formMan_.MoveToDown(this);
						result_ = 0;
						return true;
					}
				}
			}

			// Menu, save and hint keys are read only on the input call, after any state handling
			// that did not return.
			if (frameCount == 0)
			{
				// メニュー
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_MENU))
				{
					return Push(menu_);
				}
				// 中断
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_SAVE))
				{
					return Push(new SubForm(SubForm.TYPE_SAVE));
				}
				// ヒント
				if (apdat_.IsPushSoftLabel(main.AppData.SOFT_HINT))
				{
					// (x + 1) % 2 toggles between 0 and 1. Turning hints on shows a buildable-area
					// message in the build and road modes and a removable-area message in the
					// other states. Turning them off removes the popups with 100.
					apdat_.save_.ints[main.AppData.SAVEI_BUILD_HINT] = (apdat_.save_.ints[main.AppData.SAVEI_BUILD_HINT] + 1) % 2; // トグル
					if (UT.Eq(apdat_.save_.ints[main.AppData.SAVEI_BUILD_HINT], 1)) // 建築ヒント
					{
						if (UT.Eq(state_, STATE_BUILD) || UT.Eq(state_, STATE_BUILD_ROAD))
						{
							apdat_.AddPopupMessage(main.AppData.POPUP_ASSIST, "建築出来る場所に黄枠を表示します", 100,
								10, 44, 0);
						}
						else
						{
							apdat_.AddPopupMessage(main.AppData.POPUP_ASSIST, "撤去出来る場所に黄枠を表示します", 100,
								10, 44, 0);
						}
					}
					else // 解除時
					{
						apdat_.RemovePopupMessages(100);
					}
				}
			}

			errLine_ = 23;

			// Popups update on every call that gets this far, including catch-up calls and calls
			// with skip set.
			apdat_.UpdatePopupMessage();

			errLine_ = 24;
			
			return true;
		}
		#endregion
	}
}
