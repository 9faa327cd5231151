using System.Collections.Generic;

namespace java.util
{
	public class Vector<T>
	{
		protected List<T> list_ = new List<T>();

		public int Size()
		{
			return list_.Count;
		}

		public bool IsEmpty()
		{
			return list_.Count == 0;
		}

		public T ElementAt(int index)
		{
			return list_[index];
		}

		public T FirstElement()
		{
			return list_[0];
		}

		public T LastElement()
		{
			return list_[list_.Count - 1];
		}

		public int IndexOf(T obj)
		{
			return list_.IndexOf(obj);
		}

		public bool Contains(T obj)
		{
			return list_.Contains(obj);
		}

		public void AddElement(T obj)
		{
			list_.Add(obj);
		}

		public bool Add(T obj)
		{
			list_.Add(obj);
			return true;
		}

		public void InsertElementAt(T obj, int index)
		{
			list_.Insert(index, obj);
		}

		public void SetElementAt(T obj, int index)
		{
			list_[index] = obj;
		}

		public void RemoveElementAt(int index)
		{
			list_.RemoveAt(index);
		}

		public bool RemoveElement(T obj)
		{
			return list_.Remove(obj);
		}

		public void RemoveAllElements()
		{
			list_.Clear();
		}

		public void Clear()
		{
			list_.Clear();
		}

		public List<T>.Enumerator GetEnumerator()
		{
			return list_.GetEnumerator();
		}
	}

	public class Vector : Vector<object>, IVector
	{
		List<object> IVector.List
		{
			get { return list_; }
		}
	}
}
