using System;

namespace bririlin.unity.util
{
	public class ArrayUtil
	{
		private ArrayUtil()
		{
		}

		/// <summary>長さ length の配列に要素を移した配列</summary>
		public static T[] Expand<T>(T[] array, int length)
		{
			Array.Resize(ref array, length);
			return array;
		}

		public static void QuickSort<T>(T[] array, Comparison<T> comparison)
		{
			Array.Sort(array, comparison);
		}
	}
}
