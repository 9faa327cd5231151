/*
 * Draws one pop-up window chosen by type_. The windows cover acquisition notices, the hotel info
 * pages, the target customer slots, a guest's details, the target-customer picker, the item shop
 * and the investment list; any other type_ is passed to _draw3. Each branch reads shared form
 * state (page_, select_, scrollValue_, loopCounter_, list1_, ary1_, chara_, human_) and game data
 * from apdat_. Drawing also changes state: it advances frame_ and frame2_, bumps list2_ counters
 * for entries marked new, and registers touch regions through GameView.AddTouch. Input handling
 * therefore depends on this method running each frame, and the touch values it registers follow
 * the select_ indices it highlights.
 */
using System;
using java.util;

namespace form
{
	
	
	public partial class SubForm : MyFormBase
	{
		//======================================================
		// 描画
		//======================================================
		private void _draw2(bririlin.unity.ui.Graphics g)
		{
			if(type_ == SubForm.TYPE_NEW_BUILD || type_ == SubForm.TYPE_NEW_CUSTOMER || type_ == SubForm.TYPE_NEW_EFFICACY){ // 新規獲得
				// The three acquisition notices draw only while this form is on top, so a stacked
				// notice stays hidden and its frame_ does not advance until the forms above it
				// close.
				if(!apdat_.IsTopForm(this)){ return; }
				String title = "";
				if(type_ == SubForm.TYPE_NEW_BUILD){ title = "新しい施設"; }
				if(type_ == SubForm.TYPE_NEW_CUSTOMER){ title = "新しい客層"; }
				if(type_ == SubForm.TYPE_NEW_EFFICACY){ title = "新しい効能"; }
				apdat_.DrawWindow(g, 200, 170, 0, title);
				apdat_.DrawBox(g, 24+2, 49+4+1, 216-4, 203-4);
				// Each page_ shows a different acquired entry, so eventIds_ must hold at least
				// page_+1 event ids, and each must index a loaded entry in resEvents_.
				int eventId = eventIds_[page_];
				int y = 49+4+3;
				// The background frame is drawn at the same origin as the mini animation below, so
				// the animation overlays it exactly.
				resEvents_[eventId].seb[RESHAPPY_SEB_BG].DrawFrame(g, 24+4+1, y+2, resEvents_[eventId].img, 0, -1);
				// 施設や客層の表示
				if(type_ == SubForm.TYPE_NEW_BUILD || type_ == SubForm.TYPE_NEW_EFFICACY){ // 施設獲得
					// frame2_ is the animation frame for this sprite and advances once per draw.
					// After the last frame it wraps to 0 through the modulo on the next line.
					resEvents_[eventId].seb[RESSPECIAL_SEB_MINIHAPPY].DrawFrame(g, 24+4+1, y+2, resEvents_[eventId].img, frame2_, -1);
					frame2_ = (frame2_+1) %resEvents_[eventId].seb[RESSPECIAL_SEB_MINIHAPPY].GetMaxFrame();
				}else if(type_ == SubForm.TYPE_NEW_CUSTOMER){ // 客層獲得
					int seba = main.AppData.RESBODY_BOW_R;
					// loopCounter_ cycles in periods of 32: values 0-15 pick the standing pose and
					// 16-31 the bowing pose, so the waitress alternates between them every 16
					// ticks.
					if(loopCounter_%32 < 16){ seba = main.AppData.RESBODY_STAND_R; }
					apdat_.DrawHuman(g, 100, y+81, seba, loopCounter_%apdat_.resBody_.seb[seba].GetMaxFrame(), game.Human.TYPE_CUSTOMER, apdat_.characters_[main.AppData.CHARA_WAITRESS]);
				}
				// 口上
				frame_ ++;
				// frame_*3 is the pixel height of the text reveal clip, capped at 49. For example,
				// frame_ 10 gives 30 and frame_ 16 gives 48. frame_ 17 would give 51, so it is
				// clamped to 49.
				int textFrame = frame_*3; if(textFrame >= 7*7){ textFrame = 7*7; }
				if(type_ == SubForm.TYPE_NEW_BUILD){ // 施設獲得
					bririlin.unity.ui.ResourceManager res = apdat_.resChip_;
					if(chipModel_.seb_ >= 100){ res = apdat_.resChipSeason_; }
					resEvents_[eventId].DrawSeb(g, 120, y+42, SubForm.RESSPECIAL_SEB_BOX);
					// The 72x64 clip spans x 84-156 and y+10 to y+74. That centres it on the box
					// drawn at (120, y+42), so the chip model cannot spill outside the box.
					g.SetClip(84, y+42-32, 72, 64);
					// The model is drawn one map step left and one map height up from (120, y+70).
					// A negative chip animation frame is raised to 0 before drawing.
					apdat_.DrawChipModel(g, chipModel_, 120-game.Map.STEP_X, y+70-game.Map.SIZE_H, false, main.AppData.ClampMin(chipModel_.frame_, 0));
					g.ClearClip();
				}else if(type_ == SubForm.TYPE_NEW_CUSTOMER){ // 客層獲得
					// With arg1_ equal to 1, the newly added customers walk right in a row spaced
					// 20 px apart from x 140, under a speech bubble. Otherwise the same row is
					// drawn facing down with no bubble.
					if(arg1_ == 1){ // 客獲得フラグ
						for(int i=0; i<list1_.Length; i++){
							apdat_.DrawHuman(g, 140+i*20, y+81, main.AppData.RESBODY_WALK_R,  loopCounter_%apdat_.resBody_.seb[main.AppData.RESBODY_WALK_D].GetMaxFrame(),
									game.Human.TYPE_CUSTOMER, apdat_.characters_[list1_[i]]);
						}
						// The bubble sits 30 px above the first walker's feet and is animated by
						// loopCounter_.
						apdat_.DrawFukidashi(g, 140, y+81-30, main.AppData.FUKIDASHI_MATA_KOYOU, loopCounter_, 0);
					}else{
						for(int i=0; i<list1_.Length; i++){
							apdat_.DrawHuman(g, 140+i*20, y+81, main.AppData.RESBODY_WALK_D,  loopCounter_%apdat_.resBody_.seb[main.AppData.RESBODY_WALK_D].GetMaxFrame(),
									game.Human.TYPE_CUSTOMER, apdat_.characters_[list1_[i]]);
						}
					}
				}else if(type_ == SubForm.TYPE_NEW_EFFICACY){ // 効能獲得
					resEvents_[eventId].DrawSeb(g, 120, y+42, SubForm.RESSPECIAL_SEB_BOX);
					g.SetClip(84, y+42-32, 72, 64);
					// The efficacy notice always shows the bathtub chip model with frame 0, not an
					// acquired model.
					apdat_.DrawChipModel(g, apdat_.chipModels_[main.AppData.CHIP_BATHTUB], 120-game.Map.STEP_X, y+70-game.Map.SIZE_H, false, 0);
					int seba = main.AppData.RESBODY_BATH;
					// With a period of 24, bathFrame values 0-14 and 23 (16 ticks) use the BATH_D
					// pose and 15-22 (8 ticks) use BATH. The +1 shifts the cycle by one tick
					// against loopCounter_.
					int bathFrame = (loopCounter_+1)%24;
					if(bathFrame < 15 || bathFrame >= 23){ seba = main.AppData.RESBODY_BATH_D; }
					apdat_.DrawHuman(g, 120, y+70-game.Map.STEP_Y-6, seba, 0,
							game.Human.TYPE_CUSTOMER, apdat_.characters_[main.AppData.CHARA_WAITRESS], main.AppData.HUMANFLAG_NUDE);
					g.ClearClip();
				}
				// Clipping to textFrame pixels reveals the message top-down, one row band more on
				// each draw, until the full 49 px are visible.
				g.SetClip(24+4, y+90, 192-10, textFrame);
				String str = null;
				if(type_ == SubForm.TYPE_NEW_BUILD){ // 施設獲得
					// Chip models flagged unique skip the leading LT("新たに") phrase, so only
					// non-unique models are described as newly buildable.
					str =
					(chipModel_.Check(data.ChipModel.FLAG_UNIQUE) ? "" : LT("新たに")) +
					LT("<co=3c64c8><0></co>が<br>建築出来るようになりました!!", chipModel_.name_);
				}
				if(type_ == SubForm.TYPE_NEW_CUSTOMER){ // 客層獲得
					// A single new customer is named through characters_[list1_[0]]. Two or more
					// are reported only as a count, for example 3 gives the count form with 3.
					if(list1_.Length == 1){
						str = LT("新たに<co=3c64c8><0></co>さんが<br>客層に追加されました!!",
								apdat_.characters_[list1_[0]].name_);
					}else{
						str = LT("新たに<0>人のお客様が<br>客層に追加されました!!", list1_.Length);
					}
				}
				if(type_ == SubForm.TYPE_NEW_EFFICACY){ // 効能獲得
					str = LT("温泉に新しい効能<br><co=3c64c8><0></co>が<br>見つかりました!!", efficacy_.name_);
				}
				// str stays null if type_ matched none of the three branches, but the outer
				// condition limits type_ to exactly those three.
				bririlin.unity.ui.TextLayout.Draw(g, str, 24+4, y+90, 192-10, 44, bririlin.unity.ui.Graphics.GetColorOfRGB(37, 35, 54), 4, 34);
				g.ClearClip();
				// 7*3-4 is 17, the first frame_ at which textFrame reaches its 49 cap. The advance
				// button and its close touch appear only once the whole message is shown.
				if(frame_ >= 7*3-4){ // 進むボタン
					apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Draw(g, 200+3, y+145, apdat_.resCom_.img, -1);
					// Registering the close touch only here means taps before the text finishes
					// revealing are not given a close region.
					surface.GameView.AddTouch(2); // 閉じる
				}
			}else if(type_ == SubForm.TYPE_HOTEL_INFO){ // 旅館情報
				int wflags = SubForm.WNDFLAG_BOX | SubForm.WNDFLAG_LEFT_ARW | SubForm.WNDFLAG_RIGHT_ARW;
				// The title shows a one-based page, for example page_ 0 with HOTELINFOPAGE_END 3
				// reads 1/3. wret returns the inner box edges that every later position is
				// measured from.
				int[] wret = DrawWindow(g, main.AppData.WINDOW4_WIDTH, main.AppData.WINDOW4_HEIGHT,
						"旅館情報 "+(page_+1)+"/"+HOTELINFOPAGE_END, 0+8, 20+4, 21, 60+20, wflags);
				int left = wret[WNDRET_BOX_LEFT]+10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				if(page_ == HOTELINFOPAGE_MAIN){ // メイン
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(apdat_.save_.strs[main.AppData.SAVES_NAME], 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
					y = wret[WNDRET_BOX_TOP]+7+6;
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("獲得トロフィー", left, y);
					y += 50;
					int left2 = left+6;
					// One trophy slot is drawn per guide book entry, 24 px apart, starting 6 px
					// right of the text margin.
					for(int i=0; i<apdat_.guideBookData_.Length; i++){
						int x = left2+i*24;
						if(apdat_.guideBookData_[i].acquiredTrophy_){
							apdat_.DrawTropy(g, apdat_.guideBookData_[i], x, y, loopCounter_);
						}else{
							// Unacquired trophies are drawn with render mode (0, 0, 0) as a
							// silhouette. Mode (0, 255, 0) is restored right after, so later
							// drawing is unaffected.
							g.SetRenderMode(0, 0, 0);
							// Frame 0 of the trophy icon provides spr[5] as baseCenter. When frame
							// 2 is drawn, baseCenter is added to the destination y and to spr[3]
							// and subtracted from spr[5], so frame 2's drawing starts lower by the
							// height read from frame 0.
							int[] spr = apdat_.resCom_.seb[main.AppData.RESCOM_SEB_TROPHY].GetSprite(apdat_.guideBookData_[i].trophyIcon_, 0); // 左右を合わせる、描画は片側から
							int baseCenter = spr[5];
							spr = apdat_.resCom_.seb[main.AppData.RESCOM_SEB_TROPHY].GetSprite(apdat_.guideBookData_[i].trophyIcon_, 2);
							g.DrawImage(apdat_.resCom_.img[spr[1]], x+spr[6], y+spr[7]+baseCenter, spr[2], spr[3]+baseCenter, spr[4], spr[5]-baseCenter);
							g.SetRenderMode(0, 255, 0);
						}
					}
					y += 6;
					int WW = 150;
					int XX = 90;
					int WWW = 122;
					// For non-Japanese text the value column shifts: WW becomes 155, XX 100 and
					// WWW 112. This keeps the values clear of longer labels while the highlight
					// still ends at x 212.
					if(!Jp()){
						WW += 5; XX += 10; WWW -= 10;
					}
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("最高景色 ", left, y);
					if(select_ == 0){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 157, 187));
						g.FillRect(XX, y-1, WWW, 14);
					}
					// The touch rectangle matches the pink highlight drawn when select_ is 0. The
					// three rows pass values whose last digit (0, 1, 2) matches the select_ index
					// each row checks.
					surface.GameView.AddTouch(g, 3, XX, y-1, WWW, 14, 0x000020000);
					int mood = 0;
					// The best view is the highest mood_ among buildings with both
					// FLAG_BUILD_ENABLE and FLAG_VISIT. For moods 3 and 7 where the 7 lacks
					// FLAG_VISIT, the result is 3. A result of 0 shows "--" instead of a number.
					for(int i=0; i<apdat_.map_.buildings_.Size(); i++){
						game.Building building = (game.Building)apdat_.map_.buildings_.ElementAt(i);
						if(!building.Check(data.ChipModel.FLAG_BUILD_ENABLE)){ continue; }
						if(!building.Check(data.ChipModel.FLAG_VISIT)){ continue; }
						if(mood < building.mood_){ mood = building.mood_; }
					}
					if(mood == 0){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("--", WW, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
					}else{
						apdat_.DrawNumImage(g, main.AppData.RESCOM_SEB_NUM21, "" + mood, WW, y, 0, bririlin.unity.ui.Graphics.POSITION_CENTER);
					}
					if(select_ == 0){
						// The finger pointer marks the selected row at x 220, to the right of the
						// highlighted value.
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_L].Draw(g, 224-4, y+2+4, apdat_.resCom_.img, -1);
					}
					y += 16;
					// 宿泊客の数
					int homeNum = 0;
					// Current lodgers are humans of TYPE_CUSTOMER with a non-null home_. Other
					// customers, such as day visitors without a home_, are not counted.
					for(int i=0; i<apdat_.humans_.Size(); i++){
						game.Human human = (game.Human)apdat_.humans_.ElementAt(i);
						if(human.type_ != game.Human.TYPE_CUSTOMER || human.home_ == null){ continue; }
						homeNum ++;
					}
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("宿泊客", left, y);
					if(select_ == 1){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 157, 187));
						g.FillRect(XX, y-1, WWW, 14);
					}
					surface.GameView.AddTouch(g, 3, XX, y-1, WWW, 14, 0x000020001);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LT("<0>人", homeNum), WW, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
					if(select_ == 1){
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_L].Draw(g, 224-4, y+2+4, apdat_.resCom_.img, -1);
					}
					y += 16;
					// 維持費
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("維持費", left, y);
					if(select_ == 2){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 157, 187));
						g.FillRect(XX, y-1, WWW, 14);
					}
					surface.GameView.AddTouch(g, 3, XX, y-1, WWW, 14, 0x000020002);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					// The upkeep total from GetTotalUpkeep is formatted as yen and shown per
					// month.
					g.DrawString(LT("<0>/月", YEN("円", apdat_.GetTotalUpkeep())), WW, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
					if(select_ == 2){
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_L].Draw(g, 224-4, y+2+4, apdat_.resCom_.img, -1);
					}
					y += 16;
					y += 4;
					// 来客数
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("来客", left, y);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					// The visitor total comes from the saved cumulative lodging count, not from
					// the humans_ list counted above.
					g.DrawString(LT("<0>人", apdat_.save_.ints[main.AppData.SAVEI_TOTAL_LODGING_CUSTOMERS]), 120-8+3, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					// 効能の適正
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("適用相性", 120+5, y);
					int combination = 0;
					// combinationData_ and map_.combinations_ are read with the same index i, so
					// the two arrays must stay aligned. Only entries in STATE_FINDED add their map
					// count to the total.
					for(int i=0; i<apdat_.combinationData_.Length; i++){
						data.CombinationData combinationData = apdat_.combinationData_[i];
						if(combinationData.state_ != data.CombinationData.STATE_FINDED){ continue; }
						combination += apdat_.map_.combinations_[i];
					}
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LT("<0>", combination), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					// 操作説明
					y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					String str = "";
					// The footer help text follows select_. Values other than 0-2 leave it empty.
					if(select_ == 0){ str = "旅館内の施設で最も良い景色です"; }
					if(select_ == 1){ str = "現在宿泊している人数です"; }
					if(select_ == 2){ str = "毎月引かれる維持費の合計です"; }
					g.DrawString(str, 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				}else if(page_ == HOTELINFOPAGE_REPORT){ // レポート
					// The report headers are drawn 10 px further left. left is restored from wret
					// on the line after DrawScroll.
					left -= 10;
					String[] strs = new String[]{"年間収支", "月間収支"};
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(strs[select_], left+10, y);
					g.DrawString("収入", left+88, y);
					g.DrawString("支出", left+166, y);
					// The scroll has 2 entries with 1 visible, so scrolling switches select_
					// between the yearly (0) and monthly (1) headers.
					DrawScroll(g, wret, 2, 2-1, 0, surface.GameView.VALUE_SELECT);
					left = wret[WNDRET_BOX_LEFT]+10;
					y = wret[WNDRET_BOX_TOP];
					long sumIn = 0;
					long sumOut = 0;
					// The report index is the reverse of select_: select_ 0 (yearly) reads
					// recordReports_[1] and select_ 1 (monthly) reads recordReports_[0].
					long[][] report = apdat_.recordReports_[(select_+1)%2];
					// Rows 0 to REPORT_ETC show categories and the extra last row shows totals.
					// Because the totals row comes last, sumIn and sumOut already hold every
					// category value when it is drawn.
					for(int i=0; i<=main.AppData.REPORT_ETC+1; i++){ // 項目用にプラス1
						int y2 = y+9+i*16;
						String name = "";
						long value = 0;
						long value2 = 0;
						if(i == main.AppData.REPORT_ETC+1){
							name = "合計"; value = sumIn; value2 = sumOut;
						}else{
							name = main.AppData.REPORTTEXT[i];
							value = report[main.AppData.REPORTTYPE_IN][i];
							value2 = report[main.AppData.REPORTTYPE_OUT][i];
							// The sums include every category's value, even when its REPORTFLAGS
							// entry hides that column on screen.
							sumIn += value;
							sumOut += value2;
						}
						int nameIndent = 0;
						if(!Jp()){ nameIndent = 20; }
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,,+1"), name, left+36+nameIndent, y2, bririlin.unity.ui.Graphics.POSITION_RIGHT);
						// The row is split into two columns, income as cell 0 and expense as cell
						// 1. area[1], the right edge of each cell, anchors the right-aligned
						// amount.
						int[] area = apdat_.GetEvenlyDivisionArea(left+36+5+nameIndent, wret[WNDRET_BOX_RIGHT]-10, 5, 0, 2);
						// An income amount is drawn only for categories whose REPORTFLAGS entry
						// has REPORTFLAG_IN, and an expense amount only with REPORTFLAG_OUT. The
						// totals row's flags come from REPORTFLAGS[REPORT_ETC+1], so that array
						// needs one more entry than the categories.
						if(bririlin.unity.util.BitUtil.Check(main.AppData.REPORTFLAGS[i], main.AppData.REPORTFLAG_IN)){
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 230));
							g.DrawString(LF("10,,+1"), YEN("\\", value), area[1], y2, bririlin.unity.ui.Graphics.POSITION_RIGHT);
						}
						area = apdat_.GetEvenlyDivisionArea(left+36+7, wret[WNDRET_BOX_RIGHT]-10, 5, 1, 2);
						if(bririlin.unity.util.BitUtil.Check(main.AppData.REPORTFLAGS[i], main.AppData.REPORTFLAG_OUT)){
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(230, 30, 30));
							g.DrawString(LF("10,,+1"), YEN("\\", value2), area[1], y2, bririlin.unity.ui.Graphics.POSITION_RIGHT);
						}
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(240, 240, 255));
						// Each 16 px row ends with a light separator 12 px below its text.
						g.DrawLine(left+24, y2+12, wret[WNDRET_BOX_RIGHT]-6, y2+12);
					}
					y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("来客", left+100, y);
					g.DrawString("人", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 230));
					// The footer visitor count is the REPORT_CUSTOMER entry of the income side of
					// the report chosen above, so it follows the yearly or monthly choice.
					g.DrawString(""+report[main.AppData.REPORTTYPE_IN][main.AppData.REPORT_CUSTOMER], wret[WNDRET_BOX_RIGHT]-10-14, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
				}else if(page_ == HOTELINFOPAGE_LOG){ // 記録
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("宿泊記録", left, y);
					g.DrawString("使用金額", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					// Row 0 is a header for the current month, so the scroll covers every log
					// entry plus 1. Row r shows lodgingLog_ entry r-1.
					int num = apdat_.lodgingLog_.Size()+1;
					DrawScroll(g, wret, num, SHOW_LOG_H, 0, -1);
					y = wret[WNDRET_BOX_TOP]+7+4;
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(206, 187, 153));
					g.DrawLine(left+30+3, wret[WNDRET_BOX_TOP]+2, left+30+3, wret[WNDRET_BOX_BOTTOM]-3);
					int[] ary;
					for(int i=0; i<SHOW_LOG_H; i++){
						int page = scrollValue_+i;
						ary = null;
						if(page-1>=0 && page-1<apdat_.lodgingLog_.Size()){
							ary = (int[])apdat_.lodgingLog_.ElementAt(page-1);
						}
						// Rows past the end of the log are skipped. Row 0 is never skipped even
						// though it has no entry.
						if(page != 0 && ary == null){ continue; }
						// Month rows (row 0 and LOGTYPE_MONTH entries) get a full-width blue bar.
						// Row 0 takes the month from the save data and month entries take it from
						// LOG_ARG. Months are stored from 0, so month 0 prints as 1.
						if(page == 0 || ary[main.AppData.LOG_TYPE] == main.AppData.LOGTYPE_MONTH){
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
							g.FillRect(left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+2, 14);
							int month = apdat_.save_.ints[main.AppData.SAVEI_MONTH];
							if(page != 0){ month = ary[main.AppData.LOG_ARG]; }
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(LT("<0>月", (month+1)), left+6, y);
						}else{
							int chara = ary[main.AppData.LOG_CHARA];
							// LOG_TIME holds minutes. For example, 605 splits into hour 10 and
							// minute 5, and the minute is zero-padded to two digits to print
							// 10:05.
							int hour = ary[main.AppData.LOG_TIME]/60;
							int minute = ary[main.AppData.LOG_TIME]%60;
							// Check-ins get a yellow mark behind the time and check-outs a blue
							// one. Continuing stays get no mark.
							if(ary[main.AppData.LOG_TYPE] == main.AppData.LOGTYPE_CHECKIN){
								g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 220, 128));
								g.FillRect(left, y-1, 30, 14);
							}
							if(ary[main.AppData.LOG_TYPE] == main.AppData.LOGTYPE_CHECKOUT){
								g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(128, 160, 255));
								g.FillRect(left, y-1, 30, 14);
							}
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(hour + ":" + bririlin.unity.util.StringUtil.FormatString(""+minute, 2, '0'), left+30, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
							apdat_.DrawHuman(g, left+40+6, y+12, main.AppData.RESBODY_BUSTUP, 0, game.Human.TYPE_CUSTOMER, apdat_.characters_[chara], 0);
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(LF("10,,+1"), apdat_.characters_[chara].name_, left+40+20, y);
							if(ary[main.AppData.LOG_TYPE] == main.AppData.LOGTYPE_CHECKIN){
								g.DrawString(LF("10,,+1"), "ﾁｪｯｸｲﾝ", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
							}
							if(ary[main.AppData.LOG_TYPE] == main.AppData.LOGTYPE_CHECKOUT){
								// Check-out rows show the LOG_ARG amount in yen, and continue rows
								// show LOG_ARG as the night number.
								g.DrawString(LF("10,,+1"), YEN("円", ary[main.AppData.LOG_ARG]), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
							}
							if(ary[main.AppData.LOG_TYPE] == main.AppData.LOGTYPE_CONTINUE){
								g.DrawString(LF("10,,+1"), LT("連泊 <0>日目", ary[main.AppData.LOG_ARG]), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
							}
						}
						// Log rows are 18 px apart, so SHOW_LOG_H rows fill the box from its top
						// plus 11 px.
						y += 18;
					}
					y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LT("宿泊記録を最大 <0>件表示します", main.AppData.LOGMAX), 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				}
			}else if(type_ == SubForm.TYPE_CUSTOMER_LIST){ // 集客傾向
				int wflags = 0;
				int[] wret = DrawWindow(g, main.AppData.WINDOW10_WIDTH, main.AppData.WINDOW10_HEIGHT,
						"ﾀｰｹﾞｯﾄ客層", 0+8, 20+4, 21, 60+20, wflags);
				apdat_.DrawBox(g, wret[WNDRET_BOX_LEFT], wret[WNDRET_BOX_TOP], wret[WNDRET_BOX_RIGHT], wret[WNDRET_BOX_BOTTOM]);
				int left = wret[WNDRET_BOX_LEFT]+10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				int[] area;
				apdat_.DrawResident(g, left+6, y+12, main.AppData.RESRESIDENT_SEB_BUSTUP, 0, apdat_.characters_[main.AppData.CHARA_EDITOR].talk_);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("宣伝を行う客層を変更出来ます", left+20, y, 1);
				y = wret[WNDRET_BOX_TOP]+7-10;
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(206, 187, 153));
				g.DrawLine(left+25, wret[WNDRET_BOX_TOP]+2, left+25, wret[WNDRET_BOX_BOTTOM]-3);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(0, 0, 255));
				apdat_.resCom_.DrawSeb(g, left+5-3, y+11, main.AppData.RESCOM_SEB_ESTIMATION_STAR, 0);
				apdat_.resCom_.DrawSeb(g, left+5-10, y+75, main.AppData.RESCOM_SEB_POPULARITY, 0);
				// Each customer slot gets one column of an even split between left+30 and the
				// box's right edge minus 5. A slot holding -1 is empty and draws only its bars and
				// frame.
				for(int i=0; i<apdat_.customerSlot_.Length; i++){
					int chara = apdat_.customerSlot_[i];
					data.Character character = null;
					if(chara != -1){ character = apdat_.characters_[chara]; }
					area = apdat_.GetEvenlyDivisionArea(left+25+5, wret[WNDRET_BOX_RIGHT]-5, 2, i, apdat_.customerSlot_.Length);
					// x is the centre of the slot's cell, halfway between area[0] and area[1].
					int x = area[0]+(area[1]-area[0])/2;
					int y2 = y+80+1-20;
					int X = x;
					int Y = y2;
					int W = 46;
					int seb = 0;
					if(select_ == i){
						// Only the selected slot animates its walk and gets a blue backing. Other
						// slots stay on frame 0.
						seb = loopCounter_%apdat_.resBody_.seb[main.AppData.RESBODY_WALK_D].GetMaxFrame();
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(128, 200, 255));
						g.FillRect(X-W/2, Y-32, W, 40);
					}
					// The touch area is wider and taller than the highlight: 66 px wide and 160 px
					// tall, starting 92 px above the slot's base line. This lets taps on the bars
					// and the figure count.
					surface.GameView.AddTouch(g, 3, X-W/2-10, Y-32-60, W+20, 160, surface.GameView.VALUE_SELECT | i);
					if(character != null){
						apdat_.DrawHuman(g, X, Y+2, main.AppData.RESBODY_WALK_D, seb, game.Human.TYPE_CUSTOMER, character);
					}
					int Y2 = Y-48;
					apdat_.DrawSeb(g, X-W/2, Y2, apdat_.resCom_.seb[main.AppData.RESCOM_SEB_ESTIMATION_BAR_BG],
							apdat_.resCom_.img, 0, 1000, 1000, W, -1);
					apdat_.resCom_.DrawSeb(g, X+W/2, Y2, main.AppData.RESCOM_SEB_ESTIMATION_BAR_BG, 1);
					if(character != null){
						// The fill spans W-6 = 40 px at full satisfaction. With GetEstimationMax()
						// 11 and estimation_ 5, it is 5*40/10 = 20 px. Values at or above max-1
						// are clamped to 40.
						int xx = main.AppData.ClampMax((character.estimation_*(W-6))/(character.GetEstimationMax()-1), (W-6));
						if(xx > 0){
							apdat_.DrawSeb(g, X-W/2+3, Y2+3, apdat_.resCom_.seb[main.AppData.RESCOM_SEB_ESTIMATION_BAR],
									apdat_.resCom_.img, 0, 1000, 1000, xx, -1);
						}
					}
					Y2 = Y+5;
					// The popularity plate is always drawn. Its number appears only for an
					// occupied slot.
					apdat_.DrawFillArcRect(g, X-W/2-1, Y2+10-1, W+2, 13, 1, 255, 255, 255, 77, 62, 56);
					if(character != null){
						apdat_.DrawNumImage(g, main.AppData.RESCOM_SEB_NUM10, character.popularity_ + "", X, Y2+10+1, 0, bririlin.unity.ui.Graphics.POSITION_CENTER);
					}
					if(select_ == i){
						apdat_.resCom_.DrawSeb(g, x-28, y2-26, main.AppData.RESCOM_SEB_FINGER_R);
					}
				}
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				// The footer describes the selected slot, so select_ must be a valid index into
				// customerSlot_. An empty slot shows "未設定" and no money.
				int chara2 = apdat_.customerSlot_[select_];
				data.Character character2;
				if(chara2 != -1){ character2 = apdat_.characters_[chara2]; }
				else{ character2 = null; }
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				if(character2 != null){ g.DrawString(character2.name_, left, y); }
				else{ g.DrawString("未設定", left, y); }
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("所持金", 120+26, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(character2 == null ? "" : YEN("円", character2.money_), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
			}else if(type_ == SubForm.TYPE_CUSTOMER){ // 宿泊客情報
				int wflags = SubForm.WNDFLAG_BOX;
				// Page arrows are added only when a live human_ is attached.
				if(human_ != null){ wflags |= SubForm.WNDFLAG_LEFT_ARW | SubForm.WNDFLAG_RIGHT_ARW; }
				int[] wret = DrawWindow(g, main.AppData.WINDOW11_WIDTH, main.AppData.WINDOW11_HEIGHT,
						"宿泊客の情報 "+(page_+1)+"/"+2, 0+8, 20+4, 21, 60+20, wflags);
				apdat_.DrawBox(g, wret[WNDRET_BOX_LEFT], wret[WNDRET_BOX_TOP], wret[WNDRET_BOX_RIGHT], wret[WNDRET_BOX_BOTTOM]);
				data.Character character = chara_;
				int left = wret[WNDRET_BOX_LEFT]+10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				// Page 0 reads lodging days and money from human_ and profile values from chara_,
				// so human_ must be non-null while page_ is 0.
				if(page_ == 0){
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(character.name_, 120-20, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
					String str = "";
					// Lodging type: 0 days with FLAG_ENTRANCE is a day trip, 1 is an overnight
					// stay, and 2 or more shows the count. For example, 3 gives the
					// consecutive-night text with 3. Zero days without the flag leaves the label
					// empty.
					if(human_.lodgingDaysMax_ == 0 && bririlin.unity.util.BitUtil.Check(human_.flag_, game.Human.FLAG_ENTRANCE)){ str = "日帰り"; }
					if(human_.lodgingDaysMax_ == 1){ str = "宿泊"; }
					if(human_.lodgingDaysMax_ >= 2){ str = LT("連泊 <0>日目", human_.lodgingDaysMax_); }
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(str, wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					y = wret[WNDRET_BOX_TOP]+7+8;
					// 利用者のキャラチップ
					int x = left+(95-left)/2;
					apdat_.DrawHuman(g, x, y+48+12, main.AppData.RESBODY_WALK_D,  loopCounter_%apdat_.resBody_.seb[main.AppData.RESBODY_WALK_D].GetMaxFrame(), game.Human.TYPE_CUSTOMER, character);
					// 客層
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "客層", 120-20, y);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), apdat_.customerZone_[character.customerZone_].age_, wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					y += 16;
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "宿泊 ", 120-20, y);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), LT("<0>回", character.lodgingCount_), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					y += 16;
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "所持金", 120-20, y);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), YEN("円", human_.money_), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					y += 16;
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "人気", 120-20, y);
					y += 16;
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					// y has already moved to the next row, so the popularity value is drawn 18 px
					// up, back on the popularity label's line.
					g.DrawString(LF("10,,+1"), main.AppData.CommaSeparate(character.popularity_), wret[WNDRET_BOX_RIGHT]-10, y-2-16, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "満足ｹﾞｰｼﾞ", 120-20, y);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), character.estimation_ + "/" + character.GetEstimationMax(), wret[WNDRET_BOX_RIGHT]-10, y-2, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					y += 20;

					// The full-width satisfaction bar is anchored near the box bottom, at
					// bottom-38+10, whatever the rows above used.
					y = wret[WNDRET_BOX_BOTTOM]-38;
					x = left+36+5;
					y += 10;
					apdat_.resCom_.DrawSeb(g, wret[WNDRET_BOX_LEFT]+10, y, main.AppData.RESCOM_SEB_ESTIMATION_STAR);
					int X = wret[WNDRET_BOX_LEFT]+10+15;
					int Y = y+2;
					apdat_.DrawSeb(g, X-1, Y, apdat_.resCom_.seb[main.AppData.RESCOM_SEB_ESTIMATION_BAR_BG],
							apdat_.resCom_.img, 0, 1000, 1000, 168, -1);
					apdat_.resCom_.DrawSeb(g, X+168-1, Y, main.AppData.RESCOM_SEB_ESTIMATION_BAR_BG, 1);
					// The bar fills up to 162 px. With GetEstimationMax() 11 and estimation_ 5,
					// 5*162/10 = 81 px. Nothing is drawn at 0.
					int xx = main.AppData.ClampMax((character.estimation_*162)/(character.GetEstimationMax()-1), 162);
					if(xx > 0){
						apdat_.DrawSeb(g, X+3-1, Y+3, apdat_.resCom_.seb[main.AppData.RESCOM_SEB_ESTIMATION_BAR],
								apdat_.resCom_.img, 0, 1000, 1000, xx, -1);
					}
					// 操作説明
					y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("宿泊客の情報です", 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				}else if(page_ == 1){
					Vector vector = human_.actionRecord_;
					// The history has one extra row after the last record that shows a separator
					// and the totals.
					int num = vector.Size()+1;
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("施設", left, y);
					g.DrawString("料金", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					g.DrawString("満足", wret[WNDRET_BOX_RIGHT]-80, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					DrawScroll(g, wret, num, SHOW_ACTREC_H, 0, -1);
					y = wret[WNDRET_BOX_TOP]+7;
					// Rows run from scrollValue_ for SHOW_ACTREC_H entries and stop at num, so a
					// short history leaves blank space below.
					for(int i=scrollValue_; i<scrollValue_+SHOW_ACTREC_H; i++){
						if(i >= num){ break; }
						if(i == vector.Size()){
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(206, 187, 153));
							g.DrawLine(wret[WNDRET_BOX_LEFT]+2, y, wret[WNDRET_BOX_RIGHT]-3, y);
							y += 4;
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
							g.DrawString("合計", left, y);
							int sumMoney = 0;
							int sumSatisfaction = 0;
							for(int j=0; j<vector.Size(); j++){
								Object[] obj = (Object[])vector.ElementAt(j);
								int[] intAry = (int[])obj[game.Human.ACTREC_INTARY];
								// A money or satisfaction value of -1 means none. It is left out
								// of the sums here and drawn as an empty string in the record
								// rows.
								if(intAry[game.Human.ACTRECINT_MONEY] != -1){
									sumMoney += intAry[game.Human.ACTRECINT_MONEY];
								}
								if(intAry[game.Human.ACTRECINT_SATISFACTION] != -1){
									sumSatisfaction += intAry[game.Human.ACTRECINT_SATISFACTION];
								}
							}
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(YEN("円", sumMoney), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
							g.DrawString(LT("<0>", sumSatisfaction), wret[WNDRET_BOX_RIGHT]-80, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
						}else{
							Object[] obj = (Object[])vector.ElementAt(i);
							int[] intAry = (int[])obj[game.Human.ACTREC_INTARY];
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString((String)obj[game.Human.ACTREC_NAME], left, y);
							g.DrawString(intAry[game.Human.ACTRECINT_MONEY] != -1 ? YEN("円", intAry[game.Human.ACTRECINT_MONEY]) : "",
									wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
							g.DrawString(intAry[game.Human.ACTRECINT_SATISFACTION] != -1 ? LT("<0>P", intAry[game.Human.ACTRECINT_SATISFACTION]) : "",
									wret[WNDRET_BOX_RIGHT]-80, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
						}
						y += 16;
					}
					// 操作説明
					y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("利用した施設の履歴です", 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				}
			}else if(type_ == SubForm.TYPE_CUSTOMER_TARGET){ // ターゲット客層変更
				int wflags = SubForm.WNDFLAG_BOX | SubForm.WNDFLAG_LEFT_ARW | SubForm.WNDFLAG_RIGHT_ARW;
				int[] wret = DrawWindow(g, main.AppData.WINDOW21_WIDTH, main.AppData.WINDOW21_HEIGHT,
						"ターゲット客層の変更 "+(page_+1)+"/"+2, 0+8, 20+4, 21, 60+20, wflags);
				apdat_.DrawBox(g, wret[WNDRET_BOX_LEFT], wret[WNDRET_BOX_TOP], wret[WNDRET_BOX_RIGHT], wret[WNDRET_BOX_BOTTOM]);
				int left = wret[WNDRET_BOX_LEFT]+10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				if(page_ == 0){
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("合計", left, y);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					// One list1_ entry is the -1 clear option drawn as "[ 設定を解除する ]", so the count
					// excludes it.
					g.DrawString(LT("<0>種類", list1_.Length-1), left+65, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("所持金", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
				}else{
					int add = 0;
					// The star icon's x is shifted per language: 20 for Chinese codes, 37 for
					// en-US, 45 for th and 0 otherwise. This keeps the star beside the centred
					// sentence.
					if(bririlin.unity.util.Language.GetLanguageCode().Equals("zh-CN") ||
							bririlin.unity.util.Language.GetLanguageCode().Equals("zh")){ add = 20; }
					else if(bririlin.unity.util.Language.GetLanguageCode().Equals("en-US")){ add = 37; }
					else if(bririlin.unity.util.Language.GetLanguageCode().Equals("th")){ add = 45; }
					apdat_.resCom_.DrawSeb(g, 46+8+add, y-1, main.AppData.RESCOM_SEB_STAR, 1);
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("が多いほど満足し難い", 120+10, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				}
				// The scroll covers every list1_ entry, including the clear option.
				DrawScroll(g, wret, list1_.Length, SHOW_CUSTOMER_TARGET_H, 0, surface.GameView.VALUE_SELECT);
				y = wret[WNDRET_BOX_TOP]+7+3;
				for(int i=0; i<SHOW_CUSTOMER_TARGET_H; i++){
					int select = scrollValue_+i;
					if(select >= list1_.Length){ continue; }
					data.Character character = null;
					if(list1_[select] != -1){ character = apdat_.characters_[list1_[select]]; }
					// Entries already assigned to a customer slot get a green backing. The blue
					// selection fill is drawn after it, so a selected assigned entry shows blue.
					bool nfind = main.AppData.SearchInteger(apdat_.customerSlot_, list1_[select]) != -1;
					if(nfind){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(200, 255, 200));
						g.FillRect(left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+1, 16+3);
					}
					if(this.select_ == select){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+1, 16+3);
					}
					// Each row's touch value combines VALUE_SELECT with the list index, and the
					// row is 19 px tall to match its backing.
					surface.GameView.AddTouch(g, 11, left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+1, 16+3, surface.GameView.VALUE_SELECT | select, bririlin.unity.surface.TouchOption.Create(16));
					if(character == null){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("[  設定を解除する  ]", left+(wret[WNDRET_BOX_RIGHT]-10-left)/2, y+2, bririlin.unity.ui.Graphics.POSITION_CENTER);
					}else{
						apdat_.DrawHuman(g, left+8+3-3, y+12+5, main.AppData.RESBODY_BUSTUP, 0, game.Human.TYPE_CUSTOMER, character);
						if(character.new_){ apdat_.resCom_.DrawSeb(g, left+5-9, y, main.AppData.RESCOM_SEB_NEW); }
						if(page_ == 0){
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(character.name_, left+30, y);
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(YEN("円", character.money_), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
						}else{
							// 難易度割り出し
							int diff = 0;
							// Claim level maps to difficulty 1-6: ≤0 is 1, ≤2 is 2, ≤5 is 3, ≤8 is
							// 4, ≤10 is 5, ≤20 is 6. For example, claimLevel_ 4 gives 3.
							if(character.claimLevel_ <= 0){ diff = 1; }
							else if(character.claimLevel_ <= 2){ diff = 2; }
							else if(character.claimLevel_ <= 5){ diff = 3; }
							else if(character.claimLevel_ <= 8){ diff = 4; }
							else if(character.claimLevel_ <= 10){ diff = 5; }
							else if(character.claimLevel_ <= 20){ diff = 6; }
							// Five stars are drawn, filled while j < diff, so difficulty 5 and 6
							// both fill all five. The label from str tells them apart.
							for(int j=0; j<5; j++){
								apdat_.resCom_.DrawSeb(g, left+30+j*14, y-1, main.AppData.RESCOM_SEB_STAR,
										(j < diff) ? 1 : 0);
							}
							String[] str = new String[]{"非常に簡単", "簡単", "やや難しい", "難しい", "非常に難しい", "至難の業"};
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(str[diff-1], left+30+56+13+6, y);
						}
					}
					if(this.select_ == select){
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Draw(g, left-10, y+3+6, apdat_.resCom_.img, -1);
					}
					// After the 13 px text line comes a 3 px bar and 6 px of space, for 22 px per
					// row.
					y += 13;
					int vv = 3;
					if(character != null){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
						g.FillRect(left+30, y, wret[WNDRET_BOX_RIGHT]-10-(left+30), vv);
						int ww = wret[WNDRET_BOX_RIGHT]-10-(left+30)-2;
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(188, 210, 249));
						g.FillRect(left+30+1, y+1, ww, vv-2);
						// The orange fill uses the same estimation scale as the other bars. Its
						// full width ww is the grey track width minus 2.
						int x = main.AppData.ClampMax((character.estimation_*ww)/(character.GetEstimationMax()-1), ww);
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 135, 0));
						g.FillRect(left+30+1, y+1, x, vv-2);
					}
					y += 6+vv;
					// Here list2_ is indexed by list position, and a new character's counter rises
					// by one on every draw while visible. The shop and invest lists index list2_
					// by id instead.
					if(character != null && character.new_){ list2_[select] ++; }
				}
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				data.Character character2 = null;
				// The footer describes the selected entry. The clear option (-1) leaves character2
				// null, so only the labels are drawn.
				if(list1_[select_] != -1){ character2 = apdat_.characters_[list1_[select_]]; }
				if(page_ == 0){
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					// Page 0's footer shows the visitor-event text only when visitorEventType_ is
					// set (not -1).
					if(character2 != null && character2.visitorEventType_ != -1){
						g.DrawString(data.Character.VISITOREVENTSTR[character2.visitorEventType_], left+(120+15-left)/2, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
					}
				}else{
					int popularityWidth = 46;
					apdat_.resCom_.DrawSeb(g, left-10, y-1, main.AppData.RESCOM_SEB_POPULARITY, 0);
					int X = left+30-10;
					apdat_.DrawFillArcRect(g, X, y-1, popularityWidth+2, 13, 1, 255, 255, 255, 77, 62, 56);
					if(character2 != null){
						apdat_.DrawNumImage(g, main.AppData.RESCOM_SEB_NUM10, character2.popularity_ + "", X+popularityWidth/2, y+1, 0, bririlin.unity.ui.Graphics.POSITION_CENTER);
					}
				}
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("宿泊 ", 120+25, y);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(character2 == null ? "" : LT("<0> 回", character2.lodgingCount_), wret[WNDRET_BOX_RIGHT]-5, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
			}else if(this.type_ == SubForm.TYPE_PURCHASE){ // アイテムの購入
				int wflags = SubForm.WNDFLAG_BOX;
				int[] wret = DrawWindow(g, main.AppData.WINDOW17_WIDTH, main.AppData.WINDOW17_HEIGHT,
						"アイテムの購入", 0+8, 20+4, 21, 60+20, wflags);
				int left = wret[WNDRET_BOX_LEFT]+10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				// ary1_ holds boxed item ids. Each row unboxes one to index itemData_.
				DrawScroll(g, wret, ary1_.Size(), SHOW_TRADE_H, 0, surface.GameView.VALUE_SELECT);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("価格", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
				g.DrawString("在庫", wret[WNDRET_BOX_RIGHT]-80+9, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
				g.DrawString("合計", left, y);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LT("<0>種類", ary1_.Size()), left+65, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
				y = wret[WNDRET_BOX_TOP]+7;
				for(int i=scrollValue_; i<scrollValue_+SHOW_TRADE_H; i++){
					if(i >= ary1_.Size()){ break; }
					// The id is unboxed from JInteger to index itemData_.
					int itemId = ((java.lang.JInteger)ary1_.ElementAt(i)).IntValue();
					data.ItemData itemData = apdat_.itemData_[itemId];
					if(select_ == i){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+2, 14);
					}
					surface.GameView.AddTouch(g, 11, left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+2, 14, surface.GameView.VALUE_SELECT | i, bririlin.unity.surface.TouchOption.Create(16));
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), itemData.name_, left+20, y);
					int cost = itemData.GetPurchaseCost();
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					// The price turns red when saved money is below the purchase cost.
					if(apdat_.save_.lngs[main.AppData.SAVEL_MONEY] < cost){ g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(200, 0, 0)); }
					g.DrawString(LF("10,,+1"), YEN("円", cost), wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					apdat_.DrawIcon(g, left, y-3, itemData.icon_);
					if(itemData.new_){ apdat_.resCom_.DrawSeb(g, left-6, y-2, main.AppData.RESCOM_SEB_NEW); }
					// The stock count is drawn only for items with a finite stock (saleNum_ not
					// -1) that are not unique.
					if(itemData.saleNum_ != -1 && !itemData.Check(data.ItemData.FLAG_UNIQUE)){ // 在庫あり
						apdat_.DrawNumImage(g, main.AppData.RESCOM_SEB_NUM11, itemData.saleNum_+"", wret[WNDRET_BOX_RIGHT]-80, y+2, 0, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					}
					if(select_ == i){
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Draw(g, left-10, y+3+3, apdat_.resCom_.img, -1);
					}
					y += 16;
					// list2_ is indexed by item id here, and each draw of a visible new item adds
					// one.
					if(itemData.new_){ list2_[itemData.id_] ++; }
				}
				// With no items the loop draws nothing, and the out-of-stock message takes the
				// first row position.
				if(ary1_.Size() == 0){
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("在庫切れです", 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				}
				// The description area starts 37 px above the box bottom, under a separator line.
				y = wret[WNDRET_BOX_BOTTOM]-21-16;
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(206, 187, 153));
				g.DrawLine(wret[WNDRET_BOX_LEFT]+2, y, wret[WNDRET_BOX_RIGHT]-3, y);
				y += 4;
				data.ItemData itemData2 = null;
				// The select_ < Size() check leaves itemData2 null when the list is empty or the
				// selection is past its end, which skips the description.
				if(select_ < ary1_.Size()){ itemData2 = apdat_.itemData_[((java.lang.JInteger)ary1_.ElementAt(select_)).IntValue()]; }
				if(itemData2 != null){
					if(itemData2.category_ == data.CategoryData.ID_ITEM){ // 品物は半角空けない
						bririlin.unity.ui.TextLayout.Draw(LF("10,,+1"), g, itemData2.explain_,
								wret[WNDRET_BOX_LEFT]+10, y, wret[WNDRET_BOX_RIGHT]-wret[WNDRET_BOX_LEFT]-20, 32,
								bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30), 4);
					}else{
						bririlin.unity.ui.TextLayout.Draw(LF("10,,+1"), g, itemData2.explain_,
								wret[WNDRET_BOX_LEFT]+10, y, wret[WNDRET_BOX_RIGHT]-wret[WNDRET_BOX_LEFT]-20, 32,
								bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30), 4);
					}
					if(!itemData2.Check(data.ItemData.FLAG_UNIQUE)){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("-1,+10"), "所有数", 130, y+16);
						int have = apdat_.stock_[itemData2.id_];
						// For build category items, the owned count comes from haveChipModels_,
						// using the chip model id at purchaseScript_[0][1], instead of stock_.
						if(itemData2.category_ == data.CategoryData.ID_BUILD){
							have = apdat_.haveChipModels_[itemData2.purchaseScript_[0][1]];
						}
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LT("", have), wret[WNDRET_BOX_RIGHT]-10, y+16, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					}
				}
				left = wret[WNDRET_BOX_LEFT]+5;
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("決定キーで購入します", 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
			}else if(type_ == SubForm.TYPE_INVEST_LIST){ // 投資計画一覧
				int wflags = SubForm.WNDFLAG_BOX;
				int[] wret = DrawWindow(g, main.AppData.WINDOW18_WIDTH, main.AppData.WINDOW18_HEIGHT,
						"投資計画の一覧", 0+8, 20+4, 21, 60+20, wflags);
				int left = wret[WNDRET_BOX_LEFT]+10;
				int y = GetBoxHeaderY(wret[WNDRET_BOX_TOP]);
				// The scroll covers every entry in list1_, which holds investment ids in display
				// order.
				DrawScroll(g, wret, list1_.Length, SHOW_INVEST_H, 0, surface.GameView.VALUE_SELECT);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("どの投資を実施しますか", 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				y = wret[WNDRET_BOX_TOP]+7+2;
				// An empty list shows a message on the first row and the loop below draws nothing.
				if(list1_.Length == 0){
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("実行出来る投資がありません", 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
				}
				for(int i=scrollValue_; i<scrollValue_+SHOW_INVEST_H; i++){
					if(i >= list1_.Length){ break; }
					int investId = list1_[i];
					data.InvestData investData = apdat_.investData_[investId];
					if(select_ == i){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+1, 14);
					}
					surface.GameView.AddTouch(g, 11, left-1, y-1, wret[WNDRET_BOX_RIGHT]-10-left+1, 14, surface.GameView.VALUE_SELECT | i, bririlin.unity.surface.TouchOption.Create(16));
					apdat_.DrawIcon(g, left, y-3, investData.icon_);
					if(investData.new_){ apdat_.resCom_.DrawSeb(g, left-6, y-2, main.AppData.RESCOM_SEB_NEW); }
					g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), investData.name_, left+20, y);
					if(investData.state_ == data.InvestData.STATE_DEVELOP){
						// The percentage is truncated integer progress. For example, developTime_
						// 30 of developTimeMax_ 120 prints 25%.
						g.DrawString(LF("10,,+1"), (investData.developTime_*100/investData.developTimeMax_) + "%",
								wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
						// The progress bar runs under the name from left+20 to the right margin: a
						// 3 px dark track with a 1 px line whose green part is
						// developTime_/developTimeMax_ of the inner width.
						int developBarWidth = wret[WNDRET_BOX_RIGHT]-10-(left+20);
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(0, 0, 0));
						g.FillRect(left+20, y+14-1, developBarWidth, 3);
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(16, 48, 16));
						g.FillRect(left+20+1, y+14, developBarWidth-2, 1);
						int length = investData.developTime_*(developBarWidth-2)/investData.developTimeMax_;
						if(length > 0){
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(100, 255, 100));
							g.FillRect(left+20+1, y+14, length, 1);
						}
					}else if(investData.state_ == data.InvestData.STATE_FINDED){
						// Investments in STATE_FINDED show their cost in blue when saved money
						// covers it and in red when it does not.
						if(apdat_.save_.lngs[main.AppData.SAVEL_MONEY] >= investData.cost_){
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(0, 0, 200));
						}else{
							g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(200, 0, 0));
						}
						g.DrawString(LF("10,,+1"), YEN("円", investData.cost_),
								wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					}else if(investData.state_ == data.InvestData.STATE_COMPLETE){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
						g.DrawString(LF("10,,+1"), "完了", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					}else if(investData.state_ == data.InvestData.STATE_EXECUTE){
						g.DrawString(LF("10,,+1"), "実行中", wret[WNDRET_BOX_RIGHT]-10, y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					}
					if(select_ == i){
						apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Draw(g, left-10, y+1, apdat_.resCom_.img, -1);
					}
					y += 18;
					// list2_ is indexed by investment id, and each draw of a visible new entry
					// adds one.
					if(investData.new_){ list2_[investData.id_] ++; }
				}
				left = wret[WNDRET_BOX_LEFT]+5;
				y = GetBoxFooterY(wret[WNDRET_BOX_BOTTOM]);
				// The footer depends on the selected entry, so it is skipped for an empty list,
				// where list1_[select_] would have no entry.
				if(list1_.Length > 0){
					data.InvestData investData = apdat_.investData_[list1_[select_]];
					if(investData.state_ == data.InvestData.STATE_COMPLETE){
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString("その投資計画は完了しました", 120, y, bririlin.unity.ui.Graphics.POSITION_CENTER);
					}else{
						int now = 0;
						// Completed investments are counted from index 1, so entry 0 of
						// investData_ is never counted.
						for(int i=1; i<apdat_.investData_.Length; i++){
							if(apdat_.investData_[i].state_ == data.InvestData.STATE_COMPLETE){ now ++; }
						}
						g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString2(LT("", now), wret[WNDRET_BOX_RIGHT], y, bririlin.unity.ui.Graphics.POSITION_RIGHT);
					}
				}
			}else{
				// Types not handled in this method are drawn by _draw3.
				_draw3(g);
			}
		}
	}
	
	
}
