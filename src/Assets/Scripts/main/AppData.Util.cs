/*
 * Helpers for the AppData partial class cover several jobs: ranking candidate map chips, picking
 * the side of a cell that a point lies on, finding humans in humans_, drawing gauges, bars,
 * command labels and speech balloons, time-of-day arithmetic, a point-in-polygon test, deciding
 * which characters get a guest reservation, publishing a guide book, and depth-sorting the game
 * object pool. Several methods return a shared scratch array (drawCommand_tmp,
 * getEvenlyDivisionArea_tmp_, getAllStock_tmp), which the next call overwrites, so callers copy
 * the values they must keep. For depth sorting, ClearZSortObjects sets the pool count to zero and
 * Zsort orders the first gameObjectPoolIndex_ rows of gameObjectPool_ by their GOBJP_DEPTH field.
 */
using data;
using form;
using game;
using bririlin.unity.form;
using bririlin.unity.graph;
using bririlin.unity.graphics;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using java.util;
using Object = System.Object;
using String = System.String;
using Convert = System.Convert;
using StringBuilder = System.Text.StringBuilder;
using File = System.IO.File;
using Stream = System.IO.Stream;
using MemoryStream = System.IO.MemoryStream;
using Path = System.IO.Path;
using Character = data.Character;

namespace main {
public partial class AppData: SaveRecorder
{
	/// <summary>
	/// Scores each chip by travel cost plus queue length and hands the scores, index-aligned with
	/// mapchips, to AdjustMapChip. For example, a node cost of C and a queue of 3 give C *
	/// NORMAL_ONE_STEP_TIME / ONE_STEP_COST + 60.
	/// </summary>
	public MapChip[] AdjustPreferenceChips(MapChip[] mapchips, int[][][] nodeMap, int type, bool includeConstruction)
	{
		// Empty or null input is returned unchanged before mapchips[0] is read.
		if ( mapchips == null || mapchips.Length == 0 )
		{
			return mapchips;
		}

		int[] values = new int[mapchips.Length];

		ChipModel locateModel = mapchips[0].GetModel();
		int valueCount = 0;
		for ( int i = 0; i < mapchips.Length; i++ )
		{
			// Null chips, chips under construction (unless includeConstruction is set) and chips
			// with no nearby node keep this largest possible score.
			values[i] = int.MaxValue;

			if ( mapchips[i] == null || ( mapchips[i].IsConstructing() && !includeConstruction ) )
			{
				continue;
			}

			MapChip slot = mapchips[i];

			int[] floorInfo = GetNearNeighborNode( nodeMap, slot.xi_, slot.yi_ );
			if ( floorInfo == null )
			{
				continue;
			}

			// Multiplying before dividing converts node cost units to step time without losing
			// precision to integer division first.
			int cost = floorInfo[NODE_COST] * Map.NORMAL_ONE_STEP_TIME / Map.ONE_STEP_COST;
			int queueNum = GetQueueNum( slot.xi_, slot.yi_, -1 );

			int value = 0;
			// Each person already queued at the chip adds 20 to its score.
			value = cost + (queueNum * 20);

			values[i] = value;
			valueCount++;
		}

		return AdjustMapChip( mapchips, values );
	}

	/// <summary>
	/// Returns which side of its cell the point lies on, measured in top-view space from the cell
	/// centre: 1 for positive dx, 3 for negative dx, 2 for positive dy, 0 for negative dy. It
	/// returns -1 when |dx| equals |dy|, including the exact centre. For example, dx 5 and dy -2
	/// gives 1.
	/// </summary>
	public int GetPreferenceDirection( int x, int y )
	{
		int[] p = GetCellLocation( x, y );
		int xi = p[0];
		int yi = p[1];

		int sc = -1;

		p = GetCellCenter( xi, yi );
		int dx = TransormTopViewX( x, y ) - TransormTopViewX( p[0], p[1] );
		int dy = TransormTopViewY( x, y ) - TransormTopViewY( p[0], p[1] );
		int ax = JMath.Abs( dx );
		int ay = JMath.Abs( dy );

		if ( ax > ay )
		{
			if ( dx > 0 )
			{
				sc = 1;
			}
			else
			{
				sc = 3;
			}
		}
		else if ( ax < ay )
		{
			if ( dy > 0 )
			{
				sc = 2;
			}
			else
			{
				sc = 0;
			}
		}

		return sc;
	}

	/// <summary>
	/// Every element of map_.buildings_ must be a Building for this cast; the upkeep comes from the
	/// model returned by GetModel(true).
	/// </summary>
	public int GetTotalUpkeep()
	{
		int total = 0;

		for ( int i = 0; i < map_.buildings_.Size(); i++ )
		{
			Building mapchip = ( Building )map_.buildings_.ElementAt( i );

			ChipModel model = mapchip.GetModel( true );
			total += model.upkeep_;
		}

		return total;
	}

	/// <summary>
	/// Re-indexes the list so that each element sits at the position equal to its id_, in an array
	/// typed for the category. For example, ids 0, 2 and 5 give a length-6 array with slots 1, 3
	/// and 4 null. With duplicate ids, the later element wins.
	/// </summary>
	public BaseData[] AdjustDataList( BaseData[] list, int id )
	{
		int max = 0;
		for ( int i = 0; i < list.Length; i++ )
		{
			if ( max < list[i].id_ )
			{
				max = list[i].id_;
			}
		}

		// The length is the highest id plus one, so the highest id is a valid index; an empty list
		// yields a single null slot.
		max++;

		BaseData[] list2 = null;

		if ( id == DATA_CATEGORY )
		{
			list2 = new CategoryData[max];
		}

		if ( id == DATA_CHARA )
		{
			list2 = new Character[max];
		}

		if ( id == DATA_CHIP )
		{
			list2 = new ChipModel[max];
		}

		if ( id == DATA_EVENT )
		{
			list2 = new EventData[max];
		}

		if ( id == DATA_ITEM )
		{
			list2 = new ItemData[max];
		}

		for ( int i = 0; i < list.Length; i++ )
		{
			list2[list[i].id_] = list[i];
		}

		return list2;
	}

	public static bool CheckTimeZone( int time, int start, int end )
	{
		// startからendの区間
		if ( start > end )
		{
			// 日跨ぎ
			return start <= time || time < end;
		}
		else
		{
			// The end is exclusive. For example, with start 20 and end 6 the range wraps, so 23
			// and 3 are inside and 10 is not.
			return start <= time && time < end;
		}
	}

	/// <summary>
	/// A type or state of -1 acts as a wildcard; the first human whose position falls in cell (xi,
	/// yi) is returned, or null.
	/// </summary>
	public Human GetHuman( int xi, int yi, int type, int state )
	{
		for ( int i = 0; i < humans_.Size(); i++ )
		{
			Human human = ( Human )humans_.ElementAt( i );

			if ( ( type != -1 && human.type_ != type ) ||
				( state != -1 && human.state_ != state ) )
			{
				continue;
			}

			int[] floorInfo = GetCellLocation( ( int )human.x_, ( int )human.y_ );
			if ( floorInfo[0] == xi && floorInfo[1] == yi )
			{
				return human;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches by reference on workshop_, so only a worker assigned to this exact building is
	/// found.
	/// </summary>
	public Human GetWorkshopHuman2( Building workshop )
	{
		for ( int i = 0; i < humans_.Size(); i++ )
		{
			Human human = ( Human )humans_.ElementAt( i );

			if ( human.type_ == Human.TYPE_WORKER && human.workshop_ == workshop )
			{
				return human;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the default meter height of 12.
	/// </summary>
	public void DrawMeter( Graphics g, int x, int y, int value, int max, int scaleNum, bool reverse, int anchor )
	{
		DrawMeter( g, x, y, value, max, scaleNum, reverse, anchor, 12 );
	}

	/// <summary>
	/// Draws scaleNum one-pixel columns two pixels apart inside a box scaleNum*2+3 wide. Anchor bit
	/// 4 right-aligns the box, otherwise bit 2 centres it. Each column stands for max/scaleNum
	/// units. Columns fill from the left, or from the right when reverse is set.
	/// </summary>
	public void DrawMeter( Graphics g, int x, int y, int value, int max, int scaleNum, bool reverse, int anchor, int height )
	{
		y -= 2;

		if ( ( anchor & 4 ) != 0 )
		{
			x -= scaleNum * 2 + 3;
		}
		else if ( ( anchor & 2 ) != 0 )
		{
			x -= ( scaleNum * 2 + 3 ) / 2;
		}

		g.SetColor( Graphics.GetColorOfRGB( 0, 0, 0 ) );
		g.FillRect( x, y + 2, scaleNum * 2 + 3, height - 4 );
		// Meters taller than 8 get an inner grey frame; shorter ones skip it and gain 2 pixels,
		// moved up 1, so the column height height-8 stays above zero.
		if ( height > 8 )
		{
			g.SetColor( Graphics.GetColorOfRGB( 64, 64, 64 ) );
			g.FillRect( x + 1, y + 3, scaleNum * 2 + 1, height - 6 );
		}
		else
		{
			y--;
			height += 2;
		}

		int from = 0;
		int to = scaleNum;
		int step = 1;

		if ( reverse )
		{
			from = scaleNum - 1;
			to = -1;
			step = -1;
		}

		// Expects max to be at least scaleNum so that dest is not zero. For example, max 100 and
		// scaleNum 10 give dest 10, and a value of 35 fills three columns fully and a fourth to
		// half.
		int dest = max / scaleNum;

		int val = value;

		for ( int i = from; i != to; i += step )
		{
			int mh = height - 8;
			g.SetColor( Graphics.GetColorOfRGB( 32, 32, 32 ) );
			g.FillRect( x + 2 + i * 2, y + 4, 1, mh );

			// 常設ゲージ終台ごとの値
			int ih = ClampMax( val * mh / dest, mh );
			// Once val drops below zero, ih is negative and the remaining columns stay empty.
			if ( ih > 0 )
			{
				g.SetColor( Graphics.GetColorOfRGB( 64, 255, 128 ) );
				g.FillRect( x + 2 + i * 2, y + 4 + mh - ih, 1, ih );
			}

			// 常設ゲージの値更新
			val -= dest;
		}
	}

	public int GetAllStock( int itemId )
	{
		int total = 0;

		return total;
	}

	/// <summary>
	/// Allocates once, sized to itemData_ at the first call, and returns the same array every time
	/// after that.
	/// </summary>
	public int[] GetAllStock()
	{
		if ( getAllStock_tmp == null )
		{
			getAllStock_tmp = new int[itemData_.Length];
		}
		return getAllStock_tmp;
	}

	/// <summary>
	/// Null counts as an empty stock and totals 0.
	/// </summary>
	public int GetStockTotal( int[] stock )
	{
		if ( stock == null )
		{
			return 0;
		}

		int total = 0;
		for ( int i = 0; i < stock.Length; i++ )
		{
			total += stock[i];
		}
		return total;
	}

	/// <summary>
	/// Linear search for the first index holding key; null arrays and misses both give -1.
	/// </summary>
	public static int SearchInteger( int[] array, int key )
	{
		if ( array == null )
		{
			return -1;
		}

		for ( int i = 0; i < array.Length; i++ )
		{
			if ( array[i] == key )
			{
				return i;
			}
		}
		return -1;
	}

	public Human SearchHuman( int chara )
	{
		return SearchHuman( chara, humans_ );
	}

	public Human SearchHuman( int chara, Vector humans )
	{
		int index = SearchHumanIndex( chara, humans );

		if ( index == -1 )
		{
			return null;
		}

		return ( Human )humans.ElementAt( index );
	}

	public int SearchHumanIndex( int chara )
	{
		return SearchHumanIndex( chara, humans_ );
	}

	/// <summary>
	/// Matches on characterIndex_, not id_, and returns the first such index or -1.
	/// </summary>
	public int SearchHumanIndex( int chara, Vector humans )
	{
		for ( int i = 0; i < humans.Size(); i++ )
		{
			Human human = ( Human )humans.ElementAt( i );

			if ( human.characterIndex_ == chara )
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Draws a label placed by the anchor. When active, it first fills a pink box padded by margin
	/// plus FILL_MARGIN_W/H. When cursor is set and form is on top, it draws a finger sprite to the
	/// right of the text, looping frame over the sprite's frame count. It returns x, y, w and h in
	/// the shared drawCommand_tmp.
	/// </summary>
	public int[] DrawCommand( Graphics g, string str, float x, float y, int anchor, bool active, int margin, bool cursor, FormBase form, int frame )
	{
		Font font = g.GetFont( null );

		float sw = font.StringWidthF( str );
		int sh = font.GetHeight();
		float[] p = Graphics.GetAnchorPositionF( x, y, sw, sh, anchor );

		// The current colour is saved because the highlight fill replaces it and the text must
		// draw in the caller's colour.
		int color = g.GetColor();
		if ( active )
		{
			g.SetColor( Graphics.GetColorOfRGB( 255, 157, 187 ) );
			g.FillRect( p[0] - margin - FILL_MARGIN_W, p[1] - 1 - FILL_MARGIN_H, sw + margin * 2 + FILL_MARGIN_W * 2, sh + 2 + FILL_MARGIN_H * 2 );
		}

		g.SetColor( color );
		g.DrawString( str, p[0], p[1] );

		if ( cursor && IsTopForm( form ) )
		{
			resCom_.DrawSeb( g, p[0] + sw + margin + 7, p[1] + 6, RESCOM_SEB_FINGER_L, frame % resCom_.seb[RESCOM_SEB_FINGER_L].GetMaxFrame() );
		}

		// The returned rectangle covers the text plus margin and one pixel above and below; the
		// FILL_MARGIN padding of the highlight is not included.
		drawCommand_tmp[0] = ( int )( p[0] - margin );
		drawCommand_tmp[1] = ( int )( p[1] - 1 );
		drawCommand_tmp[2] = ( int )sw + margin * 2;
		drawCommand_tmp[3] = sh + 2;
		return drawCommand_tmp;
	}

	/// <summary>
	/// Centres the highlight, the cursor and the returned rectangle on x with a fixed width w,
	/// while the text itself still follows the anchor.
	/// </summary>
	public int[] DrawCommand( Graphics g, string str, float x, float y, float w, int anchor, bool active, bool cursor, FormBase form, int frame )
	{
		Font font = g.GetFont( null );

		int sh = font.GetHeight();
		float sw = font.StringWidthF( str );
		float[] p = Graphics.GetAnchorPositionF( x, y, sw, sh, anchor );

		int color = g.GetColor();
		if ( active )
		{
			g.SetColor( Graphics.GetColorOfRGB( 255, 157, 187 ) );
			g.FillRect( x - w / 2, p[1] - 1, w, sh + 2 );
		}

		g.SetColor( color );
		g.DrawString( str, p[0], p[1] );

		if ( cursor && IsTopForm( form ) )
		{
			resCom_.DrawSeb( g, x + w / 2 + 7, p[1] + 6, RESCOM_SEB_FINGER_L, frame % resCom_.seb[RESCOM_SEB_FINGER_L].GetMaxFrame() );
		}

		drawCommand_tmp[0] = ( int )( x - w / 2 );
		drawCommand_tmp[1] = ( int )( p[1] - 1 );
		drawCommand_tmp[2] = ( int )w;
		drawCommand_tmp[3] = sh + 2;
		return drawCommand_tmp;
	}

	/// <summary>
	/// Counts the guide books with an acquired trophy: none selects MAIN1, exactly one fewer than
	/// the book count selects MAIN3, and any other count selects MAIN2. For example, with 5 books,
	/// 4 selects MAIN3 and 2 selects MAIN2.
	/// </summary>
	public int GetMainBGM()
	{
		int open = 0;
		for ( int i = 0; i < guideBookData_.Length; i++ )
		{
			if ( guideBookData_[i].acquiredTrophy_ )
			{
				open++;
			}
		}
		if ( open == 0 )
		{
			return RESSOUND_SND_MAIN1;
		}
		else if ( open == guideBookData_.Length - 1 )
		{
			return RESSOUND_SND_MAIN3;
		}
		return RESSOUND_SND_MAIN2;
	}

	/// <summary>
	/// Applies the same increment to the [type][index] cell of every report set in recordReports_.
	/// </summary>
	public void AddReport( int type, int index, int add )
	{
		for ( int i = 0; i < recordReports_.Length; i++ )
		{
			recordReports_[i][type][index] += add;
		}
	}

	public static void Gc()
	{
	}

	/// <summary>
	/// Ascending in-place bubble sort; each outer pass carries the smallest remaining value down to
	/// position i.
	/// </summary>
	public static void Sort( int[] list )
	{
		// bubble sort
		for ( int i = 0; i < list.Length - 1; i++ )
		{
			for ( int j = list.Length - 1; j > i; j-- )
			{
				if ( list[j - 1] > list[j] )
				{
					int temp = list[j];
					list[j] = list[j - 1];
					list[j - 1] = temp;
				}
			}
		}
	}

	public int GetTime()
	{
		return GetTime( save_.ints[SAVEI_WEEK], save_.ints[SAVEI_TIME] ) ;
	}

	/// <summary>
	/// Each week step is one ONE_DAY_WEEK-th of a 86400-second day, and time is scaled down by the
	/// same factor. The result is seconds into the day, which CheckNightTime divides by 3600 to get
	/// the hour.
	/// </summary>
	public int GetTime( int week, int time )
	{
		int total = 0;

		total += ( week % ONE_DAY_WEEK ) * ( 24 * 60 * 60 / ONE_DAY_WEEK );
		total += time / ONE_DAY_WEEK;

		return total;
	}

	public bool CheckNightTime()
	{
		return CheckNightTime( GetTime() );
	}

	/// <summary>
	/// Night covers hours before 6 and from NIGHT_HOUR onward. For example, time 19800 is hour 5
	/// and so is night.
	/// </summary>
	public bool CheckNightTime( int time )
	{
		int hour = time / 3600;

		return hour < 6 || NIGHT_HOUR <= hour;
	}

	/// <summary>
	/// Nonzero-winding test: it walks every edge, closing the polygon through i % Length, and adds
	/// +1 or -1 for each edge that the horizontal ray from (x, y) toward larger x crosses, signed
	/// by the edge's direction. A nonzero total means the point is inside.
	/// </summary>
	internal bool CheckPointInPolygon(int x, int y, int[][] aPoint)
    {
        int nCross = 0;

        int[] p1 = aPoint[0];
        bool sx = (x <= p1[0]);
        bool sy = (y <= p1[1]);

        for (int i = 1; i < aPoint.Length + 1; i++)
        {
            int[] p2 = aPoint[i % aPoint.Length];
            bool tx = (x <= p2[0]);
            bool ty = (y <= p2[1]);

            // Only edges whose endpoints lie on opposite sides of y count, which also skips
            // horizontal edges and so avoids dividing by zero in the interpolation below.
            if (sy != ty)
            {
                if (sx == tx)
                {
                    if (sx)
                    {
                        // Both endpoints lie at or beyond x, so the crossing is certain without
                        // computing where it happens.
                        nCross += !sy ? 1 : -1;
                    }
                }
                else if (x <= (p1[0] + ((p2[0] - p1[0]) * (y - p1[1])) / (p2[1] - p1[1])))
                {
                    // Otherwise the crossing x is interpolated along the edge and counted only if
                    // it lies at or beyond x.
                    nCross += !sy ? 1 : -1;
                }
            }

            p1 = p2;
            sx = tx;
            sy = ty;
        }

        return (0 != nCross);
    }

	/// <summary>
	/// The width is padded to an even number plus 4 (31 becomes 36, 30 becomes 34). Frames 0 and 1
	/// draw the left and right caps at ±w/2, frame 2's image is tiled between them, and frame 3 is
	/// drawn at the centre.
	/// </summary>
	public void DrawFukidashiWindow( Graphics g, int x, int y, int width )
	{
		int w = width;
		w += w % 2 + 4;

		resGame_.DrawSeb( g, x - w / 2, y, RESGAME_SEB_FUKIDASHI_BASE, 0 );
		resGame_.DrawSeb( g, x + w / 2, y, RESGAME_SEB_FUKIDASHI_BASE, 1 );

		int[] sprite = resGame_.seb[RESGAME_SEB_FUKIDASHI_BASE].GetSprite( 2, 0 );

		int i = 0;
		while ( i < w )
		{
			int tw = sprite[4];
			// The last tile is cropped to the remaining width; for example, a 36-wide window with
			// 16-wide tiles draws 16, 16 and 4.
			if ( i + tw > w )
			{
				tw = w - i;
			}

			// 横長テクスチャ
			g.DrawImage( resGame_.img[sprite[1]], x - w / 2 + i + sprite[6], y + sprite[7], sprite[2], sprite[3], tw, sprite[5] );

			i += tw;
		}

		resGame_.DrawSeb( g, x, y, RESGAME_SEB_FUKIDASHI_BASE, 3 );
	}

	public void DrawFukidashi( Graphics g, int x, int y, int fukidashiId, int time, int arg = 0 )
	{
		// Motion 1 bobs by one pixel only during the first 16 frames, motion 4 bobs the whole
		// time, and motions 2 and 3 ease up or down by up to 3 pixels.
		int motion = FUKIDASHIPARAM[fukidashiId];

		int ft = y;

		if ( motion == 1 )
		{
			if ( time < 16 )
			{
				ft = y - ( time / 4 ) % 2;
			}
		}
		else if ( motion == 2 )
		{
			ft = y - Graph.Easing( 0, 3, 3, time, 0 );
		}
		else if ( motion == 3 )
		{
			ft = y + Graph.Easing( 0, 3, 3, time, 0 );
		}
		else if ( motion == 4 )
		{
			ft = y - ( time / 4 ) % 2;
		}

		// Balloons without text use the sprite frame equal to fukidashiId; the others render the
		// localized text in a Balloon.
		if ( FUKIDASHITEXT[fukidashiId] == null )
		{
			resGame_.DrawSeb( g, x, ft, RESGAME_SEB_FUKIDASHI, fukidashiId );
		}
		else
		{
			string s = Language.LT( FUKIDASHITEXT[fukidashiId], string.Empty ).Trim();
			Balloon b = new Balloon( s, -15972869 );
			if ( fukidashiId == FUKIDASHI_MICHIGANAI )
			{
				b.TextColor = -51144;
			}

			if ( fukidashiId == FUKIDASHI_MOOD_UP )
			{
				b.SetSpace( null, 0, resGame_.seb[RESGAME_SEB_UP_DOWN], 0, 0, 0 );
			}
			else if ( fukidashiId == FUKIDASHI_MOOD_DOWN
					 || fukidashiId == FUKIDASHI_AFFINITY_DOWN
					 || fukidashiId == FUKIDASHI_EFFICACY_DOWN )
			{
				b.SetSpace( null, 0, resGame_.seb[RESGAME_SEB_UP_DOWN], 1, 0, 0 );
			}
			else if ( fukidashiId == FUKIDASHI_AFFINITY_UP )
			{
				// For time below 10 the overlay icon rises along an eased curve; from time 11 on
				// it plays the build effect, holding the last frame. At time 10 the overlay draws
				// nothing.
				b.SetSpace( null, 0, resGame_.seb[RESGAME_SEB_UP_DOWN], 0, 0, 0,
						  ( Graphics gra, float fy, RectangleF left, RectangleF right ) =>
					{
						if ( time < 10 )
						{
							resCom_.DrawSeb( gra, right.left + 2, fy - 2 - Graph.Easing( 0, 20, 8, time, ZLOW ),
											RESCOM_SEB_AFFINITY, 6 );
						}
						else if ( time >= 11 )
						{
							resCom_.DrawSeb( gra, right.left + 2 + 6, fy - 2 - 20 + 6, RESCOM_SEB_BUILD_EFFECT,
											ClampMax( time - 11, resCom_.seb[RESCOM_SEB_BUILD_EFFECT].GetMaxFrame() - 1 ) );
						}
					} );
			}
			else if ( fukidashiId == FUKIDASHI_EFFICACY_UP )
			{
				b.SetSpace( null, 0, resGame_.seb[RESGAME_SEB_UP_DOWN], 0, 0, 0,
						  ( Graphics gra, float fy, RectangleF left, RectangleF right ) =>
					{
						if ( time < 10 )
						{
							resCom_.DrawSeb( gra, right.left, fy - 2 - Graph.Easing( 0, 20, 8, time, ZLOW ), RESCOM_SEB_ICON,
											ICON_SPRING );
						}
						else if ( time >= 11 )
						{
							resCom_.DrawSeb( gra, right.left + 6, fy - 2 - 20 + 6, RESCOM_SEB_BUILD_EFFECT,
											ClampMax( time - 11, resCom_.seb[RESCOM_SEB_BUILD_EFFECT].GetMaxFrame() - 1 ) );
						}
					} );
			}
			else if ( fukidashiId == FUKIDASHI_LODGING_NEXT )
			{
				int scale = 1;
				// Digits are drawn at scale 2 when the localized text is longer than its source
				// key.
				if ( FUKIDASHITEXT[fukidashiId].Length < s.Length )
				{
					scale = 2;
				}

				// Each decimal digit of arg becomes one num20 picture tag; for example, 12 gives
				// two tags, for 1 and 2.
				string numS = string.Empty + arg;

				string t = string.Empty;
				for ( int i = 0; i < numS.Length; i++ )
				{
					t = t + "<pic=num20," + numS[i] + ",,," + scale + ">";
				}

				b.Text = Language.LT( s, t );
			}

			b.Draw( g, x, ft );
		}
	}

	public bool CheckFukidashiPriority( int src, int dest )
	{
		// Equal priorities also return true.
		return GetFukidashiPriority( src ) >= GetFukidashiPriority( dest );
	}

	/// <summary>
	/// Returns -1 for no balloon, 1 for mood, 2 for affinity, 3 for efficacy and 0 for all others.
	/// </summary>
	public int GetFukidashiPriority( int fukidashi )
	{
		if ( fukidashi == -1 )
		{
			return -1;
		}

		if ( fukidashi == FUKIDASHI_MOOD_UP |
			fukidashi == FUKIDASHI_MOOD_DOWN )
		{
			return 1;
		}

		if ( fukidashi == FUKIDASHI_AFFINITY_UP ||
			fukidashi == FUKIDASHI_AFFINITY_DOWN )
		{
			return 2;
		}

		if ( fukidashi == FUKIDASHI_EFFICACY_UP ||
			fukidashi == FUKIDASHI_EFFICACY_DOWN )
		{
			return 3;
		}

		return 0;
	}

	/// <summary>
	/// Splits [left, right] into max equal cells separated by padding and returns the start and end
	/// of cell index in a shared buffer; max must be at least 1. For example, 0 to 100 with padding
	/// 4 and max 3 gives width 30, and index 2 spans 68 to 98. Leftover pixels from the division
	/// stay at the right.
	/// </summary>
	public int[] GetEvenlyDivisionArea( int left, int right, int padding, int index, int max )
	{
		int width = ( right - left - padding * ( max - 1 ) ) / max;

		getEvenlyDivisionArea_tmp_[0] = left + index * ( width + padding );
		getEvenlyDivisionArea_tmp_[1] = left + index * ( width + padding ) + width;

		return getEvenlyDivisionArea_tmp_;
	}

	public Human SearchHumanId( int id )
	{
		for ( int i = 0; i < humans_.Size(); i++ )
		{
			Human human = ( Human )humans_.ElementAt( i );

			if ( human.id_ == id )
			{
				return human;
			}
		}
		return null;
	}

	public void ResetReserve()
	{
		ResetReserve( false );
	}

	/// <summary>
	/// Decides how many guests of each character to reserve, writing counts into
	/// reserveCustomerNum_, indexed by character. gw adds extra guests weighted toward characters
	/// in customer slots.
	/// </summary>
	public void ResetReserve( bool gw )
	{
		int i;
		for ( i = 0; i < reserveCustomerNum_.Length; i++ )
		{
			reserveCustomerNum_[i] = 0;
		}

		// Before any check-in has been counted, only characters flagged as initial customers get
		// one reservation each, and nothing else runs.
		if ( save_.ints[SAVEI_CHECKIN_TIME_COUNT] == 0 )
		{
			for ( i = 0; i < reserveCustomerNum_.Length; i++ )
			{
				if ( characters_[i].Check( Character.FLAG_INIT_CUSTOMER ) )
				{
					reserveCustomerNum_[i] = 1;
				}
			}
			return;
		}

		int custSlotNum = 0;
		for ( int j = 0; j < customerSlot_.Length; j++ )
		{
			if ( customerSlot_[j] != -1 )
			{
				custSlotNum++;
			}
		}


		// Popularity times demand is converted to a guest count through rising thresholds of 200,
		// 270, 340 and so on. For example, 500 passes 200 and 270, leaving 30, so the count is 2
		// and demandRate is 30*ZLOW/340.
		int demandResult = GetHotelPopularity() * GetCustomerDemand( save_.ints[SAVEI_MONTH] );
		int popularityLine = 200;
		int demandRate = 0;
		int customerNum = 0;
		while ( demandResult > 0 )
		{
			if ( demandResult < popularityLine )
			{
				demandRate = demandResult * ZLOW / popularityLine;
				break;
			}

			demandResult -= popularityLine;
			popularityLine = popularityLine + 70;
			customerNum++;
		}

		// ClampMin with custSlotNum sets a floor at the number of occupied slots (slots holding -1
		// are empty).
		customerNum = ClampMin( customerNum, custSlotNum );

		// A bonus guest is added with probability demandRate out of ZLOW, and only when the count
		// has not gone past the slot count.
		if ( custSlotNum <= customerNum && Random( ZLOW ) < demandRate )
		{
			customerNum++;
		}

		if ( gw )
		{
			int minExtra;
			if ( customerNum <= 4 )
			{
				minExtra = 2;
			}
			else
			{
				minExtra = 3;
			}
			// Adds customerNum*130/ZLOW - customerNum extra guests, with a floor of 2 (or 3 above
			// four guests) and a ceiling of 7.
			int extraNum = customerNum * 130 / ZLOW - customerNum;
			if ( extraNum < minExtra )
			{
				extraNum = minExtra;
			}
			extraNum = ClampMax( extraNum, 7 );
			customerNum += extraNum;
			if ( 0 < custSlotNum )
			{
				int[] weights = new int[customerSlot_.Length];
				for ( i = 0; i < customerSlot_.Length; i++ )
				{
					if ( customerSlot_[i] != -1 )
					{
						weights[i] = ClampMin( characters_[customerSlot_[i]].popularity_, 1 );
					}
				}

				while ( 0 < extraNum )
				{
					int total = 0;
					for ( i = 0; i < customerSlot_.Length; i++ )
					{
						total = total + weights[i];
					}

					// Roulette pick over the cumulative weights; for example, weights 3, 0 and 5
					// with a draw of 4 select index 2. Halving the chosen weight, with a floor of
					// 1, makes repeat picks less likely.
					int selected = Random( total );

					total = 0;
					for ( i = 0; i < customerSlot_.Length; i++ )
					{
						total = total + weights[i];
						if ( selected < total )
						{
							selected = i;
							break;
						}
					}

					weights[selected] = ClampMin( weights[selected] / 2, 1 );
					reserveCustomerNum_[customerSlot_[selected]]++;
					extraNum--;
				}
			}
		}

		for ( i = 0; i < customerSlot_.Length; i++ )
		{
			if ( customerSlot_[i] == -1 )
			{
				continue;
			}
			// Each occupied slot's character gets exactly one reservation here, and each takes one
			// from the pool left for random selection.
			reserveCustomerNum_[customerSlot_[i]] = 1;
			customerNum--;
		}

		// The lodging boom adds to this call's pool and is halved at the end, so 8 decays to 4, 2,
		// 1 and 0 over successive calls.
		customerNum += save_.ints[SAVEI_LODGING_BOOM];

		// Integer average of claimLevel_ over the slotted characters; it stays -1 with no slots,
		// which gives every candidate the full ratio.
		int averageCustLevel = -1;
		if ( 0 < custSlotNum )
		{
			averageCustLevel = 0;
			for ( i = 0; i < customerSlot_.Length; i++ )
			{
				if ( customerSlot_[i] == -1 )
				{
					continue;
				}
				averageCustLevel += characters_[customerSlot_[i]].claimLevel_;
			}
			averageCustLevel = averageCustLevel / custSlotNum;
		}
		int[] popularities = new int[characters_.Length];
		for ( int charaIndex = 0; charaIndex < characters_.Length; charaIndex++ )
		{
			Character character = characters_[charaIndex];
			// Characters that are not normal customers, or are in STATE_UNFINDED, keep weight 0
			// and are never drawn.
			if ( !character.CheckNormalCustomer() || character.state_ == Character.STATE_UNFINDED )
			{
				continue;
			}

			// The weight falls off with the level gap: ZLOW for 0, then 80, 40, 20 and 10 for gaps
			// of 1 to 4, and 5 beyond. For example, popularity 50 with a gap of 2 gives
			// 50*40/ZLOW.
			int ratio = ZLOW;
			if ( averageCustLevel != -1 )
			{
				int levelDiff = JMath.Abs( characters_[charaIndex].claimLevel_ - averageCustLevel );
				ratio = 5;
				if ( levelDiff == 0 )
				{
					ratio = ZLOW;
				}
				else if ( levelDiff == 1 )
				{
					ratio = 80;
				}
				else if ( levelDiff == 2 )
				{
					ratio = 40;
				}
				else if ( levelDiff == 3 )
				{
					ratio = 20;
				}
				else if ( levelDiff == 4 )
				{
					ratio = 10;
				}
			}
			popularities[charaIndex] = characters_[charaIndex].popularity_ * ratio / ZLOW;
		}

		while ( customerNum > 0 )
		{
			int total = 0;
			for ( i = 0; i < popularities.Length; i++ )
			{
				total = total + popularities[i];
			}

			int selected = Random( total );

			total = 0;
			for ( i = 0; i < popularities.Length; i++ )
			{
				total = total + popularities[i];
				if ( selected < total )
				{
					selected = i;
					break;
				}
			}

			// Each pick scales that character's weight by 70/ZLOW, with a floor of 1, so the
			// remaining guests spread across more characters.
			popularities[selected] = ClampMin( popularities[selected] * 70 / ZLOW, 1 );
			reserveCustomerNum_[selected]++;
			customerNum = customerNum - 1;
		}

		// When the first VIP room is empty, CHARA_CIMPAN, then CHARA_BRIRILIN, can get one
		// reservation through a Random(12) draw of 0. This applies only to a character in
		// STATE_FINDED with no Human already present in humans_.
		if ( 0 < map_.modelTable_[CHIP_VIP_ROOM].Size() )
		{
			Building firstMapChip = ( Building )map_.modelTable_[CHIP_VIP_ROOM].FirstElement();
			if ( 0 == firstMapChip.humans_.Size() )
			{
				bool cimpanAvailable = ( Character.STATE_FINDED == characters_[CHARA_CIMPAN].state_ );
				bool bririlinAvailable = ( Character.STATE_FINDED == characters_[CHARA_BRIRILIN].state_ );
				for ( int humanIndex = 0; humanIndex < humans_.Size(); humanIndex++ )
				{
					Human human = (Human)humans_.ElementAt(humanIndex);
					if ( human.characterIndex_ == CHARA_CIMPAN )
					{
						cimpanAvailable = false;
					}
					if ( human.characterIndex_ == CHARA_BRIRILIN )
					{
						bririlinAvailable = false;
					}
				}

				if ( cimpanAvailable && 0 == Random( 12 ) )
				{
					reserveCustomerNum_[CHARA_CIMPAN] = 1;
				}
				else if ( bririlinAvailable && 0 == Random( 12 ) )
				{
					reserveCustomerNum_[CHARA_BRIRILIN] = 1;
				}
			}
		}

		save_.ints[SAVEI_LODGING_BOOM] /= 2;
	}

	/// <summary>
	/// Draws a border, an inner background, then a fill sized value/max of the inner width w-2 with
	/// a one-pixel border-coloured divider at its end. For example, w 52, value 30 and max 60 fill
	/// 25 pixels. A max of 0 or less leaves the bar empty.
	/// </summary>
	public void DrawPlainBar( Graphics g, int x, int y, int w, int h, int value, int max, int borderColor, int backColor, int fillColor )
	{
		g.SetColor( borderColor );
		g.FillRect( x, y, w, h );
		g.SetColor( backColor );
		g.FillRect( x + 1, y + 1, w - 2, h - 2 );

		if ( max <= 0 )
		{
			return;
		}

		w = Clamp( value, 0, max ) * ( w - 2 ) / max;

		if ( w <= 0 )
		{
			return;
		}

		g.SetColor( fillColor );
		g.FillRect( x + 1, y + 1, w, h - 2 );

		g.SetColor( borderColor );
		g.FillRect( x + 1 + w, y + 1, 1, h - 2 );
	}

	public void DrawPlainBar( Graphics g, int x, int y, int w, int h, int value, int max, int borderColor, int backColor, int fillColor, int value2, int fillColor2 )
	{
		g.SetColor( borderColor );
		g.FillRect( x, y, w, h );
		g.SetColor( backColor );
		g.FillRect( x + 1, y + 1, w - 2, h - 2 );

		if ( max <= 0 )
		{
			return;
		}

		int n = Clamp( value, 0, max ) * ( w - 2 ) / max;
		if ( n > 0 )
		{
			g.SetColor( fillColor );
			g.FillRect( x + 1, y + 1, n, h - 2 );
			g.SetColor( borderColor );
			g.FillRect( x + 1 + n, y + 1, 1, h - 2 );
		}
		// The second segment starts where the first ends and is scaled against the same max.
		x += n;

		int n2 = Clamp( value2, 0, max ) * ( w - 2 ) / max;
		if ( n2 > 0 )
		{
			g.SetColor( fillColor2 );
			g.FillRect( x + 1, y + 1, n2, h - 2 );
			g.SetColor( borderColor );
			g.FillRect( x + 1 + n2, y + 1, 1, h - 2 );
		}
	}

	/// <summary>
	/// The dark colour covers the whole rectangle, the light colour is offset by one pixel, and the
	/// fill is inset on every side, leaving dark top and left edges and light right and bottom
	/// edges. A zero size, or an inner size of zero, stops drawing early.
	/// </summary>
	public void Draw3DBar( Graphics g, int x, int y, int w, int h, int darkColor, int lightColor, int fillColor )
	{
		if ( w == 0 || h == 0 )
		{
			return;
		}
		g.SetColor( darkColor );
		g.FillRect( x, y, w, h );
		g.SetColor( lightColor );
		g.FillRect( x + 1, y + 1, w - 1, h - 1 );
		w -= 2;
		h -= 2;
		if ( w == 0 || h == 0 )
		{
			return;
		}
		g.SetColor( fillColor );
		g.FillRect( x + 1, y + 1, w, h );
	}

	public void PublishGuideBook( int guideBook )
	{
		GuideBookData data = guideBookData_[guideBook];

		Push( form.SubForm.MakeDialog( form.MyFormBase.LT( "<0>最新号<br>が発行されました", data.name_ ) ) );

		// A book with no points or no building votes runs the zero-ranking event instead of naming
		// winners.
		if ( data.points_ == 0 || data.buildingVotePoints_.Size() == 0 )
		{
			ExecEvent( EVENT_RANKING_ZERO, null );
		}
		else
		{
			int charaMaxIndex = 0;
			// Ties keep the earlier character; the index is used directly on characters_, so vote
			// slots line up with character indices.
			for ( int i = 1; i < data.characterVotePoints_.Length; i++ )
			{
				if ( data.characterVotePoints_[charaMaxIndex] < data.characterVotePoints_[i] )
				{
					charaMaxIndex = i;
				}
			}

			int maxBuildingVoteIndex = 0;
			int maxBuildingVote = 0;
			string maxBuildingName = null;
			for ( int i = 0; i < data.buildingVotePoints_.Size(); i++ )
			{
				// Each vote entry is an object[] holding an int[] at BVOTE_INTARY and the building
				// name at BVOTE_NAME. Only a strictly higher score replaces the leader, so the
				// first of equal scores wins.
				object[] votePoint = ( object[] )data.buildingVotePoints_.ElementAt( i );
				int point = ( ( int[] )votePoint[GuideBookData.BVOTE_INTARY] )[GuideBookData.BVOTEINT_POINTS];
				if ( maxBuildingVote < point )
				{
					maxBuildingVote = point;
					maxBuildingVoteIndex = i;
					maxBuildingName = ( string )votePoint[GuideBookData.BVOTE_NAME];
				}
			}

			// The event argument is four tab-separated fields: the top character's votes, its
			// name, the top building's votes and its name.
			ExecEvent( EVENT_RANKING,
					  CommaSeparate( data.characterVotePoints_[charaMaxIndex] ) + "\t"
					  + characters_[charaMaxIndex].name_ + "\t"
					  + CommaSeparate( maxBuildingVote ) + "\t"
					  + maxBuildingName );
		}

		// The guide book subform is pushed after the notice dialog and the ranking event.
		form.SubForm subform = new form.SubForm( form.SubForm.TYPE_GUIDE_BOOK );
		subform.guideBook_ = data;
		Push( subform );
	}

	/// <summary>
	/// Same as Sort but descending: each pass carries the largest remaining value to position i.
	/// </summary>
	public void BubbleSort( int[] list )
	{
		// bubble sort
		for ( int i = 0; i < list.Length - 1; i++ )
		{
			for ( int j = list.Length - 1; j > i; j-- )
			{
				if ( list[j - 1] < list[j] )
				{
					int temp = list[j];
					list[j] = list[j - 1];
					list[j - 1] = temp;
				}
			}
		}
	}

	/// <summary>
	/// The group root is the human's groupParent_, or the human itself. The result is a new Vector
	/// with the root and every human whose groupParent_ is that root, minus the given human.
	/// </summary>
	public Vector GetGroupHumans( Human human )
	{
		Human parent = human.groupParent_;
		if ( parent == null )
		{
			parent = human;
		}

		Vector humans = new Vector();

		for ( int i = 0; i < humans_.Size(); i++ )
		{
			Human human2 = ( Human )humans_.ElementAt( i );
			if ( human2 == human )
			{
				continue;
			}

			if ( human2 == parent || human2.groupParent_ == parent )
			{
				humans.AddElement( human2 );
			}
		}
		return humans;
	}

	public void RemoveHuman( int index )
	{
		// Out-of-range indices are ignored.
		if ( index < 0 || humans_.Size() <= index )
		{
			return;
		}

		RemoveHuman( ( Human )humans_.ElementAt( index ) );
	}

	/// <summary>
	/// Clears the game form's focus and catch references first, setting the state back to
	/// STATE_MAIN if this human was caught. It then detaches the human from its home (resetting
	/// checkInOutFrame_ when the home empties) and its workshop, removes it from humans_, and calls
	/// Paint on every remaining human.
	/// </summary>
	public void RemoveHuman( Human human )
	{
		if ( frmGame_.focus_ == human )
		{
			frmGame_.focus_ = null;
			frmGame_.trackingFocus_ = false;
		}
		if ( frmGame_.catchHuman_ == human )
		{
			frmGame_.catchHuman_ = null;
			frmGame_.ChangeState( GameForm.STATE_MAIN );
		}
		if ( human.home_ != null )
		{
			human.home_.humans_.RemoveElement( human );
			if ( human.home_.humans_.Size() == 0 )
			{
				human.home_.checkInOutFrame_ = 0;
			}
		}
		if ( human.workshop_ != null )
		{
			human.workshop_.humans_.RemoveElement( human );
		}

		humans_.RemoveElement( human );
		for ( int i = 0; i < humans_.Size(); i++ )
		{
			( ( Human )humans_.ElementAt( i ) ).Paint();
		}
	}
	
	public void ClearZSortObjects()
	{
		// Only the count is reset; the pooled rows stay allocated for reuse.
		gameObjectPoolIndex_ = 0;
	}

	public void Zsort()
	{
		// Sorts ascending by GOBJP_DEPTH; rows are swapped as whole array references.
		if ( gameObjectPoolIndex_ <= 0 )
		{
			return;
		}

		// クイックソート
		QuickSort( gameObjectPool_, 0, gameObjectPoolIndex_ - 1 );
	}

	/// <summary>
	/// Recursion stops at a single row or when Pivot finds all depths equal. Partition leaves rows
	/// below the pivot depth in [i, k-1] and the rest in [k, j]. For example, depths 3, 3, 1 give
	/// pivot depth 3 and k = 1, producing 1, 3, 3.
	/// </summary>
	private void QuickSort( int[][] a, int i, int j )
	{
		if ( i == j )
		{
			return;
		}

		int p = Pivot( a, i, j );
		if ( p != -1 )
		{
			int k = Partition( a, i, j, a[p][GOBJP_DEPTH] );
			QuickSort( a, i, k - 1 );
			QuickSort( a, k, j );
		}
	}

	/// <summary>
	/// Returns the index of the larger of a[i] and the first later row whose depth differs, so both
	/// partitions hold at least one row; -1 means the whole range shares one depth.
	/// </summary>
	private int Pivot( int[][] a, int i, int j )
	{
		int k = i + 1;
		while ( k <= j && a[i][GOBJP_DEPTH] == a[k][GOBJP_DEPTH] )
		{
			k++;
		}
		if ( k > j )
		{
			return -1;
		}
		if ( a[i][GOBJP_DEPTH] >= a[k][GOBJP_DEPTH] )
		{
			return i;
		}
		return k;
	}

	private int Partition( int[][] a, int i, int j, int x )
	{
		int k = i;
		int l = j;
		while ( k <= l )
		{
			// The bounds checks keep both scans inside [i, j] when every row falls on one side of
			// x.
			while ( k <= j && a[k][GOBJP_DEPTH] < x )
			{
				k++;
			}
			while ( l >= i && a[l][GOBJP_DEPTH] >= x )
			{
				l--;
			}
			if ( k > l )
			{
				break;
			}
			int[] t = a[k];
			a[k] = a[l];
			a[l] = t;

			k++;
			l--;
		}
		return k;
	}

	public void InsertGameObject( int type, int id, float depth, int seb, int frame, int x, int y )
	{
		// Forwards with dark set to false and -1 as the final argument.
		InsertGameObject( type, id, depth, seb, frame, x, y, false, -1 );
	}

	public void InsertGameObject( int type, int id, float depth, int seb, int frame, int x, int y, bool dark )
	{
		InsertGameObject( type, id, depth, seb, frame, x, y, dark, -1 );
	}
}
}
