using System.Collections.Generic;

namespace ext.util
{
	/// <summary>A growable array that keeps its storage when cleared.</summary>
	public class CacheArray<T>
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

		/// <summary>The first item; the array must not be empty.</summary>
		public T FirstElement()
		{
			return list_[0];
		}

		public void AddElement(T item)
		{
			list_.Add(item);
		}

		public void InsertElementAt(T item, int index)
		{
			list_.Insert(index, item);
		}

		public void RemoveElementAt(int index)
		{
			list_.RemoveAt(index);
		}

		public void RemoveAllElements()
		{
			list_.Clear();
		}
	}
}
