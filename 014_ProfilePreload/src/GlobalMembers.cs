using ProfilePreload.Properties;

namespace ProfilePreload
{
    /// <summary>
    /// Status enum for reporting the process status. Content will be reported in the resulting list
    /// This is just status - added 10.12.2012
    /// </summary>
    public enum AccountStatus
    {
        /// <summary>
        /// GetStatus and GetStrStatus compare against these names only, so the numeric values do
        /// not matter.
        /// </summary>
        asOK,
        asError,
        asWarning
    };

  
    /// <summary>
    /// Error codes after processing - passed back to web server in <see cref="UserAccountErrors"/>
    /// ATTENTION: MUST match strings resources IDS_NOERROR ... IDS_PROFILE_EXISTS
    /// </summary>
    public enum AccountErrors
    {
        /// <summary>
        /// OK, no error
        /// </summary>
        AE_NOERROR = 0,
        /// <summary>
        /// Problem w/ user name format, should contain only a-z/A-Z/0-9
        /// </summary>
        AE_WRONG_FORMAT = 1,
        /// <summary>
        /// Problem w/ either email address or user name, should contain either @ and be unlike the username or be empty when username is provided OR
        /// should contain bot
        /// </summary>
        AE_WRONG_NO_EMAIL = 7,
        /// <summary>
        /// Account already exists on this machine
        /// </summary>
        AE_DUPLICATE_USERNAME = 2,
        /// <summary>
        /// Administration restrictions are set
        /// </summary>
        AE_ADM_RESTRICT = 3,
        /// <summary>
        /// Can't resolve host name
        /// </summary>
        AE_CANT_RESOLVE = 4,
        /// <summary>
        /// The user profile already exists. PLEASE NOTE!!! This returns only in the case of MULTIST
        /// </summary>
        AE_PROFILE_EXISTS = 5,
        /// <summary>
        /// System exception, see the system error message for details
        /// </summary>
        AE_SYSTEM = 6
    };

    /// <summary>
    /// These are file-level outcomes rather than per-account ones. The resources
    /// IDS_FILE_NOT_UNICODE and IDS_FILE_IS_EMPTY share their names with CE_FILE_NOT_UNICODE and
    /// CE_FILE_IS_EMPTY.
    /// </summary>
    public enum CommonErrors
    {
        CE_NOERROR,
        CE_FILE_NOT_UNICODE,
        CE_FILE_IS_EMPTY,
        CE_SYSTEM
    }
};
