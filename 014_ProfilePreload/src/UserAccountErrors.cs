namespace ProfilePreload
{
    /// <summary>
    /// One instance of UserAccountErrors describes one type of error condition in teh account creation process
    /// (e.g, 'user account already exists'). There may be multiple UserAccountErrors if during the account creation
    /// process we detect error for multiple reasons. Each UserAccountErrors instanse will say, whether it is error or just
    /// warning. The existence of at least one UserAccountErrors in the user account indicates the fail.
    /// In the user account exist one or more UserAccountErrors objects (or none) - <see cref="UserAccount"/>
    /// </summary>
    public class UserAccountErrors
    {

        /// <summary>
        /// Status: error or warning
        /// </summary>
        protected AccountStatus m_eStatus;
        /// <summary>
        /// MSO Error code. The message can be retrieved later (for reporting) from <see cref="UserAccount.GetUserAccountErrorMessage"/>
        /// </summary>
        protected AccountErrors m_eError;

        /// <summary>
        /// Setting the status to asError is what makes UserAccount.GetStatus and HasError treat the
        /// whole account as failed. asWarning alone never does.
        /// </summary>
        public AccountStatus GetStatus() { return m_eStatus; }
        public void SetStatus(AccountStatus eStatus) { m_eStatus = eStatus; }
        public AccountErrors GetError() { return m_eError; }
        public void SetError(AccountErrors eError) { m_eError = eError; }

        /// <summary>
        /// (systen error only) If the system error is returned from API - this file will be filled with its message
        /// </summary>
        protected string m_strSystemErrorMessage = "";
        /// <summary>
        /// This message is only read when the error code is AE_SYSTEM. For every other code the
        /// report text comes from the resources.
        /// </summary>
        public string GetSystemErrorMessage() { return m_strSystemErrorMessage; }
        public void SetSystemErrorMessage(string strSystemErrorMessage) { m_strSystemErrorMessage = strSystemErrorMessage; }

        /// <summary>
        /// Constructor. Called if at the creation process the error is generated
        /// </summary>
        /// <param name="eStatus">Status: error or warning</param>
        /// <param name="eError">MSO Error code. The message can be retrieved later (for reporting) from GetUserAccountErrorMessage</param>
        public UserAccountErrors(AccountStatus eStatus, AccountErrors eError)
        {
            // The system message stays "" until SetSystemErrorMessage is called, so an AE_SYSTEM
            // entry without it reports an empty message.
            m_eStatus = eStatus;
            m_eError = eError;
        }
        /// <summary>
        /// Copy constructor used by the UserAccount copy constructor. It copies the status, the
        /// error code and the system message, so a copied account's report shows the same text as
        /// the source.
        /// </summary>
        public UserAccountErrors(ProfilePreload.UserAccountErrors source)
        {
            this.m_eStatus = source.m_eStatus;
            this.m_eError = source.m_eError;
            this.m_strSystemErrorMessage = source.m_strSystemErrorMessage;
        }
    }
}
