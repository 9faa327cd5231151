/*
 * Draws the body of a SubForm for the list and info screens, choosing one branch by type_ and
 * passing every type not handled here to _draw4. Each branch first calls DrawWindow and then
 * places everything relative to the box edges in the returned wret array, read through the
 * WNDRET_BOX_* indices. The scrolling lists share one pattern. DrawScroll draws the bar, rows are
 * drawn from scrollValue_ onward, the select_ row gets a highlight and a finger, and each row
 * registers a touch area tagged VALUE_SELECT | rowIndex. The data comes from state that other code
 * fills on the form, such as list1_, list2_, ary1_, ary2_, page_, select_, value1_ and the prize
 * counters. Drawing also writes back: frame2_ advances and some list2_ counters are incremented on
 * every call.
 */
using game;
using java.lang;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.surface;
using main;
using surface;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Only the types tested below are drawn here. Any other type_ falls through to _draw4, so
		/// a new type handled in this method must be added as a branch before the final else.
		/// </summary>
		private void _draw3(Graphics g)
		{
			// Guide-book result window. When select_ is 0 it shows the hotel's ranking and score.
			// Any other select_ shows the top three voters.
			if (type_ == TYPE_GUIDE_BOOK)
			{
				// LT fills <0> and <1> from a tab-separated argument string. The month is the
				// saved SAVEI_MONTH value plus one, so a stored 0 is shown as 1.
				int[] wret = DrawWindow(g, AppData.WINDOW22_WIDTH, AppData.WINDOW22_HEIGHT, LT("<0>　<1>月号", guideBook_.name_ + "\t" + (apdat_.save_.ints[AppData.SAVEI_MONTH] + 1)), 8, 8, 21, 0, WNDFLAG_BOX);
				if (prizeState_ == 1 && !guideBookExplain_)
				{
					// The scroll bar uses a total of 2 with 1 visible, so the two views act as two
					// pages. It only appears once prizeState_ is 1 and the explanation is not
					// showing.
					DrawScroll(g, wret, 2, 1, 0, GameView.VALUE_SELECT);
				}
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int num2 = wret[WNDRET_BOX_TOP] + 7;
				num2 += 18;
				int num3 = 114;
				if (select_ == 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawStringBold(apdat_.save_.strs[AppData.SAVES_NAME], 120f, num2 - 5, Graphics.GetColorOfRGB(60, 200, 100), 2);
					num2 += 4;
					// The hotel sprite is centred between left and num3 - 10. For example, with
					// left at 20 it is drawn at x = 20 + (104 - 20) / 2 = 62.
					apdat_.resCom_.DrawSeb(g, left + (num3 - 10 - left) / 2, num2 + 96, AppData.RESCOM_SEB_HOTEL, 0);
					// prizeState_ 0 shows two still frames, 0 and 3. The frames only animate after
					// the result is in and points_ beats lastScore_.
					if (prizeState_ == 0)
					{
						apdat_.resCom_.DrawSeb(g, left + 30, num2 + 94, AppData.RESCOM_SEB_CHARA, 0);
						apdat_.resCom_.DrawSeb(g, left + 48, num2 + 94, AppData.RESCOM_SEB_CHARA, 3);
					}
					else if (guideBook_.lastScore_ < guideBook_.points_)
					{
						// The first figure switches between frames 1 and 2 every 2 ticks; at
						// frame_ 5 it shows 1 + (2 % 2) = 1. The second switches between 4 and 5
						// every 14 ticks.
						apdat_.resCom_.DrawSeb(g, left + 30, num2 + 94, AppData.RESCOM_SEB_CHARA, 1 + frame_ / 2 % 2);
						apdat_.resCom_.DrawSeb(g, left + 48, num2 + 94, AppData.RESCOM_SEB_CHARA, 4 + frame_ / 14 % 2);
					}
					else
					{
						apdat_.resCom_.DrawSeb(g, left + 30, num2 + 94, AppData.RESCOM_SEB_CHARA, 0);
						apdat_.resCom_.DrawSeb(g, left + 48, num2 + 94, AppData.RESCOM_SEB_CHARA, 3);
					}
					num2 += 24;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("総合順位", num3, num2);
					// The ranking number and its effect only appear once prizeState_ is 1. Before
					// that, only the labels and the unit are drawn.
					if (prizeState_ == 1)
					{
						string str = JString.ValueOf(guideBook_.ranking_);
						// The effect moves 5 px left for each extra digit. For a ranking of 12 the
						// string length is 2, so num4 = right - 28 - 5.
						int num4 = wret[WNDRET_BOX_RIGHT] - 10 - 14 - 4 - (StringEx.Length(str) - 1) * 5;
						// The effect advances two frames per frame_ and is clamped to its last
						// frame, so it plays once and then holds.
						apdat_.resCom_.DrawSeb(g, num4, num2 + 4, AppData.RESCOM_SEB_BUILD_EFFECT, AppData.ClampMax(frame_ * 2, apdat_.resCom_.seb[AppData.RESCOM_SEB_BUILD_EFFECT].GetMaxFrame() - 1));
						apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM9, str, wret[WNDRET_BOX_RIGHT] - 10 - 14, num2, 0, 4);
					}
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("位", wret[WNDRET_BOX_RIGHT] - 10, num2, Graphics.POS_HORZ_RIGHT);
					num2 += 16;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("前回", num3 + 24, num2);
					g.SetColor(Graphics.GetColorOfRGB(64, 64, 64));
					// A lastRanking_ of -1 means there is no previous result, and "--" is shown
					// instead of a number.
					g.DrawString((guideBook_.lastRanking_ != -1) ? (guideBook_.lastRanking_ + "〃") : "--", wret[WNDRET_BOX_RIGHT] - 10, num2, Graphics.POS_HORZ_RIGHT);
					num2 += 20;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("獲得点数", num3, num2);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("点", wret[WNDRET_BOX_RIGHT] - 10, num2, Graphics.POS_HORZ_RIGHT);
					// value1_ is shown divided by 100 with integer truncation, so 12345 displays
					// as 123.
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM11, JString.ValueOf(value1_ / 100), wret[WNDRET_BOX_RIGHT] - 10 - 13, num2 + 1, 0, 4);
					num2 += 16;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("前回", num3 + 24, num2);
					g.SetColor(Graphics.GetColorOfRGB(64, 64, 64));
					g.DrawString((guideBook_.lastScore_ != -1) ? (guideBook_.lastScore_ + "〃") : "--", wret[WNDRET_BOX_RIGHT] - 10, num2, Graphics.POS_HORZ_RIGHT);
					num2 = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
					// The confirm button and its touch value 2 are registered only in the same
					// state that shows the scroll bar.
					if (prizeState_ == 1 && !guideBookExplain_)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						int[] array2 = DrawCommand(g, "了解", 120, num2, 2, true, 10, true);
						GameView.AddTouch(g, 2, array2[0], array2[1], array2[2], array2[3]);
					}
				}
				else
				{
					num2 = wret[WNDRET_BOX_TOP] + 7 + 4 + 4;
					// At most three votes are shown, even if votes_ holds more. Each element is an
					// object[] holding a visit string and an int[] of character index and points.
					for (int i = 0; i < guideBook_.votes_.Size() && i < 3; i++)
					{
						object[] array3 = (object[])guideBook_.votes_.ElementAt(i);
						string s = (string)array3[data.GuideBookData.VOTE_VISIT];
						int[] array4 = (int[])array3[data.GuideBookData.VOTE_INTARY];
						data.Character character = apdat_.characters_[array4[data.GuideBookData.VOTEINT_CHARA]];
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LT("<0>位", (long)(i + 1)), left, num2 + 8 + 1);
						// The clip limits the standing figure to this row's 28 px band, so it
						// cannot overlap the rows above or below.
						g.SetClip(0f, num2, 240f, 28f);
						apdat_.DrawHuman(g, left + 37, num2 + 16 + 12, AppData.RESBODY_STAND_D, 0, Human.TYPE_CUSTOMER, character);
						g.ClearClip();
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString2(LF("10,,+1"), LT("", s), left + 56, num2);
						num2 += 16;
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString2(LF("10,,+1"), LT("<co=3c64c8><0></co>が<co=3c64c8><1>P</co>投票", character.name_ + "\t" + array4[data.GuideBookData.VOTEINT_POINT]), left + 56, num2);
						// Each voter entry takes 16 + 28 = 44 px in total.
						num2 += 28;
					}
					num2 = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("高得点の投票者TOP3", 120f, num2, Graphics.POS_HORZ_CENTER);
				}
			}
			else if (type_ == TYPE_COME_INVITE_CUSTOMER)
			{
				// Nothing is drawn or registered when another form is on top. This branch draws an
				// animation, so it only runs for the top form.
				if (!apdat_.IsTopForm(this))
				{
					return;
				}
				int wndFlag = WNDFLAG_BOX;
				int[] wret = DrawWindow(g, AppData.WINDOW26_WIDTH, AppData.WINDOW26_HEIGHT, invest_.name_, 8, 8, 8, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int num7 = wret[WNDRET_BOX_TOP];
				num7 = wret[WNDRET_BOX_TOP] + 79;
				// The event id chosen by page_ selects which loaded resource supplies the
				// background.
				int num8 = eventIds_[page_];
				num7 = wret[WNDRET_BOX_TOP] + 1;
				resEvents_[num8].seb[RESHAPPY_SEB_BG].DrawFrame(g, 30f, num7 + 2, resEvents_[num8].img, frame2_, -1);
				// frame2_ is advanced by drawing itself and wraps at the sprite's frame count.
				// With 4 frames, a frame2_ of 3 becomes 0.
				frame2_ = (frame2_ + 1) % resEvents_[num8].seb[RESHAPPY_SEB_BG].GetMaxFrame();
				num7 += 80;
				apdat_.DrawHuman(g, 140, num7, AppData.RESBODY_WALK_D, loopCounter_ % apdat_.resBody_.seb[AppData.RESBODY_WALK_D].GetMaxFrame(), Human.TYPE_CUSTOMER, chara_);
				int num9 = AppData.RESBODY_BOW_R;
				// The waitress stands for 16 ticks and bows for 16, following loopCounter_ % 32.
				if (loopCounter_ % 32 < 16)
				{
					num9 = AppData.RESBODY_STAND_R;
				}
				apdat_.DrawHuman(g, 100, num7, num9, loopCounter_ % apdat_.resBody_.seb[num9].GetMaxFrame(), Human.TYPE_CUSTOMER, apdat_.characters_[AppData.CHARA_WAITRESS]);
				apdat_.DrawFukidashi(g, 140, num7 - 30, AppData.FUKIDASHI_YOROSIKU, loopCounter_, 0);
				num7 = wret[WNDRET_BOX_BOTTOM] - 34;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LT("<0>さんが", chara_.name_), 120f, num7, Graphics.POS_HORZ_CENTER);
				g.DrawString("やって来ました", 120f, num7 + 16, Graphics.POS_HORZ_CENTER);
				apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, wret[WNDRET_BOX_RIGHT] - 5, wret[WNDRET_BOX_BOTTOM] + 4, apdat_.resCom_.img, -1);
				// Registers touch value 2 with no rectangle. This is the same value the command
				// buttons in this method register.
				GameView.AddTouch(2);
			}
			else if (type_ == TYPE_USE_ITEM)
			{
				int wndFlag = WNDFLAG_BOX;
				int[] wret = DrawWindow(g, AppData.WINDOW17_WIDTH, AppData.WINDOW17_HEIGHT, "アイテムの一覧", 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				// list1_ holds indices into itemData_. The list shows at most SHOW_ITEM_H rows and
				// scrolls through VALUE_SELECT.
				DrawScroll(g, wret, list1_.Length, SHOW_ITEM_H, 0, GameView.VALUE_SELECT);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(chipModel_.name_, left, y);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("所有", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				y = wret[WNDRET_BOX_TOP] + 7;
				// The visible window starts at scrollValue_ and stops early at the end of list1_.
				for (int i = scrollValue_; i < scrollValue_ + SHOW_ITEM_H; i++)
				{
					if (i >= list1_.Length)
					{
						break;
					}
					int num13 = list1_[i];
					data.ItemData itemData = apdat_.itemData_[num13];
					if (select_ == i)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14f);
					}
					// Unlike the other lists in this method, item rows pass TouchOption.Create(16)
					// with their touch area.
					GameView.AddTouch(g, 11, left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14, GameView.VALUE_SELECT | i, TouchOption.Create(16));
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					// Items with a stock of zero or below are drawn in grey but can still be
					// selected.
					if (apdat_.stock_[itemData.id_] <= 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
					}
					g.DrawString(itemData.name_, left + 20, y);
					g.DrawString(LT("<0>個", (long)apdat_.stock_[itemData.id_]), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					apdat_.DrawIcon(g, left, y - 3, itemData.icon_);
					if (select_ == i)
					{
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, left - 10, y + 6, apdat_.resCom_.img, -1);
					}
					y += 16;
				}
				// A divider is drawn 37 px above the box bottom, and the selected item's
				// explanation and use count are written below it.
				y = wret[WNDRET_BOX_BOTTOM] - 21 - 16;
				g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
				g.DrawLine(wret[WNDRET_BOX_LEFT] + 2, y, wret[WNDRET_BOX_RIGHT] - 3, y, 1f);
				y += 4;
				data.ItemData itemData2 = null;
				// If select_ is past the end of list1_, for example when the list is empty, no
				// explanation block is drawn.
				if (select_ < list1_.Length)
				{
					itemData2 = apdat_.itemData_[list1_[select_]];
				}
				if (itemData2 != null)
				{
					TextLayout.Draw(LF("10,,+1"), g, itemData2.explain_, wret[WNDRET_BOX_LEFT] + 10, y, wret[WNDRET_BOX_RIGHT] - wret[WNDRET_BOX_LEFT] - 20, 32f, Graphics.GetColorOfRGB(30, 30, 30), 4, 0);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("使用回数", wret[WNDRET_BOX_RIGHT] - 10 - 42, y + 16, Graphics.POS_HORZ_RIGHT);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					// The use count comes from chipModel_.itemUseNum_, indexed by item id, so it
					// is per facility model.
					g.DrawString(LT("<0> 回", (long)chipModel_.itemUseNum_[itemData2.id_]), wret[WNDRET_BOX_RIGHT] - 10, y + 16, Graphics.POS_HORZ_RIGHT);
				}
				left = wret[WNDRET_BOX_LEFT] + 5;
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("決定キーで使用します", 120f, y, Graphics.POS_HORZ_CENTER);
			}
			else if (type_ == TYPE_INVEST_INFO)
			{
				int wndFlag = WNDFLAG_BOX;
				// The page arrows appear only when there is more than one plan. page_ indexes
				// list1_, which holds investData_ indices.
				if (list1_.Length > 1)
				{
					wndFlag |= WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;
				}
				int[] wret = DrawWindow(g, AppData.WINDOW30_WIDTH, AppData.WINDOW30_HEIGHT, "投資計画書 " + (page_ + 1) + "/" + list1_.Length, 8, 8, 21, 80, wndFlag);
				data.InvestData investData = apdat_.investData_[list1_[page_]];
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				y = wret[WNDRET_BOX_TOP] + 7 + 6;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("『 " + investData.name_ + " 』", 120f, y, Graphics.POS_HORZ_CENTER);
				if (investData.new_)
				{
					apdat_.resCom_.DrawSeb(g, left - 5, y + 2 - 10, AppData.RESCOM_SEB_NEW);
					// list2_ is indexed by plan id and is incremented on every draw while the plan
					// is flagged new. It must therefore be long enough to cover every plan id.
					list2_[investData.id_]++;
				}
				y += 22;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("概要", left, y);
				y += 16;
				TextLayout.Draw(g, investData.explain_, left, y, wret[WNDRET_BOX_RIGHT] - 10 - left, 48f, Graphics.GetColorOfRGB(30, 30, 30), 4, 0);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(apdat_.characters_[investData.client_].name_, wret[WNDRET_BOX_RIGHT] - 50, y + 48 + 2, Graphics.POS_HORZ_RIGHT);
				int x = wret[WNDRET_BOX_RIGHT] - 10 - 20;
				int num16 = y + 48 + 12 + 2;
				// A talk_ other than -1 selects a resident bust-up sprite. Otherwise the client is
				// drawn as a generic customer bust-up.
				if (apdat_.characters_[investData.client_].talk_ != -1)
				{
					apdat_.DrawResident(g, x, num16, AppData.RESRESIDENT_SEB_BUSTUP, 0, apdat_.characters_[investData.client_].talk_);
				}
				else
				{
					apdat_.DrawHuman(g, x, num16, AppData.RESBODY_BUSTUP, 0, Human.TYPE_CUSTOMER, apdat_.characters_[investData.client_]);
				}
				y = wret[WNDRET_BOX_BOTTOM] - 32 - 4;
				if (investData.type_ == data.InvestData.TYPE_NORMAL)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("期間", left, y);
					string text = string.Empty;
					// The duration is developTimeMax_ / 86400 units, split into groups of 4 and a
					// remainder. For example, 10 units gives 2 and 2, 8 gives 2 with no remainder,
					// and 3 gives 0 and 3. A result of 0 leaves the text empty.
					int num17 = investData.developTimeMax_ / 86400;
					if (num17 / 4 > 0 && num17 % 4 > 0)
					{
						text = LT("約 <0>カ月 と <1>週間", num17 / 4 + "\t" + (num17 % 4));
					}
					else if (num17 / 4 > 0 && num17 % 4 == 0)
					{
						text = LT("約 <0>カ月", (long)(num17 / 4));
					}
					else if (num17 / 4 == 0 && num17 % 4 > 0)
					{
						text = LT("約 <0>週間", (long)(num17 % 4));
					}
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(text, wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				}
				else if (investData.type_ == data.InvestData.TYPE_INVITE)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("到着予定", left, y);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LT("翌日 AM<0>時から", (long)AppData.CHECK_IN_HOUR), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				}
				y += 16;
				// A plan in the develop or execute state shows a status badge instead of the cost
				// line.
				if (investData.state_ == data.InvestData.STATE_DEVELOP || investData.state_ == data.InvestData.STATE_EXECUTE)
				{
					y++;
					apdat_.resCom_.DrawSeb(g, 120f, y + 2, AppData.RESCOM_SEB_INVEST);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("費用", left, y);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					if (apdat_.save_.lngs[AppData.SAVEL_MONEY] < investData.cost_)
					{
						// The cost turns red when the saved money is below the plan's cost.
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					}
					g.DrawString(YEN("円", (long)investData.cost_), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				}
				y = wret[WNDRET_BOX_BOTTOM] - 21;
				left = wret[WNDRET_BOX_LEFT] + 5;
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				// The button is greyed out when the plan is unaffordable or already running. Its
				// touch is still registered, so the handler must check these conditions again.
				if (apdat_.save_.lngs[AppData.SAVEL_MONEY] < investData.cost_ || investData.state_ == data.InvestData.STATE_DEVELOP || investData.state_ == data.InvestData.STATE_EXECUTE)
				{
					g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				}
				int[] array8 = DrawCommand(g, "投資をする", 120, y, 2, true, 10, true);
				GameView.AddTouch(g, 2, array8[0], array8[1], array8[2], array8[3]);
			}
			else if (type_ == TYPE_UPKEEP)
			{
				int wndFlag = WNDFLAG_BOX;
				int[] wret = DrawWindow(g, AppData.WINDOW31_WIDTH, AppData.WINDOW31_HEIGHT, "維持費の詳細", 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				// Each ary1_ element is an int[] holding a chipModels_ index, the count shown
				// under the second column and a yen amount. The totals in value1_ and value2_ are
				// computed elsewhere.
				DrawScroll(g, wret, ary1_.Size(), SHOW_UPKEEP_H, 0, -1);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("名前", wret[WNDRET_BOX_LEFT] + 10, y);
				g.DrawString("建築", wret[WNDRET_BOX_RIGHT] - 80, y, Graphics.POS_HORZ_RIGHT);
				g.DrawString("維持費", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				y = wret[WNDRET_BOX_TOP] + 7;
				// The loop always runs SHOW_UPKEEP_H times and skips slots past the end, so short
				// lists leave blank rows.
				for (int i = 0; i < SHOW_UPKEEP_H; i++)
				{
					int num21 = scrollValue_ + i;
					if (num21 >= ary1_.Size())
					{
						continue;
					}
					int[] array10 = (int[])ary1_.ElementAt(num21);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), apdat_.chipModels_[array10[0]].name_, left, y);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), JString.ValueOf(array10[1]), wret[WNDRET_BOX_RIGHT] - 86, y, Graphics.POS_HORZ_RIGHT);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), YEN("円", (long)array10[2]), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					y += 16;
				}
				left = wret[WNDRET_BOX_LEFT] + 5;
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("合計", wret[WNDRET_BOX_LEFT] + 10, y);
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString(JString.ValueOf(value1_), wret[WNDRET_BOX_RIGHT] - 86, y, Graphics.POS_HORZ_RIGHT);
				g.DrawString(YEN("円", (long)value2_), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
			}
			else if (type_ == TYPE_GUIDEBOOK_LIST || type_ == TYPE_GUIDEBOOK_ENTRY)
			{
				int wndFlag = WNDFLAG_BOX;
				// The list and entry types share this page. Only the entry type adds a button; the
				// list type shows a notice instead when the book is already entered.
				if (list1_.Length > 1)
				{
					wndFlag |= WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;
				}
				int[] wret = DrawWindow(g, AppData.WINDOW32_WIDTH, AppData.WINDOW32_HEIGHT, "ガイドブック " + (page_ + 1) + "/" + list1_.Length, 8, 24, 21, 80, wndFlag);
				data.GuideBookData guideBookData = apdat_.guideBookData_[list1_[page_]];
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(guideBookData.name_, 120f, y, Graphics.POS_HORZ_CENTER);
				y = wret[WNDRET_BOX_TOP] + 7 + 10;
				// The trophy and the NEW badge are drawn over the cover, which is indexed by the
				// book's icon_.
				apdat_.resGuide_.DrawSeb(g, left + 5, y - 2, AppData.RESGUIDE_SEB_GUIDE, guideBookData.icon_);
				if (guideBookData.acquiredTrophy_)
				{
					apdat_.DrawTropy(g, guideBookData, left + 5 + 10, y - 2 + 46, loopCounter_);
				}
				if (guideBookData.new_)
				{
					apdat_.resCom_.DrawSeb(g, left + 5, y - 2, AppData.RESCOM_SEB_NEW);
				}
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("発行", 110f, y);
				g.DrawString("掲載", 110f, y + 17);
				g.DrawString("順位", 110f, y + 34);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				if (Jp())
				{
					// Outside Japanese, circulation_ is multiplied by 10 before it goes into the
					// same format string. A value of 12 becomes 120.
					g.DrawString(LT("<0>万部", (long)guideBookData.circulation_), wret[WNDRET_BOX_RIGHT] - 15, y, Graphics.POS_HORZ_RIGHT);
				}
				else
				{
					g.DrawString(LT("<0>万部", (long)(guideBookData.circulation_ * 10)), wret[WNDRET_BOX_RIGHT] - 15, y, Graphics.POS_HORZ_RIGHT);
				}
				g.DrawString(LT("<0>店舗", (long)guideBookData.hotels_), wret[WNDRET_BOX_RIGHT] - 15, y + 17, Graphics.POS_HORZ_RIGHT);
				string str2 = LT("<0> 位 ", (long)guideBookData.ranking_);
				// A ranking_ of -1 replaces the rank text and draws it in grey.
				if (guideBookData.ranking_ == -1)
				{
					str2 = "未掲載";
					g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				}
				g.DrawString(str2, wret[WNDRET_BOX_RIGHT] - 15, y + 34, Graphics.POS_HORZ_RIGHT);
				y += 50;
				TextLayout.Draw(LF("10,,+1"), g, guideBookData.explain_, wret[WNDRET_BOX_LEFT] + 10, y, wret[WNDRET_BOX_RIGHT] - 10 - (wret[WNDRET_BOX_LEFT] + 10), 48f, Graphics.GetColorOfRGB(30, 30, 30), 6, 0);
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				if (type_ == TYPE_GUIDEBOOK_ENTRY)
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					int[] array12 = DrawCommand(g, "エントリーする", 120, y, 2, true, 10, true);
					GameView.AddTouch(g, 2, array12[0], array12[1], array12[2], array12[3]);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					if (guideBookData.entry_)
					{
						g.DrawString("現在エントリー中です", 120f, y, Graphics.POS_HORZ_CENTER);
					}
				}
				// Here list2_ is indexed by page_, not by data id as in the investment and
				// dictionary branches.
				list2_[page_]++;
			}
			else if (type_ == TYPE_PRIZE)
			{
				// The prize scene is drawn only for the top form, like the invite scene.
				if (!apdat_.IsTopForm(this))
				{
					return;
				}
				apdat_.DrawWindow(g, 200, 170, 0, guideBook_.name_ + LT("表彰式"));
				apdat_.DrawBox(g, 26, 54, 212, 199);
				int num24 = eventIds_[0];
				int num25 = 58;
				// The background switches to frame 1 once the award state has run for at least one
				// frame.
				resEvents_[num24].DrawSeb(g, 29f, num25, RESPRIZE_SEB_BG, (prizeState_ != PRIZESTATE_GET || prizeFrame_ < 1) ? 0 : 1);
				if (prizeState_ == PRIZESTATE_TROPHY)
				{
					// During the trophy state, nothing moves for 20 frames. The hole then opens
					// over frames 0 to 3.
					int num26 = AppData.ClampMin(prizeFrame_ - 20, 0);
					resEvents_[num24].DrawSeb(g, 120f, num25 + 59, RESPRIZE_SEB_HOLE, AppData.Clamp(num26, 0, 3));
					g.SetClip(0f, 0f, 240f, num25 + 59);
					// The trophy's downward offset is 60 - (num26 - 3), floored at 0. It rises 1
					// px per frame and reaches 0 at prizeFrame_ 83. The clip hides whatever is
					// still below the hole line.
					int num27 = AppData.ClampMin(60 - (num26 - 3) * 1, 0);
					resEvents_[num24].DrawSeb(g, 120f, num25 + 59 + num27, RESPRIZE_SEB_TROPHY_PLINTH, 0);
					apdat_.DrawTropy(g, guideBook_, 120, num25 + 59 - 8 + num27, prizeFrame_);
					g.ClearClip();
				}
				else
				{
					resEvents_[num24].DrawSeb(g, 120f, num25 + 59, RESPRIZE_SEB_TROPHY_PLINTH, 0);
					apdat_.DrawTropy(g, guideBook_, 120, num25 + 59 - 8, prizeFrame_);
				}
				int num28 = 0;
				// In the award state the staff sprites use base + 1. They use base + 2 during 8 of
				// every 20 frames, when prizeFrame_ % 20 is from 1 to 8; prizeFrame_ 25 gives 5
				// and so base + 2.
				if (prizeState_ == PRIZESTATE_GET)
				{
					num28 = 1;
					if (1 <= prizeFrame_ % 20 && prizeFrame_ % 20 < 9)
					{
						num28 = 2;
					}
				}
				resEvents_[num24].DrawSeb(g, 38f, num25 + 59, RESPRIZE_SEB_CHARA, PRIZECHARA_NAKAI_DARK + num28);
				resEvents_[num24].DrawSeb(g, 53f, num25 + 59, RESPRIZE_SEB_CHARA, PRIZECHARA_NAKAI_DARK + num28);
				num28 = 0;
				if (prizeState_ == PRIZESTATE_GET)
				{
					num28 = 1 + prizeFrame_ / 2 % 2;
				}
				resEvents_[num24].DrawSeb(g, 68f, num25 + 59, RESPRIZE_SEB_CHARA, PRIZECHARA_MINAKO_DARK + num28);
				resEvents_[num24].DrawSeb(g, 163f, num25 + 60, RESPRIZE_SEB_CHARA, PRIZECHARA_WRITER_DARK + num28);
				num28 = 0;
				if (prizeState_ == PRIZESTATE_GET)
				{
					// The desk figure uses base + 2 only for the last 15 frames of each 120, when
					// prizeFrame_ % 120 is from 105 to 119.
					num28 = 1 + ((prizeFrame_ % 120 > 104) ? 1 : 0);
				}
				resEvents_[num24].DrawSeb(g, 172f, num25 + 61, RESPRIZE_SEB_CHARA, PRIZECHARA_DESK_DARK + num28);
				if (prizeState_ == PRIZESTATE_TROPHY)
				{
					resEvents_[num24].DrawSeb(g, 97f, num25 + 61, RESPRIZE_SEB_PLAYER_STAND, 0);
					resEvents_[num24].DrawSeb(g, 142f, num25 + 61, RESPRIZE_SEB_CHARA, PRIZECHARA_MASTER);
				}
				else
				{
					resEvents_[num24].DrawSeb(g, 97f, num25 + 61, RESPRIZE_SEB_PLAYER_JUMP, prizeFrame_ % resEvents_[num24].seb[RESPRIZE_SEB_PLAYER_JUMP].GetMaxFrame());
					resEvents_[num24].DrawSeb(g, 142f, num25 + 61, RESPRIZE_SEB_CHARA, PRIZECHARA_MASTER_PAPER);
				}
				// Each ary2_ element is an int[] of x, y offset and frame. Pieces are skipped
				// unless 26 < x < 212 and 3 < y < 84, and the clip trims them further.
				if (ary2_ != null)
				{
					g.SetClip(29f, num25, 180f, 81f);
					for (int i = 0; i < ary2_.Size(); i++)
					{
						int[] array13 = (int[])ary2_.ElementAt(i);
						if (26 < array13[0] && array13[0] < 212 && 3 < array13[1] && array13[1] < 84)
						{
							resEvents_[num24].DrawSeb(g, array13[0], num25 + array13[1], RESPRIZE_SEB_CONFETTI, array13[2]);
						}
					}
					g.ClearClip();
				}
				// For prizeFrame_ 0 to 2 of the award state, the scene is filled with a colour
				// that darkens each frame under render mode 1. Mode 0 is restored afterwards.
				if (prizeState_ == PRIZESTATE_GET && prizeFrame_ < 3)
				{
					g.SetRenderMode(1, 255, 255);
					if (prizeFrame_ == 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 200));
					}
					if (prizeFrame_ == 1)
					{
						g.SetColor(Graphics.GetColorOfRGB(164, 164, 164));
					}
					if (prizeFrame_ == 2)
					{
						g.SetColor(Graphics.GetColorOfRGB(64, 64, 64));
					}
					g.FillRect(29f, num25, 180f, 81f);
					g.SetRenderMode(0, 255, 0);
				}
				// The text is revealed by a clip that grows 3 px per frame and is capped at 49.
				// Frame 10 shows 30 px, and frame 17 or later shows all of it.
				int num29 = prizeFrame_ * 3;
				if (num29 >= 49)
				{
					num29 = 49;
				}
				g.SetClip(28f, num25 + 90, 182f, num29);
				// In this type ary1_ holds strings, one per page_. In other types it holds int[]
				// or Building objects.
				TextLayout.Draw(g, (string)ary1_.ElementAt(page_), 28f, num25 + 90, 182f, 44f, Graphics.GetColorOfRGB(37, 35, 54), 4, 34);
				g.ClearClip();
				// The push prompt appears after 90 frames in the trophy state. In the award state
				// it appears at 17 frames, the first frame at which the 3 px-per-frame reveal (17
				// × 3 = 51) passes the 49 px cap.
				if (prizeState_ == PRIZESTATE_TROPHY && prizeFrame_ >= 90)
				{
					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203f, num25 + 145, apdat_.resCom_.img, -1);
				}
				if (prizeState_ == PRIZESTATE_GET && prizeFrame_ >= 17)
				{
					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203f, num25 + 145, apdat_.resCom_.img, -1);
				}
				GameView.AddTouch(2);
			}
			else if (type_ == TYPE_FACILITY_GROUP_LIST)
			{
				int wndFlag = WNDFLAG_BOX;
				int[] wret = DrawWindow(g, AppData.WINDOW33_WIDTH, AppData.WINDOW33_HEIGHT, "施設の一覧", 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				// list1_ holds chipModels_ ids. An entry of -1 is the summary row that covers all
				// facilities.
				DrawScroll(g, wret, list1_.Length, SHOW_FACILITY_H, 0, GameView.VALUE_SELECT);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("名前", wret[WNDRET_BOX_LEFT] + 10, y);
				g.DrawString("建築", wret[WNDRET_BOX_RIGHT] - 90, y, Graphics.POS_HORZ_RIGHT);
				g.DrawString("先月利益", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				y = wret[WNDRET_BOX_TOP] + 7;
				for (int j = 0; j < SHOW_FACILITY_H; j++)
				{
					int num37 = scrollValue_ + j;
					if (num37 >= list1_.Length)
					{
						continue;
					}
					data.ChipModel chipModel = null;
					if (list1_[num37] != -1)
					{
						chipModel = apdat_.chipModels_[list1_[num37]];
					}
					if (select_ == num37)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14f);
					}
					GameView.AddTouch(g, 11, left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14, GameView.VALUE_SELECT | num37);
					string text2 = "全て";
					if (chipModel != null)
					{
						text2 = chipModel.name_;
					}
					if (chipModel != null)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					}
					g.DrawString(LF("10,,+1"), text2, left, y);
					int num38 = 0;
					int num39 = 0;
					// The summary row adds building counts and last-month profits over every entry
					// that is not -1. It then adds the two bath _H models.
					if (chipModel == null)
					{
						for (int i = 0; i < list1_.Length; i++)
						{
							int num40 = list1_[i];
							if (num40 != -1)
							{
								num38 += apdat_.map_.modelTable_[num40].Size();
								num39 += apdat_.chipModels_[num40].lastMonthProfit_;
							}
						}
						num38 += apdat_.map_.modelTable_[AppData.CHIP_BATH_FEMALE_H].Size() + apdat_.map_.modelTable_[AppData.CHIP_BATH_MALE_H].Size();
						num39 += apdat_.chipModels_[AppData.CHIP_BATH_FEMALE_H].lastMonthProfit_ + apdat_.chipModels_[AppData.CHIP_BATH_MALE_H].lastMonthProfit_;
					}
					else
					{
						num38 = apdat_.map_.modelTable_[chipModel.id_].Size();
						num39 = chipModel.lastMonthProfit_;
						// The male and female bath rows include their _H counterparts in both the
						// count and the profit.
						if (chipModel.id_ == AppData.CHIP_BATH_MALE)
						{
							num38 += apdat_.map_.modelTable_[AppData.CHIP_BATH_MALE_H].Size();
							num39 += apdat_.chipModels_[AppData.CHIP_BATH_MALE_H].lastMonthProfit_;
						}
						if (chipModel.id_ == AppData.CHIP_BATH_FEMALE)
						{
							num38 += apdat_.map_.modelTable_[AppData.CHIP_BATH_FEMALE_H].Size();
							num39 += apdat_.chipModels_[AppData.CHIP_BATH_FEMALE_H].lastMonthProfit_;
						}
					}
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), LT("", (long)num38), wret[WNDRET_BOX_RIGHT] - 90, y, Graphics.POS_HORZ_RIGHT);
					if (num39 < 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					}
					g.DrawString(LF("10,,+1"), YEN("円", (long)num39), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					if (select_ == num37)
					{
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, left - 10, y + 6, apdat_.resCom_.img, -1);
					}
					y += 16;
				}
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("合計", left, y);
				int num41 = 0;
				// The footer total skips any lastMonthProfit_ equal to -1, which the row sums
				// above add as-is.
				for (int k = 0; k < list1_.Length; k++)
				{
					if (list1_[k] != -1)
					{
						data.ChipModel chipModel2 = apdat_.chipModels_[list1_[k]];
						if (chipModel2.lastMonthProfit_ != -1)
						{
							num41 += chipModel2.lastMonthProfit_;
						}
						if (chipModel2.id_ == AppData.CHIP_BATH_MALE && apdat_.chipModels_[AppData.CHIP_BATH_MALE_H].lastMonthProfit_ != -1)
						{
							num41 += apdat_.chipModels_[AppData.CHIP_BATH_MALE_H].lastMonthProfit_;
						}
						if (chipModel2.id_ == AppData.CHIP_BATH_FEMALE && apdat_.chipModels_[AppData.CHIP_BATH_FEMALE_H].lastMonthProfit_ != -1)
						{
							num41 += apdat_.chipModels_[AppData.CHIP_BATH_FEMALE_H].lastMonthProfit_;
						}
					}
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The kind count is list1_.Length - 1, floored at 0. Five entries show 4.
				g.DrawString(LT("<0>種類", (long)AppData.ClampMin(list1_.Length - 1, 0)), left + 65, y, Graphics.POS_HORZ_RIGHT);
				if (num41 < 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				}
				g.DrawString(YEN("円", (long)num41), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
			}
			else if (type_ == TYPE_FACILITY_LIST)
			{
				// chipModel_ null means the list covers every facility, which also changes the
				// title and the footer.
				string text3 = string.Empty;
				if (chipModel_ != null)
				{
					text3 = chipModel_.name_;
				}
				else
				{
					text3 = LT("全ての施設");
				}
				// This list always has exactly two pages, so the arrows are always shown and the
				// title shows "/2".
				int wndFlag = WNDFLAG_BOX | WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;
				int[] wret = DrawWindow(g, AppData.WINDOW33_WIDTH, AppData.WINDOW33_HEIGHT, text3 + LT("一覧 ") + (page_ + 1) + "/" + 2, 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				DrawScroll(g, wret, ary1_.Size(), SHOW_FACILITY_H, 0, GameView.VALUE_SELECT);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				// Page 0 shows popularity, mood and fee. Page 1 shows annual visitors and
				// last-month profit. Both read the same Building rows from ary1_.
				if (page_ == 0)
				{
					g.DrawString("名前", wret[WNDRET_BOX_LEFT] + 10, y);
					g.DrawString("人気", wret[WNDRET_BOX_RIGHT] - 100 + 3, y, Graphics.POS_HORZ_RIGHT);
					g.DrawString("景色", wret[WNDRET_BOX_RIGHT] - 65 + 2, y, Graphics.POS_HORZ_RIGHT);
					g.DrawString("料金", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				}
				else
				{
					g.DrawString("名前", wret[WNDRET_BOX_LEFT] + 10, y);
					g.DrawString("年間利用", wret[WNDRET_BOX_RIGHT] - 90, y, Graphics.POS_HORZ_RIGHT);
					g.DrawString("先月利益", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				}
				y = wret[WNDRET_BOX_TOP] + 7;
				for (int i = 0; i < SHOW_FACILITY_H; i++)
				{
					int num45 = scrollValue_ + i;
					if (num45 >= ary1_.Size())
					{
						continue;
					}
					Building building = (Building)ary1_.ElementAt(num45);
					string text4 = building.name_;
					if (select_ == num45)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14f);
					}
					GameView.AddTouch(g, 11, left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14, GameView.VALUE_SELECT | num45);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), text4, left, y);
					if (page_ == 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LF("10,,+1"), JString.ValueOf(building.GetTotalSatisfaction()), wret[WNDRET_BOX_RIGHT] - 100, y, Graphics.POS_HORZ_RIGHT);
						// A mood_ of 0 is shown as "--" instead of image digits.
						if (building.mood_ == 0)
						{
							g.DrawString(LF("10,,+1"), "--", wret[WNDRET_BOX_RIGHT] - 65, y, Graphics.POS_HORZ_RIGHT);
						}
						else
						{
							apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM21, JString.ValueOf(building.mood_), wret[WNDRET_BOX_RIGHT] - 65, y, 0, 4);
						}
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LF("10,,+1"), YEN("円", (long)building.GetTotalEarnings()), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LF("10,,+1"), LT("<0>人", (long)building.GetVisitorRecordNum()), wret[WNDRET_BOX_RIGHT] - 90, y, Graphics.POS_HORZ_RIGHT);
						if (building.lastMonthProfit_ < 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						g.DrawString(LF("10,,+1"), YEN("円", (long)building.lastMonthProfit_), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					}
					// The finger is hidden when another form covers this one. The highlight still
					// shows.
					if (select_ == num45 && apdat_.IsTopForm(this))
					{
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, left - 10, y + 6, apdat_.resCom_.img, -1);
					}
					y += 16;
				}
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				if (chipModel_ != null)
				{
					g.DrawString("決定キーでその施設へ移動します", 120f, y, Graphics.POS_HORZ_CENTER);
				}
				else
				{
					// With no model filter, the footer shows the selected building's model name
					// and its grid position. This reads ary1_ at select_, so select_ must be a
					// valid index.
					Building building2 = (Building)ary1_.ElementAt(select_);
					data.ChipModel chipModel3 = building2.GetModel(true);
					g.DrawString(chipModel3.name_, left, y);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LT("住所(<0>,<1>)", building2.xi_ + "\t" + building2.yi_), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				}
			}
			else if (type_ == TYPE_LODGING_GROUP_LIST)
			{
				int wndFlag = WNDFLAG_BOX;
				int[] wret = DrawWindow(g, AppData.WINDOW34_WIDTH, AppData.WINDOW34_HEIGHT, "宿泊客の一覧", 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				// list1_ holds character indices, and list2_ is a parallel array of guest counts
				// for each row.
				DrawScroll(g, wret, list1_.Length, SHOW_LODGING_H, 0, GameView.VALUE_SELECT);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("名前", wret[WNDRET_BOX_LEFT] + 10 + 30, y);
				apdat_.resCom_.DrawSeb(g, wret[WNDRET_BOX_RIGHT] - 50 - 24, y - 1, AppData.RESCOM_SEB_POPULARITY);
				g.DrawString("人数", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				y = wret[WNDRET_BOX_TOP] + 7;
				for (int i = 0; i < SHOW_LODGING_H; i++)
				{
					int num49 = scrollValue_ + i;
					if (num49 >= list1_.Length)
					{
						continue;
					}
					data.Character character = apdat_.characters_[list1_[num49]];
					if (select_ == num49)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14f);
					}
					GameView.AddTouch(g, 11, left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14, GameView.VALUE_SELECT | num49);
					apdat_.DrawHuman(g, left + 8, y + 12, AppData.RESBODY_BUSTUP, 0, Human.TYPE_CUSTOMER, character, 0);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(character.name_, left + 30, y);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LT("<0>人", (long)list2_[num49]), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM10, JString.ValueOf(character.popularity_), wret[WNDRET_BOX_RIGHT] - 50, y, 0, 4);
					if (select_ == num49)
					{
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, left - 10, y + 6, apdat_.resCom_.img, -1);
					}
					y += 16;
				}
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("合計", left, y);
				// The total is the sum of list2_ over the first list1_.Length entries.
				int all = 0;
				for (int alz = 0; alz < list1_.Length; alz++)
				{
					all += list2_[alz];
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LT("<0>種類", (long)list1_.Length), left + 65, y, Graphics.POS_HORZ_RIGHT);
				g.DrawString(LT("", (long)all), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
			}
			else if (type_ == TYPE_LODGING_LIST)
			{
				int wndFlag = WNDFLAG_BOX;
				int[] wret = DrawWindow(g, AppData.WINDOW34_WIDTH, AppData.WINDOW34_HEIGHT, chara_.name_ + LT("一覧"), 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				DrawScroll(g, wret, list1_.Length, SHOW_LODGING_H, 0, GameView.VALUE_SELECT);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("部屋", wret[WNDRET_BOX_LEFT] + 10, y);
				g.DrawString("滞在", wret[WNDRET_BOX_RIGHT] - 75, y, Graphics.POS_HORZ_RIGHT);
				g.DrawString("所持金", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
				y = wret[WNDRET_BOX_TOP] + 7;
				for (int i = 0; i < SHOW_LODGING_H; i++)
				{
					// list1_ holds indices into apdat_.humans_.
					int num53 = scrollValue_ + i;
					if (num53 >= list1_.Length)
					{
						continue;
					}
					Human human = (Human)apdat_.humans_.ElementAt(list1_[num53]);
					if (select_ == num53)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14f);
					}
					GameView.AddTouch(g, 11, left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14, GameView.VALUE_SELECT | num53);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					// A guest whose home_ is null gets no room name; the other columns are still
					// drawn.
					if (human.home_ != null)
					{
						g.DrawString(human.home_.name_, left, y);
					}
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LT("<0>日目", (long)human.lodgingDaysMax_), wret[WNDRET_BOX_RIGHT] - 75, y, Graphics.POS_HORZ_RIGHT);
					g.DrawString(YEN("円", (long)human.money_), wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					if (select_ == num53)
					{
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, left - 10, y + 6, apdat_.resCom_.img, -1);
					}
					y += 16;
				}
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("決定キーでその人を追跡します", 120f, y, Graphics.POS_HORZ_CENTER);
			}
			else if (type_ == TYPE_MOOD_TOP10)
			{
				int wndFlag = WNDFLAG_BOX;
				int[] wret = DrawWindow(g, AppData.WINDOW35_WIDTH, AppData.WINDOW35_HEIGHT, "景色ﾗﾝｷﾝｸﾞ", 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				DrawScroll(g, wret, list1_.Length, SHOW_MOOD10_H, 0, GameView.VALUE_SELECT);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("施設の景色TOP10", 120f, y, Graphics.POS_HORZ_CENTER);
				y = wret[WNDRET_BOX_TOP] + 7;
				for (int i = 0; i < SHOW_MOOD10_H; i++)
				{
					int num57 = scrollValue_ + i;
					if (num57 >= list1_.Length)
					{
						continue;
					}
					// list1_ holds indices into map_.buildings_, already in rank order, so the
					// rank shown is the position plus one.
					Building building3 = (Building)apdat_.map_.buildings_.ElementAt(list1_[num57]);
					string text5 = building3.name_;
					// Buildings that have not been renamed get their model name as a prefix.
					if (!building3.isNameChange_)
					{
						text5 = building3.GetModel(true).name_ + " " + text5;
					}
					if (select_ == num57)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14f);
					}
					GameView.AddTouch(g, 11, left - 1, y - 1, wret[WNDRET_BOX_RIGHT] - 10 - left + 1, 14, GameView.VALUE_SELECT | num57);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LT("<0>位", (long)(num57 + 1)), left, y);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(text5, left + 24, y);
					if (building3.mood_ == 0)
					{
						g.DrawString("--", wret[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
					}
					else
					{
						apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM21, JString.ValueOf(building3.mood_), wret[WNDRET_BOX_RIGHT] - 10, y, 0, 4);
					}
					if (select_ == num57)
					{
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, left - 10, y + 6, apdat_.resCom_.img, -1);
					}
					y += 16;
				}
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("決定キーでその施設へ移動します", 120f, y, Graphics.POS_HORZ_CENTER);
			}
			else if (type_ == TYPE_DICTIONARY)
			{
				int wndFlag = WNDFLAG_BOX;
				if (list1_.Length > 1)
				{
					wndFlag |= WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;
				}
				// page_ indexes list1_, which holds combinationData_ indices.
				int[] wret = DrawWindow(g, AppData.WINDOW36_WIDTH, AppData.WINDOW36_HEIGHT, LT("相性辞典 ") + " " + (page_ + 1) + "/" + list1_.Length, 8, 24, 21, 80, wndFlag);
				int left = wret[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				data.CombinationData combinationData = apdat_.combinationData_[list1_[page_]];
				string text6 = combinationData.GetFacilityName();
				// The heading joins the facility name with each surrounding facility in order.
				for (int j = 0; j < combinationData.aroundFacility_.Length; j++)
				{
					text6 = text6 + LT(" と ") + apdat_.chipModels_[combinationData.aroundFacility_[j]].name_;
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(text6, 120f, y, Graphics.POS_HORZ_CENTER);
				if (combinationData.new_)
				{
					apdat_.resCom_.DrawSeb(g, wret[WNDRET_BOX_LEFT] + 10, wret[WNDRET_BOX_TOP] + 5, AppData.RESCOM_SEB_NEW);
				}
				y = wret[WNDRET_BOX_TOP] + 7;
				// The box is split into 1 + aroundFacility_.Length equal columns.
				// GetEvenlyDivisionArea returns the left and right x of column i.
				int num61 = 1 + combinationData.aroundFacility_.Length;
				for (int i = 0; i < num61; i++)
				{
					int[] array22 = apdat_.GetEvenlyDivisionArea(wret[WNDRET_BOX_LEFT] + 10, wret[WNDRET_BOX_RIGHT] - 10, 10, i, num61);
					int num62 = -1;
					// Column 0 shows facilities_[value1_]. When value1_ is -1 it shows a text
					// label instead of a sprite. Columns 1 and up show aroundFacility_[i - 1].
					if (value1_ != -1)
					{
						num62 = combinationData.facilities_[value1_];
					}
					if (i > 0)
					{
						num62 = combinationData.aroundFacility_[i - 1];
					}
					g.SetClip(array22[0], y, array22[1] - array22[0], 60f);
					if (num62 == -1)
					{
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString("または", array22[0] + (array22[1] - array22[0]) / 2, y + 60 - Map.SIZE_H, Graphics.POS_HORZ_CENTER);
					}
					else
					{
						apdat_.DrawChipModel(g, apdat_.chipModels_[num62], array22[0] + (array22[1] - array22[0]) / 2 - Map.STEP_X, y + 60 - Map.SIZE_H, false);
					}
					g.ClearClip();
				}
				y = wret[WNDRET_BOX_BOTTOM] - 20;
				string text7 = "<co=3c64c8>" + combinationData.GetEffectRange() + "</co> " + combinationData.explain_;
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString2(text7, 120f, y, 2);
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				// The combination counts as buildable if any of facilities_ has been found and
				// every surrounding facility has been found. For example, with a found facility
				// and surrounding states found and not found, the result is false.
				bool flag = false;
				for (int k = 0; k < combinationData.facilities_.Length; k++)
				{
					if (apdat_.chipModels_[combinationData.facilities_[k]].state_ == data.ChipModel.STATE_FINDED)
					{
						flag = true;
					}
				}
				// The loop stops at the first surrounding facility that has not been found,
				// because flag becomes false.
				for (int l = 0; l < combinationData.aroundFacility_.Length && flag != false; l++)
				{
					flag = apdat_.chipModels_[combinationData.aroundFacility_[l]].state_ == data.ChipModel.STATE_FINDED;
				}
				if (!flag)
				{
					g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					g.DrawString("まだ作れません", 120f, y, Graphics.POS_HORZ_CENTER);
				}
				else
				{
					// map_.combinations_ is indexed by the same list1_ value. A count of 0 or less
					// shows the not-present message.
					num61 = apdat_.map_.combinations_[list1_[page_]];
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					if (num61 <= 0)
					{
						g.DrawString("旅館内に存在していません", 120f, y, Graphics.POS_HORZ_CENTER);
					}
					else
					{
						g.DrawString(LT("", (long)num61), 120f, y, Graphics.POS_HORZ_CENTER);
					}
				}
				// This counter is indexed by combination id, like the investment branch.
				list2_[combinationData.id_]++;
			}
			else
			{
				_draw4(g);
			}
		}
	}
}
