/*
 * Advances the saved game clock by add seconds and runs every piece of work tied to the time that
 * passed. The year, month, week and time are copied before the clock moves, and each later block
 * compares that snapshot with the new values, so it fires only when this call crosses its
 * boundary. The blocks cover seasonal resources and bloom events, monthly and yearly report
 * resets, guide book and investor events at set times, room reservations at 4 o'clock, investment
 * progress, monthly upkeep and item arrivals, road checks, check-in, the lamp fade and lodging day
 * counts. Several blocks may fire on the same call.
 */
using UnityEngine;
using System;

using bririlin;
using bririlin.unity;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;

using main;
using data;
using game;

namespace form
{
	/// <summary>
	/// ゲーム画面
	/// </summary>
	public partial class GameForm : MyFormBase
	{
		/** 時間経過 */
		public void ProgressTime(int add, int frameCount)
		{
			// The snapshot must be taken before the clock is advanced below, since every later
			// comparison reads it as the old value.
			int stime = apdat_.save_.ints[AppData.SAVEI_TIME];
			int syear = apdat_.save_.ints[AppData.SAVEI_YEAR];
			int smonth = apdat_.save_.ints[AppData.SAVEI_MONTH];
			int sweek = apdat_.save_.ints[AppData.SAVEI_WEEK];
			
			apdat_.save_.ints[AppData.SAVEI_TIME] += add;
			// The loop handles an add larger than one day. With time 80000 and add 100000, time
			// becomes 180000, so the loop runs twice: week rises by 2 and time ends at 7600. Week
			// wraps at 4 into month, and month wraps at 12 into year. A single call that spans
			// several months still triggers the monthly blocks only once, because they only test
			// whether the month differs.
			while(apdat_.save_.ints[AppData.SAVEI_TIME] >= 86400) {
				apdat_.save_.ints[AppData.SAVEI_WEEK]++;
				apdat_.save_.ints[AppData.SAVEI_TIME] -= 86400;
				if(apdat_.save_.ints[AppData.SAVEI_WEEK] >= 4) {
					apdat_.save_.ints[AppData.SAVEI_WEEK] = 0;
					apdat_.save_.ints[AppData.SAVEI_MONTH]++;
					if(apdat_.save_.ints[AppData.SAVEI_MONTH] >= 12) {
						apdat_.save_.ints[AppData.SAVEI_MONTH] = 0;
						apdat_.save_.ints[AppData.SAVEI_YEAR]++;
					}
				}
			}
			
			// The hour index is the value from GetTime divided by 3600. If the new index is lower
			// than the old one, GetTime wrapped around during this call, and an autosave is
			// requested.
			int oldTime = apdat_.GetTime(sweek, stime);
			int newTime = apdat_.GetTime();
			int oldTimeExec = oldTime / 3600;
			int newTimeExec = newTime / 3600;
			if(newTimeExec < oldTimeExec) {
				autoSave_ = true;
			}
			
			if(smonth != apdat_.save_.ints[AppData.SAVEI_MONTH]) {
				// Seasonal chip images are reloaded only when the new month falls in a different
				// season from the one already loaded. The old ResourceManager is disposed first,
				// then a new one is built from "img" plus the season number plus ".inf". The
				// offscreen image is then rebuilt and the map mood is recomputed.
				if(apdat_.loadedChipResourceSeason_ != apdat_.GetSeason(apdat_.save_.ints[AppData.SAVEI_MONTH])) {
					if(apdat_.resChipSeason_ != null) {
						apdat_.resChipSeason_.Dispose();
					}
					apdat_.resChipSeason_ = null;
					
					apdat_.loadedChipResourceSeason_ = apdat_.GetSeason(apdat_.save_.ints[AppData.SAVEI_MONTH]);
					
					apdat_.resChipSeason_ = new ResourceManager("img" + apdat_.loadedChipResourceSeason_ + ".inf", null, null, null, null, null, null);
					apdat_.resChipSeason_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_SEASON_CHIP), 3);
					AppData.Gc();
					
					ResetOffscreen();
					apdat_.map_.UpdateMood();

					// The bloom event fires at most once per save. In season 0 the UME chip is
					// checked before AZALEA, and in season 1 only HYDRANGEA is checked. The first
					// matching chip's name, a tab and the season label are passed to the event.
					if(!apdat_.CheckAlreadyEvent(AppData.EVENT_BLOOM)) {
						int season = apdat_.GetSeason(apdat_.save_.ints[AppData.SAVEI_MONTH]);
						string[] shunka = new string[]{ LT("春"), LT("夏"), LT("秋"), LT("冬") };
						if(season == 0 && apdat_.map_.modelTable_[AppData.CHIP_UME].Size() > 0) {
							apdat_.ExecEvent(AppData.EVENT_BLOOM, apdat_.chipModels_[AppData.CHIP_UME].name_ + "\t" + shunka[season], null);
						}
						else if(season == 0 && apdat_.map_.modelTable_[AppData.CHIP_AZALEA].Size() > 0) {
							apdat_.ExecEvent(AppData.EVENT_BLOOM, apdat_.chipModels_[AppData.CHIP_AZALEA].name_ + "\t" + shunka[season], null);
						}
						else if(season == 1 && apdat_.map_.modelTable_[AppData.CHIP_HYDRANGEA].Size() > 0) {
							apdat_.ExecEvent(AppData.EVENT_BLOOM, apdat_.chipModels_[AppData.CHIP_HYDRANGEA].name_ + "\t" + shunka[season], null);
						}
					}
				}
			}
			
			// When this call crosses between night and day, the scene is redrawn and seasonFrame_
			// restarts from 0.
			if(apdat_.CheckNightTime(apdat_.GetTime(sweek, stime)) != apdat_.CheckNightTime(apdat_.GetTime(apdat_.save_.ints[AppData.SAVEI_WEEK], apdat_.save_.ints[AppData.SAVEI_TIME]))) {
				ResetOffscreen();
				apdat_.map_.UpdateMood();
				seasonFrame_ = 0;
			}
			
			if(smonth != apdat_.save_.ints[AppData.SAVEI_MONTH]) {
				// On a month change the monthly report table is zeroed, and a log entry is written
				// for smonth, the month that just ended.
				for(int i = 0; i < apdat_.recordReports_[AppData.REPORTTERM_MONTH].Length; i++) {
					for(int j = 0; j < apdat_.recordReports_[AppData.REPORTTERM_MONTH][i].Length; j++) {
						apdat_.recordReports_[AppData.REPORTTERM_MONTH][i][j] = 0;
					}
				}
				apdat_.AddLodgingLog(-1, AppData.LOGTYPE_MONTH, smonth);
			}
			
			if(syear != apdat_.save_.ints[AppData.SAVEI_YEAR]) {
				for(int i = 0; i < apdat_.recordReports_[AppData.REPORTTERM_YEAR].Length; i++) {
					for(int j = 0; j < apdat_.recordReports_[AppData.REPORTTERM_YEAR][i].Length; j++) {
						apdat_.recordReports_[AppData.REPORTTERM_YEAR][i][j] = 0;
					}
				}
			}
			
			if(smonth != apdat_.save_.ints[AppData.SAVEI_MONTH]) {
				// Each building is given the new month index so it can drop the visitor record
				// stored for that month.
				for(int i = 0; i < apdat_.map_.buildings_.Size(); i++) {
					Building building = (Building)apdat_.map_.buildings_.ElementAt(i);
					building.RemoveVisitorRecord(apdat_.save_.ints[AppData.SAVEI_MONTH]);
				}
			}
			
			const int guideCheckTime = 43800;
			
			// This block runs only on the call that moves GetTime from below 43800 to 43800 or
			// above.
			if(oldTime < guideCheckTime && guideCheckTime <= newTime) {
				for(int i = 0; i < apdat_.guideBookData_.Length; i++) {
					GuideBookData data = apdat_.guideBookData_[i];
					
					if(!data.entry_) continue;
					
					// passageMonth_ counts up once per crossing for each entered guide. When it
					// reaches publishInterval_, a guide book is published. One step before that,
					// the guide's index is stored for a notice, unless the guide has FLAG_SPECIAL.
					data.passageMonth_++;
					if(data.passageMonth_ >= data.publishInterval_) {
						apdat_.PublishGuideBook(apdat_.GetManualEntryGuideBook()); //発行
					}
					else if(data.passageMonth_ == data.publishInterval_ - 1 && !data.Check(GuideBookData.FLAG_SPECIAL)) {
						apdat_.save_.ints[AppData.SAVEI_NOTICE_GUIDE] = i;
					}
				}
				
				//個人出資者の解説
				if(!apdat_.CheckAlreadyEvent(AppData.EVENT_EXPL_INVEST) && BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_INVEST)) {
					apdat_.ExecEvent(AppData.EVENT_EXPL_INVEST, null, null);
				}
				
				//出資者の来訪
				if(!apdat_.CheckAlreadyEvent(AppData.EVENT_INVEST_GREET) && (smonth + 1 == AppData.INVEST_GREET_MONTH)) {
					apdat_.ExecEvent(AppData.EVENT_INVEST_GREET, null, new int[]{ AppData.FLAG_INVEST });
				}
				
				//攻略本の解説イベント
				if(!apdat_.CheckAlreadyEvent(AppData.EVENT_GUIDEBOOK) && (smonth + 1 == 6)) {
					apdat_.ExecEvent(AppData.EVENT_GUIDEBOOK, null, null);
					apdat_.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_GUIDEBOOK;
				}
				
				//商人の解説イベント
				if(!apdat_.CheckAlreadyEvent(AppData.EVENT_NEW_MERCHANT) && (smonth + 1 == 7)) {
					apdat_.ExecEvent(AppData.EVENT_NEW_MERCHANT, null, null);
					apdat_.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_MERCHANT;
				}
				
				//攻略本イベント
				if(BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_GUIDEBOOK)) {
					// The welcome flag lets at most one of the three guide book events fire per
					// crossing, tried in the order spring, gourmet, mood.
					bool welcome = false;
					
					if(!welcome && !apdat_.CheckAlreadyEvent(AppData.EVENT_SPRING_GUIDEBOOK)) {
						for(int i = 0; i < apdat_.map_.buildings_.Size() && !welcome; i++) {
							Building building = (Building)apdat_.map_.buildings_.ElementAt(i);
							if(building.GetModel(true).type_ != ChipModel.TYPE_BATH) continue;
							int efficacy = 0;
							for(int j = 0; j < building.efficacies_.Length; j++) {
								efficacy += building.efficacies_[j];
							}
							// Efficacies are summed across the bath, so values of 2, 1 and 1 give
							// 4 and qualify.
							if(efficacy >= 4) {
								welcome = true;
							}
						}
						
						if(welcome) {
							apdat_.ExecEvent(AppData.EVENT_SPRING_GUIDEBOOK, null, null);
						}
					}
					
					if(!welcome && !apdat_.CheckAlreadyEvent(AppData.EVENT_GOURMET_GUIDEBOOK)) {
						for(int i = 0; i < apdat_.map_.buildings_.Size() && !welcome; i++) {
							Building building = (Building)apdat_.map_.buildings_.ElementAt(i);
							ChipModel model = building.GetModel();
							if(model.type_ != ChipModel.TYPE_DINING) continue;
							// For example, a dining chip with earnings_ 100 qualifies once
							// bonusEarnings_ reaches 300.
							if(model.bonusEarnings_ >= model.earnings_ * 3) {
								welcome = true;
							}
						}
						
						if(welcome) {
							apdat_.ExecEvent(AppData.EVENT_GOURMET_GUIDEBOOK, null, null);
						}
					}
					
					if(!welcome && !apdat_.CheckAlreadyEvent(AppData.EVENT_MOOD_GUIDEBOOK)) {
						for(int i = 0; i < apdat_.map_.buildings_.Size() && !welcome; i++) {
							Building building = (Building)apdat_.map_.buildings_.ElementAt(i);
							if(building.mood_ >= 91) {
								welcome = true;
							}
						}
						
						if(welcome) {
							apdat_.ExecEvent(AppData.EVENT_MOOD_GUIDEBOOK, null, null);
						}
					}
				}
			}
			
			const int eveningCheckTime = 57600;
			
			// This block runs only on the call that moves GetTime from below 57600 to 57600 or
			// above.
			if(oldTime < eveningCheckTime && eveningCheckTime <= newTime) {
				//不快度解説
				if(!apdat_.CheckAlreadyEvent(AppData.EVENT_EXPL_MOOD) && ((smonth + 1) == 5)) {
					apdat_.ExecEvent(AppData.EVENT_EXPL_MOOD, null, null);
				}
				
				if(apdat_.sysSave_.ints[AppData.SYSSAVEI_VIPROOM] == 0 && !apdat_.CheckAlreadyEvent(AppData.EVENT_INVEST_BRIRILIN)) {
					bool bririlin = true;
					int popu = 90;
					
					// Every normal customer must already be found and have popularity_ of at least
					// 90. The loop stops at the first one that fails. If no normal customers
					// exist, the flag stays true and the event fires.
					for(int i = 0; i < apdat_.characters_.Length && bririlin != false; i++) {
						Character chara = apdat_.characters_[i];
						if(!chara.CheckNormalCustomer()) continue;
						if(chara.state_ == Character.STATE_UNFINDED || chara.popularity_ < popu) {
							bririlin = false;
						}
					}
					
					if(bririlin) {
						apdat_.ExecEvent(AppData.EVENT_INVEST_BRIRILIN, null, null);
					}
				}
			}
			
			if(apdat_.save_.ints[AppData.SAVEI_SAMEDAY_BOOM] > 0) {
				apdat_.save_.ints[AppData.SAVEI_SAMEDAY_BOOM_WAIT] += add;
				// While the boom count is positive, its wait counter collects elapsed seconds.
				// Each time the counter reaches 86400 * ONE_DAY_WEEK, it resets and the boom count
				// is halved with integer division, so 7 becomes 3.
				if(apdat_.save_.ints[AppData.SAVEI_SAMEDAY_BOOM_WAIT] >= 86400 * AppData.ONE_DAY_WEEK) {
					apdat_.save_.ints[AppData.SAVEI_SAMEDAY_BOOM_WAIT] = 0;
					apdat_.save_.ints[AppData.SAVEI_SAMEDAY_BOOM] /= 2;
				}
			}
			
			// All guest room reservations are cleared on both sides first, so each customer and
			// room link is rebuilt from scratch.
			if(oldTimeExec < 4 && 4 <= newTimeExec) { //午前4時
				Building[] inns = apdat_.map_.GetTypeMapChips(ChipModel.TYPE_GUEST_ROOM);
				for(int i = 0; i < inns.Length; i++) {
					Building inn = inns[i];
					if(inn.reserveCustomer_ != null) {
						inn.reserveCustomer_.reserve_ = null;
					}
					inn.reserveCustomer_ = null;
				}
				
				java.util.Vector ary = new java.util.Vector();
				for(int i = 0; i < inns.Length; i++) {
					Building inn = inns[i];
					// Only the first occupant of each room without an invite is considered.
					// Priority lodgers are re-reserved into their own room at once, and the rest
					// become candidates.
					if(inn.humans_.Size() == 0 || inn.inviteInvestId_ != -1) continue;
					Human customer = (Human)inn.humans_.FirstElement();
					if(apdat_.humans_.IndexOf(customer) != -1 && customer.inviteInvest_ == -1 && customer.GetCharacter().CheckNormalCustomer()) {
						if(customer.VisitorEventCheck(1 << Character.VISITOREVENT_LODGING)) { //優先予約者
							customer.home_.reserveCustomer_ = customer;
							customer.reserve_ = customer.home_;
						}
						else {
							ary.AddElement(customer);
						}
					}
				}
				
				int hotelPopularity = apdat_.GetHotelPopularity();
				// Lower demand raises the multiplier. With demand 80 the value is 120, which then
				// becomes 110 plus AppData.Random(20). With hotel popularity 300 and a multiplier
				// of 120, popularity becomes 360, so num is the smaller of 18 and half the
				// candidate count.
				int addPopularity = 100 + (100 - apdat_.GetCustomerDemand(apdat_.save_.ints[AppData.SAVEI_MONTH]));
				const int customerRate = 20; //20%変動
				addPopularity = addPopularity - customerRate / 2 + AppData.Random(customerRate);
				
				hotelPopularity = hotelPopularity * addPopularity / 100;
				
				int num = AppData.ClampMax(hotelPopularity / 20, ary.Size() / 2);
				
				// num is fixed before this filter. Candidates with less than 1000 money are
				// removed, walking backward so that removals do not skip entries.
				for(int i = ary.Size() - 1; i >= 0; i--) {
					Human human = (Human)ary.ElementAt(i);
					if(human.money_ < 1000) {
						ary.RemoveElementAt(i);
					}
				}
				
				// A bubble sort orders the candidates by money_ from highest to lowest.
				for(int i = 0; i < ary.Size() - 1; i++) {
					for(int j = ary.Size() - 1; j > i; j--) {
						Human human1 = (Human)ary.ElementAt(j - 1);
						Human human2 = (Human)ary.ElementAt(j);
						if(human1.money_ < human2.money_) {
							System.Object temp = ary.ElementAt(j);
							ary.SetElementAt(ary.ElementAt(j - 1), j);
							ary.SetElementAt(temp, j - 1);
						}
					}
				}
				
				// Candidates are drawn at random and reserved into their current room until num
				// runs out or no candidates remain.
				while(num > 0 && ary.Size() > 0) {
					int aryNum = ary.Size();
					int randNum = AppData.Random(aryNum);
					
					Human customer = (Human)ary.ElementAt(randNum);
					customer.home_.reserveCustomer_ = customer;
					customer.reserve_ = customer.home_;
					num--;
					ary.RemoveElementAt(randNum);
				}
			}
			
			if(BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_INVEST)) {
				// In months divisible by 3, crossing 16 o'clock requests an investment search and
				// resets its attempt counter.
				if(apdat_.save_.ints[AppData.SAVEI_MONTH] % 3 == 0 && oldTimeExec < 16 && 16 <= newTimeExec) { //3ヶ月毎16時
					apdat_.save_.ints[AppData.SAVEI_UPDATE_FIND_INVEST] = 1;
					apdat_.save_.ints[AppData.SAVEI_UPDATE_FIND_INVEST_NUM] = 0;
				}
				
				// The search runs only when no popup is waiting. A result of 0 ends the request,
				// and otherwise the request stops after 3 attempts.
				if(apdat_.save_.ints[AppData.SAVEI_UPDATE_FIND_INVEST] == 1 && apdat_.popupMessages_.Size() == 0) {
					int res = apdat_.UpdateFindInvest(true, true, InvestData.UPDATE_3MONTH);
					
					if(res == 0) {
						apdat_.save_.ints[AppData.SAVEI_UPDATE_FIND_INVEST] = 0;
					}
					else {
						apdat_.save_.ints[AppData.SAVEI_UPDATE_FIND_INVEST_NUM]++;
						if(apdat_.save_.ints[AppData.SAVEI_UPDATE_FIND_INVEST_NUM] >= 3) {
							apdat_.save_.ints[AppData.SAVEI_UPDATE_FIND_INVEST] = 0;
						}
					}
				}
				
				// This counter drops by one per call, not per second. After an update it is set to
				// 65 if UpdateFindInvest returned more than 0, and to 25 otherwise.
				apdat_.save_.ints[AppData.SAVEI_UPDATE_INVEST_WAIT]--;
				if(apdat_.save_.ints[AppData.SAVEI_UPDATE_INVEST_WAIT] <= 0 && apdat_.popupMessages_.Size() == 0) {
					int res = apdat_.UpdateFindInvest(true, true, InvestData.UPDATE_EVERY);
					
					if(res > 0) {
						apdat_.save_.ints[AppData.SAVEI_UPDATE_INVEST_WAIT] = 65;
					}
					else {
						apdat_.save_.ints[AppData.SAVEI_UPDATE_INVEST_WAIT] = 25;
					}
				}
				
				for(int i = 0; i < apdat_.investData_.Length; i++) {
					InvestData data = apdat_.investData_[i];
					if(data.state_ != InvestData.STATE_COMPLETE) continue;
					// A completed investment reappears as unfound once its elapsed time reaches
					// reAppearInterval_ * 86400 * ONE_DAY_WEEK / 4 seconds. This happens only
					// while reAppearCount_ is below reAppearCountMax_, or without limit when the
					// max is -1.
					if(data.reAppearCountMax_ == -1 || data.reAppearCount_ < data.reAppearCountMax_) {
						data.reAppearTime_ += add;
						if(data.reAppearTime_ >= data.reAppearInterval_ * 24 * 60 * 60 * AppData.ONE_DAY_WEEK / 4) {
							data.state_ = InvestData.STATE_UNFINDED;
							apdat_.AddPopupScriptBuffer(new int[]{ 18, data.id_ }, AppData.POPUP_ASSIST, null);
							data.reAppearCount_++;
						}
					}
				}
				
				for(int i = 0; i < apdat_.investData_.Length; i++) {
					InvestData data = apdat_.investData_[i];
					if(data.state_ != InvestData.STATE_DEVELOP) continue;
					data.developTime_ = AppData.ClampMax(data.developTime_ + add, data.developTimeMax_);
					if(data.developTime_ >= data.developTimeMax_) {
						// When finishTime_ is -1, completion is held back at night or while popups
						// are showing. developTime_ is set one below the max so the check repeats
						// on the next call.
						if(data.finishTime_ == -1 && (apdat_.CheckNightTime() || apdat_.popupMessages_.Size() > 0)) {
							data.developTime_--;
							continue;
						}
						if(data.type_ == InvestData.TYPE_NORMAL) {
							data.state_ = InvestData.STATE_COMPLETE;
							apdat_.AddPopupMessage(AppData.POPUP_ASSIST, LT("『<co=008000><0></co>』が完了", data.name_));
							if(data.finishTime_ == -1) {
								// The talking character is the invited character if there is one,
								// and otherwise the client. With finishTime_ -1 the finish script
								// is queued as a delayed event, and otherwise it runs immediately.
								apdat_.save_.ints[AppData.SAVEI_RIDE_TALK_CHARA] = (data.inviteChara_ == -1) ? data.client_ : data.inviteChara_;
								DelayEvent delayEvent = new DelayEvent(apdat_.GetDelayId(data.finishScript_), 0, 50, -1, apdat_.save_.ints[AppData.SAVEI_RIDE_TALK_CHARA], null, null);
								apdat_.delayEvents_.AddElement(delayEvent);
							}
							else {
								apdat_.save_.ints[AppData.SAVEI_RIDE_TALK_CHARA] = (data.inviteChara_ == -1) ? data.client_ : data.inviteChara_;
								apdat_.ExecuteScript(data.finishScript_, true, null, null, 0);
							}
							if(data.reAppearCountMax_ == -1 || data.reAppearCount_ < data.reAppearCountMax_) {
								// Resetting reAppearTime_ here starts the reappearance count from
								// the moment of completion.
								data.reAppearTime_ = 0; //0に戻し、検出を始める
							}
						}
					}
				}
			}
			
			if(smonth != apdat_.save_.ints[AppData.SAVEI_MONTH]) {
				//ひと月前に消費した維持費を引く
				int totalUpkeep = apdat_.GetTotalUpkeep();
				if(totalUpkeep > 0) {
					apdat_.SubMoney(totalUpkeep);
					apdat_.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_MAINTENANCE, totalUpkeep);
					apdat_.AddPopupMessage(AppData.POPUP_ASSIST, LT("維持費が<0> ひかれました", YEN("円", totalUpkeep)));
				}
				
				for(int i = 0; i < apdat_.chipModels_.Length; i++) {
					if(apdat_.chipModels_[i] == null) continue;
					ChipModel model = apdat_.chipModels_[i];
					// Last month's profit for each chip model is its income minus its upkeep times
					// the number of that model on the map. The running total is then cleared for
					// the new month.
					model.lastMonthProfit_ = model.thisMonthProfit_ - model.upkeep_ * apdat_.map_.modelTable_[i].Size(); //先月の収益確定
					model.thisMonthProfit_ = 0;
				}
				
				for(int i = 0; i < apdat_.map_.buildings_.Size(); i++) {
					Building building = (Building)apdat_.map_.buildings_.ElementAt(i);
					building.lastMonthProfit_ = building.thisMonthProfit_ - building.GetUpkeep(); //先月の設備の収益確定
					building.thisMonthProfit_ = 0;
				}
				
				if(BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_MERCHANT)) {
					for(int i = 0; i < apdat_.itemData_.Length; i++) {
						ItemData data = apdat_.itemData_[i];
						if(!data.Check(ItemData.FLAG_AUTO_ARRIVAL) || data.state_ == ItemData.STATE_UNFINDED || data.purchaseData_[ItemData.PURCHASE_NUM] == 0) continue;
						
						// The arrival interval is shortened by the saved arrival speed but never
						// drops below 2. The maximum is raised by the saved arrival bonus.
						int interval = AppData.ClampMin(data.arrivalData_[ItemData.ARRIVAL_INTERVAL] - apdat_.save_.ints[AppData.SAVEI_ARRIVAL_SPEED], 2);
						int max = data.arrivalData_[ItemData.ARRIVAL_MAX] + apdat_.save_.ints[AppData.SAVEI_ARRIVAL_MAX];
						
						data.arrivalMonth_++;
						// When arrivalMonth_ reaches the throw interval while stock remains, the
						// stock is discarded. Otherwise, once the interval has passed with no
						// stock left, a restock is rolled.
						if(data.arrivalMonth_ == data.arrivalData_[ItemData.ARRIVAL_THROW_INTERVAL] && data.saleNum_ > 0) {
							data.saleNum_ = 0; //破棄
						}
						else if(data.arrivalMonth_ > interval && data.saleNum_ == 0) { //入荷
							int diff = data.arrivalData_[ItemData.ARRIVAL_DIFFICULTY];
							int rate = 0;
							// Difficulty 0, 1 and 2 give a 100, 30 or 10 percent chance to
							// restock. Any other difficulty keeps the rate at 0, so no restock
							// happens.
							if(diff == 0) {
								rate = 100;
							}
							else if(diff == 1) {
								rate = 30;
							}
							else if(diff == 2) {
								rate = 10;
							}
							
							if(AppData.Random(100) < rate) {
								int numMin = 1;
								// When the arrival bonus equals 2, the minimum stock rises to 2
								// and max drops by one, so the total stays at numMin plus a random
								// value below max.
								if(apdat_.save_.ints[AppData.SAVEI_ARRIVAL_MAX] == 2) {
									numMin++;
									max--;
								}
								data.saleNum_ = numMin + AppData.Random(max);
								if(data.saleNum_ > 0) {
									data.arrivalMonth_ = 0;
								}
							}
						}
					}
				}
			}
			
			// Roads are checked when the week counter changes or when time crosses 43200.
			if(sweek != apdat_.save_.ints[AppData.SAVEI_WEEK] || (stime < 43200 && 43200 <= apdat_.save_.ints[AppData.SAVEI_TIME])) {
				Building[] roads = apdat_.map_.GetMapChips(ChipModel.FLAG_ROAD_CHECK);
				for(int i = 0; i < roads.Length; i++) {
					if(roads[i].IsConstructing()) continue;
					bool can = false;
					ChipModel model = roads[i].GetModel();
					for(int j = 0; j < model.sizeHeight_ && !can; j++) {
						for(int k = 0; k < model.sizeWidth_ && !can; k++) {
							// Building coordinates mark the bottom-right tile, so the footprint
							// starts at xi_ - (sizeWidth_ - 1). Each tile's neighbours in DIRECT1
							// are tested for a walkable chip.
							int x = roads[i].xi_ - (model.sizeWidth_ - 1) + k;
							int y = roads[i].yi_ - (model.sizeHeight_ - 1) + j;
							for(int m = 0; m < AppData.DIRECT1.Length && !can; m++) {
								int nx = x + AppData.DIRECT1[m][0];
								int ny = y + AppData.DIRECT1[m][1];
								if(!apdat_.map_.CheckLot(nx, ny)) continue;
								if(apdat_.map_.mapchips_[ny][nx].Check(ChipModel.FLAG_WALK)) {
									can = true;
								}
							}
						}
					}
					
					// A road with no walkable neighbour shows a speech bubble for 40 frames.
					if(!can) {
						roads[i].fukidashiNo_ = AppData.FUKIDASHI_MICHIGANAI;
						roads[i].fukidashiTimeMax_ = 40;
						roads[i].fukidashiTime_ = 0;
					}
				}
			}
			
			if(oldTimeExec < AppData.CHECK_IN_HOUR && AppData.CHECK_IN_HOUR <= newTimeExec) { //チェックイン
				CheckIn();
			}
			
			bool isNight = apdat_.CheckNightTime();
			const int lampChangeTime = 40;
			
			if(isNight) {
				// The lamp frame moves one step per call toward 40 at night and toward 0 by day,
				// which gives a gradual fade.
				apdat_.save_.ints[AppData.SAVEI_LAMP_FRAME] = AppData.Clamp(apdat_.save_.ints[AppData.SAVEI_LAMP_FRAME] + 1, 0, lampChangeTime);
			}
			else {
				apdat_.save_.ints[AppData.SAVEI_LAMP_FRAME] = AppData.Clamp(apdat_.save_.ints[AppData.SAVEI_LAMP_FRAME] - 1, 0, lampChangeTime);
			}
			
			// When the hour index moves to 0, every customer on the map counts one more lodging
			// day.
			if(oldTimeExec != newTimeExec && newTimeExec == 0) {
				for(int i = 0; i < apdat_.humans_.Size(); i++) {
					Human human = (Human)apdat_.humans_.ElementAt(i);
					if(human.type_ == Human.TYPE_CUSTOMER) {
						human.lodgingDays_++;
					}
				} //日付変更時の客の宿泊日数掃引
			}
			
			// This compares the current GetTime with the snapshot and redraws the offscreen image
			// whenever this call crosses between day and night.
			if(apdat_.CheckNightTime(apdat_.GetTime()) != apdat_.CheckNightTime(apdat_.GetTime(sweek, stime))) { //昼夜切り替わり
				ResetOffscreen();
			}
		}
	}
}
