/*
 * Sets up the main game form and draws its map in two render passes that share one z-sort list
 * held in apdat_. Init swaps in the chip resources for the season of the saved month, resets zoom,
 * cursor and state, and registers RenderGameScreen, StaticRender and GameScreenLayout with an
 * Offscreen. StaticRender clears the z-sort list, queues every map chip with its furniture
 * overlays, and draws the list. RenderGameScreen clears the same list again, queues humans and
 * building bubbles, draws them, and then draws effects. Both passes depend on the map and human
 * data that apdat_ holds.
 */
using bririlin.unity.graphics;
using bririlin.unity.m3d4.util3d;
using System.Collections.Generic;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Holds one of the STATE_ constants below and is set through ChangeState.
		/// </summary>
		public int state_;
		private int buildNo_;
		private bool[][] buildPermissions_;
		private int constructBlinkWait_;
		public int buildEffectX_;
		public int buildEffectY_;
		public int buildEffectWait_;
		private int buildTouchFrame_;
		private SubForm menu_;
		public static int STATE_MAIN = 0;
		public static int STATE_BUILD = 1;
		public static int STATE_BUILD_ROAD = 2;
		public static int STATE_DESTRUCT = 3;
		public static int STATE_CATCH = 4;
		public static int STATE_PURCHASE_LOT = 5;
		public static int STATE_GUIDE_ROOM = 6;
		private int frame_;
		private int camX_;
		private int camY_;
		private int qCamX_;
		private int qCamY_;
		private int destructRoadModel_;
		private int buildRoadStartX_;
		private int buildRoadStartY_;
		/// <summary>
		/// Seven rows of two soft-key labels each, the same count as the STATE_ constants 0 to 6.
		/// The first row holds the save and menu labels and four rows end in the MODORU label.
		/// </summary>
		private static int[][] softLabels_ = new int[][]{new int[]{main.AppData.SOFT_SAVE, main.AppData.SOFT_MENU}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_NONE}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_NONE}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU}};
		public static int BOTTOM_INFO_BAR = 22;
		public static int VIEW_X = 0;
		public static int VIEW_Y = 24;
		public static int VIEW_W = 240;
		/// <summary>
		/// Derived from the fixed 240-pixel height minus the 24-pixel offset of VIEW_Y, so 240 - 24
		/// = 216.
		/// </summary>
		public static int VIEW_H = 240 - VIEW_Y;
		private static int CURSOR_HIDE_WAIT = 40;
		private int cursorPressCnt_;
		private int cursorHideWait_;
		private int[] lastCameraTouch_ = new int[2];
		internal int touchCameraDelay_;
		internal bool touchDragCamera_;
		internal bririlin.unity.m3d4.util3d.Vector3D touchCameraSpeed_ = new bririlin.unity.m3d4.util3d.Vector3D();
		internal bririlin.unity.m3d4.util3d.Vector3D touchCameraDecimal_ = new bririlin.unity.m3d4.util3d.Vector3D();
		internal bririlin.unity.util.FastVector touchCameraPoint_ = new bririlin.unity.util.FastVector();
		private List<int[]> cameraMoveTrace_ = new List<int[]>();
		public game.Human focus_;
		public bool trackingFocus_;
		private int focusWait_;
		public game.Human catchHuman_;
		public game.MapChip catchMapChip_;
		private int catchFrame_;
		private int catchStartCursorX_;
		private int catchStartCursorY_;
		internal bool touchBuildDrag_;
		private int purchaseLotWidth_;
		private int purchaseLotHeight_;
		public java.util.Vector script_;
		public bool sceneMode_;
		public static int SCR_EVENT = 0;
		public static int SCR_WAIT = 1;
		public static int SCR_SCENE = 2;
		public static int SCR_SPECIAL = 3;
		public bool stop_;
		private int errFunc_;
		private int errLine_;
		internal int[] anim = new int[2];
		private int[] getCurCellLocation_tmp = new int[2];
		private int[] getCellLocation_tmp = new int[2];
		public int seasonFrame_;
		/// <summary>
		/// Three cell offsets: one step on one axis, one step on the other axis, and one step on
		/// both.
		/// </summary>
		internal int[][] CHECK = new int[][]{new int[]{0, 1}, new int[]{1, 0}, new int[]{1, 1}};
		public int oldGuidePoints_;
		public long addGuidePoints_;
		public int addGuideFrame_;
		public data.InvestData inviteInvest_;
		public int offYear_;
		public int offMonth_;
		public int offHour_;
		public long offMoney_;
		public int offSeason_;
		public int scale_;
		public int pinchScaleValue_;
		public static int AROUNDWND_WIDTH = 240;
		public static int AROUNDWND_HEIGHT = 70;
		/// <summary>
		/// Init adds half of this padding to 100, so pinchScaleValue_ starts at 100 + 40 / 2 = 120.
		/// </summary>
		public static int PINCH_SACLE_PADDING = 40;
		private bririlin.unity.graphics.Offscreen offGameScreen_;
		private int[] getScaleRange_tmp = new int[2];
		public static bool toPurchaseAd_clickButton = false;
		public static int DLGID_TESTLIMIT = 100;
		public bool isBuildTrack_;
		public int buildDownX_;
		public int buildDownY_;
		public bool buildLock_;
		public int touchBuildDragFrame_;
		public bool touchSkip_;
		public bool touchCursorRevision_;
		public bool autoSave_;
		private int[] appearSameDayCustomer_tmp;
		private bool resetOffscreen_;

		/// <summary>
		/// Passes FORMID_GAME to the base form and caches the app data, canvas and form manager
		/// singletons in the base fields.
		/// </summary>
		public GameForm()
			: base(main.AppData.FORMID_GAME)
		{
			apdat_ = main.AppData.GetInstance();
			canvas_ = bririlin.unity.ui.Canvas.GetInstance();
			formMan_ = FormManager.GetInstance();
			SubForm subForm = new SubForm();
			SubForm subForm1 = new SubForm();
			RankForm rankForm = new RankForm();
			game.DelayEvent delayEvent = new game.DelayEvent();
			game.Human human = new game.Human();
			game.Map map = new game.Map();
			game.MapChip mapChip = new game.MapChip();
			dalviren.panel.MainPanel mainPanel = new dalviren.panel.MainPanel();
		}

		public override string ToString()
		{
			object[] objArray = new object[] { "GameForm:", this.state_, ",", this.errFunc_, ",", this.errLine_ };
			return string.Concat(objArray);
		}

		/// <summary>
		/// Prepares the form for play. It runs the base Init, reloads season resources, resets zoom
		/// and the menu, restores the cursor, enters the main state and builds the Offscreen used
		/// for drawing.
		/// </summary>
		public override bool Init()
		{
			base.Init();
			// Any chip resource already loaded is disposed before it is replaced, so the season
			// images do not pile up across repeated Init calls.
			if (this.apdat_.resChipSeason_ != null)
			{
				this.apdat_.resChipSeason_.Dispose();
			}
			this.apdat_.resChipSeason_ = null;
			// The season comes from the saved month. Its number becomes part of the resource name
			// "img<season>.inf", and the data is read from the season-chip record of the resource
			// store.
			this.apdat_.loadedChipResourceSeason_ = this.apdat_.GetSeason(this.apdat_.save_.ints[main.AppData.SAVEI_MONTH]);
			this.apdat_.resChipSeason_ = new bririlin.unity.ui.ResourceManager(string.Concat((object)"img", (object)this.apdat_.loadedChipResourceSeason_, (object)".inf"), null, null, null, null, null, null);
			this.apdat_.resChipSeason_.Load(bririlin.unity.io.RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_SEASON_CHIP), 3);
			// Zoom starts at 100, and the pinch value starts 20 above it, at half the padding.
			this.scale_ = 100;
			this.pinchScaleValue_ = 100 + GameForm.PINCH_SACLE_PADDING / 2;
			this.menu_ = new SubForm(SubForm.TYPE_MAIN_MENU, 5, 25);
			// Restores the cursor to the cell stored in the save.
			this.SetCursor(this.apdat_.save_.ints[main.AppData.SAVEI_CURSOR_X], this.apdat_.save_.ints[main.AppData.SAVEI_CURSOR_Y]);
			this.ChangeState(GameForm.STATE_MAIN);
			this.script_ = new java.util.Vector();
			// CheckIn runs only while the saved check-in time count is still zero.
			if (this.apdat_.save_.ints[main.AppData.SAVEI_CHECKIN_TIME_COUNT] == 0)
			{
				this.CheckIn();
			}
			// int.MaxValue is the starting value of the season frame counter.
			this.seasonFrame_ = 2147483647;
			this.app_.SetOrientation(this.apdat_.sysSave_.ints[main.AppData.SYSSAVEI_SCREEN_ORIENTATION]);
			this.SetTouchValue(surface.GameView.VALUE_QUALITY, this.GetTouchValue(surface.GameView.VALUE_QUALITY, 0));
			this.ResetCursor();
			// Both render callbacks and the layout callback are bound to this form's methods, so
			// the Offscreen draws through StaticRender and RenderGameScreen at the size that
			// GameScreenLayout reports.
			this.offGameScreen_ = bririlin.unity.graphics.Offscreen.CreateOffscreen(new bririlin.unity.graphics.Offscreen.RenderMethod(this.RenderGameScreen), new bririlin.unity.graphics.Offscreen.RenderMethod(this.StaticRender), new bririlin.unity.graphics.Offscreen.GetLayoutMethod(this.GameScreenLayout), 0);
			bririlin.unity.graphics.Offscreen.SetLowDepthScaling(512f);
			// Mirrors the saved system flag into the static remove-ad value: 1 in the save gives
			// 1, and any other value gives 0.
			if (this.apdat_.sysSave_.ints[main.AppData.SYSSAVEI_closeAd] == 1)
			{
				main.AppData.m_IsPaySuccess_removeAD = (bririlin.unity.secure.XInt)1;
			}
			else
			{
				main.AppData.m_IsPaySuccess_removeAD = (bririlin.unity.secure.XInt)0;
			}
			return true;
		}

		/// <summary>
		/// Sizes the offscreen to the game view scaled by 100/60, plus one pixel. A game width of
		/// 240 gives 240 * 100 / 60 + 1 = 401. Point filtering keeps the scaled pixels sharp.
		/// </summary>
		public void GameScreenLayout(out int width, out int height, out bririlin.unity.ui.Image.Format format, out bririlin.unity.ui.Image.Filter filterMode)
		{
			width = this.view_.GetGameWidth() * 100 / 60 + 1;
			height = this.view_.GetGameHeight() * 100 / 60 + 1;
			format = bririlin.unity.ui.Image.Format.ARGB32;
			filterMode = bririlin.unity.ui.Image.Filter.Point;
		}

		/// <summary>
		/// Queues every map chip and its furniture overlays into the z-sort list, draws the list,
		/// and then clears resetOffscreen_.
		/// </summary>
		public bool StaticRender(bririlin.unity.ui.Graphics g, bririlin.unity.graphics.Offscreen offscreen)
		{
			bool isNight = this.apdat_.CheckNightTime();
			this.apdat_.ClearZSortObjects();
			game.MapChip[][] mapChips = this.apdat_.map_.mapchips_;
			for (int i = 0; i < mapChips.Length; i++)
			{
				for (int j = 0; j < mapChips[i].Length; j++)
				{
					game.MapChip mapChip = mapChips[i][j];
					data.ChipModel model = mapChip.GetModel();
					game.Building building = mapChip.GetBuilding();
					int cellX = mapChip.xi_;
					int cellY = mapChip.yi_;
					// Lake chips inside a lot are skipped unless they sit on their building's
					// origin cell, so the lake is drawn once.
					if (model.id_ == main.AppData.CHIP_LAKE && this.apdat_.map_.CheckLot(mapChip.xi_, mapChip.yi_) && (mapChip.xi_ != building.xi_ || mapChip.yi_ != building.yi_))
					{
						continue;
					}
					// Chips of a multi-cell model are drawn only from the building's origin cell,
					// because the inner loops draw every part from there. The one exception is a
					// building under construction, which is not skipped here.
					if (building != null && model.structureTest_.Length * model.structureTest_[0].Length > 1 && ((cellX != building.xi_ || cellY != building.yi_) && !building.IsConstructing()))
					{
						continue;
					}
					// At night a chip is darkened when it lacks the light flag. A guest room is
					// darkened when its building is sleeping or holds no humans.
					bool darken = false;
					if (isNight)
					{
						darken = !mapChip.Check(data.ChipModel.FLAG_LIGHT);
						if (model.type_ == data.ChipModel.TYPE_GUEST_ROOM && (building.sleeping_ || building.humans_.Size() == 0))
						{
							darken = true;
						}
					}
					if (!mapChip.IsConstructing() && model != null)
					{
						bririlin.unity.ui.Seb chipSeb = null;
						for (int k = 0; k < model.structureTest_.Length; k++)
						{
							for (int l = 0; l < model.structureTest_[k].Length; l++)
							{
								int partId = model.structureTest_[k][l];
								data.ChipModel chipModel = this.apdat_.chipModels_[partId];
								chipSeb = this.GetChipSeb(chipModel);
								// Parts are placed so that the last row and column of
								// structureTest_ land on the current cell. For a 2x2 model at x 5,
								// y 7, part [0][0] maps to row 6, column 4, and part [1][1] maps
								// to row 7, column 5.
								game.MapChip partChip = this.apdat_.map_.mapchips_[cellY - (model.structureTest_.Length - 1) + k][cellX - (model.structureTest_[k].Length - 1) + l];
								int partDrawX = partChip.drawX_;
								int partDrawY = partChip.drawY_;
								// Sort depth is the part's screen Y plus one map step, minus the
								// depth of the model.
								int depthY = partDrawY + game.Map.STEP_Y - chipModel.depth_;
								// The object id packs the model id with the cell as id*10000 +
								// y*100 + x. For example, model 3 at x 5, y 7 gives 30705.
								// Lowest-flagged parts go only into layer 3, 100 units behind.
								// Other parts also go into layer 2 at the full depth.
								if (bririlin.unity.util.BitUtil.Check(chipModel.flag_, data.ChipModel.FLAG_LOWEST))
								{
									this.apdat_.InsertGameObject(3, chipModel.id_ * 10000 + cellY * 100 + cellX, (float)(depthY - 100), chipModel.seb_, mapChip.GetFrame(), partDrawX, partDrawY, darken);
								}
								else
								{
									this.apdat_.InsertGameObject(3, chipModel.id_ * 10000 + cellY * 100 + cellX, (float)(depthY - 100), chipModel.seb_, mapChip.GetFrame(), partDrawX, partDrawY, darken);
									this.apdat_.InsertGameObject(2, chipModel.id_ * 10000 + cellY * 100 + cellX, (float)depthY, chipModel.seb_, mapChip.GetFrame(), partDrawX, partDrawY, darken);
								}
								// Bathhouse parts add a noren curtain and a mat on layer 4. The
								// frames are offset by the gender value stored in the model's
								// data.
								if (chipModel.type_ == data.ChipModel.TYPE_BATHHOUSE)
								{
									chipSeb = this.apdat_.resGame_.seb[main.AppData.RESGAME_SEB_BATHHOUSE00_NOREN];
									// H variants use noren frame 2 + gender and mat frame 4 +
									// gender. The mat is placed 28 pixels right and 14 pixels up
									// from the noren.
									if (chipModel.id_ == main.AppData.CHIP_BATHHOUSE_MALE_H || chipModel.id_ == main.AppData.CHIP_BATHHOUSE_FEMALE_H)
									{
										int norenX = partDrawX + 2;
										int norenY = partDrawY + 11;
										this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y - chipModel.depth_ + 13), main.AppData.RESGAME_SEB_BATHHOUSE00_NOREN, 2 + chipModel.data_[data.ChipModel.DATA_BATHHOUSE_GENDER], norenX, norenY, darken);
										norenX = norenX + 28;
										norenY = norenY - 14;
										this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y - chipModel.depth_ + 1), main.AppData.RESGAME_SEB_MAT, 4 + chipModel.data_[data.ChipModel.DATA_BATHHOUSE_GENDER], norenX, norenY, darken);
									}
									else
									{
										// The other bathhouse parts use noren frame 0 + gender.
										// Plain male or female models add mat frame 0 + gender,
										// and the L models add mat frame 2 + gender.
										this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y - chipModel.depth_ + 13), main.AppData.RESGAME_SEB_BATHHOUSE00_NOREN, chipModel.data_[data.ChipModel.DATA_BATHHOUSE_GENDER], partDrawX + 28, partDrawY + 10, darken);
										if (chipModel.id_ == main.AppData.CHIP_BATHHOUSE_MALE || chipModel.id_ == main.AppData.CHIP_BATHHOUSE_FEMALE)
										{
											this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y - chipModel.depth_ + 1), main.AppData.RESGAME_SEB_MAT, 0 + chipModel.data_[data.ChipModel.DATA_BATHHOUSE_GENDER], partDrawX + 12 - 2, partDrawY - 3, darken);
										}
										if (chipModel.id_ == main.AppData.CHIP_LBATHHOUSE_MALE || chipModel.id_ == main.AppData.CHIP_LBATHHOUSE_FEMALE)
										{
											this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y - chipModel.depth_ + 1), main.AppData.RESGAME_SEB_MAT, 2 + chipModel.data_[data.ChipModel.DATA_BATHHOUSE_GENDER], partDrawX + 6, partDrawY - 5, darken);
										}
									}
								}
								// The overlays from here down sit on layer 4 with fixed pixel
								// offsets from the part. Their depths are set a few pixels below
								// the part, so the furniture sorts between the room and the humans
								// drawn over it.
								if (chipModel.id_ == main.AppData.CHIP_LOBBY_OUTCOUNTER)
								{
									// The offsets add up to partDrawX + 18 and partDrawY + 18.
									int deskX = partDrawX + 42 + 10 - 30 - 4;
									int deskY = partDrawY + 2 - 5 + 15 + 6;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(deskY + 5), main.AppData.RESGAME_SEB_LOBBY_PARTS, main.AppData.LOBBY_PARTS_DESK, deskX, deskY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_LOBBY_INCOUNTER)
								{
									// Two desk pieces share one position with different depths.
									// The tree is then placed at its own spot, with its depth
									// equal to its Y.
									int counterX = partDrawX + 33 + 10 - 3;
									int counterY = partDrawY + 14 - 5 + 3;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(counterY + 11), main.AppData.RESGAME_SEB_LOBBY_PARTS, main.AppData.LOBBY_PARTS_DESK2, counterX, counterY, darken);
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(counterY + 5), main.AppData.RESGAME_SEB_LOBBY_PARTS, main.AppData.LOBBY_PARTS_DESK3, counterX, counterY, darken);
									counterX = partDrawX + 20 - 6;
									counterY = partDrawY + 10 + 3;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)counterY, main.AppData.RESGAME_SEB_LOBBY_PARTS, main.AppData.LOBBY_PARTS_TREE, counterX, counterY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_ESTHE_ROOM)
								{
									int bedX = partDrawX + 30 - 5;
									int bedY = partDrawY + 15 - 5;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 3), main.AppData.RESGAME_SEB_ESTHE_BED, 0, bedX, bedY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_READING)
								{
									int readingX = partDrawX + 35;
									int readingY = partDrawY + 15;
									int readingSebId = main.AppData.RESGAME_SEB_READING_DESK;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 10), readingSebId, 0, readingX, readingY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_PINBALL)
								{
									int pinballX = partDrawX + 32;
									int pinballY = partDrawY + 9;
									int pinballSebId = main.AppData.RESGAME_SEB_PINBALL_CHAIR;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 5), pinballSebId, 0, pinballX, pinballY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_BAR)
								{
									int barX = partDrawX + 34 + 7;
									int barY = partDrawY + 17 - 4;
									int barSebId = main.AppData.RESGAME_SEB_BAR_CHAIR;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 13), barSebId, 0, barX, barY, darken);
									barX = partDrawX + 24 + 6;
									barY = partDrawY + 12 - 3;
									barSebId = main.AppData.RESGAME_SEB_BAR_DESK;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 5), barSebId, 0, barX, barY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_FORTUNE)
								{
									int fortuneX = partDrawX + 40;
									int fortuneY = partDrawY + 15;
									int fortuneSebId = main.AppData.RESGAME_SEB_FORTUNE_CHAIR;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 12), fortuneSebId, 0, fortuneX, fortuneY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_KARAOKE)
								{
									int karaokeX = partDrawX + 24;
									int karaokeY = partDrawY + 12;
									int karaokeSebId = main.AppData.RESGAME_SEB_KARAOKE_STAND;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 12), karaokeSebId, 0, karaokeX, karaokeY, darken);
								}
								if (chipModel.id_ == main.AppData.CHIP_PINGPONG_R)
								{
									int tableX = partDrawX + 12 + 4;
									int tableY = partDrawY + 6 - 2;
									int tableSebId = main.AppData.RESGAME_SEB_PINGPONG_TABLE;
									this.apdat_.InsertGameObject(4, cellY * 100 + cellX, (float)(partDrawY + game.Map.STEP_Y + 2), tableSebId, 0, tableX, tableY, darken);
								}
							}
						}
					}
				}
			}
			// The list is drawn once, after all chips have been queued, so overlapping parts from
			// different cells sort against each other.
			this.apdat_.DrawZSortObjects(g, true);
			this.resetOffscreen_ = false;
			return true;
		}

		/// <summary>
		/// Draws the moving layer. Humans and building bubbles are sorted together, and effects are
		/// drawn afterwards, on top of them.
		/// </summary>
		public bool RenderGameScreen(bririlin.unity.ui.Graphics g, bririlin.unity.graphics.Offscreen offscreen)
		{
			this.apdat_.ClearZSortObjects();
			for (int i = 0; i < this.apdat_.humans_.Size(); i++)
			{
				game.Human human = (game.Human)this.apdat_.humans_.ElementAt(i);
				// Each human supplies its own precomputed paint entries. Their stored depth is
				// halved as a float, so a stored depth of 45 sorts at 22.5.
				for (int j = 0; j < human.paintNum_; j++)
				{
					int[] p = human.paintInfo_[j];
					this.apdat_.InsertGameObject(p[main.AppData.GOBJP_TYPE], p[main.AppData.GOBJP_ID], p[main.AppData.GOBJP_DEPTH] / 2f, p[main.AppData.GOBJP_SEB], p[main.AppData.GOBJP_FRAME], p[main.AppData.GOBJP_X], p[main.AppData.GOBJP_Y], p[main.AppData.GOBJP_DARK] == 1, p[main.AppData.GOBJP_LAYER]);
				}
			}
			for (int i = 0; i < this.apdat_.map_.buildings_.Size(); i++)
			{
				game.Building building = (game.Building)this.apdat_.map_.buildings_.ElementAt(i);
				// A building with no current bubble (fukidashiNo_ of -1) falls back to its
				// drawFukidashiNo_. A building with neither is skipped.
				bool draw = building.fukidashiNo_ == -1;
				int no = draw ? building.drawFukidashiNo_ : building.fukidashiNo_;
				if (no == -1)
				{
					continue;
				}
				int[] c = building.GetCenter();
				// The bubble is sorted by the building's center Y and drawn FUKIDASHI_HEIGHT above
				// it. In the fallback case, drawFukidashiTime_ is passed before it is incremented,
				// so it advances once for each render.
				this.apdat_.InsertGameObject(0, draw ? building.drawFukidashiTime_++ : building.fukidashiTime_, c[1], 0, no, c[0], c[1] - game.Building.FUKIDASHI_HEIGHT, false, -1);
				// Once the fallback timer passes its maximum, the bubble is cleared to -1 and
				// stops being drawn on later renders.
				if (draw && building.drawFukidashiTime_ > building.drawFukidashiTimeMax_)
				{
					building.drawFukidashiNo_ = -1;
				}
			}
			this.apdat_.DrawZSortObjects(g, true);
			// Effects are drawn after the z-sorted objects, so they always appear over humans and
			// bubbles.
			this.apdat_.DrawEffect(g, 0, 0);
			return true;
		}
	}
}
