/*
 * Runs one collection pass for a profile. It gathers event-log and syslog data from the profile's
 * computers, turns each outcome into a CollectReportEx, and from those reports builds the stored
 * session, the error and summary mails and the daily alert session. Run fixes the order:
 * CountFilters, CollectEventLogs and CollectSyslogReports fill the report list, CleanupOldData
 * trims old repository data, and ProcessCollectResults processes event files and narrows the
 * reports by the rules. DefineSession, the mail steps and SaveSession then record the outcome, and
 * ProcessDailyReport archives and merges last. Instance fields carry state between these steps,
 * notably collectionErrors, processedServers, the filter counts, summaryErrors and the session. A
 * notifier state file in the profile's data folder stores the last daily notification time and the
 * archive names, so Run and ProcessDailyReport make the daily-report decision from the same stored
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Microsoft.Win32;
using ELMLib;
using PrivaLio;
using PrivaLio.AgentsHelper;
using PrivaLio.SharedMemory;
using EllaVan.ChangeReporterProviderLib;
using RepositoryLib;
using sessioninterfaces;
using SyslogLib;
using EventManager;
using ComputerCollectionTypes = sessioninterfaces.ComputerCollectionTypes;

/// <summary>
/// Holds the state of one run for one profile. Counters such as the filter counts and
/// licensedServerCounter are only ever incremented in this class, so a second Run on the same
/// instance would start from the first run's totals.
/// </summary>
sealed class ReportJob
{
    /// <summary>
    /// Licensed server count: int.MaxValue for an evaluation license, otherwise the parsed license
    /// string, which becomes 0 when it does not parse.
    /// </summary>
    readonly int licenseCount;
    /// <summary>
    /// Profile settings for this run: repository paths, rules, shared objects, SMTP settings and
    /// the daily report time.
    /// </summary>
    readonly TaskInfo taskInfo;
    /// <summary>
    /// Per-server Windows versions, filled in parallel by DefineWindowsVersion. Slot i belongs to
    /// the server at index i of serverNames.
    /// </summary>
    WindowsVersion[] windowsVersions;
    /// <summary>
    /// Snapshot of the sorted server list that DefineWindowsVersion reads by index. It is set
    /// before any worker is queued.
    /// </summary>
    string[] serverNames;
    /// <summary>
    /// Running count of servers with at least one successful report, used by ApplyLicenseLimit. It
    /// is never reset, so it keeps growing across calls.
    /// </summary>
    int licensedServerCounter;
    /// <summary>
    /// Set by CollectEventLogs when the non-full version's per-version server caps drop a server.
    /// BuildReportHtml reads it to add a notice to the mail.
    /// </summary>
    bool isServerLimitExceeded;
    /// <summary>
    /// One event per server. Each is set by its DefineWindowsVersion worker, and CollectEventLogs
    /// waits on all of them before it reads windowsVersions.
    /// </summary>
    ManualResetEvent[] versionEvents;
    /// <summary>
    /// Per-server log name bookkeeping for the repository, loaded per server during collection and
    /// written back by SaveAll in Run.
    /// </summary>
    LogsInfoManager logsInfoManager;
    /// <summary>
    /// Error reports raised while resolving sources and log names. CollectEventLogs appends them to
    /// its result, and CollectSyslogReports checks their count.
    /// </summary>
    readonly List<CollectReportEx> collectionErrors = new List<CollectReportEx>();
    /// <summary>
    /// The session for this run. DefineSession, SendSubscriptionMail and the mail-error handling in
    /// Run all add records to it before SaveSession stores it.
    /// </summary>
    readonly Session session = new Session();
    /// <summary>
    /// Distinct server names seen by either collection pass. ApplyLicenseLimit and the syslog
    /// emptiness check both compare against it.
    /// </summary>
    readonly List<string> processedServers = new List<string>();
    /// <summary>
    /// Error text from the subscription mail. SaveShortSummary empties it when it equals the saved
    /// text from the last run, and GetImportErrors uses what is left as its starting text.
    /// </summary>
    string summaryErrors = string.Empty;
    bool isActive = true;
    /// <summary>
    /// Wildcard patterns read by LoadExcludedServers. IsExcludedServer matches server names against
    /// them.
    /// </summary>
    PrivaLio.HashSet<string> excludedServers = new PrivaLio.HashSet<string>();
    /// <summary>
    /// Extra notice shown in red at the top of report mails. Run clears it at the start of each
    /// pass.
    /// </summary>
    string warningText = string.Empty;
    /// <summary>
    /// Enabled filters in enabled rules that are not the syslog log. When servers exist but this is
    /// zero, CollectEventLogs returns a single error report.
    /// </summary>
    int logFileFilterCount = 0;
    /// <summary>
    /// Enabled syslog filters in enabled rules. CollectSyslogReports reports an error when servers
    /// exist but this is zero.
    /// </summary>
    int syslogFilterCount = 0;
    /// <summary>
    /// Summary mail subject. BuildReportHtml replaces it with the template's subject line when the
    /// template has one, and Run fills in the profile name.
    /// </summary>
    string reportSubject = StringResources.LookupString(-151521909);
    /// <summary>
    /// Per-server cache of the pairs returned by EventCollectorEx.GetLogNames.
    /// ResolveLogFileFilters queries each server once per run and reuses the cached pairs for later
    /// rules.
    /// </summary>
    Dictionary<string, List<KeyValuePair<string, string>>> auditedLogFiles = new Dictionary<string, List<KeyValuePair<string, string>>>();
    /// <summary>
    /// Wildcard-log filters that ExtractWildcardFilters has taken out of rule filter lists.
    /// RestoreWildcardFilters can put them back.
    /// </summary>
    readonly List<Filter> wildcardFilters = new List<Filter>();

    /// <summary>
    /// Records the task and works out the license limit. It also loads the server exclusion list
    /// from a file in the current directory and creates the per-repository log info manager.
    /// </summary>
    public ReportJob(TaskInfo m)
    {
        taskInfo = m;
        string exceptionsFile;
        bool isEval = Program.LicenseInfo.IsEval();
        if (!isEval)
        {
            // TryParse leaves licenseCount at 0 when the stored license count is not a number.
            int.TryParse(Program.LicenseInfo.licenseCount, out licenseCount);
        }
        else
        {
            // Evaluation copies get no server cap, because no count can exceed int.MaxValue.
            licenseCount = int.MaxValue;
        }
        // The exclusions file is resolved against the process's current directory, not the
        // executable's folder.
        exceptionsFile = Path.Combine(Environment.CurrentDirectory, StringResources.LookupString(-151521861));
        LoadExcludedServers(exceptionsFile);
        logsInfoManager = new LogsInfoManager(m.FullRepositoryPath);
    }

    /// <summary>
    /// Starts from summaryErrors and appends one formatted line per database import error, with its
    /// message and occurrence count. The lines are added only when the profile's registry key
    /// exists and holds a value that parses as an integer. Any failure is traced and the text
    /// gathered so far is returned.
    /// </summary>
    private string GetImportErrors()
    {
        string keyPath = default(string);
        RegistryKey key = default(RegistryKey);
        bool skip = default(bool);
        string result = summaryErrors;
        try
        {
            // The key path joins the profile, a separator string and the default script name.
            // DeleteOldDbEvents and ProcessCollectResults build the same path.
            keyPath = taskInfo.Profile + StringResources.LookupString(-151541894) + Program.DefaultScriptName;
            key = DB_Utils.GetWorkedRegistryKey(Program.ProductGuid, keyPath, false);
            skip = key == null;
            if (!skip)
            {
                int errorCount;
                // The parsed count only decides whether to go on; the error lines themselves come
                // from DBImportErrors below.
                skip = !int.TryParse(key.GetValue(StringResources.LookupString(-151521982), string.Empty).ToString(), out errorCount);
                if (!skip)
                {
                    string importPath = elm_lib.GetImportToDbPath();
                    using (DBImportErrors importErrors = new DBImportErrors(taskInfo.Profile, Path.Combine(importPath, taskInfo.Profile)))
                    {
                        foreach (DBImportError error in importErrors.Errors)
                        {
                            result += string.Format(StringResources.LookupString(-151521943), error.Message, error.OccuredCount);
                        }

                        // Clears the error list after reading it, so the same import errors are
                        // not listed again in a later report.
                        importErrors.Errors.Clear();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceWarning(StringResources.LookupString(-151522048), ex);
        }
        return result;
    }

    /// <summary>
    /// Mails only the errors that are new since the last call, where a new error is one whose log
    /// name, server and error code were not in the saved list. The file is then overwritten with
    /// the full current list m. A mail is also sent when errors is non-empty even if no error in m
    /// is new. Each recipient gets its own CMailer, and a failure for one recipient is traced
    /// without stopping the others.
    /// </summary>
    public void SendErrorNotifications(List<LastError> m, string errors)
    {
        List<LastError> previousErrors = new List<LastError>();
        string lastErrorsFile = Path.Combine(elm_lib.GetPathToDataFolder(taskInfo.Profile), StringResources.LookupString(-151542333));

        // With no current errors the saved list is removed, so every error on the next call counts
        // as new.
        if (m.Count == 0)
        {
            File.Delete(lastErrorsFile);
        }
        if (File.Exists(lastErrorsFile))
        {
            try
            {
                string xmlStr = File.ReadAllText(lastErrorsFile);
                // If the file cannot be read or parsed, previousErrors stays empty and every entry
                // in m is treated as new.
                previousErrors = XmlUtility.XmlStr2Obj<List<LastError>>(xmlStr);
            }
            catch (Exception)
            {
                System.Diagnostics.Trace.WriteLine(StringResources.LookupString(-151524671));
            }
        }
        List<LastError> newErrors = new List<LastError>();
        foreach (LastError err in m)
        {
            bool isNew = true;
            foreach (LastError lastErr in previousErrors)
            {
                // Two errors are treated as the same when log name, server and error code all
                // match. The error text is not compared.
                if (err.logname == lastErr.logname && err.server == lastErr.server && err.err_code == lastErr.err_code)
                {
                    isNew = false;
                    break;
                }
            }
            if (isNew)
                newErrors.Add(err);
        }
        // Saves the whole current list, not only the new entries, so an error that repeats on the
        // next call is not mailed again.
        string lastErrorsXmlStr = XmlUtility.Obj2XmlStr(m);
        XmlUtility.WriteToFile(lastErrorsXmlStr, lastErrorsFile);
        // Sends when there are new errors or the errors text is non-empty. Example: no new errors
        // and an empty errors string means no mail.
        if (!(newErrors.Count <= 0 && errors.Length <= 0))
        {
            string errorsReport = BuildErrorsReport(newErrors, errors);
            foreach (string item in taskInfo.SmtpSettings.Emails)
            {
                string dest = item;
                try
                {
                    CMailer mailer = new CMailer(taskInfo, errorsReport);
                    mailer.RealTimeMailing(dest, StringResources.LookupString(-151524616) + sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile));
                    System.Diagnostics.Trace.TraceWarning(StringResources.LookupString(-151524718));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151524781) + ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Turns the collection reports into the run's hidden session: one record per report, with an
    /// overall status. Codes 7700 to 7999 count as warnings and any other non-zero code counts as
    /// an error. An empty list marks the session Unexisted.
    /// </summary>
    private void DefineSession(List<CollectReportEx> m)
    {
        System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151524742));
        // Stored in UTC, because ProcessDailyReport compares hidden sessions' times with the last
        // notification in UTC.
        session.DateTimeGenerated = System.DateTime.Now.ToUniversalTime();
        session.ManagedObjectName = taskInfo.Profile;
        // Hidden sessions are not shown directly. ProcessDailyReport later gathers those newer
        // than the last notification into a visible alert session and deletes them.
        session.IsHiddenSession = true;
        int errorCount, warningCount;
        if (m.Count > 0)
        {
            errorCount = 0;
            warningCount = 0;
            foreach (CollectReportEx report in m)
            {
                session.AddRecord(report.m_strEventFileName, report.m_strErrorText, report.m_strServer, report.m_strEventLog, report.m_iErrorCode);
                if (report.m_iErrorCode == 0)
                {
                    // Code 0 reports are recorded but counted neither as errors nor as warnings.
                    continue;
                }
                if (report.m_iErrorCode >= 7700 && report.m_iErrorCode < 8000)
                {
                    warningCount++;
                }
                else
                {
                    errorCount++;
                }
            }

            if (errorCount == 0 && warningCount == 0)
            {
                session.Status = SessionStatus.Complete;
            }
            else if (errorCount == m.Count)
            {
                session.Status = SessionStatus.Unable;
            }
            else
            {
                session.Status = SessionStatus.Warning;
            }
            if (session.Status != SessionStatus.Complete)
            {
                session.ErrorText = Messages.nu();
            }
        }
        else
        {
            session.ErrorText = StringResources.LookupString(-151524847);
            session.Status = SessionStatus.Unexisted;
        }
        System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151524403));
    }

    /// <summary>
    /// Maps a stored archive name to its full path under the repository: repository, then computer
    /// name, then the rest of the name. The computer name comes from the first regex group when the
    /// pattern matches. Otherwise Repository.GetComputerNameFromLogName derives it.
    /// </summary>
    private string GetArchiveFilePath(string m)
    {
        string path = taskInfo.FullRepositoryPath;
        string computerName = string.Empty;
        Match match = Regex.Match(m, StringResources.LookupString(-151524373), RegexOptions.IgnoreCase);

        if (match.Success)
        {
            computerName = match.Groups[1].Value;
            // Drops from the start of the name as many characters as the captured computer name
            // plus one, so only the part after that prefix is joined under the computer folder.
            m = m.Remove(0, match.Groups[1].Value.Length + 1);
        }
        else
        {
            computerName = RepositoryLib.Repository.GetComputerNameFromLogName(m);
        }
        path = System.IO.Path.Combine(path, computerName);
        path = System.IO.Path.Combine(path, m);
        return path;
    }

    /// <summary>
    /// Builds the daily report when m asks for it or when the daily time has passed and today's
    /// report has not been made. It archives each server and log, merges text files, folds hidden
    /// sessions newer than the last notification into one visible alert session, and deletes old
    /// database events. The notifier state file is written back whenever anything in it changed.
    /// </summary>
    public void ProcessDailyReport(bool m, List<CollectReportEx> reports, string errors)
    {
        string statesFile = Path.Combine(elm_lib.GetPathToDataFolder(taskInfo.Profile), StringResources.LookupString(-151543435));
        string repositoryPath = taskInfo.FullRepositoryPath + StringResources.LookupString(-151541894);
        bool hasChanges = false;
        // hasChanges comes back true when the state file was missing or could not be read in its
        // current form, so the state is rewritten in that form below.
        StatesOfNotifier states = LoadNotifierStates(statesFile, ref hasChanges);
        // Walks backwards so RemoveAt does not shift entries that are still to be checked.
        for (int i = states.last_arc_files.Count - 1; i > -1; i--)
        {
            string archivePath = GetArchiveFilePath(states.last_arc_files[i]);
            if (!System.IO.File.Exists(archivePath))
            {
                states.last_arc_files.RemoveAt(i);
                hasChanges = true;
            }
        }
        System.DateTime lastNotification = GetLastNotificationTime(states);
        // The daily condition: the last notification's local date is before today and the current
        // time of day has reached DailyReportTime. Example: report time 03:00 and last
        // notification yesterday give no report at 02:59 and a report from 03:00 on.
        if (m || (lastNotification.ToLocalTime().Date < System.DateTime.Now.Date && System.DateTime.Now.TimeOfDay >= taskInfo.DailyReportTime))
        {
            ELMLib.Tracer.TraceInfo(0, string.Format(StringResources.LookupString(-151524430), m ? StringResources.LookupString(-151524491) : StringResources.LookupString(-151524512)));
            ELMLib.Tracer.TraceInfo(3, string.Format(StringResources.LookupString(-151524601), lastNotification.ToLocalTime().Date, System.DateTime.Now.Date, System.DateTime.Now.TimeOfDay, taskInfo.DailyReportTime));
            if (!m && states.isToday3amNotificationCompl != System.DateTime.MinValue)
            {
                states.isToday3amNotificationCompl = System.DateTime.Now.ToUniversalTime();
            }
            // Entering the report path always marks the state as changed, so the archive list and
            // merge time are saved.
            hasChanges = true;
            List<string> servers = new List<string>();
            List<string> eventLogs = new List<string>();
            foreach (CollectReportEx report in reports)
            {
                if (!servers.Contains(report.m_strServer))
                {
                    servers.Add(report.m_strServer);
                }
                // Only logs that have a report with code 0 or 7700 are archived.
                if (!eventLogs.Contains(report.m_strEventLog) && (report.m_iErrorCode == 0 || report.m_iErrorCode == 7700))
                {
                    eventLogs.Add(report.m_strEventLog);
                }
            }
            // Drops archive names whose files have gone, before they are matched to servers below.
            for (int i = states.last_arc_files.Count - 1; i > -1; i--)
            {
                string archivePath = GetArchiveFilePath(states.last_arc_files[i]);
                if (!File.Exists(archivePath))
                {
                    states.last_arc_files.RemoveAt(i);
                }
            }
            List<SmallDumpsArchiver> archivers = new List<SmallDumpsArchiver>();
            List<AutoResetEvent> archiveEvents = new List<AutoResetEvent>();
            foreach (string server in servers)
            {
                foreach (string eventLog in eventLogs)
                {
                    try
                    {
                        // Picks the earlier archive for this server and log: the first stored name
                        // that contains both the server name and the value
                        // LogsInfoManager.LogsInfo.GetHashCode gives for the log.
                        string lastArchive = states.last_arc_files.Find(delegate (string archive) { return archive.Contains(LogsInfoManager.LogsInfo.GetHashCode(eventLog)) && archive.Contains(server); });
                        SmallDumpsArchiver archiver = new SmallDumpsArchiver(repositoryPath, server, eventLog, lastArchive);
                        AutoResetEvent archiveEvent = new AutoResetEvent(false);
                        // Each archiver runs on the thread pool and signals its own event when
                        // done. The archivers for all server and log pairs run at the same time.
                        ThreadPool.QueueUserWorkItem(archiver.Run, archiveEvent);
                        archivers.Add(archiver);
                        archiveEvents.Add(archiveEvent);
                        if (!string.IsNullOrEmpty(lastArchive))
                        {
                            // The old name is removed here because the archiver's ResultFileName
                            // is added below once it has finished.
                            states.last_arc_files.Remove(lastArchive);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceWarning(StringResources.LookupString(-151525155) + ex.Message);
                    }
                }
            }
            if (archiveEvents.Count > 0)
            {
                // Waits for each event in turn. WaitAny on a single handle blocks until that
                // archiver signals, so the loop ends only after every archiver has finished.
                foreach (AutoResetEvent archiveEvent in archiveEvents)
                {
                    WaitHandle.WaitAny(new WaitHandle[] { archiveEvent });
                }
            }
            foreach (SmallDumpsArchiver archiver in archivers)
            {
                // ResultFileName is read only after all waits, so each archiver has finished
                // before its name is stored for the next daily run.
                states.last_arc_files.Add(archiver.ResultFileName);
            }
            ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151525122));
            // Also moves LastJunkMerge to now, which is saved with the other state below.
            MergeJunkFiles(states);
            SessionProvider provider = new SessionProvider();
            provider.Initialize(taskInfo.CommonRepositoryPath, taskInfo.Profile, eSessionProvider.EventLogManager);
            List<ComputerEntry> entries = new List<ComputerEntry>();
            List<Session> hiddenSessions = new List<Session>();
            ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151525219));
            foreach (Session hiddenSession in provider.AllSessions)
            {
                if (hiddenSession.IsHiddenSession)
                {
                    // Only hidden sessions generated after the last notification add entries, but
                    // every hidden session is listed for deletion below.
                    if (hiddenSession.DateTimeGenerated.ToUniversalTime() > lastNotification.ToUniversalTime())
                    {
                        ELMLib.Tracer.TraceInfo(50, string.Format(StringResources.LookupString(-151525213), hiddenSession.DateTimeGenerated.ToUniversalTime()));
                        foreach (Computer computer in hiddenSession.Computers)
                        {
                            foreach (LogStatusString logStatus in computer.LogsList)
                            {
                                ComputerEntry entry = new ComputerEntry();
                                entry.ComputerName = computer.Name;
                                entry.Description = computer.Description;
                                entry.LogStatus = logStatus;
                                entry.GeneratedAt = hiddenSession.DateTimeGenerated;
                                entries.Add(entry);
                            }
                        }
                    }
                    else
                    {
                        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151525309) + string.Format(StringResources.LookupString(-151525361), hiddenSession.DateTimeGenerated.ToUniversalTime(), lastNotification.ToUniversalTime()));
                    }
                    hiddenSessions.Add(hiddenSession);
                }
            }
            foreach (Session hiddenSession in hiddenSessions)
            {
                provider.DeleteSession(string.Empty, string.Empty, hiddenSession);
            }
            // Sort then Reverse orders entries newest first by GeneratedAt, so the de-duplication
            // below keeps the newest entry of each group.
            entries.Sort();
            entries.Reverse();
            List<ComputerEntry> uniqueEntries = new List<ComputerEntry>();
            foreach (ComputerEntry entry in entries)
            {
                // Entries are duplicates when computer name, log name and error text all match,
                // and only the first, newest one is kept.
                ComputerEntry existing = uniqueEntries.Find(delegate (ComputerEntry other) { return other.ComputerName == entry.ComputerName && entry.LogStatus.Name == other.LogStatus.Name && other.LogStatus.ErrorText == entry.LogStatus.ErrorText; });
                if (existing == null)
                {
                    uniqueEntries.Add(entry);
                }
                else
                {
                    if (!string.IsNullOrEmpty(existing.ComputerName) && existing.LogStatus.ErrorText == Messages.lp() && entry.LogStatus.ErrorText != Messages.lp())
                    {
                        existing.LogStatus.ErrorText = entry.LogStatus.ErrorText;
                    }
                }
            }
            // Groups the kept entries into one Computer per name, keeping the description of the
            // first, newest entry.
            Dictionary<string, Computer> computers = new Dictionary<string, Computer>();
            foreach (ComputerEntry entry in uniqueEntries)
            {
                if (computers.ContainsKey(entry.ComputerName))
                {
                    computers[entry.ComputerName].LogsList.Add(entry.LogStatus);
                }
                else
                {
                    Computer cmp = new Computer();
                    cmp.Name = entry.ComputerName;
                    cmp.Description = entry.Description;
                    cmp.LogsList = new List<LogStatusString>();
                    cmp.LogsList.Add(entry.LogStatus);
                    computers.Add(cmp.Name, cmp);
                }
            }
            Session alertSession = new Session();
            alertSession.IsHiddenSession = false;
            alertSession.DateTimeGenerated = System.DateTime.Now.ToUniversalTime();
            // The alert session reuses the error text that DefineSession set on this run's
            // session.
            alertSession.ErrorText = session.ErrorText;
            foreach (Computer computer in computers.Values)
            {
                alertSession.Computers.Add(computer);
            }

            // Status is worked out per computer from its log statuses, and a non-empty errors
            // string counts against every computer.
            UpdateSessionStatus(alertSession, errors);
            provider.AddSession(alertSession);
            DeleteOldDbEvents();
            ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151525315));
        }
        if (hasChanges)
        {
            // A first-time state gets today's date at the DailyReportTime hour, stored in UTC, so
            // a later run today does not send the report again.
            if (states.isToday3amNotificationCompl == System.DateTime.MinValue)
            {
                states.isToday3amNotificationCompl = System.DateTime.Now.Date.AddHours(taskInfo.DailyReportTime.Hours).ToUniversalTime();
            }

            string dataStr = XmlUtility.Obj2XmlStr(states);
            XmlUtility.WriteToFile(dataStr, statesFile);
            System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151524897), states.isToday3amNotificationCompl.ToLocalTime());
        }
    }

    /// <summary>
    /// Removes old database events for the profile, but only in the full version and when the
    /// profile's registry setting checked by DB_Utils.GetAREnabled is on. Failures are traced and
    /// not thrown.
    /// </summary>
    private void DeleteOldDbEvents()
    {
        string keyPath = taskInfo.Profile + StringResources.LookupString(-151541894) + Program.DefaultScriptName;
        bool isEnabled = (DB_Utils.GetAREnabled(keyPath, Program.JobName)
            && Program.IsFullVersion);
        if (isEnabled)
        {
            try
            {
                var dbHelper = new DBHelper(taskInfo.Profile, Program.ProductGuid);
                dbHelper.DeleteOldEvents();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151524982), ex.ToString());
            }
        }
    }

    /// <summary>
    /// Collects recent text files under each top-level folder of the profile's root folder into one
    /// new file per folder, copying only the lines that match a pattern. Copied source files are
    /// deleted. The time window runs from the previous merge to this merge.
    /// </summary>
    private void MergeJunkFiles(StatesOfNotifier m)
    {
        string rootPath = RegistryKeys.ReadKey(StringResources.LookupString(-151524939), StringResources.LookupString(-151537369)).ToString();
        rootPath = Path.Combine(rootPath, taskInfo.Profile);
        // Copies the previous merge time without its milliseconds, so it compares cleanly with
        // times parsed from file names, which have whole seconds.
        DateTime previousMerge = new DateTime(m.LastJunkMerge.Year, m.LastJunkMerge.Month, m.LastJunkMerge.Day, m.LastJunkMerge.Hour, m.LastJunkMerge.Minute, m.LastJunkMerge.Second);
        // The new merge time is set before the folder check, so it moves forward even when the
        // root folder does not exist.
        m.LastJunkMerge = System.DateTime.Now.ToUniversalTime();
        if (!Directory.Exists(rootPath))
        {
            return;
        }
        string[] directories = Directory.GetDirectories(rootPath, StringResources.LookupString(-151550913), System.IO.SearchOption.TopDirectoryOnly);
        foreach (string directory in directories)
        {
            // The merged file is named from the new LastJunkMerge value. That is why files whose
            // parsed time equals this merge, to the second, are skipped below.
            string mergedFile = Path.Combine(directory, m.LastJunkMerge.ToString(StringResources.LookupString(-151525046)) + StringResources.LookupString(-151525039));
            StreamWriter writer = new StreamWriter(mergedFile);
            bool isFirst = true;
            bool isEmpty = true;
            try
            {
                try
                {
                    string[] files = Directory.GetFiles(directory, StringResources.LookupString(-151525014), System.IO.SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        try
                        {
                            string fileName = Path.GetFileName(file);
                            DateTime fileTime = ParseFileTime(fileName);
                            // Skips files whose names do not start with a parseable timestamp,
                            // files stamped with this merge's second, and files at or before the
                            // previous merge.
                            if (fileTime == DateTime.MinValue
                                || (fileTime.Date == m.LastJunkMerge.Date && fileTime.Hour == m.LastJunkMerge.Hour && fileTime.Minute == m.LastJunkMerge.Minute && fileTime.Second == m.LastJunkMerge.Second)
                                || fileTime <= previousMerge)
                            {
                                continue;
                            }
                            if (isFirst)
                            {
                                // A header line is written only once the first file qualifies,
                                // which also marks the merged file as non-empty.
                                writer.WriteLine(Messages.lm());
                                isFirst = false;
                                isEmpty = false;
                            }
                            using (StreamReader reader = new StreamReader(file))
                            {
                                string line;
                                while ((line = reader.ReadLine()) != null)
                                {
                                    if (Regex.IsMatch(line, StringResources.LookupString(-151524993)))
                                    {
                                        writer.WriteLine(line);
                                    }
                                }
                            }
                            // The source file is deleted only after all its lines have been read
                            // without error. A failure leaves it in place for the next merge.
                            File.Delete(file);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151525105), ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151525105), ex.ToString());
                }
            }
            finally
            {
                // Closing first lets the empty merged file be deleted below without a sharing
                // conflict.
                writer.Close();
                try
                {
                    if (isEmpty)
                    {
                        File.Delete(mergedFile);
                    }
                }
                catch (Exception ex)
                {
                    ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151525065) + ex.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Reads the notifier state file in up to three steps. It first tries StatesOfNotifier. Failing
    /// that, it tries the states_of_notifier type and copies its fields across. Failing both, it
    /// starts fresh. isCorrupt is false only when the first form parsed, which tells the caller to
    /// write the state back.
    /// </summary>
    private StatesOfNotifier LoadNotifierStates(string m, ref bool isCorrupt)
    {
        StatesOfNotifier states = default(StatesOfNotifier);
        string xmlStr = default(string);
        if (File.Exists(m))
        {
            try
            {
                xmlStr = File.ReadAllText(m);
                states = XmlUtility.XmlStr2Obj<StatesOfNotifier>(xmlStr);
                isCorrupt = false;
            }
            catch (Exception)
            {
                try
                {
                    xmlStr = File.ReadAllText(m);
                    states_of_notifier oldStates = XmlUtility.XmlStr2Obj<states_of_notifier>(xmlStr);
                    states = new StatesOfNotifier();
                    states.isToday3amNotificationCompl = oldStates.is_today_3am_notification_compl;
                    states.last_arc_files = oldStates.last_arc_files;
                    // states_of_notifier has no merge time here, so MinValue is used and the next
                    // merge takes every file whose name parses.
                    states.LastJunkMerge = System.DateTime.MinValue;
                    isCorrupt = true;
                    System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151543549));
                }
                catch (Exception ex)
                {
                    isCorrupt = true;
                    states = new StatesOfNotifier();
                    states.isToday3amNotificationCompl = System.DateTime.MinValue;
                    states.last_arc_files = new List<string>();
                    states.LastJunkMerge = System.DateTime.MinValue;
                    System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151523588), ex.ToString());
                }
            }
        }
        else
        {
            // A missing file is treated like a corrupt one, so the caller writes a new file in the
            // current form.
            isCorrupt = true;
            states = new StatesOfNotifier();
            states.isToday3amNotificationCompl = System.DateTime.MinValue;
            states.last_arc_files = new List<string>();
            states.LastJunkMerge = System.DateTime.MinValue;
        }
        System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151523653), states.isToday3amNotificationCompl.ToLocalTime());
        return states;
    }

    /// <summary>
    /// The stored time is UTC. Callers convert it with ToLocalTime before comparing dates.
    /// </summary>
    private DateTime GetLastNotificationTime(StatesOfNotifier m)
    {
        System.DateTime lastNotification = m.isToday3amNotificationCompl;
        return lastNotification;
    }

    /// <summary>
    /// Sets each computer's status from its logs, then the session's status from the computers.
    /// Unable or Unexisted logs count as errors, and a non-empty errors string adds one error to
    /// every computer. Example: two logs, one Unable, empty errors gives 1, below 2, so Warning.
    /// With non-empty errors it gives 2, which reaches 2, so Unable.
    /// </summary>
    private void UpdateSessionStatus(Session m, string errors)
    {
        Computer current = default(Computer);
        int errorCount = default(int);
        int unableCount = 0;
        int warningCount = 0;
        foreach (Computer computer in m.Computers)
        {
            current = computer;

            int warnings = 0;
            errorCount = 0;
            if (!string.IsNullOrEmpty(errors))
            {
                // The errors text applies to each computer, not to the session as a whole.
                errorCount++;
            }
            foreach (LogStatusString logStatus in current.LogsList)
            {
                if (logStatus.Status == SessionStatus.Unable || logStatus.Status == SessionStatus.Unexisted)
                {
                    errorCount++;
                }
                else if (logStatus.Status == SessionStatus.Warning)
                {
                    warnings++;
                }
            }
            if (errorCount == 0 && warnings == 0)
            {
                current.Status = SessionStatus.Complete;
            }
            else if (errorCount >= current.LogsList.Count)
            {
                current.Status = SessionStatus.Unable;
                unableCount++;
            }
            else
            {
                current.Status = SessionStatus.Warning;
                warningCount++;
            }
        }
        if (unableCount == 0 && warningCount == 0)
        {
            m.Status = SessionStatus.Complete;
        }
        else if (unableCount >= m.Computers.Count)
        {
            m.Status = SessionStatus.Unable;
        }
        else
        {
            m.Status = SessionStatus.Warning;
        }
    }

    /// <summary>
    /// Applies the license cap after sorting reports by server. Only runs when more distinct
    /// servers were seen than are licensed. Walking the sorted list in server groups, each group
    /// with at least one code 0 report raises licensedServerCounter. Once the counter exceeds
    /// licenseCount, that whole group is marked unlicensed. Example: license 1 with servers A (all
    /// ok) and B (ok) counts A as 1, then B as 2, so B's reports are marked.
    /// </summary>
    private void ApplyLicenseLimit(ref List<CollectReportEx> m)
    {
        ReportComparer comparer = new ReportComparer();
        // Sorting by ReportComparer puts each server's reports next to each other, which the group
        // walk below depends on.
        m.Sort(comparer);
        if (processedServers.Count > licenseCount)
        {
            string currentServer = string.Empty;
            List<bool> serverResults = new List<bool>();
            for (int i = 0; i < m.Count; i++)
            {
                string server = m[i].m_strServer;
                bool isSuccess = m[i].m_iErrorCode == 0;
                // A change of server closes the previous group, whose reports occupy the
                // serverResults.Count positions just before i.
                if (server != currentServer)
                {
                    currentServer = server;
                    if (serverResults.Contains(true))
                    {
                        licensedServerCounter++;
                        if (licensedServerCounter > licenseCount)
                        {
                            MarkUnlicensedReports(m, i, serverResults.Count);
                        }
                    }
                    serverResults.Clear();
                }
                serverResults.Add(isSuccess);
                // The last group never sees a server change, so it is closed here with the range
                // ending at i + 1.
                if (i == m.Count - 1)
                {
                    if (serverResults.Contains(true))
                    {
                        licensedServerCounter++;
                        if (licensedServerCounter > licenseCount)
                        {
                            MarkUnlicensedReports(m, i + 1, serverResults.Count);
                        }
                    }
                }
            }
            // Marking leaves one 7600 report per original report, and those runs are collapsed to
            // one per server here.
            RemoveDuplicateLicenseErrors(ref m);
        }
    }

    /// <summary>
    /// Keeps every report except a 7600 report whose server matches the last kept report. With
    /// sorted input this leaves one 7600 report per server. m is replaced with the new list.
    /// </summary>
    private void RemoveDuplicateLicenseErrors(ref List<CollectReportEx> m)
    {
        List<CollectReportEx> result = new List<CollectReportEx>();
        CollectReportEx previous = new CollectReportEx();
        foreach (CollectReportEx report in m)
        {
            if (report.m_iErrorCode != 7600 || report.m_strServer != previous.m_strServer)
            {
                result.Add(report);
                previous = report;
            }
        }
        m = result;
    }

    /// <summary>
    /// Marks the count reports just before index end as unlicensed. For each it deletes the
    /// report's event file from the repository and removes the server folder if it is then empty.
    /// The finally block rewrites the report as code 7600 with no file even when the deletion
    /// fails.
    /// </summary>
    private void MarkUnlicensedReports(List<CollectReportEx> m, int end, int count)
    {
        string serverFolder = default(string);
        for (int i = end - count; i < end; i++)
        {
            try
            {
                serverFolder = Path.Combine(taskInfo.FullRepositoryPath, m[i].m_strServer);
                if (File.Exists(Path.Combine(serverFolder, m[i].m_strEventFileName)))
                {
                    File.Delete(Path.Combine(serverFolder, m[i].m_strEventFileName));
                }
                if (Directory.GetFiles(serverFolder).Length == 0)
                {
                    Directory.Delete(serverFolder);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning(StringResources.LookupString(-151523739) + ex.Message);
            }
            finally
            {
                m[i].m_iErrorCode = 7600;
                m[i].m_strEventFileName = string.Empty;
                m[i].m_strEventLog = StringResources.LookupString(-151520610);
                m[i].m_strErrorText = Messages.kc();
            }
        }
    }

    /// <summary>
    /// Builds one LicensedItem per run of adjacent reports from the same server that have code 0 or
    /// 7600. Only the last added item's name is compared, so a server whose reports are not
    /// adjacent can yield more than one item.
    /// </summary>
    private List<LicensedItem> GetLicensedItems(IEnumerable<CollectReportEx> m)
    {
        List<LicensedItem> items = new List<LicensedItem>();
        LicensedItem previous = new LicensedItem();
        foreach (CollectReportEx report in m)
        {
            if ((report.m_iErrorCode == 7600 || report.m_iErrorCode == 0) && previous.Name != report.m_strServer)
            {
                LicensedItem item = new LicensedItem(report.m_strServer, StringResources.LookupString(-151523821));
                items.Add(item);
                previous = item;
            }
        }
        return items;
    }

    /// <summary>
    /// True when the name matches any pattern from the exclusions file using
    /// AD_Utils.IsInWildcards. An empty list excludes nothing.
    /// </summary>
    public bool IsExcludedServer(string m)
    {
        foreach (string pattern in this.excludedServers)
        {
            if (PrivaLio.AD_Utils.IsInWildcards(m, pattern))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts enabled filters in enabled rules, split between the syslog log name and all other
    /// logs. The counters only grow, so one call per instance gives the run's totals.
    /// </summary>
    private void CountFilters()
    {
        foreach (Rule rule in taskInfo.RuleCollection)
        {
            if (!rule.Enabled)
            {
                continue;
            }
            foreach (Filter filter in rule.IncludingFilters)
            {
                if (filter.Enabled && filter.EventLog == StringResources.LookupString(-151519245))
                {
                    syslogFilterCount++;
                }
                else if (filter.Enabled)
                {
                    logFileFilterCount++;
                }
            }
        }
        ELMLib.Tracer.TraceInfo(3, string.Concat(StringResources.LookupString(-151523808), syslogFilterCount, StringResources.LookupString(-151523374), logFileFilterCount));
    }

    /// <summary>
    /// Reads an integer flag from the product's registry key, defaulting to 1. The result is true
    /// only for 1. Any failure, such as a missing key or a non-integer value, is traced and leaves
    /// the default true.
    /// </summary>
    private bool IsSyslogLoggingEnabled()
    {
        bool isEnabled = true;
        try
        {
            isEnabled = 1 == (int)Registry.LocalMachine.OpenSubKey(StringResources.LookupString(-151520888) + Program.ProductGuid).GetValue(StringResources.LookupString(-151523336), 1);
        }
        catch
        {
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151523428));
        }

        return isEnabled;
    }

    /// <summary>
    /// Performs one full pass for the profile. The step order matters: ProcessCollectResults
    /// replaces the report list before DefineSession reads it, SendSubscriptionMail sets
    /// summaryErrors before SaveShortSummary compares it, and the session is saved only after mail
    /// errors are attached. The notifier state loaded here only drives the daily decision and is
    /// never written here. ProcessDailyReport reloads the same file, so both see the same last
    /// notification time.
    /// </summary>
    public void Run(string[] m)
    {
        bool isLoggingEnabled;
        List<CollectReportEx> reports, syslogReports;
        List<LicensedItem> licensedItems;
        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151523408));
        ELMLib.Tracer.TraceInfo(0, this.taskInfo.ToString());
        warningText = string.Empty;
        isLoggingEnabled = IsSyslogLoggingEnabled();
        if (isLoggingEnabled)
        {
            CEventLog.GetInstance().LogEvent(StringResources.LookupString(-151523489), Messages.li());
        }
        if (this.taskInfo.UseAgents)
        {
            ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151523504));
        }
        // Must run before collection, because both collectors return an error report when servers
        // exist but their filter count is zero.
        CountFilters();
        reports = CollectEventLogs();
        syslogReports = new List<CollectReportEx>();
        if (Program.IsFullVersion)
        {
            // Syslog collection happens only in the full version. Otherwise syslogReports stays
            // empty.
            syslogReports = CollectSyslogReports();
        }
        CleanupOldData();
        logsInfoManager.SaveAll();
        // Licensed items are counted from the raw collection results, before omission rules and
        // rule filtering change codes or drop reports.
        licensedItems = GetLicensedItems(reports);
        licensedItems.AddRange(GetLicensedItems(syslogReports));
        try
        {
            LicEnforcementHelper.UpdateActualItemsCount(Program.ProductGuid, this.taskInfo.Profile, licensedItems);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151523459) + ex.Message);
        }
        // Inserting at Count appends the syslog reports after the event log reports.
        reports.InsertRange(reports.Count, syslogReports);
        List<LastError> lastErrors = new List<LastError>();
        Dictionary<string, DateTime> dictAlertKeeper = new Dictionary<string, DateTime>();
        // Processes event files, fills dictAlertKeeper with the latest parsed start time per
        // repository and lastErrors with failing reports, then replaces reports with the
        // rule-filtered list.
        ProcessCollectResults(ref reports, ref dictAlertKeeper, ref lastErrors);
        // Saves the newly gathered alert times together with the times loaded from the profile's
        // data folder.
        LastTimeAlertKeeper.Save(dictAlertKeeper, LastTimeAlertKeeper.Load(elm_lib.GetPathToDataFolder(taskInfo.Profile)), elm_lib.GetPathToDataFolder(taskInfo.Profile));
        DefineSession(reports);
        string keyPath = Program.JobName + StringResources.LookupString(-151541894) + taskInfo.Profile;
        if (Program.IsFullVersion && DB_Utils.GetAREnabled(StringResources.LookupString(-151542164), keyPath))
        {
            this.SendSubscriptionMail(taskInfo);
        }
        // After this, summaryErrors is empty if it matches the text saved by the previous run, so
        // unchanged errors are not mailed again.
        SaveShortSummary(ref summaryErrors);
        string statesFile = Path.Combine(elm_lib.GetPathToDataFolder(taskInfo.Profile), StringResources.LookupString(-151543435));
        bool isCorrupt = false;
        StatesOfNotifier stateOfNotifiers = LoadNotifierStates(statesFile, ref isCorrupt);
        // Drops archive names whose files no longer exist. This list is only used in memory here.
        for (int i = stateOfNotifiers.last_arc_files.Count - 1; i > -1; i--)
        {
            string oldLogPath = GetArchiveFilePath(stateOfNotifiers.last_arc_files[i]);
            if (!System.IO.File.Exists(oldLogPath))
            {
                stateOfNotifiers.last_arc_files.RemoveAt(i);
            }
        }
        bool isReportRequested;
        try
        {
            SharedMemoryClass sm = new SharedMemoryClass(StringResources.LookupString(-151542029) + sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile));
            // A report request is passed through shared memory named after the profile.
            // RemoveObject consumes it so it triggers one report only. Any failure counts as no
            // request.
            object res = sm.ReadFromSM<bool>();

            isReportRequested = res != null && (bool)res;
            sm.RemoveObject();
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151523546) + ex);
            isReportRequested = false;
        }
        DateTime lastNotification = GetLastNotificationTime(stateOfNotifiers);
        // Same daily condition as ProcessDailyReport, which gets the same request flag, so both
        // take the same branch.
        if (isReportRequested || (lastNotification.ToLocalTime().Date < System.DateTime.Now.Date && System.DateTime.Now.TimeOfDay >= taskInfo.DailyReportTime))
        {
            ELMLib.Tracer.TraceInfo(3, string.Format(StringResources.LookupString(-151524135), lastNotification.ToLocalTime().Date, System.DateTime.Now.Date, System.DateTime.Now.TimeOfDay, taskInfo.DailyReportTime));
            // BuildSummaryReport is called before the subject is set below, because reading the
            // mail template may replace reportSubject.
            string summary = BuildSummaryReport(summaryErrors, reports);
            CMailer mailer = new CMailer(taskInfo, summary);
            mailer.addSubject = reportSubject.Replace(StringResources.LookupString(-151524201), sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile));
            mailer.SendMailToAdmins();
            System.Diagnostics.Trace.TraceInformation(Messages.lh());
            if (isLoggingEnabled)
            {
                CEventLog.GetInstance().LogEvent(StringResources.LookupString(-151523489), Messages.lh());
            }
        }
        else
        {
            // When no summary is due, only errors that are new since the last call, or non-empty
            // summary errors, are mailed.
            SendErrorNotifications(lastErrors, summaryErrors);
            ELMLib.Tracer.TraceInfo(0, Messages.lh());
            if (isLoggingEnabled)
            {
                CEventLog.GetInstance().LogEvent(StringResources.LookupString(-151523489), Messages.lh() + StringResources.LookupString(-151524165));
            }
        }

        // SMTP errors gathered by CMailer are attached to the session's record for the profile's
        // own computer. They go onto its event manager log when present, or into a new record with
        // code -1.
        if (CMailer.sendMailErrors.Count > 0)
        {
            Computer profileComputer = session.Computers.Find(IsProfileComputer);
            if (profileComputer != null)
            {
                LogStatusString managerLog = profileComputer.LogsList.Find(IsEventManagerLog);
                if (managerLog != null)
                {
                    managerLog.ErrorText = managerLog.ErrorText + Environment.NewLine + string.Join(Environment.NewLine, CMailer.sendMailErrors.ToArray());
                }
                else
                {
                    session.AddRecord(string.Empty, string.Join(Environment.NewLine, CMailer.sendMailErrors.ToArray()), sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile), StringResources.LookupString(-151520610), -1);
                }
            }
            else
            {
                session.AddRecord(string.Empty, string.Join(Environment.NewLine, CMailer.sendMailErrors.ToArray()), sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile), StringResources.LookupString(-151520610), -1);
            }
            // Mail failures raise the session to Warning unless it is already Unable.
            if (session.Status != SessionStatus.Unable)
            {
                session.Status = SessionStatus.Warning;
            }
        }
        SaveSession(session);
        // Runs after SaveSession, so this run's hidden session is among those folded into the
        // alert session.
        ProcessDailyReport(isReportRequested, reports, summaryErrors);
        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151524284));
    }

    /// <summary>
    /// Compares m with the summary text saved in the profile's data folder. When they differ the
    /// file is overwritten with m. When equal, m is cleared so the caller does not report the same
    /// text again. A missing file is created empty first. Failures are traced and m is left
    /// unchanged.
    /// </summary>
    private void SaveShortSummary(ref string m)
    {
        string summaryFile = default(string), previousSummary = default(string);
        bool isMissing = default(bool);
        try
        {
            summaryFile = Path.Combine(elm_lib.GetPathToDataFolder(this.taskInfo.Profile), StringResources.LookupString(-151524271));
            previousSummary = string.Empty;
            isMissing = !File.Exists(summaryFile);
            if (!isMissing)
            {
                // Encoding.Default is used for both reading and writing, so the saved text
                // compares equal to a string written by the previous run.
                previousSummary = File.ReadAllText(summaryFile, Encoding.Default);
            }
            else
            {
                File.CreateText(summaryFile).Close();
            }
            if (!m.Equals(previousSummary))
            {
                using (StreamWriter writer = new StreamWriter(summaryFile, false, Encoding.Default))
                {
                    writer.AutoFlush = true;
                    writer.Write(m);
                }
            }
            else
            {
                m = string.Empty;
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(StringResources.LookupString(-151524253), ex.Message));
        }
    }

    /// <summary>
    /// Stores a session through a SessionProvider bound to the common repository and this profile.
    /// Failures are traced, not thrown.
    /// </summary>
    private void SaveSession(Session m)
    {
        try
        {
            SessionProvider provider = new SessionProvider();
            provider.Initialize(this.taskInfo.CommonRepositoryPath, this.taskInfo.Profile, eSessionProvider.EventLogManager);
            provider.AddSession(m);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(string.Format(StringResources.LookupString(-151524335), ex));
        }
    }

    /// <summary>
    /// Removes the first rule whose name equals m exactly. Nothing happens when none matches.
    /// </summary>
    private void RemoveRule(string m, RuleCollection rules)
    {
        Rule found = null;
        foreach (Rule rule in rules)
        {
            if (rule.Name == m)
            {
                found = rule;
                break;
            }
        }
        if (found != null)
        {
            rules.Remove(found);
        }
    }

    /// <summary>
    /// Collects event logs from every computer resolved from the task's shared objects for event
    /// logs. For each allowed server it builds native filters and hands the server to an
    /// EventCollectorEx. It returns the collector's reports plus collectionErrors. An exception
    /// anywhere is traced and returns whatever list has been built so far.
    /// </summary>
    private List<CollectReportEx> CollectEventLogs()
    {
        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151523903));
        List<CollectReportEx> m = new List<CollectReportEx>();
        try
        {
            // Passing true selects shared objects whose platform ID is 4. Sorting fixes the server
            // order, and that order also sets the filter file index i below.
            List<string> servers = GetComputerNames(this.taskInfo.SharedObjectList, true);
            servers.Sort();
            foreach (string server in servers)
            {
                if (!processedServers.Contains(server))
                {
                    processedServers.Add(server);
                }
            }
            // Servers exist but no non-syslog filter is enabled: the result is a single code -1
            // report for the profile and nothing is collected.
            if (!(servers.Count <= 0 || logFileFilterCount != 0))
            {
                ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151523864));
                CollectReportEx report = new CollectReportEx();
                report.m_bLastEventFound = false;
                report.m_iErrorCode = -1;
                report.m_strErrorText = Messages.hz();
                report.m_strEventLog = StringResources.LookupString(-151520610);
                report.m_strServer = sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile);
                report.m_tm = System.DateTime.Now;
                m.Add(report);
                return m;
            }
            // With no servers, only errors raised while resolving the sources are returned.
            if (servers.Count == 0)
            {
                m.AddRange(collectionErrors);
                return m;
            }
            EventCollectorEx collector = new EventCollectorEx(this.taskInfo.FullRepositoryPath);
            int legacyCount = 0;
            int otherCount = 0;
            int index = 0;
            // In the non-full version, each server's Windows version is found in parallel before
            // the main loop, because the caps below depend on it.
            if (!Program.IsFullVersion)
            {
                this.versionEvents = new ManualResetEvent[servers.Count];
                this.serverNames = servers.ToArray();
                this.windowsVersions = new WindowsVersion[servers.Count];
                ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151523939));
                foreach (string server in servers)
                {
                    this.versionEvents[index] = new ManualResetEvent(false);
                    // Passes the server's index so each worker writes only its own slots in
                    // windowsVersions and versionEvents.
                    ThreadPool.QueueUserWorkItem(DefineWindowsVersion, index);
                    index++;
                }
                foreach (ManualResetEvent versionEvent in this.versionEvents)
                {
                    WaitHandle.WaitAny(new WaitHandle[] { versionEvent });
                }
            }
            for (int i = 0; i < servers.Count; i++)
            {
                // Called per server so each server gets fresh clones of the enabled rules, with
                // syslog filters disabled, before the wildcard and log file steps below edit the
                // filter lists.
                List<Rule> rules = GetEnabledRules(this.taskInfo.RuleCollection);
                logsInfoManager.Load(servers[i]);
                bool isAllowed = true;
                if (!Program.IsFullVersion)
                {
                    switch (this.windowsVersions[i])
                    {
                        case WindowsVersion._2003:
                        case WindowsVersion._vista:
                        case WindowsVersion._7:
                            // Caps in the non-full version: the first 100 servers reported as
                            // 2003, Vista or 7 are allowed, and then the first 10 of any other
                            // version. Later servers are skipped and the mail notes the limit.
                            isAllowed = (legacyCount += 1) <= 100;
                            break;
                        default:
                            isAllowed = (otherCount += 1) <= 10;
                            break;
                    }
                    if (!isAllowed)
                    {
                        this.isServerLimitExceeded = true;
                    }
                }
                if (!isAllowed)
                {
                    continue;
                }
                string filtersFile = Environment.GetEnvironmentVariable(StringResources.LookupString(-151523921), EnvironmentVariableTarget.User);
                // One filter file per server index under the folder named by a user environment
                // variable. It is first filled with Messages.op() and then passed to Filters.Init.
                filtersFile = Path.Combine(filtersFile, string.Concat(StringResources.LookupString(-151523936), i, StringResources.LookupString(-151523918)));
                XmlUtility.WriteToFile(Messages.op(), filtersFile);
                EventCollectorLib.Filters filters = new EventCollectorLib.Filters();
                filters.Init(filtersFile);
                bool hasError = false;
                foreach (Rule rule in rules)
                {
                    List<Filter> ruleFilters = rule.IncludingFilters;
                    // Adds one copy of each enabled wildcard filter per log the server reports. A
                    // COM failure returns true and skips the server, with an error already added
                    // to collectionErrors.
                    hasError = ExpandWildcardFilters(ref ruleFilters, servers[i], this.taskInfo.UseAgents);
                    if (hasError)
                    {
                        break;
                    }
                    // Maps filter log names to the server's own log keys. The wildcard filters
                    // themselves are then moved out of the list, even when this step failed.
                    hasError = ResolveLogFileFilters(ref ruleFilters, servers[i], this.taskInfo.UseAgents);
                    ExtractWildcardFilters(ref ruleFilters);
                    if (hasError)
                    {
                        break;
                    }
                }
                if (hasError)
                {
                    continue;
                }
                FilterConverter converter = new FilterConverter(Program.IsFullVersion, servers, taskInfo);
                converter.Convert_RuleFilters_To_Native(rules, filters);
                // Excluded servers still have their filters built and their logs registered, but
                // they are not given to the collector.
                if (!this.IsExcludedServer(servers[i]))
                {
                    collector.AddServer(servers[i], this.taskInfo.UseAgents, filters);
                }
                else
                {
                    ELMLib.Tracer.TraceInfo(3, StringResources.LookupString(-151524025) + servers[i]);
                }
            }
            // Replaces the working list with the collector's results, then adds the source and log
            // resolution errors.
            m = collector.Collect();
            m.AddRange(collectionErrors);
        }
        catch (Exception ex)
        {
            ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151523988) + ex.ToString());
        }
        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151523977));
        return m;
    }

    /// <summary>
    /// Keeps reports that belong to the event manager log unconditionally. Any other report is kept
    /// only through an enabled filter of an enabled rule whose log pattern matches it. For an
    /// aggregated rule the report itself is kept once per server and log. Otherwise one synthetic
    /// code 0 summary report is added per server instead, unless a mail error contains a given
    /// marker. Reports matched by no filter are dropped.
    /// </summary>
    private List<CollectReportEx> FilterReportsByRules(ICollection<Rule> m, List<CollectReportEx> reports)
    {
        bool hasMailError = false;
        List<CollectReportEx> result = new List<CollectReportEx>();
        List<string> addedKeys = new List<string>();

        // A matching mail error suppresses the synthetic per-server summary reports for the whole
        // call.
        foreach (string error in CMailer.sendMailErrors)
        {
            if (error.Contains(StringResources.LookupString(-151524068)))
            {
                hasMailError = true;
                break;
            }
        }
        foreach (CollectReportEx report in reports)
        {
            if (report.m_strEventLog == StringResources.LookupString(-151520610))
            {
                result.Add(report);
                continue;
            }
            foreach (Rule rule in m)
            {
                if (!rule.Enabled)
                {
                    continue;
                }
                foreach (Filter filter in rule.IncludingFilters)
                {
                    if (filter.Enabled && AD_Utils.IsInWildcards(report.m_strEventLog, filter.EventLog))
                    {
                        // Keys concatenate server and log name. The same key used for the summary
                        // marker means one summary report per server, however many logs match.
                        if (!addedKeys.Contains(report.m_strServer + report.m_strEventLog) && rule.Type == RuleType.Aggregated)
                        {
                            addedKeys.Add(report.m_strServer + report.m_strEventLog);
                            result.Add(report);
                            // break only leaves the filter loop, so the next rule can still add
                            // the same server and log under its own branch if its key is still
                            // free.
                            break;
                        }
                        if (!addedKeys.Contains(report.m_strServer + StringResources.LookupString(-151524080)) && !hasMailError)
                        {
                            CollectReportEx summaryReport = new CollectReportEx();
                            summaryReport.m_strServer = report.m_strServer;
                            summaryReport.m_iErrorCode = 0;
                            summaryReport.m_strEventLog = StringResources.LookupString(-151524080);
                            summaryReport.m_strErrorText = Messages.lq();
                            addedKeys.Add(report.m_strServer + summaryReport.m_strEventLog);
                            result.Add(summaryReport);
                            break;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Purges repository events older than m in each top-level server folder, creating the
    /// repository root first if it is missing. It then drops log info entries for logs the purge
    /// did not leave behind. Failures are traced per folder, so one bad folder does not stop the
    /// rest.
    /// </summary>
    private void ManageOldRepositoryEvents(System.DateTime m)
    {
        if (!Directory.Exists(taskInfo.FullRepositoryPath))
        {
            Directory.CreateDirectory(taskInfo.FullRepositoryPath);
        }
        string[] directories = Directory.GetDirectories(taskInfo.FullRepositoryPath, StringResources.LookupString(-151550913), System.IO.SearchOption.TopDirectoryOnly);
        foreach (string directory in directories)
        {
            try
            {
                List<string> remainingLogs = RepositoryLib.Repository.ManageOldEvents(directory, m, true);
                string server = Path.GetFileName(directory);
                RemoveObsoleteLogs(server, remainingLogs);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151524034), ex.ToString());
            }
        }
    }

    /// <summary>
    /// Removes from server m's log info every log key that is not in remainingLogs. Keys are
    /// collected first and removed afterwards, because changing a Dictionary while enumerating it
    /// throws.
    /// </summary>
    private void RemoveObsoleteLogs(string m, List<string> remainingLogs)
    {
        List<string> obsoleteLogs = new List<string>();
        foreach (KeyValuePair<string, LogsInfoManager.Pair> log in logsInfoManager.GetInfo(m).Logs)
        {
            bool isObsolete = true;
            foreach (string remaining in remainingLogs)
            {
                if (log.Key == remaining)
                {
                    isObsolete = false;
                    break;
                }
            }
            if (isObsolete)
            {
                obsoleteLogs.Add(log.Key);
            }
        }
        foreach (string key in obsoleteLogs)
        {
            ELMLib.Tracer.TraceInfo(0, string.Concat(StringResources.LookupString(-151526660),
                logsInfoManager.GetInfo(m).Logs[key].LogName, StringResources.LookupString(-151545525),
                key, StringResources.LookupString(-151526772)));
            logsInfoManager.GetInfo(m).Logs.Remove(key);
        }
    }

    /// <summary>
    /// Deletes files under the profile's root folder whose names start with a parseable timestamp
    /// older than m. Names that do not parse give MinValue and are kept. Failures are traced per
    /// file and per folder.
    /// </summary>
    private void DeleteOldAdevtFiles(DateTime m)
    {
        string rootPath = RegistryKeys.ReadKey(StringResources.LookupString(-151524939), StringResources.LookupString(-151537369)).ToString();
        rootPath = Path.Combine(rootPath, taskInfo.Profile);
        if (Directory.Exists(rootPath))
        {
            string[] directories = Directory.GetDirectories(rootPath, StringResources.LookupString(-151550913), System.IO.SearchOption.TopDirectoryOnly);
            foreach (string directory in directories)
            {
                try
                {
                    string[] files = Directory.GetFiles(directory, StringResources.LookupString(-151525014), System.IO.SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        try
                        {
                            string fileName = Path.GetFileName(file);
                            DateTime fileTime = this.ParseFileTime(fileName);
                            if (fileTime != DateTime.MinValue && fileTime < m)
                            {
                                ELMLib.Tracer.TraceInfo(3, StringResources.LookupString(-151526753) + fileName);
                                File.Delete(file);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151526723), ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151526723), ex.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Reads a timestamp from the first 14 characters of a file name: four-digit year, then two
    /// digits each for month, day, hour, minute and second. A name that is too short, not numeric
    /// or not a valid date is traced and gives DateTime.MinValue, which callers treat as no time.
    /// </summary>
    private DateTime ParseFileTime(string m)
    {
        System.DateTime result = System.DateTime.MinValue;
        try
        {
            int year = int.Parse(m.Substring(0, 4));
            int month = int.Parse(m.Substring(4, 2));
            int day = int.Parse(m.Substring(6, 2));
            int hour = int.Parse(m.Substring(8, 2));
            int minute = int.Parse(m.Substring(10, 2));
            int second = int.Parse(m.Substring(12, 2));
            result = new DateTime(year, month, day, hour, minute, second);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151526816), ex.ToString());
        }
        return result;
    }

    /// <summary>
    /// Works out the retention cut-off and applies it to repository events and to the files under
    /// the profile's root folder. The period is LongArchivingPeriod months back with long archiving
    /// in the full version, otherwise one month. Example: a period of 6 keeps six months.
    /// </summary>
    private void CleanupOldData()
    {
        System.DateTime threshold = System.DateTime.Now;
        threshold = threshold.AddMonths(taskInfo.UseLongArchiving && Program.IsFullVersion ? -taskInfo.LongArchivingPeriod : -1);
        try
        {
            ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151526876));
            ManageOldRepositoryEvents(threshold);
            DeleteOldAdevtFiles(threshold);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(Messages.ml(), ex.ToString());
        }
    }

    /// <summary>
    /// Returns clones of the enabled rules, with the syslog filters disabled in the clones only, so
    /// the task's own rules keep their settings.
    /// </summary>
    private List<Rule> GetEnabledRules(RuleCollection m)
    {
        List<Rule> rules = new List<Rule>();
        foreach (Rule rule in m)
        {
            if (!rule.Enabled)
            {
                continue;
            }
            Rule clone = (Rule)rule.Clone();

            rules.Add(clone);
            foreach (Filter filter in clone.IncludingFilters)
            {
                if (filter.EventLog == StringResources.LookupString(-151519245))
                {
                    filter.Enabled = false;
                }
            }
        }
        return rules;
    }

    /// <summary>
    /// Expands the shared objects whose platform matches the requested kind into computer names.
    /// Event log sources have platform ID 4; any other ID counts as the other kind. IP ranges give
    /// every address, name sources give their name, and file sources give each line that matches
    /// either of two patterns. AD sources and unreadable or empty files add reports to
    /// collectionErrors instead of names. A null m throws ArgumentNullException.
    /// </summary>
    private List<string> GetComputerNames(IEnumerable<ComputerCollectionTypes.DiscoverySharedObject> m, bool isEventLogSource)
    {
        if (m == null)
        {
            throw new ArgumentNullException(StringResources.LookupString(-151526449));
        }
        List<string> names = new List<string>();
        foreach (ComputerCollectionTypes.DiscoverySharedObject sharedObject in m)
        {
            if ((sharedObject.Platform.ID == 4) != isEventLogSource)
            {
                continue;
            }
            if (sharedObject.Source is ComputerCollectionTypes.IPRangeSource)
            {
                ComputerCollectionTypes.IPRangeSource rangeSource = (ComputerCollectionTypes.IPRangeSource)sharedObject.Source;
                long counter = 0;
                foreach (ComputerCollectionTypes.IP address in ComputerCollectionTypes.IPRangeSource.GetAllAddresses(rangeSource))
                {
                    names.Add(address.ToString());
                    // Yields to the UI message loop at the first address and then every 100
                    // addresses, so a large range does not hold up message processing.
                    if (counter++ % 100 == 0)
                    {
                        Application.DoEvents();
                    }
                }
            }
            else if (sharedObject.Source is ComputerCollectionTypes.ComputerNameSource)
            {
                ComputerCollectionTypes.ComputerNameSource nameSource = (ComputerCollectionTypes.ComputerNameSource)sharedObject.Source;
                names.Add(((ComputerCollectionTypes.NameSource)nameSource).Name);
            }
            else if (sharedObject.Source is ComputerCollectionTypes.ADSource)
            {
                CollectReportEx report = CreateErrorReport(GetSourceErrorText(Messages.ij(), Messages.gq()), string.Format(StringResources.LookupString(-151526435), sharedObject.Source, Messages.ij()), -1);
                collectionErrors.Add(report);
                System.Diagnostics.Trace.TraceError(Messages.gq());
            }
            else if (sharedObject.Source is ComputerCollectionTypes.FilePathSource)
            {
                ComputerCollectionTypes.FilePathSource fileSource = (ComputerCollectionTypes.FilePathSource)sharedObject.Source;
                CollectReportEx fileErrorReport = CreateErrorReport(string.Format(Messages.gy(), System.IO.Path.GetFileName(fileSource.Path)), fileSource.Path, -1);
                if (File.Exists(fileSource.Path))
                {
                    int count = 0;
                    try
                    {
                        // Opening and closing the file at once makes a locked or inaccessible file
                        // throw into the catch below, which records a file error for this source.
                        using (System.IO.FileStream stream = System.IO.File.Open(fileSource.Path, System.IO.FileMode.Open))
                        {
                        }
                        string[] lines = File.ReadAllLines(fileSource.Path);
                        foreach (string line in lines)
                        {
                            if (Regex.IsMatch(line.Trim(), StringResources.LookupString(-151526419)) || Regex.IsMatch(line.Trim(), StringResources.LookupString(-151526589)))
                            {
                                names.Add(line.Trim());
                                count++;
                            }
                        }
                        if (count == 0)
                        {
                            ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151526545));
                            // A readable file with no usable lines gives a code 7700 report, which
                            // DefineSession counts as a warning rather than an error.
                            CollectReportEx emptyReport = CreateErrorReport(Messages.ha(), fileSource.Path, 7700);
                            collectionErrors.Add(emptyReport);
                        }
                    }
                    catch (Exception ex)
                    {
                        collectionErrors.Add(fileErrorReport);
                        System.Diagnostics.Trace.TraceError(ex.ToString());
                    }
                }
                else
                {
                    collectionErrors.Add(fileErrorReport);
                    System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151526621));
                }
            }
        }
        return names;
    }

    /// <summary>
    /// Searches the directory for domain with 1000-result pages and keeps the names from m whose
    /// entry has bit value 2 clear in the property read here. On any failure it returns m
    /// unchanged, so an unreachable directory filters nothing.
    /// </summary>
    private List<string> GetEnabledComputers(List<string> m, string domain)
    {
        List<string> computers = new List<string>();
        try
        {
            DirectoryEntry entry = new DirectoryEntry(StringResources.LookupString(-151527222) + domain);
            DirectorySearcher searcher = new DirectorySearcher(entry);
            searcher.PageSize = 1000;
            searcher.Filter = StringResources.LookupString(-151527208);
            foreach (SearchResult result in searcher.FindAll())
            {
                entry = result.GetDirectoryEntry();
                if (entry.Properties.Contains(StringResources.LookupString(-151527180)))
                {
                    int accountControl = (int)entry.Properties[StringResources.LookupString(-151527180)][0];
                    if ((accountControl & 2) != 2)
                    {
                        if (result.Properties.Contains(StringResources.LookupString(-151527265)) && m.Contains(result.Properties[StringResources.LookupString(-151527265)][0].ToString()))
                        {
                            computers.Add(entry.Properties[StringResources.LookupString(-151527265)][0].ToString());
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151527255) + ex.ToString());
            computers = m;
        }
        return computers;
    }

    /// <summary>
    /// Builds an error report for the event manager log with the given text, server and code,
    /// stamped with the current local time.
    /// </summary>
    private CollectReportEx CreateErrorReport(string m, string server, int errorCode)
    {
        CollectReportEx report = new CollectReportEx();
        report.m_bLastEventFound = false;
        report.m_iErrorCode = errorCode;
        report.m_strErrorText = m;
        report.m_strEventLog = StringResources.LookupString(-151520610);
        report.m_strServer = server;
        report.m_tm = System.DateTime.Now;
        return report;
    }

    /// <summary>
    /// Chooses the error text for a source kind m. The first two kinds format Messages.il() with
    /// the kind name unless errorText already equals Messages.ik(). The third formats Messages.ik()
    /// instead. Any other m returns errorText unchanged.
    /// </summary>
    private string GetSourceErrorText(string m, string errorText)
    {
        string result = errorText;
        if (m == Messages.ij() && errorText != Messages.ik())
        {
            result = string.Format(Messages.il(), Messages.ij());
        }
        else if (m == Messages.ii() && errorText != Messages.ik())
        {
            result = string.Format(Messages.il(), Messages.ii());
        }
        else if (m == Messages.ih())
        {
            result = string.Format(Messages.ik(), Messages.ii());
        }
        return result;
    }

    /// <summary>
    /// Splits m on separator characters. A single part means the machine's own DNS domain from
    /// IPGlobalProperties is used. With more parts the first part must contain a given character or
    /// an exception is thrown, with a message naming the source kind; otherwise the first part is
    /// the domain.
    /// </summary>
    private string GetDomainName(string m, ComputerCollectionTypes.SharedObjectSource source)
    {
        string[] parts = m.Split(StringResources.LookupString(-151549116).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        string domain;
        if (parts.Length == 1)
        {
            domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
        }
        else
        {
            // With more than one part, both halves reduce to checking that parts[0] contains the
            // character.
            bool isValid = (parts.Length <= 1 || parts[0].Contains(StringResources.LookupString(-151527323))) && (parts.Length != 1 || m.Contains(StringResources.LookupString(-151527323)));
            if (!isValid)
            {
                string sourceName = (source is ComputerCollectionTypes.ADSiteSource) ? Messages.ij() : (source is ComputerCollectionTypes.OUSource) ? Messages.ii() : Messages.ih();
                string message = string.Format(Messages.il(), sourceName);
                throw new Exception(message);
            }
            domain = parts[0];
        }
        return domain;
    }

    /// <summary>
    /// Builds the HTML error mail as one alternating-style row per new error, stamped with the
    /// current time. The importErrors argument is replaced with GetImportErrors. hasErrors is true
    /// only when there are new errors, and the errors-only flag leaves statistics out in that case.
    /// </summary>
    private string BuildErrorsReport(List<LastError> m, string importErrors)
    {
        importErrors = this.GetImportErrors();
        StringBuilder rows = new StringBuilder(512);
        bool isOdd = true;
        foreach (LastError error in m)
        {
            string rowStart = StringResources.LookupString(-151527299) + (isOdd ? StringResources.LookupString(-151527418) : StringResources.LookupString(-151527412)) + StringResources.LookupString(-151527400);
            rows.Append(string.Format(StringResources.LookupString(-151527387), rowStart, Convert.ToString(System.DateTime.Now), error.server, error.logname.Replace(StringResources.LookupString(-151526958), StringResources.LookupString(-151526934)).Replace(StringResources.LookupString(-151549173), StringResources.LookupString(-151526913)), error.err_text));
            isOdd = !isOdd;
        }
        return this.BuildReportHtml(rows.ToString(), importErrors, (m.Count > 0), false, true);
    }

    /// <summary>
    /// Builds the summary mail from the reports. It skips reports whose server and log path matches
    /// a collection exception pattern, and it lists one row per distinct server, log and details
    /// combination for reports with a non-zero code or a warning. m is replaced with
    /// GetImportErrors. m_strWarning must be non-null, which ProcessCollectResults ensures earlier
    /// in Run.
    /// </summary>
    private string BuildSummaryReport(string m, IEnumerable<CollectReportEx> reports)
    {
        m = this.GetImportErrors();
        string rows = string.Empty;
        bool hasErrors = false;
        bool hasWarnings = false;
        bool isOdd = true;
        List<string> exceptions = this.LoadCollectionExceptions();
        Hashtable shownRows = new Hashtable();
        foreach (CollectReportEx report in reports)
        {
            string logPath = string.Concat(report.m_strServer, '\\', report.m_strEventLog);
            bool isExcluded = false;
            foreach (string exception in exceptions)
            {
                if (AD_Utils.IsInWildcards(logPath, exception))
                {
                    isExcluded = true;
                    break;
                }
            }
            if (isExcluded)
            {
                continue;
            }
            // Rows are made for non-zero codes, and for code 0 reports only when they carry a
            // warning.
            if (!(report.m_iErrorCode == 0 && !(report.m_strWarning.Length > 0)))
            {
                string rowStart = StringResources.LookupString(-151527299) + (isOdd ? StringResources.LookupString(-151527418) : StringResources.LookupString(-151527412)) + StringResources.LookupString(-151527400);
                // Details are the warning alone for code 0, otherwise the error text followed by
                // the bracketed warning when there is one.
                string details = report.m_iErrorCode == 0 ? report.m_strWarning.Trim() :
                    report.m_strErrorText
                    + (string.IsNullOrEmpty(report.m_strWarning.Trim()) ? string.Empty : StringResources.LookupString(-151545525) + report.m_strWarning.Trim() + StringResources.LookupString(-151545534));
                string row = string.Concat(
                    StringResources.LookupString(-151526928), rowStart, Convert.ToString(report.m_tm),
                    StringResources.LookupString(-151527035), rowStart, report.m_strServer,
                    StringResources.LookupString(-151527035), rowStart, report.m_strEventLog.Replace(StringResources.LookupString(-151526958), StringResources.LookupString(-151526934)).Replace(StringResources.LookupString(-151549173), StringResources.LookupString(-151526913)),
                    StringResources.LookupString(-151527035), rowStart, details,
                    StringResources.LookupString(-151527015));
                // Duplicate server, log and details combinations are dropped, and the row style
                // alternates only for rows actually added.
                string rowKey = report.m_strServer + report.m_strEventLog + details;
                if (!shownRows.Contains(rowKey))
                {
                    shownRows[rowKey] = true;
                    rows += row;
                    isOdd = !isOdd;
                }
            }
            // The error and warning flags are set for every report that is not excluded, including
            // ones whose row was a duplicate.
            if (0 != report.m_iErrorCode)
            {
                hasErrors = true;
            }
            if (report.m_strWarning.Length > 0)
            {
                hasWarnings = true;
            }
        }
        return this.BuildReportHtml(rows, m, hasErrors, hasWarnings, false);
    }

    /// <summary>
    /// Assembles the mail HTML: the header, then the license, import error and update notices, then
    /// the template file with its placeholders filled line by line. The template sits next to the
    /// executing assembly and is created from Messages.jc() if missing. m holds the table rows.
    /// Reading the template can change reportSubject as a side effect.
    /// </summary>
    private string BuildReportHtml(string m, string importErrors, bool hasErrors, bool hasWarnings, bool isErrorsOnly)
    {
        StringBuilder html = new StringBuilder();
        html.Append(string.Format(Messages.ng(), Messages.mk()));
        html.Append(Messages.ni());
        string evalText = Messages.ky();
        evalText = string.Format(evalText, Program.LicenseInfo.GetDaysLeft());
        if (!string.IsNullOrEmpty(warningText))
        {
            html.Append(AD_Utils.GetTextRedHTML(this.warningText, false) + StringResources.LookupString(-151542296));
        }
        if (Program.IsFullVersion)
        {
            if (Program.LicenseInfo.IsEval())
            {
                html.Append(evalText + StringResources.LookupString(-151542296));
            }
            else
            {
                string supportInfo = Program.LicenseInfo.GenSupportExpireInfo(PrivaLio.About.title);
                if (!string.IsNullOrEmpty(supportInfo))
                {
                    supportInfo = supportInfo.Replace(StringResources.LookupString(-151542296), StringResources.LookupString(-151542964));
                    supportInfo += Messages.ms();
                    html.Append(supportInfo + StringResources.LookupString(-151527000));
                }
                // The licensed-count warning compares the actual items across computer collections
                // with the licensed count. An unparseable license count gives 0, so any items at
                // all trigger it.
                int actualCount = LicEnforcementHelper.GetActualItemsForCompCollections(Program.ProductGuid, new LicensedItemsCounter(funcs.GetLicensedItemsCount));
                int licensedCount;
                int.TryParse(Program.LicenseInfo.licenseCount, out licensedCount);
                if (actualCount > licensedCount)
                {
                    string limitText = string.Format(Messages.oe(), licensedCount, actualCount);
                    html.Append(StringResources.LookupString(-151526983) + limitText + StringResources.LookupString(-151527077));
                }
            }

            if (!string.IsNullOrEmpty(importErrors))
            {
                html.Append(string.Format(StringResources.LookupString(-151527043), importErrors));
            }
        }
        else
        {
            if (this.isServerLimitExceeded)
            {
                html.Append(StringResources.LookupString(-151526983) + Messages.le() + StringResources.LookupString(-151527077));
            }
        }
        string updateInfo = PrivaLio.Updater.GenerateUpdateInfo(PrivaLio.About.title, PrivaLio.About.productCode, PrivaLio.About.version, Program.ProductGuid);
        if (!string.IsNullOrEmpty(updateInfo))
        {
            updateInfo += StringResources.LookupString(-151527000);
            html.Append(updateInfo);
        }
        string templatePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + StringResources.LookupString(-151527123);
        if (!System.IO.File.Exists(templatePath))
        {
            using (StreamWriter writer = new StreamWriter(templatePath))
            {
                writer.Write(Messages.jc());
            }
        }
        using (StreamReader reader = new StreamReader(templatePath))
        {
            string line = string.Empty;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Contains(StringResources.LookupString(-151527115)))
                {
                    // A subject line in the template sets reportSubject to the rest of the line
                    // after the marker. The line itself is not added to the mail.
                    this.reportSubject = line.Remove(0, StringResources.LookupString(-151527115).Length);
                }
                else if (line.Contains(StringResources.LookupString(-151525686)))
                {
                    // Status and table placeholders are dropped when there is nothing to report.
                    // Otherwise errors take precedence over warnings for the status text.
                    if (!(hasErrors || hasWarnings))
                    {
                        continue;
                    }
                    if (hasErrors)
                    {
                        html.Append(line.Replace(StringResources.LookupString(-151525686), Messages.lv()));
                    }
                    else
                    {
                        html.Append(line.Replace(StringResources.LookupString(-151525686), Messages.mj()));
                    }
                }
                else if (line.Contains(StringResources.LookupString(-151525672)))
                {
                    if (!(hasErrors || hasWarnings))
                    {
                        continue;
                    }
                    StringBuilder table = new StringBuilder();
                    table.Append(Messages.nj());
                    table.Append(m);
                    table.Append(Messages.nk());
                    html.Append(line.Replace(StringResources.LookupString(-151525672), table.ToString()));
                }
                else if (line.Contains(StringResources.LookupString(-151525650)))
                {
                    // Statistics are left out of an errors-only mail that has errors. In all other
                    // cases they are included.
                    if ((hasErrors || hasWarnings) && isErrorsOnly)
                    {
                        continue;
                    }
                    string statistics = Messages.mf();
                    switch (Program.CurrentMode)
                    {
                        case Program.ExecutionMode.NONE:
                        case Program.ExecutionMode.PROFESSIONAL:
                            {
                                EventsStatistic eventsStatistic = new EventsStatistic(Path.Combine(elm_lib.GetELMWorkingDir(), Program.TraceTarget + StringResources.LookupString(-151519971)));
                                statistics += string.Format(StringResources.LookupString(-151525634), eventsStatistic.GetTotalAlertsCount(), eventsStatistic.GetTotalRepositoryEventsCount(), eventsStatistic.GetTotalDBEventsCount());
                                // Clearing and saving after reading means the alert and event
                                // totals restart after each mail that shows them.
                                eventsStatistic.Clear();
                                eventsStatistic.Save();
                            }
                            break;
                    }
                    html.Append(line.Replace(StringResources.LookupString(-151525650), statistics));
                }
                else if (line.Contains(StringResources.LookupString(-151525789)))
                {
                    html.Append(line.Replace(StringResources.LookupString(-151525789), AD_Utils.GetServerWhereGeneratedString()));
                }
                else
                {
                    html.Append(line);
                }
            }
        }
        html.Append(Messages.nh());
        html.Append(Messages.nf());
        return html.ToString();
    }

    /// <summary>
    /// Sends the profile's subscription mail through SubscriptionUtils. The outcome is recorded as
    /// a session record with code 379: Warning for each failed recipient, and Unexisted for SOAP,
    /// web or any other failure. summaryErrors is replaced with the gathered text, including empty
    /// text on success.
    /// </summary>
    public void SendSubscriptionMail(TaskInfo m)
    {
        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151525873));
        StringBuilder errors = new StringBuilder();
        SubscriptionMailParameters subscriptionMailParameters = new SubscriptionMailParameters();
        SessionStatus status = SessionStatus.Complete;
        subscriptionMailParameters.Provider = eSessionProvider.EventLogManager;
        subscriptionMailParameters.ManagedObjectName = sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(m.Profile);
        subscriptionMailParameters.ProductName = Program.JobName;
        subscriptionMailParameters.Header = string.Empty;
        subscriptionMailParameters.Footer = string.Format(Messages.lr(), AD_Utils.GetServerWhereGeneratedString());
        subscriptionMailParameters.Sender = m.SmtpSettings.From;
        subscriptionMailParameters.SubscriptionFilePath = sessioninterfaces.Shared_Methods.GetProviderSubscriptionFilePath(m.Profile, eSessionProvider.EventLogManager);
        try
        {
            string[] failedRecipients;
            SubscriptionUtils.SendSubscription(m, subscriptionMailParameters, out failedRecipients);
            if (failedRecipients != null && failedRecipients.Length > 0)
            {
                foreach (string recipient in failedRecipients)
                {
                    System.Diagnostics.Trace.TraceWarning(StringResources.LookupString(-151525871), recipient);
                    errors.Append(string.Format(StringResources.LookupString(-151525829), recipient));
                    status = SessionStatus.Warning;
                }
            }
        }
        catch (SoapException ex)
        {
            errors.Append(string.Format(StringResources.LookupString(-151525417), ex.Message));
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151525476) + ex);
            status = SessionStatus.Unexisted;
        }
        catch (WebException ex)
        {
            errors.Append(string.Format(StringResources.LookupString(-151525417), ex.Message));
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151525476) + ex);
            status = SessionStatus.Unexisted;
        }
        catch (Exception ex)
        {
            errors.Append(string.Format(StringResources.LookupString(-151525455), ex.Message));
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151525871), ex);
            status = SessionStatus.Unexisted;
        }
        summaryErrors = errors.ToString();
        if (summaryErrors.Length > 0)
        {
            try
            {
                // The last four characters of the gathered text are dropped before it is recorded.
                // The status is then set on the last computer, the one AddRecord just used. Any
                // failure here is traced.
                session.AddRecord(string.Empty, summaryErrors.Substring(0, summaryErrors.Length - 4), StringResources.LookupString(-151549071), StringResources.LookupString(-151520610), 379);
                session.Computers[session.Computers.Count - 1].Status = status;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format(StringResources.LookupString(-151525549), ex));
            }
        }
    }

    /// <summary>
    /// Reads wildcard patterns from a file next to the executable. Blank lines and lines whose
    /// first non-blank character is '#' are skipped. Kept lines are not trimmed. A missing file
    /// gives an empty list.
    /// </summary>
    private List<string> LoadCollectionExceptions()
    {
        List<string> exceptions = new List<string>();
        string exceptionsFile = GetAppFilePath(Messages.ia());
        if (File.Exists(exceptionsFile))
        {
            string[] lines = File.ReadAllLines(exceptionsFile);
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line) || line.Trim().Length == 0)
                {
                    continue;
                }
                if (line.Trim()[0] == '#')
                {
                    continue;
                }
                exceptions.Add(line);
            }
        }
        return exceptions;
    }

    /// <summary>
    /// Turns raw reports into processed results. Null texts are normalised, and omission rules may
    /// clear errors and warnings. For code 0 reports with an event file, EventLogFileProcessor
    /// processes the file and the latest start time per repository goes into dictAlertKeeper.
    /// Failing reports go into lastErrors with a combined text. The list is then replaced with
    /// FilterReportsByRules.
    /// </summary>
    private void ProcessCollectResults(ref List<CollectReportEx> m, ref Dictionary<string, DateTime> dictAlertKeeper, ref List<LastError> lastErrors)
    {
        CollectReportEx report = default(CollectReportEx);
        bool isProcessFailed = default(bool);
        string failReason = default(string);
        string omissionPath = string.Empty;
        Assembly entryAssembly = Assembly.GetEntryAssembly();
        if (entryAssembly != null)
        {
            omissionPath = Path.GetDirectoryName(entryAssembly.Location);
            omissionPath = Path.Combine(omissionPath, StringResources.LookupString(-151525621));
        }
        // The omission rules come from a file next to the entry assembly. Without an entry
        // assembly the path stays empty.
        RepositoryLib.Omission omission = new RepositoryLib.Omission(omissionPath);
        foreach (CollectReportEx item in m)
        {
            report = item;
            isProcessFailed = false;
            failReason = string.Empty;
            // Null texts become empty so the Trim and EndsWith calls below, and the mail builders
            // later, can rely on non-null strings.
            if (report.m_strErrorText == null)
            {
                report.m_strErrorText = string.Empty;
            }
            if (report.m_strWarning == null)
            {
                report.m_strWarning = string.Empty;
            }
            // The trimmed texts and the two flags are taken before the omission checks below, so
            // the later branches use the values as they came in.
            string errorText = report.m_strErrorText.Trim();
            string warning = report.m_strWarning.Trim();
            bool isTextWithoutCode = !string.IsNullOrEmpty(errorText) & report.m_iErrorCode == 0;
            bool hasNoWarning = string.IsNullOrEmpty(warning);
            // A report with neither error text nor warning is treated as a success whatever code
            // it carried.
            if (string.IsNullOrEmpty(errorText) && string.IsNullOrEmpty(warning))
            {
                report.m_iErrorCode = 0;
            }
            if (omission.IsOmitErrOrWarning(report.m_strWarning))
            {
                System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151525614));
                report.m_strWarning = string.Empty;
                report.m_iErrorCode = 0;
            }
            if (omission.IsOmitErrOrWarning(report.m_strErrorText))
            {
                System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151526201));
                report.m_strErrorText = string.Empty;
                report.m_iErrorCode = 0;
            }
            if (report.m_iErrorCode == 0 && !string.IsNullOrEmpty(report.m_strEventFileName))
            {
                string filePath = Path.Combine(taskInfo.FullRepositoryPath, report.m_strServer);
                filePath = Path.Combine(filePath, report.m_strEventFileName);
                string logName = string.Empty;
                string originalName = Path.GetFileName(filePath);
                // Maps the stored file name back through logsInfoManager. When there is no mapping
                // the full path is used, and the log name is taken from the regex's second group
                // of that name.
                originalName = logsInfoManager.GetOldFileName(originalName, report.m_strServer);
                if (string.IsNullOrEmpty(originalName))
                {
                    originalName = filePath;
                }
                Match match = Regex.Match(originalName, StringResources.LookupString(-151526146), RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    logName = match.Groups[2].Value;
                }
                EventLogFileProcessor processor = new EventLogFileProcessor(filePath, originalName, taskInfo, logName, report.m_osInfo);
                try
                {
                    processor.ProcessLogFile();
                }
                catch (Exception ex)
                {
                    isProcessFailed = true;
                    failReason = ex.Message;
                }
                // Keeps the latest parsed start time per repository, also after a processing
                // failure.
                if (!dictAlertKeeper.ContainsKey(processor.GetRepositoryName()))
                {
                    dictAlertKeeper.Add(processor.GetRepositoryName(), processor.GetParsedStartTime());
                }
                else if (dictAlertKeeper[processor.GetRepositoryName()] < processor.GetParsedStartTime())
                {
                    dictAlertKeeper[processor.GetRepositoryName()] = processor.GetParsedStartTime();
                }
            }
            // A LastError is made for a non-zero code, a warning present before omission, or a
            // processing failure.
            if (report.m_iErrorCode != 0 || !hasNoWarning || isProcessFailed)
            {
                LastError lastError = new LastError();
                lastError.logname = report.m_strEventLog;
                lastError.err_code = report.m_iErrorCode;
                lastError.server = report.m_strServer;
                if (isProcessFailed && report.m_iErrorCode == 0)
                {
                    // A processing failure on a report that was otherwise fine gets code 380 and
                    // its own error text.
                    report.m_iErrorCode = 380;
                    report.m_strErrorText = StringResources.LookupString(-151526330);
                }
                // err_text combines error text and warning. Example: code 5, text A, warning W
                // gives both through the format, which is swapped when A ends with a given
                // character. A code 0 report with text keeps only the warning. A report with no
                // warning keeps only its text.
                if (!isTextWithoutCode && !hasNoWarning)
                {
                    string format = StringResources.LookupString(-151526283);
                    if (errorText.EndsWith(StringResources.LookupString(-151527323)))
                    {
                        format = StringResources.LookupString(-151526390);
                    }
                    lastError.err_text = string.Format(format, errorText, warning);
                }
                else if (isTextWithoutCode && !hasNoWarning)
                {
                    lastError.err_text = warning;
                }
                else if (!isTextWithoutCode)
                {
                    lastError.err_text = errorText;
                }
                // On failure the exception message is added to both the LastError text and the
                // report's error text, after a separator that depends on how the existing text
                // ends.
                if (isProcessFailed)
                {
                    if (lastError.err_text == null)
                    {
                        lastError.err_text = string.Empty;
                    }
                    if (lastError.err_text.EndsWith(StringResources.LookupString(-151527323)))
                    {
                        lastError.err_text += StringResources.LookupString(-151542964);
                    }
                    else if (lastError.err_text.Length > 0)
                    {
                        lastError.err_text += StringResources.LookupString(-151526376);
                    }
                    lastError.err_text += failReason;
                    if (report.m_strErrorText.EndsWith(StringResources.LookupString(-151527323)))
                    {
                        report.m_strErrorText += StringResources.LookupString(-151542964);
                    }
                    else if (report.m_strErrorText.Length > 0)
                    {
                        report.m_strErrorText += StringResources.LookupString(-151526376);
                    }
                    if (report.m_strErrorText == null)
                    {
                        report.m_strErrorText = string.Empty;
                    }
                    report.m_strErrorText = report.m_strErrorText + StringResources.LookupString(-151526381) + lastError.err_text;
                }
                lastError.date_notif = 0;
                lastErrors.Add(lastError);
                if (report.m_strErrorText.Length > 0)
                {
                    string details = string.Concat(Convert.ToString(report.m_tm), StringResources.LookupString(-151526366), report.m_strServer, StringResources.LookupString(-151526366), report.m_strEventLog, StringResources.LookupString(-151526366), report.m_strErrorText, StringResources.LookupString(-151526366), report.m_iErrorCode, string.IsNullOrEmpty(report.m_strWarning.Trim()) ? string.Empty : StringResources.LookupString(-151526345) + report.m_strWarning.Trim() + StringResources.LookupString(-151545534));
                    System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151525937) + details);
                }
            }
        }
        string keyPath = taskInfo.Profile + StringResources.LookupString(-151541894) + Program.DefaultScriptName;
        bool isLongArchiving = (DB_Utils.GetAREnabled(keyPath, Program.JobName)
            && Program.IsFullVersion);
        if (isLongArchiving)
        {
            System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151525933));
            string appDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // With the registry setting on in the full version, a separate executable from the
            // application folder is started and not waited for.
            Process.Start(Path.Combine(appDirectory, StringResources.LookupString(-151526010)));
        }
        // Narrows the reports to those that enabled rules cover. Because m is passed by ref, the
        // caller's list is replaced.
        m = FilterReportsByRules(taskInfo.RuleCollection, m);
    }

    /// <summary>
    /// Takes the main module's full path, cuts it at the last occurrence of a separator string, and
    /// appends m directly.
    /// </summary>
    public static string GetAppFilePath(string m)
    {
        string path = Process.GetCurrentProcess().MainModule.FileName;
        path = path.Remove(path.LastIndexOf(StringResources.LookupString(-151541894)));
        path += m;
        return path;
    }

    /// <summary>
    /// Collects syslog data for computers whose platform ID is not 4. It makes sure the syslog
    /// service is running or asks it for its files. For each server it compresses data and other
    /// files from the service's folder into the repository, deleting the sources. One report is
    /// made per data file, or one no-data report when the server has none.
    /// </summary>
    private List<CollectReportEx> CollectSyslogReports()
    {
        string computerName = default(string), logName = default(string);
        uint firstRecord = default(uint), lastRecord = default(uint);
        System.DateTime firstTime = default(System.DateTime), lastTime = default(System.DateTime);
        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151525973));
        List<string> servers = GetComputerNames(taskInfo.SharedObjectList, false);
        List<CollectReportEx> reports = new List<CollectReportEx>();
        servers.Sort();
        // Servers exist but no syslog filter is enabled: returns a single error report for the
        // profile.
        if (!(servers.Count <= 0 || syslogFilterCount != 0))
        {
            ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151526073));
            CollectReportEx errorReport = CreateErrorReport(Messages.hy(), sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile), -1);
            reports.Add(errorReport);
            return reports;
        }
        foreach (string server in servers)
        {
            if (!processedServers.Contains(server))
            {
                processedServers.Add(server);
            }
            logsInfoManager.Load(server);
            // Registers the syslog log in each server's log info, so the repository bookkeeping
            // knows it.
            logsInfoManager.GetInfo(server).AddLog(StringResources.LookupString(-151519245), StringResources.LookupString(-151519245));
        }
        // The check comes after the event log pass, so it fires only when neither pass found any
        // server and no source errors were recorded.
        if (!(processedServers.Count != 0 || collectionErrors.Count != 0))
        {
            CollectReportEx emptyReport = CreateErrorReport(Messages.hx(), sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile), -1);
            reports.Add(emptyReport);
        }
        try
        {
            ServiceHelper syslogService = new ServiceHelper(Environment.MachineName, StringResources.LookupString(-151526023));
            if (servers.Count > 0)
            {
                // A stopped service is only started. A running one is updated and then asked for
                // its files over IPC.
                if (syslogService.ServiceStatus == ServiceControllerStatus.Stopped)
                {
                    syslogService.RunService(false);
                }
                else
                {
                    elm_lib.UpdateSyslogService();
                    RequestAdevtFiles();
                }
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151526142), ex.Message);
        }
        string syslogRoot = RegistryKeys.ReadKey(StringResources.LookupString(-151528768), StringResources.LookupString(-151537369)).ToString();
        syslogRoot = Path.Combine(syslogRoot, taskInfo.Profile);
        Directory.CreateDirectory(syslogRoot);
        List<string> folders = new List<string>(Directory.GetDirectories(syslogRoot));
        foreach (string server in servers)
        {
            // Server folders are matched by exact, case-sensitive name on the last path part.
            string folder = folders.Find(delegate (string path) { return GetLastPathPart(path) == server; });
            string[] dataFiles = new string[0];
            string[] otherFiles = new string[0];
            if (!string.IsNullOrEmpty(folder))
            {
                dataFiles = Directory.GetFiles(folder, StringResources.LookupString(-151537012));
                otherFiles = Directory.GetFiles(folder, StringResources.LookupString(-151536890));
            }
            else
            {
                System.Diagnostics.Trace.TraceWarning(StringResources.LookupString(-151528751) + server);
            }
            string repositoryFolder = Path.Combine(taskInfo.FullRepositoryPath, server);
            if (dataFiles.Length == 0)
            {
                // No data files gives a code 0 report for the syslog log with last-event-found
                // true and a fixed text, so the server still shows up.
                CollectReportEx noDataReport = new CollectReportEx();
                noDataReport.m_bLastEventFound = true;
                noDataReport.m_tm = System.DateTime.Now;
                noDataReport.m_strServer = server;
                noDataReport.m_iErrorCode = 0;
                noDataReport.m_strErrorText = Messages.lp();
                noDataReport.m_strEventLog = StringResources.LookupString(-151519245);
                reports.Add(noDataReport);
                System.Diagnostics.Trace.TraceWarning(StringResources.LookupString(-151528818) + server);
            }
            else
            {
                foreach (string dataFile in dataFiles)
                {
                    string fileName = Path.GetFileName(dataFile);
                    string targetPath = Path.Combine(repositoryFolder, fileName);
                    System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151528793), fileName);
                    if (!Directory.Exists(repositoryFolder))
                    {
                        Directory.CreateDirectory(repositoryFolder);
                    }
                    // Each data file is GZip-compressed into the repository server folder under
                    // the same name, in 4096-byte chunks. The source is deleted only after the
                    // streams close.
                    using (FileStream source = File.OpenRead(dataFile))
                    using (FileStream target = File.Create(targetPath))
                    using (GZipStream zipStream = new GZipStream(target, CompressionMode.Compress))
                    {
                        byte[] buffer = new byte[4096];
                        int count;
                        while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            zipStream.Write(buffer, 0, count);
                        }
                    }
                    File.Delete(dataFile);
                    string originalName = Path.GetFileName(dataFile);
                    originalName = logsInfoManager.GetOldFileName(originalName, server);
                    if (string.IsNullOrEmpty(originalName))
                    {
                        originalName = dataFile;
                    }
                    // The log name, computer and last event time in the report come from the file
                    // name, mapped through logsInfoManager when a mapping exists.
                    RepositoryLib.Repository.ParseEventFileName(originalName, out computerName, out logName, out firstRecord, out firstTime, out lastRecord, out lastTime);
                    CollectReportEx report = new CollectReportEx();
                    report.m_iErrorCode = 0;
                    report.m_strEventFileName = fileName;
                    report.m_strErrorText = Messages.lq();
                    report.m_strEventLog = logName;
                    report.m_tm = lastTime;
                    report.m_strServer = computerName;
                    reports.Add(report);
                }
                // Other files are moved into the repository in the same way but produce no
                // reports.
                foreach (string otherFile in otherFiles)
                {
                    string fileName = Path.GetFileName(otherFile);
                    string targetPath = Path.Combine(repositoryFolder, fileName);
                    System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151528891), fileName);
                    if (!Directory.Exists(repositoryFolder))
                    {
                        Directory.CreateDirectory(repositoryFolder);
                    }
                    using (FileStream source = File.OpenRead(otherFile))
                    using (FileStream target = File.Create(targetPath))
                    using (GZipStream zipStream = new GZipStream(target, CompressionMode.Compress))
                    {
                        byte[] buffer = new byte[4096];
                        int count;
                        while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            zipStream.Write(buffer, 0, count);
                        }
                    }
                    File.Delete(otherFile);
                }
            }
        }
        ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151528853));
        return reports;
    }

    /// <summary>
    /// Asks the syslog service over .NET remoting IPC to produce its files. Any registered channel
    /// with the same name is unregistered first, because registering a duplicate channel name
    /// throws. A false reply is traced.
    /// </summary>
    private void RequestAdevtFiles()
    {
        IpcChannel channel = new IpcChannel();
        foreach (IChannel registered in ChannelServices.RegisteredChannels)
        {
            if (registered.ChannelName == channel.ChannelName)
            {
                ChannelServices.UnregisterChannel(registered);
            }
        }
        ChannelServices.RegisterChannel(channel, true);
        ISyslogCommunication syslog = (ISyslogCommunication)Activator.GetObject(typeof(ISyslogCommunication), StringResources.LookupString(-151528955));
        if (!syslog.GetAdevtFiles())
        {
            System.Diagnostics.Trace.TraceError(StringResources.LookupString(-151528912));
        }
    }

    /// <summary>
    /// Reads the exclusions file into excludedServers, trimming lines and skipping blank lines and
    /// lines starting with the comment prefix. A missing file leaves the set empty.
    /// </summary>
    void LoadExcludedServers(string m)
    {
        this.excludedServers = new PrivaLio.HashSet<string>();
        if (!File.Exists(m)) return;
        foreach (string line in File.ReadAllLines(m))
        {
            string server = line.Trim();
            if (string.IsNullOrEmpty(server) || server.StartsWith(StringResources.LookupString(-151522633))) continue;
            excludedServers.Add(server);
        }
    }

    /// <summary>
    /// Returns the text after the last directory separator. When there is no separator, or it is
    /// the first character, the result is empty. Example: a path ending in \srv1 gives srv1.
    /// </summary>
    private static string GetLastPathPart(string m)
    {
        int index = m.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
        return index > 0 ? m.Substring(index + 1) : string.Empty;
    }

    /// <summary>
    /// Moves enabled wildcard-log filters out of m into wildcardFilters. It iterates a copy so
    /// removing from m is allowed.
    /// </summary>
    void ExtractWildcardFilters(ref List<Filter> m)
    {
        List<Filter> filters = new List<Filter>(m);
        foreach (Filter filter in filters)
        {
            if (filter.Enabled && filter.EventLog == StringResources.LookupString(-151550913))
            {
                wildcardFilters.Add(filter);

                m.Remove(filter);
            }
        }
    }

    /// <summary>
    /// Adds the stored enabled wildcard filters back to m, then removes from wildcardFilters every
    /// enabled wildcard filter that is in the new list. Both loops work on separate lists so the
    /// collections they change are not the ones being enumerated.
    /// </summary>
    void RestoreWildcardFilters(ref List<Filter> m)
    {
        List<Filter> filters = new List<Filter>(m);
        foreach (Filter filter in wildcardFilters)
        {
            if (filter.Enabled && filter.EventLog == StringResources.LookupString(-151550913))
            {
                m.Add(filter);
                filters.Add(filter);
            }
        }
        foreach (Filter filter in filters)
        {
            if (filter.Enabled && filter.EventLog == StringResources.LookupString(-151550913))
            {
                wildcardFilters.Remove(filter);
            }
        }
    }

    /// <summary>
    /// For each enabled wildcard-log filter, adds one clone per log the server reports, with the
    /// clone's log set to the log key. The original wildcard filter stays for
    /// ExtractWildcardFilters to move out later. A COMException adds an error report and returns
    /// true. Other exceptions are only traced and return false.
    /// </summary>
    bool ExpandWildcardFilters(ref List<Filter> m, string server, bool useAgents)
    {
        bool hasError = false;
        try
        {
            // Iterates a copy because clones are added to m inside the loop.
            List<Filter> filters = new List<Filter>(m);
            foreach (Filter filter in filters)
            {
                if (!filter.Enabled || filter.EventLog != StringResources.LookupString(-151550913))
                {
                    continue;
                }
                ELMLib.Tracer.TraceInfo(0, string.Concat(StringResources.LookupString(-151528452), server, StringResources.LookupString(-151528551), useAgents));
                List<KeyValuePair<string, string>> logNames = EventCollectorEx.GetLogNames(server, useAgents, false);
                foreach (KeyValuePair<string, string> logName in logNames)
                {
                    Filter clone = (Filter)filter.Clone();
                    clone.EventLog = logName.Key;
                    m.Add(clone);
                }
            }
        }
        catch (COMException ex)
        {
            ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151528538) + server + StringResources.LookupString(-151528619) + ex.Message);
            CollectReportEx report = new CollectReportEx();
            report.m_bLastEventFound = false;
            report.m_iErrorCode = -1;
            report.m_strErrorText = ex.Message;
            report.m_strEventLog = StringResources.LookupString(-151520610);
            report.m_strServer = server;
            report.m_tm = System.DateTime.Now;
            this.collectionErrors.Add(report);
            hasError = true;
        }
        catch (Exception ex)
        {
            ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151528538) + server + StringResources.LookupString(-151528619) + ex.Message);
        }
        return hasError;
    }

    /// <summary>
    /// Renames each enabled filter whose log matches a log key or value case-insensitively to that
    /// key, and registers the key and value in the server's log info. The server's list is fetched
    /// once and cached in auditedLogFiles. Error handling follows ExpandWildcardFilters: COM
    /// failures add an error report and return true.
    /// </summary>
    bool ResolveLogFileFilters(ref List<Filter> m, string server, bool useAgents)
    {
        bool hasError = false;
        try
        {
            ELMLib.Tracer.TraceInfo(0, StringResources.LookupString(-151528597) + server);
            List<Filter> filters = new List<Filter>(m);
            if (!this.auditedLogFiles.ContainsKey(server))
            {
                auditedLogFiles.Add(server, EventCollectorEx.GetLogNames(server, useAgents, true));
            }
            foreach (Filter filter in filters)
            {
                if (!filter.Enabled)
                {
                    continue;
                }
                foreach (KeyValuePair<string, string> logFile in auditedLogFiles[server])
                {
                    if (filter.EventLog.ToLower() == logFile.Value.ToLower() || filter.EventLog.ToLower() == logFile.Key.ToLower())
                    {
                        filter.EventLog = logFile.Key;
                        logsInfoManager.GetInfo(server).AddLog(logFile.Key, logFile.Value);
                    }
                }
            }
        }
        catch (COMException ex)
        {
            ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151528659) + server + StringResources.LookupString(-151528619) + ex.Message);
            CollectReportEx report = new CollectReportEx();
            report.m_bLastEventFound = false;
            report.m_iErrorCode = -1;
            report.m_strErrorText = ex.Message;
            report.m_strEventLog = StringResources.LookupString(-151520610);
            report.m_strServer = server;
            report.m_tm = System.DateTime.Now;
            this.collectionErrors.Add(report);
            hasError = true;
        }
        catch (Exception ex)
        {
            ELMLib.Tracer.TraceError(0, StringResources.LookupString(-151528659) + server + StringResources.LookupString(-151528619) + ex.Message);
        }
        return hasError;
    }

    /// <summary>
    /// Thread-pool callback: m is the boxed server index. It fills that server's Windows version
    /// slot and then sets the server's event, the order CollectEventLogs waits on.
    /// </summary>
    void DefineWindowsVersion(object m)
    {
        int index = (int)m;
        this.windowsVersions[index] = sessioninterfaces.Shared_Methods.GetWindowsVersion(this.serverNames[index]);
        this.versionEvents[index].Set();
    }

    /// <summary>
    /// Find predicate: the computer named after the profile's decoded name.
    /// </summary>
    bool IsProfileComputer(Computer m)
    {
        return m.Name == sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(taskInfo.Profile);
    }

    /// <summary>
    /// Find predicate: the log entry named like the event manager log used for the run's own
    /// records.
    /// </summary>
    static bool IsEventManagerLog(LogStatusString m)
    {
        return m.Name == StringResources.LookupString(-151520610);
    }

    /// <summary>
    /// One log status of one computer from a hidden session, with the session's time, used to merge
    /// hidden sessions into the alert session.
    /// </summary>
    sealed class ComputerEntry : IComparable<ComputerEntry>
    {
        public string Description;
        public string ComputerName;
        public DateTime GeneratedAt;
        public LogStatusString LogStatus;

        /// <summary>
        /// Orders by GeneratedAt; a null other sorts first.
        /// </summary>
        public int CompareTo(ComputerEntry m)
        {
            int result;
            if (m == null)
            {
                result = 1;
            }
            else
            {
                result = GeneratedAt.CompareTo(m.GeneratedAt);
            }
            return result;
        }
    }

    /// <summary>
    /// Orders reports by server: names that read as dotted numbers come first, compared
    /// numerically, and other names follow in culture string order. Nulls sort before everything.
    /// </summary>
    sealed class ReportComparer : IComparer<CollectReportEx>
    {
        public int Compare(CollectReportEx m, CollectReportEx other)
        {
            int first, second;
            bool isFirstAddress, isSecondAddress;
            int result;
            if (m == null)
            {
                if (other == null)
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                if (other == null)
                {
                    result = 1;
                }
                else
                {
                    isFirstAddress = TryParseAddress(m.m_strServer, out first);
                    isSecondAddress = TryParseAddress(other.m_strServer, out second);
                    if (isFirstAddress)
                    {
                        if (isSecondAddress)
                        {
                            result = first.CompareTo(second);
                        }
                        else
                        {
                            result = -1;
                        }
                    }
                    else
                    {
                        if (isSecondAddress)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = m.m_strServer.CompareTo(other.m_strServer);
                        }
                    }
                }
            }
            return result;
        }

        private static bool TryParseAddress(string m, out int value)
        {
            value = 0;
            var parts = m.Split(new char[] { '.' });
            var numbers = new int[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], out numbers[i]))
                {
                    return false;
                }
            }
            var all = new StringBuilder();
            foreach (var number in numbers)
            {
                all.Append(number.ToString());
            }
            // Joining drops the dots, so the numbers compare by their joined digits rather than
            // part by part.
            return int.TryParse(all.ToString(), out value);
        }
    }
}
