#pragma warning disable 1591

namespace PrivaLio.IISHelper
{
    using System;
    using System.DirectoryServices;
    using System.Collections;
    using System.Collections.Generic;
    using PrivaLio.IISHelper.IPHelper;
    using System.Text;
    using System.IO;
    using Microsoft.Win32;
    using System.Diagnostics;

    public partial class IISHelper
    {
        public const int DEFAULT_SSL_PORT = 443;
        public const int DEFAULT_HTTP_PORT = 80;
        /// <summary>
        /// ServerState values. CheckSiteConflicts and StartSite treat any value other than
        /// MD_SERVER_STATE_STARTED as not running, and StartSite also tests for
        /// MD_SERVER_STATE_PAUSED.
        /// </summary>
        public const int MD_SERVER_STATE_STARTED = 2;
        public const int MD_SERVER_STATE_STOPPED = 4;
        public const int MD_SERVER_STATE_PAUSED = 6;
        private string _strMachineName;
        private int _intSiteID;
        private string _strSiteDescription;
        /// <summary>
        /// Lazy caches filled by TCPBindings and SSLBindings. Null means not read yet, and once a
        /// list is assigned it is never reloaded for this instance.
        /// </summary>
        private List<SiteBindings> _tcpbindings;
        private List<SiteBindings> _sslbindings;
        /// <summary>
        /// Process-name suffixes matched case-insensitively with EndsWith. A port held by a process
        /// matching one of them does not count as a conflict in CheckSiteConflicts. "System" also
        /// matches the literal name that WhatProcessIsUsingThisPort returns for the kernel process.
        /// </summary>
        private static readonly string[] PROCESSES = new string[] { "first.exe", "System" };
        /// <summary>
        /// Gates every Trace.WriteLineIf in StartSite. It is assigned only in the static
        /// constructor's finally block, so it has a value on every path.
        /// </summary>
        public static readonly bool s_detailedLog;

        static IISHelper()
        {
            bool logEnabled = false;

            try
            {
                string tempPath = null;
                // Reads the group install directory from the settings store. A null result leaves
                // tempPath null and logEnabled false.
                object oo = DB_Utils.GetRegistryDBSetting(String.Empty, "ELLAVAN_SYNCROBC", "GROUP_INSTALL_DIR");

                if (oo != null)
                {
                    tempPath = oo.ToString();
                    logEnabled = (tempPath != null);
                }

                // When tempPath is null, Path.Combine throws ArgumentNullException, which the
                // catch below turns into a trace line. No log file listener is added in that case.
                string logPath = Path.Combine(tempPath, "SyncrobcDebug.log");
                // FileMode.Append creates the file if needed and keeps earlier runs' entries. The
                // stream stays open for the process lifetime through the listener.
                FileStream stream = new FileStream(logPath, FileMode.Append);
                TextWriterTraceListener listener = new TextWriterTraceListener(stream);
                Trace.Listeners.Add(listener);

                // Flushes after every write, so entries reach the file even if the process ends
                // abruptly.
                Trace.AutoFlush = true;    
            }
            catch (Exception ioEx)
            {
                Trace.WriteLine("Can not init Syncrobc log" + Environment.NewLine + ioEx.Message);
            }
            finally
            {
                // logEnabled depends only on the setting being present, not on whether the file
                // opened.
                s_detailedLog = logEnabled;
                Trace.WriteLineIf(s_detailedLog, "started Syncrobc debug log");
            }
        }
        
        #region Constructors

        /// <summary>
        /// Resolves the numeric site ID straight away by searching the metabase, so construction
        /// throws when no site has this description.
        /// </summary>
        public IISHelper(string siteDescription, string machineName)
        {
            _strMachineName = machineName;
            _strSiteDescription = siteDescription;

            // _strMachineName must be assigned before this call, because _FindSiteID builds its
            // directory path from it.
            this._FindSiteID(siteDescription);
        }

        /// <summary>
        /// Touches no directory; every property reads the metabase on first access, so a wrong ID
        /// surfaces only then.
        /// </summary>
        public IISHelper(int siteID, string machineName)
        {
            _strMachineName = machineName;
            _intSiteID = siteID;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Null until IsSiteSSL first reads the metabase, then caches that answer.
        /// </summary>
        private bool? _isSiteSSL = null;
        
        public List<SiteBindings> TCPBindings 
        {
            get
            {
                // The first access fills the cache; later accesses return the same list, even if
                // the metabase changes.
                if (_tcpbindings == null)
                    _GetTcpBindings();

                return this._tcpbindings;
            }
        }

        public List<SiteBindings> SSLBindings
        {
            get
            {
                if (_sslbindings == null)
                    _GetSslBindings();

                return this._sslbindings;
            }
        }

        /// <summary>
        /// Finds the site ID by the site description
        /// </summary>
        private void _FindSiteID(string siteDescription)
        {
            // Walks every child of W3SVC and keeps only nodes whose schema class is IIsWebServer,
            // skipping non-site children such as filters or pools.
            DirectoryEntry service = new DirectoryEntry(@"IIS://" + _strMachineName + "/W3svc");

            foreach (DirectoryEntry site in service.Children)
            {
                // Both the class and the ServerComment comparisons ignore case. The first match
                // wins when several sites share a description.
                if ((String.Compare(site.SchemaClassName, "IIsWebServer", true) == 0) &&
                    (String.Compare((String)site.Properties["ServerComment"].Value, siteDescription, true) == 0))
                {
                    // Site node names are the numeric IDs, for example "1" for the first site, so
                    // the name parses straight to an int.
                    _intSiteID = Int32.Parse(site.Name);
                    return;
                }
            }
            throw new Exception("Web site not found.");
        }

        /// <summary>
        /// Gets the site ID
        /// </summary>
        public int SiteID
        {
            get{ return _intSiteID; }
        }

        /// <summary>
        /// Gets the flag if SSL is on or not
        /// </summary>
        public bool IsSiteSSL
        {
            get
            {
                if (this._isSiteSSL == null)
                {
                    DirectoryEntry service = new DirectoryEntry(String.Format("IIS://{0}/W3SVC/{1}/Root", _strMachineName, _intSiteID));
                    // Tests the bit with value 8 of AccessSSLFlags on the site's Root virtual
                    // directory, taking the first value of that property.
                    this._isSiteSSL = ((Int32)service.Properties["AccessSSLFlags"][0] & 8) != 0;
                }
                return (this._isSiteSSL == null) ? false : (bool)this._isSiteSSL;
            }
        }

        public int State
        {
            get
            {
                DirectoryEntry de = new DirectoryEntry(String.Format("IIS://{0}/W3SVC/{1}", _strMachineName, _intSiteID));
                // Read on every access, not cached, so callers always see the current running
                // state.
                return (int)de.Properties["ServerState"].Value;
            }
        }

        /// <summary>
        /// Gets only the list of TCP bindings only (not including the SSL Bindings)
        /// </summary>
        private void _GetTcpBindings()
        {
            object oBindings;
            // The list is assigned before the read, so a missing ServerBindings property returns
            // early and still leaves an empty, cached list.
            _tcpbindings = new List<SiteBindings>();

            using (DirectoryEntry oVDir = new DirectoryEntry(String.Format("IIS://{0}/W3SVC/{1}/Root", _strMachineName, _intSiteID)))
            {
                // Binds to Root and steps up to its parent, the site node, where ServerBindings
                // lives.
                oBindings = oVDir.Parent.Properties["ServerBindings"].Value;
                if (oBindings == null) return;

                // The property comes back as an object array for several bindings and as a single
                // string for one, so both shapes are handled.
                if (oBindings is Object[])
                {
                    foreach (object oBinding in (Object[])oBindings)
                        _tcpbindings.Add(ParseBinding((String)oBinding, false));
                }
                else
                    _tcpbindings.Add(ParseBinding((String)oBindings, false));
            }
        }

        /// <summary>
        /// Gets the list of SSL bindings
        /// </summary>
        private void _GetSslBindings()
        {
            object oBindings;
            _sslbindings = new List<SiteBindings>();

            using (DirectoryEntry oVDir = new DirectoryEntry(String.Format("IIS://{0}/W3SVC/{1}/Root", _strMachineName, _intSiteID)))
            {
                // Same as the TCP case but reads SecureBindings and marks each parsed binding as
                // SSL.
                oBindings = oVDir.Parent.Properties["SecureBindings"].Value;
                if (oBindings == null) return;

                if (oBindings is Object[])
                {
                    foreach (object oBinding in (Object[])oBindings)
                        _sslbindings.Add(ParseBinding((String)oBinding, true));
                }
                else
                    _sslbindings.Add(ParseBinding((String)oBindings, true));
            }
        }

        /// <summary>
        /// Converts IIS binding string to SiteBindings
        /// </summary>
        /// <param name="Ibinding"></param>
        /// <returns></returns>
        private static SiteBindings ParseBinding(String Ibinding, bool IsSSL)
        {
            SiteBindings sb = new SiteBindings();
            int index1 = Ibinding.IndexOf(':');

            if (index1 == 0) // ":80:" - no ip
                sb.Ip = String.Empty;
            else
                sb.Ip = Ibinding.Substring(0, index1); // no need to check for `:1` since this case will fall to exception

            int index2 = Ibinding.IndexOf(':', index1 + 1);
            if (index2 == Ibinding.Length - 1) // `127.0.0.1:80:`   - no host header
                sb.Header = String.Empty;
            else
                sb.Header = Ibinding.Substring(index2 + 1);

            // The port lies between the colons. For ":443:", this is Substring(1, 4-0-1), which is
            // "443". A non-numeric port throws FormatException.
            sb.Port = Int32.Parse(Ibinding.Substring(index1 + 1, index2-index1-1));
            sb.IsSsl = IsSSL;
            
            return sb;
        }

        /// <summary>
        /// Gets he short comment (description) for the site
        /// </summary>
        public string SiteDescription
        {
            get
            {
                if (_strSiteDescription == null)
                {
                    // Fills the cache only when the description was not passed to the constructor.
                    // A missing ServerComment value throws on ToString.
                    using (DirectoryEntry service = new DirectoryEntry(String.Format("IIS://{0}/W3SVC/{1}", _strMachineName, _intSiteID)))
                        _strSiteDescription = service.Properties["ServerComment"].Value.ToString();
                }
                return _strSiteDescription;

            }
        }

        #endregion

        public override int GetHashCode()
        {
            // Hashes only the site ID, so two helpers for the same ID on different machines hash
            // alike.
            return _intSiteID.GetHashCode();
        }

        /// <summary>
        /// Returns each site that has at least one non-SSL binding on the given port, whatever its
        /// IP or host header. SSL bindings are not examined.
        /// </summary>
        public static List<IISHelper> SitesOnTCPPort(int port, string machine)
        {
            List<IISHelper> ret = new List<IISHelper>();
            using (DirectoryEntry service = new DirectoryEntry(@"IIS://" + machine + "/W3svc"))
            {
                foreach (DirectoryEntry site in service.Children)
                {
                    if (String.Compare(site.SchemaClassName, "IIsWebServer", true) == 0)
                    {
                        IISHelper ish = new IISHelper(Int32.Parse(site.Name), machine);

                        foreach (SiteBindings bind in ish.TCPBindings)
                        {
                            if (bind.Port == port)
                            {
                                ret.Add(ish);
                                // Stops at the first match, so a site with several bindings on the
                                // port is added once.
                                break;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds one ID-only helper per IIsWebServer child. Nothing about each site is read until
        /// its properties are used.
        /// </summary>
        public static List<IISHelper> AllSites(string machine)
        {
            List<IISHelper> ret = new List<IISHelper>();
            using (DirectoryEntry service = new DirectoryEntry(@"IIS://" + machine + "/W3svc"))
            {
                foreach (DirectoryEntry site in service.Children)
                {
                    if (String.Compare(site.SchemaClassName, "IIsWebServer", true) == 0)
                    {
                        ret.Add(new IISHelper(Int32.Parse(site.Name), machine));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// "." names the local machine in the IIS directory path.
        /// </summary>
        public static List<IISHelper> AllSites()
        {
            return AllSites(".");
        }

        public static List<IISHelper> SitesOnTCPPort(int port)
        {
            return SitesOnTCPPort(port, ".");
        }

        /// <summary>
        /// Checks site bindings for conflicts
        /// </summary>
        /// <param name="siteID"></param>
        /// <returns>string.empty for no conflicts & conflict description otherwise</returns>
        public static string CheckSiteConflicts(int siteID)
        {
            // Helper for the site being checked, used only for its description in the conflict
            // messages.
            IISHelper ish = new IISHelper(siteID);
            HashSet<SiteBindings> m = new HashSet<SiteBindings>();
            HashSet<SiteBindings> ssl = new HashSet<SiteBindings>();
            List<IISHelper> all = IISHelper.AllSites();
            // Maps each other started site's ID to its binding set. Binding sets compare by IP,
            // port and header through SiteBindings.Equals and GetHashCode.
            Dictionary<int, HashSet<SiteBindings>> usedTCP = new Dictionary<int, HashSet<SiteBindings>>();
            Dictionary<int, HashSet<SiteBindings>> usedSSL = new Dictionary<int, HashSet<SiteBindings>>();

            // Looking for all TCP bindings except those of the site being restarted (it may already be started and theirs ports must be excluded)
            foreach (IISHelper i in all)
            {
                // The target's own bindings are kept aside, not treated as in use, because the
                // target may already be running and would otherwise conflict with itself.
                if (i.SiteID == siteID)
                {
                    foreach (SiteBindings usb in i.TCPBindings)
                        m.Add(usb);

                    foreach (SiteBindings usb in i.SSLBindings)
                        ssl.Add(usb);

                    continue;
                }

                //If site is stopped its ports are free just now, but will be allocated after its start
                if (i.State != IISHelper.MD_SERVER_STATE_STARTED)
                    continue;

                // Copies each started site's bindings into a set so that Contains below uses hash
                // lookups.
                HashSet<SiteBindings> t = new HashSet<SiteBindings>();
                foreach (SiteBindings usb in i.TCPBindings)
                    t.Add(usb);

                usedTCP.Add(i.SiteID, t);

                HashSet<SiteBindings> ssl2 = new HashSet<SiteBindings>();
                foreach (SiteBindings usb in i.SSLBindings)
                    ssl2.Add(usb);

                usedSSL.Add(i.SiteID, ssl2);
            }

            // Searching for TCP bindings of the starting site amongst the existing bindings
            foreach (SiteBindings sb in m)
            {
                foreach (KeyValuePair<int, HashSet<SiteBindings>> isbs in usedTCP)
                {
                    if (isbs.Value.Contains(sb))
                    {
                        IISHelper ish2 = new IISHelper(isbs.Key);
                        // Returns at the first clash found, formatted with the target's
                        // description, the other site's description and the port. TCP clashes are
                        // reported before SSL ones.
                        return String.Format(UiResources.GetText190(), ish.SiteDescription, ish2.SiteDescription, sb.Port);
                    }
                }
            }

            // Searching for SSL bindings of the starting site amongst the existing bindings
            foreach (SiteBindings sb in ssl)
            {
                foreach (KeyValuePair<int, HashSet<SiteBindings>> isbs in usedSSL)
                {
                    if (isbs.Value.Contains(sb))
                    {
                        IISHelper ish2 = new IISHelper(isbs.Key);
                        return String.Format(UiResources.GetText190(), ish.SiteDescription, ish2.SiteDescription, sb.Port);
                    }
                }
            }

            // Searching for non-IIS TCP-ports conflicts
            bool isProcessSkipped = false;
            // Checks every TCP port of the target against live TCP owners. A port already held by
            // an IIS site's own process is meant to be excused through PROCESSES.
            foreach (SiteBindings sb in m)
            {
                isProcessSkipped = false;
                // Matches on port alone, across all local addresses and connection states. An
                // empty string means no readable owner was found.
                string proc = IPHelper.IPHelper.WhatProcessIsUsingThisPort(sb.Port);
                if (!proc.Equals(string.Empty))
                {
                    foreach (string s in PROCESSES)
                    {
                        // Any suffix match marks the owner as allowed. The flag is reset for each
                        // binding so one allowed port does not excuse the next.
                        if (proc.EndsWith(s, StringComparison.OrdinalIgnoreCase)) isProcessSkipped = true; ;
                    }

                    // Reports the first port held by a process not in PROCESSES, naming that
                    // process's module path.
                    if (!isProcessSkipped)
                        return String.Format(UiResources.GetText189(), ish.SiteDescription, proc, sb.Port);
                }
            }

            // Searching for non-IIS SSL-ports conflicts
            isProcessSkipped = false;
            foreach (SiteBindings sb in ssl)
            {
                isProcessSkipped = false;
                string proc = IPHelper.IPHelper.WhatProcessIsUsingThisPort(sb.Port);
                if (!proc.Equals(string.Empty))
                {
                    foreach (string s in PROCESSES)
                    {
                        if (proc.EndsWith(s, StringComparison.OrdinalIgnoreCase)) isProcessSkipped = true;
                    }

                    if (!isProcessSkipped)
                        return String.Format(UiResources.GetText189(), ish.SiteDescription, proc, sb.Port);
                }
            }
            // Reached only when no IIS or non-IIS clash was found for any binding.
            return String.Empty;
        }

        /// <summary>
        /// Returns an empty string when the site is running or a start was attempted, and the
        /// conflict text otherwise.
        /// </summary>
        public static string StartSite(int siteID)
        {
            // The String.Format arguments are evaluated even when s_detailedLog is false, so this
            // always reads the site description from the metabase.
            Trace.WriteLineIf(s_detailedLog, 
                                String.Format("Entering IISHelper.StartSite(); siteId: {0}, site name: {1}.",
                                siteID, 
                                new IISHelper(siteID).SiteDescription
                             ));

            Trace.WriteLineIf(s_detailedLog,
                              String.Format("We say that we not conflicting with anibody in any case" ));
            
            // Conflicts are checked first so that a clashing site is never asked to start.
            string file = CheckSiteConflicts(siteID);
            if (file.Equals(String.Empty))
            {
                Trace.WriteLineIf(s_detailedLog,
                              String.Format("No conflicts were found while starting that site."));

                Trace.WriteLineIf(s_detailedLog,
                              String.Format("Binding to the W3SVC site.  We say that we are not ASP.NET"));
                // Binds to localhost, matching CheckSiteConflicts, which also scans the local
                // machine.
                DirectoryEntry _site = new DirectoryEntry("IIS://localhost/W3SVC/" + siteID);
                Trace.WriteLineIf(s_detailedLog,
                    String.Format("_site.Path = {0}.",
                    _site.Path));
                Trace.WriteLineIf(s_detailedLog,
                    String.Format("_site.Guid = {0}.",
                    _site.Guid));

                Trace.WriteLineIf(s_detailedLog,
                    String.Format("Detecting site state:" ));
                // Reads the first value of ServerState directly, rather than through the State
                // property.
                int currState = (int)_site.Properties["ServerState"][0];
                Trace.WriteLineIf(s_detailedLog,
                    String.Format("currState = {0}.",
                    currState));

                // A paused site is resumed with Continue, not Start.
                if (currState == MD_SERVER_STATE_PAUSED) // Paused
                {
                    Trace.WriteLineIf(s_detailedLog,
                              String.Format("Site {0} is paused.", siteID));

                    Trace.WriteLineIf(s_detailedLog,
                              String.Format("Making first attempt trying to start the site."));

                    try
                    {
                        // An exception from Invoke is only traced, so the method still returns an
                        // empty string.
                        _site.Invoke("Continue");
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLineIf(s_detailedLog, ex.Message + ex.StackTrace);
                    }
                }
                else if(currState != MD_SERVER_STATE_STARTED)
                {
                    Trace.WriteLineIf(s_detailedLog,
                                    String.Format("Site {0} either not ready to run or stopped.", siteID));

                    Trace.WriteLineIf(s_detailedLog,
                                    String.Format("Making first attempt trying to start the site."));

                    try
                    {
                        // Used for any state that is neither paused nor started, such as stopped.
                        _site.Invoke("Start");
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLineIf(s_detailedLog, ex.Message + ex.StackTrace);
                    }
                }
                else
                    Trace.WriteLineIf(s_detailedLog, String.Format("Site {0} is running.", siteID));

                // An empty result means no conflict was found, not that the site is confirmed
                // running.
                return String.Empty;
            }
            else
            {
                Trace.WriteLineIf(s_detailedLog, String.Format("Can NOT start site because next conflict found: {0}", file));
                return file;
            }
        } 

        public static bool IsSiteExists(int siteId, string machineName)
        {
            try
            {
                String id = siteId.ToString();
                DirectoryEntry service = new DirectoryEntry(@"IIS://" + machineName + "/W3svc");

                foreach (DirectoryEntry site in service.Children)
                {
                    // Compares the site's node name with the ID text, so 5 matches only a child
                    // named "5".
                    if ((String.Compare(site.SchemaClassName, "IIsWebServer", true) == 0) && (site.Name == id))
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure, for example an unreachable machine, is logged as a warning and
                // reported as "does not exist".
                Trace.TraceWarning("IISHelper.IsSiteExists() failed: " + ex);
                return false;
            }
        }
    }
    
}


namespace PrivaLio.IISHelper.IPHelper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;

    public static class IPHelper
    {
        /// <summary>
        /// Calls the native function twice: once with no buffer to learn the required size, then
        /// again with a buffer of that size.
        /// </summary>
        public static TcpTable GetExtendedTcpTable(bool sorted)
        {
            List<TcpRow> tcpRows = new List<TcpRow>();
            IntPtr tcpTable = IntPtr.Zero;
            int tcpTableLength = 0;

            // With a zero-length buffer the first call returns a non-zero status and sets
            // tcpTableLength. If it returns zero, the result is an empty table.
            if (UnmanagedIPHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, sorted, UnmanagedIPHelper.AF_INET, UnmanagedIPHelper.TcpTableType.OwnerPidAll, 0) != 0)
            {
                try
                {
                    // Unmanaged memory is released in the finally block below, even if marshalling
                    // a row throws.
                    tcpTable = Marshal.AllocHGlobal(tcpTableLength);
                    // If this call fails, for example because the table grew between calls, no
                    // rows are read and the result is empty.
                    if (UnmanagedIPHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, true, UnmanagedIPHelper.AF_INET, UnmanagedIPHelper.TcpTableType.OwnerPidAll, 0) == 0)
                    {
                        UnmanagedIPHelper.TcpTable table = (UnmanagedIPHelper.TcpTable)Marshal.PtrToStructure(tcpTable, typeof(UnmanagedIPHelper.TcpTable));

                        // Rows start right after the leading entry count, so the row pointer skips
                        // the size of that count field.
                        IntPtr rowPtr = (IntPtr)((long)tcpTable + Marshal.SizeOf(table.length));
                        for (int i = 0; i < table.length; ++i)
                        {
                            tcpRows.Add(new TcpRow((UnmanagedIPHelper.TcpRow)Marshal.PtrToStructure(rowPtr, typeof(UnmanagedIPHelper.TcpRow))));
                            // Advances by one marshalled row size per entry, reading table.length
                            // rows in sequence.
                            rowPtr = (IntPtr)((long)rowPtr + Marshal.SizeOf(typeof(UnmanagedIPHelper.TcpRow)));
                        }
                    }
                }
                finally
                {
                    if (tcpTable != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(tcpTable);
                    }
                }
            }

            // Rows are copied into managed objects before the buffer is freed, so the returned
            // table holds no native pointers.
            return new TcpTable(tcpRows);
        }

        public static string WhatProcessIsUsingThisIP(System.Net.IPEndPoint ip)
        {
            foreach (TcpRow tcrow in IPHelper.GetExtendedTcpTable(true))
            {
                // IPEndPoint.Equals compares both address and port, so a row on another local
                // address does not match.
                if (tcrow.LocalEndPoint.Equals(ip))
                {
                    try
                    {
                        Process p = Process.GetProcessById(tcrow.ProcessId);
                        // Returns just the file name, e.g. "first.exe", or null when no row whose
                        // owner can be read matches.
                        return (p.ProcessName == "System") ? "System" : Path.GetFileName(p.MainModule.FileName);
                    }
                    catch (Exception)
                    {
                        // Owner is the idle pseudo-process, has exited or cannot be read; try the next row.
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Scans rows in table order, checking only the local port, not the state or address, so an
        /// outgoing connection using that local port also counts.
        /// </summary>
        public static string WhatProcessIsUsingThisPort(int port)
        {
            foreach (TcpRow tcrow in IPHelper.GetExtendedTcpTable(true))
            {
                if (tcrow.LocalEndPoint.Port == port)
                {
                    try
                    {
                        Process p = Process.GetProcessById(tcrow.ProcessId);
                        // Returns the full module path, or "System" for the kernel-owned process,
                        // whose module cannot be read. The first matching row whose owner can be
                        // read wins, and an unused port gives an empty string.
                        return (p.ProcessName.Equals("System")) ? "System" : p.MainModule.FileName;
                    }
                    catch (Exception)
                    {
                        // Owner is the idle pseudo-process, has exited or cannot be read; try the next row.
                    }
                }
            }
            return String.Empty;
        }
    }

    /// <summary>
    /// Managed copy of one native row, with the port bytes decoded and the addresses wrapped in
    /// IPEndPoint.
    /// </summary>
    public class TcpRow
    {
        private System.Net.IPEndPoint localEndPoint;
        private System.Net.IPEndPoint remoteEndPoint;
        private System.Net.NetworkInformation.TcpState state;
        private int owningPid;

        public TcpRow(UnmanagedIPHelper.TcpRow tcpRow)
        {
            this.state = tcpRow.state;
            this.owningPid = tcpRow.owningPid;


            // Treats the first two port fields as the high and low bytes of a network-order port,
            // and the last two as upper bits. Fields 0x01 and 0xBB give (1<<8)+187, which is 443.
            int localPort = ((tcpRow.localPort1 << 8) + tcpRow.localPort2 + (tcpRow.localPort3 << 24) + (tcpRow.localPort4 << 16));
            long localAddress = tcpRow.localAddr;
            // The address is passed as the raw 32-bit value read from the row, which IPEndPoint's
            // long constructor takes as the IPv4 address.
            this.localEndPoint = new System.Net.IPEndPoint(localAddress, localPort);


            int remotePort = ((tcpRow.remotePort1 << 8) + tcpRow.remotePort2 + (tcpRow.remotePort3 << 24) + (tcpRow.remotePort4 << 16));
            long remoteAddress = tcpRow.remoteAddr;
            this.remoteEndPoint = new System.Net.IPEndPoint(remoteAddress, remotePort);
        }

        public System.Net.IPEndPoint LocalEndPoint
        {
            get { return this.localEndPoint; }
        }

        public System.Net.IPEndPoint RemoteEndPoint
        {
            get { return this.remoteEndPoint; }
        }

        public System.Net.NetworkInformation.TcpState State
        {
            get { return this.state; }
        }

        public int ProcessId
        {
            get { return this.owningPid; }
        }
    }

    /// <summary>
    /// Thin enumerable over the rows; enumerating it enumerates the wrapped sequence directly, with
    /// no copy.
    /// </summary>
    public class TcpTable : IEnumerable<TcpRow>
    {
        IEnumerable<TcpRow> tcpRows;

        public TcpTable(IEnumerable<TcpRow> tcpRows)
        {
            this.tcpRows = tcpRows;
        }

        public IEnumerable<TcpRow> Rows
        {
            get { return this.tcpRows; }
        }

        public IEnumerator<TcpRow> GetEnumerator()
        {
            return this.tcpRows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.tcpRows.GetEnumerator();
        }
    }
}

namespace PrivaLio.IISHelper
{
    using System;

    /// <summary>
    /// This class represents a binding string
    /// </summary>
    public sealed class SiteBindings
    {
        #region ---  VARS

        /// <summary>
        /// Not part of Equals or GetHashCode, so a TCP and an SSL binding with the same IP, port
        /// and header compare equal.
        /// </summary>
        private bool _issl;
        private int _port = 80;
        /// <summary>
        /// Default IP comes from a localized resource, replaced by ParseBinding with the parsed
        /// text or an empty string.
        /// </summary>
        private string _ip = Localizer.GetString("EllaVan Library_0");
        private string _header = string.Empty;

        #endregion

        #region  CONSTRUCTOR

        public SiteBindings()
        {
        }
        #endregion

        #region PROPERTIES

        public bool IsSsl
        {
            get { return _issl; }
            set { _issl = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public string Ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        #endregion

        public override int GetHashCode()
        {
            // Uses the same three fields as Equals, so equal bindings land in the same HashSet
            // bucket in CheckSiteConflicts.
            return _ip.GetHashCode() ^ _port ^ _header.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Also covers null, since "is" is false for null.
            if (!(obj is SiteBindings))
                return false;

            SiteBindings sb = (SiteBindings)obj;
            // String comparisons here are ordinal and case-sensitive, so host headers differing
            // only in case count as different bindings.
            return sb._ip.Equals(_ip) && sb._port.Equals(_port) && sb._header.Equals(_header);
        }

        public override string ToString()
        {
            // Formats IP, port and header in that order through a localized pattern.
            return String.Format(Localizer.GetString("EllaVan Library_1"), _ip, _port, _header);
        }
    }
}


#pragma warning restore 1591
