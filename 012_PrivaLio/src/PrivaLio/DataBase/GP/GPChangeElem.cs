using System;
using System.Collections;
using System.Collections.Generic;
using PrivaLio.DataBase.AD;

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
        /// Plain text for the report server, as the other change types give it.
        /// </summary>
        public string GetWhoChangedStringForSRS()
        {
            return ADChanges.GetWhoChangedString(hWhoChanged, true);
        }
    }
}
