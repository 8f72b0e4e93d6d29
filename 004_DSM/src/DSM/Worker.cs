/*
 * Entry point and support routines for a disk-space tool that runs either as a scheduled or
 * settings GUI session or as a command-driven run. Main starts tracing and licensing, loads the
 * folder-exclusion index, configures the About data and update info, then picks a mode from the
 * first argument. The static Program fields hold state shared across the process: the license, the
 * active task profile and the exclusion index. Registry helpers record when daily and interval
 * jobs last ran. Flat files under the common application data folder persist server and file
 * lists. CTaskInfo is the XML-serialized task profile.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using PrivaLio;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using DSM;


internal static class Program
{
        public static int               RetryLimit = 4;
        public static int               BatchSize = 2;
        /// <summary>
        /// Captures About.productCode during type initialization. A later change to
        /// About.productCode in ConfigureAbout does not change this field, so registry lookups keep
        /// using the value read here.
        /// </summary>
        public static string            ProductRegistryKey = PrivaLio.About.productCode;
        public static ProductKind       CurrentKind = ProductKind.AWP;
        public static bool              IsFullVersion = false;
        public static LicenseHelper     License;
        /// <summary>
        /// Built with defaults when the type initializes, so TaskInfo is never null before a
        /// profile is loaded over it.
        /// </summary>
        public static CTaskInfo         TaskInfo = new CTaskInfo(true);
        public static bool              IsFirstRun = false;
        public static string            UpdateInfo = string.Empty;
        static string                   strJobName = @"DSM";
        static string[]                 strServiceRights = new string[] { "Manage auditing and security log" };
        /// <summary>
        /// Maps a lowercase server name, or the "**ALL**" key for UNC lines, to an array of
        /// excluded folder paths. LoadIndex replaces it with a new dictionary on each call.
        /// </summary>
        public static Dictionary<string, string[]> PathIndex ;

        static Program()
        {
            PathIndex = new Dictionary<string, string[]>();
        }

        /// <summary>
        /// Rebuilds PathIndex from DSMExcludedFolders.txt in a DSM folder next to the running
        /// executable. Blank lines and lines starting with '#' are skipped. A missing file leaves
        /// the index empty.
        /// </summary>
        internal static void LoadIndex()
        {
            string excludedFolderFile = Path.GetDirectoryName(
                                            Process.GetCurrentProcess().MainModule.FileName) + @"\DSM\DSMExcludedFolders.txt";
               // update the dictionary
               Program.PathIndex = new Dictionary<string, string[]>();
               if (System.IO.File.Exists(excludedFolderFile))
               {
                   using (System.IO.StreamReader sr = new System.IO.StreamReader(excludedFolderFile, true))
                   {
                       List<string> excludedVals = new List<string>();
                       string[] arrFold;
                       string server = null;
                       string fold=string.Empty;
                       string line;
                       while ((line = sr.ReadLine()) != null)
                       {
                           if (string.IsNullOrEmpty(line) || line[0] == '#') continue;

                           // The line is lowercased and split on backslashes. For example,
                           // "FS01\Users\Temp" gives ["fs01","users","temp"].
                           arrFold = line.ToLower().Split(@"\".ToCharArray());
                           server = null;
                           fold = string.Empty;
                           // UNC lines are also stored under the "**ALL**" key with the whole line
                           // as the folder. They then fall through to the per-server block below
                           // as well.
                           if (line.StartsWith(@"\\"))
                           {
                               server = "**ALL**";
                               fold = line;
                               // One list is reused for each entry. It is reset, seeded with any
                               // folders already stored for that key, and extended only with a
                               // folder not yet present. ToArray then stores a separate copy, so
                               // clearing the list later does not affect stored entries.
                               excludedVals.Clear();
                               if (PathIndex.ContainsKey(server)) excludedVals.AddRange(PathIndex[server]);
                               if (fold != string.Empty && !excludedVals.Contains(fold)) excludedVals.Add(fold);
                               PathIndex[server] = excludedVals.ToArray();
                           }
                           if (arrFold.Length > 0)
                           {
                               server = arrFold[0].ToLower().TrimStart();
                               // Everything after the first backslash becomes the folder. With
                               // "FS01\Users\Temp" the server is "fs01" and the folder is
                               // "users\temp". A line with no backslash registers the server with
                               // no folder added.
                               fold = arrFold.Length > 1 ? line.ToLower().Remove(0, line.IndexOf('\\') + 1) : string.Empty;
                               excludedVals.Clear();
                               if (PathIndex.ContainsKey(server)) excludedVals.AddRange(PathIndex[server]);
                               if (fold != string.Empty && !excludedVals.Contains(fold)) excludedVals.Add(fold);
                               PathIndex[server] = excludedVals.ToArray();

                           }
                       }
                   }
               }

        }
    [STAThread]
    static void Main(string[] args)
    {
        bool silent=false;
        try
        {
            TraceHelper.InitTracing();
            Trace.Write("--------- new process ------------\r\n");

            Trace.TraceInformation("Main:constructor executed");
            Trace.TraceInformation("command line params: " + String.Join(" ", args));

            CEventLog.SetSourceId(@"DSM");
            Trace.TraceInformation("CEventLog.SetSourceId(@DSM");

            // Caps the thread pool at 10 worker and 10 I/O threads and raises the minimum to 5 of
            // each.
            bool setMaxThreads = ThreadPool.SetMaxThreads(10, 10);   //set none-flood limits
            bool setMinThreads = ThreadPool.SetMinThreads(5, 5);

            PrivaLio.TaskScheduler.CScheduledTaskMaster.SetJobName(strJobName);
            IsFullVersion = AD_Utils.IsFullVersion(ProductRegistryKey);
            Trace.TraceInformation("Software mode detected: ");
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // No arguments, "-Scheduled", "-SchedTest" and "-Validate" all count as silent. Any
            // other first argument goes to the command runner further down.
            if (args.Length == 0 || args[0].CompareTo("-Scheduled") == 0 || args[0].CompareTo("-SchedTest") == 0 || args[0].CompareTo("-Validate") == 0)
            {
                silent = true;
            }

            License = new LicenseHelper(ProductRegistryKey, strJobName, strServiceRights, silent, IsFullVersion);
            Trace.TraceInformation("LicesnseHelper initialized:");
            if (IsFullVersion)
            {
                // A failed license check ends the process only in silent mode. In the other mode
                // `!silent` keeps valid true.
                bool valid = License.CheckLicense() || !silent;
                if (!valid)  //close software
                    return;
                Trace.TraceInformation("License validation performed in silent mode, continue...");
            } 
            // These run after License is created, because ConfigureAbout passes License to the
            // About setup.
            LoadIndex();
            ConfigureAbout();
            GenerateUpdateSource();

            
            if (silent)
            {
                Trace.TraceInformation("Running in SCHEDULED task mode");
                Trace.TraceInformation("Getting the info about scheduled task");

                // The profile named by the scheduled task's command line is loaded into TaskInfo
                // by reference. Otherwise the defaults built at type initialization remain.
                ReportSettingsParser.TryLoadProfile(PrivaLio.TaskScheduler.CScheduledTaskMaster.GetCmdLineParameters(), ref TaskInfo);
                
                try
                {
                    TaskInfo.bTaskScheduled = PrivaLio.TaskScheduler.CScheduledTaskMaster.GetTaskSheduledStatus();

                }
                catch
                {
                    // If the scheduler status cannot be read, the task is assumed to be scheduled.
                    TaskInfo.bTaskScheduled = true;
                }

                

                Trace.TraceInformation("Checking if TaskScheduled: ");
                // A "-SchedTest" run sets bTopmost on the profile before the settings form opens.
                if (args.Length > 0 && args[0].StartsWith("-SchedTest"))
                {
                    //perform a one-time test run of scheduled task
                    TaskInfo.bTopmost = true;
                }

                // A full-version "-Validate" run stops after the license check above and opens no
                // window.
                if (!(IsFullVersion && args.Length>0 && args[0].CompareTo("-Validate")==0)) //nothing to do in unatended validation mode
                {
                    // With no arguments, "-Scheduled" or "-SchedTest", the settings form runs on
                    // TaskInfo. Only "-Validate" without the full version reaches the error box.
                    if ((args.Length == 0) || (args[0].CompareTo("-Scheduled") == 0 || args[0].CompareTo("-SchedTest") == 0))
                    {
                        
                        Trace.TraceInformation("Invalid command line parameter(s). Will run in GUI mode.");

                        Application.Run(new TaskSettingsForm(TaskInfo));
                    
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(Messages.InvalidParams(), Messages.Title(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                     
                }
            }
            else
            {
                Trace.TraceInformation("Running in AWP task mode");
                CommandRunner runner = new CommandRunner();
                runner.Run(args);
            }
        }
        catch (Exception ex)
        {
            // The message points to a logs folder beside the executable. The stack trace itself
            // goes only to the trace output.
            string logfilepath = Path.GetDirectoryName(Application.ExecutablePath) + @"\logs\";
            string strError = String.Format("Check errors at {0}. Exception info: \r\n {1} ", logfilepath, ex.Message);
            
            Trace.TraceInformation(strError);
            Trace.TraceError(ex.StackTrace);

            // The error dialog appears only when silent is true. Other runs report the failure
            // only through tracing.
            if (silent)
                System.Windows.Forms.MessageBox.Show(strError, Messages.Title(), MessageBoxButtons.OK,
                                                     MessageBoxIcon.Error);
        }
        finally
        {
            Trace.Write("=========== Process end ================\r\n\r\n");
        }
    }

    /// <summary>
    /// Builds the update info string from the About title, code and version. When the result is
    /// non-empty, its last four characters are dropped.
    /// </summary>
    private static void GenerateUpdateSource()
    {
        UpdateInfo = PrivaLio.Updater.GenerateUpdateInfo(PrivaLio.About.title, PrivaLio.About.productCode, PrivaLio.About.version, ProductRegistryKey);
        if (!string.IsNullOrEmpty(UpdateInfo))
            UpdateInfo = UpdateInfo.Substring(0, UpdateInfo.Length - 4);
    }

    public static void ConfigureAbout()
    {
        PrivaLio.About.SetProductInfoByAssembly();
        PrivaLio.About.iconImage = Messages.GetAboutIconImage().ToBitmap();
        PrivaLio.About.SetProductTypeAndStatus(License) ;
        PrivaLio.About.SetUrlsDefault(@"http://www.vendor.example/disk_quota_manager.html");
        PrivaLio.About.SetTechSupportDefault();
        PrivaLio.About.bShowUpdSettingsBtn = true;
        PrivaLio.About.SetCheckLicenseInfo(License);

        // About.productCode is replaced according to the license mode. ProductRegistryKey keeps
        // the value it captured at type initialization.
        if (IsFullVersion)
            PrivaLio.About.productCode = NwMailProcessor.strProductCode;
        else
            PrivaLio.About.productCode = "FFFFFFFF-DDDD-AAAA-PPPP-TTTTTTTTTTTT";
        Trace.TraceInformation("About info set according to mode:");
    }

    /// <summary>
    /// Reads a string value under LocalMachine SOFTWARE, first from the vendor path and then from
    /// the Wow6432Node path. A missing key makes OpenSubKey return null, and the null dereference
    /// or a null value throws into the catch. If both attempts fail, KeyDefault is returned.
    /// </summary>
    private static string ReadStringRegKeyValue(string sectionName, string KeyName, string KeyDefault)
    {
        //Returns the string value of the section and key name given.
        try
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\" + sectionName, false);
            object objValue = key.GetValue(KeyName);
            return objValue.ToString(); ;
        }
        catch (Exception ex)
        {
            Trace.TraceWarning(@"Could not read registry key: {0}\{1}",KeyName, sectionName);
            Trace.TraceWarning(@"    Exception='{0}'", ex.Message);

        }
        try //try reading from 32bit section
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\EllaVan\" + sectionName, false);
            object objValue = key.GetValue(KeyName);
            return objValue.ToString(); ;
        }
        catch (Exception ex1)
        {
            Trace.TraceError(@"Could not read registry key, Exception='{0}'", ex1.Message);
            Trace.TraceError(@"Using default value: {0}",KeyDefault);
            
            return KeyDefault;
        }  


        
    }

    /// <summary>
    /// Opens the key for writing and sets the value only when the key already exists. This method
    /// never creates the key, and failures are only traced.
    /// </summary>
    private static void WriteStringRegKeyValue(string sectionName, string KeyName, string KeyValue)
    {
        //Writes the string value of the section and key name given
        try
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\" + sectionName, true);
            if (key != null) key.SetValue(KeyName, KeyValue);
        }
        catch (Exception ex)
        {
            Trace.TraceError(@"Could not Write registry key");
            Trace.TraceError(ex.ToString());
        }

    }

    /// <summary>
    /// True when today's calendar date is later than the date stored in "lastjob" and the hour is 4
    /// or later. For example, with a last run yesterday at 23:00, the result is false at 03:30
    /// today and true at 04:10.
    /// </summary>
    internal static bool IsDailyCheckDue()
    {
        DateTime dtToday = DateTime.Now;
        DateTime dtLastJobRun;
        bool IsOverDue;
        try
        {
            // An empty or missing value makes DateTime.Parse throw. The catch then stores the
            // current time and reports not due, so the first check only starts the clock.
            dtLastJobRun = DateTime.Parse(ReadStringRegKeyValue(ProductRegistryKey, @"lastjob", string.Empty));
            IsOverDue = dtToday.Date > dtLastJobRun.Date && dtToday.Hour >= 4;
        }
        catch (Exception)  //value from sregistry wasn't read or parsed
        {
            Trace.TraceError(@"Attention: Main:CheckIfCanSchedule:Key not found, creating with current");
            WriteStringRegKeyValue(ProductRegistryKey, @"lastjob", dtToday.ToString());
            return false;
        }

        return IsOverDue;
    }

    internal static void RecordDailyCheck()
    {
        WriteStringRegKeyValue(ProductRegistryKey, @"lastjob", DateTime.Now.ToString());
    }

    /// <summary>
    /// Compares the time since "lastrep" with "mgrrptintvl" minutes, which defaults to 720. For
    /// example, with a last report at 08:00 and a 720-minute interval, the result is false at 19:59
    /// and true at 20:00.
    /// </summary>
    internal static bool IsIntervalElapsed()
    {
        DateTime dtNow = DateTime.Now;
        DateTime dtLastJobRun;
        string strLastJobRun = ReadStringRegKeyValue(ProductRegistryKey, @"lastrep", string.Empty);
        string strReportInterval = ReadStringRegKeyValue(ProductRegistryKey, @"mgrrptintvl", string.Empty);
        bool isLastDateTimeParsable = DateTime.TryParse(strLastJobRun, out dtLastJobRun);
        if (!isLastDateTimeParsable)   //store data is empty or corrupt
        {
            // An unreadable timestamp is replaced by now. The elapsed time is then zero, so the
            // result is false unless the interval is zero or negative.
            dtLastJobRun = dtNow;      //force writing current DateTime
            WriteStringRegKeyValue(ProductRegistryKey, @"lastrep", dtNow.ToString());
        }

        int nReportIntervalMinutes = 720; //12 hours==2 per day
        bool IsIntervalReadable = Int32.TryParse(strReportInterval, out nReportIntervalMinutes);
        // A failed TryParse sets the out value to 0, so the default has to be assigned again here.
        if (!IsIntervalReadable) nReportIntervalMinutes = 720;
        TimeSpan ts = new TimeSpan(0, nReportIntervalMinutes, 0);
        bool IsPassed = (dtNow.Ticks - dtLastJobRun.Ticks) >= ts.Ticks;
        return IsPassed;
    }

    internal static void RecordIntervalCheck()
    {
        WriteStringRegKeyValue(ProductRegistryKey, @"lastrep", DateTime.Now.ToString());
    }

    /// <summary>
    /// Reads the file that SaveServerDictionary writes. Each line keeps only its first field before
    /// the splitter characters. '|' is turned back into ':' and the text is lowercased.
    /// </summary>
    internal static List<string> LoadServerList()
    {
        List<string> arrOut = new List<string>();
        string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Constants.strProfilesPath + Messages.excludedfilename();
        if (File.Exists(strPath))
        {
            try
            {
                string[] srcfile = File.ReadAllLines(strPath);
                foreach (string value in srcfile)
                {
                    // An empty line gives an empty split result, and indexing [0] throws. The
                    // catch then ends reading, and only the entries read before that line are
                    // returned.
                    string bLine = value.Split(Messages.StringSplitter().ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0].Replace('|', ':').ToLower();
                    arrOut.Add(bLine.ToLower());
                }
                Trace.TraceInformation(@"Read {0} folder(s)", arrOut.Count);

            }
            catch (Exception ex)
            {
                Trace.TraceInformation(@"Parsing excolded folders exception: " + ex.Message);
            }
        }
        return arrOut;
    }

    /// <summary>
    /// Reads the file that SaveServerList writes, with the same first-field, '|'-to-':' and
    /// lowercase handling as LoadServerList.
    /// </summary>
    internal static List<string> LoadExcludedList()
    {
        List<string> arrOut = new List<string>();
        string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Constants.strProfilesPath + Messages.excludedfilesfilename();
        if (File.Exists(strPath))
        {
            try
            {
                string[] srcfile = File.ReadAllLines(strPath);
                foreach (string value in srcfile)
                {
                    string bLine = value.Split(Messages.StringSplitter().ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0].Replace('|', ':').ToLower();
                    arrOut.Add(bLine.ToLower());
                }
                Trace.TraceInformation(@"Read {0} filename(s)", arrOut.Count);

            }
            catch (Exception ex)
            {
                Trace.TraceInformation(@"Parsing excluded filesnames exception: " + ex.Message);
            }
        }
        return arrOut;
    }


    /// <summary>
    /// Overwrites the excluded-files file with one line per scan error. Each line holds the server
    /// name with ':' stored as '|', the current ticks and the local time text, joined by the
    /// splitter. The folder is created first if needed.
    /// </summary>
    internal static  void SaveServerList(List<ShareScanner.ScanError> arrExclFile)
    {
        string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Constants.strProfilesPath + Messages.excludedfilesfilename();
        try
        {

            if (!(Directory.Exists(Path.GetDirectoryName(strPath)))) Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            using (StreamWriter sw = new StreamWriter(strPath))
            {
                foreach (ShareScanner.ScanError entry in arrExclFile)
                {
                    string bLine = entry.ServerName.Replace(':', '|');
                    // ':' is written as '|' so the loaders can turn it back. The time fields are
                    // written but never read back by the loaders.
                    sw.WriteLine(string.Format("{1}{0}{2}{0}{3}", Messages.StringSplitter(), bLine, DateTime.Now.Ticks, DateTime.Now.ToString()));
                }
            } //using
            Trace.TraceInformation(@"Saved {0} filename(s)", arrExclFile.Count);
        } catch (Exception ex)
        {
            Trace.TraceInformation(@"Saving excluded filesnames exception: {0}", ex.Message);
        }
    }
    /// <summary>
    /// Same line format as SaveServerList, written from the dictionary keys to the excluded-folders
    /// file that LoadServerList reads. The MemoryUsage values are not stored.
    /// </summary>
    internal static  void SaveServerDictionary(Dictionary<string,MemoryUsage> arrExclFold)
    {
        string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Constants.strProfilesPath + Messages.excludedfilename();
        try
        {

            if (!(Directory.Exists(Path.GetDirectoryName(strPath)))) Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            using (StreamWriter sw = new StreamWriter(strPath))
            {
                foreach (KeyValuePair<string, MemoryUsage> entry in arrExclFold)
                {
                    string bLine = entry.Key.Replace(':', '|');
                    sw.WriteLine(string.Format("{1}{0}{2}{0}{3}", Messages.StringSplitter(), bLine, DateTime.Now.Ticks, DateTime.Now.ToString()));
                }
            } //using
            Trace.TraceInformation(@"Saved {0} folder(s)", arrExclFold.Count);
        } catch (Exception ex)
        {
            Trace.TraceInformation(@"Saving excolded folders exception: {0}", ex.Message);
        }
    }
}


namespace DSM
{
    /// <summary>
    /// Task profile saved as XML with the root element "DSM". Fields marked XmlIgnore exist only at
    /// run time, and ServerList is carried through Servers by OnSerialize and OnDeserialize.
    /// </summary>
    [XmlRoot("DSM")]
    public class CTaskInfo
    {

        [XmlIgnore]
        public string ProfilePath;
        [XmlIgnore]
        public string ProfileName = Constants.strDefaultProfileName;
        [XmlIgnore]
        public bool bTopmost = false;
        [XmlIgnore]
        public bool bTaskScheduled = false;
        [XmlIgnore]
        public string strErrorGP = string.Empty;



        public bool bRealtime = false;
        public bool bPercent = true;
        public bool bFullReport = false;

        [XmlIgnore]
        public string strDomainName;
        public string strSmtpServer;
        public int nSmtpPort;
        public string strSmtpUser;
        public string strSmtpPass;
        /// <summary>
        /// XmlSerializer's ShouldSerialize pattern keeps the plain password out of the XML, so only
        /// the encoded property below is written.
        /// </summary>
        public bool ShouldSerializestrSmtpPass() { return false; }
        /// <summary>
        /// strSmtpPass reaches the shared profile only in this encoded form; a plain strSmtpPass
        /// that an older profile holds is still read.
        /// </summary>
        public string strCrptedSmtpPass
        {
            get { return AD_Utils.EncodeString(strSmtpPass); }
            set { strSmtpPass = AD_Utils.DecodeString(value); }
        }

        /// <summary>
        /// Persisted form of ServerList, one "name,value" string per entry. It is rebuilt before
        /// each save.
        /// </summary>
        [XmlArrayItem("ServerName")]
        public List<string> Servers = new List<string>();
        [XmlIgnore]
        public Hashtable ServerList = new Hashtable();

        [XmlArrayItem(ElementName = "Mail", Type = typeof(string))]
        [XmlArray("DetailedReport")]
        public ArrayList lstFullReportAddrs;

        [XmlArray("NotificationReport")]
        [XmlArrayItem(ElementName = "Mail", Type = typeof(string))]
        public ArrayList lstAdminAddrs;

        /// <summary>
        /// The parameterless path passes false, so an object built this way gets no default server
        /// or admin address before its stored values are applied.
        /// </summary>
        private CTaskInfo()
            : this(false)
        {
        }

        public CTaskInfo(bool loadDefaults)
        {
            try
            {
                // CreateDirectory does nothing if the folder already exists. If it throws,
                // ProfilePath stays null.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Constants.strProfilesPath);
                ProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Constants.strProfilesPath;
            }
            catch (Exception ex)
            {
                Trace.TraceError(@"Create path error: {0}", ex.Message);
            }

            lstAdminAddrs = new ArrayList();
            lstFullReportAddrs = new ArrayList();

            bTaskScheduled = true;
            nSmtpPort = 25;

            // Uses the logged-on user's DNS domain in lowercase, or "DOMAIN.COM" when the variable
            // is unset or empty.
            strDomainName = Environment.GetEnvironmentVariable(@"USERDNSDOMAIN");
            if (!string.IsNullOrEmpty(strDomainName)) strDomainName = strDomainName.ToLower();
            else strDomainName = @"DOMAIN.COM";

            if (loadDefaults)
            {
                strSmtpServer = strDomainName;
                if (!string.IsNullOrEmpty(strDomainName)) strSmtpUser = Environment.UserName + @"@" + strDomainName;
                else strSmtpUser = @"MyName@DOMAIN.COM";

                // Seeds one default server with the value 10.
                ServerList.Add(Constants.strDefaultServerName, 10);

                lstAdminAddrs.Add(strSmtpUser);
            }

        }
        [XmlIgnore]
        public static string strError = string.Empty;

        private void OnSerialize()
        {
            Servers.Clear();

            // Each Hashtable entry becomes "key,value". Hashtable enumeration order is
            // unspecified, so the order of lines in the saved XML may vary.
            foreach (DictionaryEntry entry in ServerList)
            {
                Servers.Add(entry.Key + "," + entry.Value);
            }
        }
        private void OnDeserialize()
        {
            ServerList.Clear();

            foreach (string i in Servers)
            {
                // Splits on every comma and uses only the first two parts. A string with no comma
                // throws, as does a name already present, because Hashtable.Add rejects
                // duplicates. Values come back as strings even if they were numbers before saving.
                string[] tmp = i.Split(',');
                ServerList.Add(tmp[0], tmp[1]);
            }
        }

        /// <summary>
        /// OnSerialize must run first so Servers reflects the current ServerList. The file is
        /// ProfileName plus ".xml" in ProfilePath. Any failure returns false and passes the
        /// exception message out through error.
        /// </summary>
        public static bool SaveToProfile(CTaskInfo ti, out string error)
        {
            try
            {
                error = string.Empty;
                ti.OnSerialize(); //convert from .ignored info to serializable
                ProfileSerializer<CTaskInfo>.Save(Path.Combine(ti.ProfilePath, ti.ProfileName + ".xml"), ti);
                Trace.TraceInformation(@"Profile saved to {0}", Path.Combine(ti.ProfilePath, ti.ProfileName + ".xml"));
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError(@"Save profile error: {0}", ex.Message);
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Restores ProfilePath and ProfileName from the loaded file's own path, so a later
        /// SaveToProfile writes back to the same file. OnDeserialize then rebuilds ServerList. Any
        /// failure, including a malformed server entry, is traced and gives null, so callers must
        /// check the result.
        /// </summary>
        public static CTaskInfo LoadFromProfile(string path)
        {
            CTaskInfo tixml;
            try
            {
                tixml = ProfileSerializer<CTaskInfo>.Load(path);
                tixml.ProfilePath = Path.GetDirectoryName(path);
                tixml.ProfileName = Path.GetFileNameWithoutExtension(path);
                tixml.OnDeserialize();   //serializable to ignored lists
            }
            catch (Exception ex)
            {
                Trace.TraceError(@"Load profile error: {0}", ex.Message);
                return null;
            }
            Trace.TraceInformation(@"Profile loaded from {0}", path);
            return tixml;
        }

    } //CTaskInfo
}
