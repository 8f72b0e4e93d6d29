/*
 * Serializable record of one property change, holding old and new values, flags for empty,
 * multi-valued and deleted data, and who and when. The constructor leaves when at
 * DateTime.MinValue until it is set.
 */
using System;

namespace PrivaLio.DataBase.SC
{
    [Serializable]
    public class SCChangeDetails
    {
        public string who = string.Empty;
        public string strPropName;
        public string strOldVal;
        public bool bOldEmpty;
        public string strNewVal;
        public bool bNewEmpty;
        public bool bMulti;

        public string WhenChanged;      // local time of a server
        public DateTime when;          // UTC
        public bool bDeleted;           // true if this entity was deleted

        public SCChangeDetails()
        {
            when = DateTime.MinValue;
            bDeleted = false;
            bOldEmpty = false;
            bNewEmpty = false;
        }
    }
}
