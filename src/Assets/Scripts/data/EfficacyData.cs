/*
 * Describes an efficacy parsed from an eight-field tab-separated row. Its found state is stored by
 * Serialize and Deserialize as one byte plus the new_ flag.
 */
using java.io;
using java.lang;

using main;
using form;
using bririlin.unity.util;

namespace data {
	public class EfficacyData : BaseData {
		public static int FLAG_INIT = 1;
		public static int FLAG_RANK = 2;
		public static int FLAG_AROUND_FIND = 4;
		public static int RANK_MAX = 3;
		public string name_;
		public int icon_;
		public int[][] functions_;
		public int[][] findScript_;
		public int[][] around_;
		public string explain_ = "";
		public int[][] selectScript_;
		public static int STATE_UNFINDED = 0;
		public static int STATE_FINDED = 1;
		public int state_ = STATE_UNFINDED;
		public bool new_ = false;
		public EfficacyData(int id, string src) {
			id_ = id;
			this.Load(src);
		}
		public void Load(string src) {
			int idx = 0;
			string[] fields = StringUtil.Split(src, "\t");
			name_ = fields[idx++];
			icon_ = JInteger.ParseInt(fields[idx++]);
			functions_ = AppData.GetInt2Array(fields[idx++]);
			findScript_ = EventData.ReadScript(fields[idx++]);
			around_ = AppData.GetInt2Array(fields[idx++]);
			explain_ = fields[idx++];
			selectScript_ = EventData.ReadScript(fields[idx++]);
			flag_ = JInteger.ParseInt(fields[idx++]);
		}
		/// <summary>
		/// Forcing the unfound state first gives an init-flagged efficacy a fresh unfound-to-found
		/// transition, so ChangeState can run its find script when a save exists.
		/// </summary>
		public void NewGame() {
			new_ = false;
			ChangeState(STATE_UNFINDED);
			if (Check(FLAG_INIT)) {
				ChangeState(STATE_FINDED);
			}
		}
		public void Deserialize(InputStream stream) {
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
		}
		public void Serialize(OutputStream os) {
			StreamUtil.WriteByte(os, (byte)state_);
			StreamUtil.WriteBoolean(os, new_);
		}
		/// <summary>
		/// findScript_ runs only on the move from unfound to found, and only when a save exists; it
		/// receives the player's saved name and this efficacy's name, joined by a tab.
		/// </summary>
		public void ChangeState(int state) {
			AppData inst = AppData.GetInstance();
			if (state_ == STATE_UNFINDED && state == STATE_FINDED && inst.save_ != null) {
				inst.ExecuteScript(findScript_, true, inst.save_.strs[AppData.SAVES_NAME] + "\t" + name_, (int[])null, 0);
			}
			state_ = state;
		}
	}
}
