/*
 * Plain public fields holding what was collected for one server's report. m_tm takes the
 * construction time and m_iErrorCode starts at -1.
 */
using System;

namespace EventManager
{
    public class CollectReportEx
    {
        public DateTime m_tm = DateTime.Now;
        public String m_strServer = string.Empty;
        public OSInfo m_osInfo = new OSInfo();
        public bool m_bLastEventFound = false;
        public string m_strEventFileName = string.Empty;
        public String m_strEventLog = string.Empty;
        public string m_strWarning = string.Empty;
        public int m_iErrorCode = -1;
        public string m_strErrorText = string.Empty;
    }
}
