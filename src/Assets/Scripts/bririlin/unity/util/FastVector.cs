using System;

namespace bririlin.unity.util
{
	/// <summary>
	/// 配列を直接公開する軽量な Vector.</summary>
	public class FastVector<T>
	{
		public T[] elementData = new T[10];

		public int elementCount;

		public int Size()
		{
			return elementCount;
		}

		public T ElementAt(int index)
		{
			return elementData[index];
		}

		public T FirstElement()
		{
			return elementData[0];
		}

		public T LastElement()
		{
			return elementData[elementCount - 1];
		}

		public bool Contains(T obj)
		{
			return IndexOf(obj) != -1;
		}

		public void AddElement(T obj)
		{
			if (elementCount == elementData.Length)
			{
				Array.Resize(ref elementData, elementCount * 2);
			}
			elementData[elementCount++] = obj;
		}

		public bool Add(T obj)
		{
			AddElement(obj);
			return true;
		}

		public void InsertElementAt(T obj, int index)
		{
			AddElement(obj);
			Array.Copy(elementData, index, elementData, index + 1, elementCount - 1 - index);
			elementData[index] = obj;
		}

		public void RemoveElementAt(int index)
		{
			elementCount--;
			Array.Copy(elementData, index + 1, elementData, index, elementCount - index);
			elementData[elementCount] = default(T);
		}

		public bool RemoveElement(T obj)
		{
			int index = IndexOf(obj);
			if (index == -1)
			{
				return false;
			}
			RemoveElementAt(index);
			return true;
		}

		public bool Remove(T obj)
		{
			return RemoveElement(obj);
		}

		public void RemoveAllElements()
		{
			Array.Clear(elementData, 0, elementCount);
			elementCount = 0;
		}

		/// <summary>要素の参照を残したまま空にする</summary>
		public void RemoveAllElementsKeep()
		{
			elementCount = 0;
		}

		private int IndexOf(T obj)
		{
			return Array.IndexOf(elementData, obj, 0, elementCount);
		}
	}

	public class FastVector : FastVector<object>
	{
	}
}
