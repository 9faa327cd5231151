/*
 * Holds one investment entry's table row and its per-game progress. Load parses a tab-separated
 * row, and NewGame resets progress, copying the first develop time limit into developTimeMax_.
 * Serialize and Deserialize save and restore the six progress fields in one fixed order, and
 * ChangeState sets the state and decides when the entry is marked as new.
 */
using System;

using bririlin.unity.util;
using java.io;
using java.lang;

using game;

/// <summary>
/// 出資データ
/// </summary>
namespace data {
	public class InvestData : BaseData {
		/// 状態：未発見
		public static int STATE_UNFINDED = 0;
		/// 状態：発見
		public static int STATE_FINDED = 1;
		/// 状態：開発中
		public static int STATE_DEVELOP = 2;
		/// 状態：完成
		public static int STATE_COMPLETE = 3;
		/// 状態：実行
		public static int STATE_EXECUTE = 4;

		/// タイプ：一般
		public static int TYPE_NORMAL = 0;
		/// タイプ：招待状
		public static int TYPE_INVITE = 1;

		/// 招待タイプ：個人招待
		public static int INVITETYPE_INDIVIDUAL = 0;
		/// 招待タイプ：募集集団
		public static int INVITETYPE_RECORDING = 1;

		/// 更新方法：更新無し
		public static int UPDATE_NONE = 0;
		/// 更新方法：毎回更新
		public static int UPDATE_EVERY = 1;
		/// 更新方法：3ヶ月ごと
		public static int UPDATE_3MONTH = 2;

		public string name_;
		public int icon_;
		public int type_;
		public int inviteType_;
		public int cost_;
		public int firstDevelopTimeMax_;
		public int finishTime_;
		public int updateInterval_;
		public int reAppearInterval_;
		public int reAppearCountMax_;
		public int[][] termsScript_;
		public int[][] findScript_;
		public int[][] investScript_;
		public int[][] finishScript_;
		public int inviteChara_;
		public int[][] successScript_;
		public int[][] failureScript_;
		public int client_;
		public string explain_;

		public int developTimeMax_;
		public int developTime_;
		public int reAppearTime_;
		public int reAppearCount_;
		
		public int state_;
		public bool new_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public InvestData(int no, string src) {
			Load(no, src);
		}

		/// <summary>
		/// データのロード
		/// </summary>
		public void Load(int no, string src) {
			// Reads follow the row's column order, with the flags in the last column.
			id_ = no;
			int cnt=0;
			string[] fields = StringUtil.Split(src, "\t");
			name_ = fields[cnt++];
			icon_ = JInteger.ParseInt(fields[cnt++]);
			type_ = JInteger.ParseInt(fields[cnt++]);
			inviteType_ = JInteger.ParseInt(fields[cnt++]);
			cost_ = JInteger.ParseInt(fields[cnt++]);
			// The column is given in days and stored in seconds; for example, 3 days becomes
			// 259200.
			firstDevelopTimeMax_ = JInteger.ParseInt(fields[cnt++]) * 86400;
			finishTime_ = JInteger.ParseInt(fields[cnt++]);
			updateInterval_ = JInteger.ParseInt(fields[cnt++]);
			reAppearInterval_ = JInteger.ParseInt(fields[cnt++]);
			reAppearCountMax_ = JInteger.ParseInt(fields[cnt++]);
			termsScript_ = EventData.ReadScript(fields[cnt++]);
			findScript_ = EventData.ReadScript(fields[cnt++]);
			investScript_ = EventData.ReadScript(fields[cnt++]);
			finishScript_ = EventData.ReadScript(fields[cnt++]);
			inviteChara_ = JInteger.ParseInt(fields[cnt++]);
			successScript_ = EventData.ReadScript(fields[cnt++]);
			failureScript_ = EventData.ReadScript(fields[cnt++]);
			client_ = JInteger.ParseInt(fields[cnt++]);
			explain_ = fields[cnt++];
			flag_ = JInteger.ParseInt(fields[cnt++]);

			developTime_ = 0;
		}

		/// <summary>
		/// ゲーム開始
		/// </summary>
		public void NewGame() {
			state_ = STATE_UNFINDED;
			new_ = false;
			// The max develop time starts from the table value; after that it is saved and
			// restored with the other progress fields.
			developTimeMax_ = firstDevelopTimeMax_;
			developTime_ = 0;
			reAppearTime_ = 0;
			reAppearCount_ = 0;
		}

		/// <summary>
		/// 復元
		/// </summary>
		public void Deserialize(InputStream stream) {
			// Order and widths must match Serialize: state as a byte, then the new flag, then four
			// ints.
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			developTimeMax_ = StreamUtil.ReadInt(stream);
			developTime_ = StreamUtil.ReadInt(stream);
			reAppearTime_ = StreamUtil.ReadInt(stream);
			reAppearCount_ = StreamUtil.ReadInt(stream);
		}

		/// <summary>
		/// 保存
		/// </summary>
		public void Serialize(OutputStream os) {
			StreamUtil.WriteByte(os, (byte)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteInt(os, developTimeMax_);
			StreamUtil.WriteInt(os, developTime_);
			StreamUtil.WriteInt(os, reAppearTime_);
			StreamUtil.WriteInt(os, reAppearCount_);
		}

		/// <summary>
		/// 状態変更
		/// </summary>
		public void ChangeState(int state) {
			// Marks the entry as new only when it enters FINDED from another state and
			// reAppearCount_ is still 0.
			if (state_ != STATE_FINDED && state == STATE_FINDED && reAppearCount_ == 0) {	// タクシー？でメモが挿入されない問題対策
				new_ = true;
			}
			state_ = state;
		}
	}
}
