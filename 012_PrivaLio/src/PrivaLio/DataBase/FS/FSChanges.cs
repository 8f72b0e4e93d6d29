/*
 * Collects a server's file-system change entries in changes, together with success and failure
 * counts for added, removed and modified items.
 */
using System.Collections;

namespace PrivaLio.DataBase.FS
{
    public class FSChanges
    {
        public ArrayList changes;
        public long added, removed, modified;
        public long failtureAdded, failtureRemoved, failtureModified;
        public string strServerName;

        public FSChanges()
        {
            changes = new ArrayList();
        }
    }
}
