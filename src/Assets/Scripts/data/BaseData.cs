namespace data {
	public class BaseData {
		public int id_;
		public int flag_;
		public bool Check(int flag) {
			return (flag_ & flag) != 0;
		}
	}
}
