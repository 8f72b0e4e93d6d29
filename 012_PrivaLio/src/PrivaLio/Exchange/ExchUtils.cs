/*
 * Finds Exchange organizations and Exchange server entries in Active Directory. It resolves a
 * domain's forest root and searches the Exchange container under that forest's Configuration
 * partition. Each public method first calls isVisible to check that an organization container
 * exists. It then builds an LDAP path from the root domain's distinguishedName. Failures are
 * traced and rethrown as a new Exception that wraps the original. The s-prefixed variants use the
 * current user's domain.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Diagnostics;
using System.Collections.Generic;


namespace PrivaLio.Exchange
{
	public class ExchUtils
	{
		/// <summary>
		/// Gets the exch servers.
		/// </summary>
		/// <param name="msExchOrganization">The ms exch organization.</param>
		/// <param name="domainName">Complete name of the domain.</param>
		/// <returns></returns>
        public static List<DirectoryEntry> GetExchServers(string msExchOrganization, string domainName)
		{
			try
			{   
				// When no organization container exists, this returns null, while
				// GetExchOrganizations returns an empty array in the same case.
				if ( !isVisible( domainName ) )
					return null;

				DirectoryContext dc = new DirectoryContext(DirectoryContextType.Domain, domainName);
                // Uses the forest root domain, not the given domain, because the Configuration
                // partition is shared forest-wide. For example, "DC=a,DC=b" gives
                // "CN=Configuration,DC=a,DC=b".
                string rootDomain = Domain.GetDomain(dc).Forest.RootDomain.GetDirectoryEntry().Properties["distinguishedName"][0].ToString();

                // The organization name goes straight into the CN, so it must match the container
                // name returned by GetExchOrganizations.
                string path = string.Format("LDAP://CN=Servers,CN={0},CN=Microsoft Exchange,CN=Services,CN=Configuration,{1}", 
                    msExchOrganization, rootDomain);
				DirectoryEntry de = new DirectoryEntry(path);
				DirectorySearcher ds = new DirectorySearcher(de, "(ObjectClass=msExchExchangeServer)");
				SearchResultCollection src = ds.FindAll();
				List<DirectoryEntry> retVal = new List<DirectoryEntry>();

				// Each result becomes a separate DirectoryEntry for the caller to use.
				foreach (SearchResult sr in src)
				{
					retVal.Add(sr.GetDirectoryEntry());
				}

				return retVal;
			}
			catch(Exception e)
			{
                // Exceptions from isVisible and from the lookups are also caught here, so callers
                // see only the wrapped exception.
                Trace.TraceError("{0}{1}", e.Message, e.StackTrace);

				throw new Exception(string.Format("Failed to enumerate Exchange servers:{0}", e.Message), e);
			}
		}

        public static List<DirectoryEntry> sGetExchServers(string msExchOrganization)
        {
            // Environment.UserDomainName gives the logon user's domain name, which
            // DirectoryContext then resolves.
            return GetExchServers(msExchOrganization, Environment.UserDomainName);
        }

		/// <summary>
		/// Has no error handling of its own. Directory or lookup failures propagate to the calling
		/// method's catch.
		/// </summary>
		private static bool isVisible( string domainName )
		{
			DirectoryContext dc = new DirectoryContext(DirectoryContextType.Domain, domainName);
			string rootDomain = Domain.GetDomain(dc).Forest.RootDomain.GetDirectoryEntry().Properties["distinguishedName"][0].ToString();

			string path = string.Format("LDAP://CN=Microsoft Exchange,CN=Services,CN=Configuration,{0}", rootDomain);

			DirectoryEntry de = new DirectoryEntry(path);
			DirectorySearcher ds = new DirectorySearcher(de, "(objectClass=msExchOrganizationContainer)");
			SearchResult sr = ds.FindOne();

			// True when at least one msExchOrganizationContainer exists under the Exchange
			// services container.
			return sr != null;
		}

        /// <summary>
        /// Gets the exch organizations.
        /// </summary>
        /// <param name="domainName">Name of the domain.</param>
        /// <returns></returns>
        public static string[] GetExchOrganizations(string domainName)
        {
            try
            {
                if ( !isVisible(domainName) )
                    return new string[] { };

                DirectoryContext dc = new DirectoryContext(DirectoryContextType.Domain, domainName);
                string rootDomain = Domain.GetDomain(dc).Forest.RootDomain.GetDirectoryEntry().Properties["distinguishedName"][0].ToString();

                string path = string.Format("LDAP://CN=Microsoft Exchange,CN=Services,CN=Configuration,{0}", 
                    rootDomain);

                DirectoryEntry de = new DirectoryEntry(path);
                DirectorySearcher ds = new DirectorySearcher(de, "(objectClass=msExchOrganizationContainer)");
                SearchResultCollection src = ds.FindAll();
                // The result has one slot per container found, so it is empty when the search
                // returns nothing.
                string[] retVal = new string[src.Count];

                for (int i = 0; i < src.Count; i++)
                {
                    // Reads the first value of each container's "name" property.
                    retVal[i] = src[i].Properties["name"][0].ToString();
                }

                return retVal;
            }
            catch (Exception e)
            {
                Trace.TraceError("{0}{1}", e.Message, e.StackTrace);

                throw new Exception(string.Format("Failed to enumerate Exchange organizations:{0}", e.Message), e);
            }
        }

        public static string[] sGetExchOrganizations()
        {
            // Same lookup as GetExchOrganizations, run for the current user's domain.
            return GetExchOrganizations(Environment.UserDomainName);
        }
	}
}
