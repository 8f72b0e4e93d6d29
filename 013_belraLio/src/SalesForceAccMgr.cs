/*
 * Changes a Salesforce user's password through the SOAP API. LogOn picks the endpoint, logs in and
 * attaches the session. ChangePassword then looks up the user's Id by username and sets the new
 * password. Failures in either are stored for GetLastError and rethrown.
 */
using System;
using SFAPI;

namespace belraLio
{
    public class SalesForceAccMgr : IGoogleAccMgr
    {
        CAppsException lastError;
        string m_tocken;
        string m_admin;
        string m_password;


        public SalesForceAccMgr() { }

        public IAppsException GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        /// are not doubled again. "O'Neil" becomes "O\'Neil", and null becomes empty.
        /// </summary>
        static string EscapeSoqlLiteral(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
        }

        public void ChangePassword(string userName, string newPwd)
        {
		    try
		    {
                QueryResult qr = m_s.query("SELECT Id FROM User WHERE Username='" + EscapeSoqlLiteral(userName) + "'");

                // Only the first matching record is used. A query with no match fails here and is
                // recorded like any other error.
                sObject o     = qr.records[0];

                m_s.setPassword(o.Id, newPwd);
		    }
		    catch(Exception e)
		    {
                lastError = new CAppsException(e);
                throw;
            }
		    return;
        }

        public string GetSFURL()
        {
            string salesforceURL = "https://salesforce.com/services/Soap/u/24.0"; 

            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\EllaVan\\Password Manager");
            if (rk == null || (rk != null && rk.GetValue("salesforce_url", "") == string.Empty))
            {
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\EllaVan\\Password Manager");
            }

            // A non-empty salesforce_url from whichever key was opened replaces the built-in URL.
            if (rk != null)
            {
                string custom_SF_url = rk.GetValue("salesforce_url", "").ToString();
                if (custom_SF_url != "")
                    salesforceURL = custom_SF_url;
            }

            return salesforceURL;
        }


        SFAPI.SforceService m_s;
        SFAPI.LoginResult m_lr;

        public void LogOn(string tocken, string admin, string password)
        {

            m_tocken = tocken;
            m_admin = admin;
            m_password = password;
            try
            {
                m_s = new SforceService(GetSFURL());

                // Salesforce login takes the password with the security token appended.
                m_lr = m_s.login(m_admin, password + tocken);        
            }
            catch(Exception e)
		    {
                lastError = new CAppsException(e);
                throw;
            }

            // Later calls must go to the server URL that login returns, not to the login endpoint.
            // This runs only after a successful login, because the catch rethrows.
            m_s.Url = m_lr.serverUrl;


            // Create a new session header object and set the session id to that
            // returned by the login operation.
            m_s.SessionHeaderValue       = new SFAPI.SessionHeader();
            m_s.SessionHeaderValue.sessionId = m_lr.sessionId;
        }

        public void LogOff() 
        {
            m_s.logout();
        }


    }
}
