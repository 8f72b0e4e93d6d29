/*
 * Stores items in a plain ArrayList or, when built with a positive page size, spreads them over
 * ArrayPage objects kept in order in _page. Add fills the last page; when it is full, that page is
 * swapped to file and a new one is opened. Index, remove, enumerate and sort calls turn a
 * list-wide index into a page and offset with ConvertIndex, restore a saved page from file, then
 * swap other pages back out through ClearPage or SaveAllExceptThis. Serialization writes the page
 * size first, and the deserialization constructor reads it first to choose between the flat layout
 * and the paged layout.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrivaLio
{
    [Serializable]
    public class PaginatedList : System.Collections.ArrayList,
    ISerializable
    {
        /// <summary>
        /// Zero selects plain ArrayList behaviour; a positive value selects paged storage. It is
        /// set only by the int constructor or by deserialization.
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// Index in _page of the last page, the only page that receives new items; starting at -1
        /// lets the first AddNewPage make it 0.
        /// </summary>
        private int _maxpage = -1;
        /// <summary>
        /// Pages in list order, so list-wide indexes run from the first page to the last.
        /// </summary>
        private List<ArrayPage> _page = new List<ArrayPage>();
        #region Constructors and destructors

        /// <summary>
        /// Leaves _pageSize at 0 and creates no page, so every override falls through to the base
        /// ArrayList.
        /// </summary>
        public PaginatedList():base()
        {
        }
        /// <summary>
        /// Opens the first page at once so that Add can use _page[_maxpage] without checking for an
        /// empty page list.
        /// </summary>
        public PaginatedList(int pageSize)
        {
            this._pageSize = pageSize;
            AddNewPage();
        }

        public PaginatedList(SerializationInfo info, StreamingContext context)
        {
            _pageSize = info.GetInt32("_pageSize");
            // A page size of zero means the items were written flat under "_pages", and they go
            // straight into the base list.
            if (_pageSize == 0)
            {
                ArrayList tmp = (ArrayList)info.GetValue("_pages", typeof(ArrayList));
                base.AddRange(tmp);
                return;
            }
            _maxpage = info.GetInt32("_maxPage");
            _page = (List<ArrayPage>)info.GetValue("_listOfPages", typeof(List<ArrayPage>));
        }
        #endregion
        #region Collection Methods

        /// <summary>
        /// Returns the total item count after the add, so the first item gives 1, not its index 0.
        /// </summary>
        public override int Add(object value)
        {
            if (_pageSize > 0)
            {
                if (this._page[_maxpage].Count < this._pageSize)
                {
                    this._page[_maxpage].Add(value);
                }
                else
                {
                    this._page[_maxpage].SwapToFile();
                    AddNewPage();
                    this._page[_maxpage].Add(value);
                }
            }
            else
            {
                base.Add(value);
            }
            return this.Count;
        }

        /// <summary>
        /// Adds the page and advances _maxpage together; they must stay in step because _maxpage
        /// indexes _page.
        /// </summary>
        private void AddNewPage()
        {
            this._page.Add(new ArrayPage(_pageSize));
            this._maxpage++;
        }

        public override void Remove(object obj)
        {
            if (_pageSize == 0)
            {
                base.Remove(obj);
                return;
            }
            // The last page is checked first because it stays in memory and needs no restore.
            if (_page[_maxpage].Contains(obj))
            {
                this._page[_maxpage].Remove(obj);
                return;
            }
            else
            {
                // The bound stops before the last page, which was already searched. Each earlier
                // page is restored, searched, then swapped out again by ClearPage, so only one
                // earlier page is loaded at a time. If no page holds obj, nothing is removed.
                for (int i = 0; i < _page.Count - 1; i++)
                {
                    if (this._page[i].GetPageState() == PageState.Saved)
                    {
                        this._page[i].RestoreFromFile();
                    }
                    if (_page[i].Contains(obj))
                    {
                        this._page[i].Remove(obj);
                        ClearPage();
                        return;
                    }
                    else
                    {
                        ClearPage();
                    }
                }
            }
        }

        public override void RemoveAt(int index)
        {
            if (_pageSize == 0)
            {
                base.RemoveAt(index);
                return;
            }
            int minp;
            int runningindex;
            // For page counts 3, 3, 2, index 7 maps to page 2, offset 1.
            ConvertIndex(index, out minp, out runningindex);
            if (_page[minp].GetPageState() == PageState.Saved)
            {
                this._page[minp].RestoreFromFile();
            }
            this._page[minp].RemoveAt(runningindex);
            ClearPage();
        }

        public override object this[int index]
        {
            get
            {
                if (_pageSize == 0)
                {
                    return base[index];
                }
                int minp;
                int runningindex;
                ConvertIndex(index, out minp, out runningindex);
                if (_page[minp].GetPageState() == PageState.Saved)
                {
                    this._page[minp].RestoreFromFile();
                }
                // Keeps both the last page and the page just read in memory and swaps out all
                // others, so repeated reads from one page need no further restore.
                List<int> list = new List<int>();
                list.Add(_maxpage);
                list.Add(minp);
                SaveAllExceptThis(list);
                return this._page[minp][runningindex];
            }
            set
            {
                if (_pageSize == 0)
                {
                    base[index] = value;
                    return;
                }
                int minp;
                int runningindex;
                ConvertIndex(index, out minp, out runningindex);
                if (_page[minp].GetPageState() == PageState.Saved)
                {
                    this._page[minp].RestoreFromFile();
                }
                _page[minp][runningindex] = value;
                // After the write, ClearPage swaps the touched page back to file unless it is the
                // last page.
                ClearPage();
            }
        }

        public override IEnumerator GetEnumerator()
        {
            // Pages are restored one at a time as enumeration reaches them and swapped out again
            // after their items are yielded, so a partly run enumeration leaves the current page
            // loaded.
            if (_pageSize > 0)
            {
                foreach (ArrayPage p in _page)
                {
                    if (p.GetPageState() == PageState.Saved)
                    {
                        p.RestoreFromFile();
                    }
                    foreach (object obj in p)
                    {
                        yield return obj;
                    }
                    ClearPage();
                }
            }
            else
            {
                IEnumerator enumerator = __GetEnumerator();
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                }
            }
        }

        private IEnumerator __GetEnumerator()
        {
            return base.GetEnumerator();
        }

        /// <summary>
        /// In paged mode each page is emptied, but the pages and _maxpage stay, so later adds still
        /// go to the last page.
        /// </summary>
        public override void Clear()
        {
            if (_pageSize > 0)
            {
                foreach (ArrayPage p in _page)
                {
                    p.Clear();
                }
            }
            else
            {
                base.Clear();
            }
        }

        public override void Sort(IComparer comparer)
        {
            // The items of all pages are sorted together, then written back page by page.
            if (_pageSize > 0)
            {
                // Items are gathered through this class's own enumerator, which loads and unloads
                // pages in turn.
                ArrayList all = new ArrayList(this.Count);
                foreach (object obj in this)
                {
                    all.Add(obj);
                }
                all.Sort(comparer);
                int k = 0;
                foreach (ArrayPage p in _page)
                {
                    if (p.GetPageState() == PageState.Saved)
                    {
                        p.RestoreFromFile();
                    }
                    // Sorted items go back into the same slots, so each page keeps its item count
                    // and k runs on across pages. With pages of 2 and 1 items and the sorted order
                    // a, b, c, page 0 gets a, b and page 1 gets c.
                    for (int j = 0; j < p.Count; j++)
                    {
                        p[j] = all[k++];
                    }
                    ClearPage();
                }
            }
            else
            {
                base.Sort(comparer);
            }
        }
        #endregion
        #region Properties

        public override int Count
        {
            get
            {
                if (_pageSize == 0)
                {
                    return base.Count;
                }
                int itemCount = 0;
                foreach (ArrayPage p in _page)
                {
                    // The total is the sum of the page counts, taken across all pages in _page.
                    itemCount = itemCount + p.Count;
                }
                return itemCount;
            }
        }
        #endregion
        #region Helper methods

        /// <summary>
        /// Swaps to file every in-memory page whose index is not in the given list; pages already
        /// saved are left alone.
        /// </summary>
        private void SaveAllExceptThis(List<int> indexedPagesNotSaved) 
        {
            int i = 0;
            foreach (ArrayPage p in _page)
            {
                if ( p.GetPageState() == PageState.NotSaved && (!indexedPagesNotSaved.Contains(i)) )
                {
                    p.SwapToFile();
                }
                i++;
            }
        }

        private void ClearPage() /* saves all pages other than the last page */
        {
            int i = 0;
            foreach (ArrayPage p in _page)
            {
                // Only pages still in memory are swapped, so pages already saved are not written
                // again.
                if (p.GetPageState() == PageState.NotSaved && _maxpage != i)
                {
                    p.SwapToFile();
                }
                i++;
            }
        }

        /// <summary>
        /// Subtracts page counts from the index until the remainder fits in a page. For counts 3,
        /// 3, 2 and index 7: 7 becomes 4 on page 1, then 1 on page 2, and 1 &lt; 2 stops the loop.
        /// An index at or past the total leaves minpage equal to _page.Count, and the caller's
        /// _page[minp] then throws.
        /// </summary>
        private void ConvertIndex(int index, out int minpage, out int runningindex)
        {
            minpage = 0;
            runningindex = index;
            foreach (ArrayPage p in _page)
            {
                if (runningindex < p.Count)
                {
                    break;
                }
                else
                {
                    runningindex = runningindex - p.Count;
                    minpage++;
                }
            }
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Keys and order must match the deserialization constructor. In paged mode the page list
        /// itself is serialized, so ArrayPage objects are written too.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_pageSize", _pageSize);
            if (_pageSize == 0)
            {
                info.AddValue("_pages", new System.Collections.ArrayList(this));
                return;
            }
            info.AddValue("_maxPage", _maxpage);
            info.AddValue("_listOfPages", _page);
        }
        #endregion
    }
}
