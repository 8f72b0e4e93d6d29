/*
 * Runs one LDAP search page by page and yields the entries of all pages as a single sequence. The
 * constructor attaches a paging control to the request. Each pass of the enumerator resends that
 * request, yields the page's entries, and copies the server's cookie into the control. The loop
 * stops when the cookie comes back empty.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;

namespace IUTLib
{
    public class SearchResults : IEnumerable
    {   
        private SearchRequest  m_request;
        private PageResultRequestControl  m_pageRequestControl;
        private LdapConnection  m_connection;
        private TimeSpan  m_serverPageTimeLimit;

        public SearchResults(LdapConnection connection, SearchRequest request, int pageCount, TimeSpan serverPageTimeLimit) 
        {    
            m_pageRequestControl= new PageResultRequestControl(pageCount);   
            m_request = request;
            // The control is added to the caller's request object, so each new SearchResults built
            // on the same request adds another control.
            m_request.Controls.Add(m_pageRequestControl);
            m_connection = connection;
            m_serverPageTimeLimit = serverPageTimeLimit;
        }

        public IEnumerator GetEnumerator() 
        {
            PageResultResponseControl pageResponse = null;
            do 
            {
                SearchResponse response = (SearchResponse) m_connection.SendRequest(m_request, m_serverPageTimeLimit);
                
                if (response.ResultCode != ResultCode.Success)
                {
                    throw new Exception(String.Format("Error: LDAP search failed. ResultCode: '{0}'", response.ResultCode));
                }

                // A response must carry exactly one control, and it must be the paging one;
                // otherwise enumeration stops with an exception.
                if (response.Controls.Length != 1 || !(response.Controls[0] is PageResultResponseControl))
                {
                    throw new Exception("Error: Server doesn't support page controls");
                }

                foreach (SearchResultEntry entry in response.Entries) 
                {
                    yield return entry;
                }
                pageResponse = (PageResultResponseControl) response.Controls[0];
                // The next request resumes where this page ended. An empty cookie means the last
                // page was read, and it leaves the control ready for a new enumeration from the
                // first page.
                m_pageRequestControl.Cookie = pageResponse.Cookie;

            } while (m_pageRequestControl.Cookie.Length != 0);
        }
    }
}
