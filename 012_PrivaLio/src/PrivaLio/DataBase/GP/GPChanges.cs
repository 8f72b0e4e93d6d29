/*
 * Holds a list of change elements plus counters for added, removed and modified entries.
 */
using System;
using System.Collections.Generic;

namespace PrivaLio.DataBase.GP
{
    [Serializable]
    public class GPChanges
    {
        public List<GPChangeElem> changes;
        public long added, removed, modified;

        public GPChanges()
        {
            changes = new List<GPChangeElem>();
        }
    }
}
