/*
 * Runs the game form's per-frame cursor movement and drawing. MoveCursor turns arrow keys,
 * edge-of-view touch drags and leftover touch inertia into cursor or camera moves, and keeps the
 * cursor position in the save data. Draw sets the view size and clamps the scale, then calls
 * _draw, which registers touch regions, repaints the top bar, copies the offscreen game image, and
 * adds drag arrows, the bottom status bar for the build, road and destruct states, popups and
 * debug counters. ChangeState resets the per-state fields and updates the soft key labels.
 */
using java.lang;
using bririlin.unity.graph;
using bririlin.unity.graphics;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using system.form;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		public bool MoveCursor()
		{
			return MoveCursor(true);
		}

		/// <summary>
		/// When key is false the arrow keys are ignored, so only edge scrolling and inertia can
		/// move anything. Returns true if the cursor cell in the save data changed, and always
		/// returns true while touch inertia is still running.
		/// </summary>
		public bool MoveCursor(bool key)
		{
			int dx = 0;
			int dy = 0;
			int diagStep;
			int step;
			// Speed grows the longer movement is held: up to 3 frames it is 3 (4 diagonally), up
			// to 20 frames it is 6 (8), after that 12 (10).
			if (cursorPressCnt_ <= 3)
			{
				step = 3;
				diagStep = 4;
			}
			else if (cursorPressCnt_ <= 20)
			{
				step = 6;
				diagStep = 8;
			}
			else
			{
				step = 12;
				diagStep = 10;
			}
			bool up = key && canvas_.CheckKeyState(Canvas.KEY_UP);
			bool down = key && canvas_.CheckKeyState(Canvas.KEY_DOWN);
			bool left = key && canvas_.CheckKeyState(Canvas.KEY_LEFT);
			bool right = key && canvas_.CheckKeyState(Canvas.KEY_RIGHT);
			bool edgeScroll = false;
			// Edge scrolling applies only when no key is pressed, in a cursor state, while touch
			// 17 is held during a build drag and not during track building. The 24-pixel bands
			// here must match the scroll bars drawn in _draw.
			if (!up && !down && !left && !right && (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT || state_ == STATE_GUIDE_ROOM) && view_.CheckFirstTouch(17) && !isBuildTrack_ && touchBuildDrag_)
			{
				int touchX = view_.lastTouchX;
				int touchY = view_.lastTouchY;
				int areaW = VIEW_W;
				// The bottom 22 pixels are left out because the bottom status bar covers them.
				int areaH = VIEW_H - 22;
				if (touchY < VIEW_Y + 24)
				{
					up = true;
				}
				if (touchX > VIEW_X + areaW - 24)
				{
					right = true;
				}
				if (touchY > VIEW_Y + areaH - 24)
				{
					down = true;
				}
				if (touchX < VIEW_X + 24)
				{
					left = true;
				}
				edgeScroll = up || right || down || left;
			}
			// On a diagonal, y moves half as far as x: with diagStep 8, right+up gives dx 8 and dy
			// -4. All three diagStep values are even, so the halving is exact.
			if (right && up)
			{
				dx = diagStep / 1;
				dy = (-diagStep) / 2;
			}
			else if (right && down)
			{
				dx = diagStep / 1;
				dy = diagStep / 2;
			}
			else if (left && up)
			{
				dx = (-diagStep) / 1;
				dy = (-diagStep) / 2;
			}
			else if (left && down)
			{
				dx = (-diagStep) / 1;
				dy = diagStep / 2;
			}
			else if (up)
			{
				dy = -step;
			}
			else if (down)
			{
				dy = step;
			}
			else if (right)
			{
				dx = step;
			}
			else if (left)
			{
				dx = -step;
			}
			int oldCursorX = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
			int oldCursorY = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
			// With no input, the held-frame count resets, and any remaining touch speed keeps the
			// view gliding.
			if (dx == 0 && dy == 0)
			{
				cursorPressCnt_ = 0;
				if (touchCameraSpeed_.GetX() != 0f || touchCameraSpeed_.GetZ() != 0f)
				{
					if (touchCameraDelay_ <= 0)
					{
						float friction = 1.75f;
						// The speed is added to the fraction store before it is slowed, so the
						// first glide frame uses the full speed. After that the speed is divided
						// by 1.75 each frame and set to zero below 0.5: 7 becomes 4, 2.29, 1.31,
						// 0.75, then 0.
						touchCameraDecimal_.Add(touchCameraSpeed_);
						touchCameraSpeed_.Set(touchCameraSpeed_.GetX() / friction, touchCameraSpeed_.GetY() / friction, touchCameraSpeed_.GetZ() / friction);
						if (JMath.Abs(touchCameraSpeed_.GetX()) < 0.5f)
						{
							touchCameraSpeed_.SetX(0f);
						}
						if (JMath.Abs(touchCameraSpeed_.GetZ()) < 0.5f)
						{
							touchCameraSpeed_.SetZ(0f);
						}
						// Only the whole part of the stored distance is used, and that part is
						// subtracted back. For example 2.8 gives dx 2 and leaves 0.8, and -2.8
						// gives -2 and leaves -0.8, so fractions carry into later frames.
						dx = (int)touchCameraDecimal_.GetX();
						dy = (int)touchCameraDecimal_.GetZ();
						touchCameraDecimal_.Add(-(float)dx, 0f, -(float)dy);
						// In the cursor states the glide moves the cursor; in every other state it
						// moves the camera.
						if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT || state_ == STATE_GUIDE_ROOM)
						{
							SetCursor(apdat_.save_.ints[AppData.SAVEI_CURSOR_X] + dx, apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] + dy);
						}
						else
						{
							SetCameraPosition(camX_ + dx, camY_ + dy);
						}
					}
					else
					{
						// While the delay counts down, nothing moves but the method still reports
						// true.
						touchCameraDelay_--;
					}
					// When the glide has stopped, the cursor hide timer is reset to its full wait.
					// While it is still moving in the listed states, the timer is cleared instead.
					if (touchCameraSpeed_.GetX() == 0f && touchCameraSpeed_.GetZ() == 0f)
					{
						cursorHideWait_ = CURSOR_HIDE_WAIT;
					}
					else if (state_ == STATE_MAIN || state_ == STATE_CATCH || state_ == STATE_GUIDE_ROOM || state_ == STATE_PURCHASE_LOT)
					{
						cursorHideWait_ = 0;
					}
					return true;
				}
			}
			else
			{
				cursorPressCnt_++;
				if (edgeScroll)
				{
					// Edge scrolling writes the cursor and camera directly instead of calling
					// SetCursor. The cursor is kept 6 units inside the right and bottom edges of
					// the map view, and the camera is kept so the whole game area stays on the
					// map.
					game.Map map = apdat_.map_;
					int mapRight = map.viewX_ + map.viewW_;
					int mapBottom = map.viewY_ + map.viewH_;
					apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = AppData.Clamp(apdat_.save_.ints[AppData.SAVEI_CURSOR_X] + dx, map.viewX_, mapRight - 6);
					apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = AppData.Clamp(apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] + dy, map.viewY_, mapBottom - 6);
					camX_ = AppData.Clamp(camX_ + dx, map.viewX_, mapRight - GetGameWidth());
					// The Y clamp is split into a min clamp and then a max clamp, so when the map
					// is shorter than the game area the max bound wins.
					camY_ = AppData.ClampMin(camY_ + dy, map.viewY_);
					camY_ = AppData.ClampMax(camY_, mapBottom - GetGameHeight());
				}
				else
				{
					if (touchCursorRevision_)
					{
						// When touchCursorRevision_ is set, the cursor is first put back at the
						// center of the camera, then the offset is applied; the flag is cleared so
						// this happens once.
						apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = camX_ + GetGameWidth() / 2;
						apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = camY_ + GetGameHeight() / 2;
						touchCursorRevision_ = false;
					}
					SetCursor(apdat_.save_.ints[AppData.SAVEI_CURSOR_X] + dx, apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] + dy);
				}
				// Any key or edge movement cancels leftover touch inertia.
				touchCameraSpeed_.Set(0f, 0f, 0f);
			}
			bool moved = oldCursorX != apdat_.save_.ints[AppData.SAVEI_CURSOR_X] || oldCursorY != apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
			if (moved)
			{
				cursorHideWait_ = CURSOR_HIDE_WAIT;
			}
			else
			{
				cursorHideWait_ = AppData.ClampMin(cursorHideWait_ - 1, 0);
			}
			return moved;
		}

		/// <summary>
		/// Draws the top status bar: background, year and month, AM/PM with the hour, the season
		/// icon, and money. The shown year, month, hour, season and money are stored in the off*
		/// fields.
		/// </summary>
		public void UpdateOffscreenTopBar(Graphics g)
		{
			int time = apdat_.GetTime();
			// time is counted in seconds, since it is divided by 3600 for the hour and compared
			// with 43200 (12 hours) for AM/PM.
			int hour = time / 3600;
			int[] ints = apdat_.save_.ints;
			long[] lngs = apdat_.save_.lngs;
			// At night the season index is replaced by 4, the night icon frame.
			int season = (!apdat_.CheckNightTime()) ? apdat_.GetSeason(ints[AppData.SAVEI_MONTH]) : 4;
			Font font = g.GetFont(null);
			// The bar is built from pieces: frame 0 at x 0, frames 1 and 2 as the ends of the span
			// starting at x 24, and frame 3 repeated between them over barW - 4 pixels.
			apdat_.resCom_.DrawSeb(g, 0f, 0f, AppData.RESCOM_SEB_WBAR, 0);
			int barX = 24;
			int barW = view_.GetGameWidth() - 24;
			apdat_.resCom_.DrawSeb(g, barX, 0f, AppData.RESCOM_SEB_WBAR, 1);
			apdat_.resCom_.DrawSeb(g, barX + barW - 2, 0f, AppData.RESCOM_SEB_WBAR, 2);
			apdat_.DrawSebRepeat(g, barX + 2, 0, apdat_.resCom_.seb[AppData.RESCOM_SEB_WBAR], 3, barW - 4);
			int offsetX = 0;
			// Year and month are stored zero-based and shown plus one. In the non-Japanese layout,
			// a shown year of 100 or more has three digits, so the later items move 10 pixels
			// right.
			if (!Language.IsJapaneseStyleCalendar() && 100 <= apdat_.save_.ints[AppData.SAVEI_YEAR] + 1)
			{
				offsetX = 10;
			}
			if (Language.IsJapaneseStyleCalendar())
			{
				apdat_.resCom_.seb[AppData.RESCOM_SEB_CALENDER].DrawFrame(g, 49f, 7f, apdat_.resCom_.img, 0);
				apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM9, JString.ValueOf(apdat_.save_.ints[AppData.SAVEI_YEAR] + 1), 46, 7, 0, 4);
			}
			else
			{
				apdat_.resCom_.seb[AppData.RESCOM_SEB_CALENDER].DrawFrame(g, 28f, 7f, apdat_.resCom_.img, 0);
				apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM9, JString.ValueOf(apdat_.save_.ints[AppData.SAVEI_YEAR] + 1), offsetX + 60, 7, 0, 4);
			}
			offYear_ = apdat_.save_.ints[AppData.SAVEI_YEAR];
			if (Language.IsJapaneseStyleCalendar())
			{
				apdat_.resCom_.seb[AppData.RESCOM_SEB_CALENDER].DrawFrame(g, 83f, 7f, apdat_.resCom_.img, 1);
				apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM9, JString.ValueOf(apdat_.save_.ints[AppData.SAVEI_MONTH] + 1), 80, 7, 0, 4);
			}
			else
			{
				apdat_.resCom_.seb[AppData.RESCOM_SEB_CALENDER].DrawFrame(g, offsetX + 66, 7f, apdat_.resCom_.img, 1);
				apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM9, JString.ValueOf(apdat_.save_.ints[AppData.SAVEI_MONTH] + 1), offsetX + 98, 7, 0, 4);
			}
			offMonth_ = apdat_.save_.ints[AppData.SAVEI_MONTH];
			int ampmFrame = 1;
			if (time < 43200)
			{
				ampmFrame = 0;
			}
			apdat_.resCom_.seb[AppData.RESCOM_SEB_AMPM].DrawFrame(g, offsetX + 100, 3f, apdat_.resCom_.img, ampmFrame);
			int hour12 = 0;
			// Hour 12 stays 12 and other hours wrap modulo 12: 13 shows 1 and 0 shows 0.
			hour12 = ((hour != 12) ? (hour % 12) : 12);
			apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM10, JString.ValueOf(hour12), offsetX + 115, 12, 0, 4);
			apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM10, "00", offsetX + 119, 12);
			apdat_.resCom_.seb[AppData.RESCOM_SEB_NUM10].DrawFrame(g, offsetX + 115, 12f, apdat_.resCom_.img, 10);
			offHour_ = hour;
			// seasonFrame_ equal to int.MaxValue means no transition is running, so the icon is
			// drawn still. Any other value runs a 15-frame slide between the season icon and the
			// night icon.
			if (seasonFrame_ == int.MaxValue)
			{
				int seasonIcon = apdat_.GetSeason(apdat_.save_.ints[AppData.SAVEI_MONTH]);
				if (apdat_.CheckNightTime())
				{
					seasonIcon = 4;
				}
				apdat_.resCom_.seb[AppData.RESCOM_SEB_SEASON].DrawFrame(g, 1f, 0f, apdat_.resCom_.img, seasonIcon);
				offSeason_ = season;
			}
			else
			{
				bool night = apdat_.CheckNightTime();
				if (night)
				{
					anim[0] = 4;
					anim[1] = apdat_.GetSeason(apdat_.save_.ints[AppData.SAVEI_MONTH]);
				}
				else
				{
					anim[0] = apdat_.GetSeason(apdat_.save_.ints[AppData.SAVEI_MONTH]);
					anim[1] = 4;
				}
				// The clip limits the two sliding icons to the 24x21 icon box. The icon drawn 24
				// pixels above the other moves with the eased offset.
				g.SetClip(1f, 1f, 24f, 21f);
				seasonFrame_++;
				int slide = Graph.Easing(0, 24, 15, seasonFrame_, 50);
				apdat_.resCom_.seb[AppData.RESCOM_SEB_SEASON].DrawFrame(g, 1f, slide - 24, apdat_.resCom_.img, anim[0]);
				apdat_.resCom_.seb[AppData.RESCOM_SEB_SEASON].DrawFrame(g, 1f, slide, apdat_.resCom_.img, anim[1]);
				// After 15 frames the counter goes back to int.MaxValue, which ends the slide.
				// offSeason_ stays -1 while the slide runs.
				if (seasonFrame_ >= 15)
				{
					seasonFrame_ = 2147483647;
				}
				g.ClearClip();
				offSeason_ = -1;
			}
			// A negative balance is drawn in red. The text is right-aligned 8 pixels from the edge
			// by subtracting its measured width.
			if (apdat_.save_.lngs[AppData.SAVEL_MONEY] >= 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			}
			else
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
			}
			global::System.String moneyText = YEN("円", apdat_.save_.lngs[AppData.SAVEL_MONEY]);
			g.DrawString(moneyText, view_.GetGameWidth() - 8 - font.StringWidthF(moneyText), 6f);
			offMoney_ = apdat_.save_.lngs[AppData.SAVEL_MONEY];
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			// The view size is set again every frame from the current game size, so the layout
			// follows resizes.
			VIEW_W = view_.GetGameWidth() - VIEW_X;
			VIEW_H = view_.GetGameHeight() - VIEW_Y;
			errFunc_ = 2;
			errLine_ = 0;
			// The scale may go past GetScaleMax() by up to PINCH_SACLE_PADDING; a stored scale
			// outside that range is corrected through SetScale before drawing.
			int scale = AppData.Clamp(scale_, GetScaleMin(), GetScaleMax() + PINCH_SACLE_PADDING);
			if (scale != scale_)
			{
				SetScale(scale);
			}
			// errLine_ is updated as _draw runs, so on an exception the last step reached is
			// logged (in debug builds) before the exception is thrown again.
			try
			{
				_draw(g);
			}
			catch (global::System.Exception ex)
			{
				if (bririlin.common.cfg.Config.DEBUG)
				{
					Log.Info("errLine=" + errLine_);
				}
				throw ex;
			}
			int traceCount = cameraMoveTrace_.Count;
			errFunc_ = -1;
			// The connect overlay is drawn after the game frame so it sits on top.
			if (ThirdPartyPlatform.iBuyGameNextPlayer > 0)
			{
				ConnectForm.DrawConnect(g);
			}
		}

		public void _draw(Graphics g)
		{
			errLine_ = 1;
			errLine_ = 2;
			// Z-sorted objects are cleared at the start of each frame before anything is drawn.
			apdat_.ClearZSortObjects();
			int[] curCellLocation = GetCurCellLocation();
			bool outsideLot = !apdat_.map_.CheckLot(curCellLocation[0], curCellLocation[1]);
			bool showPopup = !sceneMode_;
			errLine_ = 3;
			if (state_ == STATE_MAIN || state_ == STATE_BUILD || state_ == STATE_DESTRUCT || state_ == STATE_BUILD_ROAD || state_ == STATE_CATCH || state_ == STATE_PURCHASE_LOT || state_ == STATE_GUIDE_ROOM)
			{
				// While touch 17 is held, its region grows far past the screen so a drag that
				// leaves the view keeps tracking. Otherwise it covers only the view.
				if (view_.CheckFirstTouch(17))
				{
					surface.GameView.AddTouch(g, 17, -1000, -1000, 2000, 2000, 0, TouchOption.Drag(1, 1).Flag(40));
				}
				else
				{
					surface.GameView.AddTouch(g, 17, VIEW_X, VIEW_Y, VIEW_W, VIEW_H, 0, TouchOption.Drag(1, 1));
				}
				if (state_ == STATE_MAIN)
				{
					// In the main state, a strip from above the screen down to 10 pixels below
					// VIEW_Y acts as the second soft key.
					surface.GameView.AddTouch(g, 4, VIEW_X, -200, VIEW_W, 200 + VIEW_Y + 10, surface.GameView.KEYID_SOFT2, TouchOption.Create(32));
				}
				errLine_ = 4;
				UpdateOffscreenTopBar(g);
				errLine_ = 5;
				// The top bar is repainted and the offscreen game image is copied into the view
				// every frame in these states.
				g.DrawScaledImage(offGameScreen_.Image, VIEW_X, VIEW_Y, VIEW_W, VIEW_H, VIEW_X, VIEW_Y, GetGameWidth(), GetGameHeight());
			}
			g.SetClip(VIEW_X, VIEW_Y, VIEW_W, VIEW_H);
			if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT || state_ == STATE_GUIDE_ROOM)
			{
				if (view_.CheckFirstTouch(17) && !isBuildTrack_ && touchBuildDrag_)
				{
					// The drag arrows stay fully opaque for 20 frames, then fade out over the next
					// 20 frames.
					touchBuildDragFrame_++;
					int alpha = 255;
					if (touchBuildDragFrame_ > 20)
					{
						alpha = Graph.Easing(255, 0, 20, touchBuildDragFrame_ - 20, 0);
					}
					if (alpha > 0)
					{
						g.SetRenderMode(1, alpha);
						int[] cell = GetCurCellLocation();
						int[] isometric = apdat_.GetIsometric(cell[0], cell[1]);
						// The arrow center is the cell's isometric position plus one grid step,
						// minus the camera, times scale_ as a percentage: at scale_ 150, an offset
						// of 40 becomes 60 pixels.
						int arrowX = VIEW_X + (isometric[0] + game.Map.STEP_X - camX_) * scale_ / 100;
						int arrowY = VIEW_Y + (isometric[1] + game.Map.STEP_Y - camY_) * scale_ / 100;
						apdat_.resGame_.DrawSeb(g, arrowX + 60, arrowY - 30, AppData.RESGAME_SEB_TOUCH_ARROW, 0);
						apdat_.resGame_.DrawSeb(g, arrowX + 60, arrowY + 30, AppData.RESGAME_SEB_TOUCH_ARROW, 1);
						apdat_.resGame_.DrawSeb(g, arrowX - 60, arrowY + 30, AppData.RESGAME_SEB_TOUCH_ARROW, 2);
						apdat_.resGame_.DrawSeb(g, arrowX - 60 - 2, arrowY - 30 - 7, AppData.RESGAME_SEB_TOUCH_ARROW, 3);
						g.SetRenderMode();
					}
					// These scroll bars show the same 24-pixel edge bands that MoveCursor uses for
					// edge scrolling.
					int touchX = view_.lastTouchX;
					int touchY = view_.lastTouchY;
					int areaW = VIEW_W;
					int areaH = VIEW_H - 22;
					if (touchY < VIEW_Y + 24)
					{
						apdat_.DrawSebScale(g, VIEW_X, VIEW_Y, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 0, areaW);
						apdat_.resGame_.DrawSeb(g, VIEW_X + areaW / 2, VIEW_Y, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 0);
					}
					if (touchX > VIEW_X + areaW - 24)
					{
						apdat_.DrawSebScale(g, VIEW_X + areaW, VIEW_Y, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 1, -1, areaH);
						apdat_.resGame_.DrawSeb(g, VIEW_X + areaW, VIEW_Y + areaH / 2, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 1);
					}
					if (touchY > VIEW_Y + areaH - 24)
					{
						apdat_.DrawSebScale(g, VIEW_X, VIEW_Y + areaH, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 2, areaW);
						apdat_.resGame_.DrawSeb(g, VIEW_X + areaW / 2, VIEW_Y + areaH, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 2);
					}
					if (touchX < VIEW_X + 24)
					{
						apdat_.DrawSebScale(g, VIEW_X, VIEW_Y, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 3, -1, areaH);
						apdat_.resGame_.DrawSeb(g, VIEW_X, VIEW_Y + areaH / 2, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 3);
					}
				}
			}
			g.ClearClip();
			errLine_ = 33;
			// The bottom bar spans between the side soft areas, and the screen width is at least
			// 240 plus both side widths.
			int screenW = AppData.ClampMin(view_.GetGameWidth(), 240 + view_.GetSideSoftWidth() * 2);
			int sideW = view_.GetSideSoftWidth();
			int barW = screenW - sideW * 2;
			int barLeft = sideW;
			int barRight = screenW - sideW;
			// g is replaced between BeginTempRender and EndTempRender, so all bottom-bar drawing
			// must use the returned g.
			g = apdat_.BeginTempRender(g);
			if (state_ == STATE_BUILD)
			{
				data.ChipModel chipModel = apdat_.chipModels_[buildNo_];
				global::System.String name = chipModel.name_;
				int price = chipModel.price_;
				apdat_.DrawSebScale(g, barLeft, VIEW_Y + VIEW_H - 22, apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, barW);
				if (buildEffectWait_ > 0)
				{
					global::System.String label = LT(string.Empty, name);
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(label, barLeft + 8, VIEW_Y + VIEW_H - 17 + 1);
				}
				else if (!outsideLot && buildPermissions_[curCellLocation[1]][curCellLocation[0]])
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(LT("住所(<0>,<1>)", curCellLocation[0] + "\t" + curCellLocation[1]), barLeft + 8, VIEW_Y + VIEW_H - 17 + 1);
					// A price of -1 means no price is shown. The price is red when it is more than
					// the current money and cyan otherwise.
					if (price != -1)
					{
						global::System.String priceText = YEN("円", price);
						if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY])
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 200, 200));
						}
						g.DrawString(priceText, barRight - 8, VIEW_Y + VIEW_H - 17 + 1, Graphics.POS_HORZ_RIGHT);
					}
				}
				else
				{
					global::System.String message = "そこには建てられません";
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(message, barLeft + 8, VIEW_Y + VIEW_H - 17 + 1);
				}
			}
			if (state_ == STATE_DESTRUCT)
			{
				int removalPrice = -1;
				apdat_.DrawSebScale(g, barLeft, VIEW_Y + VIEW_H - 22, apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, barW);
				// buildRoadStartX_ equal to -1 means no start point has been chosen yet, so the
				// bar shows the item under the cursor. Otherwise it shows a prompt and the price
				// for the chosen range.
				if (buildRoadStartX_ == -1)
				{
					global::System.String targetName = null;
					game.MapChip mapChip = null;
					if (!outsideLot)
					{
						mapChip = apdat_.map_.mapchips_[curCellLocation[1]][curCellLocation[0]];
					}
					if (mapChip != null && mapChip.GetModel() != null && buildPermissions_[curCellLocation[1]][curCellLocation[0]])
					{
						data.ChipModel targetModel = mapChip.GetModel();
						// A chip holding a structure building is named and priced from that
						// building's model rather than the chip's own model.
						if (mapChip.GetStructBuilding() != null)
						{
							targetModel = mapChip.GetStructBuilding().GetModel(true);
						}
						targetName = targetModel.name_;
						removalPrice = targetModel.removal_;
					}
					if (targetName != null)
					{
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LT(string.Empty, targetName), barLeft + 8, VIEW_Y + VIEW_H - 17 + 1);
					}
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString("どこまで撤去しますか？", barLeft + 8, VIEW_Y + VIEW_H - 17 + 1);
					removalPrice = GetDestructRoadPrice(destructRoadModel_);
				}
				// A removal price is shown only when it is positive, so items with zero or -1 show
				// only their name.
				if (removalPrice > 0)
				{
					global::System.String removalText = YEN("円", removalPrice);
					if (removalPrice > apdat_.save_.lngs[AppData.SAVEL_MONEY])
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 200, 200));
					}
					g.DrawString(removalText, barRight - 8, VIEW_Y + VIEW_H - 17 + 1, Graphics.POS_HORZ_RIGHT);
				}
			}
			if (state_ == STATE_BUILD_ROAD)
			{
				global::System.String roadName = apdat_.chipModels_[buildNo_].name_;
				// The road price is computed every frame, but it is shown only after a start point
				// is set and only when it is not -1.
				int buildRoadPrice = GetBuildRoadPrice(buildNo_);
				apdat_.DrawSebScale(g, barLeft, VIEW_Y + VIEW_H - 22, apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, barW);
				if (buildRoadStartX_ == -1)
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(LT(string.Empty, roadName), barLeft + 8, VIEW_Y + VIEW_H - 17 + 1);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString("どこまで敷きますか？", barLeft + 8, VIEW_Y + VIEW_H - 17 + 1);
					if (buildRoadPrice != -1)
					{
						global::System.String roadPriceText = YEN("円", buildRoadPrice);
						if (buildRoadPrice > apdat_.save_.lngs[AppData.SAVEL_MONEY])
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 200, 200));
						}
						g.DrawString(roadPriceText, barRight - 8, VIEW_Y + VIEW_H - 17 + 1, Graphics.POS_HORZ_RIGHT);
					}
				}
			}
			g = apdat_.EndTempRender(g, 30);
			errLine_ = 34;
			errLine_ = 35;
			// Popups are drawn only when this form is on top, not in scene mode, and active. In
			// the build, road and destruct states the clip stops above the 22-pixel bottom bar.
			if (apdat_.IsTopForm(this))
			{
				if (showPopup && Active())
				{
					int popupBottom = VIEW_Y + VIEW_H;
					if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT)
					{
						popupBottom -= 22;
					}
					g.SetClip(VIEW_X, VIEW_Y, VIEW_W, popupBottom - VIEW_Y);
					apdat_.DrawPopupMessage(g, popupBottom);
					apdat_.DrawPopupMessage(g, popupBottom, true);
					g.ClearClip();
				}
			}
			// Debug counters are skipped while the form manager is paused: FPS at y 30 and free
			// memory at y 39.
			if (bririlin.common.cfg.Config.PTW || (bririlin.common.cfg.Config.SHOW_FPS && bririlin.common.cfg.Config.SHOW_DEBUG))
			{
				if (!formMan_.IsPause())
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM4, (long)formMan_.GetFps(), 5, 30);
				}
			}
			if (bririlin.common.cfg.Config.SHOW_MEM && bririlin.common.cfg.Config.SHOW_DEBUG && !formMan_.IsPause())
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
				apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM4, JRuntime.GetRuntime().FreeMemory(), 5, 39);
			}
			errLine_ = 36;
		}

		public override bool Resume()
		{
			base.Resume();
			return true;
		}

		/// <summary>
		/// The offscreen game screen is disposed and set to null, and the app orientation is reset.
		/// </summary>
		public override bool Finish()
		{
			base.Finish();
			if (offGameScreen_ != null)
			{
				offGameScreen_.Dispose();
			}
			offGameScreen_ = null;
			app_.ResetOrientation();
			return true;
		}

		/// <summary>
		/// Changing state resets the frame counter, clears any dialog and ends track building. The
		/// soft labels are updated first, from the new state.
		/// </summary>
		public void ChangeState(int state)
		{
			SetStateSoftLabel(state);
			frame_ = 0;
			dialog_ = null;
			state_ = state;
			isBuildTrack_ = false;
		}

		public void SetStateSoftLabel(int state)
		{
			// A state with no label pair leaves the current soft labels as they are. Otherwise its
			// two entries index AppData.softLabels_ for the left and right labels.
			int[] labels = GameForm.softLabels_[state];
			if (labels != null)
			{
				int leftLabel = labels[0];
				int rightLabel = labels[1];
				SetSoftLabel(AppData.softLabels_[leftLabel], AppData.softLabels_[rightLabel], null, null);
			}
		}
	}
}
