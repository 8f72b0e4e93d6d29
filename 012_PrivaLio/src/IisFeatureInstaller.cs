/*
 * Detects which IIS and WAS features are present on the machine by reading named integer values
 * from the registry. It turns them into a flag set, and later builds a comma-separated name list
 * from a caller-chosen flag set and passes it to a helper executable on a background thread.
 * Construction does the detection at once: InitializeComponentsLists resets the tables and finds
 * the platform. GetIISVersion then opens the keys, LoadCombinedRegKey copies recognised values
 * into registryValues, SetAllComponentsList maps them onto featureStates, and ConvertToBitSet
 * folds those into detectedComponents. Callers then call SetSelectedComponents and Start, and the
 * worker runs RunInstaller, which rebuilds componentStates and featureArguments before launching
 * the helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using System.Management;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using PrivaLio;

/// <summary>
/// Keeps detection results, the pending selection and the last built argument string as instance
/// state shared by all methods. Detection runs only from the constructor, while the argument string
/// is rebuilt each time GetFeatureArguments or RunInstaller is called. Start, progress and
/// completion notifications are held in three delegate fields that are changed only through the
/// Add/Remove methods, each using a compare-exchange retry loop.
/// </summary>
sealed class IisFeatureInstaller
{
    /// <summary>
    /// Runs RunInstaller off the caller's thread; configured in the constructor to report progress
    /// and not to support cancellation.
    /// </summary>
    private BackgroundWorker worker = new BackgroundWorker();

    /// <summary>
    /// Feature names in the same order as the IisFeatureFlags bits, rebuilt by
    /// InitializeComponentList; index i names the feature whose flag is 1L &lt;&lt; i.
    /// </summary>
    private List<string> componentNames = null;

    /// <summary>
    /// Registry value name to integer, filled by LoadCombinedRegKey with only the names it
    /// recognises. The keys are the literal spellings used in this class, not the registry's own
    /// casing, which is what SetAllComponentsList compares against.
    /// </summary>
    Dictionary<string, int> registryValues = null;
    /// <summary>
    /// Feature name to selected/not selected, built from selectedComponents by FillComponentStates
    /// and read by SetComponentsListForInstallComponentsLines; empty until the first argument
    /// build.
    /// </summary>
    Dictionary<string, bool> componentStates = null;

    /// <summary>
    /// Message of the exception caught during registry detection; stays empty when detection
    /// finished without throwing.
    /// </summary>
    string detectionError = String.Empty;

    /// <summary>
    /// Result of the detection done in the constructor: None if the IIS keys are absent,
    /// IISReadComponentsError alone if reading threw, otherwise the detected feature bits plus
    /// IISWebServerRole.
    /// </summary>
    IisFeatureFlags detectedComponents = IisFeatureFlags.None;
    /// <summary>
    /// Flag set chosen by the caller through SetSelectedComponents; while it is None every feature
    /// is unselected and the built argument string is empty.
    /// </summary>
    IisFeatureFlags selectedComponents = IisFeatureFlags.None;
    /// <summary>
    /// Comma-separated helper argument text; null until SetComponentsListForInstallComponentsLines
    /// first runs, then empty or a list starting with "IIS Role,".
    /// </summary>
    string  featureArguments = null;

    /// <summary>
    /// Message describing a failed helper run or a missing helper file; set only by RunInstaller
    /// and read through GetInstallError.
    /// </summary>
    string installError = String.Empty;

    /// <summary>
    /// Occurs when the installation has been started.
    /// </summary>
    private EventHandler Started;
    /// <summary>
    /// Signature for completion handlers; the args object is built from the BackgroundWorker's
    /// Error, so it is null when RunInstaller returned without throwing.
    /// </summary>
    public delegate void InstallationCompletedHandler(object sender, InstallationCompletedEventArgs e);
    /// <summary>
    /// Completion handlers, invoked from the worker's RunWorkerCompleted callback; changed only
    /// through AddCompletedHandler and RemoveCompletedHandler.
    /// </summary>
    private InstallationCompletedHandler InstallationCompleted;
    /// <summary>
    /// Progress handlers that receive progress re-raised by worker_ProgressChanged with this
    /// instance as sender.
    /// </summary>
    private ProgressChangedEventHandler ProgressChanged;

    /// <summary>
    /// Detected feature name to present/absent. Reset to the full name set with every entry false,
    /// then switched on by SetAllComponentsList from registry values; ConvertToBitSet reads it to
    /// produce the flag set.
    /// </summary>
    Dictionary<string, bool> featureStates = null;

    /// <summary>
    /// Stays Unknown unless GetPlatform succeeded; the X64 value changes both which registry key
    /// LoadCombinedRegKey reads and how RunInstaller starts the helper.
    /// </summary>
    PrivaLio.OSBits.Platform platform = PrivaLio.OSBits.Platform.Unknown;

    /// <summary>
    /// One bit per feature in a 64-bit base type, because the values run past 32 bits. Bits 0 to 52
    /// are features, in the same order as componentNames, and bit 53 marks a failed registry read
    /// rather than a feature. Combining values with | is how both detected and selected sets are
    /// expressed.
    /// </summary>
    [Flags]
    public enum IisFeatureFlags : long
    {
        /// <summary>
        /// Zero: no feature. It is what GetIISVersion returns when IIS is absent, and what a
        /// detection with no matching registry values converts to.
        /// </summary>
        None,
        IISWebServerRole = 0x00000001,
        IISWebServer = 0x00000002,
        IISCommonHttpFeatures = 0x00000004,
        IISStaticContent = 0x00000008,
        IISDefaultDocument = 0x00000010,
        IISDirectoryBrowsing = 0x00000020,
        IISHttpErrors = 0x00000040,
        IISHttpRedirect = 0x00000080,
        IISApplicationDevelopment = 0x00000100,
        IISASPNET = 0x00000200,
        IISNetFxExtensibility = 0x00000400,
        IISASP = 0x00000800,
        IISCGI = 0x00001000,
        IISISAPIExtensions = 0x00002000,
        IISISAPIFilter = 0x00004000,
        IISServerSideIncludes = 0x00008000,
        IISHealthAndDiagnostics = 0x00010000,
        IISHttpLogging = 0x00020000,
        IISLoggingLibraries = 0x00040000,
        IISRequestMonitor = 0x00080000,
        IISHttpTracing = 0x00100000,
        IISCustomLogging = 0x00200000,
        IISODBCLogging = 0x00400000,
        IISSecurity = 0x00800000,
        IISBasicAuthentication = 0x01000000,
        IISWindowsAuthentication = 0x02000000,
        IISDigestAuthentication = 0x04000000,
        IISClientCertificateMappingAuthentication = 0x08000000,
        IISIISCertificateMappingAuthentication = 0x10000000,
        IISURLAuthorization = 0x20000000,
        IISRequestFiltering = 0x40000000,
        /// <summary>
        /// Highest bit that fits in 32 bits; every later value needs the long base type.
        /// </summary>
        IISIPSecurity = 0x80000000,
        /// <summary>
        /// First value above 32 bits: 0x100000000 is 1L &lt;&lt; 32, so IIS-Performance is bit 32
        /// of the set.
        /// </summary>
        IISPerformance = 0x100000000,
        IISHttpCompressionStatic = 0x200000000,
        IISHttpCompressionDynamic = 0x400000000,
        IISWebServerManagementTools = 0x800000000,
        IISManagementConsole = 0x1000000000,
        IISManagementScriptingTools = 0x2000000000,
        IISManagementService = 0x4000000000,
        IISIIS6ManagementCompatibility = 0x8000000000,
        IISMetabase = 0x10000000000,
        IISWMICompatibility = 0x20000000000,
        IISLegacyScripts = 0x40000000000,
        IISLegacySnapIn = 0x80000000000,
        IISFTPPublishingService = 0x100000000000,
        IISFTPServer = 0x200000000000,
        IISFTPManagement = 0x400000000000,
        IISFTPSvc = 0x800000000000,
        IISFTPExtensibility = 0x1000000000000,
        /// <summary>
        /// WAS features follow the IIS ones in bits 49 to 52.
        /// </summary>
        WASWindowsActivationService = 0x2000000000000,
        WASProcessModel = 0x4000000000000,
        WASNetFxEnvironment = 0x8000000000000,
        WASConfigurationAPI = 0x10000000000000,
        /// <summary>
        /// Not a feature: GetIISVersion returns this bit alone when reading the registry throws.
        /// ConvertToBitSet never sets it, and FillComponentStates never maps it to a name.
        /// </summary>
        IISReadComponentsError = 0x20000000000000 
    }

    /// <summary>
    /// Detection is synchronous here, so constructing an instance blocks on registry reads before
    /// the worker is wired up.
    /// </summary>
    public IisFeatureInstaller()
    {
        // Runs first so GetDetectedComponents, GetRegistryValues and GetFeatureStates already hold
        // results when the constructor returns.
        InitializeComponentsLists();

        worker.WorkerReportsProgress = true;
        // With cancellation off, a started run always goes until RunInstaller returns or throws.
        worker.WorkerSupportsCancellation = false;
        // DoWork runs on a thread-pool thread; an exception thrown by RunInstaller is caught by
        // BackgroundWorker and handed to RunWorkerCompleted as e.Error.
        worker.DoWork += new DoWorkEventHandler
            (delegate(Object sender, DoWorkEventArgs e)
            {
                RunInstaller();
            });
        // Forwards whatever progress the worker reports so subscribers see this instance as the
        // sender.
        worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
        // BackgroundWorker raises this on the synchronization context captured when RunWorkerAsync
        // was called, which is the UI thread in a forms app and a pool thread otherwise.
        worker.RunWorkerCompleted +=
            new RunWorkerCompletedEventHandler
            (delegate(Object sender, RunWorkerCompletedEventArgs e)
            {
                // Only the exception is passed on; installError is not part of the args, so
                // handlers must call GetInstallError to see helper failures that RunInstaller
                // caught itself.
                InstallationCompletedEventArgs info = new InstallationCompletedEventArgs(e.Error);
                // With no completion handlers registered the result is dropped.
                if (this.InstallationCompleted != null) { this.InstallationCompleted(this, info); }
            }
            );
    }

    /// <summary>
    /// Occurs when the installation has been started.
    /// </summary>
    public void AddStartedHandler(EventHandler value)
    {
        // Lock-free subscribe: read the current delegate, build a new combined one, and swap it in
        // only if the field still holds what was read. Otherwise retry. Example: threads A and B
        // both read null; B swaps in hB first; A's CompareExchange returns hB, not null, so A
        // loops, reads hB, and stores hB+hA. Delegates are immutable, so Combine returns a new
        // instance each pass.
        EventHandler SaveStarted;

        do
        {
            SaveStarted = this.Started;
        }
        // The object casts make this a reference comparison: the loop ends only when the exchange
        // saw exactly the delegate read at the top.
        while((object)System.Threading.Interlocked.CompareExchange( ref
            this.Started, (EventHandler)System.Delegate.Combine( SaveStarted,
            value ), SaveStarted ) != (object)SaveStarted );
    }

    /// <summary>
    /// Occurs when the installation has been started.
    /// </summary>
    public void RemoveStartedHandler(EventHandler value)
    {
        // Same retry loop as AddStartedHandler, but with Delegate.Remove. That removes the last
        // matching occurrence of value, returns the list unchanged if value is absent, and yields
        // null when the last handler goes.
        EventHandler SaveStarted;

        do
        {
            SaveStarted = this.Started;
        }
        while((object)System.Threading.Interlocked.CompareExchange( ref
            this.Started, (EventHandler)System.Delegate.Remove( SaveStarted,
            value ), SaveStarted ) != (object)SaveStarted );
    }

    /// <summary>
    /// Subscribes to completion with the same compare-exchange retry as AddStartedHandler, so
    /// concurrent adds are not lost.
    /// </summary>
    public void AddCompletedHandler(InstallationCompletedHandler value)
    {
        InstallationCompletedHandler SaveInstallationCompleted;

        do
        {
            SaveInstallationCompleted = this.InstallationCompleted;
        }
        while((object)System.Threading.Interlocked.CompareExchange( ref
            this.InstallationCompleted, (InstallationCompletedHandler)System.Delegate.Combine( SaveInstallationCompleted,
            value ), SaveInstallationCompleted ) != (object)SaveInstallationCompleted );
    }

    /// <summary>
    /// Unsubscribes from completion; removing a handler that was never added leaves the field
    /// unchanged.
    /// </summary>
    public void RemoveCompletedHandler(InstallationCompletedHandler value)
    {
        InstallationCompletedHandler SaveInstallationCompleted;

        do
        {
            SaveInstallationCompleted = this.InstallationCompleted;
        }
        while ((object)System.Threading.Interlocked.CompareExchange(ref
            this.InstallationCompleted, (InstallationCompletedHandler)System.Delegate.Remove(SaveInstallationCompleted,
            value), SaveInstallationCompleted) != (object)SaveInstallationCompleted);
    }

    /// <summary>
    /// Subscribes to progress with the same compare-exchange retry pattern.
    /// </summary>
    public void AddProgressHandler(ProgressChangedEventHandler value)
    {
        ProgressChangedEventHandler SaveProgressChanged;

        do
        {
            SaveProgressChanged = this.ProgressChanged;
        }
        while((object)System.Threading.Interlocked.CompareExchange( ref
            this.ProgressChanged, (ProgressChangedEventHandler)System.Delegate.Combine( SaveProgressChanged,
            value ), SaveProgressChanged ) != (object)SaveProgressChanged );
    }

    /// <summary>
    /// Unsubscribes from progress; when the last handler is removed the field becomes null and
    /// worker_ProgressChanged raises nothing.
    /// </summary>
    public void RemoveProgressHandler(ProgressChangedEventHandler value)
    {
        ProgressChangedEventHandler SaveProgressChanged;

        do
        {
            SaveProgressChanged = this.ProgressChanged;
        }
        while ((object)System.Threading.Interlocked.CompareExchange(ref
            this.ProgressChanged, (ProgressChangedEventHandler)System.Delegate.Remove(SaveProgressChanged,
            value), SaveProgressChanged) != (object)SaveProgressChanged);
    }

    /// <summary>
    /// Returns the flag set fixed in the constructor; nothing in this class re-runs detection
    /// afterwards.
    /// </summary>
    public IisFeatureFlags GetDetectedComponents()
    {
        return this.detectedComponents;
    }

    /// <summary>
    /// Hands out the field itself, so changes the caller makes to the dictionary change the state
    /// SetAllComponentsList works from.
    /// </summary>
    public Dictionary<string, int> GetRegistryValues()
    {
        return this.registryValues;
    }

    /// <summary>
    /// Rebuilds componentStates and featureArguments from the current selectedComponents, the same
    /// two steps RunInstaller begins with. Calling it therefore overwrites the fields a running
    /// worker also writes.
    /// </summary>
    public string GetFeatureArguments()
    {
        FillComponentStates();
        SetComponentsListForInstallComponentsLines();
        return this.featureArguments;
    }

    /// <summary>
    /// Returns the live detection dictionary that ConvertToBitSet read in the constructor.
    /// </summary>
    public Dictionary<string, bool> GetFeatureStates()
    {
        return this.featureStates;
    }

    /// <summary>
    /// Returns the dictionary from the most recent argument build; before any build it is the empty
    /// dictionary made in InitializeComponentsLists.
    /// </summary>
    public Dictionary<string, bool> GetComponentStates()
    {
        return this.componentStates;
    }

    /// <summary>
    /// Only stores the set; nothing is built until GetFeatureArguments or RunInstaller runs.
    /// </summary>
    public void SetSelectedComponents(IisFeatureFlags p_bs)
    {
        this.selectedComponents = p_bs;
    }

    /// <summary>
    /// Empty unless GetIISVersion caught an exception, in which case it holds that exception's
    /// message.
    /// </summary>
    public String GetDetectionError()
    {
        return this.detectionError;
    }

    /// <summary>
    /// Empty until RunInstaller records a helper failure, a missing helper file or a caught
    /// exception; a later successful run does not clear it.
    /// </summary>
    public String GetInstallError()
    {
        return this.installError;
    }

    /// <summary>
    /// Folds featureStates into flags: each key is compared case-insensitively against the known
    /// names, and a true value ORs in that name's bit. Keys matching no name are ignored. Example:
    /// only "IIS-ASP" true gives IISASP (0x800), then the final step adds IISWebServerRole,
    /// returning 0x801.
    /// </summary>
    IisFeatureFlags ConvertToBitSet()
    {
        IisFeatureFlags l_bs = IisFeatureFlags.None;
        // featureStates is created in the constructor before GetIISVersion calls this, so the loop
        // always has a dictionary to walk.
        foreach (KeyValuePair<string, bool> kvp in featureStates)
        {
            if (String.Compare(kvp.Key.ToString(), "IIS-WebServerRole", true) == 0)
            {
                if (kvp.Value == true){
                    l_bs |= IisFeatureFlags.IISWebServerRole;}
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-WebServer", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISWebServer; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-CommonHttpFeatures", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISCommonHttpFeatures; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-StaticContent", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISStaticContent; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-DefaultDocument", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISDefaultDocument; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-DirectoryBrowsing", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISDirectoryBrowsing; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-HttpErrors", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISHttpErrors; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-HttpRedirect", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISHttpRedirect; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ApplicationDevelopment", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISApplicationDevelopment; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ASPNET", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISASPNET; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-NetFxExtensibility", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISNetFxExtensibility; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ASP", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISASP; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-CGI", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISCGI; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ISAPIExtensions", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISISAPIExtensions; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ISAPIFilter", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISISAPIFilter; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ServerSideIncludes", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISServerSideIncludes; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-HealthAndDiagnostics", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISHealthAndDiagnostics; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-HttpLogging", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISHttpLogging; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-LoggingLibraries", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISLoggingLibraries; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-RequestMonitor", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISRequestMonitor; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-HttpTracing", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISHttpTracing; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-CustomLogging", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISCustomLogging; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ODBCLogging", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISODBCLogging; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-Security", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISSecurity; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-BasicAuthentication", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISBasicAuthentication; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-WindowsAuthentication", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISWindowsAuthentication; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-DigestAuthentication", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISDigestAuthentication; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ClientCertificateMappingAuthentication", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISClientCertificateMappingAuthentication; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-IISCertificateMappingAuthentication", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISIISCertificateMappingAuthentication; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-URLAuthorization", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISURLAuthorization; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-RequestFiltering", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISRequestFiltering; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-IPSecurity", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISIPSecurity; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-Performance", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISPerformance; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-HttpCompressionStatic", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISHttpCompressionStatic; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-HttpCompressionDynamic", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISHttpCompressionDynamic; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-WebServerManagementTools", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISWebServerManagementTools; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ManagementConsole", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISManagementConsole; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ManagementScriptingTools", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISManagementScriptingTools; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-ManagementService", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISManagementService; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-Metabase", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISMetabase; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-IIS6ManagementCompatibility", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISIIS6ManagementCompatibility; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-WMICompatibility", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISWMICompatibility; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-LegacyScripts", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISLegacyScripts; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-LegacySnapIn", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISLegacySnapIn; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-FTPPublishingService", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISFTPPublishingService; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-FTPServer", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISFTPServer; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-FTPManagement", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISFTPManagement; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-FTPSvc", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISFTPSvc; }
            }
            else if (String.Compare(kvp.Key.ToString(), "IIS-FTPExtensibility", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.IISFTPExtensibility; }
            }
            else if (String.Compare(kvp.Key.ToString(), "WAS-WindowsActivationService", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.WASWindowsActivationService; }
            }
            else if (String.Compare(kvp.Key.ToString(), "WAS-ProcessModel", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.WASProcessModel; }
            }
            else if (String.Compare(kvp.Key.ToString(), "WAS-NetFxEnvironment", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.WASNetFxEnvironment; }
            }
            else if (String.Compare(kvp.Key.ToString(), "WAS-ConfigurationAPI", true) == 0)
            {
                if (kvp.Value == true)
                { l_bs |= IisFeatureFlags.WASConfigurationAPI; }
            }
        }
        // Any non-empty detected set gets the role bit, so a result is either None or includes
        // IISWebServerRole.
        if (l_bs != IisFeatureFlags.None && l_bs != IisFeatureFlags.IISReadComponentsError)
        {
            l_bs |= IisFeatureFlags.IISWebServerRole;
        }
        return l_bs;
    }

    /// <summary>
    /// Returns without touching featureStates if registryValues is null. Otherwise it resets every
    /// feature to false, then for each registry entry whose value is exactly 1 switches on one
    /// feature and, in most cases, its group feature. Values of 0 or anything other than 1 change
    /// nothing. Example: {"ASP":1,"CGI":0} sets IIS-ASP and IIS-ApplicationDevelopment true and
    /// leaves IIS-CGI false.
    /// </summary>
    void SetAllComponentsList()
    {
        if (registryValues == null) return;
        // The reset matters: without it, features seen in an earlier pass would survive into this
        // one.
        InitializeComponetsList_Encrypted();

        // Every indexer assignment below targets a key the reset has just added, so the set of
        // keys never grows. Features with no pairing here, such as IIS-IPSecurity and
        // IIS-FTPManagement, stay false after detection.
        foreach (KeyValuePair<string, int> kvp in registryValues)
        {
            // The role value switches on both the role and the web server itself.
            if (String.Compare("IIS Role", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-WebServerRole"] = true;
                featureStates["IIS-WebServer"] = true;
            }

            // Common HTTP group: each value sets its own feature plus IIS-CommonHttpFeatures.
            if (String.Compare("WWW", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-StaticContent"] = true;
                featureStates["IIS-CommonHttpFeatures"] = true;
            }

            if (String.Compare("IISDefaultDocument", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-DefaultDocument"] = true;
                featureStates["IIS-CommonHttpFeatures"] = true;
            }

            if (String.Compare("Dirbrowsing", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-DirectoryBrowsing"] = true;
                featureStates["IIS-CommonHttpFeatures"] = true;
            }

            if (String.Compare("HttperrorHandling", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-HttpErrors"] = true;
                featureStates["IIS-CommonHttpFeatures"] = true;
            }

            if (String.Compare("Httpredirection", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-HttpRedirect"] = true;
                featureStates["IIS-CommonHttpFeatures"] = true;
            }

            // Application development group: each value sets its own feature plus
            // IIS-ApplicationDevelopment.
            if (String.Compare("NETExtensibility", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ASPNET"] = true;
                featureStates["IIS-ApplicationDevelopment"] = true;
            }

            if (String.Compare("NetFxExtensibility", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-NetFxExtensibility"] = true;
                featureStates["IIS-ApplicationDevelopment"] = true;
            }

            if (String.Compare("ASP", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ASP"] = true;
                featureStates["IIS-ApplicationDevelopment"] = true;
            }

            if (String.Compare("CGI", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-CGI"] = true;
                featureStates["IIS-ApplicationDevelopment"] = true;
            }

            if (String.Compare("ISAPIext", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ISAPIExtensions"] = true;
                featureStates["IIS-ApplicationDevelopment"] = true;
            }

            if (String.Compare("ISAPIfilter", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ISAPIFilter"] = true;
                featureStates["IIS-ApplicationDevelopment"] = true;
            }

            if (String.Compare("ServerSideIncludes", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ServerSideIncludes"] = true;
                featureStates["IIS-ApplicationDevelopment"] = true;
            }

            // Health and diagnostics group: each value sets its own feature plus
            // IIS-HealthAndDiagnostics.
            if (String.Compare("Logginghttp", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-HttpLogging"] = true;
                featureStates["IIS-HealthAndDiagnostics"] = true;
            }

            if (String.Compare("LogginglibraryODBC", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-LoggingLibraries"] = true;
                featureStates["IIS-HealthAndDiagnostics"] = true;
            }

            if (String.Compare("Request_Monit", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-RequestMonitor"] = true;
                featureStates["IIS-HealthAndDiagnostics"] = true;
            }

            if (String.Compare("Httptracing", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-HttpTracing"] = true;
                featureStates["IIS-HealthAndDiagnostics"] = true;
            }

            if (String.Compare("Loggiusercustom", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-CustomLogging"] = true;
                featureStates["IIS-HealthAndDiagnostics"] = true;
            }

            if (String.Compare("Logginggrpodbc", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ODBCLogging"] = true;
                featureStates["IIS-HealthAndDiagnostics"] = true;
            }

            // Security group: the value names map to features exactly as written here, and
            // SetComponentsListForInstallComponentsLines uses the same pairs in the other
            // direction, so a detected security feature written back produces the same value name.
            if (String.Compare("NetfiltModule", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-BasicAuthentication"] = true;
                featureStates["IIS-Security"] = true;
            }

            if (String.Compare("BasicAuthentication", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-WindowsAuthentication"] = true;
                featureStates["IIS-Security"] = true;
            }

            if (String.Compare("WindowsAuth", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-DigestAuthentication"] = true;
                featureStates["IIS-Security"] = true;
            }

            if (String.Compare("Digest_Auth", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ClientCertificateMappingAuthentication"] = true;
                featureStates["IIS-Security"] = true;
            }

            if (String.Compare("Client_Cert_Auth", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-IISCertificateMappingAuthentication"] = true;
                featureStates["IIS-Security"] = true;
            }

            // This value sets only the group feature, with no member feature.
            if (String.Compare("IIS_Security", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-Security"] = true;
            }
            
            if (String.Compare("IISCertMapping", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-URLAuthorization"] = true;
                featureStates["IIS-Security"] = true;
            }

            if (String.Compare("URLAuth", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-RequestFiltering"] = true;
                featureStates["IIS-Security"] = true;
            }

            // Performance group: the two compression values each set their feature plus
            // IIS-Performance.
            if (String.Compare("CompDynamic", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-HttpCompressionDynamic"] = true;
                featureStates["IIS-Performance"] = true;
            }

            if (String.Compare("HttpCompression", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-HttpCompressionStatic"] = true;
                featureStates["IIS-Performance"] = true;
            }

            // Management tools group: each value sets its feature plus
            // IIS-WebServerManagementTools.
            if (String.Compare("Control_Panel", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ManagementConsole"] = true;
                featureStates["IIS-WebServerManagementTools"] = true;
            }

            if (String.Compare("CompEnterprise", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ManagementScriptingTools"] = true;
                featureStates["IIS-WebServerManagementTools"] = true;
            }

            if (String.Compare("IISManageService", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-ManagementService"] = true;
                featureStates["IIS-WebServerManagementTools"] = true;
            }
            
            // IIS 6 compatibility group: each value sets its feature plus
            // IIS-IIS6ManagementCompatibility.
            if (String.Compare("IISManageCons", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-Metabase"] = true;
                featureStates["IIS-IIS6ManagementCompatibility"] = true;
            }

            if (String.Compare("IIS6WMI", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-WMICompatibility"] = true;
                featureStates["IIS-IIS6ManagementCompatibility"] = true;
            }

            if (String.Compare("IIS6Scriptools", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-LegacyScripts"] = true;
                featureStates["IIS-IIS6ManagementCompatibility"] = true;
            }

            if (String.Compare("IIS6LegaryScrHelpers", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-LegacySnapIn"] = true;
                featureStates["IIS-IIS6ManagementCompatibility"] = true;
            }

            // FTP values set a member plus IIS-FTPServer or IIS-FTPPublishingService;
            // IIS-FTPManagement is not set by any of them.
            if (String.Compare("FtpServerExtensibility", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-FTPServer"] = true;
                featureStates["IIS-FTPPublishingService"] = true;
            }
                        
            if (String.Compare("FtpServ_Without_IIS", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-FTPSvc"] = true;
                featureStates["IIS-FTPServer"] = true;
            }
            
            if (String.Compare("FtpExtensibility", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["IIS-FTPExtensibility"] = true;
                featureStates["IIS-FTPServer"] = true;
            }
            
            // WAS group: each value sets one WAS feature plus WAS-WindowsActivationService.
            if (String.Compare("WAS_Process", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["WAS-ProcessModel"] = true;
                featureStates["WAS-WindowsActivationService"] = true;
            }

            if (String.Compare("WAS_ConfigAPI", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["WAS-NetFxEnvironment"] = true;
                featureStates["WAS-WindowsActivationService"] = true;
            }

            if (String.Compare("C_File_Redirect", kvp.Key, true) == 0 && kvp.Value == 1)
            {
                featureStates["WAS-ConfigurationAPI"] = true;
                featureStates["WAS-WindowsActivationService"] = true;
            }
        }   /// for enums
    }   /// for SetAllComponentsList()



    /// <summary>
    /// Rebuilds componentStates from selectedComponents: clears or creates the dictionary, then
    /// adds every one of the 53 feature names with a bit test. Example: selectedComponents = IISASP
    /// | IISCGI (0x1800) gives "IIS-ASP" and "IIS-CGI" true and every other entry false. Group
    /// features are not implied; the next step adds group headers itself.
    /// </summary>
    private void FillComponentStates()
    {
        // Clearing before the Adds is required: Add throws on an existing key, so refilling a
        // non-empty dictionary would fail.
        if (this.componentStates != null)
            this.componentStates.Clear();
        else
            this.componentStates = new Dictionary<string, bool>();

        // Testing (set & flag) == flag is true only when that feature's single bit is set; the
        // order of these Adds does not matter, because later lookups are by key.
        this.componentStates.Add("IIS-ApplicationDevelopment", (selectedComponents & IisFeatureFlags.IISApplicationDevelopment) == IisFeatureFlags.IISApplicationDevelopment);
        this.componentStates.Add("IIS-ASP", (selectedComponents & IisFeatureFlags.IISASP) == IisFeatureFlags.IISASP);
        this.componentStates.Add("IIS-ASPNET", (selectedComponents & IisFeatureFlags.IISASPNET) == IisFeatureFlags.IISASPNET);
        this.componentStates.Add("IIS-BasicAuthentication", (selectedComponents & IisFeatureFlags.IISBasicAuthentication) == IisFeatureFlags.IISBasicAuthentication);
        this.componentStates.Add("IIS-CGI", (selectedComponents & IisFeatureFlags.IISCGI) == IisFeatureFlags.IISCGI);
        this.componentStates.Add("IIS-ClientCertificateMappingAuthentication", (selectedComponents & IisFeatureFlags.IISClientCertificateMappingAuthentication) == IisFeatureFlags.IISClientCertificateMappingAuthentication);
        this.componentStates.Add("IIS-CommonHttpFeatures", (selectedComponents & IisFeatureFlags.IISCommonHttpFeatures) == IisFeatureFlags.IISCommonHttpFeatures);
        this.componentStates.Add("IIS-CustomLogging", (selectedComponents & IisFeatureFlags.IISCustomLogging) == IisFeatureFlags.IISCustomLogging);
        this.componentStates.Add("IIS-DefaultDocument", (selectedComponents & IisFeatureFlags.IISDefaultDocument) == IisFeatureFlags.IISDefaultDocument);
        this.componentStates.Add("IIS-DigestAuthentication", (selectedComponents & IisFeatureFlags.IISDigestAuthentication) == IisFeatureFlags.IISDigestAuthentication);
        this.componentStates.Add("IIS-DirectoryBrowsing", (selectedComponents & IisFeatureFlags.IISDirectoryBrowsing) == IisFeatureFlags.IISDirectoryBrowsing);
        this.componentStates.Add("IIS-FTPManagement", (selectedComponents & IisFeatureFlags.IISFTPManagement) == IisFeatureFlags.IISFTPManagement);
        this.componentStates.Add("IIS-FTPPublishingService", (selectedComponents & IisFeatureFlags.IISFTPPublishingService) == IisFeatureFlags.IISFTPPublishingService);
        this.componentStates.Add("IIS-FTPServer", (selectedComponents & IisFeatureFlags.IISFTPServer) == IisFeatureFlags.IISFTPServer);
        this.componentStates.Add("IIS-FTPSvc", (selectedComponents & IisFeatureFlags.IISFTPSvc) == IisFeatureFlags.IISFTPSvc);
        this.componentStates.Add("IIS-FTPExtensibility", (selectedComponents & IisFeatureFlags.IISFTPExtensibility) == IisFeatureFlags.IISFTPExtensibility);
        this.componentStates.Add("IIS-HealthAndDiagnostics", (selectedComponents & IisFeatureFlags.IISHealthAndDiagnostics) == IisFeatureFlags.IISHealthAndDiagnostics);
        this.componentStates.Add("IIS-HttpCompressionDynamic", (selectedComponents & IisFeatureFlags.IISHttpCompressionDynamic) == IisFeatureFlags.IISHttpCompressionDynamic);
        this.componentStates.Add("IIS-HttpCompressionStatic", (selectedComponents & IisFeatureFlags.IISHttpCompressionStatic) == IisFeatureFlags.IISHttpCompressionStatic);
        this.componentStates.Add("IIS-HttpErrors", (selectedComponents & IisFeatureFlags.IISHttpErrors) == IisFeatureFlags.IISHttpErrors);
        this.componentStates.Add("IIS-HttpLogging", (selectedComponents & IisFeatureFlags.IISHttpLogging) == IisFeatureFlags.IISHttpLogging);
        this.componentStates.Add("IIS-HttpRedirect", (selectedComponents & IisFeatureFlags.IISHttpRedirect) == IisFeatureFlags.IISHttpRedirect);
        this.componentStates.Add("IIS-HttpTracing", (selectedComponents & IisFeatureFlags.IISHttpTracing) == IisFeatureFlags.IISHttpTracing);
        this.componentStates.Add("IIS-IIS6ManagementCompatibility", (selectedComponents & IisFeatureFlags.IISIIS6ManagementCompatibility) == IisFeatureFlags.IISIIS6ManagementCompatibility);
        this.componentStates.Add("IIS-IISCertificateMappingAuthentication", (selectedComponents & IisFeatureFlags.IISIISCertificateMappingAuthentication) == IisFeatureFlags.IISIISCertificateMappingAuthentication);
        this.componentStates.Add("IIS-IPSecurity", (selectedComponents & IisFeatureFlags.IISIPSecurity) == IisFeatureFlags.IISIPSecurity);
        this.componentStates.Add("IIS-ISAPIExtensions", (selectedComponents & IisFeatureFlags.IISISAPIExtensions) == IisFeatureFlags.IISISAPIExtensions);
        this.componentStates.Add("IIS-ISAPIFilter", (selectedComponents & IisFeatureFlags.IISISAPIFilter) == IisFeatureFlags.IISISAPIFilter);
        this.componentStates.Add("IIS-LegacyScripts", (selectedComponents & IisFeatureFlags.IISLegacyScripts) == IisFeatureFlags.IISLegacyScripts);
        this.componentStates.Add("IIS-LegacySnapIn", (selectedComponents & IisFeatureFlags.IISLegacySnapIn) == IisFeatureFlags.IISLegacySnapIn);
        this.componentStates.Add("IIS-LoggingLibraries", (selectedComponents & IisFeatureFlags.IISLoggingLibraries) == IisFeatureFlags.IISLoggingLibraries);
        this.componentStates.Add("IIS-ManagementConsole", (selectedComponents & IisFeatureFlags.IISManagementConsole) == IisFeatureFlags.IISManagementConsole);
        this.componentStates.Add("IIS-ManagementScriptingTools", (selectedComponents & IisFeatureFlags.IISManagementScriptingTools) == IisFeatureFlags.IISManagementScriptingTools);
        this.componentStates.Add("IIS-ManagementService", (selectedComponents & IisFeatureFlags.IISManagementService) == IisFeatureFlags.IISManagementService);
        this.componentStates.Add("IIS-Metabase", (selectedComponents & IisFeatureFlags.IISMetabase) == IisFeatureFlags.IISMetabase);
        this.componentStates.Add("IIS-NetFxExtensibility", (selectedComponents & IisFeatureFlags.IISNetFxExtensibility) == IisFeatureFlags.IISNetFxExtensibility);
        this.componentStates.Add("IIS-ODBCLogging", (selectedComponents & IisFeatureFlags.IISODBCLogging) == IisFeatureFlags.IISODBCLogging);
        this.componentStates.Add("IIS-Performance", (selectedComponents & IisFeatureFlags.IISPerformance) == IisFeatureFlags.IISPerformance);
        this.componentStates.Add("IIS-RequestFiltering", (selectedComponents & IisFeatureFlags.IISRequestFiltering) == IisFeatureFlags.IISRequestFiltering);
        this.componentStates.Add("IIS-RequestMonitor", (selectedComponents & IisFeatureFlags.IISRequestMonitor) == IisFeatureFlags.IISRequestMonitor);
        this.componentStates.Add("IIS-Security", (selectedComponents & IisFeatureFlags.IISSecurity) == IisFeatureFlags.IISSecurity);
        this.componentStates.Add("IIS-ServerSideIncludes", (selectedComponents & IisFeatureFlags.IISServerSideIncludes) == IisFeatureFlags.IISServerSideIncludes);
        this.componentStates.Add("IIS-StaticContent", (selectedComponents & IisFeatureFlags.IISStaticContent) == IisFeatureFlags.IISStaticContent);
        this.componentStates.Add("IIS-URLAuthorization", (selectedComponents & IisFeatureFlags.IISURLAuthorization) == IisFeatureFlags.IISURLAuthorization);
        this.componentStates.Add("IIS-WebServer", (selectedComponents & IisFeatureFlags.IISWebServer) == IisFeatureFlags.IISWebServer);
        this.componentStates.Add("IIS-WebServerManagementTools", (selectedComponents & IisFeatureFlags.IISWebServerManagementTools) == IisFeatureFlags.IISWebServerManagementTools);
        this.componentStates.Add("IIS-WebServerRole", (selectedComponents & IisFeatureFlags.IISWebServerRole) == IisFeatureFlags.IISWebServerRole);
        this.componentStates.Add("IIS-WindowsAuthentication", (selectedComponents & IisFeatureFlags.IISWindowsAuthentication) == IisFeatureFlags.IISWindowsAuthentication);
        this.componentStates.Add("IIS-WMICompatibility", (selectedComponents & IisFeatureFlags.IISWMICompatibility) == IisFeatureFlags.IISWMICompatibility);
        this.componentStates.Add("WAS-ConfigurationAPI", (selectedComponents & IisFeatureFlags.WASConfigurationAPI) == IisFeatureFlags.WASConfigurationAPI);
        this.componentStates.Add("WAS-NetFxEnvironment", (selectedComponents & IisFeatureFlags.WASNetFxEnvironment) == IisFeatureFlags.WASNetFxEnvironment);
        this.componentStates.Add("WAS-ProcessModel", (selectedComponents & IisFeatureFlags.WASProcessModel) == IisFeatureFlags.WASProcessModel);
        this.componentStates.Add("WAS-WindowsActivationService", (selectedComponents & IisFeatureFlags.WASWindowsActivationService) == IisFeatureFlags.WASWindowsActivationService);
    }   /// for FillComponentStates



    /// <summary>
    /// Turns componentStates into the helper's name list. Each selected feature appends "Name," to
    /// its group's bucket, and each non-empty group gets its header name put in front if missing.
    /// The parts are then joined in a fixed order: "IIS Role," + FTP + management + ("WWW," + app
    /// dev + common HTTP + health + performance + security) + WAS. The trailing comma is dropped
    /// and the result stored in featureArguments.
    /// </summary>
    private void SetComponentsListForInstallComponentsLines()
    {
        String m_1 = String.Empty;
        String m_2 = String.Empty;
        String m_3 = String.Empty;
        String m_4 = String.Empty;
        String m_5 = String.Empty;
        String m_6 = String.Empty;
        String m_7 = String.Empty;
        String m_8 = String.Empty;
        String m_9 = String.Empty;
        String m_10 = String.Empty;

        // A null or empty componentStates leaves every bucket empty, which makes the result an
        // empty string.
        if (this.componentStates != null && this.componentStates.Count > 0)
        {
            if ((this.componentStates.ContainsKey("IIS-WebServerRole") == true) && (this.componentStates["IIS-WebServerRole"] == true))
                m_1 += "IIS Role,";

            if ((this.componentStates.ContainsKey("IIS-WebServer") == true) && (this.componentStates["IIS-WebServer"] == true))
                m_1 += "WWW,";

            // Common HTTP features collect in m_2.
            if ((this.componentStates.ContainsKey("IIS-CommonHttpFeatures") == true) && (this.componentStates["IIS-CommonHttpFeatures"] == true))
                m_2 += "CommonHTTPFeat,";            

            if ((this.componentStates.ContainsKey("IIS-StaticContent") == true) && (this.componentStates["IIS-StaticContent"] == true))
                m_2 += "StaticContent,";

            if ((this.componentStates.ContainsKey("IIS-DefaultDocument") == true) && (this.componentStates["IIS-DefaultDocument"] == true))
                m_2 += "IISDefaultDocument,";

            if ((this.componentStates.ContainsKey("IIS-DirectoryBrowsing") == true) && (this.componentStates["IIS-DirectoryBrowsing"] == true))
                m_2 += "Dirbrowsing,";

            if ((this.componentStates.ContainsKey("IIS-HttpErrors") == true) && (this.componentStates["IIS-HttpErrors"] == true))
                m_2 += "HttperrorHandling,";

            if ((this.componentStates.ContainsKey("IIS-HttpRedirect") == true) && (this.componentStates["IIS-HttpRedirect"] == true))
                m_2 += "Httpredirection,";

            // Indexed without a ContainsKey guard: this relies on FillComponentStates having added
            // "IIS-ApplicationDevelopment" and would throw KeyNotFoundException otherwise.
            if ((this.componentStates["IIS-ApplicationDevelopment"]) == true)
                m_3 += "WWWDevelopment_Tools,";
            
            // Application development members collect in m_3 after its header.
            if ((this.componentStates.ContainsKey("IIS-ASPNET") == true) && (this.componentStates["IIS-ASPNET"] == true))
                m_3 += "NETExtensibility,";
            
            if ((this.componentStates.ContainsKey("IIS-NetFxExtensibility") == true) && (this.componentStates["IIS-NetFxExtensibility"] == true))
                m_3 += "NetFxExtensibility,";
            
            if ((this.componentStates.ContainsKey("IIS-ASP") == true) && (this.componentStates["IIS-ASP"] == true))
                m_3 += "ASP,";

            if ((this.componentStates.ContainsKey("IIS-CGI") == true) && (this.componentStates["IIS-CGI"] == true))
                m_3 += "CGI,";
            
            if ((this.componentStates.ContainsKey("IIS-ISAPIExtensions") == true) && (this.componentStates["IIS-ISAPIExtensions"] == true))
                m_3 += "ISAPIext,";
            
            if ((this.componentStates.ContainsKey("IIS-ISAPIFilter") == true) && (this.componentStates["IIS-ISAPIFilter"] == true))
                m_3 += "ISAPIfilter,";
            
            if ((this.componentStates.ContainsKey("IIS-ServerSideIncludes") == true) && (this.componentStates["IIS-ServerSideIncludes"] == true))
                m_3 += "ServerSideIncludes,";

            // Health and diagnostics names collect in m_4.
            if ((this.componentStates.ContainsKey("IIS-HealthAndDiagnostics") == true) && (this.componentStates["IIS-HealthAndDiagnostics"] == true))
                m_4 += "IIS_HlthDiagn,";

            if ((this.componentStates.ContainsKey("IIS-HttpLogging") == true) && (this.componentStates["IIS-HttpLogging"] == true))
                m_4 += "Logginghttp,";

            if ((this.componentStates.ContainsKey("IIS-LoggingLibraries") == true) && (this.componentStates["IIS-LoggingLibraries"] == true))
                m_4 += "LogginglibraryODBC,";

            if ((this.componentStates.ContainsKey("IIS-RequestMonitor") == true) && (this.componentStates["IIS-RequestMonitor"] == true))
                m_4 += "Request_Monit,";

            if ((this.componentStates.ContainsKey("IIS-HttpTracing") == true) && (this.componentStates["IIS-HttpTracing"] == true))
                m_4 += "Httptracing,";

            if ((this.componentStates.ContainsKey("IIS-CustomLogging") == true) && (this.componentStates["IIS-CustomLogging"] == true))
                m_4 += "Loggiusercustom,";

            if ((this.componentStates.ContainsKey("IIS-ODBCLogging") == true) && (this.componentStates["IIS-ODBCLogging"] == true))
                m_4 += "Logginggrpodbc,";

            // Security names collect in m_5, using the same name pairings that
            // SetAllComponentsList reads back.
            if ((this.componentStates.ContainsKey("IIS-Security") == true) && (this.componentStates["IIS-Security"] == true))
                m_5 += "IIS_Security,";

            if ((this.componentStates.ContainsKey("IIS-BasicAuthentication") == true) && (this.componentStates["IIS-BasicAuthentication"] == true))
                m_5 += "NetfiltModule,";

            if ((this.componentStates.ContainsKey("IIS-WindowsAuthentication") == true) && (this.componentStates["IIS-WindowsAuthentication"] == true))
                m_5 += "BasicAuthentication,";

            if ((this.componentStates.ContainsKey("IIS-DigestAuthentication") == true) && (this.componentStates["IIS-DigestAuthentication"] == true))
                m_5 += "WindowsAuth,";
            
            if ((this.componentStates.ContainsKey("IIS-ClientCertificateMappingAuthentication") == true) && (this.componentStates["IIS-ClientCertificateMappingAuthentication"] == true))
                m_5 += "Digest_Auth,";

            if ((this.componentStates.ContainsKey("IIS-IISCertificateMappingAuthentication") == true) && (this.componentStates["IIS-IISCertificateMappingAuthentication"] == true))
                m_5 += "Client_Cert_Auth,";

            if ((this.componentStates.ContainsKey("IIS-URLAuthorization") == true) && (this.componentStates["IIS-URLAuthorization"] == true))
                m_5 += "IISCertMapping,";

            if ((this.componentStates.ContainsKey("IIS-RequestFiltering") == true) && (this.componentStates["IIS-RequestFiltering"] == true))
                m_5 += "URLAuth,";
            
            if ((this.componentStates.ContainsKey("IIS-IPSecurity") == true) && (this.componentStates["IIS-IPSecurity"] == true))
                m_5 += "ReqFilt,";

            // Performance names collect in m_6.
            if ((this.componentStates.ContainsKey("IIS-Performance") == true) && (this.componentStates["IIS-Performance"] == true))
                m_6 += "IIS_ComplPerform,";

            if ((this.componentStates.ContainsKey("IIS-HttpCompressionDynamic") == true) && (this.componentStates["IIS-HttpCompressionDynamic"] == true))
                m_6 += "CompDynamic,";

            if ((this.componentStates.ContainsKey("IIS-HttpCompressionStatic") == true) && (this.componentStates["IIS-HttpCompressionStatic"] == true))
                m_6 += "HttpCompression,";

            // Management tool names collect in m_7.
            if ((this.componentStates.ContainsKey("IIS-WebServerManagementTools") == true) && (this.componentStates["IIS-WebServerManagementTools"] == true))
                m_7 += "IIS_Mgmt_Console,";

            if ((this.componentStates.ContainsKey("IIS-ManagementConsole") == true) && (this.componentStates["IIS-ManagementConsole"] == true))
                m_7 += "Control_Panel,";

            if ((this.componentStates.ContainsKey("IIS-ManagementScriptingTools") == true) && (this.componentStates["IIS-ManagementScriptingTools"] == true))
                m_7 += "CompEnterprise,";

            if ((this.componentStates.ContainsKey("IIS-ManagementService") == true) && (this.componentStates["IIS-ManagementService"] == true))
                m_7 += "IISManageService,";

            // IIS 6 compatibility names collect in m_8.
            if ((this.componentStates.ContainsKey("IIS-IIS6ManagementCompatibility") == true) && (this.componentStates["IIS-IIS6ManagementCompatibility"] == true))
                m_8 += "IIS_Mgmt_Console_61,";

            if ((this.componentStates.ContainsKey("IIS-Metabase") == true) && (this.componentStates["IIS-Metabase"] == true))
                m_8 += "IIS6MgmtConsole,";

            if ((this.componentStates.ContainsKey("IIS-WMICompatibility") == true) && (this.componentStates["IIS-WMICompatibility"] == true))
                m_8 += "IIS6WMI,";

            if ((this.componentStates.ContainsKey("IIS-LegacyScripts") == true) && (this.componentStates["IIS-LegacyScripts"] == true))
                m_8 += "IIS6Scriptools,";

            if ((this.componentStates.ContainsKey("IIS-LegacySnapIn") == true) && (this.componentStates["IIS-LegacySnapIn"] == true))
                m_8 += "IIS6LegaryScrHelpers,";
            
            // ftp
            if ((this.componentStates.ContainsKey("IIS-FTPPublishingService") == true) && (this.componentStates["IIS-FTPPublishingService"] == true))
                m_9 += "FtpServerExtensibility,";

            // FTP names collect in m_9, in the order publishing service, management, server,
            // service, extensibility.
            if ((this.componentStates.ContainsKey("IIS-FTPManagement") == true) && (this.componentStates["IIS-FTPManagement"] == true))
                m_9 += "FtpServerMgmt,";
            
            // server
            if ((this.componentStates.ContainsKey("IIS-FTPServer") == true) && (this.componentStates["IIS-FTPServer"] == true))
                m_9 += "FtpServer,";

            // Selecting this feature sends m_9 into the first branch of the FTP header step below.
            if ((this.componentStates.ContainsKey("IIS-FTPSvc") == true) && (this.componentStates["IIS-FTPSvc"] == true))
                m_9 += "FtpServ_Without_IIS,";

            if ((this.componentStates.ContainsKey("IIS-FTPExtensibility") == true) && (this.componentStates["IIS-FTPExtensibility"] == true))
                m_9 += "FtpExtensibility,";

            // WAS names collect in m_10.
            if ((this.componentStates.ContainsKey("WAS-WindowsActivationService") == true) && (this.componentStates["WAS-WindowsActivationService"] == true))
                m_10 += "WAS_Process,";

            if ((this.componentStates.ContainsKey("WAS-ProcessModel") == true) && (this.componentStates["WAS-ProcessModel"] == true))
                m_10 += "WAS_ConfigAPI,";

            if ((this.componentStates.ContainsKey("WAS-NetFxEnvironment") == true) && (this.componentStates["WAS-NetFxEnvironment"] == true))
                m_10 += "WAS_Netfx,";

            if ((this.componentStates.ContainsKey("WAS-ConfigurationAPI") == true) && (this.componentStates["WAS-ConfigurationAPI"] == true))
                m_10 += "C_File_Redirect,";
        }

        /// adding a mandatory 
        if (m_2.Length > 0 && m_2.Contains("CommonHTTPFeat,") == false)
            m_2 = m_2.Insert(0, "CommonHTTPFeat,");

        // Header insertion: a non-empty group without its header gets it at the front. Example:
        // only IIS-ASP selected gives m_3 "ASP,", which becomes "WWWDevelopment_Tools,ASP,".
        if (m_3.Length > 0 && m_3.Contains("WWWDevelopment_Tools,") == false)
            m_3 = m_3.Insert(0, "WWWDevelopment_Tools,");
                
        // Same rule for health and diagnostics: "Logginghttp," becomes
        // "IIS_HlthDiagn,Logginghttp,".
        if (m_4.Length > 0 && m_4.Contains("IIS_HlthDiagn,") == false)
            m_4 = m_4.Insert(0, "IIS_HlthDiagn,");

        // Same rule for the security group header.
        if (m_5.Length > 0 && m_5.Contains("IIS_Security,") == false)
            m_5 = m_5.Insert(0, "IIS_Security,");

        // Same rule for the performance group header.
        if (m_6.Length > 0 && m_6.Contains("IIS_ComplPerform,") == false)
            m_6 = m_6.Insert(0, "IIS_ComplPerform,");

        // Same rule for the management tools header; m_8 gets its own header further down.
        if (m_7.Length > 0 && m_7.Contains("IIS_Mgmt_Console,") == false)
            m_7 = m_7.Insert(0, "IIS_Mgmt_Console,");

        // FTP has no single header; which name is put in front depends on which members are
        // present, and FTP text goes straight after "IIS Role," with no "WWW," in front.
        if (m_9.Length > 0)
        {
            // The text searched for in the inner test does not occur in m_9, so whenever this
            // branch runs "FtpServer," is put at the front. Example: only IIS-FTPSvc selected
            // turns "FtpServ_Without_IIS," into "FtpServer,FtpServ_Without_IIS,".
            if ( m_9.Contains("FtpServ_Without_IIS,") || m_9.Contains("FtpService,") )
            {
                if (m_9.Contains("IIS-FTPServer") == false)
                    m_9 = m_9.Insert(0, "FtpServer,");
            }
            else if( m_9.Contains("FtpServer,") || m_9.Contains("FtpServerMgmt,") )
            {
                // Reached when no service name is present but the server or management name is.
                // The inner test likewise never matches m_9's content, so
                // "FtpServerExtensibility," is added at the front. Example: "FtpServerMgmt,"
                // becomes "FtpServerExtensibility,FtpServerMgmt,".
                if(m_9.Contains("IIS-FTPPublishingService") == false)
                    m_9 = m_9.Insert(0, "FtpServerExtensibility,");
            }
        }
        
        // WAS group header, put in front when missing.
        if (m_10.Length > 0 && m_10.Contains("WAS_Process,") == false)
            m_10 = m_10.Insert(0, "WAS_Process,");

        // IIS 6 compatibility header, put in front when missing.
        if (m_8.Length > 0 && m_8.Contains("IIS_Mgmt_Console_61,") == false)
            m_8 = m_8.Insert(0, "IIS_Mgmt_Console_61,");

        String whole = String.Empty;
        // Any web-server group being non-empty makes this part start with "WWW,"; app development
        // comes before common HTTP here, and security comes last.
        if (m_2.Length > 0 || m_3.Length > 0 || m_4.Length > 0 || m_6.Length > 0 || m_5.Length > 0)
        {
            whole = "WWW," + m_3 + m_2 + m_4 + m_6 + m_5;
        }

        String whole_2 = String.Empty;
        // Management part: when only IIS 6 compatibility names exist, the management tools header
        // is still put before them.
        if (m_7.Length > 0 || m_8.Length > 0)
        {
            if (m_7.Length == 0)
                whole_2 = "IIS_Mgmt_Console," + m_8;
            else
                whole_2 = m_7 + m_8;
        }

        // Worked example: ASP and HTTP logging selected give "IIS
        // Role,WWW,WWWDevelopment_Tools,ASP,IIS_HlthDiagn,Logginghttp," before the trailing comma
        // is trimmed.
        String result = String.Empty;
        // "IIS Role," heads the list whenever any part is non-empty; with nothing selected the
        // result stays empty.
        if (whole.Length > 0 || whole_2.Length > 0 || m_9.Length > 0 || m_10.Length > 0)
        {
            result = "IIS Role," + m_9 + whole_2 + whole + m_10;
        }
        else { result = String.Empty; }


        // Drops the single trailing comma; a string of two characters or fewer that ends in a
        // comma becomes empty instead.
        if (result.EndsWith(","))
            if (result.Length > 2)
                result = result.Remove(result.Length - 1, 1);
            else
                result = String.Empty;

        // Read by RunInstaller when building the helper's command line and returned by
        // GetFeatureArguments.
        featureArguments = result;   
    }   ///  for SetComponentsListForInstallComponentsLines



    /// <summary>
    /// Refills componentNames with the 53 feature names in bit order. Example: index 9 is
    /// "IIS-ASPNET", and IISASPNET is 0x200 = 1 &lt;&lt; 9.
    /// </summary>
    void InitializeComponentList()
    {
        if (componentNames != null)
            componentNames.Clear();
        else
            componentNames = new List<string>();

        componentNames.Add("IIS-WebServerRole");
        componentNames.Add("IIS-WebServer");
        componentNames.Add("IIS-CommonHttpFeatures");
        componentNames.Add("IIS-StaticContent");
        componentNames.Add("IIS-DefaultDocument");
        componentNames.Add("IIS-DirectoryBrowsing");
        componentNames.Add("IIS-HttpErrors");
        componentNames.Add("IIS-HttpRedirect");

        componentNames.Add("IIS-ApplicationDevelopment");
        componentNames.Add("IIS-ASPNET");
        componentNames.Add("IIS-NetFxExtensibility");
        componentNames.Add("IIS-ASP");
        componentNames.Add("IIS-CGI");
        componentNames.Add("IIS-ISAPIExtensions");
        componentNames.Add("IIS-ISAPIFilter");
        componentNames.Add("IIS-ServerSideIncludes");

        componentNames.Add("IIS-HealthAndDiagnostics");
        componentNames.Add("IIS-HttpLogging");
        componentNames.Add("IIS-LoggingLibraries");
        componentNames.Add("IIS-RequestMonitor");
        componentNames.Add("IIS-HttpTracing");
        componentNames.Add("IIS-CustomLogging");
        componentNames.Add("IIS-ODBCLogging");

        componentNames.Add("IIS-Security");

        componentNames.Add("IIS-BasicAuthentication");
        componentNames.Add("IIS-WindowsAuthentication");
        componentNames.Add("IIS-DigestAuthentication");
        componentNames.Add("IIS-ClientCertificateMappingAuthentication");
        componentNames.Add("IIS-IISCertificateMappingAuthentication");

        componentNames.Add("IIS-URLAuthorization");
        componentNames.Add("IIS-RequestFiltering");
        componentNames.Add("IIS-IPSecurity");
        
        componentNames.Add("IIS-Performance");
        componentNames.Add("IIS-HttpCompressionStatic");
        componentNames.Add("IIS-HttpCompressionDynamic");

        componentNames.Add("IIS-WebServerManagementTools");
        componentNames.Add("IIS-ManagementConsole");
        componentNames.Add("IIS-ManagementScriptingTools");
        componentNames.Add("IIS-ManagementService");

        componentNames.Add("IIS-IIS6ManagementCompatibility");
        componentNames.Add("IIS-Metabase");
        componentNames.Add("IIS-WMICompatibility");
        componentNames.Add("IIS-LegacyScripts");
        componentNames.Add("IIS-LegacySnapIn");

        componentNames.Add("IIS-FTPPublishingService");        
        componentNames.Add("IIS-FTPServer");
        componentNames.Add("IIS-FTPManagement");
        componentNames.Add("IIS-FTPSvc");
        componentNames.Add("IIS-FTPExtensibility");

        componentNames.Add("WAS-WindowsActivationService");
        componentNames.Add("WAS-ProcessModel");
        componentNames.Add("WAS-NetFxEnvironment");
        componentNames.Add("WAS-ConfigurationAPI");
    }   ///  for InitializeComponentList


    
    /// <summary>
    /// Resets featureStates to the same 53 names, all false. Runs at construction and at the start
    /// of every SetAllComponentsList, so detection starts from a known all-absent state.
    /// </summary>
    void InitializeComponetsList_Encrypted()
    {
        if (this.featureStates != null) 
            this.featureStates.Clear();
        else
            this.featureStates = new Dictionary<string, bool>();

        this.featureStates.Add("IIS-WebServerRole", false);
        this.featureStates.Add("IIS-WebServer", false);
        this.featureStates.Add("IIS-CommonHttpFeatures", false);
        this.featureStates.Add("IIS-StaticContent", false);
        this.featureStates.Add("IIS-DefaultDocument", false);
        this.featureStates.Add("IIS-DirectoryBrowsing", false);
        this.featureStates.Add("IIS-HttpErrors", false);
        this.featureStates.Add("IIS-HttpRedirect", false);

        this.featureStates.Add("IIS-ApplicationDevelopment", false);
        this.featureStates.Add("IIS-ASPNET", false);
        this.featureStates.Add("IIS-NetFxExtensibility", false);
        this.featureStates.Add("IIS-ASP", false);
        this.featureStates.Add("IIS-CGI", false);
        this.featureStates.Add("IIS-ISAPIExtensions", false);
        this.featureStates.Add("IIS-ISAPIFilter", false);
        this.featureStates.Add("IIS-ServerSideIncludes", false);

        this.featureStates.Add("IIS-HealthAndDiagnostics", false);
        this.featureStates.Add("IIS-HttpLogging", false);
        this.featureStates.Add("IIS-LoggingLibraries", false);
        this.featureStates.Add("IIS-RequestMonitor", false);
        this.featureStates.Add("IIS-HttpTracing", false);
        this.featureStates.Add("IIS-CustomLogging", false);
        this.featureStates.Add("IIS-ODBCLogging", false);

        this.featureStates.Add("IIS-Security", false);

        this.featureStates.Add("IIS-BasicAuthentication", false);
        this.featureStates.Add("IIS-WindowsAuthentication", false);
        this.featureStates.Add("IIS-DigestAuthentication", false);
        this.featureStates.Add("IIS-ClientCertificateMappingAuthentication", false);
        this.featureStates.Add("IIS-IISCertificateMappingAuthentication", false);

        this.featureStates.Add("IIS-URLAuthorization", false);
        this.featureStates.Add("IIS-RequestFiltering", false);
        this.featureStates.Add("IIS-IPSecurity", false);

        this.featureStates.Add("IIS-Performance", false);
        this.featureStates.Add("IIS-HttpCompressionStatic", false);
        this.featureStates.Add("IIS-HttpCompressionDynamic", false);

        this.featureStates.Add("IIS-WebServerManagementTools", false);
        this.featureStates.Add("IIS-ManagementConsole", false);
        this.featureStates.Add("IIS-ManagementScriptingTools", false);
        this.featureStates.Add("IIS-ManagementService", false);

        this.featureStates.Add("IIS-IIS6ManagementCompatibility", false);
        this.featureStates.Add("IIS-Metabase", false);
        this.featureStates.Add("IIS-WMICompatibility", false);
        this.featureStates.Add("IIS-LegacyScripts", false);
        this.featureStates.Add("IIS-LegacySnapIn", false);

        this.featureStates.Add("IIS-FTPPublishingService", false);     
        this.featureStates.Add("IIS-FTPServer", false);
        this.featureStates.Add("IIS-FTPManagement", false);
        this.featureStates.Add("IIS-FTPSvc", false);
        this.featureStates.Add("IIS-FTPExtensibility", false);

        this.featureStates.Add("WAS-WindowsActivationService", false);
        this.featureStates.Add("WAS-ProcessModel", false);
        this.featureStates.Add("WAS-NetFxEnvironment", false);
        this.featureStates.Add("WAS-ConfigurationAPI", false);
    }   ///  for InitializeComponetsList_Encrypted



    /// <summary>
    /// Order matters here: the tables are reset and the platform is found before GetIISVersion,
    /// because LoadCombinedRegKey chooses its registry path from platform.
    /// </summary>
    void InitializeComponentsLists()
    {
        InitializeComponentList();
        InitializeComponetsList_Encrypted();

        // Fresh dictionaries so that LoadCombinedRegKey can Clear registryValues and
        // FillComponentStates finds componentStates non-null.
        this.registryValues = new Dictionary<string, int>();
        this.componentStates = new Dictionary<string, bool>();
        this.selectedComponents = IisFeatureFlags.None;
        this.detectedComponents = IisFeatureFlags.None;

        PrivaLio.OSBits osVer = new PrivaLio.OSBits();
        // A failure to read the platform is traced and leaves Unknown, which sends detection and
        // install down their non-X64 paths.
        try
        {
            platform = osVer.GetPlatform();
        }
        catch (Exception ex)
        {
            Trace.TraceError("[IIS-InstallComponents-C_InitializeComponentsLists-}----"+ex.ToString());
            platform = PrivaLio.OSBits.Platform.Unknown;
        }

        // Any registry exception is turned into a flag value inside GetIISVersion, so construction
        // does not fail because of detection.
        this.detectedComponents = GetIISVersion();
        // A Flags enum prints as its set member names joined by ", ", for example
        // "IISWebServerRole, IISASP".
        System.Diagnostics.Trace.TraceInformation(this.detectedComponents.ToString());
    }   /// for InitializeComponentsLists



    /// <summary>
    /// Runs on the worker thread when started by Start, but being public it can also be called
    /// directly and then blocks the caller until the helper exits. It first rebuilds
    /// featureArguments from the current selection, then runs the helper in one of two ways, chosen
    /// by platform.
    /// </summary>
    public void RunInstaller()
    {
        FillComponentStates();
        SetComponentsListForInstallComponentsLines();

        // On X64 the helper is started by file name alone, so Windows resolves it through its
        // normal search. A non-zero exit code is stored in installError, and any exception thrown here
        // reaches RunWorkerCompleted as e.Error.
        if (this.platform == OSBits.Platform.X64)
        {  
            System.Diagnostics.Process l_p = new System.Diagnostics.Process();
            l_p.StartInfo.FileName = "Perfhost.exe";
            // With nothing selected featureArguments is empty, so the helper receives the switch
            // with no names after it.
            l_p.StartInfo.Arguments = "-Install " + this.featureArguments;
            l_p.Start();
            // Blocks the worker thread until the helper exits; ExitCode can only be read after
            // that.
            l_p.WaitForExit();   
            if (l_p.ExitCode != 0)
                this.installError = "PerfHost exitCode was [" + l_p.ExitCode.ToString();
        }
        else
        {
            try
            {
                // GetEntryAssembly is null when the process was not started from a managed
                // executable, which is why the fallbacks follow.
                Assembly l_k = Assembly.GetEntryAssembly();
                if (l_k == null)
                {
                    l_k = Assembly.GetCallingAssembly();
                }
                if (l_k == null)
                {
                    l_k = Assembly.GetExecutingAssembly();
                }

                String l_m = String.Empty;
                // Derives the directory by cutting the module file name off the end of Location.
                // Example: Location "C:\App\Tool.exe" with module "Tool.exe" gives "C:\App\". If
                // Location does not end with that name, for example when it is empty, l_m stays
                // empty and the helper path below is a bare file name resolved against the current
                // directory.
                if (l_k.Location.EndsWith(l_k.ManifestModule.Name))
                {
                    int last_pos = l_k.Location.LastIndexOf(l_k.ManifestModule.Name);
                    l_m = l_k.Location.Remove(last_pos, l_k.ManifestModule.Name.Length);
                }

                String l_perfhost_X32 = Path.Combine(l_m, "perfhost.exe");

                // If the helper is missing, the run is skipped and only installError records it;
                // no exception reaches RunWorkerCompleted.
                if (File.Exists(l_perfhost_X32) == true)
                {
                    System.Diagnostics.Process l_p = new System.Diagnostics.Process();
                    l_p.StartInfo.FileName = l_perfhost_X32;
                    l_p.StartInfo.Arguments = "-install " + this.featureArguments;
                    l_p.Start();
                    l_p.WaitForExit();

                    // A non-zero exit code is turned into text when possible; a failure of the
                    // converter is swallowed, leaving exitMess empty so the plain exit-code
                    // message is stored instead.
                    if (l_p.ExitCode != 0)
                    {
                        Trace.TraceWarning("PerfHost exitCode was [" + l_p.ExitCode.ToString());
                        String exitMess = String.Empty;
                        try
                        {
                            PrivaLio.HResultConvertToMessage conv = new PrivaLio.HResultConvertToMessage();
                            exitMess = conv.GetMessage(l_p.ExitCode);
                        }
                        catch { }
                        Trace.TraceWarning("Could not install Components associated with Performance caused: " + exitMess);
                        if (String.IsNullOrEmpty(exitMess) == true)
                            this.installError = "PerfHost exitCode was [" + l_p.ExitCode.ToString();
                        else
                            this.installError = "Could not install Components associated with Performance caused: " + exitMess;
                    }
                }
                else
                {
                    Trace.TraceError("Could not find PerfHost path is:" + l_perfhost_X32);
                    this.installError = "Could not find PerfHost path is:" + l_perfhost_X32;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("could not read Exit Code of PerfHost caused >>" + ex.ToString());
                installError = ex.Message;
            }            
       }
    }   ///  for RunInstaller



    /// <summary>
    /// Presence check, then read. If the service key is absent, or the second key is absent, it
    /// returns None without touching registryValues or featureStates. Otherwise it loads the
    /// values, maps them to features and converts the result to flags. Any exception, including a
    /// value that cannot be converted to an integer, yields IISReadComponentsError alone, with its
    /// message kept in detectionError.
    /// </summary>
    IisFeatureFlags GetIISVersion()
    {
        RegistryKey IISSetup = null;
        try
        {
            // This key is only tested for existence; none of its values are read.
            IISSetup = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\IISADMIN", RegistryKeyPermissionCheck.ReadSubTree);
            if (IISSetup != null)
            {
                RegistryKey IIS7DYNAMIC = null;
                // In a 32-bit process on 64-bit Windows, HKLM\SOFTWARE reads through this API go
                // to the 32-bit registry view, which is why LoadCombinedRegKey may look elsewhere
                // on X64.
                IIS7DYNAMIC = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp", RegistryKeyPermissionCheck.ReadSubTree);
                if (IIS7DYNAMIC != null)
                {
                    // Must run before SetAllComponentsList, which reads the registryValues this
                    // fills.
                    LoadCombinedRegKey(IIS7DYNAMIC);

                    SetAllComponentsList();

                    return ConvertToBitSet();
                }
                return IisFeatureFlags.None;
            }
            return IisFeatureFlags.None;
        }
        catch (Exception ex)
        {
            Trace.TraceError("{0}" + ex.ToString());
            this.detectionError = ex.Message;
            return IisFeatureFlags.IISReadComponentsError;
        }
    }   ///  for GetIISVersion



    /// <summary>
    /// Chooses which key's values to read, then copies the recognised ones into registryValues. On
    /// non-X64 it reads baseKey directly. On X64, if baseKey has no values, it opens strName
    /// through RegistryX64 with the 64-bit view flag and switches to that key when it has any
    /// values. The final loop reads names and values from whichever key was chosen.
    /// </summary>
    void LoadCombinedRegKey(Microsoft.Win32.RegistryKey baseKey)
    {
        int iCount = 0;
        int iSubCount = 0;  
        
        String[] keyValueNames = null;
        String strName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\NetFramework\Components";
        if (platform == PrivaLio.OSBits.Platform.X64)
        {
            keyValueNames = baseKey.GetValueNames();
            if (keyValueNames != null)
            {
                iCount = keyValueNames.Length;
                Trace.TraceInformation("WOW6432Node before NetFx Enumerated Values {0}" + iCount.ToString());
                // The alternate key is consulted only when baseKey lists no values, so a baseKey
                // with any values is always the one used.
                if (keyValueNames.Length == 0)
                {
                    PrivaLio.RegistryX64 correctRegX64;
                    correctRegX64 = new PrivaLio.RegistryX64(RegistryHive.LocalMachine, strName,
                        PrivaLio.RegistryX64.ACCESS_REGISTRY.READ_CONTROL | PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_QUERY_VALUE |
                        PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_ENUMERATE_SUB_KEYS | PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_NOTIFY | PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_WOW64_64KEY);
                    if (correctRegX64.OpenedKey != null)
                    {
                        RegistryKey correctRegKey = correctRegX64.OpenedKey;
                        // keyValueNames is replaced even if the alternate key is empty; in that
                        // case baseKey is kept but nothing is loaded, so detection ends as None.
                        keyValueNames = correctRegKey.GetValueNames();
                        if (keyValueNames != null && keyValueNames.Length > 0)
                            baseKey = correctRegKey;
                        iSubCount = keyValueNames.Length;
                        Trace.TraceInformation("no-wow64_ после NetFx Enumerated Values {0}" + iSubCount.ToString());
                    }
                    else
                    {
                        // Error code 2 is traced at information level and any other code at error
                        // level; either way nothing is loaded from the alternate key.
                        if (correctRegX64.ErrorCode == 2)
                        {
                            Trace.TraceInformation(correctRegX64.ErrorMessage);
                            Trace.TraceInformation("{0} NetFx does not exist" + strName);
                        }
                        else
                        {
                            Trace.TraceError(correctRegX64.ErrorMessage);
                            Trace.TraceInformation("{0} NetFx does not exist" + strName);
                        }
                    }
                }
            }
            else
            {
                PrivaLio.RegistryX64 correctRegX64;
                correctRegX64 = new PrivaLio.RegistryX64(RegistryHive.LocalMachine, strName,
                    PrivaLio.RegistryX64.ACCESS_REGISTRY.READ_CONTROL | PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_QUERY_VALUE |
                    PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_ENUMERATE_SUB_KEYS | PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_NOTIFY | PrivaLio.RegistryX64.ACCESS_REGISTRY.KEY_WOW64_64KEY);
                // Reached only when baseKey returned no name array at all; the same alternate key
                // is tried.
                if (correctRegX64.OpenedKey != null)
                {
                    RegistryKey correctRegKey = correctRegX64.OpenedKey;
                    keyValueNames = correctRegKey.GetValueNames();
                    if (keyValueNames != null && keyValueNames.Length > 0)
                        baseKey = correctRegKey;

                    Trace.TraceInformation("no-wow64_ после NetFx Enumerated Values {0}" + keyValueNames.Length.ToString());
                }
                else
                {
                    if (correctRegX64.ErrorCode == 2)
                    {
                        Trace.TraceInformation(correctRegX64.ErrorMessage);
                        Trace.TraceInformation("{0} NetFx does not exist" + strName);
                    }
                    else
                    {
                        Trace.TraceError(correctRegX64.ErrorMessage);
                        Trace.TraceInformation("{0} NetFx does not exist" + strName);
                    }
                }
            }
        }
        else
        {
            // Non-X64 path: the names come from the key GetIISVersion opened, with no alternate
            // lookup.
            keyValueNames = baseKey.GetValueNames();
            Trace.TraceInformation("WOW3264Node after NetFx Enumerated Values {0}" + keyValueNames.Length.ToString());
        }

        // Cleared first so that Add below cannot meet a key left over from an earlier call.
        this.registryValues.Clear();
        if (keyValueNames != null)
        {
            Int32 dCount32 = 0;
            // Each registry value name is compared case-insensitively with the known names, and
            // unknown names are skipped. A match is read back by the literal name, since registry
            // lookups ignore case, with 0 as the default. Convert.ToInt32 parses string values and
            // throws on non-numeric text or binary data, which GetIISVersion catches. Example: a
            // value "asp" = 1 becomes registryValues["ASP"] = 1.
            foreach (string strLine in keyValueNames)
            {
                if (String.Compare(strLine, "IIS Role", true) == 0)
                {
                    // Registry value names are unique within a key regardless of case, so each
                    // literal can match at most one entry and Add does not meet a duplicate.
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IIS Role", 0));
                    this.registryValues.Add("IIS Role", dCount32);
                }
                if (String.Compare(strLine, "WWW", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("WWW", 0));
                    this.registryValues.Add("WWW", dCount32);
                }
                if (String.Compare(strLine, "IISDefaultDocument", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IISDefaultDocument", 0));
                    this.registryValues.Add("IISDefaultDocument", dCount32);
                }
                if (String.Compare(strLine, "Dirbrowsing", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Dirbrowsing", 0));
                    this.registryValues.Add("Dirbrowsing", dCount32);
                }
                if (String.Compare(strLine, "HttperrorHandling", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("HttperrorHandling", 0));
                    this.registryValues.Add("HttperrorHandling", dCount32);
                }
                if (String.Compare(strLine, "Httpredirection", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Httpredirection", 0));
                    this.registryValues.Add("Httpredirection", dCount32);
                }
                if (String.Compare(strLine, "NETExtensibility", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("NETExtensibility", 0));
                    this.registryValues.Add("NETExtensibility", dCount32);
                }
                if (String.Compare(strLine, "NetFxExtensibility", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("NetFxExtensibility", 0));
                    this.registryValues.Add("NetFxExtensibility", dCount32);
                }
                if (String.Compare(strLine, "ASP", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("ASP", 0));
                    this.registryValues.Add("ASP", dCount32);
                }
                if (String.Compare(strLine, "CGI", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("CGI", 0));
                    this.registryValues.Add("CGI", dCount32);
                }
                if (String.Compare(strLine, "ISAPIext", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("ISAPIext", 0));
                    this.registryValues.Add("ISAPIext", dCount32);
                }
                if (String.Compare(strLine, "ISAPIfilter", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("ISAPIfilter", 0));
                    this.registryValues.Add("ISAPIfilter", dCount32);
                }
                if (String.Compare(strLine, "ServerSideIncludes", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("ServerSideIncludes", 0));
                    this.registryValues.Add("ServerSideIncludes", dCount32);
                }
                if (String.Compare(strLine, "Logginghttp", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Logginghttp", 0));
                    this.registryValues.Add("Logginghttp", dCount32);
                }
                if (String.Compare(strLine, "LogginglibraryODBC", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("LogginglibraryODBC", 0));
                    this.registryValues.Add("LogginglibraryODBC", dCount32);
                }
                if (String.Compare(strLine, "Request_Monit", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Request_Monit", 0));
                    this.registryValues.Add("Request_Monit", dCount32);
                }
                if (String.Compare(strLine, "Httptracing", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Httptracing", 0));
                    this.registryValues.Add("Httptracing", dCount32);
                }
                if (String.Compare(strLine, "Loggiusercustom", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Loggiusercustom", 0));
                    this.registryValues.Add("Loggiusercustom", dCount32);
                }
                if (String.Compare(strLine, "Logginggrpodbc", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Logginggrpodbc", 0));
                    this.registryValues.Add("Logginggrpodbc", dCount32);
                }
                if (String.Compare(strLine, "NetfiltModule", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("NetfiltModule", 0));
                    this.registryValues.Add("NetfiltModule", dCount32);
                }
                if (String.Compare(strLine, "BasicAuthentication", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("BasicAuthentication", 0));
                    this.registryValues.Add("BasicAuthentication", dCount32);
                }
                if (String.Compare(strLine, "WindowsAuth", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("WindowsAuth", 0));
                    this.registryValues.Add("WindowsAuth", dCount32);
                }
                if (String.Compare(strLine, "Digest_Auth", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Digest_Auth", 0));
                    this.registryValues.Add("Digest_Auth", dCount32);
                }
                if (String.Compare(strLine, "Client_Cert_Auth", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Client_Cert_Auth", 0));
                    this.registryValues.Add("Client_Cert_Auth", dCount32);
                }
                if (String.Compare(strLine, "IIS_Security", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IIS_Security", 0));
                    this.registryValues.Add("IIS_Security", dCount32);
                }
                if (String.Compare(strLine, "IISCertMapping", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IISCertMapping", 0));
                    this.registryValues.Add("IISCertMapping", dCount32);
                }
                if (String.Compare(strLine, "URLAuth", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("URLAuth", 0));
                    this.registryValues.Add("URLAuth", dCount32);
                }
                if (String.Compare(strLine, "HttpCompression", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("HttpCompression", 0));
                    this.registryValues.Add("HttpCompression", dCount32);
                }
                if (String.Compare(strLine, "CompDynamic", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("CompDynamic", 0));
                    this.registryValues.Add("CompDynamic", dCount32);
                }
                if (String.Compare(strLine, "Control_Panel", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("Control_Panel", 0));
                    this.registryValues.Add("Control_Panel", dCount32);
                }
                if (String.Compare(strLine, "CompEnterprise", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("CompEnterprise", 0));
                    this.registryValues.Add("CompEnterprise", dCount32);
                }
                if (String.Compare(strLine, "IISManageService", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IISManageService", 0));
                    this.registryValues.Add("IISManageService", dCount32);
                }
                if (String.Compare(strLine, "IISManageCons", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IISManageCons", 0));
                    this.registryValues.Add("IISManageCons", dCount32);
                }
                if (String.Compare(strLine, "IIS6WMI", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IIS6WMI", 0));
                    this.registryValues.Add("IIS6WMI", dCount32);
                }
                if (String.Compare(strLine, "IIS6Scriptools", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IIS6Scriptools", 0));
                    this.registryValues.Add("IIS6Scriptools", dCount32);
                }
                if (String.Compare(strLine, "IIS6LegaryScrHelpers", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("IIS6LegaryScrHelpers", 0));
                    this.registryValues.Add("IIS6LegaryScrHelpers", dCount32);
                }
                if (String.Compare(strLine, "FtpServerExtensibility", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("FtpServerExtensibility", 0));
                    this.registryValues.Add("FtpServerExtensibility", dCount32);
                }
                if (String.Compare(strLine, "FtpServ_Without_IIS", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("FtpServ_Without_IIS", 0));
                    this.registryValues.Add("FtpServ_Without_IIS", dCount32);
                }
                if (String.Compare(strLine, "FtpExtensibility", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("FtpExtensibility", 0));
                    this.registryValues.Add("FtpExtensibility", dCount32);
                }
                if (String.Compare(strLine, "WAS_Process", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("WAS_Process", 0));
                    this.registryValues.Add("WAS_Process", dCount32);
                }
                if (String.Compare(strLine, "WAS_ConfigAPI", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("WAS_ConfigAPI", 0));
                    this.registryValues.Add("WAS_ConfigAPI", dCount32);
                }
                if (String.Compare(strLine, "C_File_Redirect", true) == 0)
                {
                    dCount32 = Convert.ToInt32(baseKey.GetValue("C_File_Redirect", 0));
                    this.registryValues.Add("C_File_Redirect", dCount32);
                }
            }   ///  for foreach
        }   ///  for null
    }   ///  for LoadCombinedRegKey



    /// <summary>
    /// Starts the installation in the background.
    /// </summary>
    public void Start()
    {
        // RunWorkerAsync throws InvalidOperationException if a previous run is still busy. It
        // returns at once, so the install may already be running when Started handlers are called
        // on the caller's thread just after.
        worker.RunWorkerAsync();

        // Raised after the work is queued; with no handlers registered nothing is raised.
        if (this.Started != null)
            this.Started(this, EventArgs.Empty);
    }   /// for Start

    /// <summary>
    /// Re-raises the worker's progress with this instance as sender, so subscribers never see the
    /// BackgroundWorker itself.
    /// </summary>
    void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        if (this.ProgressChanged != null)
            this.ProgressChanged(this, e);
    }   ///  for worker_ProgressChanged
}
