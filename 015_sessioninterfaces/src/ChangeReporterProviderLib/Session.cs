using System;
using System.Collections.Generic;
using sessioninterfaces;
using sessioninterfaces.Sessions;

namespace EllaVan.ChangeReporterProviderLib
{
    /// <summary>
    /// A collection run of a managed object: the computers scanned and how each log went. The
    /// name Session is taken by a namespace in sessioninterfaces, so the class lives here.
    /// </summary>
    [Serializable]
    public class Session : IChangeReporterSession, ISession
    {
        private string _name = string.Empty;
        private string _description = string.Empty;
        private string _errorText = string.Empty;
        private string _managedObjectName = string.Empty;
        private eSessionProvider _provider;
        private SessionStatus _status;
        private DateTime _dateTimeGenerated;
        private bool _isHiddenSession;
        private List<Computer> _computers = new List<Computer>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public eSessionProvider Provider
        {
            get { return _provider; }
            set { _provider = value; }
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

        public string ManagedObjectType
        {
            get { return string.Empty; }
        }

        public string ManagedObjectName
        {
            get { return _managedObjectName; }
            set { _managedObjectName = value; }
        }

        public DateTime DateTimeGenerated
        {
            get { return _dateTimeGenerated; }
            set { _dateTimeGenerated = value; }
        }

        public ProviderParameterStyle ParameterStyle
        {
            get { return ProviderParameterStyle.WindowsAccount; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public object ProviderInnerObject
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// A hidden session records one run for the daily summary and is not listed to the user.
        /// </summary>
        public bool IsHiddenSession
        {
            get { return _isHiddenSession; }
            set { _isHiddenSession = value; }
        }

        public List<Computer> Computers
        {
            get { return _computers; }
            set { _computers = value; }
        }

        /// <summary>
        /// Adds the outcome of one log to its computer. Code 0 is success, 7700 to 7999 a warning,
        /// any other code an error.
        /// </summary>
        public void AddRecord(string pathDump, string errorText, string computerName, string logName, int errorCode)
        {
            Computer computer = _computers.Find(c => c.Name == computerName);
            if (computer == null)
            {
                computer = new Computer();
                computer.Name = computerName;
                _computers.Add(computer);
            }
            LogStatusString log = new LogStatusString();
            log.Name = logName;
            log.ErrorText = errorText;
            log.PathDump = pathDump;
            log.Status = errorCode == 0 ? SessionStatus.Complete : errorCode >= 7700 && errorCode < 8000 ? SessionStatus.Warning : SessionStatus.Unable;
            computer.LogsList.Add(log);
        }
    }
}
