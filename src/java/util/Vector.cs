using System;
using System.Collections;
using System.Collections.Generic;

namespace java.util
{
    /// <summary>
    /// A growable list with java.util.Vector's element methods. A bad index throws
    /// IndexOutOfRangeException (Java's ArrayIndexOutOfBoundsException); the first or last element
    /// of an empty vector throws InvalidOperationException (Java's NoSuchElementException).
    /// </summary>
    public class Vector : IEnumerable
    {
        private readonly List<object> list_ = new List<object>();

        /// <summary>
        /// Number of elements.
        /// </summary>
        public int Size()
        {
            return list_.Count;
        }

        /// <summary>
        /// True when <paramref name="index"/> names an element.
        /// </summary>
        public bool CheckLength(int index)
        {
            return 0 <= index && index < list_.Count;
        }

        public object ElementAt(int index)
        {
            Check(index, list_.Count);
            return list_[index];
        }

        public object FirstElement()
        {
            if (list_.Count == 0) throw new InvalidOperationException("Vector is empty");
            return list_[0];
        }

        public object LastElement()
        {
            if (list_.Count == 0) throw new InvalidOperationException("Vector is empty");
            return list_[list_.Count - 1];
        }

        /// <summary>
        /// Appends <paramref name="obj"/>.
        /// </summary>
        public void AddElement(object obj)
        {
            list_.Add(obj);
        }

        /// <summary>
        /// Appends <paramref name="obj"/>; always true.
        /// </summary>
        public bool Add(object obj)
        {
            list_.Add(obj);
            return true;
        }

        /// <summary>
        /// Puts <paramref name="obj"/> at <paramref name="index"/> (0 to Size()), moving the later elements up.
        /// </summary>
        public void InsertElementAt(object obj, int index)
        {
            Check(index, list_.Count + 1);
            list_.Insert(index, obj);
        }

        /// <summary>
        /// Replaces the element at <paramref name="index"/> with <paramref name="obj"/>.
        /// </summary>
        public void SetElementAt(object obj, int index)
        {
            Check(index, list_.Count);
            list_[index] = obj;
        }

        /// <summary>
        /// Removes the element at <paramref name="index"/>, moving the later elements down.
        /// </summary>
        public void RemoveElementAt(int index)
        {
            Check(index, list_.Count);
            list_.RemoveAt(index);
        }

        /// <summary>
        /// Removes the first element equal to <paramref name="obj"/>; false when there is none.
        /// </summary>
        public bool RemoveElement(object obj)
        {
            return list_.Remove(obj);
        }

        public void RemoveAllElements()
        {
            list_.Clear();
        }

        /// <summary>
        /// Index of the first element equal to <paramref name="obj"/>, or -1.
        /// </summary>
        public int IndexOf(object obj)
        {
            return list_.IndexOf(obj);
        }

        public IEnumerator GetEnumerator()
        {
            return list_.GetEnumerator();
        }

        private static void Check(int index, int limit)
        {
            if (index < 0 || limit <= index) {
                throw new IndexOutOfRangeException("Array index out of range: " + index);
            }
        }
    }

    /// <summary>
    /// A vector whose elements are read as <typeparamref name="T"/>; it is also a plain
    /// <see cref="Vector"/>, as Java's generic and raw vectors are one class.
    /// </summary>
    public class Vector<T> : Vector, IEnumerable<T>
    {
        public new T ElementAt(int index)
        {
            return (T) base.ElementAt(index);
        }

        public new T FirstElement()
        {
            return (T) base.FirstElement();
        }

        public new T LastElement()
        {
            return (T) base.LastElement();
        }

        public new IEnumerator<T> GetEnumerator()
        {
            foreach (object o in (Vector) this) {
                yield return (T) o;
            }
        }
    }
}
