using System.Collections.Generic;
using ProfilePreload.Properties;

namespace ProfilePreload
{
    /// <summary>
    /// One instance of UserAccount describes one record in the "Account Preload List" (really - one line in the loaded CSV file)
    /// </summary>
    public class UserAccount
    {
        #region Constructor, Destructor
        /// <summary>
        /// The constructoe gets at least the <paramref name="strUserName"/>. Others may be (and usually are) set later
        /// </summary>
        /// <param name="strUserName">User Account name (UNC user name)</param>
        public UserAccount(string strUserName)
        {
            this.m_strName = strUserName;
        }
        public UserAccount(ProfilePreload.UserAccount source)
        {
            this.m_strName = source.m_strName;
            this.m_bOverWrite = source.m_bOverWrite;
            this.m_bExpire = source.m_bExpire;
            this.m_strEmail = source.m_strEmail;

            // The lists are created empty by their field initializers, so these Clear calls have
            // nothing to remove.
            this.m_listQAs.Clear();
            // Each QA and error gets a new object, so changing a copy's entries never changes the
            // source's entries. The list instances themselves are separate too.
            foreach (UserQA ua in source.m_listQAs)
            {
                UserQA ualit = new UserQA(ua);
                this.m_listQAs.Add(ualit);
            }

            this.m_listAccountErrors.Clear();
            foreach (UserAccountErrors uae in source.m_listAccountErrors)
            {
                UserAccountErrors uaelit = new UserAccountErrors(uae);
                this.m_listAccountErrors.Add(uaelit);
            }
        }
        #endregion
        #region Protected members

        /// <summary>
        /// UNC user name.
        /// </summary>
		protected string m_strName;					// user name is loaded by default
		/// <summary>
		/// user email address, if specified in user list file
		/// </summary>
		protected string m_strEmail;				// email address if any
        /// <summary>
        /// If set to "true", the existing IPM project (if any) and user account and all other stuff (folders and files) will be destroyed and recreated
        /// </summary>
		protected bool m_bOverWrite;				// new IPM & STYLE will be created, overwrite
        /// <summary>
        /// If set to "true", the existing IPM project will be released for the expiration process (and hopefully expired afterwards)
        /// </summary>
		protected bool m_bExpire;					// IPN project expired

        public string GetStrName() { return m_strName; }
        public string GetStrEmail() { return m_strEmail; }
        public void SetStrEmail(string strEmail) { m_strEmail = strEmail; }
        public bool GetbOverWrite() { return m_bOverWrite; }
        public bool GetbExpire() { return m_bExpire; }

		protected List<UserQA> m_listQAs = new List<UserQA>();
        public List<UserQA> GetListQAs() { return m_listQAs; }

		protected List<UserAccountErrors> m_listAccountErrors = new List<UserAccountErrors>();
        public List<UserAccountErrors> GetListAccountErrors() { return m_listAccountErrors; }

        #endregion
        #region Public Properties and methodsm procedures

        /// <summary>
        /// The delimiter for answer and question subvalues
        /// </summary>
        protected string m_strDelimiter = "\x0";
        /// <summary>
        /// The result is asError if any entry is an error, asWarning if all entries are warnings,
        /// and asOK only when the list is empty. For example, one warning plus one error gives
        /// asError. An entry with status asOK still counts, so it yields asWarning.
        /// </summary>
        public AccountStatus GetStatus()
        {
            if (this.m_listAccountErrors.Count > 0)
            {
                foreach (UserAccountErrors uae in this.m_listAccountErrors)
                    if (uae.GetStatus() == AccountStatus.asError)
                        return AccountStatus.asError;
                return AccountStatus.asWarning;
            }
            else return AccountStatus.asOK;
        }
        /// <summary>
        /// Builds the status text for reporting: all errors if there are any, otherwise all warnings, otherwise OK.
        /// This is just reporting language - added 10.12.2012
        /// </summary>
        public string GetStrStatus()
        {
            bool bError = false;
            string strToReturn = Resources.IDS_OK; 
            string strErrs = "";
            foreach(UserAccountErrors uae in this.m_listAccountErrors) 
            {
                if(uae.GetStatus() == AccountStatus.asError)
                {
                    strErrs += Resources.IDS_ERROR + ": " + GetUserAccountErrorMessage(uae) + "<br>";
                    bError = true;                
                }
            }
            if (bError) return strErrs;

            foreach (UserAccountErrors uae in this.m_listAccountErrors)
            {
                if(uae.GetStatus() == AccountStatus.asWarning)
                    strErrs += Resources.IDS_WARNING + ": " + GetUserAccountErrorMessage(uae) + "<br>";
            }

            if (strErrs.Length > 0) strToReturn = strErrs;
            return strToReturn;
        }

        /// <summary>
        /// AE_SYSTEM returns the API's own message instead of a resource string. Any code without a
        /// case, such as an unlisted cast value, falls back to IDS_UNKNOWN_ERROR.
        /// </summary>
        public string GetUserAccountErrorMessage(UserAccountErrors UAError)
        {
            switch (UAError.GetError())
            {
            case AccountErrors.AE_NOERROR: return Resources.IDS_NOERROR; 
            case AccountErrors.AE_WRONG_FORMAT: return Resources.IDS_WRONG_FORMAT; 
            case AccountErrors.AE_WRONG_NO_EMAIL: return Resources.IDS_WRONG_NO_EMAIL; 
            case AccountErrors.AE_DUPLICATE_USERNAME: return Resources.IDS_DUPLICATE_USERNAME; 
            case AccountErrors.AE_ADM_RESTRICT: return Resources.IDS_ADM_RESTRICT; 
            case AccountErrors.AE_CANT_RESOLVE: return Resources.IDS_CANT_RESOLVE;
            case AccountErrors.AE_PROFILE_EXISTS: return Resources.IDS_PROFILE_EXISTS; 
            case AccountErrors.AE_SYSTEM: return UAError.GetSystemErrorMessage(); 
            default: return Resources.IDS_UNKNOWN_ERROR;
            }
            
        }
        /// <summary>
        /// Every question is followed by the NUL delimiter, including the last one. So two
        /// questions give "q1\0q2\0", and an empty list gives "". GetStrAAr builds the answers in
        /// the same order, so the question and answer at the same index belong together.
        /// </summary>
        public string GetStrQAr()
        {
            string strRet = "";

            foreach(UserQA uaLit in m_listQAs)
                strRet += uaLit.GetStrQ() + this.m_strDelimiter;

            return strRet;
        }
        public string GetStrAAr()
        {
            string strRet = "";
            foreach (UserQA uaLit in m_listQAs)
                strRet += uaLit.GetStrA() + this.m_strDelimiter;

            return strRet;
        }

        /// <summary>
        /// Unlike GetStatus, warnings are ignored here. An account with only warnings returns
        /// false.
        /// </summary>
        public bool HasError()
        {
            foreach (UserAccountErrors uae in this.m_listAccountErrors)
            {
                if (uae.GetStatus() == AccountStatus.asError)
                    return true;
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// One instance of UserQA describes one set of QA assotiated with the multi-ST product (FastDraft etc.)
    /// And usually belongs to the UserAccount
    /// </summary>
    public class UserQA
    {
        #region Constructor, Destructor
        public UserQA(string strQ, string strA)
        {
            this.m_strQ = strQ;
            this.m_strA = strA;
        }
        public UserQA(ProfilePreload.UserQA source)
        {
            this.m_strQ = source.m_strQ;
            this.m_strA = source.m_strA;
        }
        #endregion
        #region Fields
        protected string m_strQ;
        protected string m_strA;
        #endregion
        #region Protected members

        public string GetStrQ() { return m_strQ; }
        public string GetStrA() { return m_strA; }
    
        #endregion
    }
};
