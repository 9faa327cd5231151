/*
 * Abstract base for values that subclasses turn into a byte array or a Property. It defines five
 * type codes, 0 to 4, and maps each code to a three-letter tag.
 */
namespace bririlin.unity.util
{
	public abstract class PropertyBase
	{
		public const int TYPE_PRO = 0;

		public const int TYPE_INT = 1;

		public const int TYPE_LNG = 2;

		public const int TYPE_STR = 3;

		public const int TYPE_BIN = 4;

		private const int TYPE_END = 5;

		public byte[][] bins;

		public abstract byte[] ToByteArray();

		public abstract Property ToProperty();

		public int GetTypeNum()
		{
			// Returns the number of type codes, which equals TYPE_END.
			return 5;
		}

		public string GetTypeTag(int type)
		{
			switch (type)
			{
			case 0:
				return "pro";
			case 1:
				return "int";
			case 2:
				return "lng";
			case 3:
				return "str";
			case 4:
				return "bin";
			// Codes outside 0 to 4, including TYPE_END, have no tag and give null.
			default:
				return null;
			}
		}
	}
}
