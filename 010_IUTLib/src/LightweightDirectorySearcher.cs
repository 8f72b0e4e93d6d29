/*
 * Runs paged LDAP subtree searches against one server through a single LdapConnection that the
 * object owns and releases in Dispose. Each FindAll call builds a new request from the stored base
 * distinguished name, Filter and PropertiesToLoad, so those fields can change between calls.
 * SearchResults receives the connection, the page size and the server page time limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;

namespace IUTLib
{
    public class LightweightDirectorySearcher : IDisposable
    {
        public string Filter;
        public int PageSize = 1000;
        public TimeSpan ServerPageTimeLimit = new TimeSpan(0, 0, -1);
        public string[] PropertiesToLoad;

        private LdapConnection cn = null;
        private string domain = null;

        /// <summary>
        /// Callers that search with changing filters set Filter and PropertiesToLoad afterwards.
        /// </summary>
        public LightweightDirectorySearcher(string ldapServer, string distinguishedName)
            : this(ldapServer, distinguishedName, null, null)
        {
        }

        public LightweightDirectorySearcher(string ldapServer, string distinguishedName, string filter, string[] propertiesToLoad)
        {
            cn = new LdapConnection(ldapServer);
            // Referrals are not chased, so results come only from the named server.
            cn.SessionOptions.ReferralChasing = ReferralChasingOptions.None;

            domain = distinguishedName;
            Filter = filter;
            PropertiesToLoad = propertiesToLoad;

        }

        public SearchResults FindAll()
        {
            SearchRequest request = new SearchRequest(domain, Filter, SearchScope.Subtree, PropertiesToLoad);
            return new SearchResults(cn, request, PageSize, ServerPageTimeLimit);
        }



        /// <summary>
        /// Takes the first entry of a FindAll enumeration and returns null when there is none. The
        /// enumerator is disposed if it implements IDisposable.
        /// </summary>
        public SearchResultEntry FindOne()
        {
            SearchResultEntry temp = null;

            SearchResultEntry returnValue = null;
            IEnumerator enm = FindAll().GetEnumerator();

            using (enm as IDisposable)
            {
                if (enm.MoveNext())
                {
                    temp = (SearchResultEntry)enm.Current;
                    returnValue = temp;
                }
            }
            return returnValue;
        }

        public void Dispose()
        {
            if (cn != null)
            {
                cn.Dispose();
            }
        }
    }
}
