// Stand-in for UnityWeld (UnityWeld.Binding): ObservableList<T>, ToObservableList and the collection-changed event arguments.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityWeld.Binding
{
    /// <summary>
    /// Arguments of a collection change. Add and Remove carry the items and the index they were
    /// added at or removed from; Reset (after Clear) carries the removed items as OldItems.
    /// </summary>
    public class NotifyCollectionChangedEventArgs : EventArgs
    {
        public NotifyCollectionChangedAction Action { get; }
        public IList NewItems { get; }
        public IList OldItems { get; }
        public int NewStartingIndex { get; }
        public int OldStartingIndex { get; }

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems, int newStartingIndex, IList oldItems, int oldStartingIndex)
        {
            Action = action;
            NewItems = newItems;
            NewStartingIndex = newStartingIndex;
            OldItems = oldItems;
            OldStartingIndex = oldStartingIndex;
        }
    }

    /// <summary>A list that raises CollectionChanged on every change.</summary>
    public class ObservableList<T> : IList<T>, IList, INotifyCollectionChanged
    {
        private readonly List<T> _items = new List<T>();

        public event EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged;

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get => _items[index];
            set
            {
                // The fork has no Replace action: a replacement is a Remove then an Add at the same index.
                var old = _items[index];
                _items[index] = value;
                Raise(NotifyCollectionChangedAction.Remove, null, -1, new List<T> { old }, index);
                Raise(NotifyCollectionChangedAction.Add, new List<T> { value }, index, null, -1);
            }
        }

        public void Add(T item)
        {
            Insert(_items.Count, item);
        }

        public void Insert(int index, T item)
        {
            _items.Insert(index, item);
            Raise(NotifyCollectionChangedAction.Add, new List<T> { item }, index, null, -1);
        }

        public bool Remove(T item)
        {
            var index = _items.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            var old = _items[index];
            _items.RemoveAt(index);
            Raise(NotifyCollectionChangedAction.Remove, null, -1, new List<T> { old }, index);
        }

        public void Clear()
        {
            var old = _items.ToArray();
            _items.Clear();
            Raise(NotifyCollectionChangedAction.Reset, null, -1, old, 0);
        }

        public int IndexOf(T item) => _items.IndexOf(item);

        public bool Contains(T item) => _items.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

        private void Raise(NotifyCollectionChangedAction action, IList newItems, int newIndex, IList oldItems, int oldIndex)
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, newItems, newIndex, oldItems, oldIndex));
        }

        // Non-generic IList, so that bindings can look items up by index without knowing T.
        object IList.this[int index] { get => this[index]; set => this[index] = (T)value; }
        bool IList.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        int IList.Add(object value) { Add((T)value); return Count - 1; }
        bool IList.Contains(object value) => value is T t && Contains(t);
        int IList.IndexOf(object value) => value is T t ? IndexOf(t) : -1;
        void IList.Insert(int index, object value) => Insert(index, (T)value);
        void IList.Remove(object value) { if (value is T t) Remove(t); }
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
    }

    public static class ObservableListExtensions
    {
        /// <summary>A new ObservableList holding the items in their order.</summary>
        public static ObservableList<T> ToObservableList<T>(this IEnumerable<T> items)
        {
            var list = new ObservableList<T>();
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }
    }
}
