/*
 * Keeps a bounded list of items that can be written to a temporary file, cleared from memory and
 * later read back. SwapToFile writes the items with a shared BinaryFormatter and empties the list;
 * Count then reports the saved count, and RestoreFromFile reads the items back. Custom
 * serialization stores the page size, state and items. The temp file is deleted on Clear, Dispose
 * or finalization.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace PrivaLio
{
    [Serializable]
    internal sealed class ArrayPage : ArrayList, ISerializable, IDisposable
    {
        #region private fields
        private static BinaryFormatter _Formatter = new BinaryFormatter();

        PageState _PageState;
        int _PageSize;
        string _FileName;
        int _Count;
        #endregion

        #region  constructors
        public ArrayPage(int pageSize)
        {
            _PageSize = pageSize;
            // GetTempFileName creates the empty file at once, so each page owns a temp file from
            // construction on.
            _FileName = Path.GetTempFileName();
        }
        #endregion

        #region Public Interface
        public override int Add(object item)
        {
            // With pageSize 3 and three items, adding a fourth checks 4 > 3 and throws. The third
            // add passes because 3 > 3 is false.
            if (Count + 1 > _PageSize)
                throw new Exception(string.Format(ResourceLookup.GetResourceString(631241379), Count + 1, _PageSize));
            else
                return base.Add(item);
        }

        public void SwapToFile()
        {
            using (var FileStream = new FileStream(_FileName, FileMode.Create))
            {
                // Copying into a plain ArrayList stores just the items. _Count is taken before
                // base.Clear empties the list.
                ArrayList arr = new ArrayList();
                arr.AddRange(this);
                _Formatter.Serialize(FileStream, arr);
            }
            _Count = this.Count;
            _PageState = PageState.Saved;
            base.Clear();
        }

        public void RestoreFromFile()
        {
            if (_PageState == PageState.Saved)
            {
                using (var FileStream = new FileStream(_FileName, FileMode.Open))
                {
                    // The file's items are appended to whatever is already in memory, and the file
                    // itself stays on disk.
                    AddRange((ArrayList)_Formatter.Deserialize(FileStream));
                    _PageState = PageState.InMemory;
                }
            }
        }
        #endregion

        #region properties
        public override int Count
        {
            get
            {
                return _PageState == PageState.InMemory ? base.Count : _Count;
            }
        }

        public PageState GetPageState()
        {
            return _PageState;
        }
        public void SetPageState(PageState state)
        {
            this._PageState = state;
        }
        #endregion
        #region overriden methods
        public override void Clear()
        {
            base.Clear(); _PageState = PageState.InMemory; _Count = 0; Dispose();
        }
        #endregion

        #region ISerializable Members
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            PageState pageState = this.GetPageState();
            // Items must be in memory to be copied, so a saved page is restored here and swapped
            // back out below. This leaves the page in the state it started in.
            if (this.GetPageState() == PageState.Saved)
                this.RestoreFromFile();
            ArrayList items = new ArrayList(this);
            // These three resource keys must match the ones read in the deserialization
            // constructor.
            info.AddValue(ResourceLookup.GetResourceString(631241465), _PageSize);
            info.AddValue(ResourceLookup.GetResourceString(631241358), pageState);
            info.AddValue(ResourceLookup.GetResourceString(631241362), items);
            if (pageState == PageState.Saved)
                this.SwapToFile();
        }
        public ArrayPage(SerializationInfo info, StreamingContext context)
            : this(info.GetInt32(ResourceLookup.GetResourceString(631241465)))
        {
            // This local holds the serialized state; the field changes only through SwapToFile
            // below.
            PageState _PageState = (PageState)info.GetValue(ResourceLookup.GetResourceString(631241358), typeof(PageState));
            ArrayList data = (ArrayList)info.GetValue(ResourceLookup.GetResourceString(631241362), typeof(ArrayList));
            this.AddRange(data);
            if (_PageState == PageState.Saved)
                this.SwapToFile();
        }
        #endregion
        #region IDisposable Members
        public void Dispose()
        {
            if (!string.IsNullOrEmpty(_FileName) && File.Exists(_FileName))
                File.Delete(_FileName);
        }
        #endregion

        #region destructors
        ~ArrayPage()
        {
            Dispose();
        }
        #endregion

    }
}
