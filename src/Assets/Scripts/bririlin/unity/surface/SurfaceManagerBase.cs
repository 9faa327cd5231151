/*
 * Keeps an ordered list of surfaces and drives them each frame: DoEvents runs DoBegin on every
 * surface, gathers their touch components into one array sorted by priority, and offers each
 * component to its owning surface from highest priority down until one reports the event handled,
 * then runs DoEnd in reverse order. Draw renders each surface in list order, optionally wrapped in
 * GL render calls, and exposes the surface being drawn through a static property. BeginTouchRegist
 * releases pooled TouchOption instances before the surfaces register new components.
 * TouchComponent holds a touch area and its priority, TouchOption holds flags and arrays taken
 * from a static pool, and TouchEvent carries an event type and position for a component. In debug
 * builds, holding Shift or Ctrl lets the mouse add, reshape and delete marker rectangles over the
 * first surface, which Draw outlines with their coordinates and size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using java.util;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;

using Graphics = bririlin.unity.ui.Graphics;

namespace bririlin.unity.surface
{
	/// <summary>
	/// サーフェスをマネージするクラスです.
	/// <p>システムが画面に表示するサーフェスを管理します.
	/// <p>登録されたサーフェスを元に、タッチイベント/描画処理を行います.
	/// </summary>
	public abstract class SurfaceManagerBase
	{
		/** サーフェスのリスト. */
		protected Vector<SurfaceBase> surfaceList_ = new Vector<SurfaceBase>();
		/** タッチ領域のリスト. */
		private TouchComponent[] components_ = new TouchComponent[0];

		/** 描画タッチ判定. */
		private List<Vector2[]> paintRects_ = new List<Vector2[]>();

		/** 選択した矩形. */
		private int currentPaintRect_ = -1;
		/** 選択した座標. */
		private int currentPaintPoint_ = -1;

		/** 領域取得用の一時領域. */
		private int[] getBoundingRect_tmp = new int[4];

		/// <summary>
		/// サーフェスをマネージするクラスを生成します.
		/// </summary>
		protected SurfaceManagerBase()
		{
		}

#region PublicMethod

		/**
		 * 現在描画処理を行っているサーフェスが設定されています.
		 * @return 現在描画処理を行っているサーフェス
		 */
		public static SurfaceBase CurrentSurface {
			// Static and shared by all managers: non-null only while Draw is inside a surface's
			// OnDraw, and reset to null in a finally block afterwards.
			get { return currentSurface_; }
		}

		/// <summary>
		/// サーフェス一覧を取得する
		/// </summary>
		/// <returns>サーフェス一覧</returns>
		public Vector<SurfaceBase> GetSurfaceList()
		{
			// Returns the live list, not a copy, so changes made by the caller alter which
			// surfaces are driven and drawn.
			return surfaceList_;
		}

		/// <summary>
		/// 前回フレームに登録したタッチ領域をすべて削除します.
		/// <p>earlyMoveSurface()までの間で呼び出してください.
		/// @see TouchManager#clearComponent
		/// </summary>
		public void ClearTouchComponent()
		{
			// Walks the list from last to first; each surface drops its own components, so
			// DoEvents later collects only what was registered again.
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				surfaceList_.ElementAt( i ).ClearTouchComponent();
			}
		}

		/// <summary>
		/// サーフェス制御(イベント処理).
		/// </summary>
		public void DoEvents()
		{
			// サーフェスの前処理
			for( int i = 0; i < surfaceList_.Size(); i++ )
			{
				// DoBegin runs on all surfaces before any component is gathered.
				surfaceList_.ElementAt( i ).DoBegin();
			}

			// タッチ領域の算出
			int length = 0;
			// The total component count across all surfaces is computed first so the shared array
			// can be sized before it is filled.
			for( int i = 0; i < surfaceList_.Size(); i++ )
			{
				length += surfaceList_.ElementAt( i ).GetComponentLength();
			}
			// The array only grows and is reused across frames; slots beyond length keep stale
			// references, so every later loop is bounded by length, not components_.Length.
			if( components_.Length < length ) {
				components_ = new TouchComponent[length];
			}
			int idx = 0;
			for( int i = 0; i < surfaceList_.Size(); i++ )
			{
				SurfaceBase surface = surfaceList_.ElementAt( i );
				for( int j = 0; j < surface.GetComponentLength(); j++ )
				{
					// Components are flattened in surface order and, within a surface, by
					// component index.
					components_[idx++] = surface.GetComponent( j );
				}
			}

			// 優先度の高いタッチ領域から処理を行うように並び替え
			for( int i = 0; i < length - 1; i++ )
			{
				// Bubble sort into ascending priority; swapping only on strictly greater keeps
				// equal priorities in their gathered order. Example: priorities [3, 1, 1] become
				// [1, 1, 3], so the component with priority 3 ends up last.
				for( int j = length - 1; j > i; j-- )
				{
					if( components_[j - 1].GetPriority() > components_[j].GetPriority() )
					{
						TouchComponent swap = components_[j];
						components_[j] = components_[j - 1];
						components_[j - 1] = swap;
					}
				}
			}

			// どのタッチ領域にヒットしたかリストした状態で、ヒットしたタッチ領域を判定する
			for( int i = length - 1; i >= 0; i-- )
			{
				// Iterating from the end visits the highest priority first; among equal
				// priorities, the one gathered later (later surface or higher index) is tried
				// first.
				TouchComponent component = components_[i];
				// Each component is handed to the surface that owns it; a true result stops the
				// loop, so lower-priority components receive nothing this frame.
				bool doEvent = component.surface_.DoEvent( component );
				if( doEvent )
				{
					// イベントを発行したら、他の領域のイベントは無視する
					break;
				}
			}

			// サーフェスの後処理
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				// Post-processing runs in the reverse of the DoBegin order.
				surfaceList_.ElementAt( i ).DoEnd();
			}

			//デバッグ用
			if( Config.DEBUG && surfaceList_.Size() > 0 ) {
				// The editor is active only while a modifier key is held; releasing it falls to
				// the else branch that drops the current selection.
				if( Input.GetKey( KeyCode.LeftShift ) || Input.GetKey( KeyCode.LeftControl ) ) {
					var surface = surfaceList_.FirstElement();
					//変更に合わせて表示も変更
					float posX     = ( Input.mousePosition.x - surface.GetX() ) * 100 / surface.GetScaleRatio();
					float posY     = ( Screen.height - Input.mousePosition.y - surface.GetY() ) * 100 / surface.GetScaleRatio();
					float paint_x = posX;
					float paint_y = posY;
					// paint_x and paint_y are clamped to the surface's logical area for placing
					// points, while the unclamped posX and posY are used to pick nearby handles.
					if( paint_x < 0 ) { paint_x = 0; }
					if( paint_x > surface.GetWidth() * 100 / surface.GetScaleRatio() ) { paint_x = surface.GetWidth() * 100 / surface.GetScaleRatio(); }
					if( paint_y < 0 ) { paint_y = 0; }
					if( paint_y > surface.GetHeight() * 100 / surface.GetScaleRatio() ) { paint_y = surface.GetHeight() * 100 / surface.GetScaleRatio(); }

					if( Input.GetMouseButtonDown( 0 ) ) {
						int select_rect;
						int select_point;
						// A left click away from every handle starts a new rectangle with both
						// points at the cursor and drags point 1.
						if( GetSelectPaintPoint( posX, posY, out select_rect, out select_point ) == false ) {
							paintRects_.Add( new Vector2[]{ new Vector2( paint_x, paint_y ), new Vector2( paint_x, paint_y ) } );
							// currentPaintRect_ indexes paintRects_ and currentPaintPoint_ selects
							// point 0 or 1 inside it; -1 means nothing is selected.
							currentPaintRect_      = paintRects_.Count - 1;
							currentPaintPoint_      = 1;
						} else {
							currentPaintRect_      = select_rect;
							// Clicking a handle rewrites both points from the rectangle's
							// normalized bounds so the grabbed corner becomes the dragged point.
							// Example: for handle 1 (top-right), point 0 becomes (left, bottom),
							// point 1 becomes (right, top), and point 1 is dragged.
							var rect = GetPaintRect( paintRects_[currentPaintRect_] );
							if( select_point == 0 ) {//左上を修正するなら
								paintRects_[currentPaintRect_][0].Set( rect[0], rect[1] );
								paintRects_[currentPaintRect_][1].Set( rect[0] + rect[2], rect[1] + rect[3] );
								currentPaintPoint_ = 0;
							}
							if( select_point == 1 ) {//右上を修正するなら
								paintRects_[currentPaintRect_][0].Set( rect[0], rect[1] + rect[3] );
								paintRects_[currentPaintRect_][1].Set( rect[0] + rect[2], rect[1] );
								currentPaintPoint_ = 1;
							}
							if( select_point == 2 ) {//右下を修正するなら
								paintRects_[currentPaintRect_][0].Set( rect[0], rect[1] );
								paintRects_[currentPaintRect_][1].Set( rect[0] + rect[2], rect[1] + rect[3] );
								currentPaintPoint_ = 1;
							}
							if( select_point == 3 ) {//左下を修正するなら
								paintRects_[currentPaintRect_][0].Set( rect[0], rect[1] + rect[3] );
								paintRects_[currentPaintRect_][1].Set( rect[0] + rect[2], rect[1] );
								currentPaintPoint_ = 0;
							}
						}
					} else if( Input.GetMouseButtonDown( 1 ) ) {
						//削除する
						if( paintRects_.Count > 0 ) {
							// Right click deletes the rectangle being edited, or the newest one
							// when none is selected, and clears the selection either way.
							if( currentPaintRect_ != -1 ) {//指定したものを修正中
								paintRects_.RemoveAt( currentPaintRect_ );
							} else {
								paintRects_.RemoveAt( paintRects_.Count - 1 );
							}
						}
						currentPaintRect_      = currentPaintPoint_    = -1;
					} else if( Input.GetMouseButton( 0 ) & (currentPaintRect_ != -1) ) {//修正中
						// While the left button stays held the selected point follows the clamped
						// cursor and the other point stays put, so the rectangle may be inverted
						// until GetPaintRect normalizes it.
						paintRects_[currentPaintRect_][currentPaintPoint_].x = paint_x;
						paintRects_[currentPaintRect_][currentPaintPoint_].y = paint_y;
					} else {
						// Any frame without a click or a held drag drops the selection.
						currentPaintRect_ = -1;
					}
				} else {
					currentPaintRect_ = -1;
				}
			} else {
				currentPaintRect_ = -1;
			}
		}

		/// <summary>
		/// 描画判定の編集するものを探す
		/// </summary>
		/// <returns><c>true</c>, if select paint point was gotten, <c>false</c> otherwise.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="rectIndex">Rect index.</param>
		/// <param name="handleIndex">Handle index.</param>
		private bool GetSelectPaintPoint( float x,  float y,  out int rectIndex,  out int handleIndex ) {
			// Finds the nearest handle within a squared distance of 36 (6 units); the threshold
			// shrinks to each match so the closest wins, and because of <= a later handle at equal
			// distance replaces an earlier one. Example: a handle 3 units right and 4 down has
			// squared distance 25 and is taken unless another lies closer.
			rectIndex = -1;handleIndex = -1;
			float mostNear = 36;
			for( int i = 0; i < paintRects_.Count; i++ ) {
				var point = GetPaintHandlePoint( paintRects_[i] );
				for( int j = 0; j < point.Length; j++ ) {
					float dx = x - point[j].x;
					float dy = y - point[j].y;
					float dist = dx * dx + dy * dy;
					if( dist <= mostNear ) {
						mostNear = dist;
						rectIndex = i;
						handleIndex = j;
					}
				}
			}
			return (rectIndex != -1);
		}

		/// <summary>
		/// 描画判定をAABBに変更した情報を取得します
		/// </summary>
		/// <returns>The paint rect.</returns>
		/// <param name="points">Points.</param>
		private int[] GetPaintRect( Vector2[] points ) {
			// Builds an axis-aligned box from any number of points regardless of their order; the
			// result is a fresh {x, y, width, height} array.
			float min_x = float.MaxValue;
			float min_y = float.MaxValue;
			float max_x = float.MinValue;
			float max_y = float.MinValue;

			foreach( var vec in points ) {
				if( vec.x < min_x ) { min_x = vec.x; }
				if( vec.y < min_y ) { min_y = vec.y; }
				if( vec.x > max_x ) { max_x = vec.x; }
				if( vec.y > max_y ) { max_y = vec.y; }
			}

			// Adding 0.1 before truncating absorbs float error just below an integer, so 9.95
			// becomes 10 rather than 9. Width and height are taken between the truncated edges:
			// points at 2.0 and 9.95 give x 2 and width 8.
			int x = (int)(min_x + 0.1f);
			int y = (int)(min_y + 0.1f);
			int w = (int)(max_x + 0.1f) - x;
			int h = (int)(max_y + 0.1f) - y;
			return new int[]{ x, y, w, h };
		}

		/// <summary>
		/// 描画判定のハンドルの点情報を取得
		/// 左上0,右上1,右下2,左下3
		/// </summary>
		/// <returns>The paint handle point.</returns>
		/// <param name="points">Points.</param>
		private Vector2[] GetPaintHandlePoint( Vector2[] points ) {
			// Handle order is top-left, top-right, bottom-right, bottom-left; the left and top
			// handles sit one unit outside the box, the right and bottom ones on its far edge.
			var rect = GetPaintRect( points );
			return new Vector2[]{
				new Vector2( rect[0] - 1 					, rect[1] - 1					),
				new Vector2( rect[0] + rect[2] 				, rect[1] - 1					),
				new Vector2( rect[0] + rect[2]				, rect[1] + rect[3]				),
				new Vector2( rect[0] - 1 					, rect[1] + rect[3]				),
			};
		}

		/// <summary>
		/// サーフェス制御(タッチイベント設定前処理).
		/// </summary>
		/// <param name="g">描画処理.</param>
		public void BeginTouchRegist( Graphics g )
		{
			// Releases every pooled TouchOption whose hasCount is zero or less so
			// TouchOption.Create can hand it out again during this registration pass; options with
			// a positive count stay locked.
			for( int i = 0; i < TouchOption.buffer.Size(); i++ ) {
				var option = TouchOption.buffer.ElementAt( i );
				if( option.hasCount <= 0 ) {
					option.Lock = false;
				}
			}
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				// Surfaces are prepared from last to first.
				surfaceList_.ElementAt( i ).BeginTouchRegist( g );
			}
		}

		/// <summary>
		/// サーフェス制御(タッチイベント設定後処理).
		/// </summary>
		/// <param name="g">描画処理.</param>
		public void EndTouchRegist( Graphics g )
		{
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				surfaceList_.ElementAt( i ).EndTouchRegist( g );
			}
		}

		/// <summary>
		/// サーフェス制御(描画)を行います.
		/// </summary>
		/// <param name="g">描画処理</param>
		public virtual void Draw(Graphics g)
		{
			// The static flag is read once, so a SetAutoGLRender call made during drawing takes
			// effect on the next Draw.
			bool isAutoGLRender = IsAutoGLRender();
			for( int i = 0; i < surfaceList_.Size(); i++ )
			{
				// Render state is reset before every surface so settings from one surface's OnDraw
				// do not carry into the next.
				g.ResetRender();
				if(isAutoGLRender) {
					g.BeginGLRender(autoGLRenderClipEnable_);
				}
				currentSurface_ = surfaceList_.ElementAt( i );
				// The finally block clears CurrentSurface and closes the GL section even if OnDraw
				// throws, keeping the Begin and End calls paired.
				try {
					currentSurface_.OnDraw( g );
				} finally {
					currentSurface_ = null;
					if(isAutoGLRender) {
						g.EndGLRender(false);
					}
				}
			}

			// デバッグ用
			if( Config.DEBUG && surfaceList_.Size() > 0 && paintRects_.Count > 0 ) {
				var surface = surfaceList_.FirstElement();
				// The overlay is clipped and scaled to the first surface so rectangles are drawn
				// in the same logical units they were recorded in.
				g.SetRenderRect( surface.GetX(), surface.GetY(), surface.GetWidth(), surface.GetHeight() );
				g.Scale( surface.GetScaleRatio() );
				try {
					float posX     = ( Input.mousePosition.x - surface.GetX() ) * 100 / surface.GetScaleRatio();
					float posY     = ( Screen.height - Input.mousePosition.y - surface.GetY() ) * 100 / surface.GetScaleRatio();

					int select_rect;
					int select_point;
					// Only the nearest handle is needed here, to highlight it in white when
					// nothing is being dragged; the return value is not used.
					GetSelectPaintPoint( posX, posY, out select_rect, out select_point );
					for( int i = 0; i < paintRects_.Count; i++ ) {
						var rect = GetPaintRect( paintRects_[i] );
						g.SetColor( 255, 0, 0 );
						g.DrawRect2( rect[0] - 1, rect[1] - 1, rect[2] + 2, rect[3] + 2 );//十字ハンドルで描画されるので枠外に

						// Handles are drawn only for rectangles not being dragged and only while a
						// modifier key is held; each is a 2 by 2 fill starting half a unit before
						// its handle point.
						if( currentPaintRect_ != i ) {
							if( Input.GetKey( KeyCode.LeftShift ) || Input.GetKey( KeyCode.LeftControl ) ) {
								var point = GetPaintHandlePoint( paintRects_[i] );
								for( int j = 0; j < point.Length; j++ ) {
									g.SetColor( 255, 150, 255 );
									if( (currentPaintRect_ == -1) & (select_rect == i) & (select_point == j) ) {
										g.SetColor( 255, 255, 255 );
									}
									//十字ハンドルで描画
									g.FillRect( point[j].x - 0.5f,  point[j].y - 0.5f, 2, 2 );
								}
							}
						}

						g.PushFont(6);
						var f = g.GetFont(null);
						int f_height = f.GetHeight();

						// The position label sits just above the top-left corner and is clamped to
						// y 0 so it stays visible for rectangles at the top edge.
						string s = "" + rect[0] + "," + rect[1];
						int x    = rect[0];
						int y    = rect[1] - 1 - f_height;
						if( y < 0 ) y = 0;

						g.SetColor( 0, 0, 0, 150 );
						g.FillRect( x - 0.5f, y - 0.5f, g.StringWidth( s ) + 1, f_height + 1 );
						g.SetColor( 255, 255, 255 );
						g.DrawString( s, x, y );

						s = "" + rect[2] + "x" + rect[3];
						// The size label is right-aligned to the box and placed below it, then
						// pulled up so its bottom does not pass the surface's logical height.
						x    = rect[0] + rect[2] - g.StringWidth( s );
						y    = rect[1] + rect[3] + 1;
						if( (y + f_height) > surface.GetHeight() * 100 / surface.GetScaleRatio() ) y = (int)(surface.GetHeight() * 100 / surface.GetScaleRatio() - f_height);

						g.SetColor( 0, 0, 0, 150 );
						g.FillRect( x - 0.5f, y - 0.5f, g.StringWidth( s ) + 1, f_height + 1 );
						g.SetColor( 255, 255, 255 );
						g.DrawString( s, x, y );

						// Pairs with the PushFont above for every rectangle.
						g.PopFont();
					}
				} finally {
					// Restores the scale to 100 and removes the clip even if drawing throws, so
					// later drawing is not left scaled or clipped.
					g.Scale(100); 
					g.ClearRenderRect();
				}
			}
		}

		/// <summary>
		/// 現在登録している全てのサーフェスの領域が含まれる矩形を取得します
		/// </summary>
		/// <returns>The bounding rect.</returns>
		public int[] GetBoundingRect()
		{
			// Returns the same cached array on every call, so a caller that keeps the result must
			// copy it before the next call. With no surfaces all four values are 0; otherwise it
			// is {minX, minY, width, height} of their union. Example: surfaces at (0,0,100,50) and
			// (80,20,40,60) give {0, 0, 120, 80}.
			int[] result = this.getBoundingRect_tmp;
			if( surfaceList_.Size() == 0 ) {
				result[0] = result[1] = result[2] = result[3] = 0;
				return result;
			}
			int x1 = int.MaxValue, x2 = int.MinValue;
			int y1 = int.MaxValue, y2 = int.MinValue;
			for( int i = 0; i < surfaceList_.Size(); i++ ) {
				var surface = surfaceList_.ElementAt(i);
				if( surface.GetX() < x1 ) { x1 = surface.GetX(); }
				if( surface.GetY() < y1 ) { y1 = surface.GetY(); }
				if( surface.GetX() + surface.GetWidth() > x2 ) { x2 = surface.GetX() + surface.GetWidth(); }
				if( surface.GetY() + surface.GetHeight() > y2 ) { y2 = surface.GetY() + surface.GetHeight(); }
			}
			result[0] = x1;
			result[1] = y1;
			result[2] = x2 - x1;
			result[3] = y2 - y1;

			return result;
		}

		/// <summary>
		/// 画面の回転に対応する
		/// @deprecated ネイティブの処理を使うようにしたので不要
		/// </summary>
		public void CheckScreenRotation() {}
		
		/// <summary>
		/// 画面の回転に対応する
		/// @deprecated ネイティブの処理を使うようにしたので不要
		/// </summary>
		public void CheckScreenRotation(bool skip) {}
		
		/// <summary>
		/// タッチコンポーネントを描画対象のサーフェスに合わせて描画します
		/// デバッグ用途
		/// </summary>
		/// <param name="g">描画処理</param>
		public virtual void DrawComponents(Graphics g)
		{
			for( int i = 0; i < surfaceList_.Size(); i++ )
			{
				var surface = surfaceList_.ElementAt( i );
				// r converts component coordinates, which are in scaled logical units, to screen
				// pixels. Example: a scale ratio of 150 turns component x 20 into 30 pixels from
				// the surface's left.
				double r = surface.GetScaleRatio() / 100.0;
				for( int j = surface.GetComponentLength() - 1; j >= 0; j-- )
				{
					TouchComponent component = surface.GetComponent( j );
					g.SetColor( 0, 255, 255 );
					g.SetRenderMode( 1, 32, 223 );
					g.FillRect( surface.GetX() + (int)(component.x * r), surface.GetY() + (int)(component.y * r),
						(int)(component.width * r), (int)(component.height * r) );
					g.SetRenderMode();
					g.SetColor( 255, 0, 0 );
					// The red outline is one pixel narrower and shorter than the cyan fill beneath
					// it.
					g.DrawRect( surface.GetX() + (int)(component.x * r), surface.GetY() + (int)(component.y * r),
						(int)(component.width * r) - 1, (int)(component.height * r) - 1 );
				}
			}
		}

		/// <summary>
		/// キーイベントを処理をします
		/// </summary>
		/// <param name="key">押下種別. </param>
		public void OnKeyDown( int key )
		{
			// Key events go to every surface from last to first; no surface can stop the others
			// from receiving them.
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				surfaceList_.ElementAt(i).OnKeyDown( key );
			}
		}

		/// <summary>
		/// キーイベントを処理をします
		/// </summary>
		/// <param name="key">離し種別. </param>
		public void OnKeyUp( int key )
		{
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				surfaceList_.ElementAt(i).OnKeyUp( key );
			}
		}

		/// <summary>
		/// キーイベントを処理をします
		/// </summary>
		/// <param name="keyCode">押下種別. </param>
		/// <param name="evt">キーイベント. </param>
		public void OnKeyDown( int keyCode, KeyEvent evt )
		{
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				surfaceList_.ElementAt(i).OnKeyDown( keyCode, evt );
			}
		}

		/// <summary>
		/// キーイベントを処理をします
		/// </summary>
		/// <param name="keyCode">離し種別. </param>
		/// <param name="evt">キーイベント. </param>
		public void OnKeyUp( int keyCode, KeyEvent evt )
		{
			for( int i = surfaceList_.Size() - 1; i >= 0; i-- )
			{
				surfaceList_.ElementAt(i).OnKeyUp( keyCode, evt );
			}
		}

		/// <summary>
		/// 回転バッファの破棄 (処理なし)
		/// </summary>
		public void DisposeRotatingBuffer()
		{
			
		}
		
		/// <summary>
		/// 回転バッファの確認 (常に false)
		/// </summary>
		public bool CheckRotatingBuffer()
		{
			return false;
		}
		
		/// <summary>
		/// ネイティブの回転処理を使うかどうか (常に true)
		/// </summary>
		public bool CheckNativeRotation ()
		{
			return true;
		}

		/// <summary>
		/// 回転に関する処理をFlashへ移管したので形だけ残しておく
		/// <p>Flash側が回転中かどうかを返す</p>
		/// </summary>
		/// <returns><c>true</c> if this instance is rotating; otherwise, <c>false</c>.</returns>
		public bool IsRotating ()
		{
			return false;
		}

		//Unity2D,NGUI用 ネイティブAPIと違いRenderingの描画順が保証されていませんので描画開始前と描画終了後にGLの描画を挟む
		// NGUIの手のひらクリッピングで外に描画されないように
		private static bool autoGLRender_;
		/// <summary>
		/// Read by Draw and passed to BeginGLRender when auto GL rendering is on.
		/// </summary>
		private static bool autoGLRenderClipEnable_;
		private static SurfaceBase currentSurface_;

		/// <summary>
		/// サーフェスの描画をGLの描画で囲むかどうかを設定します
		/// </summary>
		/// <param name="use">If set to <c>true</c> form.</param>
		public static void SetAutoGLRender(bool use, bool clipEnable = true)
		{
			// Static settings shared by every manager; clipEnable defaults to true.
			autoGLRender_ = use;
			autoGLRenderClipEnable_ = clipEnable;
		}

		/// <summary>
		/// Determines whether this instance is auto G.
		/// </summary>
		/// <returns><c>true</c> if this instance is auto G; otherwise, <c>false</c>.</returns>
		public static bool IsAutoGLRender()
		{
			return autoGLRender_;
		}

#endregion

		/// <summary>
		/// silverが表示から判定サーフェスを設定していた時に座標順をソートするので定義のみ存在
		/// </summary>
		public abstract void AdjustSurfaceLayout();
	}

	/// <summary>
	/// タッチ領域を保持するクラスです.
	/// </summary>
	public class TouchComponent
	{
		/** フラグ：最初に押した領域だけが反応する / イベントを下の領域にも渡す (TouchOption のフラグと併用) */
		public const int FLAG_ONE_TOUCH = 0x1000, FLAG_EVENT_CONSUME = TouchOption.FLAG_THROUGH;
		/** サーフェス. */
		public SurfaceBase surface_;
		/** 識別ID. */
		public int id;
		/** 領域左上X座標. */
		public int x;
		/** 領域左上Y座標. */
		public int y;
		/** 領域横幅. */
		public int width;
		/** 領域縦幅. */
		public int height;
		/** 個体値. */
		public int value;
		/** オプション. */
		public TouchOption option;
		/** 領域上に描画するX座標 (デバッグモードでしか表示されない) */
		public int paintX;
		/** 領域上に描画するY座標 (デバッグモードでしか表示されない) */
		public int paintY;
		/** 領域を描画するフレーム数 (デバッグモードでしか表示されない) */
		public int paintFrame;

		/// <summary>
		/// ロック判定.
		/// </summary>
		internal bool isLock;

		/// <summary>
		/// ロック用カウンタ.
		/// </summary>
		internal int hasCount;

		/// <summary>
		/// タッチ領域を生成します.
		/// </summary>
		public TouchComponent()
		{
			// Every constructor starts from Init, so unset fields take its defaults: id -1, paint
			// position int.MaxValue, no option, unlocked.
			Init();
		}

		/// <summary>
		/// コピーコンストラクタです.
		/// </summary>
		/// @param copy コピー元の TouchComponent インスタンス
		public TouchComponent(TouchComponent copy)
		{
			// The option is copied through TouchOption's copy constructor, so the copy gets its
			// own arrays; the copy is marked locked, and hasCount is not copied and stays 0 from
			// Init.
			Init();
			paintX = copy.paintX;
			paintY = copy.paintY;
			surface_ = copy.surface_;
			id = copy.id;
			x = copy.x;
			y = copy.y;
			width = copy.width;
			height = copy.height;
			value = copy.value;
			if (copy.option != null) {
				option = new TouchOption(copy.option);
			}
			paintFrame = copy.paintFrame;
			isLock = true;
		}

		/// <summary>
		/// 初期化処理を行います.
		/// なし.
		/// </summary>
		public void Init()
		{
			paintX = paintY = int.MaxValue;
			surface_ = null;
			id = -1;
			x = 0;
			y = 0;
			width = 0;
			height = 0;
			value = 0;
			option = null;
			paintFrame = 0;
			isLock = false;
			hasCount = 0;
		}

		/// <summary>
		/// 表示する座標を変更します.
		/// @param x X 座標
		/// @param y Y 座標
		/// なし.
		/// </summary>
		public void SetPaint(int x, int y)
		{
			paintX = x;
			paintY = y;
		}

		/// <summary>
		/// 表示する座標とフレーム数を変更します.
		/// @param x X 座標
		/// @param y Y 座標
		/// @param frame 消えるまでのフレーム数
		/// なし.
		/// </summary>
		public void SetPaint(int x, int y, int frame)
		{
			paintX = x;
			paintY = y;
			paintFrame = frame;
		}

		/// <summary>
		/// 判定よう一意のキーを取得します.
		/// @return 判定用キー
		/// なし.
		/// </summary>
		public long GetKey()
		{
			// The key combines id and value through BitUtil.Join, so components with the same id
			// and value share a key; GetId and GetValue read the parts back as elements 0 and 1 of
			// BitUtil.Split.
			return GetKey(id, value);
		}

		/// <summary>
		/// 任意のIDとコンポーネントから判定用キーを取得します.
		/// @param id コンポーネントのID
		/// @param value コンポーネントの値
		/// @return 判定用キー
		/// なし.
		/// </summary>
		public static long GetKey(int id, int value)
		{
			return BitUtil.Join(id, value);
		}

		/// <summary>
		/// int型32bit以上のサイズの判定用キーをID部分を取得します。
		/// @param key 判定用キー
		/// @return ID
		/// なし.
		/// </summary>
		public static int GetId(long key)
		{
			return BitUtil.Split(key)[0];
		}

		/// <summary>
		/// int型32bit以上のサイズの判定用キーをValue部分を取得します。
		/// @param key 判定用キー
		/// @return Value
		/// なし.
		/// </summary>
		public static int GetValue(long key)
		{
			return BitUtil.Split(key)[1];
		}

		/// <summary>
		/// オプションに設定されているフラグをチェックします
		/// @param bit チェックする項目
		/// @return 設定されているかどうか
		/// なし.
		/// </summary>
		public bool Check(int bit)
		{
			int flags = 0;
			// With no option every flag reads as unset; passing several bits returns true if any
			// one of them is set.
			if (option != null) flags = option.flag;
			return ((flags & bit) != 0);
		}

		/// <summary>
		/// Higher numbers are handled first by DoEvents. The default is 1 and a positive hasCount
		/// drops it to -10, but any priority flag overrides both, and when several are set the
		/// later check wins: TOP (3) over MAX (2) over MIN (0). Example: flags MIN and MAX together
		/// give 2.
		/// </summary>
		public int GetPriority()
		{
			int result = 1;
			if (hasCount > 0) result = -10;
			if( option != null) {
				if( (option.flag & TouchOption.FLAG_MIN_PRIORITY) != 0 ) result = 0;
				if( (option.flag & TouchOption.FLAG_MAX_PRIORITY) != 0 ) result = 2;
				if( (option.flag & TouchOption.FLAG_TOP_PRIORITY) != 0 ) result = 3;
			}
			return result;
		}
	}

	/// <summary>
	/// タッチイベントを保持するクラスです.
	/// </summary>
	public class TouchEvent {
		/// <summary>
		/// Event type codes; the aliases below reuse these values, so different names compare
		/// equal, e.g. TYPE_TOUCH and TYPE_RELEASE are both TYPE_CLICK (5).
		/// </summary>
		public const int TYPE_DOWN = 0;
		public const int TYPE_UP = 1;
		public const int TYPE_ENTER = 2;
		public const int TYPE_LEAVE = 3;
		public const int TYPE_MOVE = 4;
		public const int TYPE_CLICK = 5;
		public const int TYPE_LOST = 6;
		public const int TYPE_DRAG = 7;
		public const int TYPE_GRID_DRAG = 8;
		public const int TYPE_CELL_DRAG = 9;
		public const int TYPE_CANCEL = 10;
		public const int TYPE_PINCH_START = 11;
		public const int TYPE_PINCH = 12;
		public const int TYPE_ON = 13;
		public const int TYPE_POINT_DOWN = TYPE_DOWN, TYPE_PRESS = TYPE_DOWN, TYPE_POINT_UP = TYPE_UP, TYPE_RELEASE = TYPE_CLICK;
		public const int TYPE_POINT_IN = TYPE_ENTER, TYPE_POINT_OUT = TYPE_LEAVE, TYPE_DRAG_POINT_IN = TYPE_MOVE, TYPE_TOUCH = TYPE_CLICK;
		public const int TYPE_DRAG_CANCEL = TYPE_LOST, TYPE_DRAG_GRID = TYPE_GRID_DRAG, TYPE_DRAG_CELL = TYPE_CELL_DRAG, TYPE_POINT_STAY = TYPE_ON;

		public int type;
		public int x;
		public int y;
		public int dx;
		public int dy;
		public float speedX;
		public float speedY;
		public int pinch;
		public int[][] pinchPointBegin_;
		public int[][] pinchPointNow_;

		public TouchComponent component;

		public TouchEvent() {
			Init();
		}

		/// <summary>
		/// Init runs first, so type and component are the only fields that differ from the
		/// defaults.
		/// </summary>
		public TouchEvent(int type, TouchComponent component) {
			Init();
			this.type = type;
			this.component = component;
		}

		/// <summary>
		/// 各フィールドを初期化します.
		/// なし.
		/// </summary>
		public void Init()
		{
			component = null;
			type = TYPE_DOWN;
			x = 0;
			y = 0;
			dx = 0;
			dy = 0;
			speedX = 0f;
			speedY = 0f;
			pinch = 0;
			// Pinch arrays are zeroed in place rather than replaced, so Init keeps any arrays
			// already allocated; null arrays stay null.
			if (pinchPointBegin_ != null) {
				for( int i = 0; i < pinchPointBegin_.Length; i++ ) {
					for( int j = 0; j < pinchPointBegin_[i].Length; j++ ) {
						pinchPointBegin_[i][j] = 0;
					}
				}
			}
			if (pinchPointNow_ != null) {
				for( int i = 0; i < pinchPointNow_.Length; i++ ) {
					for( int j = 0; j < pinchPointNow_[i].Length; j++ ) {
						pinchPointNow_[i][j] = 0;
					}
				}
			}
		}

		/// @ifjp
		/// <summary>
		/// 識別文字列を取得します.
		/// なし.
		/// </summary>
		/// @return 識別文字列
		/// @else
		/// <summary>
		/// Identification string is acquired.
		/// none.
		/// </summary>
		/// @return Identification string
		/// @endif
		public override string ToString() {
			// Without a component only the base string is returned; types without a case here,
			// such as the pinch types, print as NONE with their number.
			if (component == null) {
				return "" + base.ToString() + ":component=" + component;
			}
			string str = string.Empty;
			if (type == TYPE_DOWN) {
				str = "TYPE_DOWN";
			} else if (type == TYPE_UP) {
				str = "TYPE_UP";
			} else if (type == TYPE_ENTER) {
				str = "TYPE_ENTER";
			} else if (type == TYPE_LEAVE) {
				str = "TYPE_LEAVE";
			} else if (type == TYPE_MOVE) {
				str = "TYPE_MOVE";
			} else if (type == TYPE_CLICK) {
				str = "TYPE_CLICK";
			} else if (type == TYPE_LOST) {
				str = "TYPE_LOST";
			} else if (type == TYPE_DRAG) {
				str = "TYPE_DRAG";
			} else if (type == TYPE_GRID_DRAG) {
				str = "TYPE_GRID_DRAG";
			} else if (type == TYPE_CELL_DRAG) {
				str = "TYPE_CELL_DRAG";
			} else if (type == TYPE_CANCEL) {
				str = "TYPE_CANCEL";
			} else if (type == TYPE_ON) {
				str = "TYPE_ON";
			} else {
				str = "NONE[" + type + "]";
			}
			return "TouchEvent:" + str + " (" + component.id + "," + component.value + ")";
		}

		/// <summary>
		/// True for pressing, entering, moving and the three drag kinds; up, click, leave, lost,
		/// cancel, the pinch types and on return false.
		/// </summary>
		public static bool IsPositive( int type ) {
			switch( type ) {
				case TYPE_DOWN:
				case TYPE_ENTER:
				case TYPE_MOVE:
				case TYPE_DRAG:
				case TYPE_GRID_DRAG:
				case TYPE_CELL_DRAG:
					return true;
				default:
					return false;
			}
		}

		public bool IsPositive() {
			return IsPositive( this.type );
		}

		/// <summary>
		/// デフォルトのハッシュ値を取得します.
		/// @return ハッシュ値
		/// なし.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// タッチイベントのオプションを保持するクラスです.
	/// </summary>
	public class TouchOption
	{
		/** フラグ：下のレイヤーにも貫通させる. */
		public const int FLAG_THROUGH = 0x01;
		/** フラグ：タッチ判定の優先度低指定. */
		public const int FLAG_MIN_PRIORITY = 0x02;
		/** フラグ：タッチ判定の優先度高指定. */
		public const int FLAG_MAX_PRIORITY = 0x04;
		/** フラグ：タッチ判定の優先順位トップ. */
		public const int FLAG_TOP_PRIORITY = 0x08;
		/** フラグ：マーカー表示. (マーカーを使用しない場合は不要) */
		public const int FLAG_MARKER = 0x10;
		/** フラグ：画面領域外でのキャンセルを禁止. */
		public const int FLAG_CANCEL_SCREEN_LIMIT = 0x20;
		/** フラグ：領域外でのキャンセルを禁止. */
		public const int FLAG_CANCEL_COMPONENT = 0x40;
		/** フラグ：領域を描画. */
		public const int FLAG_TOUCH_RECT = 0x80;
		/** フラグ：逆コーナー(左下逆)で領域を描画.  */
		public const int FLAG_TOUCH_F_RECT = 0x100;
		/** フラグ：スクロールバーの領域をマージン以内にする. */
		public const int FLAG_SCROLL_BAR_ADD_MARGIN = 0x200;
		/** フラグ：判定領域同士が被った時idが同じなら判定するように */
		public const int FLAG_SAME_ID = 0x400;
		/** フラグ：領域外でも有効 */
		public const int FLAG_TOUCH_LIGHT = 0x800;
		
		/** フラグ */
		public int flag;
		/** ドラッグ用の1グリッドのx幅 */
		public float dragGridW;
		/** ドラッグ用の1グリッドのy幅 */
		public float dragGridH;
		/** ドラッグ用の設定 */
		public int[] dragCell;
		/** OPTIONとは別の汎用情報として使えます. */
		public int[] args;
		/** マージン */
		public int[] margin;
		/** 後ろに設定されたコリジョンとの判定 */
		public int collisionBits;
		/** 追加配列 */
		public int[] extendValues;
		/** キー一致判定 */
		public int[] keys;
		
		/// <summary>
		/// ロック判定.
		/// </summary>
		internal bool Lock;
		
		/// <summary>
		/// Counter read by BeginTouchRegist: a positive value keeps the option locked there, so the
		/// pool does not hand it out again.
		/// </summary>
		internal int hasCount;
		
		/// <summary>
		/// Single-slot array reused by Keys(int); every such call on the same option overwrites its
		/// only element.
		/// </summary>
		private int[] keysBuf_ = new int[1];

		/// <summary>
		/// インスタンスを生成します.
		/// なし.
		/// </summary>
		public TouchOption()
		{
			Init();
		}

		/// <summary>
		/// コピーコンストラクタです.
		/// </summary>
		/// @param copy コピー元のインスタンス
		public TouchOption(TouchOption copy)
		{
			// Each array is copied into a new one of the same length so the copy shares no array
			// with the source; the copy is locked but is not added to the pool.
			Init();
			flag = copy.flag;
			dragGridW = copy.dragGridW;
			dragGridH = copy.dragGridH;
			collisionBits = copy.collisionBits;
			Lock = true;
			if (copy.dragCell != null) {
				dragCell = new int[copy.dragCell.Length];
				Array.Copy(copy.dragCell, dragCell, dragCell.Length);
			}
			if (copy.args != null) {
				args = new int[copy.args.Length];
				Array.Copy(copy.args, args, args.Length);
			}
			if (copy.margin != null) {
				margin = new int[copy.margin.Length];
				Array.Copy(copy.margin, margin, margin.Length);
			}
			if (copy.extendValues != null) {
				extendValues = new int[copy.extendValues.Length];
				Array.Copy(copy.extendValues, extendValues, extendValues.Length);
			}
			if (copy.keys != null) {
				keys = new int[copy.keys.Length];
				Array.Copy(copy.keys, keys, keys.Length);
			}
		}
		
		/// <summary>
		/// タッチオプションのバッファ
		/// ルールにより毎回newしていますがまずいようならここからフラグ 　
		/// </summary>
		public static FastVector<TouchOption> buffer = new FastVector<TouchOption>();
		
		/// <summary>
		/// 各 member variable の初期化を行います.
		/// なし.
		/// </summary>
		public void Init() {
			// Resets everything including Lock and hasCount; Create calls it when reusing a pooled
			// option.
			flag = 0;
			dragGridW = 0;
			dragGridH = 0;
			dragCell = null;
			args = null;
			margin = null;
			collisionBits = 0;
			extendValues = null;
			keys = null;
			Lock = false;
			hasCount = 0;
		}
		
		/// <summary>
		/// The first unlocked option in buffer is reset with Init and reused; a new one is created
		/// and appended only when every pooled option is locked, so the pool never shrinks. The
		/// result is locked until BeginTouchRegist frees it.
		/// </summary>
		public static TouchOption Create()
		{
			TouchOption finded = null;
			for( int i = 0; i < buffer.Size(); i++ ) {
				var item = buffer.ElementAt( i );
				if( item.Lock ) {
					continue;
				}
				finded = item;
				finded.Init();
				break;
			}
			if( finded == null ) {
				buffer.Add( finded = new TouchOption() );
			}
			finded.Lock = true;
			return finded;
		}
		public static TouchOption Create(int[] args)
		{
			var result = Create();
			// The args array is stored by reference, so later changes the caller makes to it show
			// through.
			result.args = args;
			return result;
		}
		public static TouchOption Create(int[] args, int flag)
		{
			var result = Create();
			result.args = args;
			result.flag = flag;
			return result;
		}
		public static TouchOption Create(int flag)
		{
			var result = Create();
			result.flag = flag;
			return result;
		}
		public static TouchOption Drag(int gridX, int gridY)
		{
			return Drag( gridX, gridY, 0 );
		}
		public static TouchOption Drag(int gridX, int gridY, int flag)
		{
			var result = Create();
			result.dragGridW = gridX;
			result.dragGridH = gridY;
			result.flag = flag;
			return result;
		}
		public static TouchOption Drag(int x, int y, int w, int h, int xcells, int ycells )
		{
			return Drag( x, y, w, h, xcells, ycells, 0 );
		}
		public static TouchOption Drag(int x, int y, int w, int h, int xcells, int ycells, int flag )
		{
			var result = Create();
			// dragCell packs x, y, w, h, xcells and ycells in that order.
			result.dragCell = new int[]{ x, y, w, h, xcells, ycells };
			result.flag = flag;
			return result;
		}
		/// <summary>
		///  args の設定を行います.
		/// @param args 設定する args
		/// @return 自身のインスタンス
		/// なし.
		/// </summary>
		public TouchOption Arg(params int[] args)
		{
			this.args = args;
			return this;
		}
		
		public TouchOption Flag(int flag)
		{
			this.flag = flag;
			return this;
		}
		public TouchOption Margin(int left, int right, int top, int bottom)
		{
			this.margin = new int[]{left, right, top, bottom};
			return this;
		}
		public TouchOption Collision( int bits )
		{
			// Bits are OR-ed into the existing set, so repeated calls accumulate until Init clears
			// them.
			this.collisionBits |= bits;
			return this;
		}
		public TouchOption ExtendValues( int[] values )
		{
			this.extendValues = values;
			return this;
		}
		public TouchOption ExtendValues( int value )
		{
			this.extendValues = new int[]{ value };
			return this;
		}
		public TouchOption Keys( params int[] keys )
		{
			this.keys = keys;
			return this;
		}
		public TouchOption Keys( int key )
		{
			// Reuses keysBuf_ instead of allocating, so a keys array obtained from an earlier
			// Keys(int) call on this option changes too.
			this.keysBuf_[0] = key;
			this.keys = this.keysBuf_;
			return this;
		}
		/// <summary>
		/// コンポーネントオプションが不要になった時に解放します
		/// </summary>
		public void Dispose()
		{
			// Drops only dragCell, args and margin; flag, extendValues, keys and the lock state
			// are left as they were.
			dragCell = null;
			args = null;
			margin = null;
		}
	}
}
