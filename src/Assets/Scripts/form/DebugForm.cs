/*
 * A debug menu that edits save data and previews character, head and body sprites. It runs as a
 * small state machine in state_: 0 is the menu, 1 a head grid, 2 an animation sheet for one
 * character, 3 a popularity editor and 4 a body-assignment editor. Init builds the character, body
 * and talk lists that the other states index into, so it has to run first. Update reads keys and
 * changes state or game data on each call, and Draw renders the current state; in state 0 Draw
 * also registers touch regions whose values come back through GetTouchValue and SetTouchValue.
 * Body choices made in state 4 are saved as a comma list in the save strings, and Init reads them
 * back.
 */
using System;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;
using java.lang;
using java.util;
using main;
using surface;

namespace form
{
	/// <summary>
	/// Menu rows map to actions by position, so the row order in Update and in both item tables in
	/// Draw has to stay in step.
	/// </summary>
	public class DebugForm : MyFormBase
	{
		/// <summary>
		/// Status message shown at the bottom of the menu while wait_ is positive; each one-shot
		/// action sets it.
		/// </summary>
		public string text_;

		/// <summary>
		/// Digits typed so far in state 4, at most two, parsed as a body number.
		/// </summary>
		private string keyValue_;

		/// <summary>
		/// TalkObject entries, one per distinct key once Init has removed duplicates.
		/// </summary>
		public Vector talks_;

		/// <summary>
		/// Highlighted row in the state 0 menu; it wraps over the row count computed in Update and
		/// can also be set by touch through SetTouchValue.
		/// </summary>
		private int select_;

		/// <summary>
		/// Head number shown in state 1, cycled over 0..55.
		/// </summary>
		private int resource_;

		/// <summary>
		/// Current screen: 0 menu, 1 head grid, 2 character animations, 3 popularity list, 4 body
		/// assignment.
		/// </summary>
		private int state_;

		/// <summary>
		/// Animation counter, advanced once per Draw in state 2.
		/// </summary>
		private int frame_;

		/// <summary>
		/// Position within charaList_ (state 2) or charaList2_ (state 4), not a character index
		/// itself.
		/// </summary>
		private int chara_;

		/// <summary>
		/// When true, state 1 draws each figure a second time in render mode 1; KEY_POINT toggles
		/// it.
		/// </summary>
		private bool alphaEnable_;

		/// <summary>
		/// Indices into characters_ that have FLAG_CUSTOMER or an index above 10; states 2 and 3
		/// use them.
		/// </summary>
		private int[] charaList_;

		/// <summary>
		/// Narrower list for state 4: only characters with height_ 0 that are not group customers.
		/// body_ runs parallel to it.
		/// </summary>
		private int[] charaList2_;

		/// <summary>
		/// Selectable body numbers: 0..55 without 2..17 and 22..25, which leaves 36 entries.
		/// </summary>
		private int[] bodyList_;

		/// <summary>
		/// Body number for each charaList2_ entry, same length and order; this order is what gets
		/// saved.
		/// </summary>
		private int[] body_;

		/// <summary>
		/// Remaining Draw calls for which text_ is displayed; Draw decrements it.
		/// </summary>
		public int wait_;

		/// <summary>
		/// First visible row of the 16-row popularity list.
		/// </summary>
		private int scrollValue_;

		/// <summary>
		/// Selected entry in the state 3 list, an index into charaList_.
		/// </summary>
		private int select2_;

		/// <summary>
		/// When true, changing the selected popularity copies the new value to every character in
		/// charaList_.
		/// </summary>
		private bool all_;

		/// <summary>
		/// Speech bubble index shown in the menu preview, wrapped over 0..FUKIDASHI_END-1.
		/// </summary>
		private int fukiIndex_;

		/// <summary>
		/// Animation frame of the bubble preview; it restarts at 0 whenever fukiIndex_ changes.
		/// </summary>
		private int fukiFrame_;

		/// <summary>
		/// Update calls left during which another digit key extends keyValue_ instead of starting a
		/// new number.
		/// </summary>
		private int keyWait_;

		/// <summary>
		/// One talk line plus the key used to find duplicates; here chara_ stays -1 and arg_ stays
		/// empty.
		/// </summary>
		private class TalkObject
		{
			public string text_;

			public string arg_;

			public string key_;

			public int chara_ = -1;
		}

		/// <summary>
		/// Selected entries for the talk, news and event previewers. Because they are static, these
		/// positions survive closing and reopening the form.
		/// </summary>
		private static int[] confirm_ = new int[3];

		/// <summary>
		/// The strings and the talk vector start non-null; the lists that the other states index
		/// are built only in Init.
		/// </summary>
		public DebugForm() : base(AppData.FORMID_DEBUG)
		{
			this.text_ = string.Empty;
			this.keyValue_ = string.Empty;
			this.talks_ = new Vector();
		}

		/// <summary>
		/// Builds the three index lists, the body table and the deduplicated talk list, and sets
		/// the SOFT_NONE and SOFT_MODORU labels.
		/// </summary>
		public override bool Init()
		{
			base.Init();
			this.SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
			this.state_ = 0;
			Vector vector = new Vector();
			for (int i = 0; i < this.apdat_.characters_.Length; i++)
			{
				// For example, index 12 is included even without the customer flag, while index 5
				// needs the flag.
				if (this.apdat_.characters_[i].Check(Character.FLAG_CUSTOMER) || 10 < i)
				{
					vector.AddElement(new JInteger(i));
				}
			}
			this.charaList_ = this.apdat_.IntegerVectorToIntAry(vector);
			vector = new Vector();
			// Slots 2..17 and 22..25 are left out, so state 4 can never assign them.
			for (int i = 0; i < 56; i++)
			{
				if (2 <= i && i <= 17) continue;
				if (22 <= i && i <= 25) continue;
				vector.AddElement(new JInteger(i));
			}
			this.bodyList_ = this.apdat_.IntegerVectorToIntAry(vector);
			vector = new Vector();
			for (int i = 0; i < this.apdat_.characters_.Length; i++)
			{
				// Characters with a non-zero height_ or in a customer group are never offered in
				// state 4.
				if (this.apdat_.characters_[i].height_ != 0 || this.apdat_.characters_[i].CheckGroupCustomer()) continue;
				if (this.apdat_.characters_[i].Check(Character.FLAG_CUSTOMER) || (10 < i && this.apdat_.characters_[i].flag_ == 0))
				{
					vector.AddElement(new JInteger(i));
				}
			}
			this.charaList2_ = this.apdat_.IntegerVectorToIntAry(vector);
			this.body_ = new int[this.charaList2_.Length];
			// With no saved list, each character starts from its body1_. Otherwise parsing reads
			// body_.Length fields, so the saved string needs at least that many; the one written
			// in state 4 has exactly one per charaList2_ entry, in the same order.
			if (StringEx.Length(this.apdat_.save_.strs[AppData.SAVES_BODYS]) == 0)
			{
				for (int i = 0; i < this.charaList2_.Length; i++)
				{
					this.body_[i] = this.apdat_.characters_[this.charaList2_[i]].body1_;
				}
			}
			else
			{
				string[] array = StringUtil.Split(this.apdat_.save_.strs[AppData.SAVES_BODYS], ",");
				for (int i = 0; i < this.body_.Length; i++)
				{
					this.body_[i] = JInteger.ParseInt(array[i]);
				}
			}
			this.talks_ = new Vector();
			for (int i = 0; i < AppData.talks_.Length; i++)
			{
				DebugForm.TalkObject talkObject = new DebugForm.TalkObject();
				talkObject.chara_ = -1;
				talkObject.text_ = AppData.talks_[i];
				talkObject.arg_ = string.Empty;
				this.talks_.Add(talkObject);
			}
			for (int i = 0; i < this.talks_.Size(); i++)
			{
				DebugForm.TalkObject talkObject2 = (DebugForm.TalkObject)this.talks_.ElementAt(i);
				// The key joins every tab field from the third on, and the first two fields are
				// ignored, so lines that differ only there count as duplicates. For example,
				// "a\tb\tc\td" gives the key "cd".
				string[] array2 = StringUtil.Split(talkObject2.text_, "\t");
				talkObject2.key_ = string.Empty;
				for (int j = 2; j < array2.Length; j++)
				{
					talkObject2.key_ += array2[j];
				}
			}
			// For each entry, later entries with the same key are removed. The scan runs from the
			// end so removals don't shift indices still to be visited, and the first occurrence is
			// kept.
			for (int i = 0; i < this.talks_.Size(); i++)
			{
				DebugForm.TalkObject talkObject3 = (DebugForm.TalkObject)this.talks_.ElementAt(i);
				for (int j = this.talks_.Size() - 1; j >= i + 1; j--)
				{
					DebugForm.TalkObject talkObject4 = (DebugForm.TalkObject)this.talks_.ElementAt(j);
					if (talkObject3.key_.Equals(talkObject4.key_))
					{
						this.talks_.RemoveElementAt(j);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Handles input for the current state. In state 0, count rises once per row check, so
		/// afterwards it equals the row count (16 with Config.PTW, 17 without) and each row's index
		/// is its place in the sequence. It returns early with Push or Pop when a sub form opens or
		/// the form closes; otherwise it returns true.
		/// </summary>
		public override bool Update()
		{
			base.Update();
			if (this.state_ == 0)
			{
				// Row order: money, year, month, eight ALL actions (3..10), the bubble preview
				// (11), then four rows that depend on Config.PTW.
				int count = 0;
				if (this.select_ == count++)
				{
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
					{
						// Money moves in steps of 100000 and never goes below 0; there is no upper
						// bound.
						this.apdat_.save_.lngs[AppData.SAVEL_MONEY] = AppData.ClampMin(this.apdat_.save_.lngs[AppData.SAVEL_MONEY] - 100000L, 0L);
					}
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
					{
						this.apdat_.save_.lngs[AppData.SAVEL_MONEY] = this.apdat_.save_.lngs[AppData.SAVEL_MONEY] + 100000L;
					}
				}
				if (this.select_ == count++)
				{
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
					{
						// The year is stored 0-based; Draw shows it plus one.
						this.apdat_.save_.ints[AppData.SAVEI_YEAR] = AppData.ClampMin(this.apdat_.save_.ints[AppData.SAVEI_YEAR] - 1, 0);
					}
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
					{
						this.apdat_.save_.ints[AppData.SAVEI_YEAR] = this.apdat_.save_.ints[AppData.SAVEI_YEAR] + 1;
					}
				}
				if (this.select_ == count++)
				{
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
					{
						// The month is kept in 0..11 and shown as 1..12.
						this.apdat_.save_.ints[AppData.SAVEI_MONTH] = AppData.ClampMin(this.apdat_.save_.ints[AppData.SAVEI_MONTH] - 1, 0);
					}
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
					{
						this.apdat_.save_.ints[AppData.SAVEI_MONTH] = AppData.ClampMax(this.apdat_.save_.ints[AppData.SAVEI_MONTH] + 1, 11);
					}
				}
				// Each one-shot action fires on KEY_OK and sets text_ with wait_ 20, so Draw shows
				// its name briefly.
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					// Buildable chip models become found, and unique ones also get a held count of
					// 99.
					for (int i = 0; i < this.apdat_.chipModels_.Length; i++)
					{
						if (this.apdat_.chipModels_[i] != null && this.apdat_.chipModels_[i].Check(ChipModel.FLAG_BUILD_ENABLE))
						{
							this.apdat_.chipModels_[i].ChangeState(ChipModel.STATE_FINDED);
							if (this.apdat_.chipModels_[i].Check(ChipModel.FLAG_UNIQUE))
							{
								this.apdat_.haveChipModels_[i] = 99;
							}
						}
					}
					this.text_ = "建物ALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					for (int j = 0; j < this.apdat_.investData_.Length; j++)
					{
						if (this.apdat_.investData_[j] != null && this.apdat_.investData_[j].state_ == InvestData.STATE_UNFINDED)
						{
							this.apdat_.investData_[j].ChangeState(InvestData.STATE_FINDED);
						}
					}
					this.text_ = "投資ALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					for (int k = 0; k < this.apdat_.guideBookData_.Length; k++)
					{
						if (this.apdat_.guideBookData_[k] != null && this.apdat_.guideBookData_[k].state_ == GuideBookData.STATE_UNFINDED)
						{
							this.apdat_.guideBookData_[k].ChangeState(GuideBookData.STATE_FINDED);
						}
					}
					this.text_ = "ガイドALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					// Only undiscovered customer-flagged characters are revealed, each with
					// popularity 20.
					for (int l = 0; l < this.apdat_.characters_.Length; l++)
					{
						if (this.apdat_.characters_[l] != null && this.apdat_.characters_[l].state_ == Character.STATE_UNFINDED && this.apdat_.characters_[l].Check(Character.FLAG_CUSTOMER))
						{
							this.apdat_.characters_[l].ChangeState(Character.STATE_FINDED);
							this.apdat_.characters_[l].popularity_ = 20;
						}
					}
					this.text_ = "客層ALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					// Every index also gains 50 stock, whatever its item state.
					for (int m = 0; m < this.apdat_.itemData_.Length; m++)
					{
						if (this.apdat_.itemData_[m] != null && this.apdat_.itemData_[m].state_ == ItemData.STATE_UNFINDED)
						{
							this.apdat_.itemData_[m].state_ = ItemData.STATE_FINDED;
						}
						this.apdat_.stock_[m] += 50;
					}
					this.text_ = "販売ALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					for (int n = 0; n < this.apdat_.efficacyData_.Length; n++)
					{
						this.apdat_.efficacyData_[n].state_ = EfficacyData.STATE_FINDED;
					}
					this.text_ = "効能ALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					for (int i = 0; i < this.apdat_.combinationData_.Length; i++)
					{
						this.apdat_.combinationData_[i].state_ = CombinationData.STATE_FINDED;
						this.apdat_.combinationData_[i].new_ = true;
					}
					this.text_ = "相性ALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					// Sets the low eight bits of the flag word and leaves the higher bits as they
					// are.
					this.apdat_.save_.ints[AppData.SAVEI_FLAG] |= 255;
					this.text_ = "フラグALL";
					this.wait_ = 20;
				}
				if (this.select_ == count++)
				{
					// fukiFrame_ advances only while this row is selected, so the preview animates
					// only then.
					this.fukiFrame_++;
					int prevIndex = this.fukiIndex_;
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
					{
						// Adding FUKIDASHI_END before the modulo keeps the result non-negative:
						// with 5 bubbles, index 0 moves left to 4.
						this.fukiIndex_ = (this.fukiIndex_ - 1 + AppData.FUKIDASHI_END) % AppData.FUKIDASHI_END;
					}
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
					{
						this.fukiIndex_ = (this.fukiIndex_ + 1 + AppData.FUKIDASHI_END) % AppData.FUKIDASHI_END;
					}
					if (prevIndex != this.fukiIndex_)
					{
						this.fukiFrame_ = 0;
					}
				}
				if (Config.PTW)
				{
					if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
					{
						for (int i = 0; i < this.apdat_.chipModels_.Length; i++)
						{
							data.ChipModel chipModel = this.apdat_.chipModels_[i];
							// Only chip models with both FLAG_VISIT and FLAG_BUILD_ENABLE get
							// bonuses. bonusEarnings_ is set to the gap between earningsMax_ and
							// earnings_, and moodBonus_ grows by 200 on every press.
							if (chipModel != null && chipModel.Check(ChipModel.FLAG_VISIT) && this.apdat_.chipModels_[i].Check(ChipModel.FLAG_BUILD_ENABLE))
							{
								chipModel.bonusEarnings_ = chipModel.earningsMax_ - chipModel.earnings_;
								chipModel.bonusSatisfaction_ = 500;
								chipModel.moodBonus_ += 200;
								if (chipModel.state_ == ChipModel.STATE_UNFINDED)
								{
									chipModel.ChangeState(ChipModel.STATE_FINDED);
									if (chipModel.Check(ChipModel.FLAG_UNIQUE))
									{
										this.apdat_.haveChipModels_[chipModel.id_] = 99;
									}
								}
							}
						}
						this.text_ = "究極施設";
						this.wait_ = 20;
					}
					if (this.select_ == count++)
					{
						if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
						{
							// Left and right cycle the shared confirm_[0] over talks_. OK opens a
							// talk sub form and returns at once, so the rows below are not checked
							// on that call.
							DebugForm.confirm_[0] = (DebugForm.confirm_[0] - 1 + this.talks_.Size()) % this.talks_.Size();
						}
						if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
						{
							DebugForm.confirm_[0] = (DebugForm.confirm_[0] + 1 + this.talks_.Size()) % this.talks_.Size();
						}
						if (this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
						{
							DebugForm.TalkObject talkObject = (DebugForm.TalkObject)this.talks_.ElementAt(DebugForm.confirm_[0]);
							return this.Push(SubForm.MakeTalkForm(talkObject.text_, talkObject.arg_));
						}
					}
					if (this.select_ == count++)
					{
						if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
						{
							DebugForm.confirm_[1] = (DebugForm.confirm_[1] - 1 + this.apdat_.newsTitles_.Length) % this.apdat_.newsTitles_.Length;
						}
						if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
						{
							DebugForm.confirm_[1] = (DebugForm.confirm_[1] + 1 + this.apdat_.newsTitles_.Length) % this.apdat_.newsTitles_.Length;
						}
						if (this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
						{
							// confirm_[1] is passed straight through as the news index.
							return this.Push(SubForm.MakeNews(DebugForm.confirm_[1], null));
						}
					}
					if (this.select_ == count++)
					{
						if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
						{
							DebugForm.confirm_[2] = (DebugForm.confirm_[2] - 1 + this.apdat_.eventMsgs_.Length) % this.apdat_.eventMsgs_.Length;
						}
						if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
						{
							DebugForm.confirm_[2] = (DebugForm.confirm_[2] + 1 + this.apdat_.eventMsgs_.Length) % this.apdat_.eventMsgs_.Length;
						}
						if (this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
						{
							return this.Push(SubForm.MakeEvent(this.apdat_.eventMsgs_[DebugForm.confirm_[2]], null));
						}
					}
				}
				else
				{
					if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
					{
						// Toggles the unlimited frame rate; the message shows 120 when it is on
						// and 20 when it is off.
						Config.FPS_UNLIMITED = !Config.FPS_UNLIMITED;
						this.text_ = "ﾌﾚｰﾑﾚｰﾄ " + ((!Config.FPS_UNLIMITED) ? "20" : "120");
						this.wait_ = 20;
					}
					if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
					{
						// Enters the popularity editor with the list at the top and all_ off; the
						// left soft label switches to the ALL toggle.
						this.state_ = 3;
						this.select2_ = 0;
						this.scrollValue_ = 0;
						this.all_ = false;
						this.SetSoftLabel(AppData.softLabels_[AppData.SOFT_ALL], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
					}
					if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
					{
						// Enters state 1, the head grid; resource_ keeps its last value.
						this.chara_ = 0;
						this.state_ = 1;
					}
					// Enters state 2 at the first entry of charaList_.
					if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
					{
						this.chara_ = 0;
						this.state_ = 2;
					}
					if (this.select_ == count++ && this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
					{
						// Enters state 4 at the first charaList2_ entry; the left soft label
						// becomes SAVE.
						this.select2_ = 0;
						this.chara_ = 0;
						this.state_ = 4;
						this.SetSoftLabel(AppData.softLabels_[AppData.SOFT_SAVE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
					}
				}
				// Up and down wrap over the rows counted above: with 16 rows, up from 0 goes to
				// 15.
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_UP))
				{
					this.select_ = (this.select_ - 1 + count) % count;
				}
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_DOWN))
				{
					this.select_ = (this.select_ + 1 + count) % count;
				}
				// The back label closes the form.
				if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return this.formMan_.Pop();
				}
			}
			else if (this.state_ == 1)
			{
				// resource_ cycles over 0..55, so right from 55 gives 0.
				int headCount = 56;
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
				{
					this.resource_ = (this.resource_ - 1 + headCount) % headCount;
				}
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
				{
					this.resource_ = (this.resource_ + 1 + headCount) % headCount;
				}
				if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					this.state_ = 0;
				}
				if (this.canvas_.CheckKeyPulse(Canvas.KEY_POINT))
				{
					this.alphaEnable_ = !this.alphaEnable_;
				}
			}
			else if (this.state_ == 2)
			{
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
				{
					this.chara_ = (this.chara_ - 1 + this.charaList_.Length) % this.charaList_.Length;
				}
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
				{
					this.chara_ = (this.chara_ + 1 + this.charaList_.Length) % this.charaList_.Length;
				}
				if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					this.state_ = 0;
				}
			}
			else if (this.state_ == 3)
			{
				// Up and down wrap the selection; only one of them is handled per call.
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_UP))
				{
					this.select2_ = (this.select2_ - 1 + this.charaList_.Length) % this.charaList_.Length;
				}
				else if (this.canvas_.CheckKeyRepeat(Canvas.KEY_DOWN))
				{
					this.select2_ = (this.select2_ + 1) % this.charaList_.Length;
				}
				// In all_ mode the selected value is adjusted first and copied to every listed
				// character only if it actually changed. At 0 a left press changes nothing, so
				// nothing is copied.
				if (this.all_)
				{
					int oldPopularity = this.apdat_.characters_[this.charaList_[this.select2_]].popularity_;
					if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
					{
						this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ = AppData.ClampMin(this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ - 1, 0);
					}
					else if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
					{
						this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ = AppData.ClampMin(this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ + 1, 0);
					}
					if (oldPopularity != this.apdat_.characters_[this.charaList_[this.select2_]].popularity_)
					{
						for (int i = 0; i < this.charaList_.Length; i++)
						{
							this.apdat_.characters_[this.charaList_[i]].popularity_ = this.apdat_.characters_[this.charaList_[this.select2_]].popularity_;
						}
					}
				}
				else if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
				{
					this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ = AppData.ClampMin(this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ - 1, 0);
				}
				else if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
				{
					this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ = AppData.ClampMin(this.apdat_.characters_[this.charaList_[this.select2_]].popularity_ + 1, 0);
				}
				// Keeps select2_ inside a 16-row window. With 20 entries, select2_ 16 sets
				// scrollValue_ to 1, and wrapping to 0 resets it to 0. The loop then pulls the
				// window back so it never runs past the end of the list.
				int pageSize = 16;
				if (this.select2_ >= this.scrollValue_ + pageSize)
				{
					this.scrollValue_ = this.select2_ - (pageSize - 1);
				}
				if (this.select2_ < this.scrollValue_)
				{
					this.scrollValue_ = this.select2_;
				}
				while (this.scrollValue_ > 0 && this.charaList_.Length < this.scrollValue_ + pageSize)
				{
					this.scrollValue_--;
				}
				if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					this.state_ = 0;
					this.SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
				}
				// The SOFT_ALL label toggles all_.
				if (this.apdat_.IsPushSoftLabel(AppData.SOFT_ALL))
				{
					this.all_ = !this.all_;
				}
			}
			else if (this.state_ == 4)
			{
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
				{
					this.chara_ = (this.chara_ - 1 + this.charaList2_.Length) % this.charaList2_.Length;
				}
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
				{
					this.chara_ = (this.chara_ + 1 + this.charaList2_.Length) % this.charaList2_.Length;
				}
				if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					this.state_ = 0;
					this.SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
				}
				// Writes body_ as a comma list in charaList2_ order, such as "20,1,35", then opens
				// the save sub form; Init parses this string back.
				if (this.apdat_.IsPushSoftLabel(AppData.SOFT_SAVE))
				{
					this.apdat_.save_.strs[AppData.SAVES_BODYS] = string.Empty;
					for (int i = 0; i < this.charaList2_.Length; i++)
					{
						if (i != 0)
						{
							this.apdat_.save_.strs[AppData.SAVES_BODYS] += ",";
						}
						this.apdat_.save_.strs[AppData.SAVES_BODYS] += this.body_[i];
					}
					return this.Push(new SubForm(SubForm.TYPE_SAVE));
				}
				// keyWait_ counts down by one per call and stops at 0.
				this.keyWait_--;
				if (this.keyWait_ < 0)
				{
					this.keyWait_ = 0;
				}
				// Key bitmasks for the digits 0..9: keys[i] enters digit i.
				int[] keys = new int[]
				{
					1,
					2,
					4,
					8,
					16,
					32,
					64,
					128,
					256,
					512
				};
				for (int i = 0; i < keys.Length; i++)
				{
					if (this.canvas_.CheckKeyPulse(keys[i]))
					{
						// After a pause of 20 calls, a digit starts a new number; within the pause
						// it is appended, and a third digit starts over from that digit. For
						// example, 3 then 5 quickly gives "35", and a further 7 gives "7".
						if (this.keyWait_ <= 0)
						{
							this.keyValue_ = JString.ValueOf(i);
							this.keyWait_ = 20;
						}
						else
						{
							if (StringEx.Length(this.keyValue_) == 2)
							{
								this.keyValue_ = string.Empty;
							}
							this.keyValue_ += JString.ValueOf(i);
							this.keyWait_ = 20;
						}
						// The body changes only if the typed number is in bodyList_. Each digit is
						// checked as it arrives, so typing 1 then 5 first selects body 1; "15" is
						// then rejected and body 1 stays.
						bool found = false;
						for (int j = 0; j < this.bodyList_.Length; j++)
						{
							if (this.bodyList_[j] == JInteger.ParseInt(this.keyValue_))
							{
								found = true;
							}
						}
						if (found)
						{
							this.body_[this.chara_] = JInteger.ParseInt(this.keyValue_);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Clears the screen to black, then draws the current state. Touch regions are registered
		/// only in state 0.
		/// </summary>
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(0f, 0f, (float)this.view_.GetGameWidth(), (float)this.view_.GetGameHeight());
			if (this.state_ == 0)
			{
				// These tables list rows in the same order as the checks in Update; the Config.PTW
				// table has 16 rows and the other has 17.
				string[][] items;
				if (Config.PTW)
				{
					items = new string[][]
					{
						new string[]
						{
							"資金",
							AppData.CommaSeparate(this.apdat_.save_.lngs[AppData.SAVEL_MONEY]) + " 円"
						},
						new string[]
						{
							"年",
							this.apdat_.save_.ints[AppData.SAVEI_YEAR] + 1 + " 年"
						},
						new string[]
						{
							"月",
							this.apdat_.save_.ints[AppData.SAVEI_MONTH] + 1 + " 月"
						},
						new string[]
						{
							"建物ALL",
							string.Empty
						},
						new string[]
						{
							"投資ALL",
							string.Empty
						},
						new string[]
						{
							"ガイドALL",
							string.Empty
						},
						new string[]
						{
							"客層ALL",
							string.Empty
						},
						new string[]
						{
							"販売ALL",
							string.Empty
						},
						new string[]
						{
							"効能ALL",
							string.Empty
						},
						new string[]
						{
							"相性ALL",
							string.Empty
						},
						new string[]
						{
							"フラグALL",
							string.Empty
						},
						new string[]
						{
							"フキダシ",
							this.fukiIndex_ + 1 + "/" + AppData.FUKIDASHI_END
						},
						new string[]
						{
							"究極施設",
							string.Empty
						},
						new string[]
						{
							"会話 確認",
							DebugForm.confirm_[0] + 1 + "/" + this.talks_.Size()
						},
						new string[]
						{
							"記事 確認",
							DebugForm.confirm_[1] + 1 + "/" + this.apdat_.newsTitles_.Length
						},
						new string[]
						{
							"ｲﾍﾞﾝﾄﾒｯｾｰｼﾞ 確認",
							DebugForm.confirm_[2] + 1 + "/" + this.apdat_.eventMsgs_.Length
						}
					};
				}
				else
				{
					items = new string[][]
					{
						new string[]
						{
							"資金",
							AppData.CommaSeparate(this.apdat_.save_.lngs[AppData.SAVEL_MONEY]) + " 円"
						},
						new string[]
						{
							"年",
							this.apdat_.save_.ints[AppData.SAVEI_YEAR] + 1 + " 年"
						},
						new string[]
						{
							"月",
							this.apdat_.save_.ints[AppData.SAVEI_MONTH] + 1 + " 月"
						},
						new string[]
						{
							"建物ALL",
							string.Empty
						},
						new string[]
						{
							"投資ALL",
							string.Empty
						},
						new string[]
						{
							"ガイドALL",
							string.Empty
						},
						new string[]
						{
							"客層ALL",
							string.Empty
						},
						new string[]
						{
							"販売ALL",
							string.Empty
						},
						new string[]
						{
							"効能ALL",
							string.Empty
						},
						new string[]
						{
							"相性ALL",
							string.Empty
						},
						new string[]
						{
							"フラグALL",
							string.Empty
						},
						new string[]
						{
							"フキダシ",
							this.fukiIndex_ + 1 + "/" + AppData.FUKIDASHI_END
						},
						new string[]
						{
							"ﾌﾚｰﾑﾚｰﾄ",
							(!Config.FPS_UNLIMITED) ? "20" : "120"
						},
						new string[]
						{
							"人気変更",
							string.Empty
						},
						new string[]
						{
							"ボディ",
							string.Empty
						},
						new string[]
						{
							"ｷｬﾗｸﾀ確認",
							string.Empty
						},
						new string[]
						{
							"ｷｬﾗｸﾀ組み合わせ",
							string.Empty
						}
					};
				}
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				for (int i = 0; i < items.Length; i++)
				{
					g.DrawString(items[i][0], 20f, (float)(10 + i * 14));
					g.DrawString(items[i][1], 120f, (float)(10 + i * 14));
					if (this.select_ == i)
					{
						g.DrawString("○", 5f, (float)(10 + i * 14));
					}
					// Each row gets a touch box tagged VALUE_SELECT | i, so the row index is
					// carried in the low 16 bits; GetTouchValue and SetTouchValue mask those bits
					// off to recognise the type.
					GameView.AddTouch(g, 3, 0, 10 + i * 14 - 2, 240, 14, GameView.VALUE_SELECT | i);
				}
				int fukiY = 164;
				this.apdat_.DrawFukidashi(g, 190, fukiY + 12, this.fukiIndex_, this.fukiFrame_, 0);
				// wait_ counts down here once per Draw, so text_ shows for 20 draws after an
				// action.
				int wait = this.wait_;
				this.wait_--;
				if (wait > 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 255, 255));
					g.DrawString(this.text_, 2f, (float)(this.view_.GetGameHeight() - 14));
				}
				else if (Config.PTW)
				{
					// Help lines appear only with Config.PTW when no message is pending; the
					// bounds check keeps select_ within the table.
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 200));
					string[] helps = new string[]
					{
						"お金を増減させます",
						"年を変更します",
						"月を変更します",
						"全ての施設を建築可能にします",
						"全ての投資を出現させます",
						"全てのガイドブックを出現させます",
						"全ての客層を出現させます",
						"全てのアイテムを50個入手します",
						"全ての効能を出現させます",
						"全ての相性を相性辞典に登録します",
						"投資|商人|ｶﾞｲﾄﾞﾌﾞｯｸ を出現させます",
						"フキダシを表示します",
						"全利用施設のﾊﾟﾗﾒｰﾀｰをｱｯﾌﾟ。建築も可能。",
						"会話を確認します",
						"記事を確認します",
						"イベントメッセージを確認します"
					};
					if (this.select_ < helps.Length)
					{
						g.DrawString(helps[this.select_], 2f, (float)(this.view_.GetGameHeight() - 14));
					}
				}
			}
			else if (this.state_ == 1)
			{
				g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				g.FillRect(0f, 0f, 240f, 240f);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString("頭  << " + StringUtil.FormatString(JString.ValueOf(this.resource_), 2) + " >>", 20f, 10f);
				// Draws 45 figures in a 9-column grid, 22 px apart across and 40 px down. Figure j
				// uses body j and the selected head; for example, j 10 lands at (52, 100).
				for (int j = 0; j < 45; j++)
				{
					int x = 30 + j % 9 * 22;
					int y = 60 + j / 9 * 40;
					this.DrawHuman(g, x, y, AppData.RESBODY_STAND_D, 0, j, this.resource_);
					if (this.alphaEnable_)
					{
						// A second pass in render mode 1 with the given values, after which mode 0
						// with 255, 0 is set back.
						g.SetRenderMode(1, 96, 159);
						this.DrawHuman(g, x, y, AppData.RESBODY_STAND_D, 0, j, this.resource_);
						g.SetRenderMode(0, 255, 0);
					}
					g.SetColor(Graphics.GetColorOfRGB(64, 64, 255));
					g.DrawString(string.Empty + j, (float)x, (float)(y + 2), Graphics.POS_HORZ_CENTER);
				}
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString("[#] α:" + ((!this.alphaEnable_) ? "OFF" : "ON"), 5f, 226f);
			}
			else if (this.state_ == 2)
			{
				// The modulo by int.MaxValue keeps frame_ from overflowing into negative numbers.
				this.frame_ = (this.frame_ + 1) % 2147483647;
				// chara_ is a position in charaList_; the real character index is looked up here.
				int charaIndex = this.charaList_[this.chara_];
				g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				g.FillRect(0f, 0f, 240f, 240f);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString("キャラ  << " + StringUtil.FormatString(JString.ValueOf(this.chara_), 2) + " >>", 20f, 10f);
				Character character = this.apdat_.characters_[charaIndex];
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(character.name_, 20f, 24f);
				// These rows show walking down, left, right and up, each with no flag, the
				// bathrobe flag and the nude flag, in columns 30 px apart.
				this.apdat_.DrawHuman(g, 30, 80, AppData.RESBODY_WALK_D, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_D].GetMaxFrame(), Human.TYPE_CUSTOMER, character, 0);
				this.apdat_.DrawHuman(g, 60, 80, AppData.RESBODY_WALK_D, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_D].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 90, 80, AppData.RESBODY_WALK_D, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_D].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_NUDE);
				this.apdat_.DrawHuman(g, 120, 80, AppData.RESBODY_WALK_L, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_L].GetMaxFrame(), Human.TYPE_CUSTOMER, character, 0);
				this.apdat_.DrawHuman(g, 150, 80, AppData.RESBODY_WALK_L, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_L].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 180, 80, AppData.RESBODY_WALK_L, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_L].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_NUDE);
				this.apdat_.DrawHuman(g, 30, 110, AppData.RESBODY_WALK_R, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_R].GetMaxFrame(), Human.TYPE_CUSTOMER, character, 0);
				this.apdat_.DrawHuman(g, 60, 110, AppData.RESBODY_WALK_R, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_R].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 90, 110, AppData.RESBODY_WALK_R, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_R].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_NUDE);
				this.apdat_.DrawHuman(g, 120, 110, AppData.RESBODY_WALK_U, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_U].GetMaxFrame(), Human.TYPE_CUSTOMER, character, 0);
				this.apdat_.DrawHuman(g, 150, 110, AppData.RESBODY_WALK_U, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_U].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 180, 110, AppData.RESBODY_WALK_U, this.frame_ % this.apdat_.resBody_.seb[AppData.RESBODY_WALK_U].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_NUDE);
				// Slower actions divide frame_ by 12, 10, 20 or 5 before taking the frame modulo,
				// so each frame holds for that many draws.
				this.apdat_.DrawHuman(g, 30, 140, AppData.RESBODY_SIT_DRINK, this.frame_ / 12 % this.apdat_.resBody_.seb[AppData.RESBODY_SIT_DRINK].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 60, 140, AppData.RESBODY_EAT, this.frame_ / 12 % this.apdat_.resBody_.seb[AppData.RESBODY_EAT].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 90, 140, AppData.RESBODY_RELAX1, 0, Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 120, 140, AppData.RESBODY_RELAX2, 0, Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 150, 140, AppData.RESBODY_SIT, 0, Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 30, 170, AppData.RESBODY_RACKET_L, this.frame_ / 10 % this.apdat_.resBody_.seb[AppData.RESBODY_RACKET_L].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 60, 170, AppData.RESBODY_RACKET_R, this.frame_ / 10 % this.apdat_.resBody_.seb[AppData.RESBODY_RACKET_L].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 120, 170, AppData.RESBODY_BATH, this.frame_ / 10 % this.apdat_.resBody_.seb[AppData.RESBODY_BATH].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_NUDE);
				this.apdat_.resGame_.DrawSeb(g, 150f, 170f, AppData.RESGAME_SEB_PINBALL_CHAIR);
				this.apdat_.DrawHuman(g, 150, 165, AppData.RESBODY_CHAIR_SIT, this.frame_ / 20 % this.apdat_.resBody_.seb[AppData.RESBODY_CHAIR_SIT].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 30, 200, AppData.RESBODY_READ, this.frame_ / 5 % this.apdat_.resBody_.seb[AppData.RESBODY_READ].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 60, 200, AppData.RESBODY_SONG, this.frame_ / 10 % this.apdat_.resBody_.seb[AppData.RESBODY_SONG].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				this.apdat_.DrawHuman(g, 90, 200, AppData.RESBODY_DRINK, this.frame_ / 10 % this.apdat_.resBody_.seb[AppData.RESBODY_DRINK].GetMaxFrame(), Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				// Bed, futon and esthetic bed previews sit 40 px apart, and each head's y position
				// includes character.height_.
				int baseX = 90;
				int baseY = 190;
				int sebX = baseX + 31;
				int sebY = baseY + 9;
				int headX = baseX + 31 + 12;
				int headY = baseY - 2 + character.height_;
				int sebId = AppData.RESGAME_SEB_BED;
				this.apdat_.resGame_.DrawSeb(g, (float)sebX, (float)sebY, sebId, this.frame_ / 20 % this.apdat_.resGame_.seb[sebId].GetMaxFrame());
				this.apdat_.DrawHuman(g, headX, headY, AppData.RESBODY_HEAD, AppData.HEAD_SLEEP, Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				baseX += 40;
				sebX = baseX + 32 - 2;
				sebY = baseY + 16 - 1;
				headX = baseX + 42;
				headY = baseY + 3 + character.height_ - 1;
				sebId = AppData.RESGAME_SEB_HUTONN;
				this.apdat_.resGame_.DrawSeb(g, (float)sebX, (float)sebY, sebId, this.frame_ / 20 % this.apdat_.resGame_.seb[sebId].GetMaxFrame());
				this.apdat_.DrawHuman(g, headX, headY, AppData.RESBODY_HEAD, AppData.HEAD_SLEEP, Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
				baseX += 40;
				sebX = baseX + 30 - 5;
				sebY = baseY + 15 - 5;
				this.apdat_.resGame_.DrawSeb(g, (float)sebX, (float)sebY, AppData.RESGAME_SEB_ESTHE_BED, 0);
				sebX = baseX + 37;
				sebY = baseY - 2 + character.height_;
				this.apdat_.DrawHuman(g, sebX, sebY, AppData.RESBODY_HEAD, AppData.HEAD_SLEEP, Human.TYPE_CUSTOMER, character, AppData.HUMANFLAG_BATHROBE);
			}
			else if (this.state_ == 3)
			{
				g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				g.FillRect(0f, 0f, 240f, 240f);
				// Draws up to 16 rows from scrollValue_, 15 px apart. The selected row gets a bar,
				// blue normally and green in all_ mode, and its value is wrapped in << >>.
				for (int k = 0; k < 16; k++)
				{
					int index = this.scrollValue_ + k;
					if (index >= this.charaList_.Length) break;
					if (this.select2_ == index)
					{
						g.DrawString("○", 2f, (float)(k * 15));
					}
					if (this.select2_ == index)
					{
						if (!this.all_)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 100));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 100, 0));
						}
						g.FillRect(14f, (float)(k * 15 - 1), 240f, 14f);
					}
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(this.apdat_.characters_[this.charaList_[index]].name_, 15f, (float)(k * 15));
					string text = JString.ValueOf(this.apdat_.characters_[this.charaList_[index]].popularity_);
					if (this.select2_ == index)
					{
						text = "<< " + text + " >>";
					}
					g.DrawString(text, 120f, (float)(k * 15), Graphics.POS_HORZ_CENTER);
				}
			}
			else if (this.state_ == 4)
			{
				g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				g.FillRect(0f, 0f, 240f, 240f);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString("キャラ  << " + StringUtil.FormatString(JString.ValueOf(this.chara_), 2) + " >>", 20f, 18f);
				Character character2 = this.apdat_.characters_[this.charaList2_[this.chara_]];
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(character2.name_, 120f, 18f);
				// Large preview of the selected character with its current body and its own head_.
				this.DrawHuman(g, 184, 40, AppData.RESBODY_STAND_D, 0, this.body_[this.chara_], character2.head_);
				// Grid of every selectable body, 9 per row; the label of the body currently
				// assigned is red and the others are blue.
				for (int l = 0; l < this.bodyList_.Length; l++)
				{
					int x = 30 + l % 9 * 22;
					int y = 80 + l / 9 * 42;
					this.DrawHuman(g, x, y, AppData.RESBODY_STAND_D, 0, this.bodyList_[l], character2.head_);
					if (this.body_[this.chara_] == this.bodyList_[l])
					{
						g.SetColor(Graphics.GetColorOfRGB(255, 64, 64));
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(64, 64, 255));
					}
					g.DrawString(string.Empty + this.bodyList_[l], (float)x, (float)(y + 2), Graphics.POS_HORZ_CENTER);
				}
			}
		}

		/// <summary>
		/// Draws one frame of a body animation, swapping in the requested head and body sheets.
		/// Each sprite entry holds the image index at [1], source x and y at [2] and [3], size at
		/// [4] and [5], and the offset at [6] and [7]. Entries with a negative image index are
		/// skipped.
		/// </summary>
		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int body, int head)
		{
			ResourceManager resourceManager = this.apdat_.resBody_;
			int[][] sprites = resourceManager.seb[sebId].GetSprites(frame);
			for (int i = 0; i < sprites.Length; i++)
			{
				int[] sprite = sprites[i];
				Image[] images = resourceManager.img;
				int srcX = sprite[2];
				int srcY = sprite[3];
				int imageIndex = sprite[1];
				if (imageIndex >= 0)
				{
					// Image 0 is the head part. Heads below 100 come from resHead_ images 0, 1 and
					// so on, and each image holds 30 heads in two columns of 15 cells of 112x16
					// px. For head 47: image 1, slot 17, column 1 so x grows by 112, row 2 so y
					// grows by 32.
					if (imageIndex == 0)
					{
						images = this.apdat_.resHead_.img;
						int headId = head;
						if (headId < 100)
						{
							srcX %= 112;
							srcY %= 16;
							int headIndex = headId % 30;
							srcX += headIndex / 15 * 112;
							srcY += headIndex % 15 * 16;
							imageIndex = headId / 30;
						}
						else
						{
							// Heads from 100 up use image 2, one 144x16 row each; head 103 reads
							// row 3, so y grows by 48.
							srcX %= 144;
							srcY %= 16;
							srcY += headId % 100 * 16;
							imageIndex = 2;
						}
					}
					else
					{
						// Body parts with image indexes 1..9 are skipped; every index from 10 up
						// is replaced by 10 + body, so the body argument picks the sheet.
						if (imageIndex < 10) continue;
						imageIndex = 10 + body;
					}
					g.DrawImage(images[imageIndex], (float)(x + sprite[6]), (float)(y + sprite[7]), srcX, srcY, sprite[4], sprite[5]);
				}
			}
		}

		/// <summary>
		/// There is nothing to restore beyond the base class; the method returns true.
		/// </summary>
		public override bool Resume()
		{
			base.Resume();
			return true;
		}

		public override bool Finish()
		{
			base.Finish();
			return true;
		}

		/// <summary>
		/// The low 16 bits of the type carry a row index (see Draw), and masking leaves just the
		/// tag. For a menu row this returns select_; otherwise the base class answers.
		/// </summary>
		public override int GetTouchValue(int type, int index)
		{
			type = (int)(type & 0xFFFF0000L);
			if (type == GameView.VALUE_SELECT)
			{
				return this.select_;
			}
			return base.GetTouchValue(type, index);
		}

		/// <summary>
		/// A touch on a menu row sets select_ directly to value; other types go to the base class.
		/// </summary>
		public override void SetTouchValue(int type, int value)
		{
			type = (int)(type & 0xFFFF0000L);
			if (type != GameView.VALUE_SELECT)
			{
				base.SetTouchValue(type, value);
			}
			else
			{
				this.select_ = value;
			}
		}
	}
}
