using System.Collections.Generic;
using System.DirectoryServices;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.ADWatcher
{
    /// <summary>
    /// Lists the computers of a domain, OU or site from Active Directory.
    /// </summary>
    public static class ADWatcherUtils2
    {
        private const string DomainControllerFilter = "(userAccountControl:1.2.840.113556.1.4.803:=8192)";
        private const string ServerFilter = "(operatingSystem=*Server*)";

        /// <summary>
        /// Computers of the given kinds under a domain (DNS name) or container (distinguished name).
        /// </summary>
        public static List<string> GetComputers(string domain, ComputerType type)
        {
            List<string> kinds = new List<string>();
            if (ComputerTypeHelper.IsSet(type, ComputerType.DomainControllers))
                kinds.Add(DomainControllerFilter);
            if (ComputerTypeHelper.IsSet(type, ComputerType.MemberServers))
                kinds.Add("(&" + ServerFilter + "(!" + DomainControllerFilter + "))");
            if (ComputerTypeHelper.IsSet(type, ComputerType.Workstations))
                kinds.Add("(!" + ServerFilter + ")");
            if (kinds.Count == 0)
                return new List<string>();
            string filter = "(&(objectCategory=computer)(|" + string.Join(string.Empty, kinds.ToArray()) + "))";
            using (DirectoryEntry root = new DirectoryEntry("LDAP://" + domain))
                return FindNames(root, filter);
        }

        /// <summary>
        /// The domain controllers placed in the site; a site holds no other computers.
        /// </summary>
        public static List<string> GetADSiteComputers(string site, ComputerType type)
        {
            if (!ComputerTypeHelper.IsSet(type, ComputerType.DomainControllers))
                return new List<string>();
            string configuration;
            using (DirectoryEntry rootDse = new DirectoryEntry("LDAP://RootDSE"))
                configuration = (string)rootDse.Properties["configurationNamingContext"].Value;
            using (DirectoryEntry servers = new DirectoryEntry("LDAP://CN=Servers,CN=" + site + ",CN=Sites," + configuration))
                return FindNames(servers, "(objectClass=server)");
        }

        private static List<string> FindNames(DirectoryEntry root, string filter)
        {
            List<string> names = new List<string>();
            using (DirectorySearcher ds = new DirectorySearcher(root, filter, new string[] { "dNSHostName", "name" }, SearchScope.Subtree))
            {
                ds.PageSize = 1000;
                using (SearchResultCollection results = ds.FindAll())
                {
                    foreach (SearchResult sr in results)
                    {
                        string property = sr.Properties.Contains("dNSHostName") ? "dNSHostName" : "name";
                        names.Add(sr.Properties[property][0].ToString());
                    }
                }
            }
            return names;
        }
    }
}
