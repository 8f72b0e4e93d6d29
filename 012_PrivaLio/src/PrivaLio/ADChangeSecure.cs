using System.DirectoryServices;
using System.Security.Principal;

namespace PrivaLio
{
    /// <summary>
    /// Names the account behind a SID for the change and event reports.
    /// </summary>
    public class ADChangeSecure
    {
        /// <summary>
        /// "DOMAIN\name" from the security authority, else the account name found in the directory
        /// at domainAddress (a naming context such as "DC=corp,DC=example"); empty when neither knows
        /// the SID.
        /// </summary>
        public string GetNameBySID(string sid, string domainAddress)
        {
            try
            {
                return new SecurityIdentifier(sid).Translate(typeof(NTAccount)).Value;
            }
            catch
            {
            }
            try
            {
                using (DirectoryEntry root = new DirectoryEntry("LDAP://" + domainAddress))
                using (DirectorySearcher searcher = new DirectorySearcher(root, "(objectSid=" + sid + ")", new string[] { "sAMAccountName" }))
                {
                    SearchResult found = searcher.FindOne();
                    return found == null ? string.Empty : (string)found.Properties["sAMAccountName"][0];
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
