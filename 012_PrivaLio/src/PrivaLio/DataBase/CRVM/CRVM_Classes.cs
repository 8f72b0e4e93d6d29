/*
 * Plain serializable records for a second kind of change: CRVMChangeDetails per property,
 * CRVMChangeElem per object, and CRVMChanges as a PaginatedList with counters and a conf_info
 * table. Only CRVMChangeElem has logic, turning its who table into display text.
 */
using System;
using System.Collections;
using PrivaLio.DataBase;

namespace PrivaLio.DataBase.CRVM
{
    [Serializable]
    public class CRVMChangeDetails
    {
        public string strPropName;
        public string strOldVal;
        public bool bOldEmpty;
        public string strNewVal;
        public bool bNewEmpty;
        public string strPropType;
        public bool bMulti;
        public string WhenChanged;
        public string who;
        public DateTime when;
        public long ww_timespamp;
        public bool bDeleted;
        public int num;
        public string strPropNameVMWare;

        /// <summary>
        /// Sets only when and the flags; the strings stay null and num stays zero, unlike
        /// ADChangeDetails.
        /// </summary>
        public CRVMChangeDetails()
        {
            when = DateTime.MinValue;;
            bDeleted = false;
            bOldEmpty = false;
            bNewEmpty = false;
        }
    }

    [Serializable]
    public class CRVMChangeElem
    {
        public ChangeType ctChangeType;
        public string strObjectType;
        public string strObjectPath;
        public string strObjectGuid;
        public ArrayList arrDetails;
        public string WhenChanged;
        public Hashtable hWhoChanged;

        public string who;
        public DateTime when;

        public Hashtable PropsTbl;

        public CRVMChangeElem()
        {
            arrDetails = new ArrayList();
            hWhoChanged = new Hashtable();
            when = DateTime.MinValue;
            PropsTbl = new Hashtable();
        }

        /// <summary>
        /// Joins who keys with ", " in Hashtable enumeration order; when there is more than one
        /// key, each DateTime value adds ", Changed on : '&lt;local time&gt;'". Example: {alice: t}
        /// gives "alice", while two keys give "alice, Changed on : '…', bob, Changed on : '…'". An
        /// empty table gives "".
        /// </summary>
        public string GetWhoChangedString()
        {
            bool bAddDateTime = false;

            if (hWhoChanged.Count > 1) bAddDateTime = true;
           string result = string.Empty;
           string StrTemp;
           foreach (DictionaryEntry de in hWhoChanged)
           {

               StrTemp = de.Key.ToString();
               // Uses an exact type check, so a boxed DateTime passes while a null or any other
               // value adds no time.
               if (bAddDateTime && de.Value != null && de.Value.GetType() == typeof(DateTime))
               {
                   StrTemp += ", Changed on : '" + ((DateTime)de.Value).ToLocalTime().ToString() + "'";
               }
               if (string.IsNullOrEmpty(result))
               {
                   result = StrTemp;
               }
               else
               {
                   result += ", " + StrTemp;
               }
           }
            
                return result;
        }
    }

    [Serializable]
    public class CRVMChanges
    {
        public PaginatedList changes;
        /// <summary>
        /// This class never computes these counts.
        /// </summary>
        public long added;
        public long removed;
        public long modified;
        public Hashtable conf_info;

        public CRVMChanges()
        {
            changes = new PaginatedList();
            conf_info = new Hashtable();
        }

        public CRVMChanges(int count)
        {
            changes = new PaginatedList(count);
            conf_info = new Hashtable();
        }
    }
}
