/*
 * Changes a Google Apps user's password through an AppsService opened by LogOn. LogOn must run
 * first, and the credentials it keeps are used to reconnect. Each failure is stored for
 * GetLastError before being rethrown.
 */
using System;
using Google.GData.Apps;
using Google.GData.Extensions.Apps;
using System.Security.Cryptography.X509Certificates;
using Google.GData.Client;

namespace belraLio
{
    public class GoogleAccMgr : IGoogleAccMgr
    {
        AppsService m_gService;

        CAppsException lastError;
        
        public GoogleAccMgr()
        {
        }

        public IAppsException GetLastError()
        {
            return lastError;
        }

        public void ChangePassword(string userName,string newPwd)
        {
		    try
		    {
                UserEntry u = null;
                userName = userName.Split(new char[]{'@'})[0];

                if(String.IsNullOrEmpty(userName))
                {
				    throw new AppsException("1301", null, "The user name is empty!");
			    }

                try
                {
                   u = m_gService.RetrieveUser(userName);
                }
                catch
                {
                   m_gService = null;
                   LogOn(email, pwd, domain);
                   u = m_gService.RetrieveUser(userName);
                }

				u.Login.Password = newPwd;
				m_gService.UpdateUser(u);
		    }
            catch(AppsException e)
            {
                lastError = new CAppsException(e);
                throw;
            }
            catch(GDataRequestException e)
		    {
                lastError = new CAppsException(e);
                throw;
		    }
		    catch(Exception e)
		    {
                lastError = new CAppsException(e);
                throw;
            }
		    return;
        }

        public void LogOn(string  adminEmail, string  password, string  domain)
        {
            try
            {
                // An existing service is kept, so a new call with other credentials has no effect
                // until LogOff or a failed lookup clears it.
                if (m_gService == null)
                {
                    m_gService = new AppsService(domain, adminEmail, password);
                    email = adminEmail;
                    this.domain = domain;
                    pwd = password;
                }

		    }
		    catch(Exception e)
		    {
                lastError = new CAppsException(e);
                throw;
		    }
            return;
        }

        string email;
        string domain;
        string pwd;

        public void LogOff() 
        {
            m_gService = null;	
            return;
        }
    }
}
