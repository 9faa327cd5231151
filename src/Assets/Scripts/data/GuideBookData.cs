/*
 * Holds one guidebook's table row and its per-game ranking state. Load parses a tab-separated row,
 * NewGame resets play state, and Serialize and Deserialize write and read that state in one fixed
 * order. Entry starts a publishing period: it clears points and votes and schedules the next
 * publish month in the shared save data. During a period, each VotePoints call scales its points
 * and adds them to a sorted top-ten vote list and to per-character and per-building totals.
 * Publish turns the accumulated points into a score and ranking, and returns the merged bonus rows
 * for that rank while marking extra bonuses as claimed.
 */
using System;

using bririlin.unity.util;
using java.io;
using java.lang;
using java.util;

using bririlin.common.cfg;
using bririlin.unity.graph;

using main;
using game;

using Assets.Scripts.data;

/// <summary>
/// 案内誌データ
/// </summary>
namespace data {
	public class GuideBookData : BaseData {
		/// 初期化時に発見
		public static int FLAG_INIT_FIND = 1;
		/// 初期化時に起動
		public static int FLAG_INIT_ENTRY = 2;
		/// スペシャル
		public static int FLAG_SPECIAL = 4;

		/// 状態：未発見
		public static int STATE_UNFINDED = 0;
		/// 状態：発見
		public static int STATE_FINDED = 1;

		/// 投票：訪問地
		public static int VOTE_VISIT = 0;
		/// 投票：要素
		public static int VOTE_INTARY = 1;
		/// 投票データの数
		public static int VOTE_END = 2;

		/// 投票データのキャラ
		public static int VOTEINT_CHARA = 0;
		/// 投票データのポイント
		public static int VOTEINT_POINT = 1;
		/// 投票データの数
		public static int VOTEINT_END = 2;

		/// 投票最大数
		public static int VOTE_MAX = 10;

		/// 町内
		public static int ID_CHOUNAI=0;
		///一条通
		public static int ID_AREA=1;
		///島内
		public static int ID_JAPAN=2;
		///三日月
		public static int ID_MUSHRUN=3;
		///安念坊
		public static int ID_ANAN=4;
		///名刀
		public static int ID_MEITOU=5;
		///食道
		public static int ID_MEAL=6;
		///心意気
		public static int ID_MOOD=7;

		/// ビルディング投票：ビルディング名
		public static int BVOTE_NAME = 0;
		/// ビルディング投票：要素
		public static int BVOTE_INTARY = 1;
		/// 投票データの数
		public static int BVOTE_END = 2;

		/// ビルディング投票データのX位置
		public static int BVOTEINT_X = 0;
		/// ビルディング投票データのY位置
		public static int BVOTEINT_Y = 1;
		/// ビルディング投票データのポイント
		public static int BVOTEINT_POINTS = 2;
		/// ビルディング投票データの数
		public static int BVOTEINT_END = 3;

		/// <summary>
		/// Upper rank bounds of the bonus tiers in rankingBonus_. Ranks 1, 2, 3, 4–10, 11–50 and
		/// 51–9999 map to tiers 0 to 5, and any worse rank is clamped to tier 5.
		/// </summary>
		private static int[] RANKING_INDEX = new int[]{1, 2, 3, 10, 50, 9999};

		/// <summary>
		/// Shared by every instance and set once, by the first constructor call. NewGame,
		/// Deserialize, Publish and Entry reach the save data and the character list through it.
		/// </summary>
		public static AppData apdat_;

		public string name_;
		public int icon_;
		public int circulation_;
		public int hotels_;
		public int topScore_;
		public int publishInterval_;
		public int trophyIcon_;
		/// <summary>
		/// Holds one entry per rank tier. In each tier, row 0 is the base bonus; rows from 1 on are
		/// extra bonuses, and a value of 1 in column 2 lets that row pay out again.
		/// </summary>
		public int[][][] rankingBonus_;
		public string explain_;
		public int[][] trophyScript_;
		public int[][] hintScript_;

		public int state_;
		public bool new_;
		public int ranking_;
		public long score_;
		public int lastRanking_;
		public long lastScore_;
		public bool[] rankingExtraBonusGet_;
		public bool acquiredTrophy_;
		public long points_;
		public bool entry_;
		public int reEntryCount_;
		public long passageMonth_;
		/// <summary>
		/// Top votes, each an object[] of {name, int[]{character, points}}, kept in descending
		/// point order and capped at VOTE_MAX.
		/// </summary>
		public Vector votes_;
		/// <summary>
		/// Summed vote points per character index, sized to apdat_.characters_.
		/// </summary>
		public int[] characterVotePoints_;
		/// <summary>
		/// Per-building totals, each an object[] of {name, int[]{x, y, points}}, kept in insertion
		/// order with no cap.
		/// </summary>
		public Vector buildingVotePoints_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GuideBookData(int no, string src) {
			if(apdat_==null) apdat_=AppData.GetInstance();
			id_=no;
			Load(src);
		}

		/// <summary>
		/// データのロード
		/// </summary>
		public void Load(string src) {
			int cnt=0;
			// Columns are consumed strictly in this order, so the data row's column order must
			// match these reads.
			string[] fields = StringUtil.Split(src, "\t");

			name_ = fields[cnt++];
			icon_ = JInteger.ParseInt(fields[cnt++]);
			circulation_ = JInteger.ParseInt(fields[cnt++]);
			hotels_ = JInteger.ParseInt(fields[cnt++]);
			topScore_ = JInteger.ParseInt(fields[cnt++]);
			publishInterval_ = JInteger.ParseInt(fields[cnt++]);
			trophyIcon_ = JInteger.ParseInt(fields[cnt++]);
			string[] array2;
			// The ranking bonus column holds one 2D int table per tier, separated by @.
			array2 = StringUtil.Split(fields[cnt++], "@");
			rankingBonus_ = new int[array2.Length][][];
			for (int i = 0; i < rankingBonus_.Length; i++) {
				rankingBonus_[i] = AppData.GetInt2Array(array2[i]);
			}
			explain_ = fields[cnt++];
			trophyScript_ = EventData.ReadScript(fields[cnt++]);
			hintScript_ = EventData.ReadScript(fields[cnt++]);
			// The last column is the flag bits that NewGame tests with Check.
			flag_ = JInteger.ParseInt(fields[cnt++]);
		}

		/// <summary>
		/// ゲーム開始
		/// </summary>
		public void NewGame() {
			state_ = STATE_UNFINDED;
			new_ = false;
			// Going through ChangeState instead of setting state_ directly also raises new_ for
			// books found at start.
			if (Check(FLAG_INIT_FIND)) {
				ChangeState(STATE_FINDED);
			}
			// A value of -1 means nothing has been published yet.
			ranking_ = -1;
			score_ = -1;
			lastRanking_ = -1;
			lastScore_ = -1;
			// Sized here to the tier count. Deserialize fills this array in place without
			// allocating it, so NewGame must run before a save is loaded.
			rankingExtraBonusGet_ = new bool[rankingBonus_.Length];
			acquiredTrophy_ = false;
			points_ = 0;
			entry_ = false;
			reEntryCount_ = 0;
			passageMonth_ = 0;
			votes_ = new Vector();
			characterVotePoints_ = new int[apdat_.characters_.Length];
			buildingVotePoints_ = new Vector();
			// Entry comes last because it clears characterVotePoints_, which must already be
			// allocated above.
			if (Check(FLAG_INIT_ENTRY)) {
				Entry();
			}
		}

		/// <summary>
		/// 復元
		/// </summary>
		public void Deserialize(InputStream stream) {
			// Reads must follow the exact order and widths that Serialize writes; state is a
			// single byte.
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			ranking_ = StreamUtil.ReadInt(stream);
			score_ = StreamUtil.ReadLong(stream);
			lastRanking_ = StreamUtil.ReadInt(stream);
			lastScore_ = StreamUtil.ReadLong(stream);
			for (int i = 0; i < rankingExtraBonusGet_.Length; i++) {
				rankingExtraBonusGet_[i] = StreamUtil.ReadBoolean(stream);
			}
			acquiredTrophy_ = StreamUtil.ReadBoolean(stream);
			points_ = StreamUtil.ReadLong(stream);
			entry_ = StreamUtil.ReadBoolean(stream);
			reEntryCount_ = StreamUtil.ReadInt(stream);
			passageMonth_ = StreamUtil.ReadLong(stream);

			// The vote block is read when entry_ is set or when the save-data version slot is 0.
			if (apdat_.save_.ints[AppData.SAVEI_SAVEDATA_VERSION] == 0 || entry_) {
				int l = StreamUtil.ReadInt(stream);
				votes_ = new Vector();
				for (int i = 0; i < l; i++) {
					string str = StreamUtil.ReadString(stream);
					
					/****** バンハオ　利体化対応　******/
					if (MonkeyForBanhao.USEBANHAO) 
					{
						// A non-empty GetChangeToStr result replaces the name; an empty result
						// keeps the original.
						string str2 = MonkeyGaojiChange.GetChangeToStr(str);
						if ((str2.Length > 0))
						{
							str = str2;
						}

						// Each name read in this mode, replaced or not, is also appended as a copy
						// to the shared list.
						MonkeyForBanhao.BookvoteNameList.Add(new string(str.ToCharArray()));
					}
					int[] intAry = new int[VOTEINT_END];
					for (int j = 0; j < intAry.Length; j++) {
						intAry[j] = StreamUtil.ReadInt(stream);
					}
					votes_.AddElement(new object[]{str, intAry});
				}
				// The array is reallocated to the current character count, and exactly that many
				// ints are read, so this count must match the one used when saving.
				characterVotePoints_ = new int[apdat_.characters_.Length];
				for (int i = 0; i < characterVotePoints_.Length; i++) {
					characterVotePoints_[i] = StreamUtil.ReadInt(stream);
				}
				buildingVotePoints_ = new Vector();
				l = StreamUtil.ReadInt(stream);
				for (int i = 0; i < l; i++) {
					string str2 = StreamUtil.ReadString(stream);
					/****** バンハオ　利体化対応　******/
					if (MonkeyForBanhao.USEBANHAO) 
					{
						string str3 = MonkeyGaojiChange.GetChangeToStr(str2);
						if ((str3.Length > 0))
						{
							str2 = str3;
						}

						MonkeyForBanhao.BookbuildingVoteNameList.Add(new string(str2.ToCharArray()));
					}
					int[] intAry = new int[BVOTEINT_END];
					// Coordinates are read as one byte each and points as an int.
					intAry[BVOTEINT_X] = StreamUtil.ReadByte(stream);
					intAry[BVOTEINT_Y] = StreamUtil.ReadByte(stream);
					intAry[BVOTEINT_POINTS] = StreamUtil.ReadInt(stream);
					buildingVotePoints_.AddElement(new object[]{str2, intAry});
				}
			}
		}

		/// <summary>
		/// 保存
		/// </summary>
		public void Serialize(OutputStream os) {
			// Field order mirrors Deserialize; changing only one side shifts every later read.
			StreamUtil.WriteByte(os, (byte)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteInt(os, ranking_);
			StreamUtil.WriteLong(os, score_);
			StreamUtil.WriteInt(os, lastRanking_);
			StreamUtil.WriteLong(os, lastScore_);
			for (int i = 0; i < rankingExtraBonusGet_.Length; i++) {
				StreamUtil.WriteBoolean(os, rankingExtraBonusGet_[i]);
			}
			StreamUtil.WriteBoolean(os, acquiredTrophy_);
			StreamUtil.WriteLong(os, points_);
			StreamUtil.WriteBoolean(os, entry_);
			StreamUtil.WriteInt(os, reEntryCount_);
			StreamUtil.WriteLong(os, passageMonth_);
			// Vote data is written only while entry_ is set.
			if (entry_) {
				StreamUtil.WriteInt(os, votes_.Size());
				for (int l = 0; l < votes_.Size(); l++) {
					object[] objAry = (object[])votes_.ElementAt(l);
					StreamUtil.WriteString(os, (string)objAry[VOTE_VISIT]);
					StreamUtil.WriteInt(os, ((int[])objAry[VOTE_INTARY])[VOTEINT_CHARA]);
					StreamUtil.WriteInt(os, ((int[])objAry[VOTE_INTARY])[VOTEINT_POINT]);
				}
				for (int l = 0; l < characterVotePoints_.Length; l++) {
					StreamUtil.WriteInt(os, characterVotePoints_[l]);
				}
				StreamUtil.WriteInt(os, buildingVotePoints_.Size());
				for (int l = 0; l < buildingVotePoints_.Size(); l++) {
					object[] objAry = (object[])buildingVotePoints_.ElementAt(l);
					StreamUtil.WriteString(os, (string)objAry[0]);
					int[] intAry = (int[])objAry[1];
					// The byte casts keep only the low 8 bits of each coordinate.
					StreamUtil.WriteByte(os, (byte)intAry[BVOTEINT_X]);
					StreamUtil.WriteByte(os, (byte)intAry[BVOTEINT_Y]);
					StreamUtil.WriteInt(os, intAry[BVOTEINT_POINTS]);
				}
			}
		}

		/// <summary>
		/// 状態変更
		/// </summary>
		public void ChangeState(int state) {
			// new_ is raised only on the step from UNFINDED to FINDED; other transitions leave it
			// as it is.
			if (state_ == STATE_UNFINDED && state == STATE_FINDED) {
				new_ = true;
			}
			state_ = state;
		}

		/// <summary>
		/// ランキング確定
		/// </summary>
		public int[][] Publish() {
			// The previous result is kept before the new score and ranking are computed from
			// points_.
			lastRanking_ = ranking_;
			lastScore_ = score_;
			score_ = GetScore(points_);
			ranking_ = GetRanking(score_, hotels_, topScore_);

			// In debug builds, id&ranking&score is appended to a save string, with entries
			// separated by commas.
			if(Config.DEBUG){
				if(StringEx.Length(apdat_.save_.strs[AppData.SAVES_GUIDE_POINTS])>0) apdat_.save_.strs[AppData.SAVES_GUIDE_POINTS]+=",";
				apdat_.save_.strs[AppData.SAVES_GUIDE_POINTS]+=id_+"&"+ranking_+"&"+score_;
			}

			Vector bonusVec=new Vector();
			int ind=GetRankingBonusIndex(ranking_);
			// Row 0 of the reached tier is the base bonus. It is cloned because the merge below
			// adds into the arrays held in bonusVec.
			bonusVec.AddElement((int[])rankingBonus_[ind][0].Clone());
			// The loop walks from the worst tier up to the reached one, so a better rank also
			// collects the extras of every worse tier. For example, rank 2 (tier 1) visits tiers 5
			// down to 1.
			for (int i = rankingBonus_.Length - 1; i >= ind; i--) {
				int[][] exBonusAry=rankingBonus_[i];
				if(exBonusAry.Length==0) continue;
				for (int j = 1; j < exBonusAry.Length; j++) {
					// An extra row is added if its column 2 is 1 or if its tier has not paid out
					// before.
					if(exBonusAry[j][2]==1 || !rankingExtraBonusGet_[i])
					bonusVec.AddElement((int[])exBonusAry[j].Clone());
				}
				// Each tier is marked after its rows, so its one-time extras pay once per save.
				// Empty tiers are skipped and never marked.
				rankingExtraBonusGet_[i] = true;
			}
			// Merges rows that share column 0 by summing their column 1. j walks backwards so that
			// removals don't shift rows not yet checked; for example {7,100},{3,5},{7,50} becomes
			// {7,150},{3,5}.
			for (int i = 0; i < bonusVec.Size(); i++) {
				int[] itemBonus=(int[])bonusVec.ElementAt(i);
				for (int j = bonusVec.Size() - 1; j >= i + 1; j--) {
					int[] itemBonus2=(int[])bonusVec.ElementAt(j);
					if (itemBonus[0] == itemBonus2[0]) {
						itemBonus[1] += itemBonus2[1];
						bonusVec.RemoveElementAt(j);
					}
				}
			}
			int[][] bonusAry=new int[bonusVec.Size()][];
			for (int i = 0; i < bonusAry.Length; i++) {
				bonusAry[i]=(int[])bonusVec.ElementAt(i);
			}
			return bonusAry;
		}

		/// <summary>
		/// ランキングボーナスインデックスを取得
		/// </summary>
		private int GetRankingBonusIndex(int rank) {
			// Example: rank 5 stops at index 2 (5 > 3), giving tier 3. Rank 1 never breaks, which
			// leaves -1 and gives tier 0. Rank 10000 gives 6, which is clamped to 5.
			int ind=0;
			for (ind = RANKING_INDEX.Length - 1; ind >= 0; ind--) {
				if (rank > RANKING_INDEX[ind]) {
					break;
				}
			}
			ind = AppData.Clamp(ind + 1, 0, RANKING_INDEX.Length - 1);
			// Steps down to the nearest better tier that has rows, going no lower than tier 1.
			for (; ind >= 1; ind--) {
				if (rankingBonus_[ind].Length > 0) {
					break;
				}
			}
			return ind;
		}

		/// <summary>
		/// スコアを取得
		/// </summary>
		public long GetScore(long points) {
			// The score is the points value unchanged.
			long score = points;
			return score;
		}

		/// <summary>
		/// ランキングを取得
		/// </summary>
		public int GetRanking(long score, long totalHotels, long topScore) {
			// Beating topScore always gives first place; otherwise the ranking comes from
			// Graph.Easing on totalHotels, topScore and score, with the constants 2 and 80.
			if (topScore < score) {
				return 1;
			}
			return (int)Graph.Easing((long)totalHotels, 2, topScore, score, 80);
		}

		/// <summary>
		/// 起動する
		/// </summary>
		public void Entry() {
			// Entering again counts up reEntryCount_, which makes VotePoints raise later points by
			// 10%.
			if (entry_) {
				reEntryCount_++;
			}
			points_ = 0;
			entry_ = true;
			passageMonth_ = 0;
			votes_ = new Vector();
			// characterVotePoints_ must already be allocated, as NewGame does before it calls
			// Entry.
			for (int i = 0; i < characterVotePoints_.Length; i++) {
				characterVotePoints_[i] = 0;
			}
			buildingVotePoints_ = new Vector();
			// The next publish month wraps into 0–11; for example, month 10 with interval 3 gives
			// (10+3-1+12)%12 = 0.
			apdat_.save_.ints[AppData.SAVEI_NEXT_GUIDEBOOK_MONTH] = (apdat_.save_.ints[AppData.SAVEI_MONTH]
					+ publishInterval_
					- 1 + 12) % 12;
			// Once GetTime reaches 43800, the scheduled month moves one further, with 11 wrapping
			// to 0.
			if (43800 <= apdat_.GetTime()) {
				apdat_.save_.ints[AppData.SAVEI_NEXT_GUIDEBOOK_MONTH]=(apdat_.save_.ints[AppData.SAVEI_NEXT_GUIDEBOOK_MONTH]+1)%12;
			}
		}

		/// <summary>
		/// キャラ別ポイントを投票する
		/// </summary>
		public void VotePoints(int chara, Building visit, int points) {
			// Integer math: on a re-entry, 100 points becomes 110 and then 22 after dividing by 5;
			// without a re-entry it becomes 20.
			if (reEntryCount_ > 0) {
				points = points * (100 + 10) / 100;
			}
			points /= 5;

			// Finds the first vote with fewer points, so a vote equal to an existing one is placed
			// after it and the list stays descending.
			int ind = 0;
			for (int i = 0; i < votes_.Size();) {
				object[] vote=(object[])votes_.ElementAt(i);
				int[] votePoints=(int[])vote[VOTE_INTARY];
				int point = votePoints[VOTEINT_POINT];
				if (point < points) {
					break;
				}
				i++;
				ind++;
			}
			string voteName = visit.name_;
			// A building that has not been renamed gets its model name and a space in front.
			if (!visit.isNameChange_) {
				voteName = visit.GetModel().name_ + " " + voteName;
			}
			// A vote that would land past tenth place is not stored in the list, but it still
			// counts in the totals below.
			if (ind < VOTE_MAX) {
				votes_.InsertElementAt(new object[]{voteName, new int[]{chara, points}}, ind);
				if (votes_.Size() > VOTE_MAX) {
					votes_.RemoveElementAt(votes_.Size() - 1);
				}
			}
			characterVotePoints_[chara] += points;
			
			/**** 投票所の追加を行う ****/
			ind = -1;
			// Building totals match on x, y and the full vote name; if nothing matches, a new
			// entry is appended.
			for(int i=0; i < buildingVotePoints_.Size(); i++)
			{
				object[] voteBuiding = (object[])buildingVotePoints_.ElementAt(i);
				int[] votePointsBuilding = (int[])voteBuiding[BVOTE_INTARY];
				if ((visit.xi_ != votePointsBuilding[BVOTEINT_X])
					|| (visit.yi_ != votePointsBuilding[BVOTEINT_Y])
					|| !((string)voteBuiding[BVOTE_NAME]).Equals(voteName))
				{
				}
				else
				{
					votePointsBuilding[BVOTEINT_POINTS] += points;
					ind=i;
					break;
				}
			}
			if (ind == -1) {
				buildingVotePoints_.AddElement(new object[]{voteName, new int[]{visit.xi_, visit.yi_, points}});
			}
			// points_ is the value that Publish turns into the score.
			points_ += points;
		}
	}
}
