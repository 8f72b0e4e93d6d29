/*
 * CollectionItem binds one value to a file path and stores it as XML through XmlUtility: Load
 * replaces the held value with what is on disk, and Save overwrites the file. CollectionManager
 * wraps a Collection and listens to its events, keeping in shadow the last change seen for each
 * item, Added or Removed, so removed items are still remembered after they leave the list.
 * CollectionManagerBase only creates and exposes a collection object and leaves Load and Save to
 * subclasses.
 */
using System;
using System.IO;
using PrivaLio;


namespace sessioninterfaces.Collection
{
    public class CollectionItem<T> : ICollectionItem<T>
    {
        private T _item;
        private string _path = string.Empty;

        public CollectionItem(string path)
        {
            _path = path;
        }
        public CollectionItem(string path, T item)
            : this(path)
        {
            _item = item;
        }

        public virtual void Load()
        {
            // File.ReadAllText throws if the file is missing, whereas Delete below checks for the
            // file first.
            string input = File.ReadAllText(_path);
            _item = XmlUtility.XmlStr2Obj<T>(input);
        }

        public virtual void Save()
        {
            File.WriteAllText(_path, XmlUtility.Obj2XmlStr<T>(_item));
        }

        public void Delete()
        {
            if (File.Exists(_path))
                File.Delete(_path);
        }

        public T Item
        {
            get
            {
                return _item;
            }
        }
    }
    public class CollectionManager<T>
    {
        /// <summary>
        /// Keyed by item equality, so equal items share one entry; a null item throws on any lookup
        /// or assignment here.
        /// </summary>
        protected System.Collections.Generic.Dictionary<T, State> shadow = new System.Collections.Generic.Dictionary<T, State>();
        protected Collection<T> collection = new Collection<T>();

        /// <summary>
        /// Protected, so only subclasses create managers; both handlers are attached once per
        /// instance, here.
        /// </summary>
        protected CollectionManager()
        {
            Collection.AddEvent += (sender, e) =>
            {
                if (!shadow.ContainsKey(e.Element))
                    shadow.Add(e.Element, State.Added);
                else
                    shadow[e.Element] = State.Added;
            };

            Collection.RemoveEvent += OnRemoveEventHandler;
        }
        /// <summary>
        /// Collection to add must not alredy contains element with the same name.
        ///Use Contains to check collection
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            // The AddEvent handler sets this same entry again when collection.Add fires.
            shadow[item] = State.Added;
            collection.Add(item);
        }

        public bool Contains(T item)
        {
            return Collection.Contains(item);
        }
        /// <summary>
        /// Not Colection to Remove must  contains element to remove.
        /// Use Contains to check collection
        /// </summary>
        /// <param name="item"></param>
        public void Remove(T item)
        {
            if (Collection.Contains(item))
            {
                // Even when this check fails, collection.Remove raises RemoveEvent, and the
                // handler then records the absent item as Removed.
                shadow[item] = State.Removed;
            }
            collection.Remove(item);
        }

        public void RemoveAt(int index)
        {
            // Collection[index] throws for a bad index before shadow is touched.
            shadow[Collection[index]] = State.Removed;
            collection.RemoveAt(index);
        }

        public void Clear()
        {
            T item = default(T);
            foreach (T c in collection)
            {
                item = c;
                shadow[item] = State.Removed;
            }
            collection.Clear();
        }
        private void OnRemoveEventHandler(object sender, CollectionChangedEventArgs<T> e)
        {
            if (!shadow.ContainsKey(e.Element))
                shadow.Add(e.Element, State.Removed);
            else
                shadow[e.Element] = State.Removed;

        }

        public Collection<T> Collection
        {
            get
            {
                return collection;
            }
        }
    }
    public abstract class CollectionManagerBase<TClass, TCollection> where TCollection : new()
    {
        TCollection _collection = new TCollection();

        protected CollectionManagerBase()
        {
        }
        public TCollection Collection
        {
            get { return _collection; }
        }
        public abstract void Load();
        public abstract void Save();

    }


}
