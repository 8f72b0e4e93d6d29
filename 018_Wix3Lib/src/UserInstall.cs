using System;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;

using Microsoft.Deployment.WindowsInstaller;

namespace Wix3Lib
{
    static class UserInstall
    {
        /// <summary>
        /// The user running setup, as DOMAIN\user.
        /// </summary>
        internal static string CurrentUser
        {
            get { return Environment.UserDomainName + "\\" + Environment.UserName; }
        }

        /// <summary>
        /// The names of the built-in accounts differ with the system's language; each property
        /// gets the local name of its account.
        /// </summary>
        public static void FillLocalisedUsers(Session session)
        {
            session["ADMINISTRATORS_GROUP"] = LocalName(WellKnownSidType.BuiltinAdministratorsSid);
            session["USERS_GROUP"] = LocalName(WellKnownSidType.BuiltinUsersSid);
            session["NETWORK_SERVICE_USER"] = LocalName(WellKnownSidType.NetworkServiceSid);
        }

        /// <summary>
        /// True when the account is a member, directly or through a group, of the local
        /// Administrators group.
        /// </summary>
        public static bool IsLocalAdmin(string user)
        {
            using (PrincipalContext machine = new PrincipalContext(ContextType.Machine))
            using (GroupPrincipal admins = GroupPrincipal.FindByIdentity(machine, IdentityType.Sid, new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Value))
            {
                foreach (Principal member in admins.GetMembers(true))
                {
                    if (String.Equals(member.SamAccountName, user, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        private static string LocalName(WellKnownSidType sid)
        {
            return new SecurityIdentifier(sid, null).Translate(typeof(NTAccount)).Value;
        }
    }
}
