using System.Collections.Generic;

namespace bririlin.unity.util
{
	/// <summary>A growable array of items.</summary>
	public class FastVector<T>
	{
		private readonly List<T> list_ = new List<T>();

		public int Size()
		{
			return list_.Count;
		}

		public T ElementAt(int index)
		{
			return list_[index];
		}

		public void Add(T item)
		{
			list_.Add(item);
		}

		public bool Contains(T item)
		{
			return list_.Contains(item);
		}

		public bool RemoveElement(T item)
		{
			return list_.Remove(item);
		}

		public void RemoveElementAt(int index)
		{
			list_.RemoveAt(index);
		}

		/// <summary>Removes every item and keeps the storage for reuse.</summary>
		public void RemoveAllElementsKeep()
		{
			list_.Clear();
		}
	}

	/// <summary>A growable array of objects.</summary>
	public class FastVector : FastVector<object>
	{
	}
}
