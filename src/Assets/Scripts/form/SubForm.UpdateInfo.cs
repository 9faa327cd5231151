/*
 * Runs one frame of input and state changes for whichever SubForm screen type is active, with one
 * branch per value of type_. Each branch reads pad keys through canvas_ and soft labels through
 * apdat_, moves selection, page or scroll fields, changes shared game data held in apdat_, and
 * ends by returning what Push or Pop returns, or true. A child form that must report back is
 * stored in dialog_ before it is pushed. On a later frame the parent reads the child's result_,
 * dialogId_ or chara_ and then clears dialog_. Several list screens clear new_ on entries whose
 * list2_ value is positive as they close.
 */
using System;
using bririlin.unity.graph;
using bririlin.unity.util;
using main;
using UnityEngine;
using game;
using data;

namespace form
{
  public partial class SubForm : MyFormBase
  {
    /// <summary>
    /// The type_ checks form a single if/else chain, so only one branch runs per frame; falling out
    /// of every branch reaches the final return true.
    /// </summary>
    private bool Update2()
    {
      if (type_ == TYPE_HOTEL_INFO)
      {
        // The stored child is the lodging group list, which sets result_ to 1 only after one of
        // its lodgers was caught on the map, so this screen closes as well and the whole chain of
        // lists unwinds.
        if (dialog_ != null)
        {
          if (dialog_.result_ == 1)
            return Pop();
          dialog_ = null;
        }
        // frame_ cycles 0..19 here.
        frame_ = (frame_ + 1) % 20;
        var pageTmp = page_;
        // Left from page 0 wraps to HOTELINFOPAGE_END-1 and right from the last page wraps to 0.
        if (canvas_.CheckKeyRepeat(PAD_LEFT))
          page_ = (page_ - 1 + HOTELINFOPAGE_END) % HOTELINFOPAGE_END;
        else if (canvas_.CheckKeyRepeat(PAD_RIGHT))
          page_ = (page_ + 1 + HOTELINFOPAGE_END) % HOTELINFOPAGE_END;
        // A page change restarts selection and scrolling, so values from the previous page never
        // index into the new one.
        if (pageTmp != page_)
        {
          select_ = 0;
          scrollValue_ = 0;
        }

        if (page_ == HOTELINFOPAGE_MAIN)
        {
          // The main page has three entries: 0 opens the mood top-10 list, 1 the lodging group
          // list, and 2 the upkeep list. Only entry 1 is kept in dialog_, because its result is
          // checked above.
          var len = 3;
          if (canvas_.CheckKeyRepeat(PAD_UP))
            select_ = (select_ - 1 + len) % len;
          if (canvas_.CheckKeyRepeat(PAD_DOWN))
            select_ = (select_ + 1) % len;
          if (canvas_.CheckKeyPulse(PAD_ENTER))
          {
            if (select_ == 0) return Push(new SubForm(TYPE_MOOD_TOP10));
            if (select_ == 1)
            {
              dialog_ = new SubForm(TYPE_LODGING_GROUP_LIST);
              return Push(dialog_);
            }
            if (select_ == 2) return Push(new SubForm(TYPE_UPKEEP));
          }
        }
        else if (page_ == HOTELINFOPAGE_REPORT)
        {
          ScrollControl(2, 1);
        }
        else if (page_ == HOTELINFOPAGE_LOG)
        {
          // The log scroll upper bound is one row past the log size minus the visible rows. For
          // example, with 10 entries and SHOW_LOG_H equal to 5 it is 6.
          if (canvas_.CheckKeyRepeat(PAD_UP))
            scrollValue_ = AppData.Clamp(scrollValue_-1, 0, apdat_.lodgingLog_.Size()+1-SHOW_LOG_H);
          else if (canvas_.CheckKeyRepeat(PAD_DOWN))
            scrollValue_ = AppData.Clamp(scrollValue_+1, 0, apdat_.lodgingLog_.Size()+1-SHOW_LOG_H);
        }
        if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_CUSTOMER_LIST)
      {
        // The customer target picker sets result_ to 0 only on a confirmed choice. A null chara_
        // means the player chose the empty entry, which stores -1 in the slot.
        if (dialog_ != null)
        {
          if (dialog_.result_ == 0)
          {
            Character chr = dialog_.chara_;
            if (chr != null)
            {
              // If the chosen id already sits in another slot, that slot takes over this slot's
              // previous occupant, so one id is never stored twice. For example, slots [3,-1] with
              // select_ 1 and id 3 chosen become [-1,3].
              var sel1 = AppData.SearchInteger(apdat_.customerSlot_, chr.id_);
              if (sel1 != -1)
                apdat_.customerSlot_[sel1] = apdat_.customerSlot_[select_];
              apdat_.customerSlot_[select_] = chr.id_;
            }
            else
            {
              apdat_.customerSlot_[select_] = -1;
            }
          }
          dialog_ = null;
        }
        frame_ = (frame_ + 1) % 20;
        // Left and right move between customer slots and wrap at both ends.
        if (canvas_.CheckKeyRepeat(PAD_LEFT))
          select_ = (select_ - 1 + apdat_.customerSlot_.Length) % apdat_.customerSlot_.Length;
        if (canvas_.CheckKeyRepeat(PAD_RIGHT))
          select_ = (select_ + 1) % apdat_.customerSlot_.Length;

        if (canvas_.CheckKeyPulse(PAD_ENTER)) {
          // -1 marks an empty slot, so the picker receives a null chara_ for it. Otherwise it
          // receives the slot's current character, which it uses to allow re-picking that same
          // character.
          int id = apdat_.customerSlot_[select_];
          Character chr = null;
          if (id != -1)
            chr = apdat_.characters_[id];

          dialog_ = new SubForm(TYPE_CUSTOMER_TARGET);
          dialog_.chara_ = chr;
          return Push(dialog_);
        }

        if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_CUSTOMER)
      {
        var pageTmp = page_;
        int len = 2;
        // Page switching needs a human. Page 1 reads human_.actionRecord_ directly.
        if (human_ != null)
        {
          if (canvas_.CheckKeyRepeat(PAD_LEFT))
            page_ = (page_ - 1 + len) % len;
          if (canvas_.CheckKeyRepeat(PAD_RIGHT))
            page_ = (page_ + 1) % len;
        }
        // Scroll and selection are reset only when switching onto page 1, not when leaving it.
        if (pageTmp != page_ && page_ == 1)
        {
          select_ = 0;
          scrollValue_ = 0;
        }

        if (page_ == 1)
        {
          // The scroll range covers the action records plus one row, minus the SHOW_ACTREC_H
          // visible rows.
          int size = human_.actionRecord_.Size() + 1;
          if (canvas_.CheckKeyRepeat(PAD_UP))
            scrollValue_ = AppData.Clamp(scrollValue_-1, 0, size-SHOW_ACTREC_H);
          else if (canvas_.CheckKeyRepeat(PAD_DOWN))
            scrollValue_ = AppData.Clamp(scrollValue_+1, 0, size-SHOW_ACTREC_H);
        }
        if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();

        // Both the back label and Enter close this screen.
        if (canvas_.CheckKeyPulse(PAD_ENTER))
          return Pop();
      }
      else if (type_ == TYPE_CUSTOMER_TARGET) {
        // list1_ holds character ids, and -1 is the entry that empties the slot. Left and right
        // only toggle page_ between 0 and 1.
        var finish = false;
        ScrollControl(list1_.Length, SHOW_CUSTOMER_TARGET_H);
        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          // A character already assigned to some slot is refused unless it is the character this
          // slot currently holds.
          if (list1_[select_] != -1)
          {
            var idx = AppData.SearchInteger(apdat_.customerSlot_, list1_[select_]);
            if (chara_ != apdat_.characters_[list1_[select_]] && idx != -1)
              return Push(MakeDialog("既に設定されています"));
          }

          chara_ = null;
          if (list1_[select_] != -1)
            chara_ = apdat_.characters_[list1_[select_]];
          // result_ 0 tells the customer list to apply chara_. The back label finishes without
          // setting result_.
          result_ = 0;
          finish = true;
        } else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
          finish = true;
        } else if (canvas_.CheckKeyRepeat(PAD_LEFT)) {
          page_ = (page_ - 1 + 2) % 2;
        } else if (canvas_.CheckKeyRepeat(PAD_RIGHT)) {
          page_ = (page_ + 1) % 2;
        }
        if (finish) {
          // list1_ and list2_ are parallel arrays, so list2_[i] > 0 marks list1_[i] as newly
          // shown. Those characters lose their new_ flag once the picker closes either way.
          for (var i = 0; i < list2_.Length; i++)
            if (list2_[i] > 0 && list1_[i] != -1)
              apdat_.characters_[list1_[i]].new_ = false;
          return Pop();
        }
      }
      else if (type_ == TYPE_PURCHASE)
      {
        // While the stored child reports result_ 0, this branch stops early every frame and leaves
        // dialog_ set.
        if (dialog_ != null)
        {
          if (dialog_.result_ == 0)
            return true;
          dialog_ = null;
        }

        frame_ = (frame_ + 1) % 20;
        // ary1_ is a vector of boxed item ids, and scrolling is only driven while it has entries.
        if (ary1_.Size() > 0)
          ScrollControl(ary1_.Size(), SHOW_TRADE_H);
        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          if (ary1_.Size() > 0)
          {
            ItemData dat = apdat_.itemData_[((java.lang.JInteger)ary1_.ElementAt(select_)).IntValue()];
            var cost = dat.GetPurchaseCost();
            // Money lives in save_.lngs. The purchase is refused before any state changes if it
            // falls short.
            if (apdat_.save_.lngs[AppData.SAVEL_MONEY] < cost)
              return Push(MakeDialog("お金が足りません"));
            apdat_.SubMoney(cost);
            apdat_.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_PURCHASE, cost);
            // saleNum_ only decreases while positive, so an item that reaches or starts at 0 is
            // treated as sold out below.
            dat.buyNum_ ++;
            if (dat.saleNum_ > 0)
              dat.saleNum_ --;
            // Only ID_ITEM category goods add to stock_. Other categories just count as bought.
            if (dat.category_ == CategoryData.ID_ITEM)
              apdat_.stock_[dat.id_] ++;

            // The total of buyNum_ over every item, including the purchase just made, drives both
            // the price tiers and the event thresholds below.
            var buyNum = 0;
            for (int i = 0; i < apdat_.itemData_.Length; ++i)
              if (apdat_.itemData_[i].buyNum_ > 0)
                buyNum += apdat_.itemData_[i].buyNum_;
            // The per-purchase price raise is multiplied by tier: at least 300 total purchases
            // gives ×6, at least 250 gives ×4, at least 200 gives ×2. For example, a raise of 100
            // at 260 purchases adds 400.
            if (dat.purchaseData_[ItemData.PURCHASE_RAISE] > 0)
            {
              var raise = dat.purchaseData_[ItemData.PURCHASE_RAISE];
              if (buyNum >= 300) raise *= 6;
              else if (buyNum >= 250) raise *= 4;
              else if (buyNum >= 200) raise *= 2;
              // The price is capped at 10000000, then floored to a multiple of MONEY_MINIMUM_FIG
              // by integer division. If that figure were 10, 1234 would become 1230.
              dat.price_ = AppData.ClampMax(dat.price_ + raise, 10000000);
              dat.price_ = dat.price_ / AppData.MONEY_MINIMUM_FIG * AppData.MONEY_MINIMUM_FIG;
            }
            if (dat.saleNum_ == 0)
            {
              // Every copy of a sold-out id is removed. Walking backwards keeps the indexes of
              // entries not yet visited valid.
              for (int i = ary1_.Size()-1; i >= 0; --i)
              {
                var id = ((java.lang.JInteger)ary1_.ElementAt(i)).IntValue();
                if (id == dat.id_)
                  ary1_.RemoveElementAt(i);
              }
            }

            // A non-null form from the purchase script suppresses the follow-up events below,
            // apart from the first investment event.
            SubForm form = apdat_.ExecuteScript(dat.purchaseScript_, true, null, null, 0);
            if (ary1_.Size() != 0)
            {
              // Selection is pulled back inside the shortened list and the scroll position is
              // resynchronised.
              select_ = AppData.ClampMax(select_, ary1_.Size()-1);
              ScrollUpdate(ary1_.Size(), SHOW_TRADE_H);

              // With SAVEI_ARRIVAL_MAX at 0 and at least 55 total purchases, the first investment
              // event fires once. At 1 and at least 150 purchases, the second fires once, and only
              // when the script returned no form. Otherwise a finish event fires when no form was
              // returned.
              if (apdat_.save_.ints[AppData.SAVEI_ARRIVAL_MAX] == 0 && !apdat_.CheckAlreadyEvent(AppData.EVENT_PUMPKIN_INVEST) && buyNum >= 55)
                apdat_.ExecEvent(AppData.EVENT_PUMPKIN_INVEST, null, null);
              else if (apdat_.save_.ints[AppData.SAVEI_ARRIVAL_MAX] == 1 && !apdat_.CheckAlreadyEvent(AppData.EVENT_PUMPKIN_INVEST2) && buyNum >= 150)
              {
                if (form == null)
                  apdat_.ExecEvent(AppData.EVENT_PUMPKIN_INVEST2, null, null);
              } else if (form == null)
                apdat_.ExecEvent(AppData.EVENT_PURCHASE_FINISH, null, null);
            } else
            {
              // An emptied list means the merchant leaves. new_ flags are cleared and the screen
              // closes.
              apdat_.ExecEvent(AppData.EVENT_MERCHANT_OUT, null, null);
              for (int i = 0; i < list2_.Length; ++i)
                if (list2_[i] > 0)
                  apdat_.itemData_[i].new_ = false;
              return Pop();
            }
          }
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
        {
          // Leaving by the back label fires the merchant-out event only if it has not already
          // happened.
          if (!apdat_.CheckAlreadyEvent(AppData.EVENT_MERCHANT_OUT))
            apdat_.ExecEvent(AppData.EVENT_MERCHANT_OUT, null, null);
          for (int i = 0; i < list2_.Length; ++i)
              if (list2_[i] > 0)
                apdat_.itemData_[i].new_ = false;
          return Pop();
        }
      }
      else if (type_ == TYPE_INVEST_LIST)
      {
        frame_ = (frame_ + 1) % 20;
        ScrollControl(list1_.Length, SHOW_INVEST_H);
        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          if (list1_.Length > 0)
          {
            // This counts listed investments that are in development or executing; at most three
            // may run at once.
            var count = 0;
            for (int i = 0; i < list1_.Length; ++i)
            {
              var inv = apdat_.investData_[list1_[i]];
              if (inv.state_ == InvestData.STATE_DEVELOP || inv.state_ == InvestData.STATE_EXECUTE)
                ++count;
            }

            var tmpInfo = apdat_.investData_[list1_[select_]];
            // Only investments in the found state open the detail screen. The detail screen
            // receives list2_ so it can share the new markers.
            if (tmpInfo.state_ == InvestData.STATE_FINDED)
            {
              if (count >= 3)
                return Push(MakeDialog("すでに三つ投資しています"));

              dialog_ = new SubForm(TYPE_INVEST_INFO);
              dialog_.invest_ = apdat_.investData_[list1_[select_]];
              dialog_.list2_ = list2_;
              return Push(dialog_);
            }
          }
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
        {
          // Here list2_ is indexed like investData_ itself, not through list1_.
          for (int i = 0; i < list2_.Length; ++i)
            if (list2_[i] > 0)
              apdat_.investData_[i].new_ = false;
          return Pop();
        }
      }
      else if (type_ == TYPE_GUIDE_BOOK)
      {
        // The score is scaled by 100 into a long. After a 10-frame wait, value1_ is driven by
        // Graph.Easing over end frames. end is 50, halved to 25 below a score of 10, and set to 5
        // at 2 or less.
        var score = guideBook_.score_ * 100L;
        ++ frame_;
        if (prizeState_ == 0 && frame_ >= 10)
        {
          var end = 50L;
          if (score < 10)
            end /= 2;
          if (score <= 2)
            end = 5L;
          var frame = frame_ - 10;
          value1_ = (int)Graph.Easing(0, score, end, frame, 60);
          // The count-up ends when frame_ reaches end+20. For example, a score of 7 gives end 25,
          // so the count-up finishes at frame_ 45.
          if (frame >= end+10)
          {
            prizeState_ = 1;
            frame_ = 0;
            apdat_.PlaySe(AppData.RESSOUND_SND_DENKYU);
            // The explanation flag is written into the save flags, so the explanation is shown
            // only once per save.
            if (!BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_EXPL_GUIDEBOOK))
            {
              guideBookExplain_ = true;
              guideBookExplainFrame_ = 0;
              apdat_.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_EXPL_GUIDEBOOK;
            }
          }
        }

        if (guideBookExplain_)
        {
          // After 40 frames the explanation talk is pushed. Until then, returning early blocks all
          // input.
          if ((++guideBookExplainFrame_) >= 40)
          {
            Push(MakeTalkForm(0, "なかなか高得点ですね!!<br>" +
                    "スクロールバーを下に移動すれば詳しい投票内容が確認できますよ。", string.Empty));
            guideBookExplain_ = false;
          }
          return true;
        }
        else if (prizeState_ == 1)
        {
          ScrollControl(2, 1);
          if (canvas_.CheckKeyPulse(PAD_ENTER))
          {
            // A book counts as conquered if its trophy was taken or it ranks first.
            int conqueredCount = 0;
            for (int i = 0; i < apdat_.guideBookData_.Length; ++i)
              if (apdat_.guideBookData_[i].acquiredTrophy_ || apdat_.guideBookData_[i].ranking_ == 1)
                ++ conqueredCount;
            // A first place whose trophy is not yet taken opens the prize screen with the qlist1_
            // rewards. When every book is conquered, a conquest event is chosen by the state of
            // one chip model; otherwise the book's trophy script runs with the player name and
            // book name separated by a tab.
            if (guideBook_.ranking_ == 1 && !guideBook_.acquiredTrophy_)
            {
              SubForm form = new SubForm(TYPE_PRIZE);
              form.qlist1_ = qlist1_;
              form.guideBook_ = guideBook_;
              Push(form);
              if (conqueredCount == apdat_.guideBookData_.Length)
              {
                if (apdat_.chipModels_[AppData.CHIP_LBATH_MALE].state_ == ChipModel.STATE_UNFINDED)
                  apdat_.ExecEvent(AppData.EVENT_GUIDEBOOK_CONQUEST1, null, null);
                else
                  apdat_.ExecEvent(AppData.EVENT_GUIDEBOOK_CONQUEST2, null, null);
              } else
                apdat_.ExecuteScript(guideBook_.trophyScript_, true, apdat_.save_.strs[AppData.SAVES_NAME] + "\t" + guideBook_.name_, null, 0);
            }
            else
            {
              int val = 0;
              // qlist1_ rows are [item id, count]. An id of -1 marks the money row, whose amount
              // goes to the premium event; item rows are queued as popups.
              for (int i = 0; i < qlist1_.Length; ++ i)
              {
                if (qlist1_[i][0] == -1)
                  val = qlist1_[i][1];
                else
                  apdat_.AddPopupScriptBuffer(new int[] {6, qlist1_[i][0], qlist1_[i][1]}, AppData.POPUP_ASSIST, LT("副賞『<co=000080><0></co>』<1>個獲得", apdat_.itemData_[qlist1_[i][0]].name_ + "\t" + qlist1_[i][1]));
              }
              apdat_.ExecEvent(AppData.EVENT_RANKING_PREMIUM, guideBook_.name_ + "\t" + YEN("円", val), new int[] {val});
              apdat_.ExecEvent(AppData.EVENT_GUIDEBOOK_RESULT, guideBook_.name_ + guideBook_.name_, null);
            }
            // After a non-special book, a short wait, an entry event and the entry list are pushed
            // so the player picks the next book; then this screen pops.
            if (!guideBook_.Check(GuideBookData.FLAG_SPECIAL))
            {
              Push (MakeWait(10));
              if (conqueredCount >= apdat_.guideBookData_.Length)
                apdat_.ExecEvent(AppData.EVENT_GUIDEBOOK_ENTRY2, null, null);
              else
                apdat_.ExecEvent(AppData.EVENT_GUIDEBOOK_ENTRY, null, null);
              Push(new SubForm (TYPE_GUIDEBOOK_ENTRY));
            }
            return Pop();
          }
        }
      }
      else if (type_ == TYPE_USE_FACILITY)
      {
        ++ frame_;
        if (page_ == 0)
        {
          // test stays true only when every list1_ value is 0, and also when list1_ is empty. It
          // selects the sound at frame 40 and the timing that follows.
          var test = true;
          for (int i = 0; i < list1_.Length; ++i)
            if (list1_[i] != 0)
              test = false;
          if (frame_ == 40)
          {
            if (!test)
              apdat_.PlaySe(AppData.RESSOUND_SND_SE01);
            else
              apdat_.PlaySe(AppData.RESSOUND_SND_SE02);
          }
          if (test)
          {
            // With all values zero, the effect list in ary1_ is entered automatically after 55
            // frames. If there is nothing to apply, Enter closes the screen.
            if (frame_ >= 55)
            {
              if (ary1_.Size() > 0)
              {
                frame_ = 0;
                page_ = 1;
              } else
              if (canvas_.CheckKeyPulse(PAD_ENTER))
                return Pop();
            }
          } else
          if (frame_ >= 103)
          {
            // Otherwise, Enter is accepted from frame 103. It either closes the screen when ary1_
            // is empty or moves to page 1.
            if (canvas_.CheckKeyPulse(PAD_ENTER))
            {
              if (ary1_.Size() == 0)
                return Pop();
              frame_ = 0;
              page_ = 1;
            }
          }
        } else
        if (frame_ >= 60)
        {
          // On page 1, Enter applies one effect after 60 frames.
          if (canvas_.CheckKeyPulse(PAD_ENTER))
          {
            // ary1_ is consumed two elements at a time from the front: a boxed page type, then
            // int[][] rows of [index, amount]. Mood uses only the amount of the first row and is
            // kept at 0 or more.
            int type = ((java.lang.JInteger)ary1_.ElementAt(0)).IntValue();
            int[][] data = (int[][])ary1_.ElementAt(1);
            if (type == BUILDINFOPAGE_AFFINITY)
            {
              for (int i = 0; i < data.Length; ++ i)
                chipModel_.customerZoneAffinity_[data[i][0]] += data[i][1];
            } else
            if (type == BUILDINFOPAGE_EFFICACY)
            {
              for (int i = 0; i < data.Length; ++ i)
              {
                // An efficacy not yet found is marked found before its amount is added.
                if (apdat_.efficacyData_[data[i][0]].state_ == EfficacyData.STATE_UNFINDED)
                  apdat_.SetFindEfficacy(data[i][0], true);
                chipModel_.efficacies_[data[i][0]] += data[i][1];
              }
            } else
            if (type == BUILDINFOPAGE_MOOD)
              chipModel_.moodBonus_ = AppData.ClampMin(chipModel_.moodBonus_ + data[0][1], 0);
            ary1_.RemoveElementAt(0);
            ary1_.RemoveElementAt(0);
            // Once the last pair is applied, the map recomputes spring efficacy, mood and affinity
            // in one pass, then the screen closes. Otherwise frame_ restarts the 60-frame delay
            // for the next pair.
            if (ary1_.Size() == 0) {
              apdat_.map_.UpdateSpringEfficacy(false);
              apdat_.map_.UpdateMood(false);
              apdat_.map_.UpdateAffinity(false);
              return Pop();
            }
            else
              frame_ = 0;
          }
        }
      }
      else if (type_ == TYPE_COME_INVITE_CUSTOMER)
      {
        // This advances the shared push-button animation. Enter closes the screen.
        apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();
        if (canvas_.CheckKeyPulse(PAD_ENTER))
          return Pop();
      }
      else if (type_ == TYPE_USE_ITEM)
      {
        frame_ = (frame_ + 1) % 20;
        ScrollControl(list1_.Length, SHOW_ITEM_H);
        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          var dat = apdat_.itemData_[list1_[select_]];

          // Stock is decremented, never below 0, before the facility screen opens. The item is
          // therefore used up when its effect screen appears.
          if (apdat_.stock_[dat.id_] <= 0)
            return Push(MakeDialog("そのｱｲﾃﾑは持っていません"));
          dialog_ = new SubForm(TYPE_USE_FACILITY);
          dialog_.item_ = dat;
          dialog_.mapchip_ = mapchip_;
          dialog_.chipModel_ = chipModel_;
          apdat_.stock_[dat.id_] = AppData.ClampMin(apdat_.stock_[dat.id_]-1, 0);
          return Push(dialog_);
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_INVEST_INFO)
      {
        if (dialog_ != null)
        {
          // dialogId_ tracks the confirmation step. 0 is a plain investment: a yes (result_ 0)
          // calls StartInvest and closes. 1 is an investment with an invited character: a yes sets
          // the id to 2, brings the game form to the top and sends it the special command [0,
          // investment id].
          var data = apdat_.investData_[list1_[page_]];
          // Returning to this form with dialogId_ 2 means the game form's step is done, so this
          // screen closes.
          if (dialog_.dialogId_ == 2)
          {
            dialog_ = null;
            return Pop();
          } else if (dialog_.dialogId_ == 1 && dialog_.result_ == 0)
          {
            dialog_.dialogId_ = 2;
            formMan_.MoveToTop(apdat_.frmGame_);
            apdat_.frmGame_.AddCommandSpecial(new int[] {0, data.id_});
            return true;
          } else
          if (dialog_.dialogId_ == 0 && dialog_.result_ == 0)
          {
            dialog_ = null;
            apdat_.StartInvest(data);
            return Pop();
          }
        }
        // page_ is the shown investment's position in list1_ and wraps at both ends.
        if (canvas_.CheckKeyRepeat(PAD_LEFT))
          page_ = (page_ - 1 + list1_.Length) % list1_.Length;
        if (canvas_.CheckKeyRepeat(PAD_RIGHT))
          page_ = (page_ + 1) % list1_.Length;

        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          var data = apdat_.investData_[list1_[page_]];
          // Investments already running, or costing more than the money held, are refused before
          // the yes/no dialog is built.
          if (data.state_ == InvestData.STATE_DEVELOP || data.state_ == InvestData.STATE_EXECUTE)
            return Push(MakeDialog("すでに投資を行いました"));
          if (data.cost_ > apdat_.save_.lngs[AppData.SAVEL_MONEY])
            return Push(MakeDialog("お金が足りません"));
          dialog_ = MakeDialog(LT("『<0>』計画へ<br><1>を投資します", data.name_ + "\t" + YEN("円", data.cost_)),  BUTTONSTR_HAI_IIE);
          if (data.inviteChara_ == -1)
            dialog_.dialogId_ = 0;
          else
            dialog_.dialogId_ = 1;
          return Push(dialog_);
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_UPKEEP)
      {
        frame_ = (frame_ + 1) % 20;

        // The upkeep scroll range is the row count minus SHOW_UPKEEP_H. The back label is checked
        // only when neither Up nor Down repeated this frame.
        if (canvas_.CheckKeyRepeat(PAD_UP))
          scrollValue_ = AppData.Clamp(scrollValue_-1, 0, ary1_.Size()-SHOW_UPKEEP_H);
        else if (canvas_.CheckKeyRepeat(PAD_DOWN))
          scrollValue_ = AppData.Clamp(scrollValue_+1, 0, ary1_.Size()-SHOW_UPKEEP_H);
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
	else if ((type_ == TYPE_GUIDEBOOK_LIST) || (type_ == TYPE_GUIDEBOOK_ENTRY))
      {
        // The list is built on the first frame from found books only. page_ is set to the position
        // the manual-entry book takes in that list, so the view opens on it when it is found.
        if (list1_ == null)
        {
          var vector = new java.util.Vector();
          var id = apdat_.GetManualEntryGuideBook();
          for (int i = 0; i < apdat_.guideBookData_.Length; ++i)
          {
            if (id == i)
              page_ = vector.Size();
            if (apdat_.guideBookData_[i].state_ == GuideBookData.STATE_FINDED)
              vector.AddElement(new java.lang.JInteger(i));
          }
          list1_ = apdat_.IntegerVectorToIntAry(vector);
          list2_ = new int[list1_.Length];
        }

        if (dialog_ != null)
        {
          // A confirmed entry resets votes and building vote points for every non-special book,
          // withdraws every other non-special entry, and resets its re-entry count, then enters
          // the chosen book.
          if (dialog_.result_ == 0)
          {
            var pagetmp = list1_[page_];
            for (int i = 0; i < apdat_.guideBookData_.Length; ++i)
            {
              var data = apdat_.guideBookData_[i];
              if (data.Check(GuideBookData.FLAG_SPECIAL)) continue;
              data.votes_ = new java.util.Vector();
              data.buildingVotePoints_ = new java.util.Vector();
            }
            for (int i = 0; i < apdat_.guideBookData_.Length; ++i)
            {
              var data = apdat_.guideBookData_[i];
              if (i == pagetmp || !data.entry_ || data.Check(GuideBookData.FLAG_SPECIAL)) continue;
              data.entry_ = false;
              data.reEntryCount_ = 0;
            }
            var data2 = apdat_.guideBookData_[pagetmp];
            data2.Entry();
            apdat_.ExecEvent(AppData.EVENT_GUIDEBOOK_ENTRY_FINISH, data2.name_, null);
            for (int i = 0; i < list2_.Length; ++i)
              if (list2_[i] > 0)
                apdat_.guideBookData_[list1_[i]].new_ = false;
            return Pop();
          }
          dialog_ = null;
        }
        if (canvas_.CheckKeyRepeat(PAD_LEFT))
          page_ = (page_ - 1 + list1_.Length) % list1_.Length;
        else if (canvas_.CheckKeyRepeat(PAD_RIGHT))
          page_ = (page_ + 1) % list1_.Length;
        // Only the entry type accepts Enter. The list type is for browsing.
        if (type_ == TYPE_GUIDEBOOK_ENTRY && canvas_.CheckKeyPulse(PAD_ENTER))
        {
          dialog_ = MakeDialog(LT("<0>へ\nエントリーします", apdat_.guideBookData_[list1_[page_]].name_),  BUTTONSTR_HAI_IIE);
          return Push(dialog_);
        }
        if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
        {
          for (int i = 0; i < list2_.Length; ++i)
            if (list2_[i] > 0)
              apdat_.guideBookData_[list1_[i]].new_ = false;
          return Pop();
        }
        // The hint label runs the shown book's hint script and leaves the screen open.
        if (apdat_.IsPushSoftLabel(AppData.SOFT_HINT))
        {
          var page = list1_[page_];
          apdat_.ExecuteScript(apdat_.guideBookData_[page].hintScript_, true, null, null, 0);
        }
      }
      else if (type_ == TYPE_PRIZE)
      {
        ++prizeFrame_;

        apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();
        // In the trophy state, a sound plays at frame 40 and Enter is accepted from frame 90.
        if (prizeState_ == PRIZESTATE_TROPHY && prizeFrame_ == 40)
          apdat_.PlaySe(AppData.RESSOUND_SND_LHAPPY1);
        if (prizeState_ == PRIZESTATE_TROPHY && prizeFrame_ >= 90 && canvas_.CheckKeyPulse(PAD_ENTER))
        {
          prizeState_ = PRIZESTATE_GET;
          prizeFrame_ = 0;
          ++ page_;
          apdat_.PlayJingle(AppData.RESSOUND_SND_LHAPPY2);
          ary2_ = new java.util.Vector();
          // Particles are built in rows with y from -14 down to -176 in steps of 6, which gives 28
          // rows. Within a row, x runs from 18 below 200 with a spacing d that starts at 4 and
          // grows by 3 per row; the first row has 46 particles. The row offset cycles 0, 8, 16, 4,
          // 12. Each particle is [x, y, variant, phase] with a small random jitter.
          int x = 0, d = 4;
          for (int y = 0-6-8; y >= 0-6*30; y -= 6)
          {
            for (int k = 18; k < 200; k += d)
            {
               var x2 = k + x + AppData.Random(6)-3;
               var y2 = y + AppData.Random(6)-3;
               ary2_.AddElement(new int[] {x2, y2, AppData.Random(9), AppData.Random(20)});
            }
            x = (20+x+8) % 20;
            d += 3;
          }
        }
        if (ary2_ != null)
        {
          // Each frame a particle falls by 1+Random(2), one less near the phase wraps. Its phase
          // advances by 1+Random(5) modulo 60, and its variant is forced even in the first half
          // and odd in the second, so 7 alternates with 6. x drifts right in phases 11..19 and
          // left in phases 31..49. The loop runs backwards so removal past y 85 is safe.
          for (int i = ary2_.Size()-1; i >= 0; -- i)
          {
            var buf = (int[])ary2_.ElementAt(i);
            buf[1] += 1 + AppData.Random(2);
            if (buf[3] % 30 < 4 || 30-4 < buf[3] % 30)
              -- buf[1];
            buf[3] = (buf[3] + 1 + AppData.Random(5)) % 60;
            if (buf[3] < 30)
              buf[2] = (buf[2]/2*2);
            if (buf[3] >= 30)
              buf[2] = (buf[2]/2*2+1);
            if (10 < buf[3] && buf[3] < 20)
              ++ buf[0];
            if (30 < buf[3] && buf[3] < 50)
              -- buf[0];

            if (buf[1] > 85)
              ary2_.RemoveElementAt(i);
          }
        }
        // Rows with id -1 are paid as money and reported; other rows become item popups. Setting
        // acquiredTrophy_ keeps the ranking screen from offering this prize again.
        if (prizeState_ == PRIZESTATE_GET && prizeFrame_ >= 17 && canvas_.CheckKeyPulse(PAD_ENTER))
        {
          for (int i = 0; i < qlist1_.Length; ++ i)
          {
            if (qlist1_[i][0] == -1)
            {
              apdat_.AddReport(AppData.REPORTTYPE_IN, AppData.REPORT_PRIZE, qlist1_[i][1]);
              apdat_.AddMoney(qlist1_[i][1]);
            } else
              apdat_.AddPopupScriptBuffer(new int[] {6, qlist1_[i][0], qlist1_[i][1]}, AppData.POPUP_ASSIST, LT("副賞『<co=000080><0></co>』<1>個獲得", apdat_.itemData_[qlist1_[i][0]].name_ + "\t" + qlist1_[i][1]));
          }
          guideBook_.acquiredTrophy_ = true;
          return Pop();
        }
      }
      else if (type_ == TYPE_FACILITY_GROUP_LIST)
      {
        if (dialog_ != null)
        {
          // The facility list sets result_ to 1 after catching a building, so this list closes
          // too.
          if (dialog_.result_ == 1)
            return Pop();
          dialog_ = null;
        }
        frame_ = (frame_ + 1) % 20;
        ScrollControl(list1_.Length, SHOW_FACILITY_H);
        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          if (list1_.Length > 0) {
            dialog_ = new SubForm(TYPE_FACILITY_LIST);
            dialog_.chipModel_ = null;
            // A list1_ value of -1 passes a null chipModel_ to the facility list.
            if (list1_[select_] != -1)
              dialog_.chipModel_ = apdat_.chipModels_[list1_[select_]];
            return Push(dialog_);
          }
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_FACILITY_LIST)
      {
        frame_ = (frame_ + 1) % 20;
        ScrollControl(ary1_.Size(), SHOW_FACILITY_H);

        // Left and right only toggle page_ between 0 and 1.
        int len = 2;
        if (canvas_.CheckKeyRepeat(PAD_LEFT))
          page_ = (page_ - 1 + len) % len;
        if (canvas_.CheckKeyRepeat(PAD_RIGHT))
          page_ = (page_ + 1 + len) % len;

        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          var build = (game.Building)ary1_.ElementAt(select_);
          // The selected building's map chip is found by its yi_ and xi_ indexes. result_ 1 tells
          // the group list to close as well.
          apdat_.frmGame_.StartCatch(apdat_.map_.mapchips_[build.yi_][build.xi_]);
          result_ = 1;
          return Pop();
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_SORT))
        {
          // The sort menu receives this same ary1_ vector, so sorting reorders this list in place.
          var form = new SubForm(TYPE_SORT_MENU);
          form.ary1_ = ary1_;
          return Push(form);
        }

      }
      else if (type_ == TYPE_LODGING_GROUP_LIST)
      {
        if (dialog_ != null)
        {
          // The lodging list's result_ of 1 is passed up one more level to the hotel info screen.
          if (dialog_.result_ == 1)
          {
            result_ = 1;
            return Pop();
          }
          dialog_ = null;
        }
        frame_ = (frame_ + 1) % 20;
        ScrollControl(list1_.Length, SHOW_LODGING_H);

        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          if (list1_.Length > 0)
          {
            dialog_ = new SubForm(TYPE_LODGING_LIST);
            dialog_.chara_ = apdat_.characters_[list1_[select_]];
            return Push(dialog_);
          }
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_LODGING_LIST)
      {
        frame_ = (frame_ + 1) % 20;
        ScrollControl(list1_.Length, SHOW_LODGING_H);
        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          // list1_ holds indexes into apdat_.humans_.
          var hum = ((game.Human)apdat_.humans_.ElementAt(list1_[select_]));
          apdat_.frmGame_.StartCatch(hum);
          result_ = 1;
          return Pop();
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_MOOD_TOP10)
      {
        frame_ = (frame_ + 1) % 20;
        ScrollControl(list1_.Length, SHOW_MOOD10_H);
        if (canvas_.CheckKeyPulse(PAD_ENTER))
        {
          // The bounds check guards an empty list. Choosing an entry makes the game form current
          // after the map camera starts on the building.
          if (select_ < list1_.Length)
          {
            var build =((game.Building)apdat_.map_.buildings_.ElementAt(list1_[select_]));
            apdat_.frmGame_.StartCatch(apdat_.map_.mapchips_[build.yi_][build.xi_]);
            formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
            return Pop();
          }
        }
        else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
          return Pop();
      }
      else if (type_ == TYPE_DICTIONARY)
      {
        var pageTmp = page_;
        if (canvas_.CheckKeyRepeat(PAD_LEFT))
          page_ = (page_ - 1 + list1_.Length) % list1_.Length;
        if (canvas_.CheckKeyRepeat(PAD_RIGHT))
          page_ = (page_ + 1 + list1_.Length) % list1_.Length;
        // On a page change the facility cycle restarts from frame 0 with value1_ 0.
        if (pageTmp != page_)
        {
          value1_ = value2_;
          value1_ = 0;
          frame_ = value1_ * DICTIONARY_SPEED;
        }
        // Combinations with several facilities show each one for DICTIONARY_SPEED frames, and
        // value1_ is -1 during the last 10 frames of each slot. If that speed were 40 with 3
        // facilities, frame 85 shows facility 2 and frame 75 shows none.
        if (apdat_.combinationData_[list1_[page_]].facilities_.Length > 1)
        {
          var max = apdat_.combinationData_[list1_[page_]].facilities_.Length;
          frame_ = (frame_ + 1) % (max * DICTIONARY_SPEED);
          if (frame_ % DICTIONARY_SPEED < DICTIONARY_SPEED-10)
            value1_ = frame_ / DICTIONARY_SPEED;
          else
            value1_ = -1;
        }
        if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
        {
          for (int i = 0; i < list2_.Length; ++i)
            if (list2_[i] > 0)
              apdat_.combinationData_[i].new_ = false;
          return Pop();
        }
      }
      else if (type_ == TYPE_SORT_MENU)
      {
        // FrameMenu returns null until an item is chosen. An unrecognised item falls back to sort
        // key 0.
        var ret = FrameMenu();
        if (ret != null)
        {
          var fin = ret[0];
          var sel = ret[1];

          int sort = 0;
          if (fin == MENU_SORT_POPULARITY)
            sort = 0;
          else if (fin == MENU_SORT_MOOD)
            sort = 1;
          else if (fin == MENU_SORT_CHARGE)
            sort = 2;
          else if (fin == MENU_SORT_VISITOR)
            sort = 3;
          else if (fin == MENU_SORT_PROFIT)
            sort = 4;

          // This is a bubble sort. Each pass carries a value from the end toward position i by
          // swapping neighbours. list2_[sort] of 0 sorts descending and 1 sorts ascending.
          for (int i = 0; i < ary1_.Size()-1; ++ i)
          {
            for (int k = ary1_.Size()-1; k > i; -- k)
            {
              var build1 = (game.Building)ary1_.ElementAt(k-1);
              var build2 = (game.Building)ary1_.ElementAt(k);
              var val1 = 0;
              var val2 = 0;
              if (sort == 0)
              {
                val1 = build1.GetTotalSatisfaction();
                val2 = build2.GetTotalSatisfaction();
              } else
              if (sort == 1)
              {
                val1 = build1.mood_;
                val2 = build2.mood_;
              } else
              if (sort == 2)
              {
                val1 = build1.GetTotalEarnings();
                val2 = build2.GetTotalEarnings();
              } else
              if (sort == 3)
              {
                val1 = build1.GetVisitorRecordNum();
                val2 = build2.GetVisitorRecordNum();
              } else
              if (sort == 4)
              {
                val1 = build1.lastMonthProfit_;
                val2 = build2.lastMonthProfit_;
              }
              if (list2_[sort] == 0 && val1 < val2 || list2_[sort] == 1 && val1 > val2)
              {
                var tmp = ary1_.ElementAt(k-1);
                ary1_.SetElementAt(ary1_.ElementAt(k), k-1);
                ary1_.SetElementAt(tmp, k);
                // selectList_ is swapped in step, so selection marks stay with their buildings.
                if (selectList_ != null) {
                  var tmp2 = selectList_[k-1];
                  selectList_[k-1] = selectList_[k];
                  selectList_[k] = tmp2;
                }
              }
            }
          }
          // The chosen key's direction flips and every other key resets to 0. Picking the same key
          // twice therefore gives descending, then ascending order.
          for (int i = 0; i < list2_.Length; ++ i)
          {
            if (i == sort)
              list2_[i] = (list2_[sort] + 1) % 2;
            else
              list2_[i] = 0;
          }
          formMan_.DrawAllForms();
        }
      } else if (type_ == TYPE_NOTES)
      {
        // Either the back label or Enter closes the notes.
        if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU, PAD_ENTER))
        {
          return Pop();
        }
      }
      // true is returned when the frame neither pushed nor popped a form.
      return true;
    }
  }
}
