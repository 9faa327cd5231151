/*
 * Holds event definitions and the script format shared by the data classes. A script string is a
 * list of commands separated by '&', and each command is a comma-separated list of integers whose
 * first value is the command id that CheckScript matches. ReadScript turns such a string into a
 * jagged int array, and Search finds an event by id. The TERM_ and SCR_ constants name condition
 * and command kinds, and stringTable_ is one static table shared by every instance.
 */
using bririlin.unity.util;
using main;
using java.lang;
using form;

namespace data {
	public class EventData : BaseData {
		public const int TERM_NG = 0;
		public const int TERM_MONEY = 1;
		public const int TERM_EVENT = 2;
		public const int TERM_YEAR = 3;
		public const int TERM_MONTH = 4;
		public const int TERM_WEEK = 5;
		public const int TERM_HOUR = 6;
		public const int TERM_FIND_ITEM = 7;
		public const int TERM_FIND_CHIP = 8;
		public const int TERM_COVER_POWER = 9;
		public const int TERM_FIND_COMMENT = 10;
		public const int TERM_FINISHED_INVEST = 11;
		public const int TERM_ALL_REPEATER_RANK_TOTAL = 12;
		public const int TERM_REPEATER_RANK_TOTAL = 13;
		public const int TERM_REPEATER_RANK = 14;
		public const int TERM_HOTEL_SCORE = 15;
		public const int TERM_COMMENT_NUM = 16;
		public static int TERM_HOTEL_LEVEL = 17;
		public const int TERM_VISITOR_NUM = 18;
		public const int TERM_FACILITY_USE_NUM = 19;
		public static int TERM_PLAN_FINISH = 20;
		public static int TERM_CHARM = 21;
		public const int TERM_PURCHASE = 22;
		public const int TERM_FIND_CHARACTER = 23;
		public const int TERM_RANKING = 24;
		public const int TERM_CUSTOMER_SLOT = 25;
		public const int TERM_EFFICACY_LEVEL = 26;
		public const int TERM_ITEM_USE_NUM = 27;
		public const int TERM_FIND_GUIDEBOOK = 28;
		public const int TERM_ENTRY = 29;
		public const int TERM_POPULARITY = 30;
		public const int TERM_HOTEL_POPULARITY = 31;
		public const int TERM_VISIT_MONEY = 32;
		public const int TERM_VISIT_SATISFACTION = 33;
		public const int TERM_CHIP_NUM = 34;
		public const int TERM_PROBABILITY = 35;
		public const int TERM_ESTIMATION = 36;
		public const int TERM_SPECIAL = 37;
		public const int SCR_MONEY = 0;
		public const int SCR_EVENT = 1;
		public const int SCR_TALK = 2;
		public const int SCR_NEWS = 3;
		public const int SCR_EVTMSG = 4;
		public const int SCR_DELAY = 5;
		public const int SCR_ITEM = 6;
		public const int SCR_RESEARCH_ITEM = 7;
		public const int SCR_FIND_CHIP = 8;
		public const int SCR_WAIT = 9;
		public const int SCR_FLAG_ON = 10;
		public const int SCR_FLAG_OFF = 11;
		public const int SCR_CUSTOEMR = 12;
		public static int SCR_PLAN = 13;
		public static int SCR_CHARM = 14;
		public const int SCR_SALE = 15;
		public const int SCR_PURCHASE_LOT = 16;
		public const int SCR_HOTELGUIDE_LEVELUP = 17;
		public const int SCR_INVEST = 18;
		public const int SCR_FIND_EFFICACY = 19;
		public const int SCR_EFFICACY_LEVEL = 20;
		public const int SCR_FIND_GUIDEBOOK = 21;
		public const int SCR_ENTRY = 22;
		public const int SCR_POPULARITY = 23;
		public const int SCR_CUSTOMER_MONEY = 24;
		public const int SCR_LODGING_MAX = 25;
		public const int SCR_SAMEDAY_MAX = 26;
		public const int SCR_INCREASE_LODGING = 27;
		public const int SCR_RESERVE_LODGING = 28;
		public const int SCR_BUILD_POWER_UP = 29;
		public const int SCR_ARRIVAL_MAX = 30;
		public const int SCR_ARRIVAL_SPEED = 31;
		public const int SCR_SPECIAL = 32;

		public static int TYPE_SYSTEM = 0;

		public string name_;
		public int type_;
		public int[][] termsScript_;
		public int[][] execsScript_;
		public static string[] stringTable_;

		/// <summary>
		/// Leaves every field at its default so Load can fill it later.
		/// </summary>
		public EventData() {
		}

		public EventData(string src) {
			this.Load(src);
		}
		/// <summary>
		/// Reads five tab-separated fields: id, name, type, terms script and exec script.
		/// </summary>
		public void Load(string src) {
			int idx = 0;
			string[] fields = StringUtil.Split(src, "\t");
			id_ = JInteger.ParseInt(fields[idx++]);
			name_ = fields[idx++];
			type_ = JInteger.ParseInt(fields[idx++]);
			termsScript_ = ReadScript(fields[idx++]);
			execsScript_ = ReadScript(fields[idx++]);
		}
		/// <summary>
		/// Null or empty input gives a zero-length array. Example: "1,500&amp;9,2" gives {{1, 500},
		/// {9, 2}}, and every entry must parse as an integer.
		/// </summary>
		public static int[][] ReadScript(string source) {
			if (source == null || StringEx.Length(source) == 0) {
				return new int[0][];
			}
			string[] array = StringUtil.Split(source, "&");
			int[][] array2 = new int[array.Length][];
			for (int i = 0; i < array.Length; i++) {
				string[] array3 = StringUtil.Split(array[i], ",");
				array2[i] = new int[array3.Length];
				for (int j = 0; j < array3.Length; j++) {
					array2[i][j] = JInteger.ParseInt(array3[j]);
				}
			}
			return array2;
		}
		/// <summary>
		/// True when any command's first value equals scrId; an empty script returns false.
		/// </summary>
		public static bool CheckScript(int[][] script, int scrId) {
			for (int i = 0; i < script.Length; i++) {
				if (script[i][0] == scrId) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// A linear scan that returns the index of the first event with a matching id_, or -1 when
		/// none matches or the array is empty.
		/// </summary>
		public static int Search(EventData[] events, int id) {
			for (int i = 0; i < events.Length; i++) {
				if (events[i].id_ == id) {
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Replaces the shared table with one entry per line; the table stays null until this is
		/// called.
		/// </summary>
		public static void LoadStringTable(string src) {
			stringTable_ = StringUtil.Split(src, "\n");
		}
	}
}
