using System.Security.Principal;

namespace PrivaLio
{
    /// <summary>Names of the accounts behind the SIDs found in audit events.</summary>
    public class ADChangeSecure
    {
        /// <summary>
        /// The account name ("DOMAIN\user") of a SID. domain is the short name of the domain the
        /// event came from; the SID is resolved by the system, which throws where it cannot.
        /// </summary>
        public string GetNameBySID(string sid, string domain)
        {
            return new SecurityIdentifier(sid).Translate(typeof(NTAccount)).Value;
        }
    }
}
