using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace PrivaLio
{
    /// <summary>
    /// Shared helpers of the products. Every member is static; the class is not static because
    /// belraLio.AD_Utils creates an instance of it by reflection.
    /// </summary>
    public class AD_Utils
    {
        private const string FILE_NAME_DATE_FORMAT = "yyyy-MM-dd_HH-mm-ss";
        // Characters that would break the '#', '~' and dump delimiters of the collected files.
        private const string ESCAPED_CHARS = "%#~\r\n\x1f\xfe";

        #region Edition
        /// <summary>
        /// True when the product's registry key (HKLM\SOFTWARE\EllaVan\productKey, or its
        /// Wow6432Node copy) holds a nonzero FullVersion value; a missing key or value is the
        /// free edition.
        /// </summary>
        public static bool IsFullVersion(string productKey)
        {
            using (RegistryKey key = LicenseHelper.OpenProductKey(productKey, false))
            {
                if (key == null)
                    return false;
                int full;
                return int.TryParse(Convert.ToString(key.GetValue("FullVersion", 0)), out full) && full != 0;
            }
        }

        public static void GetProductVersionByAssembly(Assembly asm, out int vMajor, out int vMinor)
        {
            Version v = asm.GetName().Version;
            vMajor = v.Major;
            vMinor = v.Minor;
        }
        #endregion

        #region Domain
        /// <summary>
        /// Reads the default naming context of the domain (e.g. "DC=corp,DC=example,DC=com") from
        /// its RootDSE and gives the DNS name made from it ("corp.example.com"). Directory errors
        /// reach the caller.
        /// </summary>
        public static void GetDomainParameters(string domain, ref string defaultNamingContext, ref string domainFQDN)
        {
            string path = string.IsNullOrEmpty(domain) ? "LDAP://RootDSE" : "LDAP://" + domain + "/RootDSE";
            using (DirectoryEntry root = new DirectoryEntry(path))
            {
                defaultNamingContext = root.Properties["defaultNamingContext"].Value.ToString();
            }
            List<string> parts = new List<string>();
            foreach (string rdn in defaultNamingContext.Split(','))
            {
                string s = rdn.Trim();
                if (s.StartsWith("DC=", StringComparison.OrdinalIgnoreCase))
                    parts.Add(s.Substring(3));
            }
            domainFQDN = string.Join(".", parts.ToArray());
        }

        /// <summary>
        /// Adds the DNS names of the domain controllers (computer accounts flagged
        /// SERVER_TRUST_ACCOUNT) found under the naming context. When the directory cannot be
        /// searched, the domain's DNS name is added so the caller still has one server to ask.
        /// </summary>
        public static void GetDCList_Reliable(string defaultNamingContext, string domainFQDN, List<string> dcList)
        {
            try
            {
                string path = string.IsNullOrEmpty(domainFQDN) ? "LDAP://" + defaultNamingContext : "LDAP://" + domainFQDN + "/" + defaultNamingContext;
                using (DirectoryEntry entry = new DirectoryEntry(path))
                using (DirectorySearcher searcher = new DirectorySearcher(entry, "(&(objectCategory=computer)(userAccountControl:1.2.840.113556.1.4.803:=8192))", new string[] { "dNSHostName" }, SearchScope.Subtree))
                using (SearchResultCollection results = searcher.FindAll())
                {
                    foreach (SearchResult sr in results)
                    {
                        if (sr.Properties.Contains("dNSHostName"))
                        {
                            string dc = sr.Properties["dNSHostName"][0].ToString();
                            if (!dcList.Contains(dc))
                                dcList.Add(dc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("GetDCList_Reliable: " + ex.Message);
            }
            if (dcList.Count == 0 && !string.IsNullOrEmpty(domainFQDN))
                dcList.Add(domainFQDN);
        }

        /// <summary>
        /// "dom\jSMITH" gives "DOM\Jsmith" and "bob" gives "Bob": the domain upper-cased and the
        /// name with one capital, so one user is written the same way whatever the source.
        /// </summary>
        public static string GetEllaVanCapitalizedUserName(string userName)
        {
            return PrivaLio.DataBase.SC.SCChangeElem.GetActualUserName(userName);
        }

        public static string GeneratePassword(int length)
        {
            const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            const string lower = "abcdefghijkmnopqrstuvwxyz";
            const string digits = "23456789";
            const string special = "!@#$%^&*-_=+";
            string[] sets = new string[] { upper, lower, digits, special };
            byte[] random = new byte[length];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                rng.GetBytes(random);
            StringBuilder sb = new StringBuilder(length);
            // The first four characters take one from each set, so the password meets the
            // domain's complexity rule; the rest come from all sets.
            for (int i = 0; i < length; i++)
            {
                string set = i < sets.Length ? sets[i] : sets[random[i] % sets.Length];
                sb.Append(set[random[i] % set.Length]);
            }
            return sb.ToString();
        }
        #endregion

        #region Server
        public static string GetServer()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// The DNS name of the machine the report is made on, as shown in mails and reports.
        /// </summary>
        public static string GetServerWhereGeneratedString()
        {
            try
            {
                return Dns.GetHostEntry(Dns.GetHostName()).HostName;
            }
            catch (Exception)
            {
                return GetServer();
            }
        }
        #endregion

        #region Text
        public static string GetTextRedHTML(string text, bool bold)
        {
            return "<font color=\"red\">" + (bold ? "<b>" + text + "</b>" : text) + "</font>";
        }

        /// <summary>
        /// Matches the whole string against a template where '*' stands for any run of characters
        /// and '?' for zero or one character, ignoring case. An empty template matches anything.
        /// </summary>
        public static bool IsInWildcards(string value, string wildcard)
        {
            return IsInWildcards2(value, wildcard, null);
        }

        /// <summary>
        /// As IsInWildcards, and adds to captures what each '*' and '?' matched, in order.
        /// </summary>
        public static bool IsInWildcards2(string value, string wildcard, List<string> captures)
        {
            string template = (wildcard ?? string.Empty).Trim();
            if (template.Length == 0)
                template = "*";
            string pattern = Regex.Escape(template).Replace("\\*", "(.*)").Replace("\\?", "(.?)");
            Match m = Regex.Match(value ?? string.Empty, "^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (m.Success && captures != null)
            {
                for (int i = 1; i < m.Groups.Count; i++)
                    captures.Add(m.Groups[i].Value);
            }
            return m.Success;
        }

        /// <summary>
        /// Writes the characters that delimit collected files ('%', '#', '~', line breaks and the
        /// dump delimiters) as %XX; escapeSpace also writes spaces as %20.
        /// </summary>
        public static string EscapeString(string value, bool escapeSpace)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (ESCAPED_CHARS.IndexOf(c) >= 0 || (escapeSpace && c == ' '))
                    sb.Append('%').Append(((int)c).ToString("X2"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Turns every %XX back into its character; a '%' not followed by two hex digits stays.
        /// </summary>
        public static string UnescapeString(string value)
        {
            if (string.IsNullOrEmpty(value) || value.IndexOf('%') < 0)
                return value;
            StringBuilder sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                int code;
                if (value[i] == '%' && i + 2 < value.Length
                    && int.TryParse(value.Substring(i + 1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                {
                    sb.Append((char)code);
                    i += 2;
                }
                else
                    sb.Append(value[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The form in which passwords are stored (registry, task files, command lines): the
        /// UTF-8 bytes, each XORed with a byte of the mask, as Base64. DecodeString reverses it.
        /// </summary>
        public static string EncodeString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            return Convert.ToBase64String(Mask(Encoding.UTF8.GetBytes(value)));
        }

        /// <summary>
        /// Gives back what EncodeString stored; a value that is not in that form yields
        /// string.Empty.
        /// </summary>
        public static string DecodeString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            try
            {
                return Encoding.UTF8.GetString(Mask(Convert.FromBase64String(value)));
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        private static byte[] Mask(byte[] data)
        {
            byte[] mask = Encoding.ASCII.GetBytes("PrivaLio");
            for (int i = 0; i < data.Length; i++)
                data[i] ^= mask[i % mask.Length];
            return data;
        }

        public static string ByteToHec(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
        #endregion

        #region Files
        /// <summary>
        /// The date part of session and change file names; ParseDateTime reads it back.
        /// </summary>
        public static string ConstructFileName(DateTime dt)
        {
            return dt.ToString(FILE_NAME_DATE_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the date at the start of a file name made with ConstructFileName, with the given
        /// ending removed first; DateTime.MinValue when the name holds no such date.
        /// </summary>
        public static DateTime ParseDateTime(string fileName, string ending)
        {
            string name = fileName ?? string.Empty;
            if (!string.IsNullOrEmpty(ending) && name.EndsWith(ending, StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - ending.Length);
            DateTime dt;
            if (name.Length >= FILE_NAME_DATE_FORMAT.Length
                && DateTime.TryParseExact(name.Substring(0, FILE_NAME_DATE_FORMAT.Length), FILE_NAME_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;
            return DateTime.MinValue;
        }
        #endregion

        #region Memory
        public static void Perform_GC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Counts the calls and collects on every limit-th one.
        /// </summary>
        public static void Perform_GC(ref long counter, long limit)
        {
            counter++;
            if (counter >= limit)
            {
                counter = 0;
                Perform_GC();
            }
        }
        #endregion
    }
}
