/*
 * Holds one customer group's name, age text and season values, read from a tab-separated row; its
 * id is the row number passed in.
 */
using bririlin.unity.util;

namespace data {
	public class CustomerZone : BaseData {
		public string name_;
		public string age_;
		public static int ID_YOUNG_MALE = 0;
		public static int ID_YOUNG_FEMALE = 1;
		public static int ID_MIDDLE_MALE = 2;
		public static int ID_MIDDLE_FEMALE = 3;
		public static int ID_OLD_MALE = 4;
		public static int ID_OLD_FEMALE = 5;
		public static int ID_GROUP = 6;
		/// <summary>
		/// Pairs the male and female zone ids of each age band; the group id stands alone.
		/// </summary>
		public static int[][] GENDER_SEPARATE_LIST = new int[][]{new int[]{ID_YOUNG_MALE, ID_YOUNG_FEMALE}, new int[]{ID_MIDDLE_MALE, ID_MIDDLE_FEMALE}, new int[]{ID_OLD_MALE, ID_OLD_FEMALE}, new int[]{ID_GROUP}};
		public int[] season_;
		public CustomerZone(int no, string src) {
			Load(no, src);
		}
		public void Load(int no, string src) {
			id_ = no;
			int idx = 0;
			string[] fields = StringUtil.Split(src, "\t");
			name_ = fields[idx++];
			age_ = fields[idx++];
			season_ = main.AppData.GetIntArray(fields[idx++]);
		}
	}
}
