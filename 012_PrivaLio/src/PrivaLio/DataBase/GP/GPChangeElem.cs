using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivaLio.DataBase.GP
{
    /// <summary>
    /// One changed group policy object with its changed containers; hWhoChanged maps a name to the
    /// time of that person's change and hWhereChanged a name to the list of places.
    /// </summary>
    [Serializable]
    public class GPChangeElem
    {
        public ChangeType ctChangeType;
        public string strGPODisplayName;
        public DateTime WhenChanged;
        public List<GPChangeContainer> arrGPChangeContainer;
        public Hashtable hWhoChanged;
        public Hashtable hWhereChanged;

        public GPChangeElem()
        {
            WhenChanged = DateTime.MinValue;
            arrGPChangeContainer = new List<GPChangeContainer>();
            hWhoChanged = new Hashtable();
            hWhereChanged = new Hashtable();
        }

        public string GetWhere()
        {
            string sResult = CommonMethods.GetWhere(hWhereChanged);
            return sResult == "n/a" ? null : sResult;
        }

        /// <summary>
        /// Plain text for the report server: the names joined by ", ".
        /// </summary>
        public string GetWhoChangedStringForSRS()
        {
            List<string> names = new List<string>();
            foreach (DictionaryEntry de in hWhoChanged)
            {
                names.Add(de.Key.ToString());
            }
            return string.Join(", ", names.ToArray());
        }
    }
}
