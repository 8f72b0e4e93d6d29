/*
 * Reads and changes SQL Server network protocol settings, and finds SQL Server service details, on
 * a machine through WMI. Connect splits "machine\instance" and tries up to three connection string
 * formats in turn, keeping the first scope that connects and passes an instance check. Every later
 * query runs against that shared scope field, so Connect has to be called before any other member.
 * Protocol members fetch one protocol object by instance and protocol name. Service members list
 * services of the SqlServer type and match one to the instance name.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Collections.Generic;
using PrivaLio.Services;

namespace PrivaLio.SqlServerManagement {
    public class SqlServerWMIManagement:IServerManager {

	string m_ServerName;
        string m_MachineName;
        string m_InstanceName;

	/// <summary>
	/// Connection string formats, each filled with the machine name by Connect and tried in the
	/// order declared here.
	/// </summary>
	private static string ConnStr = ResourceLookup.GetResourceString(631197882);
        private static string ConnStrWin = ResourceLookup.GetResourceString(631197820);
        private static string ConnStrWin2011 = ResourceLookup.GetResourceString(631197750);
        /// <summary>
        /// Maps each protocol enum value to the name used in the protocol query; filled once by the
        /// static constructor, and indexing it with any other value throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<ServerProtocolType, string> dicProtocols = new Dictionary<ServerProtocolType, string>();
        /// <summary>
        /// Set by every TryConnect attempt and read by every query through getScope; it stays null
        /// until Connect runs.
        /// </summary>
        ManagementScope scope;
        /// <summary>
        /// Sent in the connection context by TryConnect, so a change takes effect only on the next
        /// Connect.
        /// </summary>
        private WMIProviderArchitecture m_Architecture = WMIProviderArchitecture.x64;

	/// <summary>
	/// WQL query formats; instance names are passed through EscapeWql before they are placed in
	/// them.
	/// </summary>
	private static string QueryServices = ResourceLookup.GetResourceString(631198190);
        private static string QueryProtocols = ResourceLookup.GetResourceString(631198114);
        private static string QueryInstanceId = ResourceLookup.GetResourceString(631197952);

        private static string QueryGetInstanceLocalized = ResourceLookup.GetResourceString(631198428);
        private static string ServiceNameFormat = ResourceLookup.GetResourceString(631198354);

        // static constructor
        static SqlServerWMIManagement()
        {
            // Static field initializers run before this body, so dicProtocols already exists when
            // it is filled.
            InitProtocolDict();
        }

	private static void InitProtocolDict(){
          dicProtocols.Add(ServerProtocolType.NamedPipes, ResourceLookup.GetResourceString(631198317));
          dicProtocols.Add(ServerProtocolType.SharedMemory, ResourceLookup.GetResourceString(631198324));
          dicProtocols.Add(ServerProtocolType.TCPIP, ResourceLookup.GetResourceString(631198335));
          dicProtocols.Add(ServerProtocolType.VIA, ResourceLookup.GetResourceString(631198209));
	}

        /// <summary>
        /// Initialize new instance and connect to WMI scope.
        /// </summary>
        /// <param name="serverName">
        /// Name of computer and (or) instance (ex. "Computer\Instance")
        /// </param>
        /// <param name="userName">User name</param>
        /// <param name="password">Password</param>
        public void Connect(string serverName, string userName, string password)
        {
            // Must run first because the connection strings below need MachineName.
            ParseServerName(serverName);

            string connStr = string.Format(ConnStr, MachineName);
            if (TryConnect(connStr, userName, password))
                return;

            connStr = string.Format(ConnStrWin, MachineName);
            if (TryConnect(connStr, userName, password))
                return;


            connStr = string.Format(ConnStrWin2011, MachineName);
            if (TryConnect(connStr, userName, password))
                return;


            // Reached only when all three attempts report no connection; an ArgumentException from
            // the instance check inside TryConnect leaves Connect before this point, without
            // trying the remaining formats.
            throw new ArgumentException(string.Format(ResourceLookup.GetResourceString(631198370), MachineName));
        }

        /// <summary>
        /// Check protocol registry state
        /// </summary>
        /// <param name="protocol">Server protocol type</param>
        /// <returns>True if the protocol registry exists</returns>
        public bool ProtocolExists(ServerProtocolType protocol)
        {
            // getProtocol returns null when the query finds no row, and throws
            // WMIProviderNotAvailableException when the provider is missing.
            ManagementObject protocolObject = getProtocol(protocol);
            return (protocolObject != null);
        }

        /// <summary>
        /// Check protocol state
        /// </summary>
        /// <param name="protocol">Server protocol type</param>
        /// <returns>True if the specified protocol is enabled</returns>
        public bool IsServerProtocolEnabled(ServerProtocolType protocol)
        {
            return getEnableProtocol(protocol);
        }

        /// <summary>
        /// Enable or disable the specified protocol
        /// </summary>
        /// <param name="protocol">Server protocol type</param>
        /// <param name="enable">Boolean value</param>
        public void EnableServerProtocol(ServerProtocolType protocol, bool enable)
        {
            setEnableProtocol(protocol, enable);
        }

        /// <summary>
        /// Restart SQL Server service
        /// </summary>
        public void RestartSqlServerService()
        {
            // Each call re-queries the service list; the restart itself is left to
            // ServiceRestarter on the target machine.
            string serviceName = getSqlServiceInfo().ServiceName;
            ServiceRestarter restarter = new ServiceRestarter();
            restarter.Restart(serviceName, MachineName);
        }

        /// <summary>
        /// Gets SQL Server Service Display Name.
        /// </summary>
        public string SqlServiceDisplayName
        {
            get { return getSqlServiceInfo().ServiceDisplayName; }
        }

        /// <summary>
        /// Gets SQL Server service name.
        /// </summary>
        public string SqlServiceName
        {
            get { return getSqlServiceInfo().ServiceName; }
        }

        /// <summary>
        /// Gets computer name (without spaces).
        /// </summary>
        public string MachineName
        {
            get { return m_MachineName; }
        }

        /// <summary>
        /// Gets server name as it was specified.
        /// </summary>
        public string ServerName
        {
            get { return m_ServerName; }
        }

        /// <summary>
        /// Gets instance name and (or) default instance name.
        /// </summary>
        public string InstanceName
        {
            get { return m_InstanceName; }
        }

        /// <summary>
        /// Gets or sets WMI provider architecture type.
        /// </summary>
        public WMIProviderArchitecture ProviderArchitecture
        {
            get { return m_Architecture; }
            set { m_Architecture = value; }
        }

        /// <summary>
        /// Service information.
        /// </summary>
        public class ServiceInfo
        {
            public string ServiceName;
            public string ServiceDisplayName;

            public ServiceInfo(string serviceName, string serviceDisplayName)
            {
                ServiceName = serviceName;
                ServiceDisplayName = serviceDisplayName;
            }
        }

        /// <summary>
        /// SQL Server services.
        /// </summary>
        public enum SqlServiceType
        {
            SqlServer = 1,
            SqlAgent = 2,
            Search = 3,
            SqlServerIntegrationService = 4,
            AnalysisServer = 5,
            ReportServer = 6,
            SqlBrowser = 7,
            NotificationServer = 8,
        }

        /// <summary>
        /// For example, "HOST\INST" gives machine "HOST" and instance "INST", while "HOST" alone
        /// gives the default instance name from resources; any part after a second backslash is
        /// ignored.
        /// </summary>
        private void ParseServerName(string serverName)
        {
            m_ServerName = serverName;
            string[] namePart = serverName.Split('\\');
            m_MachineName = namePart[0];
            m_InstanceName = (namePart.Length > 1) ? namePart[1] : ResourceLookup.GetResourceString(631198219);
        }

        /// <summary>
        /// Makes a value fit inside a quoted WQL string: "a'b" becomes "a\'b". Backslashes are
        /// doubled first, so the backslash added before a quote is not doubled again.
        /// </summary>
        private static string EscapeWql(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private List<ServiceInfo> getServicesCollection()
        {
            List<ServiceInfo> list = new List<ServiceInfo>();

            // The service type is passed as its number, 1 for SqlServer.
            string strQuery = string.Format(QueryServices, (int)SqlServiceType.SqlServer);
            ObjectQuery query = new ObjectQuery(strQuery);

            ManagementObjectSearcher mos = new ManagementObjectSearcher(getScope(), query);
            ManagementObjectCollection moc = mos.Get();

            foreach (ManagementObject mo in moc)
            {
                // The property names are read from resources; the values are cast straight to
                // string.
                string serviceName = (string)mo[ResourceLookup.GetResourceString(631198245)];
                string serviceDisplayName = (string)mo[ResourceLookup.GetResourceString(631198263)];
                ServiceInfo info = new ServiceInfo(serviceName, serviceDisplayName);

                list.Add(info);
            }

            return list;
        }

        /// <summary>
        /// Returns the first SqlServer service object for the escaped instance name, or null when
        /// the query finds none.
        /// </summary>
        private ManagementObject getInstanceId(string instanceName)
        {
            string strQuery = string.Format(QueryInstanceId, (int)SqlServiceType.SqlServer, EscapeWql(instanceName));
            ObjectQuery query = new ObjectQuery(strQuery);

            ManagementObjectSearcher mos = new ManagementObjectSearcher(getScope(), query);
            ManagementObjectCollection moc = mos.Get();

            foreach (ManagementObject mo in moc)
            {
                return mo;
            }
            return null;
        }

        /// <summary>
        /// Matching takes two passes, both comparing upper-cased strings. First it looks for a
        /// service name equal to the instance name. Then it looks for the instance name placed into
        /// ServiceNameFormat. If neither pass finds a service, it throws ArgumentException.
        /// </summary>
        private ServiceInfo getSqlServiceInfo()
        {
            List<ServiceInfo> list = getServicesCollection();
            ServiceInfo service = list.Find(
                delegate(ServiceInfo serviceInfo)
                {
		    return serviceInfo.ServiceName.ToUpper().CompareTo(InstanceName.ToUpper()) == 0;
                });
            if (service != null)
                return service;

            service = list.Find(
                delegate(ServiceInfo serviceInfo)
                {
                    return serviceInfo.ServiceName.ToUpper().CompareTo(
                        string.Format(ServiceNameFormat, InstanceName.ToUpper())) == 0;
                });

            if (service == null)
                throw new ArgumentException(string.Format(
                    ResourceLookup.GetResourceString(631198657), InstanceName));

            return service;

        }

        /// <summary>
        /// Runs the TCP/IP protocol query only for its side effect: a missing provider surfaces as
        /// WMIProviderNotAvailableException, and the result itself is discarded.
        /// </summary>
        public void CheckWMIProviderAvailability()
        {
            ManagementObject mo = getProtocol(ServerProtocolType.TCPIP);
        }

        /// <summary>
        /// Called by TryConnect once a connection is up; it throws ArgumentException when the
        /// instance query finds no rows.
        /// </summary>
        private void checkValidInstance()
        {
            string strQueryLoc = string.Format(QueryGetInstanceLocalized, EscapeWql(InstanceName));
            ObjectQuery query = new ObjectQuery(strQueryLoc);

            ManagementObjectSearcher mos = new ManagementObjectSearcher(getScope(), query);
            ManagementObjectCollection moc = mos.Get();

            if (moc.Count == 0)
            {
                throw new ArgumentException(string.Format(
                    DialogTextResources.GetTertiaryText(), InstanceName));
            }
        }

        private ManagementObject getProtocol(ServerProtocolType protocol)
        {
            ManagementObjectCollection moc;
            // The escaped instance name and the mapped protocol name fill the query; an unmapped
            // protocol throws here, before any query runs.
            string strQuery = string.Format(QueryProtocols, EscapeWql(InstanceName), dicProtocols[protocol]);
            ObjectQuery query = new ObjectQuery(strQuery);

            ManagementObjectSearcher mos = new ManagementObjectSearcher(getScope(), query);
            try
            {
                moc = mos.Get();
                foreach (ManagementObject mo in moc)
                {
                    // Only the first matching object is returned; further rows are not read.
                    return mo;
                }
            }
            catch (Exception ex)
            {
                // Only the provider-missing FileNotFoundException is turned into
                // WMIProviderNotAvailableException. Any other exception is rethrown by the bare
                // throw with its original stack.
                if (WMIProviderNotAvailableException.CheckProviderNotAvailable(ex))
                    WMIProviderNotAvailableException.ThrowExceptionProviderNotAvailable(ex);
                throw;
            }

            return null;
        }

        private PropertyDataCollection getProtocolProperties(ServerProtocolType protocol)
        {
            // The protocol needs to exist (see ProtocolExists); when getProtocol returns null,
            // this line throws NullReferenceException.
            return getProtocol(protocol).Properties;
        }

        private bool getEnableProtocol(ServerProtocolType protocol)
        {
            PropertyDataCollection pdc = getProtocolProperties(protocol);
            // The property value is unboxed directly to bool, so a null or non-bool value throws.
            return (bool)pdc[ResourceLookup.GetResourceString(631198707)].Value;
        }

        private void setEnableProtocol(ServerProtocolType protocol, bool value)
        {
            ManagementObject mo = getProtocol(protocol);

            // Invokes a WMI method, named by a resource string, on the protocol object with no
            // input parameters.
            mo.InvokeMethod(ResourceLookup.GetResourceString(631198593), null);
        }

        private bool TryConnect(string connStr, string userName, string password)
        {
            Trace.TraceInformation(ResourceLookup.GetResourceString(631198609), connStr);
            ConnectionOptions options = new ConnectionOptions();
            // Without a user name, no credentials are set, and the connection uses the caller's
            // identity.
            if (!string.IsNullOrEmpty(userName))
            {
                options.Username = userName;
                options.Password = password;
            }
            // Passes the chosen provider architecture to WMI as a context value for this scope.
            options.Context.Add(ResourceLookup.GetResourceString(631198541), ProviderArchitecture);
            scope = new ManagementScope(connStr, options);

	    try
            {
                // A connection failure is only logged below, so the caller sees it as a false
                // return rather than an exception.
                scope.Connect();
            }
            catch(Exception e)
            {
                Trace.TraceError(string.Format(
                    ResourceLookup.GetResourceString(631198560), e.Message));
	    }

            // The instance check runs only after a successful connection, and it throws instead of
            // returning false.
            if (scope.IsConnected)
	        checkValidInstance();

            Trace.TraceInformation(ResourceLookup.GetResourceString(631198505), scope.IsConnected);

            return scope.IsConnected;
        }

        /// <summary>
        /// Returns whatever scope the last TryConnect created, even one that failed to connect.
        /// </summary>
        private ManagementScope getScope()
        {
            return this.scope;
        }
    }
}
