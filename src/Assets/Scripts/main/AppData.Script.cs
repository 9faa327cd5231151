/*
 * Runs the game's integer-array command scripts and condition ("term") scripts against the saved
 * game state, and manages short-lived on-screen effects. ExecuteScript reads the command kind from
 * element 0 and fills in integer arguments. It then changes money, stock, flags, characters, chip
 * models, guidebooks or save fields, and puts any new forms on the form manager stack through
 * Push. CheckTermScript evaluates condition rows, each a negate flag, a term kind, operands and an
 * optional min/max range on a computed value. GetDelayId and GetDelayScript turn a script array
 * into a numeric id and back, in bands of 1000 per owning table. The effect methods add int
 * records to effect_, which UpdateEffect ages and DrawEffect draws, with DrawMoney drawing amounts
 * as digit sprites.
 */
using System;
using bririlin.unity;
using bririlin.unity.ui;
using Dialog = bririlin.unity.native.util.Dialog;
using bririlin.unity.graph;
using bririlin.unity.util;
using bririlin.unity.io;

namespace main {

public partial class AppData : SaveRecorder {

/// <summary>
/// Runs one command and returns the form it created, or null. popup gates the popup messages, args
/// is the text passed to forms, argi supplies integer arguments, and script is the whole script
/// this command belongs to, used only to spot invite-driven customers.
/// </summary>
public form.SubForm ExecuteScript(int[] scr, bool popup, String args, int[] argi, int[][] script) {
	// A null or empty command does nothing and returns null.
	if (scr == null || scr.Length == 0) {
		return null;
	}
	form.SubForm frm = null;
	// The kind is read before argument substitution, and the substitution loop starts at 1, so
	// element 0 is never treated as an argument reference.
	int type = scr[0];

	// 数値パラメータに arg を使用可能にする
	int[] oldScr = scr;
	// The substitution works on a copy, so the caller's script array keeps its argument references
	// and can be run again with other arguments.
	scr = new int[oldScr.Length];
	java.lang.JSystem.Arraycopy(oldScr, 0, scr, 0, scr.Length);
	for (int i = 1; i < scr.Length; i++) {
		// Values from int.MinValue up to int.MinValue + 99 are references to argi. Subtracting
		// int.MinValue turns them into indexes 0..99. For example, int.MinValue + 3 is replaced by
		// argi[3].
		if (scr[i] <= int.MinValue + 99) {
			int index = scr[i] - int.MinValue;
			if (bririlin.common.cfg.Config.DEBUG) {
				if (argi == null) {
					Dialog dlg = new Dialog(
							0, "ｴﾗｰ");
					dlg.SetText("スクリプトの実行に失敗しました。整数引数への参照が null です。");
					dlg.Show();
				} else if (argi.Length <= index) {
					Dialog dlg = new Dialog(
							0, "ｴﾗｰ");
					dlg.SetText("スクリプトの実行に失敗しました。"
							+ "整数引数への参照番号が範囲外です。"
							+ index + "/" + argi.Length);
					dlg.Show();
				}
			}
			scr[i] = argi[index];
		}
	}

	switch (type) {
	// scr[1] is a signed amount. A negative amount is reported as outgoing and subtracted, and a
	// positive one is reported as incoming and added. In both cases the magnitude is used. An
	// optional scr[2] of 1 files the report as a prize instead of etc. Example: -500 gives
	// AddReport(OUT, mode, 500) and SubMoney(500).
	case SCRIPT_DELAY: { //----------------------------------------
		int pMode = REPORT_ETC;
		if (2 < scr.Length) {
			if (scr[2] == 1) {
				pMode = REPORT_PRIZE;
			}
		}
		if (scr[1] < 0) {
			AddReport(REPORTTYPE_OUT, pMode, -scr[1]);
		} else {
			AddReport(REPORTTYPE_IN, pMode, scr[1]);
		}
		if (scr[1] < 0) {
			SubMoney(-scr[1]);
		} else {
			AddMoney(scr[1]);
		}
	} break;
	case SCRIPT_EVENT: { //----------------------------------------
		// コレは無条件で実行。
		frm = ExecEvent(scr[1], args, argi);
	} break;
	case SCRIPT_DIALOG: { //---------------------------------------
		// Extra operands from index 2 on are indexes into the string table. Each entry has the
		// incoming args substituted, and the results are joined with tabs. The joined text then
		// replaces args for the talk form. Example: {kind, who, 5, 7} makes args = table[5] + "\t"
		// + table[7].
		if (scr.Length > 2) {
			String text = String.Empty;
			for (int j = 2; j < scr.Length; j++) {
				if (j != 2) {
					text += "\t";
				}
				String ss = data.EventData.stringTable_[scr[j]];
				text += StringUtil.Replace(ss, args);
			}
			args = text;
		}
		frm = form.SubForm.MakeTalkForm(scr[1], args);
		Push(frm);
	} break;
	case SCRIPT_NEWS: { //-----------------------------------------
		// The notice dialog is pushed before the news form.
		Push(form.SubForm.MakeDialog("ゆけむり通信最新号\nが発行されました"));
		frm = form.SubForm.MakeNews(scr[1], args);
		Push(frm);
	} break;
	case SCRIPT_EVENT_MSG: { //------------------------------------
		// Builds args the same way as the dialog case, but the form text comes from
		// eventMsgs_[scr[1]].
		if (scr.Length > 2) {
			String text = String.Empty;
			for (int j = 2; j < scr.Length; j++) {
				if (j != 2) {
					text += "\t";
				}
				String ss = data.EventData.stringTable_[scr[j]];
				text += StringUtil.Replace(ss, args);
			}
			args = text;
		}
		frm = form.SubForm.MakeEvent(eventMsgs_[scr[1]], args);
		Push(frm);
	} break;
	case SCRIPT_DISCOVER: { //-------------------------------------
		// The quantity defaults to 1 when scr[2] is absent.
		int num = 1;
		if (2 < scr.Length) {
			num = scr[2];
		}
		// Build-category items are not stocked. Instead they add to the owned count of the chip
		// model whose id sits at element 1 of the first row of the item's purchase script.
		if (itemData_[scr[1]].category_ == data.CategoryData.ID_BUILD) {
			int[][] termScript = itemData_[scr[1]].purchaseScript_;
			haveChipModels_[termScript[0][1]] += num;
		} else {
			stock_[scr[1]] += num;
		}
		// The popup appears only when popup is true and scr[3] is either missing or equal to 1.
		if (popup && (3 >= scr.Length || scr[3] == 1)) {
			AddPopupMessage(POPUP_MERCHANT, form.MyFormBase.LT("『<co=000080><0></co>』を<1>個入手",
					itemData_[scr[1]].name_ + "\t" + num));
		}
	} break;
	case SCRIPT_EVENT_EXEC_ITEM: { //-------------------------------------
	} break;
	case SCRIPT_MAKE_CHIP: { //-------------------------------------
		haveChipModels_[scr[1]]++;
		// scr[2] set to anything but 1 suppresses the new-build form and the side effects that
		// come with it.
		if (scr.Length <= 2 || scr[2] == 1) {
			if (chipModels_[scr[1]].state_ == data.ChipModel.STATE_UNFINDED) {
				data.ChipModel cm = chipModels_[scr[1]];
				frm = new form.SubForm(form.SubForm.TYPE_NEW_BUILD);
				frm.chipModel_ = cm;
				Push(frm);
				if (cm.id_ == CHIP_LBATH_MALE) {
					// Snapshots every efficacy rank of this chip model into the system save, one
					// byte per efficacy, in a buffer sized to efficacyData_.
					sysSave_.bins[SYSSAVEB_EFFICACIES_MALE]
							= new byte[efficacyData_.Length];
					for (int j = 0; j < efficacyData_.Length; j++) {
						sysSave_.bins[SYSSAVEB_EFFICACIES_MALE][j] = (byte)cm.efficacies_[j];
					}
					characters_[CHARA_CIMPAN].ChangeState(data.Character.STATE_FINDED);
				}
				if (cm.id_ == CHIP_LBATH_FEMALE) {
					sysSave_.bins[SYSSAVEB_EFFICACIES_FEMALE]
							= new byte[efficacyData_.Length];
					for (int j = 0; j < efficacyData_.Length; j++) {
						sysSave_.bins[SYSSAVEB_EFFICACIES_FEMALE][j] = (byte)cm.efficacies_[j];
					}
				}
				if (cm.id_ == CHIP_VIP_ROOM) {
					sysSave_.ints[SYSSAVEI_VIPROOM] = 1;
					characters_[CHARA_BRIRILIN].ChangeState(data.Character.STATE_FINDED);
				}
			}
		}
		chipModels_[scr[1]].ChangeState(data.ChipModel.STATE_FINDED);
	} break;
	case SCRIPT_WAIT: { //-------------------------------------
		frm = form.SubForm.MakeWait(scr[1]);
		Push(frm);
	} break;
	case SCRIPT_ON_FLAG: { //--------------------------------------
		// The operand is ORed in as a bit mask, so one command can set several flag bits at once.
		save_.ints[SAVEI_FLAG] |= scr[1];
	} break;
	case SCRIPT_OFF_FLAG: { //-------------------------------------
		save_.ints[SAVEI_FLAG] = BitUtil.Off(save_.ints[SAVEI_FLAG], scr[1]);
	} break;
	case SCRIPT_FIND_CUSTOMER: { //-------------------------------------
		// Only characters that are still unfound are collected. Already-found ids are neither
		// changed nor listed, and if none qualify no form is created.
		java.util.Vector v = new java.util.Vector();
		for (int i = 1; i < scr.Length; i++) {
			if (characters_[scr[i]].state_
					== data.Character.STATE_UNFINDED) {
				v.AddElement(new java.lang.JInteger(scr[i]));
			}
		}
		for (int i = 0; i < v.Size(); i++) {
			int value = ((java.lang.JInteger)v.ElementAt(i)).IntValue();
			characters_[value].ChangeState(data.Character.STATE_FINDED);
		}
		if (v.Size() > 0) {
			frm = new form.SubForm(form.SubForm.TYPE_NEW_CUSTOMER);
			frm.list1_ = new int[v.Size()];
			for (int i = 0; i < frm.list1_.Length; i++) {
				frm.list1_[i] = ((java.lang.JInteger)v.ElementAt(i)).IntValue();
			}
			// f becomes true when the enclosing script is, by reference, the success script of an
			// invite-type invest. The new-customer form then gets arg1_ = 1.
			bool f = false;
			// 投資の招待によるお客様かな？
			if (script != null) {
				for (int i = 0;
						i < investData_.Length && !f;
						i++) {
					if (investData_[i].type_ != data.InvestData.TYPE_INVITE) {
						continue;
					}
					if (investData_[i].successScript_ == script) {
						f = true;
					}
				}
			}
			if (f) {
				frm.arg1_ = 1;
			}
			Push(frm);
		}
	} break;
	case SCRIPT_ADD_NO: { //---------------------------------------
		// An item whose saleNum_ is -1 keeps that value. Either way, an unfound item is marked
		// found afterwards.
		if (2 < scr.Length && itemData_[scr[1]].saleNum_ != -1) {
			itemData_[scr[1]].saleNum_ += scr[2];
		}
		if (itemData_[scr[1]].state_ == data.ItemData.STATE_UNFINDED) {
			SetFindItem(scr[1], popup);
		}
	} break;
	case SCRIPT_PURCHASE_LIFE: { //---------------------------------
		// ライフ:scr[1] 商品種類:scr[2]
		frmGame_.PurchaseLot(scr[1], scr[2]);
	} break;
	case SCRIPT_CHANGE_LIFE_VALUE: { //-----------------------------
	} break;
	case SCRIPT_FIND_INVEST: { //----------------------------------
		SetFindInvest(scr[1], popup);
	} break;
	case SCRIPT_FIND_EFFICACY: { //---------------------------------------
		SetFindEfficacy(scr[1], popup);
	} break;
	case SCRIPT_CHANGE_EFFICACY: { //---------------------------------------
		// The efficacy is revealed if it is unfound. Then scr[2] is added to that efficacy on
		// every non-null chip model, passed through ClampMax with RANK_MAX.
		if (efficacyData_[scr[1]].state_ == data.EfficacyData.STATE_UNFINDED) {
			SetFindEfficacy(scr[1], popup);
		}
		for (int i = 0; i < chipModels_.Length; i++) {
			if (chipModels_[i] != null) {
				chipModels_[i].efficacies_[scr[1]] = ClampMax(
					chipModels_[i].efficacies_[scr[1]] + scr[2],
					data.EfficacyData.RANK_MAX);
			}
		}
	} break;
	case SCRIPT_FIND_GUIDEBOOK: { //---------------------------------------
		guideBookData_[scr[1]].ChangeState(data.GuideBookData.STATE_FINDED);
	} break;
	case SCRIPT_ENTRY_GUIDEBOOK: { //----------------------------------
		// Unless the target guidebook is special, every other entered, non-special guidebook loses
		// its entry and has reEntryCount_ reset. Special guidebooks are never displaced here.
		if (!guideBookData_[scr[1]].Check(data.GuideBookData.FLAG_SPECIAL)) {
			for (int i = 0; i < guideBookData_.Length; i++) {
				data.GuideBookData guide
						= guideBookData_[i];
				if (i == scr[1]) {
					continue;
				}
				if (guide.entry_ == false) {
					continue;
				}
				if (guide.Check(data.GuideBookData.FLAG_SPECIAL)) {
					continue;
				}
				guide.entry_ = false;
				guide.reEntryCount_ = 0;
			}
		}
		guideBookData_[scr[1]].Entry();
	} break;
	case SCRIPT_ADD_POPULARITY:
	case SCRIPT_CHANGE_ARRIVAL_MONEY: {
		// scr[1] selects customers by thousands band, comparing scr[1] % 1000 with a field: below
		// 1000 the id, below 2000 the zone, below 3000 the age, below 4000 the gender, below 5000
		// the income. Values of 5000 or more match nobody. Only found normal customers are
		// considered. Example: 2030 selects found customers with age_ 30.
		java.util.Vector v = new java.util.Vector();
		for (int i = 0; i < characters_.Length; i++) {
			data.Character cha = characters_[i];
			if (cha.CheckNormalCustomer() == false) {
				continue;
			}
			if (cha.state_ == data.Character.STATE_UNFINDED) {
				continue;
			}
			if (scr[1] < 1000) {
				if (cha.id_ == scr[1] % 1000) {
					v.AddElement(cha);
				}
			} else if (scr[1] < 2000) {
				if (cha.customerZone_ == scr[1] % 1000) {
					v.AddElement(cha);
				}
			} else if (scr[1] < 3000) {
				if (cha.age_ == scr[1] % 1000) {
					v.AddElement(cha);
				}
			} else if (scr[1] < 4000) {
				if (cha.gender_ == scr[1] % 1000) {
					v.AddElement(cha);
				}
			} else if (scr[1] < 5000) {
				if (cha.income_ == scr[1] % 1000) {
					v.AddElement(cha);
				}
			}
		}
		for (int i = 0; i < v.Size(); i++) {
			data.Character cha = (data.Character)v.ElementAt(i);
			// Matches are collected first and changed in a second pass, and the same selection
			// serves both command kinds.
			if (type == SCRIPT_ADD_POPULARITY) {
				cha.popularity_ = ClampMax(cha.popularity_ + scr[2],
						data.Character.POPULARITY_MAX);
			}
			if (type == SCRIPT_CHANGE_ARRIVAL_MONEY) {
				// Adds firstMoney_ * scr[2] / ZLOW to the current money. Integer division then
				// multiplication by MONEY_MINIMUM_FIG truncates the result to a multiple of that
				// step.
				cha.money_ = (cha.money_ + cha.firstMoney_ * scr[2] / ZLOW) / MONEY_MINIMUM_FIG * MONEY_MINIMUM_FIG;
			}
		}
	} break;
	case SCRIPT_ADD_LODGING_BOOM: { //-------------------------------------
		save_.ints[SAVEI_LODGING_BOOM] += scr[1];
	} break;
	case SCRIPT_ADD_SAMEDAY_BOOM: { //-------------------------------------
		// Raising the same-day boom also resets its wait counter to 0.
		save_.ints[SAVEI_SAMEDAY_BOOM] += scr[1];
		save_.ints[SAVEI_SAMEDAY_BOOM_WAIT] = 0;
	} break;
	case SCRIPT_ADD_EQUIP_LODGING: // 処理継続
	case SCRIPT_ADD_EQUIPED_LODGING_CERTAIN: {
		// Each operand is appended to SAVES_LODGING as "flag&id", with commas between entries. The
		// flag is 0 for the plain command and 1 for the certain one. Example: an empty string plus
		// ids 4 and 9 gives "0&4,0&9".
		for (int i = 1; i < scr.Length; i++) {
			if (java.lang.StringEx.Length(save_.strs[SAVES_LODGING]) > 0) {
				save_.strs[SAVES_LODGING] += ",";
			}
			if (type == SCRIPT_ADD_EQUIP_LODGING) {
				save_.strs[SAVES_LODGING] += "0&" + scr[i];
			} else {
				save_.strs[SAVES_LODGING] += "1&" + scr[i];
			}
		}
	} break;
	case SCRIPT_CHANGE_CHIP_MODEL: { //-------------------------------------
		data.ChipModel model = chipModels_[scr[1]];
		// scr[2] selects what scr[3] adjusts. 0 means bonus earnings and 1 means bonus
		// satisfaction, both floored at 0. Values below 1000 mean the zone affinity at that index,
		// clamped to 0..AFFINITY_MAX. Values 1000..1999 mean the efficacy at scr[2] - 1000,
		// clamped to 0..RANK_MAX. Anything else changes nothing.
		if (scr[2] == 0) {
			model.bonusEarnings_ = ClampMin(model.bonusEarnings_ + scr[3], 0);
		} else if (scr[2] == 1) {
			model.bonusSatisfaction_ = ClampMin(model.bonusSatisfaction_ + scr[3], 0);
		} else if (scr[2] < 1000) {
			model.customerZoneAffinity_[scr[2] % 1000] = Clamp(
				model.customerZoneAffinity_[scr[2] % 1000] + scr[3],
				0, data.ChipModel.AFFINITY_MAX);
		} else if (scr[2] < 2000) {
			model.efficacies_[scr[2] % 1000] = Clamp(
				model.efficacies_[scr[2] % 1000] + scr[3],
				0, data.EfficacyData.RANK_MAX);
		}
	} break;
	case SCRIPT_ADD_ARRIVAL_MAX: { //-------------------------------------
		save_.ints[SAVEI_ARRIVAL_MAX] += scr[1];
	} break;
	case SCRIPT_ADD_ARRIVAL_SPEED: { //-------------------------------------
		save_.ints[SAVEI_ARRIVAL_SPEED] += scr[1];
	} break;
	case SCRIPT_ADD_POPULARITY_GUIDEBOOK: {
		// Only mode 0 does anything. scr[2] is the guidebook index whose voting ratios are ranked.
		if (scr[1] == 0) {
			int guid = scr[2];
			int[] charaSort = new int[characters_.Length];
			for (int i = 0; i < charaSort.Length; i++) {
				charaSort[i] = i;
			}
			// ソート
			for (int i = 0; i < charaSort.Length - 1; i++) {
				// This is a bubble pass that moves higher ratios toward the front. It swaps only
				// on a strict less-than, so characters with equal ratios keep index order.
				for (int j = charaSort.Length - 1; j > i; j--) {
					if (characters_[charaSort[j - 1]].guideVotingRatio_[guid]
								< characters_[charaSort[j]].guideVotingRatio_[guid]) {
						int temp = charaSort[j];
						charaSort[j] = charaSort[j - 1];
						charaSort[j - 1] = temp;
					}
				}
			}

			java.util.Vector v = new java.util.Vector();
			for (int i = 0; i < charaSort.Length; i++) {
				data.Character cha
						= characters_[charaSort[i]];
				if (!cha.CheckNormalCustomer()
						|| cha.state_ == data.Character.STATE_UNFINDED) {
					continue;
				}
				// The list is sorted descending, so the first ratio below 50 ends the search. At
				// most three found normal customers are named.
				if (cha.guideVotingRatio_[guid] < 50) {
					break;
				}
				v.AddElement(new java.lang.JInteger(cha.id_));
				if (v.Size() >= 3) {
					break;
				}
			}
			// Two talk forms are pushed, a fixed header and then the result text. Neither is
			// returned in frm.
			Push(form.SubForm.MakeTalkForm(CHARA_MINAKO,
					"このガイドブックによく票を入れるのは…", String.Empty));
			String text = String.Empty;
			if (v.Size() == 0) {
				text = "まだデータが揃っていないので不明です。"
						 + "客層が増えれば判明すると思います。";
			} else {
				for (int i = 0; i < v.Size(); i++) {
					if (i != 0) {
						text += form.MyFormBase.LT("と");
					}
					text = text + "<co=0070c0>"
							+ characters_[((java.lang.JInteger)v.ElementAt(i)).IntValue()].name_
							+ "</co>";
				}
				// The closing phrase changes depending on whether the three-name limit was
				// reached.
				if (v.Size() == 3) {
					text += form.MyFormBase.LT("の方々です。");
				} else {
					text += form.MyFormBase.LT("と他にまだ見ぬ誰かがいそうです。");
				}
			}
			Push(form.SubForm.MakeTalkForm(
					CHARA_MINAKO, text, String.Empty));
		}
	} break;
	}
	// Holds the last form assigned by the command. It is null for kinds that only change state and
	// for the guidebook case.
	return frm;
}

public bool CheckTermScript(int[][] terms) {
	// Rows are ANDed and evaluation stops at the first failing row. An empty array yields true.
	bool ok = true;
	for (int i = 0; i < terms.Length; i++) {
		ok = CheckTermScript(terms[i]);
		if (!ok) {
			break;
		}
	}
	return ok;
}

public bool CheckTermScript(int[] terms) {
	// Row layout: [0] is 1 to negate, [1] is the term kind, then the kind's operands are consumed
	// through i. What remains is an optional minimum at i and maximum at i + 1, tested against
	// value. Example: {0, TERM_MONTH, 3, 5} passes when the one-based month is 3 to 5, and {0,
	// TERM_MONTH, 3} only needs month ≥ 3.
	long value = 0;
	value = 0;
	data.Character ch;
	int[] object_ = terms;
	int item = object_[1];
	int i = 2;
	bool answer = true;
	switch (item) {
	case TERM_NONE: { //-------------------------------------
		// This is false before negation, so {1, TERM_NONE} passes.
		answer = false;
	} break;
	case TERM_LIFE: { //-------------------------------------
		value = save_.lngs[SAVEL_MONEY];
	} break;
	case TERM_EVENT: { //-------------------------------------
		answer = CheckAlreadyEvent(object_[i++]);
	} break;
	case TERM_YEAR: { //-------------------------------------
		// The stored year, month and week are zero-based, so 1 is added to compare one-based
		// values.
		value = save_.ints[SAVEI_YEAR] + 1;
	} break;
	case TERM_MONTH: { //-------------------------------------
		value = save_.ints[SAVEI_MONTH] + 1;
	} break;
	case TERM_WEEK: { //-------------------------------------
		value = save_.ints[SAVEI_WEEK] + 1;
	} break;
	case TERM_DAY: { //-------------------------------------
		value = save_.ints[SAVEI_TIME] / 3600 + 1;
	} break;
	case TERM_FIND_ITEM: { //-------------------------------------
		answer = itemData_[object_[i++]].state_ == data.ItemData.STATE_FINDED;
	} break;
	case TERM_FIND_BUILD: { //-------------------------------------
		answer = chipModels_[object_[i++]].state_ == data.ChipModel.STATE_FINDED;
	} break;
	case TERM_ALL_SENIORITY: { //-------------------------------------
		value = 12;
	} break;
	case TERM_POPULARITY_SUM: { //-------------------------------------
	} break;
	case TERM_COMPLETE_INVEST: { //-------------------------------------
		answer = investData_[object_[i++]].state_ == data.InvestData.STATE_COMPLETE;
	} break;
	case TERM_POPULARITY_SUM_1: { //-------------------------------------
		for (int i2 = 0; i2 < characters_.Length; i2++) {
			ch = characters_[i2];
			value += ch.popularity_;
		}
	} break;
	case TERM_POPULARITY_1: { //-------------------------------------
		ch = characters_[object_[i++]];
		value += ch.popularity_;
	} break;
	case TERM_POPULARITY_2: { //-------------------------------------
		ch = characters_[object_[i++]];
	} break;
	case TERM_HOTEL_SABISHII_LEVEL: {
		value = 0;
	} break;
	case TERM_WAIT_FIG: { //-------------------------------------
	} break;
	case TERM_LODGING_COUNT: { //-------------------------------------
		ch = characters_[object_[i++]];
		value = ch.lodgingCount_;
	} break;
	case TERM_BUILD_USE_COUNT: {
		value = chipModels_[object_[i++]].useNum_;
	} break;
	case TERM_HAVE_NUM_ITEM: { //-------------------------------------
		int num = itemData_[object_[i++]].buyNum_;
		// With range operands left, the bought count is tested against the range. With none, the
		// row passes whenever the count is above 0.
		if (i < object_.Length) {
			value = num;
		} else {
			answer = num > 0;
		}
	} break;
	case TERM_FIND_CUSTOMER: { //-------------------------------------
		answer = characters_[object_[i++]].state_
				== data.Character.STATE_FINDED;
	} break;
	case TERM_GUIDEBOOK_RANKING: { //-------------------------------------
		value = guideBookData_[object_[i++]].ranking_;
	} break;
	case TERM_HUMANS: { //-------------------------------------
		int id = object_[i++];
		int num = 0;
		// Counts occupied customer slots (-1 marks an empty slot) whose character matches the same
		// thousands-band selector as ExecuteScript. Selectors of 4000 and above count nothing.
		for (int j = 0; j < customerSlot_.Length; j++) {
			if (customerSlot_[j] == -1) {
				continue;
			}
			bool cntAdd = false;
			data.Character cha
					= characters_[customerSlot_[j]];
			if (id < 1000) {
				cntAdd = cha.id_ == id % 1000;
			} else if (id < 2000) {
				cntAdd = cha.customerZone_ == id % 1000;
			} else if (id < 3000) {
				cntAdd = cha.age_ == id % 1000;
			} else if (id < 4000) {
				cntAdd = cha.gender_ == id % 1000;
			}
			if (cntAdd) {
				num++;
			}
		}
		// An optional operand is a minimum head count, defaulting to 1. Because it is consumed
		// here, the range check below only uses operands after it.
		if (i < object_.Length) {
			answer = object_[i++] <= num;
		} else {
			answer = 1 <= num;
		}
	} break;
	case TERM_EFFICACY_RANK: { //-------------------------------------
		data.EfficacyData ed = efficacyData_[object_[i++]];
		// With more operands, the rank comes from the building under scriptArgMapChip_ and is
		// range-tested. Otherwise the row only checks that the efficacy has been found.
		if (i < object_.Length) {
			game.Building build = scriptArgMapChip_.GetBuilding(true);
			value = build.efficacies_[ed.id_];
		} else {
			answer = ed.state_ == data.EfficacyData.STATE_FINDED;
		}
	} break;
	case TERM_CHIP_USE_COUNT: { //-------------------------------------
		value = scriptArgMapChip_.GetModel().itemUseNum_[object_[i++]];
	} break;
	case TERM_GUIDEBOOK_FIND: { //---------------------------------------
		answer = guideBookData_[object_[i++]].state_ == data.GuideBookData.STATE_FINDED;
	} break;
	case TERM_GUIDEBOOK_ENTRY: { //---------------------------------------
		answer = guideBookData_[object_[i++]].entry_;
	} break;
	case TERM_POPULARITY_M: { //-------------------------------------
		int id = object_[i++];
		// Ids below 1000 read one character's popularity, which counts only once the character is
		// found and stays 0 otherwise. Larger ids sum popularity over found normal customers by
		// zone, age or gender band, and ids of 4000 and above give 0.
		if (id < 1000) { // お客様
			ch = characters_[id];
			if (ch.state_ == data.Character.STATE_FINDED) {
				value = ch.popularity_;
			}
		} else {
			int id2 = id % 1000;
			for (int i3 = 0; i3 < characters_.Length; i3++) {
				ch = characters_[i3];
				if (ch.CheckNormalCustomer() == false
						|| ch.state_ == data.Character.STATE_UNFINDED) {
					continue;
				}
				if (id < 2000) {
					if (ch.customerZone_ == id2) {
						value += ch.popularity_;
					}
				} else if (id < 3000) {
					if (ch.age_ == id2) {
						value += ch.popularity_;
					}
				} else if (id < 4000) {
					if (ch.gender_ == id2) {
						value += ch.popularity_;
					}
				}
			}
		}
	} break;
	case TERM_HOTEL_POPULARITY: { //------------------------------------
		value = GetHotelPopularity();
	} break;
	case TERM_SCRIPT_ARG_VISIT_MONEY: { //--------------
		if (bririlin.common.cfg.Config.DEBUG) {
			bririlin.unity.util.Log.Info("この機能は使えないよ", null);
		}
		// -1 means no visit value is set. The method returns false directly, so the negate flag in
		// element 0 is not applied to this outcome.
		if (scriptArgVisitMoney_ == -1) {
			return false;
		}
		value = scriptArgVisitMoney_;
	} break;
	case TERM_SCRIPT_ARG_VISIT_ATTENTIV: {
		if (scriptArgVisitSatisfaction_ == -1) {
			return false;
		}
		value = scriptArgVisitSatisfaction_;
	} break;
	case TERM_MAP_CHIP_NUM: {
		value = map_.modelTable_[object_[i++]].Size();
	} break;
	case TERM_RANDOM: {
		answer = Random(ZLOW) < object_[i++];
	} break;
	case TERM_SCRIPT_ARG_ESTIMATION: {
		value = scriptArgEstimation_;
	} break;
	case TERM_QUEST: {
	} break;
	}
	// Kinds that set answer directly still face the range check when operands remain. Kinds that
	// leave value untouched compare 0 against the range.
	if (answer && i < object_.Length) {
		answer = object_[i] <= value && (object_.Length <= i + 1 || value <= object_[i + 1]);
	}
	// Negation comes after the range check, so it inverts the whole row result.
	if (object_[0] == 1) {
		answer = !answer;
	}
	if (!answer) {
		return false;
	}
	return true;
}

// 遅延イベント実行に必要なID
public int GetDelayId(int[][] script) {
	// Finds the owning record by reference identity, not by contents, and returns a band base plus
	// the index. Events use 0, item exec 1000, item purchase 2000, invest find through failure
	// 3000 to 7000, efficacy 8000, guidebook trophy and hint 9000 and 10000, and characters 11000.
	// The first match in this order wins, and -1 means no owner. Example:
	// investData_[4].successScript_ gives 6004.
	for (int i = 0; i < eventData_.Length; i++) {
		if (eventData_[i] != null) {
			if (script == eventData_[i].execsScript_) {
				return 0 + i;
			}
		}
	}
	for (int i = 0; i < itemData_.Length; i++) {
		if (itemData_[i] == null) {
			continue;
		}
		if (script == itemData_[i].execsScript_) {
			return 1000 + i;
		}
		if (script == itemData_[i].purchaseScript_) {
			return 2000 + i;
		}
	}
	for (int i = 0; i < investData_.Length; i++) {
		if (investData_[i] == null) {
			continue;
		}
		if (script == investData_[i].findScript_) {
			return 3000 + i;
		}
		if (script == investData_[i].investScript_) {
			return 4000 + i;
		}
		if (script == investData_[i].finishScript_) {
			return 5000 + i;
		}
		if (script == investData_[i].successScript_) {
			return 6000 + i;
		}
		if (script == investData_[i].failureScript_) {
			return 7000 + i;
		}
	}
	for (int i = 0; i < efficacyData_.Length; i++) {
		if (script == efficacyData_[i].findScript_) {
			return 8000 + i;
		}
	}
	for (int i = 0; i < guideBookData_.Length; i++) {
		if (script == guideBookData_[i].trophyScript_) {
			return 9000 + i;
		}
		if (script == guideBookData_[i].hintScript_) {
			return 10000 + i;
		}
	}
	for (int i = 0; i < characters_.Length; i++) {
		if (script == characters_[i].specialExecScript_) {
			return 11000 + i;
		}
	}
	if (bririlin.common.cfg.Config.PRINT) {
		bririlin.unity.util.Log.Info("getDelayId:-1", null);
	}
	return -1;
}

// 遅延イベント実行に必要なID
public int[][] GetDelayScript(int delayId) {
	// This inverts GetDelayId. The index is delayId % 1000 and ascending band checks pick the
	// table, so 6004 returns investData_[4].successScript_. The round trip holds only while
	// indexes stay below 1000, and ids of 12000 or more return null.
	int id = delayId % 1000;
	if (delayId < 1000) {
		return eventData_[id].execsScript_;
	}
	if (delayId < 2000) {
		return itemData_[id].execsScript_;
	}
	if (delayId < 3000) {
		return itemData_[id].purchaseScript_;
	}
	if (delayId < 4000) {
		return investData_[id].findScript_;
	}
	if (delayId < 5000) {
		return investData_[id].investScript_;
	}
	if (delayId < 6000) {
		return investData_[id].finishScript_;
	}
	if (delayId < 7000) {
		return investData_[id].successScript_;
	}
	if (delayId < 8000) {
		return investData_[id].failureScript_;
	}
	if (delayId < 9000) {
		return efficacyData_[id].findScript_;
	}
	if (delayId < 10000) {
		return guideBookData_[id].trophyScript_;
	}
	if (delayId < 11000) {
		return guideBookData_[id].hintScript_;
	}
	if (delayId < 12000) {
		return characters_[id].specialExecScript_;
	}
	return null;
}

public bool Push(bririlin.unity.form.FormBase form) {
	// The form is pushed above whatever form is current, and the form manager's result is
	// returned.
	form.FormManager fm = global::form.FormManager.GetInstance();
	return fm.Push(fm.GetCurrentForm(), form);
}

public void AddEffectSurplus(int x, int y, int value) {
	// Effect records are {kind, x, y, value, age}, plus a character id for the character-bound
	// kinds. Age at index 4 starts at 0 and is advanced by UpdateEffect.
	effect_.AddElement(new int[]{EFF_SURPLUS, x, y, value, 0});
}

public void AddEffectSatisfactionUp(int x, int y, int value) {
	effect_.AddElement(new int[]{EFF_SATISFACTION_UP, x, y, value, 0});
}

public void AddEffectSatisfactionDown(int x, int y, int value) {
	effect_.AddElement(new int[]{EFF_SATISFACTION_DOWN, x, y, value, 0});
}

public void AddEffectEstimationUp(int value, int chara) {
	effect_.AddElement(new int[]{EFF_ESTIMATION_UP, 0, 0, value, 0, chara});
}
	
public void AddEffectEstimationDown(int value, int chara) {
	effect_.AddElement(new int[]{EFF_ESTIMATION_DOWN, 0, 0, value, 0, chara});
}
	
public void AddEffectPopularityUp(int value, int chara) {
	effect_.AddElement(new int[]{EFF_POPULARITY_UP, 0, 0, value, 0, chara});
}
	
public void AddEffectPopularityDown(int value, int chara) {
	effect_.AddElement(new int[]{EFF_POPULARITY_DOWN, 0, 0, value, 0, chara});
}
	
public void AddEffectPRPoint(int x, int y, int value) {
	effect_.AddElement(new int[]{EFF_PR, x, y, value, 0});
}

public void AddEffectLevelUp(int x, int y, int wait, int chara) {
	// Age starts at -wait, and DrawEffect skips level-up records with negative age, so the icon
	// appears only after wait updates.
	effect_.AddElement(new int[]{EFF_LEVELUP, x, y, 0, -wait, chara});
}

public void DrawEffect(Graphics g, int camX, int camY) {
	for (int i = 0; i < effect_.Size(); i++) {
		int[] item = (int[])effect_.ElementAt(i);
		if (item[0] == EFF_SURPLUS) {
			int value = item[3];
			// With currency setting 1, the surplus amount is divided by ZLOW before drawing.
			if (sysSave_.ints[SYSSAVEI_CURRENCY] == 1) {
				value /= ZLOW;
			}
			int x = item[1] - camX;
			int y = item[2] - Graph.Easing(2,
					10, 4, item[4], ZLOW) - 2 - camY;
			DrawMoney(g, x, y, value, 2);
		} else if (item[0] == EFF_SATISFACTION_UP) {
			// The offset ((age - 10)^2 - ZLOW) / 10 - 10 is symmetric around age 10 and smallest
			// there, so the icon moves one way until age 10 and then back.
			int y = item[2] + ((item[4] - 10) * (item[4] - 10)
					- ZLOW) / 10 - 10;
			resCom_.DrawSeb(g,
					item[1] - 10 - camX, y - camY,
					RESCOM_SEB_SMILE, 0);
			DrawNumImage(g, RESCOM_SEB_NUM11, item[3],
					item[1] + 4 - camX, y - camY + 4);
		} else if (item[0] == EFF_SATISFACTION_DOWN) {
			int y = item[2] + ((item[4] - 10) * (item[4] - 10)
					- ZLOW) / 10 - 10;
			resCom_.DrawSeb(g,
					item[1] - 10 - camX, y - camY,
					RESCOM_SEB_SMILE, 1);
			DrawNumImage(g, RESCOM_SEB_NUM11, item[3],
					item[1] + 4 - camX, y - camY + 4);
		} else if (item[0] == EFF_PR) {
			int y = item[2] + ((item[4] - 10) * (item[4] - 10)
					- ZLOW) / 10 - 10;
			resCom_.DrawSeb(g, item[1] - camX, y - camY,
					RESCOM_SEB_SMILE, 0);
		} else if (item[0] == EFF_LEVELUP) {
			if (item[4] >= 0) {
				// A level-up icon is drawn only while SearchHumanId still finds the character.
				game.Human ch = SearchHumanId(item[5]);
				if (ch != null) {
					int y = item[2] + ((item[4] - 10)
							* (item[4] - 10) - ZLOW) / 10 - 10;
					resCom_.DrawSeb(g, item[1] - camX, y - camY,
							RESCOM_SEB_LEVELUP, 0);
				}
			}
		}
	}
}

public void DrawMoney(Graphics g, int x, int y, int value) {
	// Uses anchor 0x11 and the NUM13 digit set, and shows the currency mark.
	DrawMoney(g, x, y, value, 0x11, RESCOM_SEB_NUM13);
}

public int DrawMoney(Graphics g, int x, int y, int value, int anchor) {
	return DrawMoney(g, x, y, value, anchor, RESCOM_SEB_NUM13);
}

public int DrawMoney(Graphics g, int x, int y,
		int value, int anchor, int seb) {
	return DrawMoney(g, x, y, value, anchor, seb, true);
}

public int DrawMoney(Graphics g, int x, int y,
		int value, int anchor, int seb, bool yenMark) {
	// For positive NUM13 amounts, omit becomes the last step i (0..6) at which value stays
	// divisible by ZLOW times 10^i. Checking stops at the first step that does not divide, and -1
	// means no abbreviation.
	int omit = -1;
	if (value > 0 && seb == RESCOM_SEB_NUM13) {
		int fig = ZLOW;
		for (int i = 0; i < 7; i++) {
			if (value % fig == 0) {
				omit = i;
			} else {
				break;
			}
			fig *= 10;
		}
	}
	int omitWidth = 0;
	if (omit != -1) {
		// The count covers the dropped trailing digits (omit + 2) plus one comma for each three of
		// them. Example: omit 1 removes 3 digits and 1 comma, 4 characters in all, and a suffix
		// frame is drawn instead.
		omitWidth = omit + 2 + (omit + 2) / 3;
	}
	int sx = 0;
	if (yenMark) {
		sx = 9;
	}
	int num = 0;
	int len = 0;
	int buf = value;
	// Character codes are built least-significant first, with 48 + digit for digits and 44 for a
	// comma before every fourth digit, then reversed into drawMoney_tmp2. A value of 0 yields no
	// digits.
	while (buf != 0) {
		if (num > 0 && num % 3 == 0) {
			drawMoney_tmp1[len++] = 44; // ,
		}
		drawMoney_tmp1[len] = 48 + buf % 10;
		buf /= 10;
		num++;
		len++;
	}
	for (int i = 0; i < len; i++) {
		drawMoney_tmp2[i] = drawMoney_tmp1[len - i - 1];
	}
	// The width is 8 per digit plus 9 for the mark. Example: 1234567 with the mark gives 65, and
	// anchor 2 moves x left by 32.
	sx += num * 8;
	// The anchor bits form an else-if chain. 2 centers and 4 right-aligns horizontally. 0x20 and
	// 0x40 raise y by 5 or 10, but only when no horizontal bit is set.
	if ((anchor & 2) != 0) {
		x -= sx / 2;
	} else if ((anchor & 4) != 0) {
		x -= sx;
	} else if ((anchor & 0x20) != 0) {
		y -= 5;
	} else if ((anchor & 0x40) != 0) {
		y -= 10;
	}
	if (StringUtil.Equals(Language.GetLanguageCode(), "ja-JP") == false
			&& StringUtil.Equals(Language.GetLanguageCode(), "en-US") == false
			&& ((anchor & 2) != 0)) {
		x -= 10;
	}
	len -= omitWidth;
	if (yenMark) {
		if (StringUtil.Equals(Language.GetLanguageCode(), "ja-JP") == false
				&& StringUtil.Equals(Language.GetLanguageCode(), "en-US") == false) {
			// For languages other than ja-JP and en-US, the mark frame is drawn after the digit
			// area. Otherwise it is drawn in front, with the frame chosen by the currency setting.
			// The digits always start 11 pixels further right.
			resCom_.seb[RESCOM_SEB_NUM13].DrawFrame(g,
					x + sx + 3, y, resCom_.img, 13, -1);
		} else if (sysSave_.ints[SYSSAVEI_CURRENCY] == 0) {
			resCom_.seb[RESCOM_SEB_NUM13].DrawFrame(g,
					x, y, resCom_.img, 11, -1);
		} else {
			resCom_.seb[RESCOM_SEB_NUM13].DrawFrame(g,
					x, y, resCom_.img, 12, -1);
		}
		x += 11;
	}
	int ax = x;
	bool d = false;
	for (int i = 0; i < len; i++) {
		char p = (char)drawMoney_tmp2[i];
		// Commas take no space of their own. The next digit overlays separator frame 10 two pixels
		// to its left.
		if (p == ',') {
			d = true;
		} else {
			resCom_.seb[seb].DrawFrame(g,
					x, y, resCom_.img, p - 48, -1);
			if (d) {
				resCom_.seb[seb].DrawFrame(g,
						x - 2, y, resCom_.img, 10, -1);
				d = false;
			}
			x += 8;
		}
	}
	if (omit != -1) {
		resCom_.seb[RESCOM_SEB_NUM13_OPT].DrawFrame(g,
				x, y, resCom_.img, omit, -1);
	}
	// Returns the x where the digits begin, which is after the mark.
	return ax;
}

public void UpdateEffect() {
	// The loop runs backwards, so removing records does not skip the next one. Level-up records
	// are dropped when age reaches 20 and the others once it exceeds 20, so a delayed level-up
	// lasts wait + 20 updates.
	for (int i = effect_.Size() - 1; i >= 0; i--) {
		int[] item = (int[])effect_.ElementAt(i);
		item[4]++;
		if (item[0] == EFF_LEVELUP && item[4] >= 20) {
			effect_.RemoveElementAt(i);
		} else if (item[4] > 20) {
			effect_.RemoveElementAt(i);
		}
	}
}

public void SerializeHumans(java.io.OutputStream os, java.util.Vector humans) {
	// Writes -1 for a null list and otherwise the count followed by each Human in order, so null
	// and empty lists stay distinguishable.
	if (humans == null) {
		StreamUtil.WriteInt(os, -1);
	} else {
		StreamUtil.WriteInt(os, humans.Size());
		for (int i = 0; i < humans.Size(); i++) {
			game.Human c = (game.Human)humans.ElementAt(i);
			c.Serialize(os);
		}
	}
}

}
}
