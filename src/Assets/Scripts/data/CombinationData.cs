/*
 * Describes a combination of facility chips and surrounding facilities, with an affinity array,
 * explanation text and a discovery state. That state is saved as one byte plus the new_ flag.
 */
using java.io;
using java.lang;

using main;
using form;
using bririlin.unity.util;

namespace data {
	public class CombinationData : BaseData {
		public static int FLAG_MUTUAL = 1;
		public int[] facilities_ = new int[]{};
		public int[] aroundFacility_ = new int[]{};
		public int[] affinity_;
		public string explain_ = "";
		public static int STATE_UNFINDED = 0;
		public static int STATE_FINDED = 1;
		public int state_ = STATE_UNFINDED;
		public bool new_ = false;
		/// <summary>
		/// id_ comes from the caller, not from the row; the row holds five fields in a fixed order.
		/// </summary>
		public CombinationData(int id, string src) {
			id_ = id;
			this.Load(src);
		}
		public void Load(string src) {
			int idx = 0;
			string[] fields = StringUtil.Split(src, "\t");
			facilities_ = AppData.GetIntArray(fields[idx++]);
			aroundFacility_ = AppData.GetIntArray(fields[idx++]);
			affinity_ = AppData.GetIntArray(fields[idx++]);
			explain_ = fields[idx++];
			flag_ = JInteger.ParseInt(fields[idx++]);
		}
		public void NewGame() {
			new_ = false;
			ChangeState(STATE_UNFINDED);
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
		/// With exactly one facility id, returns that chip model's name; otherwise returns a fixed
		/// localised label.
		/// </summary>
		public string GetFacilityName() {
			AppData inst = AppData.GetInstance();
			if (facilities_.Length == 1) {
				return inst.chipModels_[facilities_[0]].name_;
			}
			return MyFormBase.LT("客室");
		}
		/// <summary>
		/// FLAG_MUTUAL selects a fixed phrase; otherwise the facility name is formatted into a
		/// phrase.
		/// </summary>
		public string GetEffectRange() {
			if (Check(FLAG_MUTUAL)) {
				return MyFormBase.LT("お互いに");
			}
			return MyFormBase.LT("<0>側の", GetFacilityName());
		}
		/// <summary>
		/// Sets state_ only; unlike ChipModel, this ChangeState never touches new_.
		/// </summary>
		public void ChangeState(int state) {
			AppData inst = AppData.GetInstance();
			state_ = state;
		}
	}
}
