/*
 * Holds the state handed to a worker: which domain controller it is on (name, index among the
 * total count), the task, user collections, failed controllers and flags that steer the run.
 */
using System.Collections;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using sessioninterfaces;
using IUTLib.ADInactUserTracker;

namespace IUTLib {
    public struct DCStruct {
        public string DCName;
        public int DCIndex; 
        public int DCCount;
    }
    
    public class Info {
        public ArrayList LstFailedDC; 
        public DCStruct DCInfo;
        public CTaskInfo Ti;
        public Hashtable LstUsers;
        public ArrayList FltUsers;
        public bool DCStartThread;
        public bool Flg;  
        public int Users;
        public bool EndCurrentThread;
    }
}
