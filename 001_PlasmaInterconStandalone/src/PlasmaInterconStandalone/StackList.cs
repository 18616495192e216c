/*
 * Keeps a List in last-in, first-out order that also allows indexed reads, writes and removal.
 * Push adds at the end and Pop takes from the end. Pop returns default(T) instead of throwing on
 * an empty list, so a null or zero result can also mean the stack was empty.
 */
using System.Collections;
using System.Collections.Generic;

namespace PlasmaInterconStandalone
{

    internal class StackList<T> : IEnumerable
    {
        private List<T> items = new List<T>();

        public void Push(T item)
        {
            items.Add(item);
        }

        public T Pop()
        {
            if(items.Count > 0)
            {
                T item = items[items.Count - 1];
                items.RemoveAt(items.Count - 1);
                return item;
            }

            return default(T);
        }

        /// <summary>
        /// An out-of-range position is swallowed by the empty catch, and the list is left
        /// unchanged.
        /// </summary>
        public void Remove(int itemAtPosition)
        {
            try
            {
                items.RemoveAt(itemAtPosition);
            }
            catch
            {

            }
        }

        /// <summary>
        /// The non-generic enumerator yields items from the bottom of the stack to the top.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
