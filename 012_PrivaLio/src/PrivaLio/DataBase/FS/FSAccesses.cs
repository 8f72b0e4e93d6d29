/*
 * Holds a server's access records in changes, which the constructor creates, plus success and
 * failure counters and a dump path.
 */
using System.Collections;

namespace PrivaLio.DataBase.FS
{
    public class FSAccesses
    {
        public ArrayList changes;
        public long success, failure;
        public string strServerName;
        public string pathDump;

        public FSAccesses()
        {
            changes = new ArrayList();
        }
    }
}
