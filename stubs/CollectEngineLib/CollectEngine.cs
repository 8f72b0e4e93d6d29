// Stands in for the product's native event collector. It can read this machine's logs only: Mono's
// event log (MONO_EVENTLOG_TYPE=local:<folder> keeps them as files); any other server fails as an
// unreachable one would. A task writes the records after its last position to one gzip repository
// file in the layout of RepositoryLib (its file name "server_log_first_firstTime_last_lastTime.gz", or
// the compact code in place of "server_log"; one "<Field>value</Field>" line per record). A filter set
// handed to SetFilter (the XML of stubs/EventCollectorLib) is applied when its UseFilter is on: a record
// is written when an including filter of its log matches it and no excluding filter does. Agents, WMI
// and message resources are the native engine's and are not used here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using RepositoryLib;

namespace CollectEngineLib
{
    public class CollectEngine_3Class : ICollectEngine_3
    {
        public CollectSession CreateSession(string serverName, bool useAgents, bool useEventLogApi, bool useWMI)
        {
            return new CollectSession(serverName);
        }
    }

    /// <summary>
    /// The tasks given to one server. AddTask takes a committed task and gives the cookie its result
    /// is asked for by.
    /// </summary>
    public class CollectSession
    {
        readonly string server;
        readonly List<string> tasks = new List<string>();

        internal CollectSession(string server)
        {
            this.server = server;
        }

        public string AddTask(string taskConfig)
        {
            tasks.Add(taskConfig);
            return taskConfig;
        }

        /// <summary>Runs every task; threadName only names the work in the native engine.</summary>
        public void Run(string threadName)
        {
            foreach (string cookie in tasks)
                Store.Results[cookie] = TaskConfigClass.Get(cookie).Collect(server);
        }

        public string GetTaskResult(string cookie)
        {
            return cookie;
        }
    }

    static class Store
    {
        internal static readonly ConcurrentDictionary<string, TaskConfigClass> Tasks = new ConcurrentDictionary<string, TaskConfigClass>();
        internal static readonly ConcurrentDictionary<string, TaskResultClass> Results = new ConcurrentDictionary<string, TaskResultClass>();
    }

    public class TaskConfigClass : ITaskConfig
    {
        string savePath = string.Empty;
        string eventLog = string.Empty;
        string compactName = string.Empty;
        uint lastPosition;
        XElement filter;

        public bool ResolveSIDs { get; set; }
        public bool SeekLastFirstRun { get; set; }
        public int PreferredAPI { get; set; }

        public void SetSavePath(string path) { savePath = path; }
        public void SetEventLog(string log) { eventLog = log; }
        public void SetLastPosition(uint lastRecordNumber, uint eventLogSize) { lastPosition = lastRecordNumber; }
        public void SetFilter(string filter) { this.filter = string.IsNullOrEmpty(filter) ? null : XElement.Parse(filter); }
        public void CollectEventResources(bool collect) { }
        public void ResolveComputerName(bool resolve) { }
        public void UseCompactLogName(string name) { compactName = name; }

        public string Commit()
        {
            string cookie = Guid.NewGuid().ToString("B");
            Store.Tasks[cookie] = this;
            return cookie;
        }

        internal static TaskConfigClass Get(string cookie)
        {
            return Store.Tasks[cookie];
        }

        internal TaskResultClass Collect(string server)
        {
            TaskResultClass result = new TaskResultClass();
            result.eventLog = eventLog;
            if (!IsThisMachine(server))
            {
                result.errorCode = 1722;
                result.errorText = "The RPC server is unavailable.";
                return result;
            }
            result.computerInfo = new TaskComputerInfo();
            foreach (EventLog log in EventLog.GetEventLogs())
                result.logs.Add(new LogInfo(log.Log, log.LogDisplayName, log.Entries.Count));
            if (!EventLog.Exists(eventLog))
            {
                result.errorCode = 2;
                result.errorText = "The event log " + eventLog + " does not exist.";
                return result;
            }
            List<EventLogEntry> entries = new List<EventLogEntry>();
            result.lastEventFound = lastPosition == 0;
            using (EventLog log = new EventLog(eventLog))
            {
                foreach (EventLogEntry entry in log.Entries)
                {
                    if (entry.Index > lastPosition && Keep(entry))
                        entries.Add(entry);
                    else if (entry.Index == lastPosition)
                        result.lastEventFound = true;
                }
            }
            if (entries.Count > 0)
                result.eventFileName = Write(server, entries);
            return result;
        }

        bool Keep(EventLogEntry entry)
        {
            if (filter == null || !(bool)filter.Attribute("UseFilter"))
                return true;
            return filter.Elements("Including").Elements("Filter").Any(f => Matches(f, entry))
                && !filter.Elements("Excluding").Elements("Filter").Any(f => Matches(f, entry));
        }

        /// <summary>
        /// A filter of the record's log (or of every log: "*" or none) matching what its Flags switch on:
        /// 1 DateFrom, 2 DateTo, 4 event IDs ("4624,4625"), 8 types, 16 category, 32 source, 64 user,
        /// 128 computer, 256 insertion strings; source, user, computer and strings are masks with * and ?.
        /// </summary>
        bool Matches(XElement f, EventLogEntry entry)
        {
            uint flags = (uint)f.Attribute("Flags"), time = Repository.TimeToDWORD(entry.TimeGenerated);
            string log = (string)f.Attribute("EventLog");
            string[] strings = entry.ReplacementStrings;
            return (log == string.Empty || log == "*" || string.Equals(log, eventLog, StringComparison.OrdinalIgnoreCase))
                && ((flags & 1) == 0 || time >= (uint)f.Attribute("DateFrom"))
                && ((flags & 2) == 0 || time <= (uint)f.Attribute("DateTo"))
                && ((flags & 4) == 0 || ((string)f.Attribute("EventID")).Split(',').Any(id => id.Trim() == (entry.InstanceId & 0x3FFFFFFF).ToString(CultureInfo.InvariantCulture)))
                && ((flags & 8) == 0 || ((uint)f.Attribute("EventType") & (uint)entry.EntryType) != 0)
                && ((flags & 16) == 0 || (uint)f.Attribute("EventCategory") == entry.CategoryNumber)
                && ((flags & 32) == 0 || Like(entry.Source, (string)f.Attribute("EventSource")))
                && ((flags & 64) == 0 || Like(entry.UserName, (string)f.Attribute("User")))
                && ((flags & 128) == 0 || Like(entry.MachineName, (string)f.Attribute("Computer")))
                && ((flags & 256) == 0 || f.Elements("String").All(s => (uint)s.Attribute("Index") - 1 < strings.Length
                    && Like(strings[(uint)s.Attribute("Index") - 1], s.Value)));
        }

        static bool Like(string value, string mask)
        {
            return Regex.IsMatch(value ?? string.Empty, "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
        }

        string Write(string server, List<EventLogEntry> entries)
        {
            EventLogEntry first = entries[0], last = entries[entries.Count - 1];
            string prefix = string.IsNullOrEmpty(compactName) ? server + "_" + eventLog.Replace(Repository.Blank, Repository.BlankSubstitute) : compactName;
            string name = Repository.CreateEventFileNameBase(prefix, lastPosition, first.TimeGenerated, (uint)last.Index, last.TimeGenerated) + Repository.LogExtension;
            Directory.CreateDirectory(savePath);
            using (Stream file = File.Create(Path.Combine(savePath, name)))
            using (StreamWriter writer = new StreamWriter(new GZipStream(file, CompressionMode.Compress), new UTF8Encoding(false)))
            {
                foreach (EventLogEntry entry in entries)
                    writer.WriteLine(FormatRecord(entry));
            }
            return name;
        }

        static string FormatRecord(EventLogEntry entry)
        {
            StringBuilder line = new StringBuilder();
            string user = entry.UserName ?? string.Empty, domain = string.Empty;
            int slash = user.IndexOf('\\');
            if (slash >= 0)
            {
                domain = user.Substring(0, slash);
                user = user.Substring(slash + 1);
            }
            AddField(line, "RecordNumber", entry.Index);
            AddField(line, "TimeGenerated", Repository.TimeToDWORD(entry.TimeGenerated));
            AddField(line, "TimeWritten", Repository.TimeToDWORD(entry.TimeWritten));
            AddField(line, "EventID", entry.InstanceId & 0x3FFFFFFF);
            AddField(line, "EventType", (int)entry.EntryType);
            AddField(line, "EventCategory", entry.CategoryNumber);
            AddField(line, "EventSource", entry.Source);
            AddField(line, "Computer", entry.MachineName);
            AddField(line, "UserName", user);
            AddField(line, "UserDomain", domain);
            foreach (string s in entry.ReplacementStrings)
                AddField(line, "String", s);
            return line.ToString();
        }

        static void AddField(StringBuilder line, string name, object value)
        {
            string text = WebUtility.HtmlEncode(Convert.ToString(value, CultureInfo.InvariantCulture)).Replace("\r", "&#13;").Replace("\n", "&#10;");
            line.Append('<').Append(name).Append('>').Append(text).Append("</").Append(name).Append('>');
        }

        static bool IsThisMachine(string server)
        {
            return server == "." || string.Equals(server, "localhost", StringComparison.OrdinalIgnoreCase)
                || server == "127.0.0.1" || string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class TaskResultClass : TaskResult, ITaskResult2
    {
        internal bool lastEventFound;
        internal int errorCode;
        internal string errorText = string.Empty;
        internal string eventLog = string.Empty;
        internal string eventFileName = string.Empty;
        internal TaskComputerInfo computerInfo;
        internal readonly List<ILogInfo> logs = new List<ILogInfo>();

        public void Init(string taskResult)
        {
            TaskResultClass result = Store.Results[taskResult];
            lastEventFound = result.lastEventFound;
            errorCode = result.errorCode;
            errorText = result.errorText;
            eventLog = result.eventLog;
            eventFileName = result.eventFileName;
            computerInfo = result.computerInfo;
            logs.AddRange(result.logs);
        }

        public bool LastEventFound { get { return lastEventFound; } }
        public int ErrorCode { get { return errorCode; } }
        public string ErrorText { get { return errorText; } }
        public string Warning { get { return string.Empty; } }
        public string EventLog { get { return eventLog; } }
        public string EventFileName { get { return eventFileName; } }
        public ITaskComputerInfo ComputerInfo { get { return computerInfo; } }
        public object LogInfoList { get { return logs.ToArray(); } }
    }

    public class TaskResult2Class : TaskResultClass
    {
    }

    class LogInfo : ILogInfo
    {
        public LogInfo(string name, string displayName, int records)
        {
            Name = name;
            DisplayName = displayName;
            NumOfRecords = (uint)records;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public bool Enabled { get { return true; } }
        public uint NumOfRecords { get; private set; }
    }

    class TaskComputerInfo : ITaskComputerInfo
    {
        public string Domain { get { return Environment.UserDomainName; } }
        public string FullName { get { return Dns.GetHostName(); } }
        /// <summary>1: a workstation, as the OS reports its product type.</summary>
        public int Type { get { return 1; } }
        public int VersionMajor { get { return Environment.OSVersion.Version.Major; } }
        public int VersionMinor { get { return Environment.OSVersion.Version.Minor; } }
    }

    public class FileCompressClass : FileCompress
    {
        /// <summary>Writes sourceFile gzip-compressed to packedFile, replacing it.</summary>
        public void PackFile(string sourceFile, string packedFile)
        {
            using (Stream input = File.OpenRead(sourceFile))
            using (Stream output = new GZipStream(File.Create(packedFile), CompressionMode.Compress))
                input.CopyTo(output);
        }
    }
}
