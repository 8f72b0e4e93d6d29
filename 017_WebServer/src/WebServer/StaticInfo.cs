/*
 * Holds application-wide values: product names, an embedded license key, the assembly version and
 * a tracing switch. Edition and license checks are delegated to the PrivaLio library. The static
 * constructor runs once before first use, reads the tracing flag from the registry and attaches a
 * file trace listener, and TraceInformation writes only when that flag is on. GetUserPolicy
 * queries a domain over WMI and packs the values into a FilterOptions, or puts the error text into
 * its FilterName.
 */
using System;
using System.Linq;
using System.Web;
using System.Management;
using System.Diagnostics;
using System.ComponentModel;

using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Security.Principal;
using System.Web.Hosting;
using PrivaLio;

namespace WebServer
{
    public static class StaticInfo  // all-app methods collection
    {
        #region static fields

        /// <summary>
        /// Read by the password form to decide whether to fetch the policy after a failed change;
        /// defaults to false.
        /// </summary>
        public static bool s_showPolicySettings = false;

        // software registry setting
        private static readonly string s_productName = StringResolver.Resolve(-1679451678);
        private static readonly string m_productDisplayName = StringResolver.Resolve(-1679451891);

        private readonly static string[] licKey = new string[] { StringResolver.Resolve(-1679451852) };            // the license key

        private static readonly string m_ver = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);           // web server version

        /// <summary>
        /// Set only by UpdateValues; the IsFullVersion and License properties compute fresh values
        /// instead of reading these.
        /// </summary>
        private static bool                m_fullVersion;
        private static LicenseHelper       m_licHelper;

        private static bool m_tracingEnabled = false;
        #endregion

        #region static ctor

        /// <summary>
        /// In fact - static c-tor exists here for enabling tracing
        /// </summary>
        static StaticInfo()
        {
            // The registry read and the file creation run as the worker process identity.
            using (System.IDisposable disposableImpersonationContext = HostingEnvironment.Impersonate())
            {
                // check the event logging settings key
                Object key =
                    Registry.GetValue(StringResolver.Resolve(-1679456071) + s_productName, StringResolver.Resolve(-1679451847), null);

                // Tracing turns on only when the registry value exists and its text equals the
                // resolved value; any other value leaves it false.
                if (key != null)
                {
                    if (key.ToString() == StringResolver.Resolve(-1679456007))
                    {
                        m_tracingEnabled = true;
                    }
                }
                else
                {
                    m_tracingEnabled = false; // by default tracing is disabled
                }
                var logPathTest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.Resolve(-1679451820));
                if (!Directory.Exists(logPathTest))
                {
                    Directory.CreateDirectory(logPathTest);
                }
                // FileMode.Append creates the file if it is missing; FileShare.ReadWrite lets
                // others open it while the listener holds the stream for the life of the
                // application domain.
                FileStream fileStream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + StringResolver.Resolve(-1679451802), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                TextWriterTraceListener myWriter = new TextWriterTraceListener(fileStream);
                Trace.Listeners.Add(myWriter);

                // AutoFlush writes each trace entry to the file immediately.
                Trace.AutoFlush = true;
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the cached edition flag and license helper; the result of CheckLicense is not
        /// kept.
        /// </summary>
        public static void UpdateValues()
        {
            m_fullVersion = PrivaLio.AD_Utils.IsFullVersion(s_productName);
            m_licHelper = new PrivaLio.LicenseHelper(s_productName, m_productDisplayName, licKey, false, IsFullVersion);
            bool licenseTest = m_licHelper.CheckLicense();
        }

        #region static methods
        /// <summary>
        /// password policy if any
        /// </summary>
        internal static FilterOptions GetUserPolicy(string domainName)
        {
            using (System.IDisposable disposableImpersonationContext = HostingEnvironment.Impersonate())
            {
                FilterOptions result;

                try
                {
                    TraceInformation(String.Format(StringResolver.Resolve(-1679451519),
                                                   Environment.UserDomainName + StringResolver.Resolve(-1679451495) + Environment.UserName));

                    result = new FilterOptions();

                    // The scope path is built from the domain name passed in, so a wrong or empty
                    // domain fails at Connect and ends in the catch.
                    ManagementScope scope = new ManagementScope(String.Format(StringResolver.Resolve(-1679451487), domainName));

                    TraceInformation(String.Format(StringResolver.Resolve(-1679451444),
                                                   scope.Path));

                    scope.Connect();

                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery(StringResolver.Resolve(-1679451398)));
                    // Each object is matched on its name property, and its value property is
                    // converted with Convert.ToInt32; a non-numeric value throws and sends the
                    // whole lookup to the catch.
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        string valueName;
                        // A null name property makes ToString throw, which also ends the lookup in
                        // the catch.
                        if ((valueName = queryObj[StringResolver.Resolve(-1679451606)].ToString()) == null)
                            continue;

                        if (valueName == StringResolver.Resolve(-1679451592))
                        {
                            result.SetStartId(Convert.ToInt32(queryObj[StringResolver.Resolve(-1679451232)]));
                        }
                        else if (valueName == StringResolver.Resolve(-1679451566))
                        {
                            result.SetOffset(Convert.ToInt32(queryObj[StringResolver.Resolve(-1679451232)]));
                        }
                        else if (valueName == StringResolver.Resolve(-1679451530))
                        {
                            result.SetEndId(Convert.ToInt32(queryObj[StringResolver.Resolve(-1679451232)]));
                        }
                        else if (valueName == StringResolver.Resolve(-1679451255))
                        {
                            result.SetLimit(Convert.ToInt32(queryObj[StringResolver.Resolve(-1679451232)]));
                        }
                    }

                    // A second query supplies the one boolean setting.
                    searcher = new ManagementObjectSearcher(scope, new ObjectQuery(StringResolver.Resolve(-1679451210)));
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        if (queryObj[StringResolver.Resolve(-1679451606)].ToString() == StringResolver.Resolve(-1679451162))
                        {
                            result.SetIncludeArchived(Convert.ToBoolean(queryObj[StringResolver.Resolve(-1679451232)]));
                        }
                    }

                    // An empty FilterName is the success marker that InfoPage checks.
                    result.SetFilterName(String.Empty);

                    return result;
                }
                catch (Exception ex)
                {
                    // Any failure returns a fresh FilterOptions whose FilterName holds a resolved
                    // prefix, two line breaks and the exception message.
                    result = new FilterOptions();
                    result.SetFilterName(StringResolver.Resolve(-1679451143) + Environment.NewLine + Environment.NewLine + ex.Message);
                    return result;
                }
            }
        }
        #endregion
        #region static properties
        
        /// <summary>
        /// the version of software readonly
        /// </summary>
        public static string Version { get { return m_ver; } }

        /// <summary>
        /// the product name readonly
        /// </summary>
        public static string ProductName { get { return m_productDisplayName; } }
       
        /// <summary>
        /// software registry key of the product
        /// </summary>
        internal static string GetProductKey() { return s_productName; }

        /// <summary>
        /// whether this software version is full or basic
        /// </summary>
        public static bool IsFullVersion
        {
            get
            {
                // Queries PrivaLio on every read rather than using the cached m_fullVersion.
                return PrivaLio.AD_Utils.IsFullVersion(s_productName);
            }
        }
        /// <summary>
        /// returns the internal helper
        /// </summary>
        public static PrivaLio.LicenseHelper License
        {
            get
            {
                // Builds a new helper and runs CheckLicense on every read, so each access to
                // License repeats the check.
                LicenseHelper helper = new LicenseHelper(s_productName, m_productDisplayName, licKey, false, IsFullVersion);
                bool val = helper.CheckLicense();
                return helper;
            }
        }
        #endregion

        public static bool IsTracingEnabled
        {
            get
            {
                return m_tracingEnabled;
            }
        }

        public static void TraceInformation(string info)
        {
            // Impersonation is entered on every call, even when tracing is off.
            using (System.IDisposable disposableImpersonationContext = HostingEnvironment.Impersonate())
            {
                if (IsTracingEnabled)
                {
                    Trace.TraceInformation(info);
                }
            }
        }
    }
}
