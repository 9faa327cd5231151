using java.lang;

using bririlin.unity.util;

namespace data {
	public class CategoryData : BaseData {
		/// 販売する
		public static int FLAG_SALE = 1;
		public static int ID_ITEM = 0;
		public static int ID_BUILD = 1;
		public CategoryData(int no, string src) {
			string[] fields = StringUtil.Split(src, "\t");
			id_ = JInteger.ParseInt(fields[0]);
			flag_ = JInteger.ParseInt(fields[1]);
		}
	}
}
