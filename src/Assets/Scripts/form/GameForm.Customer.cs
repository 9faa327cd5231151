/*
 * Plans the day's customer arrivals, prepares build, road-drag and destruct modes for the map, and
 * spawns customer Humans. CheckIn builds int[] tasks indexed by AppData.CTASK_* and appends them
 * to apdat_.customerTask_ with staggered CTASK_WAIT values. AppearReserve turns one such task into
 * a Human, choosing a guest room and an entrance. BuildMode and DestructMode fill
 * buildPermissions_ as a [row][column] grid, which is the same [y][x] order used for
 * map_.mapchips_. The cell-location helpers return shared scratch arrays that each call
 * overwrites, so callers must copy a result they need to keep.
 */
using System;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;
using java.lang;
using java.util;
using main;
using UnityEngine;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Queue order is invite tasks, then lodging-string event tasks, then the shuffled reserved
		/// customers; only the reserved-customer block is sorted by wait and reordered for customer
		/// slots.
		/// </summary>
		private void CheckIn()
		{
			// Boom flag for this check-in. It is nonzero when the save says so and is forced to 1
			// in the month matched below.
			int num = apdat_.save_.ints[AppData.SAVEI_LODGING_BOOM];
			// Only counts after the first year: the stored month plus one must equal
			// AppData.GW_MONTH.
			bool flag = (0 < apdat_.save_.ints[AppData.SAVEI_YEAR] && apdat_.save_.ints[AppData.SAVEI_MONTH] + 1 == AppData.GW_MONTH);
			if (flag)
			{
				apdat_.ExecEvent(AppData.EVENT_GW, null, null);
				num = 1;
			}
			apdat_.ResetReserve(flag);
			Vector vector = new Vector();
			for (int i = 0; i < apdat_.investData_.Length; i++)
			{
				InvestData investData = apdat_.investData_[i];
				if (investData.type_ == InvestData.TYPE_INVITE)
				{
					// Qualifies when developTime_ is at least developTimeMax_ - 1; for example, a
					// max of 5 accepts a time of 4 or more. Switching the state to STATE_EXECUTE
					// keeps the same invite from being queued again on a later check-in.
					if (investData.state_ == InvestData.STATE_DEVELOP && investData.developTimeMax_ - 1 <= investData.developTime_)
					{
						int[] item = new int[AppData.CTASK_END];
						item[AppData.CTASK_CHARA] = investData.inviteChara_;
						item[AppData.CTASK_INVEST] = investData.id_;
						// Inserting at index 0 keeps every invite task at the front of the vector,
						// and later steps treat the first num2 entries as invites.
						vector.InsertElementAt(item, 0);
						investData.state_ = InvestData.STATE_EXECUTE;
					}
				}
			}
			int num2 = vector.Size();
			int num3 = 0;
			// SAVES_LODGING holds comma-separated entries whose "&"-separated fields are read as a
			// flag (field 0) and a character index (field 1). Here only entries whose flag is 1
			// are counted.
			string[] array = StringUtil.Split(apdat_.save_.strs[AppData.SAVES_LODGING], ",");
			foreach (string text in array)
			{
				string[] array2 = StringUtil.Split(text, "&");
				if (JInteger.ParseInt(array2[0]) == 1)
				{
					num3++;
				}
			}
			// Each invite task and each flagged lodging entry uses up one reservation. For
			// example, 2 invites and 1 flagged entry remove 3 reservations. The loop stops early
			// once no reservations remain.
			for (int j = vector.Size() + num3; j > 0; j--)
			{
				Vector vector2 = new Vector();
				for (int k = 0; k < apdat_.reserveCustomerNum_.Length; k++)
				{
					// Prefers characters that are not sitting in a customer slot, and falls back
					// to any reserved character only when every candidate is slotted.
					if (apdat_.reserveCustomerNum_[k] > 0 && apdat_.GetCustomerSlot(k) == -1)
					{
						vector2.AddElement(new JInteger(k));
					}
				}
				if (vector2.Size() == 0)
				{
					for (int l = 0; l < apdat_.reserveCustomerNum_.Length; l++)
					{
						if (apdat_.reserveCustomerNum_[l] > 0)
						{
							vector2.AddElement(new JInteger(l));
						}
					}
				}
				if (vector2.Size() == 0)
				{
					break;
				}
				int index = AppData.Random(vector2.Size());
				index = ((JInteger)vector2.ElementAt(index)).IntValue();
				apdat_.reserveCustomerNum_[index]--;
			}
			// Each remaining reservation becomes its own task with no investment (-1), appended
			// after the invite tasks.
			for (int m = 0; m < apdat_.reserveCustomerNum_.Length; m++)
			{
				if (apdat_.reserveCustomerNum_[m] > 0)
				{
					for (int n = 0; n < apdat_.reserveCustomerNum_[m]; n++)
					{
						int[] item2 = new int[AppData.CTASK_END];
						item2[AppData.CTASK_CHARA] = m;
						item2[AppData.CTASK_INVEST] = -1;
						vector.AddElement(item2);
					}
				}
			}
			// The day's lodging count covers the new tasks plus guest rooms that are already held,
			// where a room counts only if the reserving customer's reserve_ points back to that
			// same room.
			apdat_.save_.ints[AppData.SAVEI_DAY_LODGING_CUSTOMERS] = vector.Size();
			foreach (Building building in apdat_.map_.GetTypeMapChips(ChipModel.TYPE_GUEST_ROOM))
			{
				if (building.reserveCustomer_ != null && building.reserveCustomer_.reserve_ == building)
				{
					apdat_.save_.ints[AppData.SAVEI_DAY_LODGING_CUSTOMERS]++;
				}
			}
			// Swap shuffle over the reserved tasks only, at indices num2 and above. The partner
			// index is drawn from num2..Size-1, so invites keep their order.
			for (int num4 = num2; num4 < vector.Size(); num4++)
			{
				object item3 = vector.ElementAt(num4);
				int num5 = num2 + AppData.Random(vector.Size() - num2);
				if (num5 != num4)
				{
					vector.SetElementAt(vector.ElementAt(num5), num4);
					vector.SetElementAt(item3, num5);
				}
			}
			// Invite tasks get waits 0, then 15..24 more for each following task. For example, the
			// waits could be 0, 18, 40.
			int num6 = 0;
			for (int num7 = 0; num7 < num2; num7++)
			{
				((int[])vector.ElementAt(num7))[AppData.CTASK_WAIT] = num6;
				apdat_.customerTask_.AddElement(vector.ElementAt(num7));
				num6 += 15 + AppData.Random(10);
			}
			// After the invites, num6 becomes the base wait for all later tasks: 40 if any invite
			// was queued, otherwise 0.
			if (num6 != 0)
			{
				num6 = 40;
			}
			// Removes the invite tasks so the vector holds only reserved customers from here on.
			for (int num8 = 0; num8 < num2; num8++)
			{
				vector.RemoveElementAt(0);
			}
			// 43200 equals 12*60*60. Each remaining task adds 14400/14, applied after the
			// multiplication; for example, 7 tasks give 43200 + 7200 = 50400. num10 converts the
			// gap from GetTime() into wait units and subtracts the base, and it sets the random
			// spread of arrivals.
			int num9 = 43200;
			num9 += vector.Size() * 14400 / 14;
			int num10 = (num9 - apdat_.GetTime()) * AppData.ONE_DAY_WEEK / AppData.FRAME_TIME - num6;
			// Each lodging-string entry becomes an event task (CTASK_EVENT = 1) with waits 0, 8,
			// 16, and so on. Each entry also adds 8 to the base, so regular customers start after
			// these tasks.
			if (StringEx.Length(apdat_.save_.strs[AppData.SAVES_LODGING]) > 0)
			{
				array = StringUtil.Split(apdat_.save_.strs[AppData.SAVES_LODGING], ",");
				for (int num11 = 0; num11 < array.Length; num11++)
				{
					string[] array3 = StringUtil.Split(array[num11], "&");
					int[] item4 = new int[AppData.CTASK_END];
					item4[AppData.CTASK_CHARA] = JInteger.ParseInt(array3[1]);
					item4[AppData.CTASK_EVENT] = 1;
					item4[AppData.CTASK_INVEST] = -1;
					item4[AppData.CTASK_WAIT] = num11 * 8;
					apdat_.customerTask_.AddElement(item4);
					num6 += 8;
				}
			}
			// Marks where the regular customer tasks begin in customerTask_. Only this tail is
			// sorted and reordered below.
			int num12 = apdat_.customerTask_.Size();
			for (int num13 = 0; num13 < vector.Size(); num13++)
			{
				int[] array4 = (int[])vector.ElementAt(num13);
				int num14 = num6;
				// With no boom, the first customer arrives at the base wait and the others at
				// random points within num10. During a boom, customers arrive every 10 units:
				// base, base+10, base+20, and so on.
				if (num == 0)
				{
					if (num13 > 0)
					{
						num14 += AppData.Random(num10);
					}
				}
				else
				{
					num14 += num13 * 10;
				}
				// On the very first check-in (counter 0), every regular customer gets wait 0.
				if (apdat_.save_.ints[AppData.SAVEI_CHECKIN_TIME_COUNT] == 0)
				{
					num14 = 0;
				}
				if (num > 0)
				{
					array4[AppData.CTASK_BOOM] = 1;
				}
				array4[AppData.CTASK_WAIT] = num14;
				apdat_.customerTask_.AddElement(array4);
			}
			// Bubble sort of the tail by CTASK_WAIT in ascending order. It swaps only when one
			// wait is strictly greater, so equal waits keep their order.
			for (int num15 = num12; num15 < apdat_.customerTask_.Size() - 1; num15++)
			{
				for (int num16 = apdat_.customerTask_.Size() - 1; num16 > num15; num16--)
				{
					int[] array5 = (int[])apdat_.customerTask_.ElementAt(num16 - 1);
					int[] array6 = (int[])apdat_.customerTask_.ElementAt(num16);
					if (array5[AppData.CTASK_WAIT] > array6[AppData.CTASK_WAIT])
					{
						apdat_.customerTask_.SetElementAt(array5, num16);
						apdat_.customerTask_.SetElementAt(array6, num16 - 1);
					}
				}
			}
			// For each occupied customer slot, in slot order, the first task for that character is
			// swapped forward to num17. Slotted characters therefore lead the tail even if their
			// waits are larger, and a slot with no matching task is skipped.
			int num17 = num12;
			for (int num18 = 0; num18 < apdat_.customerSlot_.Length; num18++)
			{
				int num19 = apdat_.customerSlot_[num18];
				if (num19 != -1)
				{
					for (int num20 = num17; num20 < apdat_.customerTask_.Size(); num20++)
					{
						int[] array7 = (int[])apdat_.customerTask_.ElementAt(num20);
						if (array7[AppData.CTASK_CHARA] == num19)
						{
							if (num20 != num17)
							{
								object item5 = apdat_.customerTask_.ElementAt(num17);
								apdat_.customerTask_.SetElementAt(array7, num17);
								apdat_.customerTask_.SetElementAt(item5, num20);
							}
							num17++;
							break;
						}
					}
				}
			}
			// Counts check-ins. The zero check above and the early-arrival placement in
			// AppearReserve read this counter.
			apdat_.save_.ints[AppData.SAVEI_CHECKIN_TIME_COUNT] = AppData.ClampMax(apdat_.save_.ints[AppData.SAVEI_CHECKIN_TIME_COUNT] + 1, 2147483647);
			apdat_.save_.ints[AppData.SAVEI_RACK_ROOM] = 0;
		}
		/// <summary>
		/// A seb_ below 100 indexes resChip_ directly. A value of 100 or more indexes
		/// resChipSeason_ by seb_ % 100, so 103 selects seasonal entry 3.
		/// </summary>
		public bririlin.unity.ui.Seb GetChipSeb(data.ChipModel model)
		{
			bririlin.unity.ui.Seb result = null;
			if (model.seb_ < 100)
			{
				result = apdat_.resChip_.seb[model.seb_];
			}
			else
			{
				result = apdat_.resChipSeason_.seb[model.seb_ % 100];
			}
			return result;
		}
		/// <summary>
		/// Uses the same 100 threshold as GetChipSeb, so the returned resource matches the Seb
		/// chosen there.
		/// </summary>
		public bririlin.unity.ui.ResourceManager GetChipResource(data.ChipModel model)
		{
			if (model.seb_ < 100)
			{
				return this.apdat_.resChip_;
			}
			return this.apdat_.resChipSeason_;
		}
		/// <summary>
		/// Models flagged FLAG_CONTINUE enter road-drag building, and all others use single
		/// placement. The permission grid is filled once here for buildNo_, checking each cell as
		/// an anchor through IsBuildPossible(buildNo_, x = j, y = i). The method resets any drag
		/// start, focus and catch, and it always returns true.
		/// </summary>
		public bool BuildMode(int no)
		{
			ChipModel chipModel = apdat_.chipModels_[no];
			buildNo_ = no;
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			if (BitUtil.Check(chipModel.flag_, ChipModel.FLAG_CONTINUE))
			{
				ChangeState(STATE_BUILD_ROAD);
			}
			else
			{
				ChangeState(STATE_BUILD);
			}
			// Only the four bath models get the rotate soft label.
			if (chipModel.id_ == AppData.CHIP_BATH_FEMALE || chipModel.id_ == AppData.CHIP_BATH_MALE || chipModel.id_ == AppData.CHIP_BATH_FEMALE_H || chipModel.id_ == AppData.CHIP_BATH_MALE_H)
			{
				SetSoftLabel(AppData.softLabels_[AppData.SOFT_ROTATE], AppData.softLabels_[softLabels_[state_][1]], null, null);
			}
			buildPermissions_ = JTool.MakeArray<bool[][]>(new int[]
			{
				apdat_.map_.GetHeightNum(),
				apdat_.map_.GetWidthNum()
			});
			for (int i = 0; i < buildPermissions_.Length; i++)
			{
				for (int j = 0; j < buildPermissions_[i].Length; j++)
				{
					buildPermissions_[i][j] = IsBuildPossible(buildNo_, j, i);
				}
			}
			constructBlinkWait_ = 0;
			focus_ = null;
			trackingFocus_ = false;
			catchHuman_ = null;
			buildTouchFrame_ = 0;
			isBuildTrack_ = false;
			return true;
		}
		/// <summary>
		/// Marks which cells can be removed. A cell must be on the lot and its model must carry
		/// FLAG_DESTRUCT and pass its removal term script. When a structure building covers the
		/// cell, that building's model is used instead of the cell's own model.
		/// </summary>
		public bool DestructMode()
		{
			ChangeState(STATE_DESTRUCT);
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			buildPermissions_ = JTool.MakeArray<bool[][]>(new int[]
			{
				apdat_.map_.GetHeightNum(),
				apdat_.map_.GetWidthNum()
			});
			for (int i = 0; i < buildPermissions_.Length; i++)
			{
				for (int j = 0; j < buildPermissions_[i].Length; j++)
				{
					MapChip mapChip = apdat_.map_.mapchips_[i][j];
					ChipModel chipModel = mapChip.GetModel();
					if (mapChip.GetStructBuilding() != null)
					{
						chipModel = mapChip.GetStructBuilding().GetModel();
					}
					buildPermissions_[i][j] = false;
					if (apdat_.map_.CheckLot(j, i))
					{
						if (chipModel != null)
						{
							buildPermissions_[i][j] = BitUtil.Check(chipModel.flag_, ChipModel.FLAG_DESTRUCT);
						}
						// When chipModel is null, the permission is already false, so the && stops
						// before chipModel is touched.
						if (buildPermissions_[i][j] && chipModel.removalTermScript_.Length > 0)
						{
							buildPermissions_[i][j] = apdat_.CheckTermScript(chipModel.removalTermScript_);
						}
					}
				}
			}
			focus_ = null;
			trackingFocus_ = false;
			catchHuman_ = null;
			buildTouchFrame_ = 0;
			isBuildTrack_ = false;
			return true;
		}
		/// <summary>
		/// (xi, yi) is the bottom-right anchor. structure_ parts are offset back by their grid
		/// size, and each part's footprint extends further up and left by sizeWidth_ and
		/// sizeHeight_. For example, a 2x2 structure at (10,10) puts part [0][0] at (9,9). If that
		/// part is 2 wide, cells (9,9) and (8,9) are checked.
		/// </summary>
		public bool IsBuildPossible(int id, int xi, int yi)
		{
			MapChip[][] array = apdat_.map_.mapchips_;
			ChipModel chipModel = apdat_.chipModels_[id];
			for (int i = 0; i < chipModel.structure_.Length; i++)
			{
				for (int j = 0; j < chipModel.structure_[i].Length; j++)
				{
					int num = xi - (chipModel.structure_[i].Length - 1) + j;
					int num2 = yi - (chipModel.structure_.Length - 1) + i;
					ChipModel chipModel2 = apdat_.chipModels_[chipModel.structure_[i][j]];
					for (int k = 0; k < chipModel2.sizeHeight_; k++)
					{
						for (int l = 0; l < chipModel2.sizeWidth_; l++)
						{
							int num3 = num - l;
							int num4 = num2 - k;
							// Any footprint cell that is off the lot, has a null model, already
							// holds this same model, or fails its removal script rejects the whole
							// placement.
							if (!apdat_.map_.CheckLot(num3, num4))
							{
								return false;
							}
							MapChip mapChip = array[num4][num3];
							ChipModel model = mapChip.GetModel();
							if (model == null)
							{
								return false;
							}
							int num5 = model.id_;
							if (num5 == chipModel.id_)
							{
								return false;
							}
							if (model.removalTermScript_.Length > 0 && !apdat_.CheckTermScript(model.removalTermScript_))
							{
								return false;
							}
							// A road cell is judged by the ground under it: the first underStack_
							// entry, or CHIP_GROUND when the stack is empty. That ground id must
							// be listed in the part's buildGrounds_.
							if (model.Check(ChipModel.FLAG_ROAD))
							{
								int num6 = AppData.CHIP_GROUND;
								if (mapChip.underStack_.Size() > 0)
								{
									num6 = ((short[])mapChip.underStack_.FirstElement())[0];
								}
								num5 = num6;
							}
							if (AppData.SearchInteger(chipModel2.buildGrounds_, num5) == -1)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Returns the shared getCurCellLocation_tmp, so the next call overwrites it. The values
		/// are copied out of GetCellLocation's own shared array so that later GetCellLocation calls
		/// do not change this result.
		/// </summary>
		private int[] GetCurCellLocation()
		{
			int[] cellLocation = GetCellLocation(this.apdat_.save_.ints[AppData.SAVEI_CURSOR_X], this.apdat_.save_.ints[AppData.SAVEI_CURSOR_Y]);
			this.getCurCellLocation_tmp[0] = cellLocation[0];
			this.getCurCellLocation_tmp[1] = cellLocation[1];
			return this.getCurCellLocation_tmp;
		}
		/// <summary>
		/// Corrects the picked cell for the height of the chip drawn there. For each CHECK offset
		/// that lands on the lot, the method resolves the position again shifted down by that
		/// neighbour's height. The first offset that gives a different cell wins.
		/// </summary>
		private int[] GetCellLocation(int x, int y)
		{
			int[] cellLocation = this.apdat_.GetCellLocation(x, y);
			int xi = cellLocation[0];
			int yi = cellLocation[1];
			for (int i = 0; i < this.CHECK.Length; i++)
			{
				int checkXi = xi + this.CHECK[i][0];
				int checkYi = yi + this.CHECK[i][1];
				if (this.apdat_.map_.CheckLot(checkXi, checkYi))
				{
					MapChip mapChip = this.apdat_.map_.mapchips_[checkYi][checkXi];
					cellLocation = this.apdat_.GetCellLocation(x, y + mapChip.GetHeight());
					if (cellLocation[0] != xi || cellLocation[1] != yi)
					{
						xi = cellLocation[0];
						yi = cellLocation[1];
						break;
					}
				}
			}
			this.getCellLocation_tmp[0] = xi;
			this.getCellLocation_tmp[1] = yi;
			return this.getCellLocation_tmp;
		}
		/// <summary>
		/// Returns an empty vector until a drag start is recorded. The drag snaps to the longer
		/// axis, and ties go vertical. For example, a start at (2,5) with the cursor at (8,6) gives
		/// row y = 5, x from 2 to 8, each entry tagged 4; a vertical line is tagged 0.
		/// </summary>
		public Vector GetBuildRoadList()
		{
			int[] curCellLocation = this.GetCurCellLocation();
			Vector vector = new Vector();
			if (this.buildRoadStartX_ != -1)
			{
				int minXi = AppData.Min(this.buildRoadStartX_, curCellLocation[0]);
				int minYi = AppData.Min(this.buildRoadStartY_, curCellLocation[1]);
				int maxXi = AppData.Max(this.buildRoadStartX_, curCellLocation[0]);
				int maxYi = AppData.Max(this.buildRoadStartY_, curCellLocation[1]);
				int num5 = 0;
				if (maxXi - minXi > maxYi - minYi)
				{
					maxYi = (minYi = this.buildRoadStartY_);
					num5 = 4;
				}
				else
				{
					maxXi = (minXi = this.buildRoadStartX_);
					num5 = 0;
				}
				for (int i = minYi; i <= maxYi; i++)
				{
					for (int j = minXi; j <= maxXi; j++)
					{
						// Cells outside the map or without a model are left out, so the list can
						// be shorter than the dragged span.
						if (0 <= j && j < this.apdat_.map_.GetWidthNum() && 0 <= i && i < this.apdat_.map_.GetHeightNum())
						{
							MapChip mapChip = this.apdat_.map_.mapchips_[i][j];
							ChipModel model = mapChip.GetModel();
							if (model != null)
							{
								vector.AddElement(new int[]
								{
									mapChip.xi_,
									mapChip.yi_,
									num5
								});
							}
						}
					}
				}
			}
			return vector;
		}
		/// <summary>
		/// Charges the model's price only for dragged cells where IsBuildPossible passes, so cells
		/// that cannot be built are free.
		/// </summary>
		public int GetBuildRoadPrice(int modelNo)
		{
			Vector buildRoadList = this.GetBuildRoadList();
			int price = 0;
			for (int i = 0; i < buildRoadList.Size(); i++)
			{
				int[] cell = (int[])buildRoadList.ElementAt(i);
				MapChip mapChip = this.apdat_.map_.mapchips_[cell[1]][cell[0]];
				if (this.IsBuildPossible(this.apdat_.chipModels_[modelNo].id_, mapChip.xi_, mapChip.yi_))
				{
					price += this.apdat_.chipModels_[modelNo].price_;
				}
			}
			return price;
		}
		/// <summary>
		/// Here modelNo is compared with each cell's model id. Only matching cells add their own
		/// destruct cost.
		/// </summary>
		public int GetDestructRoadPrice(int modelNo)
		{
			Vector buildRoadList = this.GetBuildRoadList();
			int price = 0;
			for (int i = 0; i < buildRoadList.Size(); i++)
			{
				int[] cell = (int[])buildRoadList.ElementAt(i);
				MapChip mapChip = this.apdat_.map_.mapchips_[cell[1]][cell[0]];
				if (mapChip.GetModelId() == modelNo)
				{
					price += mapChip.GetDestructCost();
				}
			}
			return price;
		}
		public void BuildBefore()
		{
		}
		/// <summary>
		/// After a build (not a destruct), clears the model's new_ marker.
		/// </summary>
		public void BuildAfter()
		{
			if (state_ != STATE_DESTRUCT && buildNo_ != -1)
			{
				ChipModel chipModel = apdat_.chipModels_[buildNo_];
				if (chipModel.new_)
				{
					chipModel.new_ = false;
				}
			}
		}
		/// <summary>
		/// Catching a human also makes the camera follow it (trackingFocus_). The cursor start is
		/// saved so the catch can be measured from it.
		/// </summary>
		public void StartCatch(Human human)
		{
			focus_ = human;
			catchHuman_ = human;
			catchMapChip_ = null;
			catchFrame_ = 0;
			catchStartCursorX_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
			catchStartCursorY_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
			ChangeState(STATE_CATCH);
			trackingFocus_ = true;
		}
		/// <summary>
		/// Catching a map chip leaves the camera free and clears any human focus.
		/// </summary>
		public void StartCatch(MapChip mc)
		{
			focus_ = null;
			catchHuman_ = null;
			catchMapChip_ = mc;
			catchFrame_ = 0;
			catchStartCursorX_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
			catchStartCursorY_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
			ChangeState(STATE_CATCH);
			trackingFocus_ = false;
		}
		/// <summary>
		/// Stores the lot size to buy, switches to scene mode, and brings this form to the top of
		/// formMan_.
		/// </summary>
		public void PurchaseLot(int w, int h)
		{
			focus_ = null;
			catchHuman_ = null;
			catchFrame_ = 0;
			catchStartCursorX_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
			catchStartCursorY_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
			ChangeState(STATE_PURCHASE_LOT);
			trackingFocus_ = false;
			sceneMode_ = true;
			purchaseLotWidth_ = w;
			purchaseLotHeight_ = h;
			formMan_.MoveToTop(this);
		}
		public Human AppearReserve(int[] task)
		{
			return this.AppearReserve(task, null);
		}
		/// <summary>
		/// Returns true when any entrance that has appear links lists a room at the same
		/// coordinates as the given room. Rooms are matched by xi_ and yi_, not by reference.
		/// </summary>
		public bool CheckLinkRoomEntrance(Building[] entrancies, MapChip room)
		{
			bool result = false;
			for (int i = 0; i < entrancies.Length; i++)
			{
				if (entrancies[i].linkAppears_.Length != 0)
				{
					for (int j = 0; j < entrancies[i].linkRooms_.Length; j++)
					{
						MapChip mapChip = entrancies[i].linkRooms_[j];
						if (mapChip.xi_ == room.xi_ && mapChip.yi_ == room.yi_)
						{
							result = true;
							break;
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Builds a customer Human from a task. It returns null, without adding the human, when a
		/// regular task finds no entrance. Event tasks do not return null; when no entrance links
		/// to their appear point, the human walks to appearPoints_[0][0] and is removed.
		/// </summary>
		public Human AppearReserve(int[] task, MapChip room)
		{
			this.apdat_.map_.UpdateEntranceLinkFlush();
			Building[] typeMapChips = this.apdat_.map_.GetTypeMapChips(ChipModel.TYPE_ENTRANCE);
			Character character = this.apdat_.characters_[task[AppData.CTASK_CHARA]];
			int num = 0;
			int num2 = 0;
			Human human = new Human(Human.TYPE_CUSTOMER, character.id_);
			Building building = null;
			// Event customers spawn at appearPoints_[1][0]. They use the entrance with the
			// shortest link distance from that point.
			if (task[AppData.CTASK_EVENT] == 1)
			{
				int[][][] array = this.apdat_.map_.appearPoints_;
				num = array[1][0][0];
				num2 = array[1][0][1];
				int num3 = 2147483647;
				Building building2 = null;
				for (int i = 0; i < typeMapChips.Length; i++)
				{
					Building building3 = typeMapChips[i];
					for (int j = 0; j < building3.linkAppears_.Length; j++)
					{
						if (building3.linkAppears_[j].xi_ == num && building3.linkAppears_[j].yi_ == num2 && building3.linkAppearsDist_[j] < num3)
						{
							num3 = building3.linkAppearsDist_[j];
							building2 = building3;
						}
					}
				}
				building = building2;
				if (building == null)
				{
					human.AddCommandMove(this.apdat_.GetCellCenter(array[0][0][0], array[0][0][1]), 0);
					human.AddCommandRemove();
				}
			}
			else
			{
				Building building4 = null;
				int num4 = -1;
				Building building5 = null;
				int num5 = -1;
				Building[] typeMapChips2 = this.apdat_.map_.GetTypeMapChips(ChipModel.TYPE_GUEST_ROOM);
				for (int k = 0; k < typeMapChips2.Length; k++)
				{
					Building building6 = typeMapChips2[k];
					if (this.CheckLinkRoomEntrance(typeMapChips, this.apdat_.map_.mapchips_[building6.yi_][building6.xi_]))
					{
						// A room's score is its popularity for the character's customer zone. The
						// requested room scores int.MaxValue. Without a request, an invite room
						// already holding its invited customer is skipped; with a request, any
						// other invite room is skipped.
						int num6 = typeMapChips2[k].popularity_[(int)character.customerZone_];
						if (room != null && room.xi_ == building6.xi_ && room.yi_ == building6.yi_)
						{
							num6 = 2147483647;
						}
						else if (room == null)
						{
							if (building6.inviteInvestId_ != -1)
							{
								if (building6.reserveCustomer_ != null && building6.reserveCustomer_.inviteInvest_ == building6.inviteInvestId_)
								{
									continue;
								}
							}
						}
						else if (building6.inviteInvestId_ != -1 && (room.xi_ != building6.xi_ || room.yi_ != building6.yi_))
						{
							continue;
						}
						if (num6 > num4)
						{
							num4 = num6;
							building4 = typeMapChips2[k];
						}
						if (num6 > num5 && typeMapChips2[k].reserveCustomer_ == null)
						{
							num5 = num6;
							building5 = typeMapChips2[k];
						}
					}
				}
				// The best free room is preferred over the best room overall. The reservation is
				// made only if the chosen room is still free, so a customer can arrive without a
				// room.
				Building building7 = null;
				if (building5 != null)
				{
					building7 = building5;
				}
				else
				{
					building7 = building4;
				}
				if (building7 != null && building7.reserveCustomer_ == null)
				{
					human.reserve_ = building7;
					building7.reserveCustomer_ = human;
				}
				Building building8 = null;
				int num7 = 2147483647;
				if (building7 != null)
				{
					for (int l = 0; l < typeMapChips.Length; l++)
					{
						Building building9 = typeMapChips[l];
						if (building9.linkAppears_.Length != 0)
						{
							int num8 = -1;
							for (int m = 0; m < building9.linkRooms_.Length; m++)
							{
								MapChip mapChip = building9.linkRooms_[m];
								if (mapChip.xi_ == building7.xi_ && mapChip.yi_ == building7.yi_)
								{
									num8 = m;
									break;
								}
							}
							if (num8 != -1)
							{
								int num9 = 2147483647;
								for (int n = 0; n < building9.linkAppearsDist_.Length; n++)
								{
									if (building9.linkAppearsDist_[n] < num9)
									{
										num9 = building9.linkAppearsDist_[n];
									}
								}
								// Entrance cost is the room link distance, plus that entrance's
								// nearest appear distance, plus twice its customer queue. For
								// example, 6 + 3 + 2 waiting gives 13. The lowest cost wins.
								int num10 = building9.linkRoomsDist_[num8] + num9 + this.apdat_.GetQueueNum(building9.xi_, building9.yi_, Human.TYPE_CUSTOMER) * 2;
								if (num10 < num7)
								{
									num7 = num10;
									building8 = building9;
								}
							}
						}
					}
				}
				else
				{
					Vector vector = new Vector();
					for (int num11 = 0; num11 < typeMapChips.Length; num11++)
					{
						if (typeMapChips[num11].linkAppears_.Length > 0)
						{
							vector.AddElement(typeMapChips[num11]);
						}
					}
					if (vector.Size() > 0)
					{
						int index = AppData.Random(vector.Size());
						building8 = (Building)vector.ElementAt(index);
					}
				}
				if (building8 == null)
				{
					return null;
				}
				building = building8;
				// Non-boom customers spawn at the entrance's nearest appear point. Boom customers
				// all spawn at appearPoints_[1][1].
				if (task[AppData.CTASK_BOOM] == 0)
				{
					int num12 = 2147483647;
					MapChip mapChip2 = null;
					for (int num13 = 0; num13 < building8.linkAppearsDist_.Length; num13++)
					{
						if (building8.linkAppearsDist_[num13] < num12)
						{
							num12 = building8.linkAppearsDist_[num13];
							mapChip2 = building8.linkAppears_[num13];
						}
					}
					num = mapChip2.xi_;
					num2 = mapChip2.yi_;
				}
				else
				{
					num = this.apdat_.map_.appearPoints_[1][1][0];
					num2 = this.apdat_.map_.appearPoints_[1][1][1];
				}
				// During the first check-ins, with more than one task queued, the spawn x is
				// placed relative to the first entrance, 3 left with three tasks or 4 right with
				// two. The spawn y comes from appearPoints_[0][0].
				if (this.apdat_.save_.ints[AppData.SAVEI_CHECKIN_TIME_COUNT] <= 1 && this.apdat_.customerTask_.Size() > 1)
				{
					if (this.apdat_.customerTask_.Size() == 3)
					{
						num = typeMapChips[0].xi_ - 3;
					}
					if (this.apdat_.customerTask_.Size() == 2)
					{
						num = typeMapChips[0].xi_ + 4;
					}
					num2 = this.apdat_.map_.appearPoints_[0][0][1];
				}
			}
			human.x_ = this.apdat_.GetIsometricX(num, num2) + Map.STEP_X;
			human.y_ = this.apdat_.GetIsometricY(num, num2) + Map.STEP_Y;
			human.lodgingDaysMax_ = 1;
			human.flag_ |= Human.FLAG_ENTRANCE;
			if (task[AppData.CTASK_INVEST] != -1)
			{
				human.inviteInvest_ = task[AppData.CTASK_INVEST];
			}
			human.ChangeState(Human.STATE_NORMAL);
			// Young characters get one hour later. Bedtime is 23 hours (24 when young) in seconds,
			// shifted by -1800..+1799. For example, a young character's bedtime falls between
			// 84600 and 88199. Return and wake-up times use the same rule from CHECK_OUT_HOUR.
			int num14 = 60 * 60;
			int num15 = 0;
			if (character.age_ == Character.AGE_YOUNG)
			{
				num15 = 1;
			}
			else if (character.age_ == Character.AGE_MIDDLE)
			{
				num15 = 0;
			}
			human.bedtime_ = (23 + num15) * 60 * 60 + AppData.Random(num14) - num14 / 2;
			human.returnTime_ = (AppData.CHECK_OUT_HOUR + num15) * 60 * 60 + AppData.Random(num14) - num14 / 2;
			human.wakeupTime_ = human.returnTime_;
			// Only customers with an entrance join its lobby queue, and boom customers also get
			// the run flag.
			if (building != null)
			{
				if (task[AppData.CTASK_BOOM] == 1)
				{
					human.flag_ |= Human.FLAG_RUN;
				}
				human.SetQueue(Human.QUEUETYPE_LOBBY_IN, building.xi_, building.yi_, -1);
			}
			this.apdat_.humans_.AddElement(human);
			return human;
		}
		/// <summary>
		/// Picks a day visitor by weighted chance among found, non-group normal characters with
		/// nonzero popularity. A slotted character's weight is halved, to at least 1. For example,
		/// weights 4, 3 (a 6 halved) and 2 give a total of 9, and a roll of 5 falls in the second
		/// range (4..6).
		/// </summary>
		public bool AppearSameDayCustomer()
		{
			if (this.appearSameDayCustomer_tmp == null)
			{
				this.appearSameDayCustomer_tmp = new int[this.apdat_.characters_.Length];
			}
			int num = 0;
			for (int i = 0; i < this.appearSameDayCustomer_tmp.Length; i++)
			{
				this.appearSameDayCustomer_tmp[i] = 0;
				Character character = this.apdat_.characters_[i];
				if (character.CheckNormalCustomer() && character.state_ != Character.STATE_UNFINDED)
				{
					if (character.popularity_ != 0)
					{
						if (!character.CheckGroupCustomer())
						{
							bool flag = false;
							for (int j = 0; j < this.apdat_.customerSlot_.Length; j++)
							{
								if (this.apdat_.customerSlot_[j] == i)
								{
									flag = true;
								}
							}
							this.appearSameDayCustomer_tmp[i] = character.popularity_;
							if (flag)
							{
								this.appearSameDayCustomer_tmp[i] = AppData.ClampMin(this.appearSameDayCustomer_tmp[i] / 2, 1);
							}
							num += this.appearSameDayCustomer_tmp[i];
						}
					}
				}
			}
			int num2 = AppData.Random(num);
			num = 0;
			for (int k = 0; k < this.appearSameDayCustomer_tmp.Length; k++)
			{
				num += this.appearSameDayCustomer_tmp[k];
				if (num2 < num)
				{
					num2 = k;
					break;
				}
			}
			Character character2 = this.apdat_.characters_[num2];
			Human human = new Human(Human.TYPE_CUSTOMER, character2.id_);
			int[][][] array = this.apdat_.map_.appearPoints_;
			// The destination sidewalk group is always different from the start group: the offset
			// is 1..Length-1, taken modulo the group count.
			int num3 = AppData.Random(array.Length);
			int num4 = AppData.Random(array[num3].Length);
			int num5 = (num3 + 1 + AppData.Random(array.Length - 1)) % array.Length;
			int num6 = AppData.Random(array[num5].Length);
			int x = array[num3][num4][0];
			int y = array[num3][num4][1];
			int num7 = AppData.Random(10) - 5;
			// Jitter of -5..4 is applied only on an axis whose SIDEWALK_DIRECT component is 0,
			// because (d+1)%2 is 1 only when d is 0. This spreads walkers across the sidewalk.
			int[] cellCenter = this.apdat_.GetCellCenter(x, y, num7 * ((Map.SIDEWALK_DIRECT[num3][0] + 1) % 2), num7 * ((Map.SIDEWALK_DIRECT[num3][1] + 1) % 2));
			human.x_ = cellCenter[0];
			human.y_ = cellCenter[1];
			human.lodgingDaysMax_ = 0;
			human.ChangeState(Human.STATE_NORMAL);
			// Lodging-only facilities are always dropped from interests, and each non-bath
			// facility is dropped with 1/2 chance.
			for (int l = 0; l < human.interests_.Length; l++)
			{
				ChipModel chipModel = this.apdat_.chipModels_[Character.interestsFacilitys_[l]];
				if (chipModel.Check(ChipModel.FLAG_LODGING_CUSTOMER))
				{
					human.interests_[l] = -1;
				}
				if (chipModel.type_ != ChipModel.TYPE_BATH && AppData.Random(2) == 0)
				{
					human.interests_[l] = -1;
				}
			}
			int num8 = 60 * 60;
			human.returnTime_ = AppData.NIGHT_HOUR * 60 * 60 + AppData.Random(num8);
			// When the start and end rows differ by at most 1, the walker moves directly; a
			// difference of exactly 1 also shifts to the next point in the group. Larger gaps use
			// a stepped move whose flag is true when the start is lower on the map.
			int num9 = array[num5][num6][1] - array[num3][num4][1];
			if (-1 <= num9 && num9 <= 1)
			{
				if (num9 != 0)
				{
					num6 = (num6 + 1) % array[num5].Length;
				}
				x = array[num5][num6][0];
				y = array[num5][num6][1];
				cellCenter = this.apdat_.GetCellCenter(x, y, num7 * ((Map.SIDEWALK_DIRECT[num5][0] + 1) % 2), num7 * ((Map.SIDEWALK_DIRECT[num5][1] + 1) % 2));
				human.AddCommandMove(cellCenter, 0);
			}
			else
			{
				bool flag2 = array[num3][num4][1] > array[num5][num6][1];
				x = array[num5][num6][0];
				y = array[num5][num6][1];
				cellCenter = this.apdat_.GetCellCenter(x, y, num7 * ((Map.SIDEWALK_DIRECT[num5][0] + 1) % 2), num7 * ((Map.SIDEWALK_DIRECT[num5][1] + 1) % 2));
				human.AddCommandMoveStep(cellCenter[0], cellCenter[1], 0, flag2);
			}
			// A day visitor has no lodging days and is removed after reaching its destination.
			human.AddCommandRemove();
			this.apdat_.humans_.AddElement(human);
			return true;
		}
		/// <summary>
		/// Remembers the invite so the next room choice can use it, runs the guide event with the
		/// save name and character name separated by a tab, and shows an assist popup asking for a
		/// guest room.
		/// </summary>
		public void GuideRoomMode(InvestData invest)
		{
			this.inviteInvest_ = invest;
			Character character = this.apdat_.characters_[invest.inviteChara_];
			this.apdat_.ExecEvent(AppData.EVENT_GUIDE_ROOM, this.apdat_.save_.strs[AppData.SAVES_NAME] + "\t" + character.name_, null);
			this.apdat_.AddPopupMessage(AppData.POPUP_ASSIST, "客室を選んでください", 100, 10, AppData.POPLENGTH * 2, 0);
			this.ChangeState(STATE_GUIDE_ROOM);
		}
		public override int GetTouchValue(int type, int index)
		{
			return base.GetTouchValue(type, index);
		}
		public override void SetTouchValue(int type, int value)
		{
			base.SetTouchValue(type, value);
		}
		/// <summary>
		/// Touches on component 17 are passed to the camera and return false. All other touches
		/// return true.
		/// </summary>
		public override bool OnTouchEvent(TouchEvent e)
		{
			if (e.component.id == 17)
			{
				this.OnTouchCamera(e.type, e.component.value, e);
				return false;
			}
			return true;
		}
	}
}
