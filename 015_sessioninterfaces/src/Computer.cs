using System;
using System.Collections.Generic;

namespace sessioninterfaces
{
    /// <summary>
    /// One log of a computer in a session, with its outcome.
    /// </summary>
    [Serializable]
    public class LogStatusString
    {
        private string _name = string.Empty;
        private string _errorText = string.Empty;
        private string _pathDump = string.Empty;
        private SessionStatus _status;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set { _errorText = value; }
        }

        /// <summary>
        /// The file the log was collected into.
        /// </summary>
        public string PathDump
        {
            get { return _pathDump; }
            set { _pathDump = value; }
        }

        public SessionStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }
    }

    /// <summary>
    /// A computer of a session and the logs collected from it.
    /// </summary>
    [Serializable]
    public class Computer : IComputer
    {
        private string _name = string.Empty;
        private string _description = string.Empty;
        private string _errorText = string.Empty;
        private string _pathDump = string.Empty;
        private SessionStatus _status;
        private List<LogStatusString> _logsList = new List<LogStatusString>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public SessionStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set { _errorText = value; }
        }

        public string PathDump
        {
            get { return _pathDump; }
            set { _pathDump = value; }
        }

        public List<LogStatusString> LogsList
        {
            get { return _logsList; }
            set { _logsList = value; }
        }
    }
}
