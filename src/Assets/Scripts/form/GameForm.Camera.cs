/*
 * Turns touches on the map view into camera panning, pinch zoom, customer selection and
 * build-cursor dragging. OnTouchCamera dispatches on the event type. A press decides whether the
 * gesture drags the camera or the build cursor, and later move, release and up events read those
 * flags to pan, tap, follow a human or start a flick. Map coordinates come from screen coordinates
 * through camX_, camY_ and the percentage scale_. SetScale and SetCameraPosition keep the camera
 * inside the map's view rectangle and put the saved cursor, kept in the save ints, at the screen
 * center.
 */
namespace form
{
	using data = data;
	using game = game;
	using surface = surface;
	using bririlin = bririlin;
	using java = java;
	using main = main;

	using Vector3D = bririlin.unity.m3d4.util3d.Vector3D;
	using Image = bririlin.unity.ui.Image;
	using FastVector = bririlin.unity.util.FastVector;
	using AppData = main.AppData;
	using Map = game.Map;
	using MapChip = game.MapChip;
	using ChipModel = data.ChipModel;
	using BririlinMath = bririlin.unity.math.BririlinMath;
	using Human = game.Human;
	using TouchEffect = surface.TouchEffect;
	using TouchComponent = bririlin.unity.surface.TouchComponent;
    using game;

    using System;

    using vec3 = bririlin.unity.m3d4.util3d.Vector3D;

    using bririlin.unity;
    using bririlin.unity.math;
    using bririlin.unity.surface;
    using bririlin.unity.util;


	public partial class GameForm : MyFormBase
	{
        /// <summary>
        /// タップ操作。
        /// </summary>
		public void OnTouchCamera(int type, int v, TouchEvent e)
		{
			TouchComponent tc = e.component;

            int[] move = null;

			// Screen-to-map conversion: scale_ is a percentage, so at scale_ 200 a touch at e.x
			// 100 lands at camX_ + 50; y first drops the VIEW_Y top offset.
			int tx = camX_ + (e.x * 100 / scale_);
			int ty = camY_ + ((e.y - VIEW_Y) * 100 / scale_);

			// The drag deltas get the same percentage conversion, so panning speed in map units
			// shrinks as the view zooms in.
			float dx = e.dx * 100 / scale_;
			float dy = e.dy * 100 / scale_;

            switch (type)
            {
                case (int)(TouchEvent.TYPE_PRESS):
                    // マップタッチ開始
                    {
                        // A press resets the gesture: it clears the recent-delta history and flick
                        // speed and assumes a camera drag until a build hit says otherwise. It
                        // also records the press point and sets buildLock_ for the move dead zone.
                        touchCameraPoint_.RemoveAllElements();
                        touchCameraSpeed_.Set(0f, 0f, 0f);
                        touchDragCamera_ = true;
                        touchBuildDrag_ = false;
                        cursorHideWait_ = CURSOR_HIDE_WAIT;
                        buildDownX_ = e.x;
                        buildDownY_ = e.y;
                        isBuildTrack_ = false;
                        buildLock_ = true;
                        touchBuildDragFrame_ = 0;
                        cameraMoveTrace_.Clear();

                        {
                            // 通常
                            if (state_ == STATE_MAIN)
                            {
                                // In main state the saved cursor jumps under the finger, and
                                // touchCursorRevision_ makes the first real drag recenter it.
                                apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = tx;
                                apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = ty;
                                touchCursorRevision_ = true;

                                // GetHuman() reads the cursor just written, so it finds a customer
                                // under the finger. If none is hit, the current focus is dropped
                                // when the cell under the cursor is selectable or focusWait_ has
                                // run out. If a different customer is hit, it becomes the focus
                                // with tracking off and a touch effect attached.
                                Human h = GetHuman();
                                if (h == null)
                                {
                                    if (focus_ != null)
                                    {
                                        int[] mc_i = GetCurCellLocation();
                                        // CheckDataRange guards the lookup; mapchips_ is indexed
                                        // by row (y) first, then column.
                                        if (apdat_.map_.CheckDataRange(mc_i[0], mc_i[1]))
                                        {
                                            MapChip mc = apdat_.map_.mapchips_[mc_i[1]][mc_i[0]];
                                            if (mc.Check(ChipModel.FLAG_SELECT))
                                            {
                                                focus_ = null;
                                            }
                                        }
                                        if (focusWait_ <= 0)
                                        {
                                            focus_ = null;
                                        }
                                    }
                                }
                                else if (focus_ != h)
                                {
                                    focus_ = h;
                                    focusWait_ = 6;
                                    trackingFocus_ = false;
                                    TouchEffect t = view_.AddEffect(TouchEffect.ID_HUMAN, 0, 0, -1, null);
                                    t.arg_ = focus_;
                                }
                            }
                            else
                            {
                                // In build, road and destruct states, pressing the road's last
                                // cell (or the cursor cell when the road list is empty) drags the
                                // build cursor instead of the camera. A hit is an exact cell match
                                // or CheckTouchCell's widened area.
                                if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT)
                                {
                                    touchBuildDrag_ = false;

                                    int[] cell_i = GetCellLocation(tx, ty);
                                    int xi = cell_i[0];
                                    int yi = cell_i[1];

                                    int[] lc = GetBuildRoadLastLocation();
                                    if ((xi == lc[0] && yi == lc[1]) || CheckTouchCell(lc[0], lc[1], tx, ty))
                                    {
                                        touchBuildDrag_ = true;
                                        touchDragCamera_ = false;

                                        // Before a road start exists (buildRoadStartX_ == -1), a
                                        // dummy delta is pushed into the history, so the release
                                        // skips its tap branch, and KEY_OK is sent.
                                        if (state_ == STATE_BUILD_ROAD && buildRoadStartX_ == -1)
                                        {
                                            touchCameraPoint_.AddElement(new int[2]);
                                            canvas_.KeyClick(bririlin.unity.ui.Canvas.KEY_OK);
                                        }
                                    }
                                }
                                else
                                {
                                    // The guide-room state tests only the cursor cell, not a road
                                    // list.
                                    if (state_ == STATE_GUIDE_ROOM)
                                    {
                                        touchBuildDrag_ = false;

                                        int[] cell_i = GetCellLocation(tx, ty);
                                        int xi = cell_i[0];
                                        int yi = cell_i[1];

                                        // カーソル位置も考慮して建築を開始
                                        int[] lc = GetCurCellLocation();
                                        if ((xi == lc[0] && yi == lc[1]) || CheckTouchCell(lc[0], lc[1], tx, ty))
                                        {
                                            touchBuildDrag_ = true;
                                            touchDragCamera_ = false;
                                        }
                                    }
                                }
                            }
                        }
                        lastCameraTouch_[0] = e.x;
                        lastCameraTouch_[1] = e.y;

                    }
                    break;

                case (int)(TouchEvent.TYPE_DRAG_GRID):
                case (int)(TouchEvent.TYPE_MOVE):
                    // マップ操作
                    {
                        // Moves are ignored while the finger stays within 3 pixels of the press on
                        // both axes. Press at (100,100): (103,97) returns here, (104,100) passes
                        // and clears buildLock_, so later small moves pass too.
                        if (buildLock_ && java.lang.JMath.Abs(buildDownX_ - e.x) < 4 && java.lang.JMath.Abs(buildDownY_ - e.y) < 4)
                        {
                            return;
                        }
                        buildLock_ = false;

                        if (touchDragCamera_)
                        {
                            // The first drag after a main-state press puts the cursor back at the
                            // screen center, undoing the press-time cursor jump.
                            if (touchCursorRevision_)
                            {
                                SetCursor(camX_ + GetGameWidth() / 2, camY_ + GetGameHeight() / 2);
                                touchCursorRevision_ = false;
                            }

                            // Compares squared lengths: a single move longer than 25 map units
                            // sets touchSkip_.
                            if (dx * dx + dy * dy > 25 * 25)
                            {
                                touchSkip_ = true;
                            }
                            cursorHideWait_ = 0;
                            // In build-like states the drag moves the cursor opposite to the
                            // finger. Otherwise it moves the camera opposite, so the map follows
                            // the finger; SetCameraPosition clamps it.
                            if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT || state_ == STATE_GUIDE_ROOM)
                            {
                                SetCursor(apdat_.save_.ints[AppData.SAVEI_CURSOR_X] - (int)dx, apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] - (int)dy);
                            }
                            else
                            {
                                SetCameraPosition(camX_ - (int)dx, camY_ - (int)dy);
                            }
                        }
                        // A build drag puts the cursor directly under the finger instead.
                        if (touchBuildDrag_)
                        {
                            apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = tx;
                            apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = ty;
                            touchCursorRevision_ = true;
                        }
                        // Overrides the 0 set above so the cursor stays shown in build-like
                        // states.
                        if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT || state_ == STATE_GUIDE_ROOM)
                        {
                            cursorHideWait_ = CURSOR_HIDE_WAIT;
                        }

                        move = null;
                        // touchCameraPoint_ is a newest-first history capped at five. Once full,
                        // the oldest array (last element) is overwritten with the new delta and
                        // moved to the front instead of allocating.
                        if (touchCameraPoint_.Size() < 5)
                        {
                            move = new int[] { (int)dx, (int)dy };
                        }
                        else
                        {
                            // もっとも古い点を削る
                            move = (int[])touchCameraPoint_.LastElement();
                            move[0] = (int)dx;
                            move[1] = (int)dy;
                            touchCameraPoint_.RemoveElementAt(touchCameraPoint_.Size() - 1);
                        }
                        touchCameraPoint_.InsertElementAt(move, 0);

                        lastCameraTouch_[0] = e.x;
                        lastCameraTouch_[1] = e.y;
                    }
                    break;

                case (int)(TouchEvent.TYPE_RELEASE):
                    // マップタッチ終わり
                    // キャラタッチ
                    {
                        // A release counts as a tap only when no delta was recorded, which holds
                        // when every move stayed in the dead zone.
                        if (touchCameraPoint_.Size() == 0)
                        {
                            if (state_ == STATE_MAIN)
                            {
                                if (focus_ != null)
                                {
                                    // With a tracked focus, a tap inside a 26 by 38 box above the
                                    // human's feet, raised by h_, sends KEY_OK. Without tracking,
                                    // the release starts following it via StartCatch and shows a
                                    // one-time explanation guarded by a save flag.
                                    if (trackingFocus_)
                                    {
                                        int ttx = camX_ + (e.x * 100 / scale_);
                                        int tty = camY_ + ((e.y - VIEW_Y) * 100 / scale_);

                                        int w = 26;
                                        int h = 38;
                                        if (focus_.Visible() && BririlinMath.CheckHitPointRect(ttx, tty, (int)focus_.x_ - w / 2, (int)(focus_.y_ - h - focus_.h_), w, h))
                                        {
                                            canvas_.KeyClick(bririlin.unity.ui.Canvas.KEY_OK);
                                        }
                                    }
                                    else
                                    {
                                        apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = camX_ + GetGameWidth() / 2;
                                        apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = camY_ + GetGameHeight() / 2;
                                        StartCatch(focus_);

                                        if (!BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_EXPL_CUSTOMER_FOLLOW))
                                        {
                                            Push(SubForm.MakeTalkForm(0, "人の追跡を開始します。<br>このあと、もう一回人をタッチすると詳しい情報も見れます。", string.Empty));
                                            apdat_.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_EXPL_CUSTOMER_FOLLOW;
                                        }
                                    }
                                }
                                else
                                {
                                    // A tap with no focus in main state sends KEY_OK.
                                    canvas_.KeyClick(bririlin.unity.ui.Canvas.KEY_OK);
                                }
                            }
                            {
                                // This block runs in every state, main included. After a build
                                // drag KEY_OK confirms, and in room building a map-chip effect
                                // gets the cell and buildNo_.
                                if (touchBuildDrag_)
                                {
                                    canvas_.KeyClick(bririlin.unity.ui.Canvas.KEY_OK);

                                    // 部屋
                                    if (state_ == STATE_BUILD)
                                    {
                                        int[] loc = GetCurCellLocation();
                                        TouchEffect eff = view_.AddEffect(TouchEffect.ID_MAPCHIP, 0, 0, -1, null);
                                        eff.arg_ = new int[] { loc[0], loc[1], buildNo_ };
                                    }
                                }
                                else
                                {
                                    // 建築操作
                                    if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT || state_ == STATE_GUIDE_ROOM)
                                    {
                                        // A plain tap in a build-like state recenters the saved
                                        // cursor and starts tracking the tapped chip through
                                        // StartCatch2.
                                        int ttx = camX_ + (e.x * 100 / scale_);
                                        int tty = camY_ + ((e.y - VIEW_Y) * 100 / scale_);

                                        int[] cell_i = GetCellLocation(ttx, tty);
                                        apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = camX_ + GetGameWidth() / 2;
                                        apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = camY_ + GetGameHeight() / 2;
                                        StartCatch2(apdat_.map_.mapchips_[cell_i[1]][cell_i[0]]);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case (int)(TouchEvent.TYPE_UP):
                    {
                        // Flick speed is the current delta minus the newest recorded one, stored
                        // in x and z. With dx 12 and a newest delta of 8, the x speed is 4. The
                        // fractional accumulator restarts at zero.
                        if (touchCameraPoint_.Size() > 0)
                        {
                            if (touchDragCamera_)
                            {
                                int[] tcp = (int[])touchCameraPoint_.FirstElement();
                                touchCameraSpeed_.Set((int)dx - tcp[0], 0f, (int)dy - tcp[1]);
                                touchCameraDecimal_.Set(0f, 0f, 0f);
                            }
                        }
                        touchDragCamera_ = false;
                    }
                    break;

                case (int)(TouchEvent.TYPE_PINCH):
                    {
                        touchBuildDrag_ = false;

                        // pinchScaleValue_ accumulates pinch amounts up to max plus padding. Above
                        // 100 the padding is subtracted but never below 100, so the scale stays at
                        // 100 for PINCH_SACLE_PADDING units of pinch; SetScale clamps the result
                        // again.
                        pinchScaleValue_ = AppData.Clamp(pinchScaleValue_ + e.pinch, GetScaleMin(), GetScaleMax() + PINCH_SACLE_PADDING);

                        int p = pinchScaleValue_;
                        if (p > 100)
                        {
                            p = AppData.ClampMin(p - PINCH_SACLE_PADDING, 100);
                        }
                        SetScale(p);

                        touchDragCamera_ = false;
                    }
                    break;
            }
		}

		/// <summary>
		/// X is clamped between viewX_ and the right edge minus the visible width. Y is clamped to
		/// the minimum first and the maximum last, so the maximum wins when the map is shorter than
		/// the view. Every call also recenters the saved cursor.
		/// </summary>
		public void SetCameraPosition(int x, int y)
		{
			Map map = apdat_.map_;
			int vr = map.viewX_ + map.viewW_;
			int vb = map.viewY_ + map.viewH_;

			camX_ = AppData.Clamp(x, map.viewX_, vr - GetGameWidth());
			camY_ = AppData.ClampMin(y, map.viewY_);
			camY_ = AppData.ClampMax(camY_, vb - GetGameHeight());

			apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = camX_ + GetGameWidth() / 2;
			apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = camY_ + GetGameHeight() / 2;
		}

		private int[] GetScaleRange()
		{
			// Fills and returns one shared array, so a caller must read it before the next call.
			getScaleRange_tmp[0] = GetScaleMin();
			getScaleRange_tmp[1] = GetScaleMax();
			return getScaleRange_tmp;
		}
		private int GetScaleMin()
		{
			// The minimum zoom is 75% when the view is wider than 240, else 60%.
			return view_.GetGameWidth() > 240 ? 75 : 60;
		}
		private int GetScaleMax()
		{
			return 200;
		}
		/// <summary>
		/// カメラズーム割合を変更する。
		/// </summary>
		/// <param name="scale">カメラ割合（等倍の場合は100）桁落ち防止の為%で行うこと。</param>
		private void SetScale(int scale)
		{
			int[] sr = GetScaleRange();
			// Zoom keeps the screen center fixed by shifting the camera half the change in visible
			// size. A 300-pixel view shows 300 units at 100 and 200 at 150, so camX_ moves by +50.
			scale = AppData.Clamp(scale, sr[0], sr[1]);
			if (scale == scale_)
			{
				return;
			}
			int ow = GetGameWidth();
			int oh = GetGameHeight();
			scale_ = scale;
			SetCameraPosition(camX_ - (GetGameWidth() - ow) / 2, camY_ - (GetGameHeight() - oh) / 2);
		}

		public int GetGameWidth()
		{
			// Visible width in map units: a 480-wide view with VIEW_X 0 at scale 200 gives 240.
			return (view_.GetGameWidth() - VIEW_X) * 100 / scale_;
		}
		public int GetGameHeight()
		{
			return (view_.GetGameHeight() - VIEW_Y) * 100 / scale_;
		}

		internal Human GetHuman()
		{
			// Hit-tests at the saved cursor with 6 units of padding on each axis.
			return GetHuman(apdat_.save_.ints[AppData.SAVEI_CURSOR_X], apdat_.save_.ints[AppData.SAVEI_CURSOR_Y]);
		}

		internal Human GetHuman(int x, int y)
		{
			return GetHuman(x, y, 6, 6);
		}

		internal Human GetHuman(int x, int y, int px, int py)
		{
			// The hit box is 16+px wide and 28+py tall, centered on x_ with its bottom at y_ - h_.
			// Only visible customers count, and the one whose point 15 above its feet is nearest
			// wins; ties keep the earlier one.
			int w = 16 + px;
			int h = 28 + py;

			Human ret = null;
			int dist = int.MaxValue;

			for (int i = 0; i < apdat_.humans_.Size(); i++)
			{
				Human hm = (Human)apdat_.humans_.ElementAt(i);
				if (!hm.Visible())
				{
					continue;
				}
				if (hm.type_ != Human.TYPE_CUSTOMER)
				{
					continue;
				}

				if (BririlinMath.CheckHitPointRect(x, y, (int)hm.x_ - w / 2, (int)(hm.y_ - h - hm.h_), w, h))
				{
					int ox = (int)(hm.x_ - x);
					int oy = (int)(hm.y_ - 15 - y);
					int d = ox * ox + oy * oy;
					if (d < dist)
					{
						ret = hm;
						dist = d;
					}
				}
			}
			return ret;
		}

		public void StartCatch2(MapChip mc)
		{
			// Switches catching from a human to a map chip and records where the cursor started;
			// isBuildTrack_ marks it as a build-mode catch.
			focus_ = null;
			catchHuman_ = null;
			catchMapChip_ = mc;
			catchFrame_ = 0;
			catchStartCursorX_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
			catchStartCursorY_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
			trackingFocus_ = false;

			isBuildTrack_ = true;
		}

		public int GetViewOffsetX()
		{
			// Adds the view offset and subtracts the camera; no scale is applied here.
			return VIEW_X - camX_;
		}

		public int GetViewOffsetY()
		{
			return VIEW_Y - camY_;
		}

		public MapChip GetBuildRoadLast()
		{
			int[] loc = GetBuildRoadLastLocation();
			MapChip mc = apdat_.map_.mapchips_[loc[1]][loc[0]];
			return mc;
		}

		public int[] GetBuildRoadLastLocation()
		{
			int[] ret;
			java.util.Vector vec = GetBuildRoadList();
			if (vec.Size() == 0)
			{
				ret = GetCurCellLocation();
			}
			else
			{
				ret = (int[])vec.LastElement();
				if (ret[0] == buildRoadStartX_ && ret[1] == buildRoadStartY_)
				{
					ret = (int[])vec.FirstElement();
				}
			}
			return ret;
		}

		private bool CheckTouchCell(int xi, int yi, int tx, int ty)
		{
			// The touch point and the cell's corners go to top view. The box starts at the cell's
			// isometric point shifted by STEP_X, spans two STEP_Y downward, and is widened by mag
			// above and below. mag is 20 at scale 100 and 10 at 200, about 20 pixels on screen
			// either way.
			int[] trans = apdat_.TransormTopView(tx, ty);
			tx = trans[0];
			ty = trans[1];

			int[] ra;
			int sx, sy;
			int ex, ey;

			// 拡大縮小率scale_を考慮して判定範囲を調整する
			int mag = 2000 / scale_;
			
			// 左奥
			trans = apdat_.GetIsometric(xi, yi);
			trans[0] += Map.STEP_X;
			ra = apdat_.TransormTopView(trans[0], trans[1] - mag);
			sx = ra[0];
			sy = ra[1];

			// 右奥 
			ra = apdat_.TransormTopView(trans[0], trans[1] + Map.STEP_Y * 2 + mag);

			ex = ra[0];
			ey = ra[1];

			return BririlinMath.CheckHitPointRect(tx, ty, sx, sy, ex - sx, ey - sy);
		}

		public void ResetCursor()
		{
			// Puts the saved cursor at the center of the visible area without moving the camera.
			apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = camX_ + GetGameWidth() / 2;
			apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = camY_ + GetGameHeight() / 2;
		}


		public override int GetHashCode()
		{
			// Adds nothing to the base hash.
			return base.GetHashCode();
		}

		public void ResetOffscreen()
		{
			// Only sets resetOffscreen_; no other work happens here.
			resetOffscreen_ = true;
		}

	}

}
