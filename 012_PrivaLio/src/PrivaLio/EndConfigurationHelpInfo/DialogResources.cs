/*
 * Holds the text and images a help dialog displays, plus an hour count that is computed when the
 * object is built. Every property is a plain get/set over its field, and only HoursBeforeReport
 * starts with a non-default value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio.EndConfigurationHelpInfo
{
    public class DialogResources
    {
        private string _taskName;
        private string _platformName;
        private string _sampleChanges;
        private string _managedObjectType;
        private string _moreInfo;
        private int _hoursBeforeReport;

        private Image _firstEmail;
        private Image _taskScheduler;
        private Image _runButton;
        public DialogResources()
        {
            DateTime tomorrowDate = DateTime.Now.AddDays(1);
            // for correct assessment declined time into one day
            tomorrowDate = new DateTime(tomorrowDate.Year, tomorrowDate.Month, DateTime.Now.AddDays(1).Day, 3, 0, 0);
            long ticks = tomorrowDate.Ticks - DateTime.Now.Ticks;
            // TimeSpan.Hours is only the hour part (0 to 23) and drops whole days, so the result
            // falls between 1 and 24. For example, at 22:30 the target is 4h30m away, so Hours is
            // 4 and the result is 5.
            _hoursBeforeReport = new TimeSpan(ticks).Hours + 1;
        }

        public Image RunButton
        {
            get { return _runButton; }
            set { _runButton = value; }
        }

        public Image TaskScheduler
        {
            get { return _taskScheduler; }
            set { _taskScheduler = value; }
        }

        public Image FirstEmail
        {
            get { return _firstEmail; }
            set { _firstEmail = value; }
        }

        public string MoreInfo
        {
            get { return _moreInfo; }
            set { _moreInfo = value; }
        }

        public string ManagedObjectType
        {
            get { return _managedObjectType; }
            set { _managedObjectType = value; }
        }

        public string SampleChanges
        {
            get { return _sampleChanges; }
            set { _sampleChanges = value; }
        }

        public string PlatformName
        {
            get { return _platformName; }
            set { _platformName = value; }
        }

        public string TaskName
        {
            get { return _taskName; }
            set { _taskName = value; }
        }
        /// <summary>
        /// The setter replaces the value computed in the constructor.
        /// </summary>
        public int HoursBeforeReport
        {
            get { return _hoursBeforeReport; }
            set { _hoursBeforeReport = value; }
        }
    }
}
