/*
 * Main is the process entry point: it repairs registry values, starts tracing, reads the edition
 * flag, resolves the scheduled task and profile, checks the license and then branches on the first
 * argument. The branches open a form, import data, remove an agent, build a quiet report or run a
 * ReportJob. The static fields hold state that Main and its helpers share, chiefly LicenseInfo,
 * TaskNames and IsFullVersion. Main must set IsFullVersion and LicenseInfo before InitProductInfo
 * and SendLicenseAlert run, because both read them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using EventManager;

using ELMLib;

using CollectFilterLib;
using NCM_Setup_Actions;
using EllaVan;

using PrivaLio;

using PrivaLio.SharedMemory;

using PrivaLio.TaskScheduler;

using sessioninterfaces;

internal static partial class Program
{
    /// <summary>
    /// Set when the first argument starts with one looked-up value, and passed to
    /// Updater.StartUpdate.
    /// </summary>
    public static bool IsUpdateRequested;
    /// <summary>
    /// Filled from AD_Utils early in Main. It decides what an empty argument list does and whether
    /// licensing is checked, and HasNoDailyTrigger and InitProductInfo read it.
    /// </summary>
    public static bool IsFullVersion;
    /// <summary>
    /// Built in Main only after the profile and task names are resolved. InitProductInfo and
    /// SendLicenseAlert dereference it, so it must be set before either is called.
    /// </summary>
    public static LicenseHelper LicenseInfo;

    /// <summary>
    /// Parsed only for commercial licenses, and a failed parse leaves it at 0. Main uses it to cut
    /// SharedObjectList down to the licensed number of objects.
    /// </summary>
    public static int LicenseCount;
    internal static string EncodedCompCollectionName;

    public static int ParallelLimit = 6;
    public static int RetryCount = 3;
    public static string ProductGuid = StringResources.LookupString(-151542461);
    public static string DefaultScriptName = StringResources.LookupString(-151542164);
    public static bool AllowUpdates = true;
    public static ExecutionMode CurrentMode = ExecutionMode.UpdaterOrCRG;

    public static string JobName = String.Empty;
    public static string ScriptName = String.Empty;

    public static string TaskNameSuffix;
    /// <summary>
    /// Filled through the out parameter of GetShedTaskRealName, which replaces the list assigned
    /// just before that call.
    /// </summary>
    public static List<string> TaskNames;
    /// <summary>
    /// Holds the text after '=' in a profile-style first argument, and is used to start
    /// profile-specific tracing.
    /// </summary>
    public static string TraceTarget = String.Empty;

    [STAThread]
    static void Main(string[] args)
    {
        // Runs before any tracer is initialised, so a failure here goes to
        // System.Diagnostics.Trace and not to the ELM tracer.
        try
        {
            Shared_Methods.RepairRegistryValue(StringResources.LookupString(-151542838), eSessionProvider.ADProvider);
            Shared_Methods.RepairRegistryValue(StringResources.LookupString(-151542804), eSessionProvider.ADProvider);
        }
        catch (Exception ex)
        {
            Trace.TraceError(StringResources.LookupString(-151542796), ex.Message);
        }

        bool isProActive = false;

        try
        {
            // The profile name is everything after the first '=' in args[0]; for "x=Prof" it is
            // "Prof". If there is no '=', IndexOf returns -1 and Substring(0) keeps the whole
            // argument.
            bool bReportProfile = args.Length > 0 && args[0].Contains(StringResources.LookupString(-151542895));

            if (bReportProfile)
            {
                string profileName = args[0].Substring(args[0].IndexOf('=') + 1);
                TraceTarget = profileName;
                TraceHelper.InitTracingForMO(TraceTarget);
                ELMLib.Tracer.InitFromRegistry();
            }
            else
            {
                TraceHelper.InitTracing();
                ELMLib.Tracer.InitFromRegistry();
            }
            ELMLib.Tracer.TraceInfo(0u, string.Empty);
            ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151542879));
            string cmdLine = string.Empty;
            // Each argument is followed by the looked-up separator, and Trim then removes
            // whitespace at both ends before the line is traced.
            foreach (string arg in args)
            {
                cmdLine = cmdLine + arg + StringResources.LookupString(-151542964);
            }
            ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151542972) + cmdLine.Trim());
            PrivaLio.CEventLog.SetSourceId(StringResources.LookupString(-151542933));
            // The maximum is set before the minimum because SetMinThreads fails when the minimum
            // would exceed the current maximum.
            ThreadPool.SetMaxThreads(10, 10);
            ThreadPool.SetMinThreads(5, 5);
            JobName = StringResources.LookupString(-151542933);
            string[] features = new string[] { StringResources.LookupString(-151543029) };
            // This is only the first job name; it is replaced by the real scheduled task name once
            // that name is resolved.
            PrivaLio.TaskScheduler.CScheduledTaskMaster.SetJobName(JobName);
            ELMLib.Tracer.TraceInfo(3u, StringResources.LookupString(-151543011));
         
            try
            {
                // Repeats the first registry repair now that the ELM tracer is running, so this
                // failure is traced there.
                Shared_Methods.RepairRegistryValue(StringResources.LookupString(-151542838), eSessionProvider.ADProvider);
            }
            catch (Exception e)
            {
                ELMLib.Tracer.TraceError(0u, StringResources.LookupString(-151543002) + e.Message);
            }
            IsFullVersion = PrivaLio.AD_Utils.IsFullVersion(ProductGuid);
            ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151543585) + (IsFullVersion ? StringResources.LookupString(-151543563) : StringResources.LookupString(-151543580)));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // With no arguments, a non-full edition gets one default argument and the full edition
            // exits without doing anything.
            if (args == null || args.Length == 0)
            {
                if (!IsFullVersion)
                {
                    args = new string[] { StringResources.LookupString(-151543676) };
                }
                else
                {
                    return;
                }
            }
           
            // isProActive is set when args[0] matches one of five values by culture-sensitive,
            // case-sensitive CompareTo. isCommercial is set as well when the trimmed, lower-cased
            // argument is in validArgs.
            List<string> validArgs = new List<string>(new string[] { StringResources.LookupString(-151543650), StringResources.LookupString(-151543636), StringResources.LookupString(-151543619), StringResources.LookupString(-151543632), StringResources.LookupString(-151543738) }); 
            bool isCommercial = false;
            if (args.Length == 0 || args[0].CompareTo(StringResources.LookupString(-151543676)) == 0 || args[0].CompareTo(StringResources.LookupString(-151543726)) == 0 || args[0].CompareTo(StringResources.LookupString(-151543632)) == 0 || args[0].CompareTo(StringResources.LookupString(-151543711)) == 0 || args[0].CompareTo(StringResources.LookupString(-151543650)) == 0)
            {
                isProActive = true;
                if (validArgs.Contains(args[0].Trim().ToLower()))
                {
                    isCommercial = true;
                }
            }
            // This value marks the run as commercial even though it does not set isProActive.
            if (args[0].CompareTo(StringResources.LookupString(-151543738)) == 0)
            {
                isCommercial = true;
            }

            EncodedCompCollectionName = Shared_Methods.ConvertNormalToEncodedManObjName(EllaVan.ChangeReporterProviderLib.Shared_Methods.DefaultCompCollectionName);
            // This argument opens the enterprise form and returns, skipping task resolution and
            // licensing.
            if (args.Length > 0 && args[0].CompareTo(StringResources.LookupString(-151543691)) == 0)
            {
                Application.Run(new NMCEnterprise());
                return;
            }
            string profile = string.Empty;
            sessioninterfaces.ELM_Methods.QuietReporingFile qtask = null;
            // Quiet report mode reads a serialized request from the working directory, and a
            // missing file ends the run. For two job types the file is deleted after reading so
            // the request is used only once. If deserialisation yields null, profile stays empty
            // and the quiet branch later returns early.
            if (args.Length > 0 && (args[0] == StringResources.LookupString(-151543807)))
            {
                string fname = Path.Combine(elm_lib.GetELMWorkingDir(), StringResources.LookupString(-151543788));
                if (File.Exists(fname))
                {
                    qtask = XmlUtility.XmlStr2Obj<sessioninterfaces.ELM_Methods.QuietReporingFile>(XmlUtility.ReadFromFile(fname));

                    if (qtask != null)
                    {
                        string jobType = Shared_Methods.GetProviderRegistryValue(ProductGuid, StringResources.LookupString(-151543770));
                        if ((jobType.Equals(StringResources.LookupString(-151543753))) || (jobType.Equals(StringResources.LookupString(-151543345))))
                        {
                            File.Delete(fname);
                        }
                        profile = Shared_Methods.ConvertEncodedManObjNameToNormal(qtask.MO_name);
                    }
                }
                else
                {
                    ELMLib.Tracer.TraceError(0u, StringResources.LookupString(-151543360) + fname + StringResources.LookupString(-151543324));
                    return;
                }
            }
            IScheduleTasksNames namelist = new ELMLib.SheduleTaskNames();
            TaskNameSuffix = namelist.LongTaskNameSuffix;
            string shed_task = null;

            int vMajor, vMinor;
            // The version taken from the executing assembly is passed into the license helper.
            AD_Utils.GetProductVersionByAssembly(Assembly.GetExecutingAssembly(), out vMajor, out vMinor);

            LicenseInfo = new LicenseHelper(ProductGuid, JobName, features, isProActive, IsFullVersion, vMajor, vMinor);

            TaskNames = new List<string>();
            // Resolves the real task name into shed_task and fills TaskNames; a false result ends
            // the run.
            if (EllaVan.ChangeReporterProviderLib.Shared_Methods.GetShedTaskRealName(isProActive, namelist, profile, ref shed_task, out TaskNames, isCommercial, LicenseInfo) == false)
            {
                return;
            }

            if (!String.IsNullOrEmpty(shed_task))
            {
                PrivaLio.TaskScheduler.CScheduledTaskMaster.SetJobName(shed_task);
            }
            TaskInfo tiTask = TaskInfo.Default;
            // When the arguments cannot be parsed, the profile falls back to the encoded first
            // task name. If TaskNames is empty, the default profile is kept.
            if (CmdLineParser.ParseParams(args, tiTask) == false)
            {
                if (TaskNames.Count > 0)
                    tiTask.Profile = Shared_Methods.ConvertNormalToEncodedManObjName(TaskNames[0]);
            }
            NCM_Setup_Actions_Class nca = new NCM_Setup_Actions_Class();
            ScheduledTasks tasks = new ScheduledTasks();
            string[] task_names = tasks.GetTaskNames();
            string real_name = null;
            // Every match overwrites real_name, so the last task whose name contains the profile
            // wins. An empty profile matches every name, because Contains("") is true.
            foreach (string taskname in task_names)
            {
                if (taskname.Contains(tiTask.Profile))
                {
                    real_name = taskname;
                }
            }
            if (!String.IsNullOrEmpty(real_name))
            {
                Task t = tasks.OpenTask(real_name);
                // For tasks whose parameters carry the marker, the script path is taken by regex,
                // and Value is empty when nothing matches. Dumps and extensions are then copied,
                // and the task is repointed at this executable's folder. For example,
                // "C:\Old\app.exe" with StartupPath "D:\New" becomes "D:\New\app.exe" and is
                // saved.
                if (t.Parameters.Contains(StringResources.LookupString(-151543418)))
                {
                    string script_file = Regex.Match(t.Parameters, StringResources.LookupString(-151543398)).Value;
                    nca.Init(tiTask.Profile, t.WorkingDirectory);
                    nca.PerformCopyDumpsAndExtensions(script_file, String.Empty);
                    if (t.WorkingDirectory != Application.StartupPath)
                    {
                        t.WorkingDirectory = Application.StartupPath;
                        t.ApplicationName = Path.Combine(t.WorkingDirectory, Path.GetFileName(t.ApplicationName));
                        t.Save();
                    }
                }
            }
            // Reloading by profile replaces every value parsed from the command line.
            tiTask = TaskInfo.Load(tiTask.Profile);
            // Removal runs only for a second argument that equals a task name exactly, and this
            // mode returns whether or not anything was removed.
            if (args[0] == StringResources.LookupString(-151543738))
            {
                ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151543365));
                if (args.Length > 1)
                {
                    AgentRemover agentremover = new AgentRemover();
                    foreach (string obj in TaskNames)
                    {
                        if (args[1] == obj)
                        {
                            agentremover.PerformAction(obj);
                        }
                    }
                }
                return;
            }
            if (IsFullVersion)
            {
                // On a failed license check, the notifier state file decides whether an alert mail
                // is due. The file is read in the current format, then in the older format, and
                // otherwise a fresh state is made.
                if (LicenseInfo.CheckLicense() == false)
                {
                    bool isNeedSendMail = false;
                    string fname = Path.Combine(elm_lib.GetPathToDataFolder(tiTask.Profile), StringResources.LookupString(-151543435));
                    StatesOfNotifier pc_sn = null;
                    if (File.Exists(fname))
                    {
                        try
                        {
                            string read = File.ReadAllText(fname);
                            pc_sn = PrivaLio.XmlUtility.XmlStr2Obj<ELMLib.StatesOfNotifier>(read);

                            // At most one mail a day: the last notification must be before today
                            // and the time of day must have reached DailyReportTime. For example,
                            // with the last notification two days ago, a report time of 03:00 and
                            // now 09:00, the mail is due and the state is stamped with now.
                            if ((pc_sn.isToday3amNotificationCompl.Date < DateTime.Now.Date) && DateTime.Now.TimeOfDay >= tiTask.DailyReportTime)
                            {
                                isNeedSendMail = true;

                                pc_sn.isToday3amNotificationCompl = DateTime.Now;
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure in the current-format read falls back to the older
                            // states_of_notifier type. Its fields are copied into the new type,
                            // and a mail is forced.
                            try
                            {
                                string read = File.ReadAllText(fname);

                                ELMLib.states_of_notifier sn = (ELMLib.states_of_notifier)
                                    PrivaLio.XmlUtility.XmlStr2Obj<ELMLib.states_of_notifier>(read);

                                pc_sn = new ELMLib.StatesOfNotifier();
                                pc_sn.isToday3amNotificationCompl = sn.is_today_3am_notification_compl;
                                pc_sn.last_arc_files = sn.last_arc_files;
                                pc_sn.LastJunkMerge = DateTime.MinValue;

                                isNeedSendMail = true;

                                ELMLib.Tracer.TraceInfo(0,
                                    StringResources.LookupString(-151543549));
                            }
                            catch (Exception exc)
                            {
                                // When both formats fail, the state is rebuilt with MinValue as
                                // the last notification date. A state written this way passes the
                                // date test on the next run.
                                isNeedSendMail = true;
                                pc_sn = new ELMLib.StatesOfNotifier();
                                pc_sn.isToday3amNotificationCompl = DateTime.MinValue;
                                pc_sn.last_arc_files = new List<string>();
                                pc_sn.LastJunkMerge = DateTime.MinValue;

                                ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151543503) + exc.ToString());
                            }
                        }
                    }
                    else
                    {
                        // With no state file, the data folder is created if needed, the state is
                        // stamped with now, and a mail is due.
                        isNeedSendMail = true;
                        string data = Path.GetDirectoryName(fname);
                        if (!Directory.Exists(data))
                        {
                            Directory.CreateDirectory(data);
                        }
                        pc_sn = new ELMLib.StatesOfNotifier();
                        pc_sn.isToday3amNotificationCompl = DateTime.Now;
                    }
                    // The shared memory name is the looked-up prefix plus the decoded profile. A
                    // missing value counts as false, and the object is removed after it is read.
                    string sres_name = StringResources.LookupString(-151542029);
                    SharedMemoryClass sem_obj =
                        new SharedMemoryClass(sres_name + Shared_Methods.ConvertEncodedManObjNameToNormal(tiTask.Profile));
                    object readobj = sem_obj.ReadFromSM<bool>();

                    bool isProcessRunning = readobj != null && (bool)readobj;

                    sem_obj.RemoveObject();
                    ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151542117) + isNeedSendMail);
                    // The state is written only when a mail is due, so the stored date advances
                    // only then.
                    if (isNeedSendMail)
                    {
                        StreamWriter sw = new StreamWriter(fname);
                        sw.Write(PrivaLio.XmlUtility.Obj2XmlStr<StatesOfNotifier>(pc_sn));
                        sw.Close();
                    }
                    // The alert goes out only when LicenseInfo does not show its GUI and either a
                    // mail is due or the shared flag reported a running process.
                    if (!(LicenseInfo.bShowGUI || (!isNeedSendMail && !isProcessRunning)))
                    {
                        SendLicenseAlert(tiTask, LicenseInfo.IsLicenseExpired == false);
                    }
                    // A failed license always ends the run here, so no form or job starts.
                    return;
                }
                else
                {
                    if (LicenseInfo.isCommercial)
                    {
                        // A licenseCount that does not parse leaves LicenseCount at 0.
                        int.TryParse(LicenseInfo.licenseCount, out LicenseCount);
                        ELMLib.Tracer.TraceInfo(3u, StringResources.LookupString(-151542087) + LicenseCount);
                    }
                }
            }
            // Failures while setting the script name or copying registry data are traced and the
            // run continues.
            try
            {
                DB_Utils.SetScriptName(StringResources.LookupString(-151542179));
                ScriptName = StringResources.LookupString(-151542164);
                RegistryClass registry = new RegistryClass(JobName);
                registry.CopyCRSToDS();
                ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151542156));
            }
            catch (Exception exception)
            {
                ELMLib.Tracer.TraceError(0u, StringResources.LookupString(-151542226) + exception);
            }
            // Must follow license setup, because InitProductInfo reads LicenseInfo and
            // IsFullVersion.
            InitProductInfo();
            if (isProActive)
            {
                FormFilters.Fill_AV_EL();
                // For commercial, non-evaluation licenses, objects beyond the count are dropped.
                // With a count of 3 and 5 objects, RemoveRange(3, 2) keeps the first three, and a
                // count of 0 removes all of them.
                if (LicenseInfo.isCommercial && !LicenseInfo.IsEval() && LicenseCount < tiTask.SharedObjectList.Count)
                {
                    tiTask.SharedObjectList.RemoveRange(LicenseCount, tiTask.SharedObjectList.Count - LicenseCount);
                    string message = Messages.jh();
                    object[] messageArgs = new object[] { LicenseCount };
                    Trace.TraceError(message, messageArgs);
                }
                // Unlike the exact comparisons elsewhere, this check only needs args[0] to start
                // with the value.
                if (args.Length > 0 && args[0].StartsWith(StringResources.LookupString(-151543726)))
                {
                    IsUpdateRequested = true;
                }
                Updater updater = new Updater(PrivaLio.About.title, PrivaLio.About.productCode, PrivaLio.About.version, ProductGuid, true, null);
                updater.StartUpdate(PrivaLio.About.licenseHelperInfo, IsUpdateRequested);
                List<TaskInfo> names = new List<TaskInfo>();
                // Loads a TaskInfo for every task name. no_data is cleared inside the loop, so it
                // is left unchanged when TaskNames is empty.
                for (int i = 0; i < TaskNames.Count; i++)
                {
                    TaskInfo ti_n = TaskInfo.Default;
                    ti_n = TaskInfo.Load(Shared_Methods.ConvertNormalToEncodedManObjName(TaskNames[i]));
                    names.Add(ti_n);
                    FormEventViewer.no_data = false;
                }
                // The viewer mode flags missing data when the profile did not load, and passes any
                // second argument on as the script command line.
                if (args.Length > 0 && args[0].CompareTo(StringResources.LookupString(-151543632)) == 0)
                {
                    ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151542218));
                    if (tiTask == null)
                    {
                        FormEventViewer.no_data = true;
                    }
                    string scriptCommandLine = string.Empty;
                    if (args.Length > 1)
                    {
                        scriptCommandLine = args[1];
                    }
                    FormEventViewer fev = new FormEventViewer(names, scriptCommandLine);
                    ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151541781) + (tiTask != null ? tiTask.FullRepositoryPath : string.Empty));
                    fev.ShowDialog();
                }
                else if (IsFullVersion && args.Length > 0 && args[0].CompareTo(StringResources.LookupString(-151543650)) == 0)
                {
                    // This import dialog is reachable only in the full edition; the other edition
                    // falls through to the error message.
                    ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151541773));
                    string scriptCommandLine = string.Empty;
                    if (args.Length > 1)
                    {
                        scriptCommandLine = args[1];
                    }
                    DBImporter dbi = new DBImporter(names, scriptCommandLine);
                    dbi.ShowDialog();
                }
                else if (args.Length > 0 && (args[0].CompareTo(StringResources.LookupString(-151543676)) == 0 || args[0].CompareTo(StringResources.LookupString(-151543726)) == 0))
                {
                    // The main dialog runs a message loop with the reloaded task settings.
                    ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151541852) + args[0]);
                    Application.Run(new MainDlg(tiTask));
                }
                else
                {
                    // Any other argument ends with the same error box, whether or not arguments
                    // were given.
                    if (args.Length == 0)
                    {
                        MessageBox.Show(Messages.mm(), Messages.kw(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        MessageBox.Show(Messages.mm(), Messages.kw(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            else
            {
                // Runs that are not pro-active either build a quiet report or hand all arguments
                // to ReportJob.
                if (args.Length > 0 && args[0].CompareTo(StringResources.LookupString(-151543807)) == 0)
                {
                    ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151541952));
                    // No request was read from the quiet report file, so there is nothing to
                    // build.
                    if (qtask == null)
                    {
                        return;
                    }
                    TaskInfo tq = LoadTaskInfo(profile);
                    List<TaskInfo> namesQ = new List<TaskInfo>();
                    namesQ.Add(tq);
                    FormEventViewer.Quiet_Mode_Rep_Creating = true;
                    // Convert.ToDateTime uses the current culture and throws on text it cannot
                    // parse. Such a failure reaches the outer handler.
                    FormEventViewer.param_date1 = Convert.ToDateTime(qtask.start_date);
                    FormEventViewer.param_date2 = Convert.ToDateTime(qtask.end_date);
                    // The server name is the text after the last separator. If there is no
                    // separator, LastIndexOf returns -1 and the whole name is kept.
                    FormEventViewer.param_SERVER_NAME = qtask.compname.Substring(qtask.compname.LastIndexOf(StringResources.LookupString(-151541894)) + 1);
                    FormEventViewer.param_Event_log = qtask.eventlog;
                    // An empty report path is replaced by the first ending's value. The provider
                    // is picked from the path's ending and is left unchanged when neither ending
                    // matches.
                    string data = qtask.ReportPath;
                    if (string.IsNullOrEmpty(data))
                    {
                        data = StringResources.LookupString(-151541902);
                    }

                    if (data.EndsWith(StringResources.LookupString(-151541902)))
                    {
                        FormEventViewer.Quiet_Mode_Rep_Provider = StringResources.LookupString(-151541902);
                    }

                    else if (data.EndsWith(StringResources.LookupString(-151542012)))
                    {
                        FormEventViewer.Quiet_Mode_Rep_Provider = StringResources.LookupString(-151542012);
                    }
                    FormEventViewer.param_file_path = data;
                    ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151541991) + FormEventViewer.param_date1 + StringResources.LookupString(-151542577) + FormEventViewer.param_date2 + StringResources.LookupString(-151542586) + data + StringResources.LookupString(-151542570));
                    // The viewer is constructed but never shown; every static field it could read
                    // is set before this line.
                    new FormEventViewer(namesQ);
                    ELMLib.Tracer.TraceInfo(0u, StringResources.LookupString(-151542531));
                }
                else
                {
                    ReportJob reportJob = new ReportJob(tiTask);
                    reportJob.Run(args);
                }
            }
        }
        catch (Exception ex)
        {
            // Every failure is traced with its stack trace, and only pro-active runs also show a
            // dialog, so unattended runs leave just the trace.
            string error_msg =
                StringResources.LookupString(-151542638)
                + ex.Message +
                StringResources.LookupString(-151542754) + ex.StackTrace + StringResources.LookupString(-151542754);
            ELMLib.Tracer.TraceError(0u, error_msg);
            ELMLib.Tracer.TraceError(0u, StringResources.LookupString(-151542762) + ex.Message);
            if (isProActive)
            {
                MessageBox.Show(error_msg, Messages.kw(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }

    /// <summary>
    /// An empty name loads the profile of a default TaskInfo. Otherwise the name changes the shared
    /// job name of CScheduledTaskMaster as a side effect, and the task's own command line is
    /// parsed. The parse result is ignored, so a failed parse still loads whatever profile was set.
    /// </summary>
    public static TaskInfo LoadTaskInfo(string taskName)
    {
        TaskInfo parsed = TaskInfo.Default;
        if (!String.IsNullOrEmpty(taskName))
        {
            CScheduledTaskMaster.SetJobName(EllaVan.ChangeReporterProviderLib.Shared_Methods.GetLongTaskName(taskName));
            CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), parsed);
        }
        TaskInfo loaded = TaskInfo.Load(parsed.Profile);
        return loaded;
    }


    /// <summary>
    /// The product code gets an edition-dependent suffix, and license details are copied into
    /// About; LicenseInfo must already exist.
    /// </summary>
    public static void InitProductInfo()
    {
        PrivaLio.About.SetProductInfoByAssembly();
        PrivaLio.About.iconImage = Messages.gw().ToBitmap();
        PrivaLio.About.productCode = StringResources.LookupString(-151537369) + (IsFullVersion ? StringResources.LookupString(-151542322) : StringResources.LookupString(-151542731));
        PrivaLio.About.SetProductTypeAndStatus(LicenseInfo);
        PrivaLio.About.SetUrlsDefault(StringResources.LookupString(-151537369));
        PrivaLio.About.SetTechSupportDefault();
        PrivaLio.About.SetCheckLicenseInfo(LicenseInfo);
        PrivaLio.About.bShowUpdSettingsBtn = true;
    }

    /// <summary>
    /// Returns false unless the full edition has a created and scheduled task. It returns true as
    /// soon as any trigger's duration plus interval makes 1440 minutes, one full day; for example,
    /// an interval of 60 with a duration of 1380.
    /// </summary>
    internal static bool HasNoDailyTrigger()
    {
        if (!IsFullVersion || !PrivaLio.TaskScheduler.CScheduledTaskMaster.IsCreated || !PrivaLio.TaskScheduler.CScheduledTaskMaster.GetTaskSheduledStatus())
        {
            return false;
        }
        else
        {
            var triggers = PrivaLio.TaskScheduler.CScheduledTaskMaster.GetTaskTriggersList();

            foreach (PrivaLio.TaskScheduler.StartableTrigger t in triggers)
            {
                if (t.DurationMinutes == 1440 - t.IntervalMinutes)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Reads the stored LastError list; a missing or unreadable file leaves it empty, since read
    /// errors are swallowed. A mail is due when no entry has code 666777, or when that entry's
    /// notification is more than a day old, in which case it is removed. After mailing the admins,
    /// a new entry is added and the list is written back.
    /// </summary>
    static void SendLicenseAlert(ELMLib.TaskInfo taskInfo, bool isLicenseValid)
    {
        string serialized = String.Empty;
        string MAILER_FILE_PATH = Path.Combine(ELMLib.elm_lib.GetPathToDataFolder(taskInfo.Profile), StringResources.LookupString(-151542333));
        List<ELMLib.LastError> loadedErrors = new List<ELMLib.LastError>();
        if (File.Exists(MAILER_FILE_PATH))
        {
            try
            {
                string xml = File.ReadAllText(MAILER_FILE_PATH);
                loadedErrors = PrivaLio.XmlUtility.XmlStr2Obj<List<ELMLib.LastError>>(xml);
            }
            catch
            {
            }
        }
        List<ELMLib.LastError> list_olderr = loadedErrors;

        ELMLib.LastError le =
                    list_olderr.Find(delegate(ELMLib.LastError x)
                    {
                        return x.err_code == 666777;
                    });
        bool isNeedSendMail = false;
        if (le != null)
        {
            // date_notif holds a UTC file time, so it is compared with now minus one day in UTC; a
            // notification made 30 hours ago is due again.
            DateTime dtErr = DateTime.FromFileTimeUtc(le.date_notif);
            if (dtErr < DateTime.Now.AddDays(-1).ToUniversalTime())
            {
                isNeedSendMail = true;
                list_olderr.Remove(le);
            }
        }

        else
        {
            isNeedSendMail = true;
        }
        if (isNeedSendMail)
        {
            string msgText = Messages.ng();
            msgText += Messages.ni();
            string errumsg = string.Format(Messages.jx(), (isLicenseValid ? Messages.kx() : Messages.ix()));
            msgText += PrivaLio.AD_Utils.GetTextRedHTML(errumsg, true);
            msgText += StringResources.LookupString(-151542296);
            msgText += string.Format(Messages.hb(), PrivaLio.AD_Utils.GetServerWhereGeneratedString());
            msgText += Messages.nh();
            msgText += Messages.nf();
            CMailer mailer = new CMailer(taskInfo, msgText);
            mailer.addSubject = Messages.mk() + StringResources.LookupString(-151542275) + Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile);
            mailer.SendMailToAdmins();
            le = new LastError();
            le.date_notif = DateTime.Now.ToFileTimeUtc();
            // The code is 66677 for a valid license and 66676 otherwise. An old license generation
            // overrides both with 66678 and its own text.
            le.err_code = isLicenseValid ? 66677 : 66676;
            le.err_text = isLicenseValid ? StringResources.LookupString(-151542365) : StringResources.LookupString(-151542281);
            if (LicenseInfo.IsOldLicenseGeneration)
            {
                le.err_code = 66678;
                le.err_text = PrivaLio.LicenseHelper.GetOldLicenseGenerationText(true, StringResources.LookupString(-151537369));
            }
            list_olderr.Add(le);
            serialized = PrivaLio.XmlUtility.Obj2XmlStr<List<ELMLib.LastError>>(list_olderr);
            PrivaLio.XmlUtility.WriteToFile(serialized, MAILER_FILE_PATH);
        }
    }
}
