using System;

namespace java.util
{
	public static class JTool
	{
		public static T MakeArray<T>(params int[] lengths)
		{
			return (T)(object)MakeArray(typeof(T), lengths, 0);
		}

		private static Array MakeArray(Type type, int[] lengths, int dim)
		{
			Type elem = type.GetElementType();
			Array array = Array.CreateInstance(elem, lengths[dim]);
			if (dim + 1 < lengths.Length)
			{
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(MakeArray(elem, lengths, dim + 1), i);
				}
			}
			return array;
		}
	}
}
