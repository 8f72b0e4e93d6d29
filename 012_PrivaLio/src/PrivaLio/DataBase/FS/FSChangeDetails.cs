/*
 * Serializable record of one property change on a file-system object, with old and new values and
 * flags for empty values, multi-values and deletion. The constructor leaves when at
 * DateTime.MinValue until a caller assigns it.
 */
using System;

namespace PrivaLio.DataBase.FS
{
    [Serializable]
    public class FSChangeDetails
    {
        public string who = string.Empty;
        public string strPropName;
        public string strOldVal_Full;
        public string strOldVal;
        public bool bOldEmpty;
        public string strNewVal;
        public bool bNewEmpty;
        public bool bMulti;

        public string WhenChanged;      // local time of a server
        public DateTime when;          // UTC
        public bool bDeleted;           // true if this entity was deleted
        
        public FSChangeDetails()
        {
            when = DateTime.MinValue;
            bDeleted = false;
            bOldEmpty = false;
            bNewEmpty = false;
        }
    }
}
