using System;
using sessioninterfaces;

namespace IUTLib
{
    /// <summary>
    /// In-memory session record. Identity and order depend only on DateTimeGenerated.
    /// </summary>
    public class OneSession : IChangeReporterSession, sessioninterfaces.Sessions.ISession, IComparable
    {
        private string _description;
        private string _name;
        private string _errorText;
        private DateTime _timeDeleted;
        /// <summary>
        /// The provider starts as None until a caller assigns it.
        /// </summary>
        private eSessionProvider _provider = eSessionProvider.None;
        private SessionStatus _status;

        public OneSession() : base()
        {
        }

        // Summary:
        //     Gets a value that specifies the name by which the user distinguished the session.
        //
        // Returns:
        //     An System.String that specifies the name of the session.
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        //
        // Summary:
        //     Gets a value that specifies the session provider.
        //
        // Returns:
        //     An eSessionProvider that specifies the session provider type.
        public eSessionProvider Provider
        {
            get
            {
                return _provider;
            }
            set
            {
                _provider = value;
            }
        }

        //
        // Summary:
        //     Gets a value that specifies the description of the session.
        //
        // Returns:
        //     An System.String value that specifies the description of the session.
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        //
        // Summary:
        //     Gets a value that specifies the status of the session.
        public SessionStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        
        //
        // Summary:
        //     Gets a value that specifies the error descripten of the session if this session state is SessionState>Error.
        //
        // Returns:
        //     An System.String value that specifies the errod description of the session.
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                _errorText = value;
            }
        }

        //
        // Summary:
        //     Gets a value that specifies the name of managed object which was changed.
        //
        // Returns:
        //     An System.String value that specifies the name of managed object which was changed.
        public string ManagedObjectType
        {
            // Fixed managed-object name for every session of this tool.
            get
            {
                return "Inactive User Tracker";
            }
        }

        // Summary:
        //     Gets a value that specifies the time when the session was created.
        //
        // Returns:
        //     An System.DateTime value that specifies the time when the session was created.
        public DateTime DateTimeGenerated
        {
            // The value lives in a field named _timeDeleted, but it is the generation time that
            // Equals and CompareTo use.
            get
            {
                return _timeDeleted;
            }
            set
            {
                _timeDeleted = value;
            }
        }

        // Summary:
        //    Gets or sets value that specifies option for managed object
        public ProviderParameterStyle ParameterStyle
        {
            get { return ProviderParameterStyle.WindowsAccount; }
        }

        //
        // Summary:
        //     Gets or sets value that specifies inner object name which related to some provider
        public object ProviderInnerObject
        {
            // Returns a new object each time, and assignments are discarded, so two reads are
            // never equal.
            get
            {
                return new object();
            }
            set
            {
            }
        }

        /// <summary>
        /// Two sessions are equal when their generation times match, whatever their names.
        /// GetHashCode is not overridden to match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            OneSession session = obj as OneSession;

            if (session == null)
                return false;
            else

                return session.DateTimeGenerated.Equals(DateTimeGenerated);
        }

        /// <summary>
        /// Only other IChangeReporterSession objects can be compared; any other type, or null,
        /// throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is IChangeReporterSession)
            {
                IChangeReporterSession other = (IChangeReporterSession)obj;
                return DateTimeGenerated.CompareTo(other.DateTimeGenerated);
            }
            throw new ArgumentException("object is not a IChangeReporterSession");
        }}
}
