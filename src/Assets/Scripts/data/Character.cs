using java.io;
using java.lang;

using main;
using bririlin.unity.util;

namespace data {
	public class Character : BaseData {
		public static int FLAG_CUSTOMER = 1;
		public static int FLAG_SPECIAL = 2;
		public static int FLAG_INIT_SLOT = 4;
		public static int FLAG_INIT_CUSTOMER = 8;
		public static int STATE_UNFINDED = 0;
		public static int STATE_FINDED = 1;
		public static int GENDER_MALE = 0;
		public static int AGE_YOUNG = 0;
		public static int AGE_MIDDLE = 1;
		public static int PHYSIQUE_CHILD = 1;
		public static int PHYSIQUE_OLD = 2;
		public static int POPULARITY_MAX = 100;
		public static int VISITOREVENT_LODGING = 0;
		public static string[] VISITOREVENTSTR = {"優先予約"};
		/// 月ごとの客の需要（%）
		public static int[] DEMAND_RATIO = {80, 90, 110, 100, 120, 90, 100, 130, 100, 110, 100, 120};
		/// 客が興味を持つ施設（モデルID）
		public static int[] interestsFacilitys_ = {AppData.CHIP_BATH_MALE, AppData.CHIP_BATH_FEMALE, AppData.CHIP_LBATH_MALE, AppData.CHIP_LBATH_FEMALE, AppData.CHIP_BATHHOUSE_MALE, AppData.CHIP_BATHHOUSE_FEMALE, AppData.CHIP_LBATHHOUSE_MALE, AppData.CHIP_LBATHHOUSE_FEMALE, AppData.CHIP_ESTHE_ROOM, AppData.CHIP_READING, AppData.CHIP_PINGPONG_R, AppData.CHIP_PINBALL, AppData.CHIP_BAR, AppData.CHIP_FORTUNE, AppData.CHIP_KARAOKE, AppData.CHIP_SHOP_REGI};
		public static int[] modelToInterestTable_;
		public string name_;
		public int gender_;
		public int age_;
		public int customerZone_;
		public int income_;
		public int physique_;
		public int height_;
		public int head_;
		public int body1_;
		public int body2_;
		public int body3_;
		public int talk_;
		public int firstMoney_;
		public int[] moneyRaise_;
		public int firstPopularity_;
		public int claimLevel_;
		public int satisfactionMax_;
		public int[] group_;
		public int[] guideVotingRatio_;
		public int visitorEventType_;
		public int[] interests_;
		public int[][] specialExecScript_;
		public int state_;
		public bool new_;
		public int money_;
		public int popularity_;
		public int popularityUpCount_;
		public int estimation_;
		public int lodgingCount_;
		public Character(int no, string src) {
			int idx = 0;
			string[] fields = StringUtil.Split(src, "\t");
			id_ = JInteger.ParseInt(fields[idx++]);
			name_ = fields[idx++];
			gender_ = JInteger.ParseInt(fields[idx++]);
			age_ = JInteger.ParseInt(fields[idx++]);
			customerZone_ = JInteger.ParseInt(fields[idx++]);
			income_ = JInteger.ParseInt(fields[idx++]);
			physique_ = JInteger.ParseInt(fields[idx++]);
			height_ = JInteger.ParseInt(fields[idx++]);
			head_ = JInteger.ParseInt(fields[idx++]);
			body1_ = JInteger.ParseInt(fields[idx++]);
			body2_ = JInteger.ParseInt(fields[idx++]);
			body3_ = JInteger.ParseInt(fields[idx++]);
			talk_ = JInteger.ParseInt(fields[idx++]);
			firstMoney_ = JInteger.ParseInt(fields[idx++]);
			moneyRaise_ = AppData.GetIntArray(fields[idx++]);
			firstPopularity_ = JInteger.ParseInt(fields[idx++]);
			claimLevel_ = JInteger.ParseInt(fields[idx++]);
			satisfactionMax_ = JInteger.ParseInt(fields[idx++]);
			group_ = AppData.GetIntArray(fields[idx++]);
			guideVotingRatio_ = AppData.GetIntArray(fields[idx++]);
			visitorEventType_ = JInteger.ParseInt(fields[idx++]);
			interests_ = AppData.GetIntArray(fields[idx++]);
			specialExecScript_ = EventData.ReadScript(fields[idx++]);
			flag_ = JInteger.ParseInt(fields[idx++]);
			NewGame();
		}
		public bool CheckNormalCustomer() {
			return Check(FLAG_CUSTOMER) && !Check(FLAG_SPECIAL);
		}
		public bool CheckGroupCustomer() {
			return group_.Length > 0;
		}
		/// 評価の最大値（人気が上がるごとに増える）
		public int GetEstimationMax() {
			return 4 + popularityUpCount_ * 2;
		}
		public int GetSatisfactionMax() {
			return satisfactionMax_;
		}
		public void NewGame() {
			state_ = STATE_UNFINDED;
			new_ = false;
			money_ = firstMoney_;
			popularity_ = firstPopularity_;
			popularityUpCount_ = 0;
			estimation_ = 0;
			lodgingCount_ = 0;
		}
		public void ChangeState(int state) {
			if (state_ == STATE_UNFINDED && state == STATE_FINDED) {
				new_ = true;
			}
			state_ = state;
		}
		public void Deserialize(InputStream stream) {
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			money_ = StreamUtil.ReadInt(stream);
			popularity_ = StreamUtil.ReadInt(stream);
			popularityUpCount_ = StreamUtil.ReadInt(stream);
			estimation_ = StreamUtil.ReadInt(stream);
			lodgingCount_ = StreamUtil.ReadInt(stream);
		}
		public void Serialize(OutputStream os) {
			StreamUtil.WriteByte(os, (byte)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteInt(os, money_);
			StreamUtil.WriteInt(os, popularity_);
			StreamUtil.WriteInt(os, popularityUpCount_);
			StreamUtil.WriteInt(os, estimation_);
			StreamUtil.WriteInt(os, lodgingCount_);
		}
	}
}
