/*
 * Finds domain controller host names for a client address by reading the Active Directory
 * configuration partition directly. getDCbyIP turns a dotted domain name into an LDAP path and
 * walks the subnet objects under the Sites container until one covers the address. It then
 * collects the servers of that subnet's site. When that yields nothing, it falls back to
 * getAllDCs, which lists the servers of every site. The constructor separately loads privalio.dll
 * and keeps an instance of its AD_Utils type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Net;
using System.DirectoryServices;

namespace belraLio
{
    /// <summary>
    /// Wraps a PrivaLio.AD_Utils instance from privalio.dll, and adds its own site-based
    /// domain controller lookup that queries the directory directly.
    /// </summary>
    public class AD_Utils : IAD_Utils
    {
        Object m_AD_Utils;
        Type   m_tAD_Utils;

        public AD_Utils()
        {
            // The path is the folder of the process's main module plus the file name, so the DLL
            // must sit beside the executable whatever the working directory is. CreateInstance
            // returns null for an unknown type name, which makes the GetType call throw.
            Assembly lorveraLib = Assembly.LoadFile(Directory.GetParent(Process.GetCurrentProcess().MainModule.FileName) + "\\privalio.dll");
            m_AD_Utils = lorveraLib.CreateInstance("PrivaLio.AD_Utils");
            m_tAD_Utils = m_AD_Utils.GetType();
        }

        /// <summary>
        /// Appends the first dNSHostName of each server object below the named site. Any directory
        /// error is swallowed, so the list keeps only what was added before the failure, possibly
        /// nothing.
        /// </summary>
        static private void getServersFromSite(string siteName,string domname, System.Collections.ArrayList DC_list)		
        {
            try
            {
                string ADpath = "LDAP://CN=" + siteName + ",CN=Sites,CN=Configuration," + domname;
                string propertyName = "dNSHostName";
                string[] properties = new string[] { propertyName };

                using ( DirectoryEntry entry = new DirectoryEntry( ADpath ) )
                using ( DirectorySearcher mySearcher = new DirectorySearcher( entry, "(objectcategory=server)", properties, SearchScope.Subtree ) )
                using ( SearchResultCollection result = mySearcher.FindAll() )
                {
                    foreach (SearchResult sr in result)
				    {
					    if( sr.Properties.Contains(propertyName) )
						    DC_list.Add(sr.Properties[propertyName][0].ToString());
			        }
			    }
             }
             catch(Exception)
             {
             }

            return;
        }

        /// <summary>
        /// Builds LDAP domain components: "corp.example.com" gives "DC=corp,DC=example,DC=com",
        /// because each label gets "DC=" and a comma, and the final comma is cut. Empty or null
        /// input makes Remove or Split throw; the exception is caught and "" is returned.
        /// </summary>
        static private string FDNameToLDAPDomainName(string fdname)
        {
        	string ret = "";
            try
            {
                string[] nms = fdname.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
            
                foreach (string nm in nms)
			    {
				    ret += "DC=" + nm+",";
			    }
			    ret = ret.Remove(ret.Length-1);
            }
            catch(Exception)
            {
            }
			
			return ret;
        }

        public object[] getAllDCs(string ipstring,string friendlyDomainName)
        {
            var DC_list = new System.Collections.ArrayList();
            var ip  = IPAddress.Parse(ipstring);

            var ldapdomainname = FDNameToLDAPDomainName(friendlyDomainName);

            var dirEntryPath = "LDAP://CN=Sites,CN=Configuration," + ldapdomainname;
            var propertyName = "dNSHostName";
            var properties   = new string[] { propertyName };

            using ( DirectoryEntry dirEntry = new DirectoryEntry( dirEntryPath ) )
            using ( DirectorySearcher myDirectorySearcher = new DirectorySearcher( dirEntry, "(objectcategory=server)", properties, SearchScope.Subtree ) )
            using ( SearchResultCollection myResults = myDirectorySearcher.FindAll() )
            {
                foreach (SearchResult deRes in myResults)
                {
                    if (deRes.Properties.Contains(propertyName))
                        DC_list.Add(deRes.Properties[propertyName][0].ToString());
                }
            } //result's using scope

            return DC_list.ToArray();
    }

        static bool IsInSubnet(string ipAddress, string cidr)
        {
            var parts       = cidr.Split('/');
            var baseAddress = BitConverter.ToInt32(IPAddress.Parse(parts[0]).GetAddressBytes(), 0);
            var address     = BitConverter.ToInt32(IPAddress.Parse(ipAddress).GetAddressBytes(), 0);
            // A prefix of 0 masks nothing: -1 << 32 would stay all ones, as C# masks the shift.
            var prefix      = int.Parse(parts[1]);
            var mask        = prefix == 0 ? 0 : IPAddress.HostToNetworkOrder(-1 << (32 - prefix));

            return 
            (   
                (baseAddress & mask) == (address & mask)
            );
        }

        public object[] getDCbyIP(string ipstring, string friendlyDomainName)
        {
            var DC_list = new System.Collections.ArrayList();

            var ip = IPAddress.Parse(ipstring);

            var ldapdomainname = FDNameToLDAPDomainName(friendlyDomainName);

            var attribname = "siteObject";
            var subnetattribname = "name";
            var dirEntryPath = "LDAP://CN=Sites,CN=Configuration," + ldapdomainname;
            using ( var myDirectoryEntry = new DirectoryEntry( dirEntryPath ) )
            using ( DirectorySearcher myDirectorySearcher = new DirectorySearcher( myDirectoryEntry ) )
            {
                myDirectorySearcher.Filter = "(objectClass=subnet)";
                using ( SearchResultCollection myResults = myDirectorySearcher.FindAll() )
		        {
		            
                    string str = "";
                    string subnetStr = "";
                    foreach( SearchResult deRes in myResults )
                    {
						if( deRes.Properties.Contains(subnetattribname) )
							subnetStr = deRes.Properties[subnetattribname][0].ToString();

			            if (IsInSubnet(ipstring, subnetStr))
				        {
                               if( deRes.Properties.Contains(attribname) )
								  str = deRes.Properties[attribname][0].ToString();

                               // siteObject holds a distinguished name such as
                               // "CN=Branch,CN=Sites,...". The first comma-separated part minus
                               // its three-character "CN=" prefix gives "Branch".
                               string[] str_ar = str.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);

					           string sitename = str_ar.Length > 0 ? str_ar[0].Substring(3) : null;


					           if (sitename != null)
					               getServersFromSite(sitename,ldapdomainname,DC_list);
						       // Only the first covering subnet is used, even when its site yields
						       // no servers.
						       break;
				        }
                    }
                } // result's using scope
            } //searcher entry's using scope

            // An empty list falls back to every server, whether no subnet matched, the site had no
            // servers or the site lookup failed.
            if (DC_list.Count == 0)
                return this.getAllDCs(ipstring,friendlyDomainName);

            return DC_list.ToArray();
        }
    }
}
