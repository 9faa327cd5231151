/*
 * Collects shared helpers for the game on AppData: length-prefixed binary reading and writing of
 * humans, scripts, stock and flag or int arrays through StreamUtil, conversions between cell,
 * isometric screen and top-view coordinates, and sound, score and money access backed by the save_
 * and sysSave_ arrays. Queue and route helpers read humans_ and map_ to count or place queued
 * people and to order map chips by the route cost of a neighboring node. Many coordinate and queue
 * methods write into a scratch array field and return that same array, so a later call overwrites
 * an earlier result; copy the values out first. The AdjustLinked* methods look up costs through
 * GetNearNeighborNode and then filter and sort through AdjustMapChip.
 */
using System;
using java.io;

namespace main
{
public partial class AppData : bririlin.unity.ui.SaveRecorder
{
	public java.util.Vector DeserializeHumans(java.io.InputStream stream)
	{
		// Format is a count, then each human's own data; a count of -1 stands for a null vector.
		int humansNum = bririlin.unity.util.StreamUtil.ReadInt(stream);
		if(humansNum == -1)
		{
			return null;
		}
	
		// Every Human is created and added before any of them reads its data, so all instances
		// exist before the first Deserialize call.
		java.util.Vector humans = new java.util.Vector();
		for(int i=0;i<humansNum;i++)
		{
			game.Human addHuman = new game.Human();
			humans.AddElement(addHuman);
		}
		for(int i=0;i<humans.Size();i++)
		{
			game.Human addHuman = (game.Human)humans.ElementAt(i);
			addHuman.Deserialize(stream);
		}
		return humans;
	}

	public void SerializeScripts(java.io.OutputStream os, java.util.Vector scripts)
	{
		// Layout: script count, then for each script its length followed by its ints;
		// DeserializeScripts reads the same sequence back.
		bririlin.unity.util.StreamUtil.WriteInt(os, scripts.Size());
		for(int i=0;i<scripts.Size();i++)
		{
			var script = (int[])scripts.ElementAt(i);
			bririlin.unity.util.StreamUtil.WriteInt(os, script.Length);
			for(int j=0;j<script.Length;j++)
			{
				bririlin.unity.util.StreamUtil.WriteInt(os, script[j]);
			}
		}
	}
	
	public java.util.Vector DeserializeScripts(java.io.InputStream stream)
	{
		var scripts = new java.util.Vector();
		// A count of zero or less yields an empty vector, not null.
		for(int i = bririlin.unity.util.StreamUtil.ReadInt(stream); i > 0; --i)
		{
			var script = new int[bririlin.unity.util.StreamUtil.ReadInt(stream)];
			for(int j=0;j<script.Length;j++)
			{
				script[j] = bririlin.unity.util.StreamUtil.ReadInt(stream);
			}
			scripts.AddElement(script);
		}
		return scripts;
	}

	/// <summary>
	/// Sparse layout: -1 for a null stock, otherwise the number of positive entries, then for each
	/// one a byte index and a short amount. For example {0,5,0,300} writes 2, then (1,5) and
	/// (3,300).
	/// </summary>
	public void SerializeStock(java.io.OutputStream os, int[] stock)
	{
		if(stock == null)
		{
			bririlin.unity.util.StreamUtil.WriteInt(os, -1);
			return;
		}
		int num = 0;
		for(int i=0;i<stock.Length;i++)
		{
			if(stock[i] > 0)
			{
				num++;
			}
		}
		bririlin.unity.util.StreamUtil.WriteInt(os, num);
		for(int i=0;i<stock.Length;i++)
		{
			if(stock[i] > 0)
			{
				bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)i);
				bririlin.unity.util.StreamUtil.WriteShort(os, (short)stock[i]);
			}
		}
	}

	public int[] DeserializeStock(java.io.InputStream stream)
	{
		int num = bririlin.unity.util.StreamUtil.ReadInt(stream);
		if(num == -1)
		{
			return null;
		}
		// The result always has itemData_.Length slots; indexes missing from the stream stay 0.
		int[] stock = new int[itemData_.Length];
		for(int i=0;i<num;i++)
		{
			int idx = bririlin.unity.util.StreamUtil.ReadByte(stream);
			stock[idx] = bririlin.unity.util.StreamUtil.ReadShort(stream);
		}
		return stock;
	}

	public int GetSeason(int month)
	{
		// The argument is treated as zero-based: 2 becomes 3 and returns 0, 6 becomes 7 and
		// returns 1. Indexes 11, 0, 1 and any out-of-range value return 3.
		month += 1;
		if(3<=month && month<=5)
		{
			return 0;
		}
		if(6<=month && month<=8)
		{
			return 1;
		}
		if(9<=month && month<=11)
		{
			return 2;
		}
	
		return 3;
	}
	

	public int[] IntegerVectorToIntAry(java.util.Vector ary)
	{
		int[] ret = new int[ary.Size()];
		for(int i=0;i<ret.Length;i++)
		{
			ret[i] = ((java.lang.JInteger)ary.ElementAt(i)).IntValue();
		}

		return ret;
	}
	
	public void PlayBgm(int bgm)
	{
		// State 2 is the state the existing comment treats as playing, so requesting the track
		// already playing does not restart it.
		if(resSound_.sound[bgm].GetState() == 2)
		{
			//すでに同じ曲を再生中なので、処理を無視
			return;
		}
		
		// Every BGM track in state 2 is stopped first, so at most the requested track remains
		// playing after this call.
		for(int i=0;i<BGM.Length;i++)
		{
			if(resSound_.sound[BGM[i]].GetState() == 2)
			{
				resSound_.sound[BGM[i]].Stop();
			}
		}
		bririlin.unity.ui.SoundPlayer sp = bririlin.unity.ui.SoundPlayer.GetInstance();
		sp.Play(resSound_.sound[bgm]);
	}
	
	public void PlaySe(int se)
	{
		bririlin.unity.ui.SoundPlayer sp = bririlin.unity.ui.SoundPlayer.GetInstance();
		sp.Play(resSound_.sound[se]);
	}
	
	public void PlayJingle(int jingle)
	{
		// The jingle is registered with Main before it plays through the same path as a sound
		// effect.
		Main.SetJingle(resSound_.sound[jingle]);
		PlaySe(jingle);
	}
		
	public string GetHttpErrorText()
	{
		System.String message = "通信を許可し電波状況\nを確認して下さい";
		// The built-in message is used only when Http reports no error text of its own.
		if(bririlin.unity.io.Http.GetErrorText() != null)
		{
			message = bririlin.unity.io.Http.GetErrorText();
		}
		return message;
	}
		
	public int GetIsometricX(int xi, int yi)
	{
		// Cell to screen: x = (xi - yi) * STEP_X and y = (xi + yi) * STEP_Y. For example cell
		// (2,1) gives (STEP_X, 3 * STEP_Y).
		return (xi * game.Map.STEP_X) - (yi * game.Map.STEP_X);
	}

	public int GetIsometricY(int xi, int yi)
	{
		return (yi * game.Map.STEP_Y) + (xi * game.Map.STEP_Y);
	}

	public int[] GetIsometric(int xi, int yi)
	{
		getIsometricView_tmp[0] = GetIsometricX(xi, yi);
		getIsometricView_tmp[1] = GetIsometricY(xi, yi);
		return getIsometricView_tmp;
	}

	public int[] GetCellCenter(int xi, int yi, int ofsx, int ofsy)
	{
		// Moves one step in each axis from the cell origin. The offsets use the same 2:1 diamond
		// ratio: (ofsx - ofsy) * 2 horizontally and (ofsx + ofsy) vertically, since STEP_Y /
		// STEP_Y is 1.
		getCellCenter_tmp[0] = GetIsometricX(xi, yi) + (game.Map.STEP_X) + ((ofsx - ofsy) * 2);
		getCellCenter_tmp[1] = GetIsometricY(xi, yi) + (game.Map.STEP_Y) + ((ofsx + ofsy) * (game.Map.STEP_Y / game.Map.STEP_Y));
		return getCellCenter_tmp;
	}

	public int[] GetCellCenter(int xi, int yi)
	{
		return GetCellCenter(xi, yi, 0, 0);
	}

	public int[] GetCellLocation(int x, int y)
	{
		// Adding ZLOW steps before the division and subtracting ZLOW after it keeps the numerator
		// positive, so C#'s truncation toward zero does not round negative coordinates the wrong
		// way.
		int zlow = ZLOW;
		// Inverse of GetCellCenter. For the center of cell (xi, yi) this numerator reduces to
		// (2*xi+1)*STEP_X, which gives 2*xi+1 and is halved below to xi. The y line likewise
		// yields 2*yi+1, halved to yi.
		getCellLocation_tmp[0] = ((x + y * game.Map.STEP_X / game.Map.STEP_Y - (game.Map.STEP_X)) + ((game.Map.STEP_X) * zlow)) / game.Map.STEP_X - zlow;
		getCellLocation_tmp[1] = ((y - x * game.Map.STEP_Y / game.Map.STEP_X + (game.Map.STEP_Y)) + ((game.Map.STEP_Y) * zlow)) / game.Map.STEP_Y - zlow;
		getCellLocation_tmp[0] = getCellLocation_tmp[0]/2;
		getCellLocation_tmp[1] = getCellLocation_tmp[1]/2;
		return getCellLocation_tmp;
	}
	
	//jp//アイソメトリック座標→D-View座標
	public int TransormTopViewX(int isoX, int isoY)
	{
		// Top view: topX = isoX + 2*isoY and topY = isoY - isoX/2. For example (4,2) becomes
		// (8,0), and TransormIsometricView turns (8,0) back into (4,2).
		return (isoX + isoY * 2);
	}
	
	//jp//アイソメトリック座標→D-View座標
	public int TransormTopViewY(int isoX, int isoY)
	{
		return (isoY - (isoX / 2));
	}
	
	//jp//アイソメトリック座標→D-View座標
	public int[] TransormTopView(int isoX, int isoY)
	{
		transormTopView_tmp[0] = TransormTopViewX(isoX, isoY);
		transormTopView_tmp[1] = TransormTopViewY(isoX, isoY);
		return transormTopView_tmp;
	}

	//jp//D-View座標→アイソメトリック座標
	public int TransormIsometricViewX(int topX, int topY)
	{
		// The halving truncates, so an odd isoX does not survive a round trip: (3,0) goes to
		// (3,-1) and comes back as (2,0).
		return ((topX / 2) - topY);
	}

	//jp//D-View座標→アイソメトリック座標
	public int TransormIsometricViewY(int topX, int topY)
	{
		return ((topY +(topX / 2)) / 2);
	}

	//jp//D-View座標→アイソメトリック座標
	public int[] TransormIsometricView(int topX, int topY)
	{
		transormIsometricView_tmp[0] = TransormIsometricViewX(topX, topY);
		transormIsometricView_tmp[1] = TransormIsometricViewY(topX, topY);
		return transormIsometricView_tmp;
	}

	public long IntsToLong(int hi, int lo)
	{
		// Delegates to BitUtil.Join, with hi as the first argument and lo as the second.
		return bririlin.unity.util.BitUtil.Join(hi, lo);
	}
	
	public long GetHighScore()
	{
		return sysSave_.lngs[SYSSAVEL_HIGHSCORE];
	}
	
	public void SetHighScore(long score)
	{
		sysSave_.lngs[SYSSAVEL_HIGHSCORE] = score;
	}
	
	public long GetNetHighScore()
	{
		return sysSave_.lngs[SYSSAVEL_NET_HIGHSCORE];
	}
	
	public void SetNetHighScore(long score)
	{
		sysSave_.lngs[SYSSAVEL_NET_HIGHSCORE] = score;
	}
	
	public long GetMoneyHighScore()
	{
		return sysSave_.lngs[SYSSAVEL_MONEY_HIGHSCORE];
	}
	
	public void SetMoneyHighScore(long score)
	{
		sysSave_.lngs[SYSSAVEL_MONEY_HIGHSCORE] = score;
	}
	
	public long GettMoneyNetHighScore()
	{
		return sysSave_.lngs[SYSSAVEL_MONEY_NET_HIGHSCORE];
	}
	
	public void SettMoneyNetHighScore(long score)
	{
		sysSave_.lngs[SYSSAVEL_MONEY_NET_HIGHSCORE] = score;
	}
	
	//jp//1つの線のアイソメトリック上での交点。
	//jp//side==true:「対象点のY軸」か「現状地の辺のX軸」に延長したXY座標
	//jp//side==false:「対象点のX軸」か「現状地の辺のY軸」に延長したXY座標
	public int[] GetCrossPoint(int x1, int y1, int x2, int y2, bool side)
	{
		// Both points move to top view, where the two axes are independent. One corner is built
		// from the second point's top X and the first point's top Y (or the reverse), then
		// converted back to isometric.
		int glx = TransormTopViewX(x1, y1);
		int gly = TransormTopViewY(x1, y1);
		int cmx = TransormTopViewX(x2, y2);
		int cmy = TransormTopViewY(x2, y2);

		if(side)
		{
			crossPointTmp_[0] = TransormIsometricViewX(cmx, gly);
			crossPointTmp_[1] = TransormIsometricViewY(cmx, gly);
		}
		else
		{
			crossPointTmp_[0] = TransormIsometricViewX(glx, cmy);
			crossPointTmp_[1] = TransormIsometricViewY(glx, cmy);
		}

		return crossPointTmp_;
	}
	
	//jp//2つの線のアイソメトリック上での交点(参考:GetCrossPoint)。
	public int[][] GetCrossPoint(int x1, int y1, int x2, int y2)
	{
		int glx = TransormTopViewX(x1, y1);
		int gly = TransormTopViewY(x1, y1);
		int cmx = TransormTopViewX(x2, y2);
		int cmy = TransormTopViewY(x2, y2);

		// Row 0 is the same point GetCrossPoint returns with side true, and row 1 is the point it
		// returns with side false. Both rows live in the shared crossPoint2Tmp_ field.
		crossPoint2Tmp_[0][0] = TransormIsometricViewX(cmx, gly);
		crossPoint2Tmp_[0][1] = TransormIsometricViewY(cmx, gly);
		crossPoint2Tmp_[1][0] = TransormIsometricViewX(glx, cmy);
		crossPoint2Tmp_[1][1] = TransormIsometricViewY(glx, cmy);

		return crossPoint2Tmp_;
	}
	
	public int DateToTime(int year, int month, int day, int time)
	{
		// One day is 86400 units. The product stays within int only while the day count is below
		// 24856.
		return (DateToDays(year, month, day) * 24 * 60 * 60 ) + time;
	}

	public int DateToDays(int year, int month, int week)
	{
		// A year is 336 days (12 months of 28) and a month is 4 blocks of 7. For example (1,2,3)
		// gives 336 + 56 + 21 = 413.
		return (year * 336) + (month * 28) + (week * 7);
	}
	
	public void DrawIcon(bririlin.unity.ui.Graphics g, int x, int y, int icon)
	{
		resCom_.DrawSeb(g, x, y, RESCOM_SEB_ICON, icon);
	}
	
	public long AddMoney(int add)
	{
		// The sum is computed as a long and passed through Clamp with the full long range as
		// bounds.
		save_.lngs[SAVEL_MONEY] =  Clamp(save_.lngs[SAVEL_MONEY] + (long)add, (long)long.MinValue, (long)long.MaxValue);
		// The money high score and the save name it is stored with are updated only while
		// SAVEI_ENDING is 0. SubMoney never touches them.
		if(save_.ints[SAVEI_ENDING] == 0 && save_.lngs[SAVEL_MONEY] > GetMoneyHighScore())
		{
			sysSave_.strs[SYSSAVES_MONEY_HIGHSCORE_NAME] = save_.strs[SAVES_NAME];
			SetMoneyHighScore(save_.lngs[SAVEL_MONEY]);
		}
		return save_.lngs[SAVEL_MONEY];
	}

	public long SubMoney(int sub)
	{
		save_.lngs[SAVEL_MONEY] =  Clamp(save_.lngs[SAVEL_MONEY] - (long)sub, (long)long.MinValue, (long)long.MaxValue);
		return save_.lngs[SAVEL_MONEY];
	}

	
	public int[] RotatePoint(int x, int y, int dir)
	{
		// Quarter turns: dir 1 maps (1,0) to (0,1), dir 2 negates both values, and any value other
		// than 0, 1 or 2 is handled as 3.
		if(dir == 0)
		{
			rotatePoint_tmp[0] = x;
			rotatePoint_tmp[1] = y;
		}
		else if(dir == 1)
		{
			rotatePoint_tmp[0] = -y;
			rotatePoint_tmp[1] = x;
		}
		else if(dir == 2)
		{
			rotatePoint_tmp[0] = -x;
			rotatePoint_tmp[1] = -y;
		}
		else
		{
			rotatePoint_tmp[0] = y;
			rotatePoint_tmp[1] = -x;
		}
		return rotatePoint_tmp;
	}
	
	public void UpdatePassiveScript()
	{
	}
	
	public bool RemoveAllMenuForms()
	{
		form.FormManager formManager = form.FormManager.GetInstance();
		int formsNum = formManager.GetFormsNum();
		// Walking from the highest index down means a Pop does not shift indexes that are still to
		// be visited.
		for(int i=formsNum-1;i>=0;i--)
		{
			bririlin.unity.form.FormBase formBase = formManager.GetForm(i);
			// Only SubForm instances whose IsMenu is true are removed; every other form is left in
			// place.
			if(formBase.GetId() != FORMID_SUB)
			{
				continue;
			}
			form.SubForm sub = (form.SubForm)formBase;
			if(sub.IsMenu())
			{
				formManager.Pop(sub);
			}
		}
		return true;
	}
	
	//jp//周囲４方向から一番小さな値を返す。
	public int[] GetNearNeighborNode(int[][][] nodeMap, int x, int y)
	{
		return GetNearNeighborNode(nodeMap, x, y, null);
	}
	
	public int[] GetNearNeighborNode(int[][][] nodeMap, int x, int y, int[] priority)
	{
		int min = int.MaxValue;
		int[] ret = null;
		for(int i=0;i<DIRECT1.Length;i++)
		{
			int nx = x + DIRECT1[i][0];
			int ny = y + DIRECT1[i][1];
			// The width bound comes from row 0, so nodeMap is assumed to be rectangular.
			if(ny < 0 || nodeMap.Length <= ny || nx < 0 || nodeMap[0].Length <= nx)
			{
				continue;
			}

			// A neighbor that is not walkable is still accepted when GetBuilding(true) returns the
			// same building as for the current cell, which lets a path stay inside one building.
			if(!map_.mapchips_[ny][nx].Check(data.ChipModel.FLAG_WALK) && map_.mapchips_[ny][nx].GetBuilding(true) != map_.mapchips_[y][x].GetBuilding(true))
			{
				continue;
			}
			int[] node = nodeMap[ny][nx];
			// The priority node is compared by reference. If it is among the neighbors, it wins
			// immediately regardless of cost.
			if(priority != null && node == priority)
			{
				return priority;
			}
			int cost = node[NODE_COST];
			// The strict comparison keeps the earliest neighbor in DIRECT1 order on ties. If every
			// neighbor is skipped or costs int.MaxValue, the method returns null.
			if(cost < min)
			{
				min = cost;
				ret = node;
			}
		}
		return ret;
	}
	
	public int[][] GetNeighborNodeList(int[][][] nodeMap, int x, int y)
	{
		java.util.Vector vector = new java.util.Vector();
		for(int i=0;i<DIRECT1.Length;i++)
		{
			int nx = x + DIRECT1[i][0];
			int ny = y + DIRECT1[i][1];
			// Unlike GetNearNeighborNode, this list ignores walk flags and buildings; it drops
			// only out-of-bounds neighbors and those costing int.MaxValue.
			if(ny < 0 || nodeMap.Length <= ny || nx < 0 || nodeMap[0].Length <= nx)
			{
				continue;
			}
			int[] node = nodeMap[ny][nx];
			if(node[NODE_COST] < int.MaxValue)
			{
				vector.AddElement(node);
			}
		}
		int[][] ret = new int[vector.Size()][];
		for(int j=0;j<vector.Size();j++)
		{
			ret[j] = (int[])vector.ElementAt(j);
		}
		// Bubble sort by ascending cost. The strict comparison keeps equal costs in DIRECT1 order.
		for(int i = 0; i < ret.Length - 1; i++)
		{
			for(int j = ret.Length - 1; j > i; j--)
			{
				if(ret[j][NODE_COST] < ret[j-1][NODE_COST])
				{
					int[] temp = ret[j];
					ret[j] = ret[j-1];
					ret[j-1] = temp;
				}
			}
		}
		return ret;
	}

	//jp//static
	public static int[] GetIntArray(String src)
	{
		String[] strs = bririlin.unity.util.StringUtil.Split(src, ",");
		int[] ints = new int[strs.Length];
		for(int i=0;i<ints.Length;i++)
		{
			ints[i] = java.lang.JInteger.ParseInt(strs[i]);
		}
		return ints;
	}
	public static int[][] GetInt2Array(String src)
	{
		// Rows are separated by '&' and values by ','. For example "1,2&3" gives {{1,2},{3}}.
		String[] strs = bririlin.unity.util.StringUtil.Split(src, "&");
		int[][] ints = new int[strs.Length][];
		for(int i=0;i<ints.Length;i++)
		{
			ints[i] = GetIntArray(strs[i]);
		}
		return ints;
	}
	///////////////
	public int GetQueueNum(int xi, int yi, int type)
	{
		return GetQueueNum(xi, yi, type, null);
	}
	
	public int GetQueueNum(int xi, int yi, int type, game.Human exclude)
	{
		// A human counts if its queue cell is exactly (xi,yi), or if that cell belongs to the same
		// non-null building, so every cell of a multi-cell building shares one queue.
		game.Building curBuilding = map_.mapchips_[yi][xi].GetBuilding();
		int ret = 0;
		for(int i=0;i<humans_.Size();i++)
		{
			game.Human human = (game.Human)humans_.ElementAt(i);
			// queueXi_ of -1 marks a human that is not queued; a type of -1 matches every type.
			if(human.queueXi_ == -1)//jp//行列動作に入っていない
			{
				continue;
			}
			if(type != -1 && type != human.type_)//jp//指定タイプではない
			{
				continue;
			}
			if(human == exclude)//jp//除外対象
			{
				continue;
			}
			game.Building targetBuilding = map_.mapchips_[human.queueYi_][human.queueXi_].GetBuilding();
			if((curBuilding != null && curBuilding == targetBuilding) || (xi == human.queueXi_ && yi == human.queueYi_))
			{
				ret++;
			}
		}
		return ret;
	}
	
	public int GetLastQueueIndex(int xi, int yi, int type)
	{
		return GetLastQueueIndex(xi, yi, type, null);
	}
	
	public int GetLastQueueIndex(int xi, int yi, int type, game.Human exclude)
	{
		game.Building curBuilding = map_.mapchips_[yi][xi].GetBuilding();
		// Returns the largest queueIndex_ among matching humans, or -1 when none match, so the
		// next free index is the result plus one.
		int ret = -1;
		for(int i=0;i<humans_.Size();i++)
		{
			game.Human human = (game.Human)humans_.ElementAt(i);
			if(human.queueXi_ == -1)
			{
				continue;
			}
			if(type != -1 && type != human.type_)
			{
				continue;
			}
			if(human == exclude)
			{
				continue;
			}
			game.Building targetBuilding = map_.mapchips_[human.queueYi_][human.queueXi_].GetBuilding();
			if((curBuilding != null && curBuilding == targetBuilding) || (xi == human.queueXi_ && yi == human.queueYi_))
			{
				if(ret < human.queueIndex_)
				{
					ret = human.queueIndex_;
				}
			}
		}
		return ret;						
	}
	
	public game.Human GetQueueHuman(int xi, int yi, int type, int index)
	{
		game.Building curBuilding = map_.mapchips_[yi][xi].GetBuilding();
		// Returns the first matching human in humans_ order with exactly this index, or null.
		// There is no exclude parameter here.
		for(int i=0;i<humans_.Size();i++)
		{
			game.Human human = (game.Human)humans_.ElementAt(i);
			if(human.queueXi_ == -1)
			{
				continue;
			}
			if(type != -1 && type != human.type_)
			{
				continue;
			}
			game.Building targetBuilding = map_.mapchips_[human.queueYi_][human.queueXi_].GetBuilding();
			if((curBuilding != null && curBuilding == targetBuilding) || (xi == human.queueXi_ && yi == human.queueYi_))
			{
				if(human.queueIndex_ == index)
				{
					return human;
				}
			}
		}
		return null;
	}
	
	public int[] GetOrderPosition(int xi, int yi, int dir, int index, game.Human human)
	{
		game.MapChip curMapChip = map_.mapchips_[yi][xi];
		
		//jp//適当な前の人のindex値の調整。エッジの検査はしない
		if(index > 0)
		{
			//jp//前に通った人による調整
			int adjustIndex				= int.MaxValue;
			// Only other customers queued at exactly this cell with a valid index are considered.
			// The loop tracks the smallest index and its direction, and counts those ahead in the
			// same direction or at index 0.
			int adjustIndexDir			= 0;
			int continueNum				= 0;
			for(int i=0;i<humans_.Size();i++)
			{
				game.Human target		= (game.Human)humans_.ElementAt(i);
				if(target == human)
				{
					continue;
				}
				if(target.queueXi_ == -1 || target.type_ != game.Human.TYPE_CUSTOMER || target.queueXi_ != xi || target.queueYi_ != yi || target.queueIndex_ == -1)
				{
					continue;
				}
				if(target.queueIndex_ < adjustIndex)
				{
					adjustIndex		= target.queueIndex_;
					adjustIndexDir	= target.queueDirection_;
				}
				if((target.queueDirection_ == dir && target.queueIndex_ < index) || target.queueIndex_ == 0)
				{
					continueNum++;
				}
			}

			//jp//通る人、移動方向が違って、キューのindex値が0のみ
			if(continueNum == 0 && adjustIndex <= 1 && adjustIndexDir != dir)
			{
				continueNum = 1;
			}

			//jp//前の人がいない
			if(continueNum == 0 && index != 0)
			{
				continueNum = 1;
			}
			
			// After both checks, a positive incoming index always becomes at least 1; an index of
			// 0 passes through unchanged.
			index = continueNum;
		}
		
		//jp// 部屋の中心線から横列にそろえる横方向の行列配置数値を取得する
		data.ChipModel curModel = curMapChip.GetModel();
		int adjustIndex2 = 0;
		if(curModel != null)
		{
			// The model's placement slots absorb the first positions, so index 0 stands for the
			// first spot past them. queueType_ selects the QUEUE_OFFSET row.
			index = ClampMin(index - (curModel.placements_.Length - 1), 0);
			adjustIndex2 = curModel.queueType_;
		}
		
		int[][] queueOffset = QUEUE_OFFSET[adjustIndex2];
		
		// Positions are measured from the center of the neighboring cell in direction dir, not
		// from the queue cell itself.
		int[] toMapChipCenter = map_.mapchips_[yi + DIRECT1[dir][1]][xi + DIRECT1[dir][0]].GetCenter();
		
		// Indexes past the end of the offset table reuse its last entry.
		int[] hosei = queueOffset[ClampMax(index, queueOffset.Length - 1)];
		
		//jp//人がロビーの入口から登場した
		if(curMapChip.GetModelId() == CHIP_LOBBY_ENTRANCE)
		{
			hosei = getOrderPosition_tmp2;
			
			// At the lobby entrance the table is extended linearly using the step between its last
			// two entries. This path needs at least two entries and writes into the shared
			// getOrderPosition_tmp2.
			int dx = queueOffset[queueOffset.Length - 1][0] - queueOffset[queueOffset.Length - 2][0];
			int dy = queueOffset[queueOffset.Length - 1][1] - queueOffset[queueOffset.Length - 2][1];
			
			hosei[0] = queueOffset[0][0] + dx * index;
			hosei[1] = queueOffset[0][1] + dy * index;
		}
		
		int ofsx;
		int ofsy;
		// The same quarter-turn mapping as RotatePoint, applied to the offset.
		if(dir == 0)
		{
			ofsx = hosei[0];
			ofsy = hosei[1];
		}
		else if(dir == 1)
		{
			ofsx = -hosei[1];
			ofsy =  hosei[0];
		}
		else if(dir == 2)
		{
			ofsx = -hosei[0];
			ofsy = -hosei[1];
		}
		else
		{
			ofsx = hosei[1];
			ofsy = -hosei[0];
		}
		int[] ret = getOrderPosition_tmp;
		// The rotated offset is projected with the 2:1 diamond ratio used by GetCellCenter and
		// scaled by QUEUE_DISTANCE. The third slot is always 0.
		int x = toMapChipCenter[0] + ofsx * QUEUE_DISTANCE * 2 - ofsy * QUEUE_DISTANCE * 2;
		int y = toMapChipCenter[1] + ofsx * QUEUE_DISTANCE + ofsy * QUEUE_DISTANCE;
		ret[0] = x;
		ret[1] = y;
		ret[2] = 0;
		
		//jp//現時点ではキューの配置座標は整数で取れる
		return ret;
	}
	
	//データ配列化
	public byte[] BooleanToByteArray(bool[] bools)
	{
		java.io.ByteArrayOutputStream outputStream = new java.io.ByteArrayOutputStream();
		// Layout: an int count followed by one byte per flag, 1 for true and 0 for false.
		bririlin.unity.util.StreamUtil.WriteInt(outputStream, bools.Length);
		for(int i=0;i<bools.Length;i++)
		{
			bririlin.unity.util.StreamUtil.WriteByte(outputStream, (sbyte)(bools[i] == false ? 0 : 1));
		}
		byte[] ret = outputStream.ToByteArray();
		outputStream.Close();
		return ret;
	}
	
	//データ復元
	public bool[] ByteArrayToBoolean(byte[] src)
	{
		return ByteArrayToBoolean(src, -1);
	}
	
	public bool[] ByteArrayToBoolean(byte[] src, int size)
	{
		java.io.ByteArrayInputStream inputStream = new java.io.ByteArrayInputStream(src);
		int length = bririlin.unity.util.StreamUtil.ReadInt(inputStream);
		// A size of -1 means the stored length is used. Otherwise min(length, size) entries are
		// read, and any extra slots stay false.
		if(size == -1)
		{
			size = length;
		}
		bool[] ret = new bool[size];
		for(int i=0;i<length && i<ret.Length;i++)
		{
			// Only a byte equal to 1 reads as true.
			ret[i] = (bririlin.unity.util.StreamUtil.ReadByte(inputStream) == 1);
		}
		inputStream.Close();
		return ret;
	}
	
	//データ配列化
	public byte[] IntToByteArray(int[] ints)
	{
		java.io.ByteArrayOutputStream outputStream = new java.io.ByteArrayOutputStream();
		// Layout: an int count followed by each int, matching what ByteArrayToInt reads.
		bririlin.unity.util.StreamUtil.WriteInt(outputStream, ints.Length);
		for(int i=0;i<ints.Length;i++)
		{
			bririlin.unity.util.StreamUtil.WriteInt(outputStream, ints[i]);
		}
		byte[] ret = outputStream.ToByteArray();
		outputStream.Close();
		return ret;
	}
	
	//データ復元
	public int[] ByteArrayToInt(byte[] src)
	{
		return ByteArrayToInt(src, -1);
	}
	
	public int[] ByteArrayToInt(byte[] src, int size)
	{
		java.io.ByteArrayInputStream inputStream = new java.io.ByteArrayInputStream(src);
		int length = bririlin.unity.util.StreamUtil.ReadInt(inputStream);
		if(size == -1)
		{
			size = length;
		}
		// When size is larger than the stored length, the remaining slots stay 0; when it is
		// smaller, the extra stored values are not read.
		int[] ret = new int[size];
		for(int i=0;i<length && i<ret.Length;i++)
		{
			ret[i] = bririlin.unity.util.StreamUtil.ReadInt(inputStream);
		}
		inputStream.Close();
		return ret;
	}
	
	public bool UpdateFindItems(int timing)
	{
		// The defaults show a popup and do not stop after the first find.
		return UpdateFindItems(timing, true, false);
	}
	
	public bool UpdateFindItems(int timing, bool popup)
	{
		return UpdateFindItems(timing, popup, false);
	}
	
	public bool UpdateFindItems(int timing, bool popup, bool onece)
	{
		bool ret = false;
		for(int i = 0; i < itemData_.Length; i++)
		{
			if(itemData_[i] == null)
			{
				continue;
			}
			data.ItemData itemData = itemData_[i];
			if(itemData.findTiming_ == -1)
			{
				continue;
			}
			if(itemData.state_ != data.ItemData.STATE_UNFINDED)
			{
				continue;
			}
			// A timing of -1 accepts every finding timing. Items whose findTiming_ is -1 are never
			// found by this scan.
			if(timing != -1 && timing != itemData.findTiming_)
			{
				continue;
			}
			bool canFind = CheckTermScript(itemData_[i].termsScript_);
			if(canFind)
			{
				SetFindItem(i, popup);
				ret = true;
				// With onece set, only the first qualifying item in array order is found. The
				// return value tells whether anything was found.
				if(onece)
				{
					break;
				}
			}
		}
		return ret;
	}
	
	public void SetFindItem(int item, bool popup)
	{
		data.ItemData itemData = itemData_[item];
		// Returning early for an item already found means its execution script runs only on the
		// transition to the found state.
		if(itemData.state_ == data.ItemData.STATE_FINDED)
		{
			return;
		}
		itemData.ChangeState(data.ItemData.STATE_FINDED);
		ExecuteScript(itemData.execsScript_, true, null, null, 0);
		// The popup needs all of these: the caller asks for it, the item has saleNum_ above 0, it
		// is in a sale category and FLAG_MERCHANT is set. FLAG_ARRIVAL chooses which of the two
		// messages is shown.
		if(popup && itemData.saleNum_ > 0 && (itemData.CheckCategory(data.CategoryData.FLAG_SALE)) && bririlin.unity.util.BitUtil.Check(save_.ints[SAVEI_FLAG], FLAG_MERCHANT))
		{
			if(itemData.Check(data.ItemData.FLAG_ARRIVAL))
			{
				AddPopupMessage(POPUP_MERCHANT, form.MyFormBase.LT("『<co=000080><0></co>』を入荷", itemData.name_));
			}
			else
			{
				AddPopupMessage(POPUP_MERCHANT, form.MyFormBase.LT("『<co=000080><0></co>』が新発売", itemData.name_));
			}
		}
	}
	
	public int UpdateFindInvest(bool popup, bool once, int type)
	{
		//検索した投資数
		int num	= 0;
		
		java.util.Vector canFindList = new java.util.Vector();
		for(int i = 0; i < investData_.Length; i++)
		{
			data.InvestData invest					= investData_[i];
			if(invest.state_						!= data.InvestData.STATE_UNFINDED)
			{
				continue;
			}
			if(invest.updateInterval_				== data.InvestData.UPDATE_NONE)
			{
				continue;
			}
			// A type of -1 accepts every update interval. Investments with UPDATE_NONE are never
			// found by this scan.
			if(type								!= -1 && type != invest.updateInterval_)
			{
				continue;
			}
			bool canFind						= CheckTermScript(investData_[i].termsScript_);
			if(canFind)
			{
				canFindList.AddElement(investData_[i]);
			}
		}
		
		//jp//コスト順に並べ替え<BUBBLE SORT>
		for(int i=0;i<canFindList.Size()-1;i++)
		{
			for(int j=canFindList.Size()-1;j>i;j--)
			{
				// Ascending by cost. Because equal costs are swapped as well, entries with the
				// same cost end up in reverse scan order.
				if(((data.InvestData)canFindList.ElementAt(j-1)).cost_ >= ((data.InvestData)canFindList.ElementAt(j)).cost_)
				{
					object tmp = canFindList.ElementAt(j);
					canFindList.SetElementAt(canFindList.ElementAt(j-1), j);
					canFindList.SetElementAt(tmp, j-1);
				}
			}
		}
		
		//jp//見つける
		for(int i=0;i<canFindList.Size();i++)
		{
			data.InvestData findInvest = (data.InvestData)canFindList.ElementAt(i);
			// SetFindInvest indexes investData_ by id_, so id_ is expected to equal the entry's
			// position. With once set, only the cheapest candidate is found.
			SetFindInvest(findInvest.id_, popup);
			num++;
			if(once)
			{
				break;
			}
		}
		
		return num;
	}
	
	public void SetFindInvest(int invest, bool popup)
	{
		//共有先を変更
		save_.ints[SAVEI_RIDE_TALK_CHARA] = (investData_[invest].inviteChara_ == -1 ? investData_[invest].client_ : investData_[invest].inviteChara_);
		
		//jp//投資ごとの初回発見スクリプトを実行
		if(investData_[invest].state_ == data.InvestData.STATE_UNFINDED)
		{
			ExecuteScript(investData_[invest].findScript_, true, null, null, 0);
			if(popup && bririlin.unity.util.BitUtil.Check(save_.ints[SAVEI_FLAG], FLAG_INVEST)) {
				AddPopupMessage(POPUP_ASSIST, form.MyFormBase.LT("投資『<co=008000><0></co>』が追加", investData_[invest].name_));
			}
		}
		//jp//発見状態に更新
		investData_[invest].ChangeState(data.InvestData.STATE_FINDED);
	}
	
	public void SetFindEfficacy(int efficacy, bool popup)
	{
		//jp//発見状態に更新
		efficacyData_[efficacy].ChangeState(data.EfficacyData.STATE_FINDED);
		
		if(popup)
		{
			form.SubForm sub = new form.SubForm(form.SubForm.TYPE_NEW_EFFICACY);
			sub.efficacy_ = efficacyData_[efficacy];
			Push(sub);
		}
	}
	
	public int FrameToMilliSecond(int frame)
	{
		// At 20 frames per second one frame is 50 ms, so 3 frames give 150. Multiplying before
		// dividing keeps a single frame from truncating to 0.
		return 1000 * frame / 20;
	}

	///////////////
	public game.MapChip[] MapChipVectorToArray(java.util.Vector vector)
	{
		game.MapChip[] ret = new game.MapChip[vector.Size()];
		for(int i=0;i<ret.Length;i++)
		{
			// Each element is cast, so an element of another type throws InvalidCastException. The
			// same holds for both BuildingVectorToArray overloads.
			ret[i] = (game.MapChip)vector.ElementAt(i);
		}
		return ret;
	}

	public game.Building[] BuildingVectorToArray(bririlin.unity.util.FastVector vector)
	{
		game.Building[] ret = new game.Building[vector.Size()];
		for(int i=0;i<ret.Length;i++)
		{
			ret[i] = (game.Building)vector.ElementAt(i);
		}
		return ret;
	}
	
	public game.Building[] BuildingVectorToArray(java.util.Vector vector)
	{
		game.Building[] ret = new game.Building[vector.Size()];
		for(int i=0;i<ret.Length;i++)
		{
			ret[i] = (game.Building)vector.ElementAt(i);
		}
		return ret;
	}
	
	//jp//コスト順に並べ替え<BUBBLE SORT>
	public game.MapChip[] AdjustMapChip(game.MapChip[] mapchips, int[] costs)
	{
		// costs must be at least as long as mapchips. Entries at int.MaxValue mark unreachable
		// chips and are dropped from the result.
		int size = 0;
		for(int i=0;i<costs.Length;i++)
		{
			if(costs[i] < int.MaxValue)
			{
				size++;
			}
		}
		// The shared cost buffer only ever grows. Slots beyond size are not read because the loops
		// are bounded by mapchipsCpy.Length.
		if(adjustMapChip_cost.Length < size)
		{
			adjustMapChip_cost = new int[size];
		}
		game.MapChip[] mapchipsCpy = new game.MapChip[size];
		int[] costsCpy = adjustMapChip_cost;
		{
			int idx = 0;
			for(int i=0;i<mapchips.Length;i++)
			{
				if(costs[i] == int.MaxValue)
				{
					continue;
				}
				mapchipsCpy[idx] = mapchips[i];
				costsCpy[idx] = costs[i];
				idx ++;
			}
		}
		// A stable bubble sort moves chips and costs together. For example costs {5, Max, 2}
		// return {chip 2, chip 0}.
		for(int i=0;i<mapchipsCpy.Length-1;i++)
		{
			for(int j=mapchipsCpy.Length-1;j>i;j--)
			{
				if(costsCpy[j] < costsCpy[j-1])
				{
					game.MapChip tmp = mapchipsCpy[j];
					mapchipsCpy[j] = mapchipsCpy[j-1];
					mapchipsCpy[j-1] = tmp;
					int tmpCost = costsCpy[j];
					costsCpy[j] = costsCpy[j-1];
					costsCpy[j-1] = tmpCost;
				}
			}
		}
		return mapchipsCpy;
	}

	public game.MapChip[] AdjustLinkedMapChip(game.MapChip[] mapchips, int[][][] nodeMap, bool includeConstruction)
	{
		if(mapchips == null || mapchips.Length == 0)
		{
			// A null or empty input is returned unchanged.
			return mapchips;
		}
		int[] costs = new int[mapchips.Length];//jp//コストと紐つて、同一のindexに値が入る
		for(int i=0;i<mapchips.Length;i++)
		{
			costs[i] = int.MaxValue;
			if(mapchips[i] == null || (mapchips[i].IsConstructing() && !includeConstruction))
			{
				continue;//jp//建築作業中を処理しません
			}
			game.MapChip mapchip = mapchips[i];
			// The cost comes from the cheapest reachable neighbor, so a chip that is not walkable
			// itself can still be ranked.
			int[] node = GetNearNeighborNode(nodeMap, mapchip.xi_, mapchip.yi_);
			if(node != null)
			{
				costs[i] = node[NODE_COST];
			}
		}
		return AdjustMapChip(mapchips, costs);
	}

	//jp//コスト順に並べ替え(建物のMapChip割り当て用に調整)
	public game.MapChip[] AdjustLinkedBuildings(game.Building[] buildings, int[][][] nodeMap, bool includeConstruction)
	{
		if(buildings == null || buildings.Length == 0)
		{
			return new game.MapChip[0];
		}
		// size is the total number of footprint cells across all non-null buildings.
		int size = 0;//jp//建物の設置個所の合計
		for(int i=0;i<buildings.Length;i++)
		{
			if(buildings[i] == null)
			{
				continue;
			}
			data.ChipModel model = buildings[i].GetModel();
			size += model.sizeWidth_ * model.sizeHeight_;
		}
		if(adjustLinkedBuildings_tcost.Length < size)
		{
			adjustLinkedBuildings_tcost = new int[size];
			adjustLinkedBuildings_mapchips = new game.MapChip[size];
		}

		int[] costs = adjustLinkedBuildings_tcost;
		game.MapChip[] mapchips = adjustLinkedBuildings_mapchips;
		// The whole buffer is reset, not just the first size slots, because AdjustMapChip walks
		// the full buffer length and stale tail entries must read as unreachable.
		for(int i=0;i<costs.Length;i++)
		{
			costs[i] = int.MaxValue;
			mapchips[i] = null;
		}
		int idx = 0;
		for(int i=0;i<buildings.Length;i++)
		{
			if(buildings[i] == null)
			{
				continue;
			}
			game.Building building = buildings[i];
			data.ChipModel model = building.GetModel();
			// 建築作業中の場合はmapchipを登録せず、costsもINTEGER_MAXのままにする
			bool isConstructing = building.IsConstructing() && !includeConstruction;
			for(int j=0;j<model.sizeHeight_;j++)
			{
				for(int k=0;k<model.sizeWidth_;k++)
				{
					// The footprint is taken from (xi_, yi_) toward lower indexes, so those fields
					// mark the corner with the highest indexes.
					game.MapChip mapchip = map_.mapchips_[building.yi_ - j][building.xi_ - k];
					costs[idx] = int.MaxValue;
					if(!isConstructing) {
						mapchips[idx] = mapchip;
						int[] node = GetNearNeighborNode(nodeMap, mapchip.xi_, mapchip.yi_);
						if(node != null)
						{
							costs[idx] = node[NODE_COST];
						}
					}
					idx++;
				}
			}
		}
		// When footprints share a cell, only the first costed occurrence keeps its cost; later
		// copies are set to int.MaxValue so AdjustMapChip drops them.
		for(int i=0;i<size;i++)
		{
			if(costs[i] == int.MaxValue)
			{
				continue;
			}
			for(int j=i+1;j<mapchips.Length;j++)
			{
				if(mapchips[i] == mapchips[j])
				{
					costs[j] = int.MaxValue;
				}
			}
		}
		// AdjustMapChip allocates a new result array, so reusing the shared buffers on the next
		// call does not alter what was returned.
		return AdjustMapChip(mapchips, costs);
	}
	

	
	public game.MapChip[] AdjustPreferenceChips(game.MapChip[] mapchips, game.Human human, bool includeConstruction)
	{
		// The human's pixel position is turned into a cell, and a route map is built from that
		// cell. cell is a shared scratch array and is read immediately.
		int[] cell = GetCellLocation((int)human.x_, (int)human.y_);
		int[][][] nodeMap = map_.GetRouteMap(cell[0], cell[1]);
		return AdjustPreferenceChips(mapchips, nodeMap, human.type_, includeConstruction);
	}
}
}
