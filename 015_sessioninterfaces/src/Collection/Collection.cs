/*
 * A list wrapper that raises AddEvent and RemoveEvent as items go in and out, so a listener can
 * track changes without wrapping every call. ICollectionItem declares the Save and Load pair that
 * persistent items implement. Each event carries the affected item in CollectionChangedEventArgs.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace sessioninterfaces.Collection
{
    public interface ICollectionItem<T>
    {
        void Save();
        void Load();
    }

    public class Collection<T> : ICollection<T>
    {
        private List<T> _innerList = new List<T>();
        /// <summary>
        /// The event fires after the item is in the list, so handlers already see it through Count
        /// and Contains.
        /// </summary>
        public void Add(T item)
        {
            _innerList.Add(item);
            OnAddEvent(new CollectionChangedEventArgs<T>(item));
        }

        /// <summary>
        /// Each item goes through Add, so AddEvent fires once per item, in enumeration order.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        public bool Contains(T item)
        {
            return _innerList.Contains(item);
        }

        /// <summary>
        /// RemoveEvent fires even when the item was not in the list and nothing was removed.
        /// </summary>
        public void Remove(T item)
        {
            _innerList.Remove(item);
            OnRemoveEvent(new CollectionChangedEventArgs<T>(item));
        }

        /// <summary>
        /// The item is read first so the event can still report it; an index out of range throws
        /// before anything changes.
        /// </summary>
        public void RemoveAt(int index)
        {
            T tmp = _innerList[index];
            _innerList.RemoveAt(index);
            OnRemoveEvent(new CollectionChangedEventArgs<T>(tmp));
        }

        /// <summary>
        /// Events fire for every item while they are still in the list, and the list is emptied
        /// only afterwards.
        /// </summary>
        public void Clear()
        {
            T element = default(T);
            foreach (T item in _innerList)
            {
                element = item;
                OnRemoveEvent(new CollectionChangedEventArgs<T>(element));
            }
            _innerList.Clear();
        }

        public T this[int index]
        {
            get
            {
                return _innerList[index];
            }
            set
            {
                _innerList[index] = value;
            }
        }

        public event EventHandler<CollectionChangedEventArgs<T>> AddEvent;
        public event EventHandler<CollectionChangedEventArgs<T>> RemoveEvent;
        protected void OnAddEvent(CollectionChangedEventArgs<T> e)
        {
            if (AddEvent != null)
                AddEvent(this, e);
        }
        protected void OnRemoveEvent(CollectionChangedEventArgs<T> e)
        {
            if (RemoveEvent != null)
                RemoveEvent(this, e);
        }
        #region ICollection<T> Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        /// <summary>
        /// Any caller that copies through ICollection&lt;T&gt;.CopyTo gets an exception.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            throw new Exception("CopyTo is not supported.");
        }

        public int Count
        {
            get
            {
                return _innerList.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reached only through an ICollection&lt;T&gt; reference; unlike the public Remove, it
        /// raises no RemoveEvent and reports whether the item was found.
        /// </summary>
        bool ICollection<T>.Remove(T item)
        {
            return _innerList.Remove(item);
        }
        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion
    }



    public class CollectionChangedEventArgs<T> : EventArgs
    {
        private T _element;
        public CollectionChangedEventArgs(T element)
        {
            _element = element;
        }

        public T Element
        {
            get
            {
                return _element;
            }
        }
    }
}
