/*
 * Holds a server's change entries in an untyped changes list, along with added, removed and
 * modified counters, a separate typed list auditChnages, and dt_First_Snapshot, which stays
 * DateTime.MinValue until assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Principal;

namespace PrivaLio.DataBase.SC
{
    [Serializable]
    public class SCChanges
    {
        public ArrayList changes;
        public long added, removed, modified;
        public string strServerName;

        public DateTime dt_First_Snapshot = DateTime.MinValue;
        public List<SCChangeElem> auditChnages = new List<SCChangeElem>();
        public SCChanges()
        {
            changes = new ArrayList();
        }
    }
}
