/*
 * Draws one of three dialogs, chosen by type_. The first is a facility info window whose page kind
 * comes from buildInfoPages_[page_]. The second is the animated result of using an item on a
 * facility, timed by frame_. The third is a description dialog. Nothing is computed here for later
 * use: the method only reads state that the rest of SubForm must have filled in beforehand, such
 * as chipModel_, mapchip_, list1_, list2_, list3_, ary1_, ary2_, scrollValue_ and select_. All
 * coordinates are offsets from the box rectangle that DrawWindow returns. Tappable areas are
 * registered with GameView.AddTouch as each dialog is drawn.
 */
using System;
using java.lang;
using bririlin.unity.ui;
using bririlin.unity.surface;
using game;
using data;
using main;
using surface;

namespace form
{
	public partial class SubForm : MyFormBase
	{

// 描画関数
// ----------------------------------------------------------------

	private void _draw4(Graphics g)
	{
		// Facility info window. Each bonus shown here combines the model's own bonus with, when a
		// map chip is present, the placed building's bonus and its mood contribution.
		if(type_ == TYPE_BUILD_INFO)
		{
			int[] rect;
			int i;
			int n;
			int cnt;
			// isVisit decides whether the page arrows, the page counter and the popularity/charge
			// table appear. Facilities without FLAG_VISIT show only upkeep, the image and the
			// explanation.
			bool isVisit = chipModel_.Check(ChipModel.FLAG_VISIT);
			int flag;
			int x;
			int w;
			string title;
			int upkeep = chipModel_.upkeep_;
			// building stays null when no map chip is shown. Every building read in the default,
			// efficacy and affinity pages below checks for that first.
			Building building = null;
			if(mapchip_ != null)
				building = mapchip_.GetBuilding(true);
			
			flag = WNDFLAG_BOX;
			title = LT("施設情報");
			if(isVisit == true)
			{
				flag |= WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;
				// The page counter is 1-based: page_ 0 with a three-entry buildInfoPages_ reads
				// "1/3".
				title += " " + (page_ + 1) + "/" + buildInfoPages_.Length;
			}
			// DrawWindow returns the box edges, indexed by the WNDRET_* constants. Every later
			// coordinate in this branch is measured from them.
			rect = DrawWindow(g, AppData.WINDOW1_WIDTH, AppData.WINDOW1_HEIGHT, title, 8, 24, 21, 80, flag);
			x = rect[WNDRET_BOX_LEFT] + 10;
			i = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);
			// buildInfoPages_ maps the displayed page index to a page kind, so the order and count
			// of pages are set by whatever fills that array.
			int page = buildInfoPages_[page_];
			if(page == BUILDINFOPAGE_DEFAULT)
			{
				string name;

				name = chipModel_.name_;
				if(mapchip_ != null)
					name = mapchip_.GetModelAndBuildingName();
				g.SetColor(Graphics.GetColorOfRGB(0x00, 0x00, 0x00));
				g.DrawString(name, 120, i, Graphics.POS_HORZ_CENTER);
				// The stats column starts 70 pixels to the right of the text margin, leaving a
				// column on the left for the facility image.
				x = x + 60 + 10;

				i = rect[WNDRET_BOX_TOP] + 7;
				i = i + 5;
				// n keeps the top of the stats column. Comparing it with i further down tells
				// whether any stats row was drawn.
				n = i;
				// The upkeep row appears only for positive upkeep. Zero upkeep draws nothing and
				// adds no vertical space.
				if(upkeep > 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "維持/月", x, i);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), YEN("\\", upkeep), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
					i += 16;
				}
				if(isVisit == true)
				{
					i += 8;
					int nx;
					int nw;
					int nmargin;
					
					nx = x + 34;
					// nw spans from just left of the stats column to the right padding. The four
					// rectangles form the grid of a two-column table (popularity, charge) with a
					// base row and a bonus row.
					nw = (rect[WNDRET_BOX_RIGHT] - 10) - (x - 2) + 5;
					nmargin = 49;
					g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
					g.DrawRect(x - 5, i + 12+1, nw-1+2, 16);
					g.DrawRect(x - 5, i + 12+1 + 16, nw-1+2, 16);
					g.DrawRect(x + 32, i - 3, 31, nmargin-1);
					g.DrawRect(x + 32 + 31, i - 3, nw - 67, nmargin-1);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					{
						g.DrawString(LF("10,,+1"), "人気", nx + 14, i, Graphics.POS_HORZ_CENTER);
						// The charge header is centred between the end of the popularity column
						// (nx + 28) and the right padding.
						g.DrawString(LF("10,,+1"), "料金", nx + 28 + ((rect[WNDRET_BOX_RIGHT] - 10) - (nx + 28)) / 2 + 2, i, Graphics.POS_HORZ_CENTER);
					}
					i += 16;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "基本", x, i);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), JString.ValueOf(chipModel_.satisfaction_), nx + 28-2, i, Graphics.POS_HORZ_RIGHT);
					g.DrawString(LF("10,,+1"), YEN("\\", chipModel_.earnings_), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
					i += 16;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "ﾎﾞｰﾅｽ", x, i);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					// Bonus popularity is the model bonus plus the building bonus plus the
					// building's mood satisfaction. Bonus charge adds up the same way. With no
					// building, only the model bonus is shown.
					g.DrawString(LF("10,,+1"), JString.ValueOf(chipModel_.bonusSatisfaction_ + (building==null?0:building.bonusSatisfaction_ + building.GetMoodSatisfaction())), nx + 28-2, i, Graphics.POS_HORZ_RIGHT);
					g.DrawString(LF("10,,+1"), YEN("\\", chipModel_.bonusEarnings_ + (building==null?0:building.bonusCharge_ + building.GetMoodCharge())), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
					i += 20;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "合計", x, i);
					int n1, n2, n3;
					// The totals are built from the same terms as the rows above, so Total equals
					// base plus bonus. Example: satisfaction 10, model bonus 2, building bonus 3
					// and mood 1 give 16.
					n1 = chipModel_.satisfaction_ + chipModel_.bonusSatisfaction_;
					n2 = chipModel_.earnings_ + chipModel_.bonusEarnings_;
					if(building != null)
					{
						n1 += building.bonusSatisfaction_ + building.GetMoodSatisfaction();
						n2 += building.bonusCharge_ + building.GetMoodCharge();
					}
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), JString.ValueOf(n1), nx + 28-2, i, Graphics.POS_HORZ_RIGHT);
					g.DrawString(LF("10,,+1"), YEN("\\", n2), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);

					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "景色", rect[WNDRET_BOX_LEFT] + 10, i);
					// The scenery value comes from the building's mood_ when a building exists,
					// otherwise from the model's GetMood(). Zero is shown as "--" instead of the
					// number image.
					n3 = chipModel_.GetMood();
					if(building != null)
						n3 = building.mood_;
					if(n3 == 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LF("10,,+1"), "--", x - 13, i, Graphics.POS_HORZ_RIGHT);
					}
					else
					{
						apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM21, JString.ValueOf(n3), x - 13, i, 0, 4);
					}
					i += 16;
				}
				
				int t;
				x = rect[WNDRET_BOX_LEFT] + 10 + 2;
				// n == i means neither upkeep nor visit rows were drawn. The image is then centred
				// in the box instead of sitting in the 64-pixel left column.
				if(n == i)
				{
					x = rect[WNDRET_BOX_LEFT] + (rect[WNDRET_BOX_RIGHT] - rect[WNDRET_BOX_LEFT]) / 2 - game.Map.SIZE_W / 2;
					t = 0;
					// When the model has scenery but no visit table, the clip loses 18 pixels and
					// the image moves up 18. This leaves room for the scenery line drawn at box
					// bottom minus 54.
					if(chipModel_.GetMood() > 0 && isVisit == false)
						t = 18;
					g.SetClip(0, n - 5-2, 240, 81-t);
					n -= t;
				}
				else
					g.SetClip(x - 4, n - 5-2, 64, 81);
				
				// i is reused as the image's base y: 7 pixels below the stats top (n - 5 + 12).
				i = (n - 5) + 12;
				int wn;
				int hn;
				int mf;
				// wn and hn are the footprint size minus one. Shifting x by (hn - wn) * STEP_X / 2
				// re-centres footprints that are not square. Example: width 1 and height 2 shift
				// the image left by STEP_X / 2.
				wn = chipModel_.GetWidthNum()-1;
				hn = chipModel_.GetHeightNum()-1;
				// A placed chip supplies its current animation frame. Otherwise the model's frame
				// is used, clamped to at least 0.
				mf = AppData.ClampMin(chipModel_.frame_, 0);
				if(mapchip_ != null)
					mf = mapchip_.GetFrame();
				apdat_.DrawChipModel(g, chipModel_,
				                     x - (hn - wn) * game.Map.STEP_X / 2,
				                     i + 35,
				                     true,
				                     mf);
				// The clip is cleared so that the text drawn below is not cut off by the image
				// clip.
				g.ClearClip();
				if(chipModel_.GetMood() > 0 && isVisit == false)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), "景色", 120 - 5, rect[WNDRET_BOX_BOTTOM] - 54, Graphics.POS_HORZ_RIGHT);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM21, ":" + chipModel_.GetMood(), 120 + 5, rect[WNDRET_BOX_BOTTOM] - 54, 0);
				}
				
				int ty;
				// The explanation occupies 28 pixels above the footer, and moves 16 pixels lower
				// when the visit table is shown.
				ty = rect[WNDRET_BOX_BOTTOM] - 5 - 28 - 2;
				if(isVisit == true)
					ty += 16;
				TextLayout.Draw(
					g,
					chipModel_.explain_,
					rect[WNDRET_BOX_LEFT] + 8,
					ty,
					(rect[WNDRET_BOX_RIGHT] - rect[WNDRET_BOX_LEFT]) - 8 * 2,
					28,
					Graphics.GetColorOfRGB(30, 30, 30),
					4,
					0);
				
				i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				string str = null;
				// The use-item prompt appears only for a placed facility that takes visitors.
				// Otherwise str stays null and neither the command nor its touch area is drawn.
				if(mapchip_ != null && isVisit == true)
					str = "決定ｷｰでｱｲﾃﾑを使う";
				if(str != null)
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					int[] rect2;
					rect2 = DrawCommand(g, str, 120, i, 2, true, 1, true);
					// Registers the drawn command's rectangle, as returned by DrawCommand, under
					// touch id 2.
					GameView.AddTouch(g, 2, rect2[0], rect2[1], rect2[2], rect2[3], 0, TouchOption.Create(2));
				}
			}
			else if(page == BUILDINFOPAGE_EFFICACY)
			{
				// Efficacy page. There is one row per list2_ entry, and each entry is an efficacy
				// index or -1 for an empty row.
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("温泉の効能表", 120, i, Graphics.POS_HORZ_CENTER);
				int j;
				i = rect[WNDRET_BOX_TOP] + 7;
				for(j = 0;j < list2_.Length;j ++)
				{
					int w2;
					int i3;
					
					w2 = 0;
					// The last row is one pixel shorter (w2 = -1).
					if(j == list2_.Length - 1)
						w2 = -1;
					w = rect[WNDRET_BOX_RIGHT] - rect[WNDRET_BOX_LEFT] - 10 - 10;
					// i3 is the width of the name column, half the inner width plus 40. The rest
					// of the row holds the rank icons.
					i3 = w / 2 + 40;
					if(select_ == j)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(rect[WNDRET_BOX_LEFT] + 10+1, i+1, w-1 - 1, 16 + w2-1);
					}
					// The touch value ORs the row index into 0x20000, so a tap reports which row
					// was hit.
					GameView.AddTouch(
						g,
						10,
						rect[WNDRET_BOX_LEFT] + 10+1,
						i+1,
						w-1 - 1,
						16 + w2-1,
						0x20000 | j,
						TouchOption.Create(16));
					g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
					g.DrawRect(rect[WNDRET_BOX_LEFT] + 10, i, w-1, 16 + w2);
					g.DrawRect(rect[WNDRET_BOX_LEFT] + 10, i, i3, 16 + w2);
					int n2;
					n2 = list2_[j];
					// The name and ranks are drawn only for discovered efficacies. Rows that are
					// -1 or undiscovered keep just their borders.
					if(n2 != -1 && apdat_.efficacyData_[n2].state_ == EfficacyData.STATE_FINDED)
					{
						g.SetColor(Graphics.GetColorOfRGB(96, 64, 32));
						g.DrawString(apdat_.efficacyData_[n2].name_, rect[WNDRET_BOX_LEFT] + 10 + i3 / 2 + 1, i + 3, Graphics.POS_HORZ_CENTER);
						int k;
						int k4;
						k4 = rect[WNDRET_BOX_LEFT] + 10 + i3 + 5;
						for(k = 0;k < EfficacyData.RANK_MAX;k ++)
						{
							int f6;
							
							f6 = 0;
							if(building != null)
								if(k < building.efficacies_[n2])
									f6 = 6;
							if(k < chipModel_.efficacies_[n2])
								f6 = 1;
							apdat_.resCom_.DrawSeb(g, k4, i + 3, AppData.RESCOM_SEB_AFFINITY, f6);
							k4 += 14;
						}
					}
					if(select_ == j)
					{
						// The finger cursor is drawn at x - 10, just left of the selected row.
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, x - 10, i + 6, apdat_.resCom_.img, -1);
					}
					i = i + 16;
				}
				
				i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				// The footer shows the icon legend when the selected row is empty or undiscovered,
				// and otherwise the selected efficacy's explanation.
				if(list2_[select_] == -1 || apdat_.efficacyData_[list2_[select_]].state_ == EfficacyData.STATE_UNFINDED)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					apdat_.resCom_.DrawSeb(g, x, i + 1, AppData.RESCOM_SEB_AFFINITY, 1);
					g.DrawString("基本の効能", x + 20, i);
					
					apdat_.resCom_.DrawSeb(g, 140, i + 1, AppData.RESCOM_SEB_AFFINITY, 6);
					g.DrawString("ボーナス", 140 + 20, i);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString2(apdat_.efficacyData_[list2_[select_]].explain_, 120, i, 2);
				}
			}
			else if(page == BUILDINFOPAGE_AFFINITY)
			{
				// Affinity page. The scroll range is ary2_.Size(). Position 0 shows the
				// customer-zone chart, and each higher position shows ary2_ at that index, which
				// is an array of combination indices. Entry 0 is therefore never shown by this
				// page.
				DrawScroll(g, rect, ary2_.Size(), 1, 0, -1);
				if(scrollValue_ == 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("相性によって人気と料金が更にｱｯﾌﾟ", 120, i, Graphics.POS_HORZ_CENTER);
					i = rect[WNDRET_BOX_TOP] + 7 + 18;
					int j;
					CustomerZone cusZone;
					// Each GENDER_SEPARATE_LIST row is one age band, holding one zone id per
					// gender column. The row label is the age_ of the first zone in it.
					for(j=0;j<CustomerZone.GENDER_SEPARATE_LIST.Length;j++)
					{
						cusZone = apdat_.customerZone_[CustomerZone.GENDER_SEPARATE_LIST[j][0]];
						int y;
						y = i + 4 + j * 20;
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(cusZone.age_, x, y);
						int k;
						for(k=0;k<CustomerZone.GENDER_SEPARATE_LIST[j].Length;k++)
						{
							cusZone = apdat_.customerZone_[CustomerZone.GENDER_SEPARATE_LIST[j][k]];
							int[] rect2;
							rect2 = apdat_.GetEvenlyDivisionArea(x + 29, rect[WNDRET_BOX_RIGHT] - 10, 10, k, 2);
							int w2;
							w2 = rect2[1] - rect2[0];
							// The first row paints a column background of (Length - 2) * 20 + 15
							// pixels, which covers every row except the last; the last row paints
							// its own 15 pixels. Example: with 4 rows the first fill is 55 pixels
							// high and ends where row 2's cell ends.
							if(j == 0)
							{
								g.SetColor(Graphics.GetColorOfRGB(230, 255, 240));
								g.FillRect(rect2[0], y - 2, w2, (CustomerZone.GENDER_SEPARATE_LIST.Length - 2) * 20 + 15);
								if(k == 0)
								{
									g.SetColor(Graphics.GetColorOfRGB(000, 000, 255));
									g.DrawString("男性", rect2[0] + w2 / 2, y - 18, Graphics.POS_HORZ_CENTER);
								}
								else
								{
									g.SetColor(Graphics.GetColorOfRGB(255, 000, 000));
									g.DrawString("女性", rect2[0] + w2 / 2, y - 18, Graphics.POS_HORZ_CENTER);
								}
							}
							else if(j == CustomerZone.GENDER_SEPARATE_LIST.Length - 1)
							{
								g.SetColor(Graphics.GetColorOfRGB(230, 255, 240));
								g.FillRect(rect2[0], y - 2, w2, 15);
							}
							int num1, num2;
							// Affinities are converted to half-icon units by integer division by
							// AFFINITY_UNIT. The base-plus-bonus sum is capped at AFFINITY_MAX /
							// AFFINITY_UNIT.
							num1 = chipModel_.customerZoneAffinity_[cusZone.id_] / ChipModel.AFFINITY_UNIT;
							num2 = 0;
							if(building != null)
								num2 = building.customerZoneAffinity_[cusZone.id_] / ChipModel.AFFINITY_UNIT;
							int l, l2, lmax;
							l2 = y - 1;
							lmax = AppData.ClampMax(num1 + num2, ChipModel.AFFINITY_MAX / ChipModel.AFFINITY_UNIT);
							// Two units share one icon position, x = left + l / 2 * 14. An even l
							// first draws the empty frame 0, then half-frame type + l % 2. Base
							// units use frames 2/3 and bonus units use 4/5. Example: num1 3 and
							// num2 2 fill icon 0 with base, split icon 1 into base and bonus
							// halves, and put bonus in the left half of icon 2.
							for(l = 0;l < lmax;l ++)
							{
								int x2;
								x2 = rect2[0] + l / 2 * 14;
								if(l % 2 == 0)
									apdat_.resCom_.DrawSeb(g, x2, l2 + 1, AppData.RESCOM_SEB_AFFINITY, 0);
								int type;
								type = 2;
								if(l >= num1)
									type = 4;
								apdat_.resCom_.DrawSeb(g, x2, l2 + 1, AppData.RESCOM_SEB_AFFINITY, type + l % 2);
							}
						}
					}
					
					i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					apdat_.resCom_.DrawSeb(g, x, i + 1, AppData.RESCOM_SEB_AFFINITY, 1);
					g.DrawString("基本の相性", x + 20, i);
					
					apdat_.resCom_.DrawSeb(g, 140, i + 1, AppData.RESCOM_SEB_AFFINITY, 6);
					g.DrawString("ボーナス", 140 + 20, i);
				}
				else
				{
					int[] sAry;
					sAry = (int[])ary2_.ElementAt(scrollValue_);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(chipModel_.name_ + LT(" と"), x, i);
					i = rect[WNDRET_BOX_TOP] + 7;
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					if(sAry.Length == 0)
						g.DrawString("影響のある物は周囲にありません", x, i);
					int j;
					for(j=0;j<sAry.Length;j ++)
					{
						CombinationData combinationData;
						combinationData = apdat_.combinationData_[sAry[j]];
						int y;
						y = i;
						// The explanation is centred vertically against the list of facility
						// names, offset by ((n - 2) * 16 + 12) / 2. Example: three names give 14
						// pixels.
						if(combinationData.aroundFacility_.Length > 1)
							y += (AppData.ClampMin(combinationData.aroundFacility_.Length-2, 0) * 16 + 12) / 2;
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LF("10,+2,+1"), combinationData.explain_, rect[WNDRET_BOX_RIGHT] - 10, y, Graphics.POS_HORZ_RIGHT);
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						int k, k2;
						for(k=0;k<combinationData.aroundFacility_.Length;k++)
						{
							k2 = combinationData.aroundFacility_[k];
							// When this facility is not among the combination's facilities_, its
							// own id in the around list is shown as the first facility of
							// facilities_ instead.
							if(AppData.SearchInteger(combinationData.facilities_, chipModel_.id_) == -1)
							{
								if(k2 == chipModel_.id_)
									k2 = combinationData.facilities_[0];
							}
							// Names are joined with " と", which is left off after the last name.
							g.DrawString(LF("10,-2,+1"), apdat_.chipModels_[k2].name_ + ((k >= combinationData.aroundFacility_.Length-1)?"":LT(" と")), x, i);
							i += 16;
						}
						g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
						g.DrawLine(rect[WNDRET_BOX_LEFT] + 2, i - 3, rect[WNDRET_BOX_RIGHT] - 3, i - 3, 1);
					}
					
					i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					apdat_.resCom_.DrawSeb(g, x, i + 1, AppData.RESCOM_SEB_AFFINITY, 6);
					g.DrawString("発生している施設の影響効果", x + 20, i);
				}
			}
			else if(page == BUILDINFOPAGE_RECORD)
			{
				// Record page. ary1_ holds the rows. A one-element array is a month separator
				// holding a zero-based month; any other array is read through the
				// Building.VRECORD_* indices.
				int j;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("利用客の履歴", x, i);
				g.DrawString(LF("-1,+20"), "満足", rect[WNDRET_BOX_RIGHT] - 10 - 70, i, Graphics.POS_HORZ_RIGHT);
				g.DrawString("料金", rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
				DrawScroll(g, rect, ary1_.Size(), SHOW_BUILD_RECORD_H, 0, -1);
				i = rect[WNDRET_BOX_TOP] + 7;
				// Shows at most SHOW_BUILD_RECORD_H rows starting at scrollValue_, and stops early
				// at the end of ary1_.
				for(j=scrollValue_;j < scrollValue_ + SHOW_BUILD_RECORD_H;j++)
				{
					int[] sAry;
					
					if(j >= ary1_.Size())
						break;
					sAry = (int[])ary1_.ElementAt(j);
					if(sAry.Length == 1)
					{
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.FillRect(x - 1, i - 1, (rect[WNDRET_BOX_RIGHT] - 10) - x + 2, 14);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LT("<0>月", sAry[0] + 1), x + 6, i);
					}
					else
					{
					// cnt is reused as the flag set for drawing the customer: always a bathrobe,
					// plus nude for bath facilities.
					cnt = AppData.HUMANFLAG_BATHROBE;
					if(chipModel_.type_ == ChipModel.TYPE_BATH)
						cnt |= AppData.HUMANFLAG_NUDE;
					apdat_.DrawHuman(g, x + 6, i + 12, AppData.RESBODY_BUSTUP, 0, Human.TYPE_CUSTOMER, apdat_.characters_[sAry[Building.VRECORD_CHARA]], cnt);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(apdat_.characters_[sAry[Building.VRECORD_CHARA]].name_, x + 15, i);
					// -1 means no value, and that cell is left blank.
					if(sAry[Building.VRECORD_SATISFACTION] != -1)
						g.DrawString(LT("<0>P", sAry[Building.VRECORD_SATISFACTION]), rect[WNDRET_BOX_RIGHT] - 80, i, Graphics.POS_HORZ_RIGHT);
					if(sAry[Building.VRECORD_MONEY] != -1)
						g.DrawString(YEN("円", sAry[Building.VRECORD_MONEY]), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
					}
					i = i + 16;
				}
				
				i = rect[WNDRET_BOX_BOTTOM] - 21;
				g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
				g.DrawLine(rect[WNDRET_BOX_LEFT] + 2, i, rect[WNDRET_BOX_RIGHT] - 3, i, 1);
				i += 4;
				
				int tM;
				tM = 0;
				int tS;
				tS = 0;
				int cnt2;
				cnt2 = 0;
				// The totals cover every record, not just the visible ones. Separators are
				// skipped, and a -1 value is left out of its sum while the person is still
				// counted. Example: money 500, -1 and 300 give 800 yen from 3 people.
				for(j=0;j<ary1_.Size();j ++)
				{
					int[] sAry;
					sAry = (int[])ary1_.ElementAt(j);
					if(sAry.Length <= 1)
						continue;
					if(sAry[Building.VRECORD_MONEY] != -1)
						tM += sAry[Building.VRECORD_MONEY];
					if(sAry[Building.VRECORD_SATISFACTION] != -1)
						tS += sAry[Building.VRECORD_SATISFACTION];
					
					++ cnt2;
				}
				
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("合計", x, i);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LT("人", cnt2), x + 60, i, Graphics.POS_HORZ_RIGHT);
				g.DrawString(LT("P", tS), rect[WNDRET_BOX_RIGHT] - 80, i, Graphics.POS_HORZ_RIGHT);
				g.DrawString(YEN("円", tM), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
				i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("過去最高記録", x, i);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The best-ever satisfaction and charge are read from the building.
				g.DrawString(LT("<0>P", building.highestSatisfaction_), rect[WNDRET_BOX_RIGHT] - 80, i, Graphics.POS_HORZ_RIGHT);
				g.DrawString(YEN("円", building.highestCharge_), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
			} else if(page == BUILDINFOPAGE_ITEM)
			{
				// Item page. It lists the item indices in list1_, each with its use count from
				// chipModel_.itemUseNum_, in scrolled rows of SHOW_BUILD_ITEM_H.
				int j;
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString("使用アイテム", x + 20, i);
				g.DrawString("回数", rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
				DrawScroll(g, rect, list1_.Length, SHOW_BUILD_ITEM_H, 0, -1);
				i = rect[WNDRET_BOX_TOP] + 7;
				for(j=scrollValue_;j < scrollValue_ + SHOW_BUILD_ITEM_H;j++)
				{
					int tmp;
					
					if(j >= list1_.Length)
						break;
					tmp = list1_[j];
					ItemData itemData = apdat_.itemData_[tmp];
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(itemData.name_, x + 20, i);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LT("<0>個", chipModel_.itemUseNum_[tmp]), rect[WNDRET_BOX_RIGHT] - 10, i, Graphics.POS_HORZ_RIGHT);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					apdat_.DrawIcon(g, x, i - 3, itemData.icon_);
					
					i += 16;
				}
				
				i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("この施設に使用したｱｲﾃﾑの履歴", 120, i, Graphics.POS_HORZ_CENTER);
			}
		}
		else if(type_ == TYPE_USE_FACILITY)
		{
			// Item-use result. page_ 0 animates the item and the change in charge and popularity.
			// Other pages animate one category of result, described by ary1_.
			int[] rect;
			int x;
			int i;
			
			rect = DrawWindow(g, AppData.WINDOW24_WIDTH, AppData.WINDOW24_HEIGHT, "施設の強化", 8, 24, 21, 80, WNDFLAG_BOX);
			x = rect[WNDRET_BOX_LEFT] + 10;
			i = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);
			g.SetColor(Graphics.GetColorOfRGB(0x00, 0x00, 0x00));
			g.DrawString(item_.name_, 120, i, Graphics.POS_HORZ_CENTER);
			
			x = rect[WNDRET_BOX_LEFT] + 10;
			i = rect[WNDRET_BOX_TOP] + 7;
			if(page_ == 0)
			{
				int nx;
				
				nx = x + 70;
				i += 5;
				int n;
				n = i;
				bool flag2;
				// flag2 means the item had no effect: ary1_ is empty and every list1_ entry is
				// zero. Any nonzero list1_ entry clears it.
				flag2 = ary1_.Size() == 0;
				int j;
				for(j=0;j<list1_.Length;j ++)
				{
					if(list1_[j] != 0)
						flag2 = false;
				}
				int x2;
				int w;
				x2 = x + 2;
				//画像
				x2 = rect[WNDRET_BOX_LEFT] + (rect[WNDRET_BOX_RIGHT] - rect[WNDRET_BOX_LEFT]) / 2 - game.Map.SIZE_W / 2;
				// The facility image is centred and clipped to a 69-pixel band.
				g.SetClip(0, n - 2 + 5, 240, 64 + 5);
				i = n + 5;
				
				int wn;
				int hn;
				int mf;
				wn = chipModel_.GetWidthNum()-1;
				hn = chipModel_.GetHeightNum()-1;
				mf = AppData.ClampMin(chipModel_.frame_, 0);
				if(mapchip_ != null)
					mf = mapchip_.GetFrame();
				apdat_.DrawChipModel(g, chipModel_,
				                     x2 - (hn - wn) * game.Map.STEP_X / 2,
				                     i + 35,
				                     true,
				                     mf);
				int frm;
				frm = frame_;
				// From frames 0 to 39 the item icon is drawn at a y taken from Graph.Easing over
				// frm. From frame 29 to 37 it is hidden whenever (frm - 27) is divisible by 4, so
				// it blinks off at frames 31 and 35.
				if(0 <= frm && frm <= 30+9)
				{
					if(frm < 29 || (frm - 29 + 2) % 4 != 0 || frm >= 29+9)
					{
						apdat_.resCom_.DrawSeb(g, 112, i + bririlin.unity.graph.Graph.Easing(-10, 40, 40-10, frm, 50) - 8, AppData.RESCOM_SEB_ICON, item_.icon_);
					}
				}
				// From frame 42 the failure or success sprite plays at frame frm - 42, clamped to
				// its last frame so that the final image holds.
				if(42 <= frm)
				{
					if(flag2 == true)
					{
						apdat_.resCom_.DrawSeb(g, 120, i + 40 - 4+12, AppData.RESCOM_SEB_ITEM_USE_FAILURE, AppData.ClampMax(frm - 42, apdat_.resCom_.seb[AppData.RESCOM_SEB_ITEM_USE_FAILURE].GetMaxFrame() - 1));
					}
					else
					{
						apdat_.resCom_.DrawSeb(g, 120, i + 40, AppData.RESCOM_SEB_ITEM_USE_SUCCESS, AppData.ClampMax(frm - 42, apdat_.resCom_.seb[AppData.RESCOM_SEB_ITEM_USE_SUCCESS].GetMaxFrame() - 1));
					}
				}
				g.ClearClip();
				i = rect[WNDRET_BOX_BOTTOM] - 5 - (16*2);
				w = 36;
				nx = x + 36;
				// Row 0 is charge and row 1 is popularity. list3_[0] and [1] are the values before
				// the item, [2] and [3] the values after, and list1_ holds the deltas in the same
				// order.
				String[] items = {"料金", "人気"};
				int slider;
				slider = w;
				int[] data;
				int[] data2;
				data = new int[]{list3_[0],list3_[1]};
				data2 = new int[]{list3_[2],list3_[3]};
				int k;
				
				for(k=0;k<items.Length;k ++)
				{
					String str;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(items[k], nx, i);
					
					// A row whose delta is zero shows the old value without animation. Otherwise,
					// counting f3 from frame 43, the delta blinks for 40 frames (visible when f3 %
					// 14 >= 6). The old value and the delta then scroll up inside a 12-pixel clip
					// while the new value rises from 14 pixels below.
					if(43 <= frm && list1_[k] != 0)
					{
						int f3;
						f3 = frm - 43;
						// Charge is formatted with YEN, popularity as a plain number. A
						// non-negative delta gets a "+" prefix, and a negative one is drawn in
						// red.
						str = (k != 0)?JString.ValueOf(list1_[k]): YEN("", list1_[k]);
						if(list1_[k] >= 0)
							str = "+" + str;
						if(f3 < 40 && f3 % 14 >= 6)
						{
							g.SetColor(Graphics.GetColorOfRGB(000, 000, 255));
							if(list1_[k] < 0)
								g.SetColor(Graphics.GetColorOfRGB(255, 0, 000));
							g.DrawString(str, rect[WNDRET_BOX_RIGHT] - 10 - slider + 10, i);
						}
						if(f3 < 40)
						{
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString((k != 0)?data[k] + "  ": YEN("円", data[k]), rect[WNDRET_BOX_RIGHT] - 10 - slider, i, Graphics.POS_HORZ_RIGHT);
						}
						else
						{
							f3 -= 40;
							g.SetClip(0, i, 240, 12);
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString((k != 0)?data[k] + "  ": YEN("円", data[k]), rect[WNDRET_BOX_RIGHT] - 10 - slider, i - f3, Graphics.POS_HORZ_RIGHT);
							g.SetColor(Graphics.GetColorOfRGB(000, 000, 255));
							if(list1_[k] < 0)
								g.SetColor(Graphics.GetColorOfRGB(255, 0, 000));
							g.DrawString(str, rect[WNDRET_BOX_RIGHT] - 10 - slider + 10, i - f3);
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString((k != 0)?data2[k] + "  ": YEN("円", data2[k]), rect[WNDRET_BOX_RIGHT] - 10 - slider, i + AppData.ClampMin(14 - f3, 0), Graphics.POS_HORZ_RIGHT);
							g.ClearClip();
						}
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString((k != 0)?data[k] + "  ": YEN("円", data[k]), rect[WNDRET_BOX_RIGHT] - 10 - slider, i, Graphics.POS_HORZ_RIGHT);
					}
					
					i += 16;
				}
				
				i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				// On failure the message and the push icon appear from frame 50. On success the
				// message appears at frame 97 and the push icon at 103.
				if(flag2 == true)
				{
					if(frm >= 50)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("効果がありませんでした…", 120, i, Graphics.POS_HORZ_CENTER);
						
						//決定
						apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();
						apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, rect[WNDRET_BOX_RIGHT] - 5, rect[WNDRET_BOTTOM] - 5, apdat_.resCom_.img, -1);
					}
				}
				else
				{
					if(frm >= 97)
					{
						// v scores the size of the gain as charge / 100 plus popularity / 2, using
						// integer division. Up to 2 reads as a small rise, up to 4 as a rise, and
						// anything above as a large rise. Any negative delta replaces this with
						// the drop message. Example: charge +300 and popularity +2 give v = 4.
						int v;
						v = 0;
						v += list1_[0] / 100;
						v += list1_[1] / 2;
						string str;
						str = "";
						if(list1_[0] != 0 && list1_[1] != 0)
							str = LT("人気と料金が");
						else if(list1_[0] != 0)
							str = LT("料金が");
						else if(list1_[1] != 0)
							str = LT("人気が");

						if(list1_[0] < 0 || list1_[1] < 0)
							str = str + LT("ﾀﾞｳﾝ…");
						else if(v <= 2)
						{
							str += LT("少しｱｯﾌﾟしました");
						}
						else if(v <= 4)
						{
							str += LT("ｱｯﾌﾟしました!!");
						}
						else
						{
							str += LT("大幅にｱｯﾌﾟしました!!");
						}
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(str, 120, i, Graphics.POS_HORZ_CENTER);
					}
					if(frm >= 103)
					{
						//決定
						apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();
						apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, rect[WNDRET_BOX_RIGHT] - 5, rect[WNDRET_BOTTOM] - 5, apdat_.resCom_.img, -1);
					}
				}
			}
			else
			{
				// On the other pages, ary1_ element 0 is a JInteger page kind and element 1 is an
				// int[][] of {id, amount} pairs.
				int i2;
				i2 = ((JInteger)ary1_.ElementAt(0)).IntValue();
				int[][] nData;
				nData = (int[][])ary1_.ElementAt(1);
				if(i2 == BUILDINFOPAGE_AFFINITY)
				{
					i = rect[WNDRET_BOX_TOP] + 7 + 18;
					int j;
					for(j=0;j<CustomerZone.GENDER_SEPARATE_LIST.Length;j++)
					{
						CustomerZone cusZone;
						cusZone = apdat_.customerZone_[CustomerZone.GENDER_SEPARATE_LIST[j][0]];
						int y;
						y = i + 4 + j * 20;
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(cusZone.age_, x, y);
						int k;
						for(k=0;k<CustomerZone.GENDER_SEPARATE_LIST[j].Length;k++)
						{
							cusZone = apdat_.customerZone_[CustomerZone.GENDER_SEPARATE_LIST[j][k]];
							int[] rect2;
							rect2 = apdat_.GetEvenlyDivisionArea(x + 29, rect[WNDRET_BOX_RIGHT] - 10, 10, k, 2);
							int w2;
							w2 = rect2[1] - rect2[0];
							if(j == 0)
							{
								g.SetColor(Graphics.GetColorOfRGB(230, 255, 240));
								g.FillRect(rect2[0], y - 2, w2, (CustomerZone.GENDER_SEPARATE_LIST.Length - 2) * 20 + 15);
								if(k == 0)
								{
									g.SetColor(Graphics.GetColorOfRGB(000, 000, 255));
									g.DrawString("男性", rect2[0] + w2 / 2, y - 18, Graphics.POS_HORZ_CENTER);
								}
								else
								{
									g.SetColor(Graphics.GetColorOfRGB(255, 000, 000));
									g.DrawString("女性", rect2[0] + w2 / 2, y - 18, Graphics.POS_HORZ_CENTER);
								}
							}
							else if(j == CustomerZone.GENDER_SEPARATE_LIST.Length - 1)
							{
								g.SetColor(Graphics.GetColorOfRGB(230, 255, 240));
								g.FillRect(rect2[0], y - 2, w2, 15);
							}
							int num1, num2, index;
							num1 = chipModel_.customerZoneAffinity_[cusZone.id_] / ChipModel.AFFINITY_UNIT;
							// -99 marks a zone with no change. If several pairs match, the last
							// one wins.
							num2 = -99;
							for(index = 0;index < nData.Length;index ++)
							{
								if(nData[index][0] == cusZone.id_)
									num2 = nData[index][1];
							}
							int l, l2;
							l2 = y - 1;
							// For a changed zone, "+v" blinks during the first 40 frames while its
							// icons are hidden (num1 = 0). After that, the new icon count slides
							// up from 14 pixels below inside a 13-pixel clip. Zones without a
							// change draw their base icons as usual.
							if(num2 != -99)
							{
								int f3;
								f3 = frame_;
								if(f3 < 40 && f3 % 14 >= 6)
								{
									int v;
									// v is the number of half-icon units gained. Example with a
									// unit of 10: affinity 25 plus 10 gives 35 / 10 - 2 = 1.
									v = (chipModel_.customerZoneAffinity_[cusZone.id_] + num2) / ChipModel.AFFINITY_UNIT - num1;
									g.SetColor(Graphics.GetColorOfRGB(000, 000, 255));
									g.DrawString("+" + v, rect2[1], y + 2 - 1, Graphics.POS_HORZ_RIGHT);
								}
								if(f3 >= 40)
								{
									f3 -= 40;
									g.SetClip(0, l2, 240, 13);
									num1 = (chipModel_.customerZoneAffinity_[cusZone.id_] + num2) / ChipModel.AFFINITY_UNIT;
									l2 += AppData.ClampMin(14 - f3, 0);
								}
								else
									num1 = 0;
							}
							for(l = 0;l < num1;l ++)
							{
								int x2;
								x2 = rect2[0] + l / 2 * 14;
								if(l % 2 == 0)
									apdat_.resCom_.DrawSeb(g, x2, l2 + 1, AppData.RESCOM_SEB_AFFINITY, 0);
								// Only the base frames 2/3 are drawn here; building bonuses are
								// not shown on this page.
								apdat_.resCom_.DrawSeb(g, x2, l2 + 1, AppData.RESCOM_SEB_AFFINITY, 2 + l % 2);
							}
							g.ClearClip();
						}
					}
				}
				else if(i2 == BUILDINFOPAGE_EFFICACY)
				{
					i = rect[WNDRET_BOX_TOP] + 7;
					int j3;
					int w;
					for(j3 = 0;j3 < list2_.Length;j3 ++)
					{
						int w2;
						int i3;
						
						w2 = 0;
						if(j3 == list2_.Length - 1)
							w2 = -1;
						w = rect[WNDRET_BOX_RIGHT] - rect[WNDRET_BOX_LEFT] - 10 - 10;
						i3 = w / 2 + 40;
						g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
						g.DrawRect(rect[WNDRET_BOX_LEFT] + 10, i, w-1, 16 + w2);
						g.DrawRect(rect[WNDRET_BOX_LEFT] + 10, i, i3, 16 + w2);
						int n2;
						n2 = list2_[j3];
						if(n2 != -1)
						{
							int num2, index;
							num2 = -99;
							for(index = 0;index < nData.Length;index ++)
							{
								if(nData[index][0] == n2)
									num2 = nData[index][1];
							}
							int j4;
							int j44;
							// Each row is clipped to its 12-pixel interior, so sliding names and
							// ranks disappear at the row edges.
							g.SetClip(0, i + 3, 240, 16 - 4);
							j44 = i + 3;
							j4 = i + 3;
							if(num2 != -99)
							{
								int f3;
								f3 = frame_;
								if(f3 < 40 && f3 % 14 >= 6)
								{
									g.SetColor(Graphics.GetColorOfRGB(000, 000, 255));
									if(apdat_.efficacyData_[n2].state_ == EfficacyData.STATE_UNFINDED)
										g.DrawString("新発見!!", rect[WNDRET_BOX_LEFT] + 10 + i3 / 2 + 1, i + 3, Graphics.POS_HORZ_CENTER);
									else
										g.DrawString("+" + num2, rect[WNDRET_BOX_RIGHT] - 14, i + 3);
								}
								if(f3 >= 40)
								{
									f3 -= 40;
									// A newly found efficacy blinks "新発見!!" and then slides its
									// name in from below. Its new ranks slide in whenever the
									// resulting rank is positive.
									if(apdat_.efficacyData_[n2].state_ == EfficacyData.STATE_UNFINDED)
									{
										g.SetColor(Graphics.GetColorOfRGB(000, 000, 255));
										g.DrawString(apdat_.efficacyData_[n2].name_, rect[WNDRET_BOX_LEFT] + 10 + i3 / 2 + 1, i + 3 + AppData.ClampMin(14 - f3, 0), Graphics.POS_HORZ_CENTER);
										j44 -= AppData.ClampMax(f3, 14);
									}
									if(chipModel_.efficacies_[n2] + num2 > 0)
									{
										int k4;
										k4 = rect[WNDRET_BOX_LEFT] + 10 + i3 + 5;
										int k;
										for(k = 0;k < EfficacyData.RANK_MAX;k ++)
										{
											int f6;
											
											f6 = 0;
											if(k < chipModel_.efficacies_[n2] + num2)
												f6 = 1;
											apdat_.resCom_.DrawSeb(g, k4, i + 3 + AppData.ClampMin(14 - f3, 0), AppData.RESCOM_SEB_AFFINITY, f6);
											k4 += 14;
										}
										
										j4 -= AppData.ClampMax(f3, 14);
									}
								}
							}
							// An efficacy that was already known is drawn with its old name and
							// ranks. The ranks use j4, which has moved up by as much as 14 pixels
							// once the roll begins.
							if(apdat_.efficacyData_[n2].state_ != EfficacyData.STATE_UNFINDED)
							{
								g.SetColor(Graphics.GetColorOfRGB(96, 64, 32));
								g.DrawString(apdat_.efficacyData_[n2].name_, rect[WNDRET_BOX_LEFT] + 10 + i3 / 2 + 1, j44, Graphics.POS_HORZ_CENTER);
								int k4;
								k4 = rect[WNDRET_BOX_LEFT] + 10 + i3 + 5;
								int k;
								for(k = 0;k < EfficacyData.RANK_MAX;k ++)
								{
									int f6;
									
									f6 = 0;
									if(k < chipModel_.efficacies_[n2])
										f6 = 1;
									apdat_.resCom_.DrawSeb(g, k4, j4, AppData.RESCOM_SEB_AFFINITY, f6);
									k4 += 14;
								}
							}
							g.ClearClip();
						}
						
						i = i + 16;
					}
				}
				else if(i2 == BUILDINFOPAGE_MOOD)
				{
					int mvx;
					int sMood;
					
					// The scenery page reads the gain from nData[0][1]. ":" plus the gain blinks
					// during the first 40 frames, then the old value scrolls up while GetMood()
					// plus the gain rises into view.
					sMood = nData[0][1];
					i += 5;
					int om;
					om = i;
					mvx = x + 2;
					mvx = rect[WNDRET_BOX_LEFT] + (rect[WNDRET_BOX_RIGHT] - rect[WNDRET_BOX_LEFT]) / 2 - game.Map.SIZE_W / 2;
					g.SetClip(0, om - 2 + 5, 240, 64 + 5);
					i = om + 5;
					
					int wn;
					int hn;
					int mf;
					wn = chipModel_.GetWidthNum()-1;
					hn = chipModel_.GetHeightNum()-1;
					mf = AppData.ClampMin(chipModel_.frame_, 0);
					if(mapchip_ != null)
						mf = mapchip_.GetFrame();
					apdat_.DrawChipModel(g, chipModel_,
					                     mvx - (hn - wn) * game.Map.STEP_X / 2,
					                     i + 35,
					                     true,
					                     mf);
					g.ClearClip();
					i = rect[WNDRET_BOX_BOTTOM] - 5 - 16 - 6;
					int x2, x3;
					x2 = 90;
					x3 = 130;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("景色", x2, i, Graphics.POS_HORZ_RIGHT);
					
					String str;
					str = ":" + sMood;
					if(frame_ < 40 && frame_ % 14 >= 6)
						apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM21, str, x3 + 36, i + 1, 0);
					int fu;
					fu = AppData.ClampMin(frame_ - 40, 0);
					g.SetClip(0, i, 240, 12);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM21, JString.ValueOf(chipModel_.GetMood()), x3, i + 1 - AppData.ClampMax(fu, 14), 0);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM21, JString.ValueOf(chipModel_.GetMood() + sMood), x3, i + 1 + 14 - AppData.ClampMax(fu, 14), 0);
					g.ClearClip();
				}
				i = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				// From frame 60 the button appears. It reads "了解" when ary1_ holds only its two
				// header elements, and "さらに!!" when it holds more.
				if(frame_ >= 60)
				{
					//決定
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					if(ary1_.Size() - 2 <= 0)
						DrawCommand(g, "了解", 120, i, 2, true, 10, true);
					else
						DrawCommand(g, "さらに!!", 120, i, 2, true, 10, true);
				}
			}
			
			// Registers touch id 2 with no rectangle, after either page branch.
			GameView.AddTouch(2);
		}
		else if(type_ == TYPE_NOTES)
		{
			int sX, sY;
			// 備考ダイアログを描く
			sX = 0;
			sY = 0;
			// Only a purchase parent sets the window size and the item. For any other arg1_ the
			// size stays 0 by 0 and item_ keeps its current value.
			if(arg1_ == TYPE_PURCHASE)
			{
				sX = AppData.WINDOW30_WIDTH;
				sY = AppData.WINDOW30_HEIGHT;
				item_ = (ItemData)notes_;
			}
			int[] rect;
			int x;
			int y;
			// ウィンドウを描画
			rect = DrawWindow(g, sX, sY, "Description", 8, 24, 21, WNDFLAG_BOX);
			x = rect[WNDRET_BOX_LEFT] + 10;
			y = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);
			int titleW;
			titleW = g.GetFont(null).StringWidth(textAry_[0]);
			g.SetColor(30, 30, 30);
			g.DrawString(textAry_[0], 120, y, Graphics.POS_HORZ_CENTER);
			if(item_ != null)
			{
				// アイコンを描画
				apdat_.DrawIcon(g, rect[WNDRET_BOX_LEFT], y - 3, item_.icon_);
			}
			// The body text fills the box, inset by 10 pixels on every side.
			TextLayout.Draw(
				g,
				textAry_[1],
				rect[WNDRET_BOX_LEFT] + 10,
				rect[WNDRET_BOX_TOP] + 10,
				rect[WNDRET_BOX_WIDTH] - 20,
				rect[WNDRET_BOX_HEIGHT] - 20,
				Graphics.GetColorOfRGB(7, 7, 7),
				4,
				0);
			y = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
			g.SetColor(30, 30, 30);
			DrawCommand(g, "了解", 120, y, 2, true, 10, true);
			GameView.AddTouch(2);
		}
	}
	}
}
