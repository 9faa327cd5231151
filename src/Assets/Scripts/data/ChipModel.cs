/*
 * Describes one placeable map chip. It combines a fixed definition, parsed from a tab-separated
 * master row, with per-game runtime state such as bonuses, monthly profit, customer affinities,
 * item use counts and discovery status. Load fills the definition and replaces empty or
 * out-of-range values. NewGame resets the runtime state and sizes its arrays from AppData.
 * Serialize and Deserialize write and read that runtime state in one fixed order. For bath-type
 * chips, Deserialize writes into efficacies_, which only NewGame allocates, so NewGame must run
 * before a save is read.
 */
using java.io;
using java.lang;

using main;
using form;
using bririlin.unity.util;

namespace data {
	public class ChipModel : BaseData {
		public static int STATE_UNFINDED = 0;
		public static int STATE_FINDED = 1;
		/// <summary>
		/// Row position given to the constructor, kept apart from id_, which comes from the row's
		/// first field.
		/// </summary>
		public int sort_ = 0;
		public string name_ = "";
		public string tag_ = "";
		public int type_ = 0;
		public int category_ = 0;
		public static int CATEGORY_ENVIRONMENT = 0;
		public static int CATEGORY_WORKSHOP = 1;
		public static int CATEGORY_SIGHTSEEING = 2;
		public int seb_ = 0;
		/// <summary>
		/// Load replaces an empty value with a one-cell grid holding id_.
		/// </summary>
		public int[][] structureTest_;
		public int frame_ = 0;
		public int queueType_ = 0;
		public string namingFormat_ = "";
		public int namingNumType_ = 0;
		/// <summary>
		/// Rows of the chip's layout; the row count and the first row's length feed GetHeightNum
		/// and GetWidthNum, and Load turns an empty value into a one-cell grid holding id_.
		/// </summary>
		public int[][] structure_ = new int[][]{};
		public int[][] placements_ = new int[][]{};
		public int dir_ = 0;
		public int sizeWidth_ = 0;
		public int sizeHeight_ = 0;
		public int depth_ = 0;
		public int[] solidLayers_ = new int[]{};
		public int height_ = 0;
		public int useTime_ = 0;
		/// <summary>
		/// At least 1 after Load.
		/// </summary>
		public int animationInterval_ = 0;
		public int interestType_ = 0;
		/// <summary>
		/// Starting affinity per customer zone, in units of AFFINITY_UNIT; its length also fixes
		/// how many affinity values Serialize writes and Deserialize reads.
		/// </summary>
		public int[] firstCustomerAffinity_ = new int[]{};
		public int[][] awakenInterests_ = new int[][]{};
		public int haveNum_ = 0;
		public string explain_ = "";
		public int cost_ = 0;
		public int price_ = 0;
		public int upkeep_ = 0;
		public int removal_ = 0;
		public int buildWait_ = 0;
		/// <summary>
		/// Each flag is a distinct power of two, so several can be combined in flag_ and tested one
		/// at a time.
		/// </summary>
		public static int FLAG_INIT = 1;
		public static int FLAG_LOWEST = 2;
		public static int FLAG_WALK = 4;
		public static int FLAG_EXPOSURE = 8;
		public static int FLAG_DESTRUCT = 16;
		public static int FLAG_SELECT = 32;
		public static int FLAG_UNIQUE = 64;
		public static int FLAG_MERGE = 128;
		public static int FLAG_CONTINUE = 256;
		public static int FLAG_LIGHT = 512;
		public static int FLAG_BUILDING = 1024;
		public static int FLAG_GROUND = 2048;
		public static int FLAG_DESTRUCT_DUST = 4096;
		public static int FLAG_LAMP = 8192;
		public static int FLAG_INDOOR = 16384;
		public static int FLAG_VISIT = 32768;
		public static int FLAG_ROAD_CHECK = 65536;
		public static int FLAG_BUILD_ENABLE = 131072;
		public static int FLAG_ROAD = 262144;
		public static int FLAG_LODGING_CUSTOMER = 524288;
		public static int FLAG_GARDEN = 1048576;
		public static int TYPE_IN_COUNTER = 1;
		public static int TYPE_BATH = 2;
		public static int TYPE_DINING = 3;
		public static int TYPE_ATM = 4;
		public static int TYPE_GATE = 5;
		public static int TYPE_WALL = 6;
		public static int TYPE_DRINK = 7;
		public static int TYPE_BANQUET_HALL = 8;
		public static int TYPE_ENTRANCE = 9;
		public static int TYPE_BATHHOUSE = 10;
		public static int TYPE_REST_ROOM = 11;
		public static int TYPE_MASSAGE_CHAIR = 12;
		public static int TYPE_OUT_COUNTER = 13;
		public static int TYPE_SHOP = 14;
		public static int TYPE_BATHTUB = 15;
		public static int TYPE_GUEST_ROOM = 0;
		public static int TYPE_BOW_DECK = 17;
		public static int DATA_BATH_CAPACITY = 1;
		public static int DATA_BATH_GENDER = 0;
		public static int DATA_BATHHOUSE_GENDER = 0;
		public static int DATA_ATM_RATIO = 0;
		public int[] data_ = new int[]{};
		public int[] buildGrounds_ = new int[]{};
		public int jointMapChip_ = -1;
		public int parentMapChip_ = -1;
		/// <summary>
		/// Affinity step; AFFINITY_MAX works out to 5 * 10 = 50.
		/// </summary>
		public static int AFFINITY_UNIT = 5;
		public static int AFFINITY_MAX = AFFINITY_UNIT * 10;
		public int[][] removalTermScript_;
		public int earnings_ = 0;
		public int satisfaction_ = 0;
		public int earningsMax_ = 0;
		public int bonusEarnings_ = 0;
		public int bonusSatisfaction_ = 0;
		public int[] moodSeason_ = new int[]{};
		public int[] moodTimeRatio_ = new int[]{};
		public int moodBonus_ = 0;
		/// <summary>
		/// Scaled affinity per customer zone, index-aligned with firstCustomerAffinity_.
		/// </summary>
		public int[] customerZoneAffinity_;
		public int buildCount_ = 0;
		public int useNum_ = 0;
		/// <summary>
		/// One signed byte per entry of AppData's itemData_, so each count holds -128 to 127.
		/// </summary>
		public sbyte[] itemUseNum_;
		/// <summary>
		/// Allocated by NewGame only for bath-type chips, one entry per element of AppData's
		/// efficacyData_.
		/// </summary>
		public int[] efficacies_;
		public int lastMonthProfit_ = 0;
		public int thisMonthProfit_ = 0;
		/// <summary>
		/// Set by ChangeState when the chip becomes found, and cleared by NewGame.
		/// </summary>
		public bool new_ = false;
		public int state_ = STATE_UNFINDED;
		public ChipModel(int no, string src) {
			this.Load(no, src);
		}
		/// <summary>
		/// Reads at least 42 tab-separated fields in this exact order, advancing idx after each
		/// one; a shorter row fails at the array index, and a new column needs its read inserted at
		/// the matching position.
		/// </summary>
		public void Load(int no, string src) {
			this.sort_ = no;
			int idx = 0;
			string[] fields = StringUtil.Split(src, "\t");
			id_ = JInteger.ParseInt(fields[idx++]);
			name_ = fields[idx++];
			tag_ = fields[idx++];
			type_ = JInteger.ParseInt(fields[idx++]);
			category_ = JInteger.ParseInt(fields[idx++]);
			seb_ = JInteger.ParseInt(fields[idx++]);
			structureTest_ = AppData.GetInt2Array(fields[idx++]);
			frame_ = JInteger.ParseInt(fields[idx++]);
			queueType_ = JInteger.ParseInt(fields[idx++]);
			namingFormat_ = fields[idx++];
			namingNumType_ = JInteger.ParseInt(fields[idx++]);
			structure_ = AppData.GetInt2Array(fields[idx++]);
			placements_ = AppData.GetInt2Array(fields[idx++]);
			dir_ = JInteger.ParseInt(fields[idx++]);
			sizeWidth_ = JInteger.ParseInt(fields[idx++]);
			sizeHeight_ = JInteger.ParseInt(fields[idx++]);
			depth_ = JInteger.ParseInt(fields[idx++]);
			solidLayers_ = AppData.GetIntArray(fields[idx++]);
			height_ = JInteger.ParseInt(fields[idx++]);
			useTime_ = JInteger.ParseInt(fields[idx++]);
			animationInterval_ = JInteger.ParseInt(fields[idx++]);
			interestType_ = JInteger.ParseInt(fields[idx++]);
			firstCustomerAffinity_ = AppData.GetIntArray(fields[idx++]);
			awakenInterests_ = AppData.GetInt2Array(fields[idx++]);
			haveNum_ = JInteger.ParseInt(fields[idx++]);
			explain_ = fields[idx++];
			cost_ = JInteger.ParseInt(fields[idx++]);
			price_ = JInteger.ParseInt(fields[idx++]);
			upkeep_ = JInteger.ParseInt(fields[idx++]);
			removal_ = JInteger.ParseInt(fields[idx++]);
			buildWait_ = JInteger.ParseInt(fields[idx++]);
			earnings_ = JInteger.ParseInt(fields[idx++]);
			satisfaction_ = JInteger.ParseInt(fields[idx++]);
			earningsMax_ = JInteger.ParseInt(fields[idx++]);
			moodSeason_ = AppData.GetIntArray(fields[idx++]);
			moodTimeRatio_ = AppData.GetIntArray(fields[idx++]);
			data_ = AppData.GetIntArray(fields[idx++]);
			buildGrounds_ = AppData.GetIntArray(fields[idx++]);
			jointMapChip_ = JInteger.ParseInt(fields[idx++]);
			parentMapChip_ = JInteger.ParseInt(fields[idx++]);
			removalTermScript_ = EventData.ReadScript(fields[idx++]);
			flag_ = JInteger.ParseInt(fields[idx++]);
			// The default one-cell structure keeps structure_[0] valid for CheckStructure,
			// GetWidthNum and GetHeightNum.
			if (structure_.Length == 0) {
				structure_ = new int[][]{new int[]{id_}};
			}
			if (structureTest_.Length == 0) {
				structureTest_ = new int[][]{new int[]{id_}};
			}
			// Adds the remainder against the interval, minus one: useTime_ 10 with interval 4
			// gives 10 + 2 - 1 = 11, and 8 with interval 4 gives 8 + 0 - 1 = 7. The interval > 0
			// test keeps the modulo away from zero.
			if (useTime_ > 1 && animationInterval_ > 0) {
				useTime_ += useTime_ % animationInterval_ - 1;
			}
			// This clamp comes after the adjustment above, so a non-positive loaded interval skips
			// that adjustment and then becomes 1.
			if (animationInterval_ <= 0) {
				animationInterval_ = 1;
			}
			if (frame_ < 0) {
				frame_ = 0;
			}
		}
		/// <summary>
		/// True when the layout has more than one row or its first row has more than one cell.
		/// </summary>
		public bool CheckStructure() {
			return structure_.Length > 1 || structure_[0].Length > 1;
		}
		/// <summary>
		/// Resets runtime state for a new game; AppData's itemData_ and efficacyData_ must already
		/// be loaded because their lengths size the arrays.
		/// </summary>
		public void NewGame() {
			bonusEarnings_ = 0;
			bonusSatisfaction_ = 0;
			buildCount_ = 0;
			lastMonthProfit_ = 0;
			thisMonthProfit_ = 0;
			moodBonus_ = 0;
			new_ = false;
			state_ = STATE_UNFINDED;
			// A chip starts as found when it carries FLAG_INIT or has a positive haveNum_.
			if (Check(FLAG_INIT) || haveNum_ > 0) {
				state_ = STATE_FINDED;
			}
			// Example: firstCustomerAffinity_ {2, 0, 4} becomes {10, 0, 20}.
			customerZoneAffinity_ = new int[firstCustomerAffinity_.Length];
			for (int i = 0; i < customerZoneAffinity_.Length; i++) {
				customerZoneAffinity_[i] = firstCustomerAffinity_[i] * AFFINITY_UNIT;
			}
			AppData inst = AppData.GetInstance();
			itemUseNum_ = new sbyte[inst.itemData_.Length];
			if (type_ == TYPE_BATH) {
				efficacies_ = new int[inst.efficacyData_.Length];
			}
		}
		/// <summary>
		/// Reads fields in the same order Serialize writes them, so any change to one must be
		/// mirrored in the other.
		/// </summary>
		public void Deserialize(InputStream stream) {
			bonusEarnings_ = StreamUtil.ReadInt(stream);
			bonusSatisfaction_ = StreamUtil.ReadInt(stream);
			buildCount_ = StreamUtil.ReadInt(stream);
			useNum_ = StreamUtil.ReadInt(stream);
			state_ = StreamUtil.ReadInt(stream);
			lastMonthProfit_ = StreamUtil.ReadInt(stream);
			thisMonthProfit_ = StreamUtil.ReadInt(stream);
			moodBonus_ = StreamUtil.ReadInt(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			// The affinity count is not in the stream; it comes from the master row, so that row's
			// length must match the one in use when the data was saved.
			customerZoneAffinity_ = new int[firstCustomerAffinity_.Length];
			for (int i = 0; i < customerZoneAffinity_.Length; i++) {
				customerZoneAffinity_[i] = StreamUtil.ReadInt(stream);
			}
			AppData inst = AppData.GetInstance();
			itemUseNum_ = new sbyte[inst.itemData_.Length];
			// A byte count comes before the item counts; copying stops at the smaller of that
			// count and the current item total, and slots past it stay zero.
			int num = (int)StreamUtil.ReadByte(stream);
			for (int i = 0; i < num && i < itemUseNum_.Length; i++) {
				itemUseNum_[i] = StreamUtil.ReadByte(stream);
			}
			// efficacies_ is not allocated here; it must already exist from NewGame.
			if (type_ == TYPE_BATH) {
				num = (int)StreamUtil.ReadByte(stream);
				for (int i = 0; i < num && i < efficacies_.Length; i++) {
					efficacies_[i] = (int)StreamUtil.ReadByte(stream);
				}
			}
		}
		/// <summary>
		/// Layout: eight ints, one boolean, the affinity ints with no count, a byte count followed
		/// by one byte per item, then, for bath chips only, a byte count followed by one byte per
		/// efficacy value.
		/// </summary>
		public void Serialize(OutputStream os) {
			StreamUtil.WriteInt(os, bonusEarnings_);
			StreamUtil.WriteInt(os, bonusSatisfaction_);
			StreamUtil.WriteInt(os, buildCount_);
			StreamUtil.WriteInt(os, useNum_);
			StreamUtil.WriteInt(os, state_);
			StreamUtil.WriteInt(os, lastMonthProfit_);
			StreamUtil.WriteInt(os, thisMonthProfit_);
			StreamUtil.WriteInt(os, moodBonus_);
			StreamUtil.WriteBoolean(os, new_);
			for (int i = 0; i < customerZoneAffinity_.Length; i++) {
				StreamUtil.WriteInt(os, customerZoneAffinity_[i]);
			}
			StreamUtil.WriteByte(os, (sbyte)itemUseNum_.Length);
			for (int i = 0; i < itemUseNum_.Length; i++) {
				StreamUtil.WriteByte(os, itemUseNum_[i]);
			}
			if (type_ == TYPE_BATH) {
				StreamUtil.WriteByte(os, (sbyte)efficacies_.Length);
				for (int i = 0; i < efficacies_.Length; i++) {
					StreamUtil.WriteByte(os, (sbyte)efficacies_[i]);
				}
			}
		}
		/// <summary>
		/// new_ turns on only when the state moves from not found to found; other changes leave it
		/// as it is.
		/// </summary>
		public void ChangeState(int state) {
			if (state_ != STATE_FINDED && state == STATE_FINDED) {
				new_ = true;
			}
			state_ = state;
		}
		/// <summary>
		/// The season comes from the saved month, and its moodSeason_ entry is scaled as a
		/// percentage by moodTimeRatio_[0] in daytime or moodTimeRatio_[1] at night, using integer
		/// division. moodBonus_ is then added. Example: 45 at 50% at night gives 22, and a bonus of
		/// 3 makes 25.
		/// </summary>
		public int GetMood() {
			AppData inst = AppData.GetInstance();
			int i = inst.GetSeason(inst.save_.ints[AppData.SAVEI_MONTH]);
			int n = moodSeason_[i];
			if (!inst.CheckNightTime()) {
				n = n * moodTimeRatio_[0] / 100;
			} else {
				n = n * moodTimeRatio_[1] / 100;
			}
			return n + moodBonus_;
		}
		/// <summary>
		/// Returns the larger of the declared width and the first structure row's length;
		/// sizeWidth_ 1 with a three-cell row gives 3.
		/// </summary>
		public int GetWidthNum() {
			int num = sizeWidth_;
			if (structure_[0].Length > num) {
				num = structure_[0].Length;
			}
			return num;
		}
		/// <summary>
		/// Returns the larger of the declared height and the structure's row count.
		/// </summary>
		public int GetHeightNum() {
			int num = sizeHeight_;
			if (structure_.Length > num) {
				num = structure_.Length;
			}
			return num;
		}
	}
}
