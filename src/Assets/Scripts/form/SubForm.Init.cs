/*
 * Builds the state a SubForm needs before it is shown, choosing the work by type_. It resets the
 * frame counters, sets the soft-key labels from configData_, and then runs two separate if/else
 * chains, so one type can match in each. Menu types fill the menu through AddMenu. List types
 * gather indices from the shared apdat_ game data into list1_, list2_, ary1_ or buildList_ and
 * order them with in-place bubble sorts. Event types allocate resEvents_ and call SetEvent(0), and
 * the item-use branch also writes bonuses and use counts back into the game data.
 */
using System;

using game;
using data;

using bririlin.unity.ui;
using bririlin.unity.util;

using ResourceManager = bririlin.unity.ui.ResourceManager;
using Graphics = bririlin.unity.ui.Graphics;

namespace form {
public partial class SubForm : MyFormBase {
	// 初期化
	public override bool Init() {
		base.Init();

		// Both counters start fresh on every Init, so a form that is reused does not carry over an
		// earlier frame count.
		jingle_ = -1;
		frame_ = 0;
		// This is the shared scratch vector. Branches that do not replace it append to this empty
		// instance before converting it with IntegerVectorToIntAry.
		var vec = new java.util.Vector();
		// Each configData_ row holds two indices into softLabels_: the first for the left soft
		// label and the second for the right one.
		var idx = configData_[type_][0];
		var idx2 = configData_[type_][1];
		if ((bririlin.common.cfg.Config.TRIAL_VERSION) && (IsMenu())) {
			// トライアル版にしたい
			idx = main.AppData.SOFT_SITE;
		}
		var lab1 = main.AppData.softLabels_[idx];
		var lab2 = main.AppData.softLabels_[idx2];
		// For a dialog with value1_ equal to 1, the left label becomes the literal "." in place of
		// the configured text.
		if ((type_ == TYPE_DIALOG) && (value1_ == 1)) lab1 = ".";
		SetSoftLabel(lab1, lab2, null, null);
		if (type_ == TYPE_MAIN_MENU) {
			menus_ = null;
			AddMenu(MENU_BUILD, 1);
			AddMenu(MENU_CUSTOMER, 1);
			// Purchase and invest are listed only when their bit is set in the saved flag word.
			// The other main-menu entries are always added, in the order written.
			if (BitUtil.Check(apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_MERCHANT)) {
				AddMenu(MENU_PURCHASE, 1);
			}
			if (BitUtil.Check(apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_INVEST)) {
				AddMenu(MENU_INVEST, 1);
			}
			AddMenu(MENU_INFO, 1);
			AddMenu(MENU_SYSTEM, 1);
		} else if (type_ == TYPE_SYSTEM_MENU) {
			AddMenu(MENU_SAVE, 1); 
			AddMenu(MENU_CONFIG, 1);
			AddMenu(MENU_TUTORIAL, 1);
			AddMenu(MENU_RANKING, 1);
			AddMenu(MENU_TITLE, 1);
			// The extra entry is added only when GameDefines.IsUseAdOff is on and
			// AppData.m_IsPaySuccess_removeAD is still 0.
			if (GameDefines.IsUseAdOff && main.AppData.m_IsPaySuccess_removeAD == 0) AddMenu(m_Menu_Button_closeAd, 1);
		} else if (type_ == TYPE_INFO_MENU) {
			AddMenu(MENU_FACILITY_LIST, 1);
			AddMenu(MENU_HOTEL_INFO, 1);
			AddMenu(MENU_DICTIONARY, 1);
			if (BitUtil.Check(apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_GUIDEBOOK)) {
				AddMenu(MENU_GUIDEBOOK, 1);
			}
		} else if (type_ == TYPE_MANUAL) {
			textLay_ = new TextLayout();
			// The Japanese layout uses a narrower box (146 by 124) with 6-pixel line spacing. The
			// other layout is 186 by 124, with 8-pixel spacing and a font size of 10.
			if (Jp()) {
				textLay_.SetSize(146f, 124f);
				textLay_.SetLineSpace(6);
			} else {
				textLay_.SetSize(186f, 124f);
				textLay_.SetLineSpace(8);
				textLay_.SetFontSize(10);
			}
			textLay_.SetTextCheckSize(-1);
			textLay_.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			// The text comes from manualTexts_ at page_, so page_ must be a valid manual page
			// before Init runs.
			textLay_.SetText(apdat_.manualTexts_[page_]);
			textLay_.Flush();
		} else if (type_ == TYPE_SAVE) {
			InitDialog("ゲームセーブ中", string.Empty);
		} else if (type_ == TYPE_NEWS) {
			// 特になし
		} else if (type_ == TYPE_CLEARPOINT) {
			// pts holds the raw counts and amounts, and edPoints_ holds the weighted scores.
			// edItems_ is built from pts, so each label shows the raw figure, not the score.
			var pts = new long[POINT_END];
			edItems_ = new string[POINT_END];
			edPoints_ = new long[POINT_END];
			edEffectPoints_ = new long[POINT_END];
			pts[POINT_MONEY] = apdat_.save_.lngs[main.AppData.SAVEL_MONEY];
			for (int i = 0; i < apdat_.combinationData_.Length; ++i) if (apdat_.combinationData_[i].state_ == CombinationData.STATE_FINDED) pts[POINT_COMBINATION]++;
			// This count starts at index 1, so investData_[0] never adds to the invest count.
			for (int i = 1; i < apdat_.investData_.Length; ++i) if (apdat_.investData_[i].state_ == InvestData.STATE_COMPLETE) pts[POINT_INVESTS]++;
			// A character adds one to the customer-type count only if it has been found and
			// CheckNormalCustomer accepts it.
			for (int i = 0; i < apdat_.characters_.Length; ++i) {
				var c = apdat_.characters_[i];
				if (c.state_ == Character.STATE_UNFINDED) continue;
				if (!c.CheckNormalCustomer()) continue;
				pts[POINT_CUSTOMERTYPE]++;
			}
			pts[POINT_CUSTOMERS] = apdat_.save_.ints[main.AppData.SAVEI_TOTAL_LODGING_CUSTOMERS];
			pts[POINT_POPULARITY] = apdat_.GetHotelPopularity();
			for (int i = 0; i < apdat_.guideBookData_.Length; ++i) if (apdat_.guideBookData_[i].acquiredTrophy_) pts[POINT_TROPHY]++;
			pts[POINT_SPRING] = apdat_.save_.ints[main.AppData.SAVEI_BEST_EFFICACY];
			pts[POINT_MOOD] = apdat_.save_.ints[main.AppData.SAVEI_BEST_MOOD];
			// Each score is the raw value times its POINT_MUL weight. Money is then divided by
			// 500, so with a weight of 1, 250,000 yen scores 500 points.
			for (int i = 0; i < pts.Length; ++i) edPoints_[i] = pts[i] * POINT_MUL[i];
			edPoints_[POINT_MONEY] /= 500;
			// TOTAL1 sums the scores from index 0 up to POINT_PAGE[0] - 3, and TOTAL2 sums from
			// index 0 up to POINT_PAGE[1] - 3. The second total therefore also includes the first
			// page's items. Each total overwrites the weighted value the loop above stored in its
			// slot.
			for (int i = 0; i < POINT_PAGE[0] - 2; ++i) pts[POINT_TOTAL1] += edPoints_[i];
			edPoints_[POINT_TOTAL1] = pts[POINT_TOTAL1];
			for (int i = 0; i < POINT_PAGE[1] - 2; ++i) pts[POINT_TOTAL2] += edPoints_[i];
			edPoints_[POINT_TOTAL2] = pts[POINT_TOTAL2];
			for (int i = 0; i < edPoints_.Length; ++i) {
				if (i == POINT_MONEY) {
					// Money is formatted with YEN and every other item with CommaSeparate. Each
					// result replaces the "<0>" placeholder in the translated POINT_STR text.
					edItems_[i] =  bririlin.unity.util.StringUtil.Replace(LT(POINT_STR[i]), "<0>", YEN("円",pts[i]));
				} else {
					edItems_[i] = bririlin.unity.util.StringUtil.Replace(LT(POINT_STR[i]), "<0>", main.AppData.CommaSeparate(pts[i]));
				}
			}
		} else if (type_ == TYPE_EVENT) {
			resEvents_ = new ResourceManager[EVENT_END];
			// eventIds_ is not set in this branch, so SetEvent(0) uses whatever event list the
			// caller assigned.
			SetEvent(0);
		} else if (type_ == TYPE_SAVE_MENU) {
			AddMenu(MENU_CONTINUE, 1);
			AddMenu(MENU_NEWGAME, 1);
			AddMenu(MENU_DELETE, 1);
		}

		// 施設建築
		if (type_ == TYPE_BUILD) {
			// Found models that have at least one build ground are grouped by category. A negative
			// category_ is clamped to 0.
			var ref_vec = new java.util.Vector[BCATEGORY_END];
			for (int i = 0; i < ref_vec.Length; ++i) ref_vec[i] = new java.util.Vector();
			for (int i = 0; i < apdat_.chipModels_.Length; ++i) {
				if (apdat_.chipModels_[i] == null) continue;
				if (apdat_.chipModels_[i].state_ != ChipModel.STATE_FINDED) continue;
				var cm = apdat_.chipModels_[i];
				if (cm.buildGrounds_.Length == 0) continue;
				var cat = main.AppData.ClampMin(cm.category_, 0);
				ref_vec[cat].AddElement(new java.lang.JInteger(i));
			}
			for (int i = 0; i < ref_vec.Length; ++i) {
				vec = ref_vec[i];
				// This is a bubble sort that orders each category ascending by sort_. It swaps
				// only on a strict greater-than, so models with equal sort_ keep their index
				// order.
				for (int j = 0; j < vec.Size() - 1; ++j) {
					for (int k = vec.Size() - 1; k > j; --k) {
						if (apdat_.chipModels_[((java.lang.JInteger)vec.ElementAt(k - 1)).IntValue()].sort_ > apdat_.chipModels_[((java.lang.JInteger)vec.ElementAt(k)).IntValue()].sort_) {
							var tmp = vec.ElementAt(k);
							vec.SetElementAt(vec.ElementAt(k - 1), k);
							vec.SetElementAt(tmp, k - 1);
						}
					}
				}
			}
			buildList_ = new int[BCATEGORY_END][][];
			for (int i = 0; i < ref_vec.Length; ++i) {
				// Category 0 gets one extra leading slot. Every model in it is stored one position
				// later, as a pair {haveChipModels_ count, model index}.
				int pls = 0; if (i == 0) pls = 1;
				buildList_[i] = new int[ref_vec[i].Size() + pls][];
				for (int j = 0; j < ref_vec[i].Size(); ++j) {
					var num = ((java.lang.JInteger)ref_vec[i].ElementAt(j)).IntValue();
					buildList_[i][j + pls] = new int[]{apdat_.haveChipModels_[num], num};
				}
			}
			// The first sorted model of category 0 moves into the spare slot 0, and position 1
			// becomes the one-element {-1} entry. For models A, B the list ends up as A, {-1}, B.
			buildList_[0][0] = buildList_[0][1];
			buildList_[0][1] = new int[]{-1};
			buildCategory_ = BCATEGORY_ENVIRONMENT;
			// The build explanation event runs only while CheckAlreadyEvent reports it has not yet
			// happened.
			if (!apdat_.CheckAlreadyEvent(main.AppData.EVENT_EXPL_BUILD)) {
				apdat_.ExecEvent(main.AppData.EVENT_EXPL_BUILD, null, null);
			}
		} else if (type_ == TYPE_BUILD_INFO) {
			// With a map chip, the model comes from that chip, or from its building object if it
			// has one. Without a map chip, chipModel_ must already be set by the caller, because
			// it is read just below.
			if (mapchip_ != null) {
				chipModel_ = mapchip_.GetModel();
				// マップチップが建築物オブジェクトを含む場合
				if (mapchip_.GetStructBuilding() != null) {
					chipModel_ = mapchip_.GetStructBuilding().GetModel(true);
				}
			}
			// buildFrame_ is the model's frame_ scaled by 100.
			buildFrame_ = chipModel_.frame_ * 100;
			workerFrame_ = 0;
			Building building = null;
			if (mapchip_ != null) building = mapchip_.GetBuilding(true);
			if ((building != null) && (chipModel_.Check(ChipModel.FLAG_VISIT))) {
				SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_KAIMEI], main.AppData.softLabels_[configData_[type_][1]], null, null);
				ary1_ = new java.util.Vector();
				int month = apdat_.save_.ints[main.AppData.SAVEI_MONTH];
				// This walks the twelve months backwards from the current one, using (month - j +
				// 12) % 12. For month 2 the order is 2, 1, 0, 11, 10 and so on. Each month with
				// visitors adds a one-element {month} header followed by that month's records.
				for (int j = 0; j < 12; ++j) {
					var i = (month - j + 12) % 12;
					if (building.visitorRecord_[i].Size() == 0) continue;
					ary1_.AddElement(new int[]{i});
					for (int k = 0; k < building.visitorRecord_[i].Size(); ++k) ary1_.AddElement(building.visitorRecord_[i].ElementAt(k));
				}
			}
			if (chipModel_.type_ == ChipModel.TYPE_BATH) {
				// Seven slots are mapped to efficacy indices 0 to 6. Slots past the end of
				// efficacyData_ hold -1, so with five efficacy entries the result is
				// {0,1,2,3,4,-1,-1}.
				list2_ = new int[7];
				var n = 0;
				for (int k = 0; k < list2_.Length; ++k) {
					if (n < apdat_.efficacyData_.Length) {
						list2_[k] = n;
					} else {
						list2_[k] = -1;
					}
					++n;
				}
			}
			ary2_ = new java.util.Vector();
			// Element 0 of ary2_ is always an empty page. Combination pages follow only for a
			// visitable, buildable building.
			ary2_.AddElement(new int[0]);
			if ((building != null) && (building.Check(ChipModel.FLAG_VISIT)) && (building.Check(ChipModel.FLAG_BUILD_ENABLE))) {
				var vec2 = new java.util.Vector();
				var buf = 0;
				for (int j = 0; j < building.combinations_.Length; ++j) {
					if (building.combinations_[j] <= 0) continue;
					var cd = apdat_.combinationData_[j];
					// Combinations are packed into pages so that the summed aroundFacility_
					// lengths on one page stay within SHOW_COMBINATION_H. With a limit of 6 and
					// lengths 3, 2 and 4, the pages are [j0, j1] and [j2].
					if (buf + cd.aroundFacility_.Length > SHOW_COMBINATION_H) {
						ary2_.AddElement(apdat_.IntegerVectorToIntAry(vec2));
						vec2.RemoveAllElements();
						buf = 0;
					}
					vec2.AddElement(new java.lang.JInteger(j));
					buf += cd.aroundFacility_.Length;
				}
				// The last partial page is added when it has entries, or when only the empty
				// leading page exists, so a visitable building gets at least one combination page.
				if ((vec2.Size() > 0) || (ary2_.Size() == 1)) {
					ary2_.AddElement(apdat_.IntegerVectorToIntAry(vec2));
				}
			}
			// The record page is offered only when a map chip exists, and the efficacy page only
			// for bath models. Otherwise the default, affinity and item pages are shown.
			if (mapchip_ == null) {
				if (chipModel_.type_ == ChipModel.TYPE_BATH) {
					buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_EFFICACY, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_ITEM};
				} else {
					buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_ITEM};
				}
			} else {
				if (chipModel_.type_ == ChipModel.TYPE_BATH) {
					buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_EFFICACY, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_RECORD, BUILDINFOPAGE_ITEM};
				} else {
					buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_RECORD, BUILDINFOPAGE_ITEM};
				}
			}
		} else if ((type_ == TYPE_NEW_BUILD) || (type_ == TYPE_NEW_CUSTOMER) || (type_ == TYPE_NEW_EFFICACY)) { // 新規施設、宿泊客
			resEvents_ = new ResourceManager[EVENT_END];
			// These three types all play the single EVENT_SPECIAL entry.
			eventIds_ = new int[]{EVENT_SPECIAL};
			SetEvent(0);
		} else if (type_ == TYPE_CUSTOMER_LIST) {
			if (!apdat_.CheckAlreadyEvent(main.AppData.EVENT_EXPL_TARGET_CUSTOMER)) {
				apdat_.ExecEvent(main.AppData.EVENT_EXPL_TARGET_CUSTOMER, null, null);
			}
		} else if (type_ == TYPE_CUSTOMER) {
			// 特になし
		} else if (type_ == TYPE_CUSTOMER_TARGET) {
			for (int i = 0; i < apdat_.characters_.Length; ++i) {
				Character c = apdat_.characters_[i];
				if (!c.CheckNormalCustomer()) continue;
				if (c.state_ != Character.STATE_FINDED) continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			if (chara_ != null) vec.InsertElementAt(new java.lang.JInteger(-1), 0);
			list1_ = apdat_.IntegerVectorToIntAry(vec);
			list2_ = new int[list1_.Length];
			// The sort passes start at 1, so slot 0 is never swapped. That slot holds the -1 entry
			// whenever chara_ is set. The remaining entries are ordered ascending by money_.
			for (int i = 1; i < list1_.Length - 1; ++i) {
				for (int j = list1_.Length - 1; j > i; --j) {
					if (apdat_.characters_[list1_[j - 1]].money_ > apdat_.characters_[list1_[j]].money_) {
						var a = list1_[j];
						list1_[j] = list1_[j - 1];
						list1_[j - 1] = a;
					}
				}
			}
			// select_ becomes the sorted position of chara_. If chara_ is not found from index 1
			// on, select_ keeps its previous value.
			for (int i = 1; i < list1_.Length; ++i) {
				if (apdat_.characters_[list1_[i]] == chara_) {
					select_ = i;
					break;
				}
			}
			ScrollUpdate(list1_.Length, SHOW_CUSTOMER_TARGET_H);
		} else if (type_ == TYPE_PURCHASE) {
			ary1_ = new java.util.Vector();
			// An item is listed only if it is non-null, has the sale category, has been found, and
			// has a non-zero saleNum_.
			for (int i = 0; i < apdat_.itemData_.Length; ++i) {
				var item = apdat_.itemData_[i];
				if (item == null) continue;
				if (!item.CheckCategory(CategoryData.FLAG_SALE)) continue;
				if (item.state_ != ItemData.STATE_FINDED) continue;
				if (item.saleNum_ == 0) continue;
				ary1_.AddElement(new java.lang.JInteger(i));
			}
			list2_ = new int[apdat_.itemData_.Length];
			// The merchant arrival event runs only while CheckAlreadyEvent reports it has not yet
			// happened.
			if (!apdat_.CheckAlreadyEvent(main.AppData.EVENT_MERCHANT_IN)) {
				apdat_.ExecEvent(main.AppData.EVENT_MERCHANT_IN, null, null);
			}
		} else if (type_ == TYPE_INVEST_LIST) {
			// Three passes order the list by state: all STATE_EXECUTE entries first, then
			// STATE_DEVELOP, then STATE_FINDED, each group in index order.
			for (int i = 0; i < apdat_.investData_.Length; ++i) {
				var inv = apdat_.investData_[i];
				if (inv.state_ != InvestData.STATE_EXECUTE) continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			for (int i = 0; i < apdat_.investData_.Length; ++i) {
				var inv = apdat_.investData_[i];
				if (inv.state_ != InvestData.STATE_DEVELOP) continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			for (int i = 0; i < apdat_.investData_.Length; ++i) {
				var inv = apdat_.investData_[i];
				if (inv.state_ != InvestData.STATE_FINDED) continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			list1_ = apdat_.IntegerVectorToIntAry(vec);
			list2_ = new int[apdat_.investData_.Length];
		} else if (type_ == TYPE_GUIDE_BOOK) {
			// The published result is also read later by the prize branch, which takes its prize
			// money from qlist1_[0][1].
			qlist1_ = guideBook_.Publish();
		} else if (type_ == TYPE_USE_FACILITY) {
			var building = mapchip_.GetBuilding(true);
			int infoIndex = item_.SearchFacility(chipModel_.id_);
			var vec2 = new java.util.Vector();
			var vec3 = new java.util.Vector();
			var mood = 0;
			list1_ = new int[2];
			// Effects come from the item's useEffect_ row for this facility, as {code, amount}
			// pairs. Code -1 is earnings and -2 is satisfaction. Codes below 1000 are zone
			// affinity, codes from 1000 to 1999 are efficacy (index code % 1000), and codes from
			// 2000 to 2999 are mood.
			if (infoIndex != -1) {
				for (var i = 0; i < item_.useEffect_[infoIndex].Length; ++i) {
					var effect = item_.useEffect_[infoIndex][i];
					var num = effect[1];
					// Once this item has been used on this model, every non-negative code is
					// skipped. Only the earnings and satisfaction effects still apply on repeat
					// uses.
					if ((effect[0] >= 0) && (chipModel_.itemUseNum_[item_.id_] > 0)) continue;
					if (!item_.Check(ItemData.FLAG_INFINITY)) {
						// Unless the item has FLAG_INFINITY, each earlier use cuts the amount to
						// 75%, using integer division. For example, 100 becomes 75 and then 56
						// after two earlier uses. Earnings are then rounded down to a multiple of
						// 10, so 56 becomes 50.
						for (int j = 0; j < chipModel_.itemUseNum_[item_.id_]; ++j) num = num * 75 / 100;
					}
					if (effect[0] == -1) num = num / 10 * 10;
					if (effect[0] == -1) {
						list1_[0] = num;
					} else if (effect[0] == -2) {
						list1_[1] = num;
					} else {
						var flag = effect[0];
						if (flag < 1000) {
							// The gain is clamped so affinity cannot pass AFFINITY_MAX. If the new
							// value stays within the same AFFINITY_UNIT band, it is written to the
							// model at once. If it crosses into another band, it is only queued in
							// vec2 for the affinity page.
							num = main.AppData.ClampMax(num, ChipModel.AFFINITY_MAX - chipModel_.customerZoneAffinity_[flag]);
							if (num == 0) continue;
							var buf = chipModel_.customerZoneAffinity_[flag] + num;
							// ここでは見かけの親密度がレベルをまたがないという仕様になっている
							if ((chipModel_.customerZoneAffinity_[flag] / ChipModel.AFFINITY_UNIT) == (buf / ChipModel.AFFINITY_UNIT)) {
								chipModel_.customerZoneAffinity_[flag] = buf;
							} else {
								vec2.AddElement(new int[]{flag % 1000, num});
							}
						} else if (flag < 2000) {
							num = main.AppData.ClampMax(num, EfficacyData.RANK_MAX - chipModel_.efficacies_[flag % 1000]);
							// A zero efficacy gain is dropped unless that efficacy is still
							// unfound. In that case it is kept so it can still be listed.
							if ((num == 0) && (apdat_.efficacyData_[flag % 1000].state_ != EfficacyData.STATE_UNFINDED)) continue;
							vec3.AddElement(new int[]{flag % 1000, num});
						} else if (flag < 3000) {
							mood = num;
						}
					}
				}
			}
			if (list1_[0] > 0) {
				var now = chipModel_.earnings_ + chipModel_.bonusEarnings_;
				var max = chipModel_.earningsMax_;
				var earn = list1_[0];
				// Earnings beyond earningsMax_ are kept at one fifth. With current earnings of
				// 900, a max of 1000 and a gain of 300, the 100 below the cap is kept, plus 200 /
				// 5 = 40, for a total of 140.
				if ((now + earn) > max) {
					var adv = main.AppData.ClampMin(max - now, 0);
					adv += (earn - adv) / 5;
					list1_[0] = adv;
					earn -= adv;
				}
			}
			// Both gains are then limited to the model's current base plus bonus total.
			list1_[0] = main.AppData.ClampMax(list1_[0], chipModel_.earnings_ + chipModel_.bonusEarnings_);
			list1_[1] = main.AppData.ClampMax(list1_[1], chipModel_.satisfaction_ + chipModel_.bonusSatisfaction_);
			list3_ = new int[4];
			// list3_ records the building's earnings and satisfaction before and after the bonus
			// is added. list1_ is then recomputed as that difference, so it reflects what
			// GetBonusEarnings and GetBonusSatisfaction actually report.
			list3_[0] = chipModel_.earnings_ + building.GetBonusEarnings();
			list3_[1] = chipModel_.satisfaction_ + building.GetBonusSatisfaction();
			chipModel_.bonusEarnings_ += list1_[0];
			chipModel_.bonusSatisfaction_ += list1_[1];
			list3_[2] = chipModel_.earnings_ + building.GetBonusEarnings();
			list3_[3] = chipModel_.satisfaction_ + building.GetBonusSatisfaction();
			list1_[0] = list3_[2] - list3_[0];
			list1_[1] = list3_[3] - list3_[1];
			// ary1_ holds result pages as pairs: a JInteger page id followed by an int[][] of
			// {index, amount} rows. The order is efficacy, then affinity, then mood.
			ary1_ = new java.util.Vector();
			if (vec3.Size() > 0) {
				var ary = new int[vec3.Size()][];
				for (int i = 0; i < ary.Length; ++i) ary[i] = (int[])vec3.ElementAt(i);
				ary1_.AddElement(new java.lang.JInteger(BUILDINFOPAGE_EFFICACY));
				ary1_.AddElement(ary);
			}
			if (vec2.Size() > 0) {
				var ary = new int[vec2.Size()][];
				for (int i = 0; i < ary.Length; ++i) ary[i] = (int[])vec2.ElementAt(i);
				ary1_.AddElement(new java.lang.JInteger(BUILDINFOPAGE_AFFINITY));
				ary1_.AddElement(ary);
			}
			if (mood > 0) {
				ary1_.AddElement(new java.lang.JInteger(BUILDINFOPAGE_MOOD));
				ary1_.AddElement(new int[][]{new int[]{0, mood}});
			}
			// The per-model use count is capped at 99 so it fits the sbyte array. The item's own
			// useNum_ has no cap here.
			chipModel_.itemUseNum_[item_.id_] = (sbyte)main.AppData.ClampMax(chipModel_.itemUseNum_[item_.id_] + 1, 99);
			item_.useNum_++;
			list2_ = new int[7];
			var n = 0;
			for (int k = 0; k < list2_.Length; ++k) {
				if (n < apdat_.efficacyData_.Length) {
					list2_[k] = n;
				} else {
					list2_[k] = -1;
				}
				++n;
			}
		} else if (type_ == TYPE_COME_INVITE_CUSTOMER) {
			resEvents_ = new ResourceManager[EVENT_END];
			eventIds_ = new int[]{EVENT_REPORT_START};
			SetEvent(0);
		} else if (type_ == TYPE_INVEST_INFO) {
			vec = new java.util.Vector();
			for (int i = 0; i < apdat_.investData_.Length; ++i) {
				if (apdat_.investData_[i].state_ != InvestData.STATE_FINDED) continue;
				// page_ becomes the position of invest_ among the found investments. If invest_ is
				// not among them, page_ is left unchanged.
				if (invest_ == apdat_.investData_[i]) page_ = vec.Size();
				vec.AddElement(new java.lang.JInteger(i));
			}
			list1_ = apdat_.IntegerVectorToIntAry(vec);
		} else if (type_ == TYPE_UPKEEP) {
			// Models are counted by how many instances of each the map holds. A model is counted
			// only if it has at least one instance and a non-zero upkeep_.
			var maintenaceNums = new int[apdat_.chipModels_.Length];
			for (int i = 0; i < apdat_.chipModels_.Length; ++i) {
				if (apdat_.chipModels_[i] == null) continue;
				if (apdat_.map_.modelTable_[i].Size() == 0) continue;
				if (apdat_.chipModels_[i].upkeep_ == 0) continue;
				maintenaceNums[i] += apdat_.map_.modelTable_[i].Size();
			}
			ary1_ = new java.util.Vector();
			for (int i = 0; i < maintenaceNums.Length; ++i) {
				if (maintenaceNums[i] == 0) continue;
				// The instance count and total upkeep are added onto whatever value1_ and value2_
				// already hold. Each row is {model index, instance count, count times upkeep}.
				value1_ += maintenaceNums[i];
				value2_ += apdat_.chipModels_[i].upkeep_ * maintenaceNums[i];
				ary1_.AddElement(new int[]{i, maintenaceNums[i], apdat_.chipModels_[i].upkeep_ * maintenaceNums[i]});
			}
			// The rows are bubble-sorted ascending by the model's sort_.
			for (int i = 0; i < ary1_.Size() - 1; ++i) {
				for (int j = ary1_.Size() - 1; j > i; --j) {
					int[] ary = (int[])ary1_.ElementAt(j - 1);
					int[] ary2 = (int[])ary1_.ElementAt(j);
					if (apdat_.chipModels_[ary[0]].sort_ > apdat_.chipModels_[ary2[0]].sort_) {
						ary1_.SetElementAt(ary2, j - 1);
						ary1_.SetElementAt(ary, j);
					}
				}
			}
		} else if (type_ == TYPE_PRIZE) {
			resEvents_ = new ResourceManager[EVENT_END];

			ary1_ = new java.util.Vector();
			var bkpStr = LT("<co=0066cc><0></co>で\n<co=0066cc>1位</co>を獲得しました!!", guideBook_.name_);
			// The guide book name fills "<0>". Every book except ID_CHOUNAI gets an extra leading
			// phrase.
			if (guideBook_.id_ != data.GuideBookData.ID_CHOUNAI) bkpStr = LT("ついに、") + bkpStr;
			ary1_.AddElement(bkpStr);
			// The prize money is read from qlist1_[0][1], so qlist1_ must already hold published
			// results.
			ary1_.AddElement(LT("すばらしいトロフィーと<br>賞金 <co=0066cc><0></co>そして副賞が<br>贈呈されます!!", YEN("円", qlist1_[0][1])));
			eventIds_ = new int[]{EVENT_PRIZE};
			// The main jingle is cleared and the sound volume set to 0 before the prize event
			// starts.
			main.Main.jingle_ = null;
			SoundPlayer.GetInstance().SetVolume(0, 0);
			SetEvent(0);
		} else if (type_ == TYPE_FACILITY_GROUP_LIST) { // 施設リストグループ化
			vec = new java.util.Vector();
			for (int i = 0; i < apdat_.chipModels_.Length; ++i) {
				ChipModel cm = apdat_.chipModels_[i];
				if (cm == null) continue;
				if (!cm.Check(ChipModel.FLAG_VISIT)) continue;
				if (!cm.Check(ChipModel.FLAG_BUILD_ENABLE)) continue;
				// Only visitable, buildable models with at least one instance on the map are
				// listed.
				if (apdat_.map_.modelTable_[i].Size() <= 0) continue;
				// 両女湯、男湯は除外する
				if ((cm.id_ == main.AppData.CHIP_BATH_FEMALE_H) || (cm.id_ == main.AppData.CHIP_BATH_MALE_H)) continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			if (vec.Size() > 0) {
				// A -1 entry is put at the front only when at least one model was found. The sort
				// below starts at index 1 so that this entry stays first, and the rest are ordered
				// ascending by sort_.
				vec.InsertElementAt(new java.lang.JInteger(-1), 0);
			}
			list1_ = apdat_.IntegerVectorToIntAry(vec);
			for (int i = 1; i < list1_.Length - 1; ++i) {
				for (int j = list1_.Length - 1; j > i; --j) {
					int v1 = apdat_.chipModels_[list1_[j - 1]].sort_;
					int v2 = apdat_.chipModels_[list1_[j]].sort_;
					if (v1 > v2) {
						var a = list1_[j];
						list1_[j] = list1_[j - 1];
						list1_[j - 1] = a;
					}
				}
			}
		} else if (type_ == TYPE_FACILITY_LIST) { // 施設リスト
			ary1_ = new java.util.Vector();
			// Without a chip model, every visitable, buildable building on the map is listed. With
			// a chip model, only instances of that model are listed, plus the matching second bath
			// table for the two bath ids.
			if (chipModel_ == null) { // 総合の場合
				for (int i = 0; i < apdat_.map_.buildings_.Size(); ++i) {
					Building building = (Building)apdat_.map_.buildings_.ElementAt(i);
					if (!building.Check(ChipModel.FLAG_VISIT)) continue;
					if (!building.Check(ChipModel.FLAG_BUILD_ENABLE)) continue;
					ary1_.AddElement(building);
				}
			} else { // ユニットの場合
				for (int i = 0; i < apdat_.map_.modelTable_[chipModel_.id_].Size(); ++i) {
					ary1_.AddElement(apdat_.map_.modelTable_[chipModel_.id_].ElementAt(i));
				}
				// 男湯の場合は女湯もリストに出力する
				java.util.Vector bufBuildings = null;
				if (chipModel_.id_ == main.AppData.CHIP_BATH_MALE) bufBuildings = apdat_.map_.modelTable_[main.AppData.CHIP_BATH_MALE_H];
				// 女湯の場合は男湯もリストに出力する
				if (chipModel_.id_ == main.AppData.CHIP_BATH_FEMALE) bufBuildings = apdat_.map_.modelTable_[main.AppData.CHIP_BATH_FEMALE_H];
				if (bufBuildings != null) {
					for (int i = 0; i < bufBuildings.Size(); ++i) {
						ary1_.AddElement(bufBuildings.ElementAt(i));
					}
				}
			}
			// buildingをすべて、気分順に入れ替える
			for (int i = 0; i < ary1_.Size() - 1; ++i) {
				for (int j = ary1_.Size() - 1; j > i; --j) {
					Building b1 = (Building)ary1_.ElementAt(j - 1);
					Building b2 = (Building)ary1_.ElementAt(j);
					if (b1.mood_ < b2.mood_) {
						var a = ary1_.ElementAt(j);
						ary1_.SetElementAt(ary1_.ElementAt(j - 1), j);
						ary1_.SetElementAt(a, j - 1);
					}
				}
			}
		} else if (type_ == TYPE_LODGING_GROUP_LIST) { // 宿泊客リストグループ化
			var nums = new int[apdat_.characters_.Length];
			// Only top-level customers are counted: no groupParent_, a positive lodgingDaysMax_
			// and a non-null home_. They are tallied per characterIndex_.
			for (int i = 0; i < apdat_.humans_.Size(); ++i) {
				Human h = (Human)apdat_.humans_.ElementAt(i);
				if (h.type_ != Human.TYPE_CUSTOMER) continue;
				if (h.groupParent_ != null) continue;
				if (h.lodgingDaysMax_ <= 0) continue;
				if (h.home_ == null) continue;
				nums[h.characterIndex_]++;
			}
			vec = new java.util.Vector();
			for (int i = 0; i < nums.Length; ++i) {
				if (nums[i] > 0) vec.AddElement(new java.lang.JInteger(i));
			}
			list1_ = apdat_.IntegerVectorToIntAry(vec);
			for (int i = 0; i < list1_.Length - 1; ++i) {
				for (int j = list1_.Length - 1; j > i; --j) {
					var c1 = apdat_.characters_[list1_[j - 1]];
					var c2 = apdat_.characters_[list1_[j]];
					var f = false;
					// A special character moves behind a non-special one. Special characters are
					// ordered by gender_ and then age_, ascending, while non-special ones keep
					// their index order.
					if ((c1.Check(Character.FLAG_SPECIAL)) && (!c2.Check(Character.FLAG_SPECIAL))) f = true;
					if ((c1.Check(Character.FLAG_SPECIAL)) && (c2.Check(Character.FLAG_SPECIAL))) {
						if (c1.gender_ > c2.gender_) f = true;
						if ((c1.gender_ == c2.gender_) && (c1.age_ > c2.age_)) f = true;
					}
					if (f) {
						var a = list1_[j];
						list1_[j] = list1_[j - 1];
						list1_[j - 1] = a;
					}
				}
			}
			// list2_[i] is the lodger count for the character at list1_[i], read after sorting so
			// the two arrays stay aligned.
			list2_ = new int[list1_.Length];
			for (int i = 0; i < list1_.Length; ++i) {
				list2_[i] = nums[list1_[i]];
			}
		} else if (type_ == TYPE_LODGING_LIST) { // 宿泊客リスト
			vec = new java.util.Vector();
			for (int i = 0; i < apdat_.humans_.Size(); ++i) {
				Human h = (Human)apdat_.humans_.ElementAt(i);
				if (h.type_ != Human.TYPE_CUSTOMER) continue;
				if (h.groupParent_ != null) continue;
				if (h.lodgingDaysMax_ <= 0) continue;
				if (h.home_ == null) continue;
				// The same filter as the group list applies, narrowed to chara_, so chara_ must be
				// non-null for this type.
				if (h.characterIndex_ != chara_.id_) continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			list1_ = apdat_.IntegerVectorToIntAry(vec);
		} else if (type_ == TYPE_MOOD_TOP10) { // 気分　トップ10
			vec = new java.util.Vector();
			for (int i = 0; i < apdat_.map_.buildings_.Size(); ++i) {
				Building b = (Building)apdat_.map_.buildings_.ElementAt(i);
				ChipModel cm = b.GetModel(true);
				if (!cm.Check(ChipModel.FLAG_BUILD_ENABLE)) continue;
				if (!cm.Check(ChipModel.FLAG_VISIT)) continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			int[] ary = apdat_.IntegerVectorToIntAry(vec);
			// The building indices are sorted by mood_, highest first. At most the first ten are
			// then copied into list1_.
			for (int i = 0; i < ary.Length - 1; ++i) {
				for (int j = ary.Length - 1; j > i; --j) {
					Building b1 = (Building)apdat_.map_.buildings_.ElementAt(ary[j - 1]);
					Building b2 = (Building)apdat_.map_.buildings_.ElementAt(ary[j]);
					if (b1.mood_ < b2.mood_) {
						int a = ary[j];
						ary[j] = ary[j - 1];
						ary[j - 1] = a;
					}
				}
			}
			list1_ = new int[main.AppData.ClampMax(ary.Length, 10)];
			for (int i = 0; i < list1_.Length; ++i) list1_[i] = ary[i];
		} else if (type_ == TYPE_DICTIONARY) {
			// A list1_ already set by the caller is kept. Otherwise it is filled with all found
			// combinations in index order.
			if (list1_ == null) {
				for (int i = 0; i < apdat_.combinationData_.Length; ++i) {
					if (apdat_.combinationData_[i].state_ != CombinationData.STATE_FINDED) continue;
					vec.AddElement(new java.lang.JInteger(i));
				}
				list1_ = apdat_.IntegerVectorToIntAry(vec);
			}
			list2_ = new int[apdat_.combinationData_.Length];
			value2_ = value1_;
			// The starting frame is value1_ times DICTIONARY_SPEED, so the view opens at entry
			// value1_.
			frame_ = value1_ * DICTIONARY_SPEED;
		} else if (type_ == TYPE_SORT_MENU) {
			AddMenu(MENU_SORT_POPULARITY, 1);
			AddMenu(MENU_SORT_MOOD, 1);
			AddMenu(MENU_SORT_CHARGE, 1);
			AddMenu(MENU_SORT_VISITOR, 1);
			AddMenu(MENU_SORT_PROFIT, 1);
			x_ = 0;
			// The menu sits 14 pixels above the bottom edge, taking 25 pixels per entry plus 3.
			// For five entries on a 320-pixel-high game, y_ is 320 - 128 - 14 = 178.
			y_ = view_.GetGameHeight() - (menus_.Length * 25 + 3) - 14;
			list2_ = new int[5];
		}
		return true;
	}
}
}
