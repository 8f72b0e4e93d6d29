using System;
using System.Collections.Generic;

namespace ELMLib
{
    /// <summary>
    /// What the notifier remembers between runs: when the daily report last went out, the archives
    /// made last, and when the junk files were last merged.
    /// </summary>
    public class StatesOfNotifier
    {
        public DateTime isToday3amNotificationCompl;
        public List<string> last_arc_files = new List<string>();
        public DateTime LastJunkMerge;
    }

    /// <summary>
    /// The earlier form of the notifier state, read only to convert old files.
    /// </summary>
    public class states_of_notifier
    {
        public DateTime is_today_3am_notification_compl;
        public List<string> last_arc_files = new List<string>();
    }

    /// <summary>
    /// An error already mailed: which log of which server, the code and text, and when (a UTC file
    /// time).
    /// </summary>
    public class LastError
    {
        public string server = string.Empty;
        public string logname = string.Empty;
        public int err_code;
        public string err_text = string.Empty;
        public long date_notif;
    }
}
