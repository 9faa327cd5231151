/*
 * Draws one frame of a sub-form and registers its touch areas, choosing the layout by `type_`. A
 * shared gate runs first. It returns early while the form is hidden or waiting, and it hides a
 * non-menu form that is not on top unless every form stacked above it is a sub-form menu. After
 * that, one branch per form type draws its window, text and animations and calls
 * `GameView.AddTouch` for its buttons. Several branches also advance per-form counters such as
 * `frame_`, `frame2_` and `eventAnim_` on each draw, so the drawing rate sets the animation speed.
 * Types this method does not handle go to `_draw2`.
 */
using System;
using game;
using surface;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using data;
using bririlin.unity;
namespace form {
	public partial class SubForm : MyFormBase {


		private void _draw(Graphics g) {

			// Nothing is drawn and no touches are registered while `untilActiveHide_` is set or a
			// `wait_` countdown is still positive.
			if (untilActiveHide_ || wait_ > 0) {
				return;
			}

			// 自分が最前面じゃない・追加情報表示中で無ければ，今現在表示されているメニューのみを表示
			FormBase top;
			// A non-menu form that is not on top draws only if the top form is a sub-form that is
			// either a menu or of the same `type_`. Every form between that top form and this one
			// must also be a sub-form menu, so a plain dialog stays visible under a stack of menus
			// and disappears under anything else.
			if (!IsMenu() && !apdat_.IsTopForm(this)) {
				top = formMan_.GetTopForm();
				if (top.GetId() != AppData.FORMID_SUB) {
					return;
				}
				var topM = (SubForm)top;
				if (!topM.IsMenu() && topM.type_ != type_) {
					return;
				}
				// Walks the form stack downward from the index just below the last one. It stops
				// at this form and bails out at the first form in between that is not a sub-form
				// menu.
				for (int i = formMan_.GetFormsNum() - 2; i >= 0; --i) {
					top = formMan_.GetForm(i);
					if (top == this) {
						break;
					}
					if (top.GetId() != AppData.FORMID_SUB) {
						return;
					}
					var topM2 = (SubForm)top;
					if (!topM2.IsMenu()) {
						return;
					}
				}
			}
			// The main menu keeps drawing while inactive, so it stays visible under other menus.
			// Every other menu type draws only while it is active.
			if (IsMenu() && type_ != TYPE_MAIN_MENU && !Active()) {
				return;
			}

			Font fnt = g.GetFont(null);
			// These three types share one message-box layout: a titled window, a text box, then a
			// centred row of choice buttons.
			if (type_ == TYPE_DIALOG || type_ == TYPE_SAVE || type_ == TYPE_NO_MYMENU) {
				// ダイアログ
				apdat_.DrawWindow(g, 210, 110, 0, "メッセージ");
				apdat_.DrawBox(g, 26, 90, 26 + 187, 90 + 58);
				TextLayout.Draw(g, text_, 26, 105, 187, 32, Graphics.GetColorOfRGB(37, 35, 54), 6, 34);
				// A save dialog shows only its message until `saveState_` reaches 2. Only then are
				// the choice buttons drawn and made touchable.
				if (type_ == TYPE_SAVE && saveState_ != 2) {
					return;
				}

				// ボタン
				var maxWidth = 0.0f;
				int i2;
				// The widest label sets a common highlight width, so every button's highlight is
				// the same size.
				for (i2 = 0; i2 < selectButtons_.Length; i2++) {
					var width = fnt.StringWidthF(selectButtons_[i2]);
					if (maxWidth < width) {
						maxWidth = width;
					}
				}
				maxWidth += 2;
				int step = 65;
				for (i2 = 0; i2 < selectButtons_.Length; i2++) {
					// Buttons are spaced 65 apart and centred on x = 120. For example, with two
					// buttons x is 120 - 32 = 88 and 153, and with three buttons x is 55, 120 and
					// 185.
					int x = 120 - ((selectButtons_.Length - 1) * step / 2) + i2 * step;
					if (i2 == select_) {
						g.SetColor(Graphics.GetColorOfRGB(255, 157, 187));
						g.FillRect(x - maxWidth / 2 - 5 - AppData.FILL_MARGIN_W, 154 - AppData.FILL_MARGIN_H, maxWidth + 10 + AppData.FILL_MARGIN_W * 2, 14 + AppData.FILL_MARGIN_H * 2);
					}
					g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
					g.DrawString(selectButtons_[i2], x, 155, Graphics.POS_HORZ_CENTER);

					// A single button registers the generic touch with no rectangle. With several
					// buttons, each gets its own rectangle whose id is `TOUCHID_CHOICE` OR'd with
					// the button index.
					if (selectButtons_.Length == 1) {
						GameView.AddTouch(2);
					}
					else {
						GameView.AddTouch(g, 2, (int)(x - maxWidth / 2 - 5), 154, (int)(maxWidth + 10), 14, TOUCHID_CHOICE | i2);
					}
				}
			}
			else if (type_ == TYPE_MAIN_MENU) {

				if (Active()) {

					// インベスト
					int investMenuIndex = -1;
					int i2;
					// There is no break here, so if `MENU_INVEST` appeared more than once, the
					// last matching row would be used.
					for (i2 = 0; i2 < menus_.Length; i2++) {
						if (menus_[i2][0] == MENU_INVEST) {
							investMenuIndex = i2;
						}
					}
					int investMenuX = 85;
					// On screens wider than 240 the bar moves 5 pixels right. Its width is limited
					// by both 161 and the space left before an 8-pixel right margin.
					if (view_.GetGameWidth() > 240) {
						investMenuX += 5;
					}
					int investMenuWidth = AppData.ClampMax(161, view_.GetGameWidth() - investMenuX - 8);
					int investMenuY = menuHeight_ - 1;
					if (investMenuIndex != -1) {
						int minTime = int.MaxValue;
						int developIndex = -1;
						// Picks the investment in the develop state with the least remaining time.
						// Because the comparison is strict, a tie keeps the earlier index. If
						// nothing is in development, `developIndex` stays -1 and no bar is drawn.
						for (int i = 0; i < apdat_.investData_.Length; i++) {
							if (apdat_.investData_[i].state_ != InvestData.STATE_DEVELOP) {
								continue;
							}
							int remainTime = apdat_.investData_[i].developTimeMax_ - apdat_.investData_[i].developTime_;
							if (remainTime < minTime) {
								developIndex = i;
								minTime = remainTime;
							}
						}
						if (developIndex != -1) {
							// The bar sits on the invest menu's row: 8 + (menuHeight_ - 1) * row
							// index. It is drawn before `DrawMenu`, so the menu paints over it.
							int investMenuTopY = 8 + investMenuY * investMenuIndex;
							apdat_.DrawSebScale(g, investMenuX, investMenuTopY - 4, apdat_.resCom_.seb[AppData.RESCOM_SEB_MENUPRGBAR], 0, investMenuWidth, -1);
							apdat_.DrawIcon(g, investMenuX + 2, investMenuTopY - 2, apdat_.investData_[developIndex].icon_);
							int w = investMenuX + 18;
							int width = investMenuWidth - 18;
							g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
							// Progress is shown as a whole-number percentage. For example,
							// `developTime_` 30 of `developTimeMax_` 120 gives 30 * 100 / 120 =
							// 25%.
							TextLayout.Draw(LF("10"), g, apdat_.investData_[developIndex].name_ + " " + (apdat_.investData_[developIndex].developTime_ * 100 / apdat_.investData_[developIndex].developTimeMax_) + "%", w, investMenuTopY, width, 12, g.GetColor(), 0, 34);
						}
					}
				}

				DrawMenu(g, 0);

				if (Active()) {
					// 情報
					int sideW = view_.GetSideSoftWidth();
					// The bottom info bar spans at least 240 plus both side areas. Its usable
					// width, minus the sides, is divided by 240 to give `scaleX`. For example,
					// `minWindowW` 320 with `sideW` 20 gives a width of 280 and a `scaleX` of
					// about 1.167, and each column position below is scaled by that factor.
					int minWindowW = AppData.ClampMin(view_.GetGameWidth(), 240 + sideW * 2);
					int minWindowX = sideW;
					int maxWindowX = minWindowX + minWindowW - sideW * 2;
					int windowWidth = maxWindowX - minWindowX;
					float scaleX = windowWidth / 240.0f;
					int infoY = view_.GetGameHeight();

					// Height of the temporary render strip handed to `EndTempRender`. It doubles
					// to 44 when the guidebook flag adds a second row.
					int infoH = 22;
					if (BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_GUIDEBOOK)) {
						infoH += 22;
					}

					// 泊まり客数とかを描画（Graphicsの再作成を含む）
					int orgX = g.GetOriginX();
					int orgY = g.GetOriginY();
					g.SetOrigin(0, 0);
					g = apdat_.BeginTempRender(g);

					apdat_.DrawSebScale(g, minWindowX, view_.GetGameHeight(), apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMINFOBAR], 0, minWindowW - sideW * 2, -1);

					// 泊まり客数・客室数を計算
					int lodgingNum = 0;
					int lodgingCandidateNum = 0;
					int roomNum = 0;
					int i2;
					// A customer counts as lodging whenever `home_` is set.
					for (i2 = 0; i2 < apdat_.humans_.Size(); i2++) {
						var human = (Human)apdat_.humans_.ElementAt(i2);
						if (human.type_ != Human.TYPE_CUSTOMER) {
							continue;
						}
						if (human.home_ != null) {
							lodgingNum++;
						}
						else if (human.lodgingDaysMax_ == 0 && BitUtil.Check(human.flag_, Human.FLAG_ENTRANCE) && !BitUtil.Check(human.flag_, Human.FLAG_EXIT)) {
							lodgingCandidateNum++;
						}
					}
					// Counts the guest rooms: buildings whose model type is `TYPE_GUEST_ROOM`.
					for (i2 = 0; i2 < apdat_.map_.buildings_.Size(); i2++) {
						var building = (Building)apdat_.map_.buildings_.ElementAt(i2);
						if (building.GetModel(true).type_ == ChipModel.TYPE_GUEST_ROOM) {
							roomNum++;
						}
					}

					// The first info row sits 17 pixels above the bottom of the game area. The
					// guidebook row, when present, is placed above it.
					infoY -= 17;

					int infoX = minWindowX + (int)(65 * scaleX);
					apdat_.resCom_.DrawSeb(g, infoX - 56, infoY + 2, AppData.RESCOM_SEB_LODGING_ICON);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM1, lodgingNum, infoX - 13, infoY + 4, 0, 4);
					apdat_.resCom_.DrawSeb(g, infoX - 10, infoY + 6, AppData.RESCOM_SEB_NIN);

					infoX = minWindowX + (int)(125 * scaleX);
					apdat_.resCom_.DrawSeb(g, infoX - 52, infoY + 1, AppData.RESCOM_SEB_ICON, 13);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM1, roomNum, infoX - 13, infoY + 4, 0, 4);
					apdat_.resCom_.DrawSeb(g, infoX - 10, infoY + 6, AppData.RESCOM_SEB_HEYA);

					apdat_.resCom_.DrawSeb(g, minWindowX + (int)(152 * scaleX) - (!Jp() ? 3 : 0), infoY + 3, AppData.RESCOM_SEB_HOTEL_POPULARITY);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM22, apdat_.GetHotelPopularity(), minWindowX + (int)(240 * scaleX) - 6, infoY + 2, 0, 4);

					if (BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_GUIDEBOOK)) {
						// A second bar is drawn one row higher, and the text moves up 13 pixels
						// onto it.
						apdat_.DrawSebScale(g, minWindowX, infoY, apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMINFOBAR], 0, minWindowW - sideW * 2, -1);

						infoY -= 13;
						int id = apdat_.GetManualEntryGuideBook();
						var gb = apdat_.guideBookData_[id];
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,,+1"), LT("<0> 投票中", gb.name_), minWindowX + (int)(5 * scaleX), infoY);

						// Announcement timing is tested against the month before
						// `SAVEI_NEXT_GUIDEBOOK_MONTH`, wrapping modulo 12. For example, with next
						// month 0 and current month 11, (0 - 1 + 12) % 12 = 11 matches. An exact
						// match picks the other message instead.
						if (apdat_.save_.ints[AppData.SAVEI_MONTH] == apdat_.save_.ints[AppData.SAVEI_NEXT_GUIDEBOOK_MONTH] || apdat_.save_.ints[AppData.SAVEI_MONTH] == (apdat_.save_.ints[AppData.SAVEI_NEXT_GUIDEBOOK_MONTH] - 1 + 12) % 12) {
							string message = "来月発表";
							if (apdat_.save_.ints[AppData.SAVEI_MONTH] == apdat_.save_.ints[AppData.SAVEI_NEXT_GUIDEBOOK_MONTH]) {
								message = "今月発表";
							}
							g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
							g.DrawString(LF("10,,+1"), message, minWindowX + (int)(216 * scaleX), infoY, Graphics.POS_HORZ_RIGHT);
						}
						else {
							// Outside the two announcement months, an animated box and the current
							// points are shown instead. The box frame cycles through 3 frames,
							// changing every 14 ticks of `loopCounter_`.
							apdat_.resCom_.DrawSeb(g, minWindowX + (int)(160 * scaleX), infoY - 4, AppData.RESCOM_SEB_BOX, (loopCounter_ / 14) % 3);
							apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM11, gb.points_, minWindowX + (int)(234 * scaleX), infoY + 3, 0, 4);
						}
					}

					g = apdat_.EndTempRender(g, infoH);
					g.SetOrigin(orgX, orgY);
				}
				// Every menu type registers the same `KEYID_SOFT2` soft-key touch after drawing.
				GameView.AddTouch(4, GameView.KEYID_SOFT2, TouchOption.Create(2));
			}
			else if (type_ == TYPE_INFO_MENU) {
				// The info, system and save menus share `DrawMenu` mode 1. The sort menu uses mode
				// 2 and the main menu uses mode 0.
				DrawMenu(g, 1);
				GameView.AddTouch(4, GameView.KEYID_SOFT2, TouchOption.Create(2));
			}
			else if (type_ == TYPE_SYSTEM_MENU) {
				DrawMenu(g, 1);
				GameView.AddTouch(4, GameView.KEYID_SOFT2, TouchOption.Create(2));
			}
			else if (type_ == TYPE_SAVE_MENU) {
				DrawMenu(g, 1);
				GameView.AddTouch(4, GameView.KEYID_SOFT2, TouchOption.Create(2));
			}
			else if (type_ == TYPE_SORT_MENU) {
				DrawMenu(g, 2);
				GameView.AddTouch(4, GameView.KEYID_SOFT2, TouchOption.Create(2));
			}
			else if (type_ == TYPE_TALK) {
				// The speaker comes from `characters_[humanCharaIndex_]`. The continue marker
				// appears only after `textLay_` reports that its text has fully shown.
				var ch = apdat_.characters_[humanCharaIndex_];

				apdat_.DrawWindow(g, 204, 132, 0, "会話ウィンドウ");

				apdat_.DrawBox(g, 26, 81, 26 + 187, 81 + 77);
				apdat_.resCom_.seb[AppData.RESCOM_SEB_FUKITAIL].Draw(g, 170, 155, apdat_.resCom_.img);
				textLay_.Draw(g, 36, 90);
				if (textLay_.IsEnd()) {
					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 201, 151, apdat_.resCom_.img);
				}

				g.SetColor(Graphics.GetColorOfRGB(28, 61, 25));
				g.DrawString(ch.name_, 104, 166, Graphics.POS_HORZ_CENTER);

				int body = AppData.RESBODY_WALK_D;
				// When `talk_` is -1, the speaker is drawn with the walking-down customer body.
				// Otherwise the resident talk animation loops using `loopCounter_` modulo its
				// frame count.
				if (ch.talk_ == -1) {
					apdat_.DrawHuman(g, 186, 179, body, 0, Human.TYPE_CUSTOMER, ch);
				}
				else {
					apdat_.DrawResident(g, 186, 179, AppData.RESRESIDENT_SEB_TALK, loopCounter_ % apdat_.resResident_.seb[AppData.RESRESIDENT_SEB_TALK].GetMaxFrame(), ch.talk_);
				}


				GameView.AddTouch(2);
			}
			else if (type_ == TYPE_EVENT) {

				// Event pages draw only when this form is on top, so hidden events do not advance
				// `frame_`, `frame2_` or `eventAnim_`.
				if (!apdat_.IsTopForm(this)) {
					return;
				}

				apdat_.DrawWindow(g, 200, 170, 0, "イベント");

				apdat_.DrawBox(g, 26, 54, 26 + 186, 54 + 145);
				int evt = eventIds_[page_];
				int IMG_Y = 56;
				resEvents_[evt].seb[RESHAPPY_SEB_BG].DrawFrame(g, 29, IMG_Y + 2, resEvents_[evt].img, frame2_);
				// The background frame advances on each draw and wraps at the sprite's frame
				// count.
				frame2_ = (frame2_ + 1) % resEvents_[evt].seb[RESHAPPY_SEB_BG].GetMaxFrame();

				frame_++;
				// Text is revealed by growing a clip 3 pixels per draw, capped at 49. It reaches
				// full height at `frame_` 17 (17 * 3 = 51), the same frame at which the continue
				// marker appears.
				int textH = frame_ * 3;
				if (textH >= 49) {
					textH = 49;
				}

				g.SetClip(28, IMG_Y + 90, 182, textH);
				TextLayout.Draw(g, eventTexts_[page_], 28, IMG_Y + 90, 182, 44, Graphics.GetColorOfRGB(37, 35, 54), 4, 34);
				// Clips the character animation to the picture area above the text.
				g.SetClip(30, IMG_Y + 2 + 1, 178, 79);

				int STEP = 46;
				if (evt == EVENT_HAPPY || evt == EVENT_UNHAPPY) {
					int[] heightM;
					if (evt == EVENT_HAPPY) {
						heightM = new int[] { 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 0, 0, 0, 0, 0, 1, 2, 3, 4, 4, 3, 2, 1, 0 };
					}
					else {
						heightM = new int[] { 0, 0, 1, 1, 2, 2, 3, 4, 4, 5, 5, 6, 6, 7, 7, 6, 5, 4, 3, 2, 1, 1, 1, 2, 3 };
					}
					// Each character's vertical offset comes from `heightM[eventAnim_[i] / 2]`, so
					// each table entry lasts two draws. A negative `eventAnim_` holds entry 0 and,
					// since it is incremented every draw, works as a start delay. Past the end of
					// the table, the last entry is kept.
					for (int i = 0; i < eventAnim_.Length; i++) {
						int height = heightM[0];
						if (eventAnim_[i] >= 0) {
							if (heightM.Length > (eventAnim_[i] / 2)) {
								height = heightM[eventAnim_[i] / 2];
							}
							else {
								height = heightM[heightM.Length - 1];
							}
						}
						// Characters are placed 46 apart, centred on 120. For example, three
						// characters sit at x = 74, 120 and 166, and the sprite frame equals the
						// character index.
						resEvents_[evt].seb[RESHAPPY_SEB_CHARA].DrawFrame(g, 120 - STEP + i * STEP, IMG_Y + 82 + height, resEvents_[evt].img, i);
						eventAnim_[i]++;
					}
				}
				g.ClearClip();

				if (frame_ >= 17) {
					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203, IMG_Y + 145, apdat_.resCom_.img);
				}


				GameView.AddTouch(2);
			}
			else if (type_ == TYPE_CONFIG) {
				int W = 24;

				// 言語が日本語・英語以外なら、通貨設定項目を消します。
				var y0 = 0;
				// In languages other than ja-JP and en-US, the currency row is skipped, and the
				// window is made one 24-pixel row shorter to match.
				if (Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US") {
					y0 = W;
				}

				int[] baseEp = DrawWindow(g, 210, 210 - y0, "設定", 4, 4, 39, 80, WNDFLAG_BOX);

				int ctrlX = baseEp[WNDRET_BOX_LEFT] + 10;
				int y = baseEp[WNDRET_BOX_TOP] + 10;

				int ctrlX2 = ctrlX + 65;
				int ctrlX3 = baseEp[WNDRET_BOX_RIGHT] - 15;


				for (int i = 0; i < CONFIG_NAMES.Length; i++) {
					if (Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US" && i == CONFIG_CURRENCY) {
						continue;
					}

					// `pickW` is the highlight width behind the selected row's name in Japanese.
					// Other languages use a fixed width of 56.
					int pickW = 36;
					if (i == CONFIG_BGM || i == CONFIG_SE) {
						pickW = 54;
					}
					else if (i == CONFIG_CURRENCY || i == CONFIG_ORIENTATION) {
						pickW = 48;
					}
					// 選択項目
					if (select_ == i) {
						g.SetColor(159, 189, 255);
						if (Jp()) {
							g.FillRect(ctrlX - 1, y - 1, pickW + 2, 14);
						}
						else {
							g.FillRect(ctrlX - 1, y - 1, 56, 14);
						}

					}
					// 項目ボタン
					int k = ctrlX + 30;
					// The row's touch area starts 120 pixels left of the origin and ends at `k`,
					// so touching the name selects the row.
					GameView.AddTouch(g, 6, -120, y - 6, 120 + k, W, TOUCHID_CHOICE | i);

					// 項目名
					g.SetColor(30, 30, 30);
					g.DrawString(CONFIG_NAMES[i], ctrlX, y);

					// 選択値ボタン
					int optVal = GetTouchValue(CONFIG_VALUES[i], 0);
					// Reversed settings store the inverse of the displayed index, so 0 and 1 are
					// swapped both here and when touch values are built.
					if (CONFIG_VALUE_REVERSE[i]) {
						optVal = (optVal + 1) % 2;
					}
					// Volume rows show the number and register three touch areas. The left and
					// right areas send `KEYID_LEFT` and `KEYID_RIGHT`, and the middle strip is a
					// horizontal drag bound to `CONFIG_VALUES[i]`.
					if (i == CONFIG_BGM || i == CONFIG_SE) {
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(optVal, ctrlX2 - 12, y, Graphics.POS_HORZ_RIGHT);
						GameView.AddTouch(g, 21, k, y - 6, ctrlX2 + 20 - k, W, TOUCHID_CHOICE | i, TouchOption.Create().ExtendValues(GameView.VALUE_KEY | GameView.KEYID_LEFT));
						GameView.AddTouch(g, 20, ctrlX3 - 20, y - 6, 240, W, TOUCHID_CHOICE | i, TouchOption.Create().ExtendValues(GameView.VALUE_KEY | GameView.KEYID_RIGHT));
						GameView.AddTouch(g, 19, ctrlX2 + 25, y - 6, ctrlX3 - ctrlX2 - 50, W, CONFIG_VALUES[i], TouchOption.Drag(g.GetOriginX() + ctrlX2 + 25, g.GetOriginY(), ctrlX3 - ctrlX2 - 50, 0, 6, 0).Flag(4).ExtendValues(TOUCHID_CHOICE | i));
					}
					else {
						for (int j = 0; j < CONFIG_VALUE_NAMES[i].Length; j++) {
							// Each value label gets an even share of the span from `ctrlX2` to
							// `ctrlX3`. The divisor is at least 2, so a single-value row still
							// uses only half of the span.
							int[] labelArea = apdat_.GetEvenlyDivisionArea(ctrlX2, ctrlX3, 2, j, AppData.ClampMin(CONFIG_VALUE_NAMES[i].Length, 2));

							bool mark = false;
							// For orientation, the first label is marked when the stored value is
							// -1 and the second label for any other value. Touching the second
							// label stores `app_.GetOrientation()` instead of its index.
							if (i == CONFIG_ORIENTATION) {
								if (j == 0 && optVal == -1) {
									mark = true;
								}
								if (j == 1 && optVal != -1) {
									mark = true;
								}
							}
							else if (optVal == j) {
								mark = true;
							}

							if (mark) {
								int W2 = 48;
								// The highlight is narrowed from 48 to 24 when a row has three
								// labels, so neighbouring highlights do not overlap.
								if (CONFIG_VALUE_NAMES[i].Length == 3) {
									W2 = 24;
								}
								g.SetColor(159, 189, 255);
								g.FillRect(labelArea[0] + (labelArea[1] - labelArea[0]) / 2 - (W2 + 4) / 2 - 1, y - 1, W2 + 4 + 2, 14);
							}

							g.SetColor(30, 30, 30);
							// The first speed option is shown greyed out and gets no touch area
							// until `SYSSAVEI_OPEN_HIGHSPEED` is nonzero in the system save.
							if (i == CONFIG_SPEED && j == 0 && apdat_.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] == 0) {
								g.SetColor(128, 128, 128);
							}
							g.DrawString(CONFIG_VALUE_NAMES[i][j], labelArea[0] + (labelArea[1] - labelArea[0]) / 2, y, Graphics.POS_HORZ_CENTER);


							if (i == CONFIG_SPEED && j == 0 && apdat_.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] == 0) {
								continue;
							}

							int optVal2;
							if (i == CONFIG_ORIENTATION) {
								if (j == 0) {
									optVal2 = -1;
								}
								else {
									optVal2 = app_.GetOrientation();
								}
							}
							else {
								optVal2 = j;
								if (CONFIG_VALUE_REVERSE[i]) {
									optVal2 = (optVal2 + 1) % 2;
								}
							}
							// The first label's touch area extends left to `k`, and the last
							// label's area extends 240 to the right, so the row's edges are easy
							// to hit. Middle labels get their own area plus 2 pixels on each side.
							if (j == 0) {
								GameView.AddTouch(g, 6, k, y - 6, labelArea[1] + 2 - k, W, Tv(CONFIG_VALUES[i], optVal2), TouchOption.Create().ExtendValues(TOUCHID_CHOICE | i));
							}
							else if (j == CONFIG_VALUE_NAMES[i].Length - 1) {
								GameView.AddTouch(g, 6, labelArea[0] - 2, y - 6, 240, W, Tv(CONFIG_VALUES[i], optVal2), TouchOption.Create().ExtendValues(TOUCHID_CHOICE | i));
							}
							else {
								GameView.AddTouch(g, 6, labelArea[0] - 2, y - 6, labelArea[1] - labelArea[0] + 4, W, Tv(CONFIG_VALUES[i], optVal2), TouchOption.Create().ExtendValues(TOUCHID_CHOICE | i));
							}
						}

						// ドラッグ矢印
						apdat_.resCom_.DrawSeb(g, ctrlX2 - 7 - (loopCounter_ % 20) / 5, y + 4, AppData.RESCOM_SEB_BARW, 3);
						apdat_.resCom_.DrawSeb(g, ctrlX3 + (loopCounter_ % 20) / 5, y + 4, AppData.RESCOM_SEB_BARW, 1);

					}

					y += W;
				}

				// Help text under the box depends only on the currently selected row.
				// `CONFIG_QUALITY` and `CONFIG_SPEED` rows always show text, while
				// `CONFIG_ORIENTATION` picks its text from two build flags.
				y = MyFormBase.GetBoxFooterY(baseEp[MyFormBase.WNDRET_BOX_BOTTOM]);
				if (select_ == CONFIG_QUALITY) {
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("速度優先にすると一部の演出や", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
					g.DrawString("表示が削除されます", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18, 17);
				}
				else if (select_ == CONFIG_SPEED) {
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("ゲームの動作速度を変更します", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
					g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					g.DrawString("ｹﾞｰﾑをｸﾘｱすると変更できます", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18);
				}
				else if (select_ == CONFIG_BGM || select_ == CONFIG_SE) {
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("ゲーム中のボリュームを", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
					g.DrawString("設定します", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18, 17);
				}
				else if (select_ == CONFIG_CURRENCY) {
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("お金の表記を変更できます", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
					g.DrawString("\\100 = $1というレートです", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18, 17);
				}
				else if (select_ == CONFIG_ORIENTATION) {
					if (GameDefines.ADMOB_ENABLE && bririlin.common.cfg.Config.TRIAL_VERSION) {
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						g.DrawString("横画面モードは", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
						g.DrawString("正式版でご利用頂けます!!", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18, 17);
					}
					else {
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("本体の向きに合わせて", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
						g.DrawString("画面を回転するか設定します", baseEp[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18, 17);
					}
				}
			}
			else if (type_ == TYPE_MANUAL) {

				int ofsB = 0;
				// Non-Japanese text gets a window 40 wider. The box and arrows move out by half
				// that on each side.
				if (!Jp()) {
					ofsB = 40;
				}

				apdat_.DrawWindow(g, 180 + ofsB, 180, 0, "遊び方 " + (page_ + 1) + "/" + apdat_.manualTexts_.Length);

				// 前・次ボタン
				GameView.AddTouch(g, 1, 44 - ((frame_ % 20) / 5) - ofsB / 2, 37, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, GameView.KEYID_LEFT);
				GameView.AddTouch(g, 1, 193 + ((frame_ % 20) / 5) + ofsB / 2, 37, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, GameView.KEYID_RIGHT);

				apdat_.DrawBox(g, 37 - ofsB / 2, 55, 37 + 166 + ofsB / 2, 55 + 147);

				// The last page of the manual draws a fixed credits scene in place of `textLay_`
				// text.
				if (page_ == apdat_.manualTexts_.Length - 1) {
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("このゲームについて", 120, 70, Graphics.POS_HORZ_CENTER);

					apdat_.DrawChipModel(g, apdat_.chipModels_[AppData.CHIP_BATHTUB], 120 - Map.STEP_X, 120, false);
					apdat_.DrawHuman(g, 120, 130, AppData.RESBODY_BATH, 0, Human.TYPE_CUSTOMER, apdat_.characters_[57], Human.FLAG_NUDE);
					apdat_.resGame_.DrawSeb(g, 120, 121, AppData.RESGAME_SEB_TOWEL);
					apdat_.DrawFukidashi(g, 120, 110, AppData.FUKIDASHI_IIYUDA, 0, 0);
					apdat_.resCom_.DrawSeb(g, 70, 140, AppData.RESCOM_SEB_CHARA, 1 + (loopCounter_ / 2) % 2);
					apdat_.resCom_.DrawSeb(g, 170, 140, AppData.RESCOM_SEB_CHARA, 6 + (loopCounter_ / 12) % 2);
					g.DrawString("ゆけむり温泉郷" + (!Config.TRIAL_VERSION ? String.Empty : " Lite版"), 120, 162, Graphics.POS_HORZ_CENTER);
					g.DrawString("(C)ヒカリ工房", 120, 178, Graphics.POS_HORZ_CENTER);
				}
				else {
					textLay_.Draw(g, 48 - ofsB / 2, 70);
				}

				GameView.AddTouch(2, TouchOption.Create(2));
			}
			else if (type_ == TYPE_NEWS) {
				apdat_.DrawWindow(g, 180, 180, 0, "ゆけむり通信 " + (page_ + 1) + "/" + pagesNum_ + String.Empty);

				// 前・次ボタン
				if (pagesNum_ > 1) {
					GameView.AddTouch(g, 1, 44 - ((frame_ % 20) / 5), 37, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, GameView.KEYID_LEFT);
					GameView.AddTouch(g, 1, 193 + ((frame_ % 20) / 5), 37, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, GameView.KEYID_RIGHT);
				}

				// 日付
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// Month and week are stored zero-based and shown one-based.
				string message = LT("<0>月 <1>週", (apdat_.save_.ints[AppData.SAVEI_MONTH] + 1) + "\t" + (apdat_.save_.ints[AppData.SAVEI_WEEK] + 1));
				g.DrawString(LF("10,+3,+5"), message, 165, 57, Graphics.POS_HORZ_RIGHT);

				apdat_.DrawBox(g, 37, 73, 37 + 166, 73 + 129);

				apdat_.resCom_.seb[AppData.RESCOM_SEB_NEWS].DrawFrame(g, 40, 72, apdat_.resCom_.img, 0);
				apdat_.resCom_.seb[AppData.RESCOM_SEB_NEWS].DrawFrame(g, 200, 72, apdat_.resCom_.img, 1);

				var lines = NEWS_LINES;
				if (Language.GetLanguageCode() == "th") {
					lines = NEWS_LINES + 1;
				}
				// Pages are scroll offsets into one text layout: page × line step × lines per
				// page. Thai uses one extra line per page.
				textLay_.Draw(g, 47, 85, page_ * textLay_.GetLineStep() * lines);

				GameView.AddTouch(2, TouchOption.Create(2));
			}
			else if (type_ == TYPE_WAIT) {
				// 表示なし
			}
			else if (type_ == TYPE_CLEARPOINT) {
				apdat_.DrawWindow(g, 228, 166, 11, "クリアポイント");

				int xxx = 12;

				apdat_.DrawBox(g, 13, xxx + 73, 13 + 210, xxx + 183);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				if (GameDefines.ISForShenHe) {
					g.DrawString(LT("ｸﾘｱﾎﾟｲﾝﾄの計算") + " ", 120, xxx + 58, Graphics.POS_HORZ_CENTER);
				}
				else {
					// Pages are lettered from 'A' unless `ISForShenHe` is set, in which case the
					// letter is left out.
					g.DrawString(LT("ｸﾘｱﾎﾟｲﾝﾄの計算") + " " + (char)('A' + page_), 120, xxx + 58, Graphics.POS_HORZ_CENTER);
				}

				int ix = 0;
				// `POINT_PAGE` holds each page's end index, so a page covers items from the
				// previous page's end up to its own. Only items up to `select_` are drawn, so
				// advancing `select_` reveals the lines one at a time.
				for (int i = page_ > 0 ? POINT_PAGE[page_ - 1] : 0; i <= select_ && i < POINT_PAGE[page_]; i++) {
					// The final item of a page is drawn centred on the footer line, and the loop
					// stops there.
					if (i == POINT_PAGE[page_] - 1) {
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(edItems_[i], 120, xxx + 186, Graphics.POS_HORZ_CENTER);
						break;
					}

					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(edItems_[i], 26, xxx + 76 + 6 + 16 * ix);
					// An item with two lines pushes its saved best value and its points onto the
					// next line.
					if (POINT_LINES[i] == 2) {
						ix++;
					}

					if (i == POINT_SPRING) {
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
						g.DrawString(apdat_.save_.strs[AppData.SAVES_BEST_EFFICACY], 38, xxx + 76 + 6 + 16 * ix);
					}
					if (i == POINT_MOOD) {
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
						g.DrawString(apdat_.save_.strs[AppData.SAVES_BEST_MOOD], 38, xxx + 76 + 6 + 16 * ix);
					}

					g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
					g.DrawString(LT("= + <0>P", AppData.CommaSeparate(edEffectPoints_[i])), 214, xxx + 76 + 6 + 16 * ix, Graphics.POS_HORZ_RIGHT);

					ix++;
				}
				// The "next" command appears only once `select_` has moved past the page's last
				// item.
				if (select_ == POINT_PAGE[page_]) {
					DrawCommand(g, "次へ", 223, xxx + 186, Graphics.POS_HORZ_RIGHT, true, 1, false);
				}

				GameView.AddTouch(2);
			}
			else if (type_ == TYPE_ENDING) {
				// 表示なし
			}
			else if (type_ == TYPE_BUILD) {
				int BOX_W = 164;
				int BOX_H = 187;
				int WND_X = 120 - BOX_W / 2 - 64;
				int WND_Y = 4;

				int step = 3;
				// `frame_` grows to 3 and stays there, so the window and grid open over three
				// draws at 1/3, 2/3 and full size.
				frame_++;
				if (frame_ > step) {
					frame_ = step;
				}

				g.SetColor(Graphics.GetColorOfRGB(51, 25, 18));
				g.DrawRect(WND_X + 64, WND_Y + 24, BOX_W * frame_ / step, BOX_H * frame_ / step);
				g.SetColor(Graphics.GetColorOfRGB(51, 25, 18));
				g.DrawRect(WND_X + 64, WND_Y + 24, (BOX_W - 1) * frame_ / step, (BOX_H - 1) * frame_ / step);
				g.SetColor(Graphics.GetColorOfRGB(168, 95, 80));
				g.DrawRect(WND_X + 64 + 1, WND_Y + 24 + 1, (BOX_W - 2) * frame_ / step, (BOX_H - 2) * frame_ / step);
				g.SetColor(Graphics.GetColorOfRGB(168, 95, 80));
				g.DrawRect(WND_X + 64 + 1, WND_Y + 24 + 1, (BOX_W - 3) * frame_ / step, (BOX_H - 3) * frame_ / step);

				int groupW = 53;
				string[] GROUP_TITLES = { "環境", "施設", "お店" };
				int[] edGroups = { ChipModel.CATEGORY_ENVIRONMENT, ChipModel.CATEGORY_WORKSHOP, ChipModel.CATEGORY_SIGHTSEEING };
				for (int i = 0; i < 3; i++) {
					// ボタン

					int val = 1000 * frame_ / step;
					int x = WND_X + 66 + groupW * i;
					apdat_.DrawSeb(g, x, WND_Y + 20 + 6, apdat_.resCom_.seb[AppData.RESCOM_SEB_GRBAR], apdat_.resCom_.img, 0, val, val);
					if (i == buildCategory_) {
						apdat_.DrawSeb(g, x, WND_Y + 20 + 6, apdat_.resCom_.seb[AppData.RESCOM_SEB_GRBAR], apdat_.resCom_.img, 1, val, val);
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					}
					else {
						g.SetColor(Graphics.GetColorOfRGB(102, 102, 102));
					}
					g.DrawString(GROUP_TITLES[i], x + groupW / 2 + 1, WND_Y + 31 - 1, Graphics.POS_HORZ_CENTER);

					// new
					bool ok = false;
					// A tab gets the new marker when any non-null chip model in its category has
					// `new_` set.
					for (int j = 0; j < apdat_.chipModels_.Length; j++) {
						if (apdat_.chipModels_[j] == null) {
							continue;
						}
						if (!apdat_.chipModels_[j].new_) {
							continue;
						}
						if (apdat_.chipModels_[j].category_ == edGroups[i]) {
							ok = true;
							break;
						}
					}
					if (ok) {
						apdat_.resCom_.DrawSeb(g, x + 3, WND_Y + 29 - 5, AppData.RESCOM_SEB_NEW);
					}
				}
				int W = 78;
				int H = 54;
				// The grid is 2 columns by 3 rows. Slot i shows list entry `scrollValue_ * 2 + i`,
				// so scrolling moves by whole rows.
				for (int i = 0; i < 6; i++) {
					int ofsX = i % 2;
					int ofsY = i / 2;

					g.SetColor(Graphics.GetColorOfRGB(168, 95, 80));
					g.FillRect(WND_X + 66 + W * ofsX, WND_Y + 46 + H * ofsY, (W + 1) * frame_ / 3, (H + 2) * frame_ / step);
					g.SetColor(Graphics.GetColorOfRGB(108, 57, 46));
					g.DrawRect(WND_X + 66 + 1 + W * ofsX, WND_Y + 46 + 1 + H * ofsY, (W - 2) * frame_ / step, (H - 1) * frame_ / step);
					g.SetColor(Graphics.GetColorOfRGB(35, 26, 13));
					g.DrawRect(WND_X + 66 + 2 + W * ofsX, WND_Y + 46 + 2 + H * ofsY, (W - 4) * frame_ / step, (H - 3) * frame_ / step);
					g.SetColor(Graphics.GetColorOfRGB(62, 40, 42));
					g.FillRect(WND_X + 66 + 3 + W * ofsX, WND_Y + 46 + 3 + H * ofsY, (W - 5) * frame_ / step, (H - 4) * frame_ / step);

					if (select_ == scrollValue_ * 2 + i) {
						apdat_.resCom_.DrawSeb(g, WND_X + 66 + 3 + W * ofsX - 1, WND_Y + 46 + 3 + H * ofsY - 1, AppData.RESCOM_SEB_BUILD_SELECT);
					}

					GameView.AddTouch(g, 11, WND_X + 66 + W * ofsX, WND_Y + 46 + H * ofsY, (W + 1) * frame_ / 3, (H + 2) * frame_ / step, TOUCHID_CHOICE | scrollValue_ * 2 + i, TouchOption.Create(16).Margin((ofsX != 0 ? 0 : 10), 0, 0, 0));

					g.SetColor(Graphics.GetColorOfRGB(41, 43, 83));

					int listPos = scrollValue_ * 2 + i;
					if (listPos < buildList_[buildCategory_].Length) {

						g.SetClip(WND_X + 66 + 3 + W * ofsX, WND_Y + 46 + 3 + H * (i / 2), (W - 5) * frame_ / step, (H - 4) * frame_ / step);

						int x, y;
						x = WND_X + 66 + 3 + W * ofsX + (W - Map.SIZE_W) / 2 - 2;
						y = WND_Y + 46 + 3 + H * ofsY + 44 - 2 - 25;
						int[] position = buildList_[buildCategory_][listPos];

						// An entry whose `position[0]` is -1 is the removal item. Otherwise
						// `position[1]` indexes `chipModels_`, and `position[0]` is the count
						// shown for unique models.
						if (position[0] == -1) {
							apdat_.resGame_.seb[AppData.RESGAME_SEB_DESTRUCT].Draw(g, x, y, apdat_.resGame_.img);
						}
						else {
							var cm = apdat_.chipModels_[position[1]];
							int w = cm.GetWidthNum() - 1;
							int h = cm.GetHeightNum() - 1;

							// Shifts multi-tile models back toward the cell centre in isometric
							// steps. For example, a model 2 wide and 1 high has w = 1 and h = 0,
							// giving offsetX = x + STEP_X / 2 and offsetY = y + STEP_Y / 4.
							int offsetX = x - (-w + h) * Map.STEP_X / 2;
							int offsetY = y - (-w - h) * Map.STEP_Y / 4;

							if (cm.id_ == AppData.CHIP_LBATH_FEMALE || cm.id_ == AppData.CHIP_LBATH_MALE) {
								offsetX -= 30;
							}
							apdat_.DrawChipModel(g, cm, offsetX, offsetY, false);
							if (apdat_.chipModels_[cm.id_].new_) {
								apdat_.resCom_.DrawSeb(g, WND_X + 66 + 3 + W * ofsX + 2, WND_Y + 46 + 3 + H * (i / 2) + 3, AppData.RESCOM_SEB_NEW);
							}

							// 数を描画
							if (cm.Check(ChipModel.FLAG_UNIQUE)) {
								x = WND_X + 66 + 3 + W * ofsX + (W - 5);
								y = WND_Y + 49 + H * (i / 2);
								apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM20, ":", position[0], String.Empty, x - 2, y + 3, 2, 4);
							}
						}

						g.ClearClip();
					}
				}

				for (int i = 0; i < 3; i++) {
					int x = WND_X + 66 + groupW * i;
					GameView.AddTouch(g, 3, x, WND_Y + 20 + 6, 54, 20, TOUCHID_GROUP | i, TouchOption.Create().Margin(0, 0, 30, 0));
				}
				// The scrollbar gets the number of rows, (length + 1) / 2, with 3 rows visible.
				// For example, 5 entries give 3 rows.
				GameView.AddTouch(g, 14, WND_X + 64 + BOX_W - 6 + 1, WND_Y + 46 + 1, 3, 163, TOUCHID_SCROLL, TouchOption.Create(new int[] { (buildList_[buildCategory_].Length + 1) / 2, 3, TOUCHID_CHOICE }));
				GameView.AddTouch(g, 18, WND_X + 64 + 10 - (loopCounter_ % 20) / 5 - 5, WND_Y + 31 + 4, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, GameView.KEYID_LEFT, TouchOption.Create().Margin(50, 5, 20, 5));
				GameView.AddTouch(g, 18, WND_X + 64 + BOX_W - 10 + (loopCounter_ % 20) / 5, WND_Y + 31 + 4, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, GameView.KEYID_RIGHT, TouchOption.Create().Margin(5, 50, 20, 5));
				// The pointer is placed at the selected entry's cell relative to the scroll
				// position.
				int listNum = (select_ - scrollValue_ * 2);
				int fx = listNum % 2;
				int fy = listNum / 2;
				apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, WND_X + 135 + W * fx, WND_Y + 76 + H * fy - 2, apdat_.resCom_.img);

				// The origin is zeroed for the bottom bar and is not restored here. `minWindowX`
				// moves past the side area only in `MODE_OVERLAP` pad mode.
				g.SetOrigin(0, 0);
				int minWindowX = 0;
				if (pad_.GetMode() == GamePad.MODE_OVERLAP) {
					minWindowX += view_.GetSideSoftWidth();
				}
				int minWindowW = AppData.ClampMin(view_.GetGameWidth(), 240 + view_.GetSideSoftWidth() * 2);
				g = apdat_.BeginTempRender(g);
				apdat_.DrawSebScale(g, minWindowX, view_.GetGameHeight() - 22 - configData_[type_][2], apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, minWindowW - view_.GetSideSoftWidth() * 2, -1);
				// The name, and the price if there is one, are shown only when the selection falls
				// inside the current list. The price turns red when it is more than `SAVEL_MONEY`.
				if (select_ < buildList_[buildCategory_].Length) {
					int[] position = buildList_[buildCategory_][select_];
					string name = String.Empty;
					int price = -1;
					ChipModel cm = null;
					if (position[0] == -1) {
						name = "撤去";
					}
					else {
						cm = apdat_.chipModels_[position[1]];
						name = cm.name_;
						price = cm.price_;
					}
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(name, minWindowX + 8, view_.GetGameHeight() - 17 + 1 - configData_[type_][2]);
					if (price != -1) {
						int y = view_.GetGameHeight() - 17 + 1;
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						g.DrawString(YEN("円", price), minWindowW - view_.GetSideSoftWidth() - 8, y - configData_[type_][2], Graphics.POS_HORZ_RIGHT);
					}
				}
				g = apdat_.EndTempRender(g, 30);
			}
			else {
				// All remaining form types are drawn by `_draw2`.
				_draw2(g);
			}
		}
	}
}
