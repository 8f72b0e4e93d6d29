/*
 * Wraps one user-collection run as a long task. The constructor stores the finder, settings,
 * output lists and template. RunTask passes them to CollectUsers and keeps the boolean result for
 * returnValue. CancelTask only sets the finder's isCanceled flag, so the collecting code must
 * check it.
 */
using System.Collections;
using PrivaLio;

namespace IUTLib
{
	public class LongTaskCollectUsers : ILongTask
	{
        private bool _bresult;
        public bool returnValue
        {
            get { return _bresult; }
        }
		private ProgressBarF _pBar;
		private CInactiveAccFinder m_pclass;
		private CTaskInfo m_m_TaskInfo;
        private ArrayList m_lstUsers;
        private ArrayList m_lstFailedDC;
        public bool m_bFullVersion;
        public string template_report;
        public LongTaskCollectUsers(
            ProgressBarF pbar, 
            CInactiveAccFinder pclass, 
            CTaskInfo m_TaskInfo, 
            ArrayList lstUsers, 
            ArrayList lstFailedDC, 
            bool m_bFullVersion,
            string reptemplate
            )
		{
			m_m_TaskInfo = m_TaskInfo;
            m_lstUsers = lstUsers;
            m_lstFailedDC = lstFailedDC;
			m_pclass = pclass;
			this.m_bFullVersion = m_bFullVersion;
			template_report = reptemplate;
			if (pbar != null)
			{
				_pBar = pbar;
			}
		}
		public void RunTask()
		{
            _bresult = m_pclass.CollectUsers(_pBar, m_m_TaskInfo, m_lstUsers, m_lstFailedDC, m_bFullVersion, template_report);
			// The progress bar is optional. When present, it is completed and then dropped, so a
			// later RunTask does not complete it again.
			if (_pBar != null)
			{
				_pBar.Complete();
				_pBar = null;
			}
		}
		public void CancelTask()
		{
			m_pclass.isCanceled = true;
		}
    }
}
