using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using ELMLib;
using EventManager;
using RepositoryLib;
using Xunit;

namespace Security.Tests
{
    [Collection("WinForms")]
    public class EventManagerTests
    {
        /// <summary>
        /// The collection run from the collector on (Program's run stops earlier, at ReportJob's
        /// exceptions file, whose name is hidden): this machine's Application log through the
        /// collector, an event-log rule and a real-time rule on one event ID, the repository repacked
        /// to the matching event, and its alert mailed to the SMTP server on 127.0.0.1:2525.
        /// </summary>
        [Fact]
        public void CollectionRunKeepsTheMatchingEventAndMailsItsAlert()
        {
            Run.UseLocalEventLog();
            int id = new Random().Next(20000, 30000);
            EventLog.WriteEntry("EventManagerTests", "disk full", EventLogEntryType.Error, id);
            EventLog.WriteEntry("EventManagerTests", "all well", EventLogEntryType.Information, id + 1);
            TaskInfo task = NewTask();
            task.RuleCollection.Add(NewRule(RuleType.EventLogAlert, "Application", id));
            task.RuleCollection.Add(NewRule(RuleType.RealTime, "Application", id));
            string server = Environment.MachineName;

            string filtersFile = Path.Combine(Run.TempDir(), "filters.xml");
            var filters = new EventCollectorLib.Filters();
            filters.Init(filtersFile);
            new FilterConverter(false, new List<string> { server }, task).Convert_RuleFilters_To_Native(task.RuleCollection, filters);
            var logs = new LogsInfoManager(task.FullRepositoryPath);
            logs.GetInfo(server).AddLog("Application", "Application");
            var collector = new EventCollectorEx(task.FullRepositoryPath);
            collector.AddServer(server, false, filters);
            CollectReportEx report = collector.Collect().Find(r => r.m_strEventLog == "Application");
            Assert.Equal(0, report.m_iErrorCode);

            string file = Path.Combine(task.FullRepositoryPath, report.m_strServer, report.m_strEventFileName);
            Assert.Equal(new[] { id }, EventIds(file));
            string name = logs.GetOldFileName(report.m_strEventFileName, report.m_strServer);
            string computer, log; uint first, last; DateTime t1, t2;
            Repository.ParseEventFileName(name, out computer, out log, out first, out t1, out last, out t2);
            // The previous run's alert time lies before the events, so they are new for the real-time rule.
            LastTimeAlertKeeper.Save(new Dictionary<string, DateTime> { { computer, DateTime.UtcNow.AddHours(-1) } },
                new Dictionary<string, DateTime>(), elm_lib.GetPathToDataFolder(task.Profile));
            string statistics = Path.Combine(elm_lib.GetELMWorkingDir(), "\\ELMStatistic.xml");
            int alertsBefore = new EventsStatistic(statistics).GetTotalAlertsCount();
            CMailer.sendMailErrors.Clear();

            Process(file, name, task, report.m_osInfo);

            Assert.Equal(new[] { id }, EventIds(file));
            Assert.Empty(CMailer.sendMailErrors);
            Assert.Equal(alertsBefore + 1, new EventsStatistic(statistics).GetTotalAlertsCount());
        }

        /// <summary>A filter set as 002's FormFilters edits it: one including and one excluding filter.</summary>
        [Fact]
        public void CollectorKeepsWhatAnIncludingFilterAndNoExcludingFilterMatches()
        {
            Run.UseLocalEventLog();
            int id = new Random().Next(30000, 40000);
            EventLog.WriteEntry("EventManagerTests", "kept", EventLogEntryType.Warning, id);
            EventLog.WriteEntry("NoisyTests", "excluded", EventLogEntryType.Warning, id);
            EventLog.WriteEntry("EventManagerTests", "not included", EventLogEntryType.Warning, id + 1);
            var filters = new EventCollectorLib.Filters();
            filters.Init(Path.Combine(Run.TempDir(), "filters.xml"));
            filters.UseFilter = true;
            filters.AddLog().Name = "Application";
            EventCollectorLib.Filter include = filters.AddIncludingFilter();
            include.EventLog = "Application";
            include.EventID = id.ToString();
            include.Flags = 4 | 8;
            include.EventType = 2;
            EventCollectorLib.Filter exclude = filters.AddExcludingFilter();
            exclude.EventLog = "*";
            exclude.EventSource = "noisy*";
            exclude.Flags = 32;
            string repository = Run.TempDir();
            var logs = new LogsInfoManager(repository);
            logs.GetInfo(Environment.MachineName).AddLog("Application", "Application");
            var collector = new EventCollectorEx(repository);
            collector.AddServer(Environment.MachineName, false, filters);
            CollectReportEx report = collector.Collect().Find(r => r.m_strEventLog == "Application");

            Assert.Equal(new[] { "EventManagerTests" }, Sources(Path.Combine(repository, report.m_strServer, report.m_strEventFileName)));
        }

        [Theory]
        [InlineData("Application", true)]
        [InlineData("*", true)]
        [InlineData("System", false)]
        public void RuleKeepsTheEventsOfItsLogOnly(string filterLog, bool kept)
        {
            TaskInfo task = NewTask();
            task.RuleCollection.Add(NewRule(RuleType.EventLogAlert, filterLog, 7));
            string file = RepositoryFile(task, "Application", Line(1, 7, "Disk"), Line(2, 8, "Disk"));
            Process(file, Path.GetFileName(file), task, new OSInfo());
            Assert.Equal(kept ? new[] { 7 } : new int[0], EventIds(file));
        }

        [Fact]
        public void ExcludingFilterKeepsItsEventOutOfTheRepository()
        {
            TaskInfo task = NewTask();
            Rule rule = NewRule(RuleType.EventLogAlert, "Application", 7);
            Filter exclude = NewFilter("Application", 7);
            exclude.Flags |= FilterFlags.SourceIncluding;
            exclude.Source = "Noisy*";
            rule.ExcludingFilters.Add(exclude);
            task.RuleCollection.Add(rule);
            string file = RepositoryFile(task, "Application", Line(1, 7, "NoisyApp"), Line(2, 7, "Disk"));
            Process(file, Path.GetFileName(file), task, new OSInfo());
            Assert.Equal(new[] { "Disk" }, Sources(file));
        }

        [Fact]
        public void RealTimeAlertsLeaveTheRulesSubjectTemplateForLaterAlerts()
        {
            TaskInfo task = NewTask();
            Rule rule = NewRule(RuleType.RealTime, "Application", 7);
            task.RuleCollection.Add(rule);
            string file = RepositoryFile(task, "Application", Line(1, 7, "Disk"), Line(2, 7, "Disk"));
            LastTimeAlertKeeper.Save(new Dictionary<string, DateTime> { { "SRV1", DateTime.UtcNow.AddHours(-1) } },
                new Dictionary<string, DateTime>(), elm_lib.GetPathToDataFolder(task.Profile));
            Process(file, Path.GetFileName(file), task, new OSInfo());
            Assert.Equal("Alert #EVENT_ID# on #COMPUTER_NAME#", rule.CustomTemplate.Subject);
        }

        [Fact]
        public void EvtExportWritesTheRecordsOfTheDateRange()
        {
            TaskInfo task = NewTask();
            string file = RepositoryFile(task, "Application", Line(1, 7, "Disk"), Line(2, 8, "Disk"));
            string evt = Path.Combine(Run.TempDir(), "report.evt");
            var writer = new FormEventViewer.EvtFile(evt, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(1));
            foreach (string line in ReadLines(file))
                writer.AddLogRecord(line);
            writer.Close();

            using (var r = new BinaryReader(File.OpenRead(evt)))
            {
                uint[] header = new uint[12];
                for (int i = 0; i < 12; i++)
                    header[i] = r.ReadUInt32();
                Assert.Equal(0x654C664Cu, header[1]);
                Assert.Equal(3u, header[6]);
                // Each record starts and ends with its length; its event ID follows four fields.
                for (int n = 0; n < 2; n++)
                {
                    long start = r.BaseStream.Position;
                    uint length = r.ReadUInt32();
                    r.BaseStream.Position = start + 20;
                    Assert.Equal(7u + (uint)n, r.ReadUInt32());
                    r.BaseStream.Position = start + length - 4;
                    Assert.Equal(length, r.ReadUInt32());
                }
                Assert.Equal(header[5], (uint)r.BaseStream.Position);
                Assert.Equal(0x28u, r.ReadUInt32());
            }
        }

        [Fact]
        public void FilterConverterGivesTheCollectorTheRulesLogsAndEventIds()
        {
            TaskInfo task = NewTask();
            task.RuleCollection.Add(NewRule(RuleType.EventLogAlert, "Application", 7));
            Rule always = NewRule(RuleType.Always, "System", 6005);
            always.IncludingFilters[0].EventID.Add(6006);
            task.RuleCollection.Add(always);
            Rule off = NewRule(RuleType.RealTime, "Security", 4625);
            off.Enabled = false;
            task.RuleCollection.Add(off);
            var filters = new EventCollectorLib.Filters();
            filters.Init(Path.Combine(Run.TempDir(), "filters.xml"));

            new FilterConverter(true, new List<string> { "SRV1", "SRV2" }, task).Convert_RuleFilters_To_Native(task.RuleCollection, filters);

            var logs = new List<string>();
            foreach (EventCollectorLib.EventLog l in filters.EventLogs)
                logs.Add(l.Name);
            Assert.Equal(new[] { "Application", "System" }, logs);
            var found = new List<string>();
            foreach (EventCollectorLib.Filter f in filters.IncludingFilters)
                found.Add(f.EventLog + ":" + f.EventID + ":" + f.Description.Split(':')[1] + ":" + (f.DateFrom != 0));
            Assert.Equal(new[] { "Application:7:SRV1:False", "Application:7:SRV2:False", "System:6005,6006:SRV1:True", "System:6005,6006:SRV2:True" }, found);
            Assert.True(filters.UseFilter);
        }

        [Fact]
        public void FilterConverterGivesTheCollectorAUserAtDomainAsDomainBackslashUser()
        {
            TaskInfo task = NewTask();
            Rule rule = NewRule(RuleType.EventLogAlert, "Security", 4624);
            rule.IncludingFilters[0].Flags |= FilterFlags.UserIncluding;
            rule.IncludingFilters[0].User = "alice@CORP";
            task.RuleCollection.Add(rule);
            var filters = new EventCollectorLib.Filters();
            filters.Init(Path.Combine(Run.TempDir(), "filters.xml"));

            new FilterConverter(true, new List<string> { "SRV1" }, task).Convert_RuleFilters_To_Native(task.RuleCollection, filters);

            var users = new List<string>();
            foreach (EventCollectorLib.Filter f in filters.IncludingFilters)
                users.Add(f.User);
            Assert.Equal(new[] { @"CORP\alice" }, users);
        }

        /// <summary>Main's lookup of its task when several profiles have one: the task whose parameters are this process's arguments.</summary>
        [Fact]
        public void ScheduledRunFindsTheTaskThatStartedItAmongSeveral()
        {
            Environment.SetEnvironmentVariable("MSTASK_TASKS_DIR", Run.TempDir());
            string[] args = Environment.GetCommandLineArgs();
            foreach (string profile in new[] { "A", "B" })
            {
                PrivaLio.TaskScheduler.Task task = new PrivaLio.TaskScheduler.ScheduledTasks().CreateTask(profile + "_Event Log Manager_Task");
                task.Parameters = profile == "A" ? string.Join(" ", args, 1, args.Length - 1) : "-profile=B";
                task.Save();
            }
            string name = null;
            List<string> profiles;
            Assert.True(EllaVan.ChangeReporterProviderLib.Shared_Methods.GetShedTaskRealName(false, new SheduleTaskNames(), string.Empty, ref name, out profiles, false));
            Assert.Equal("A_Event Log Manager_Task", name);
        }

        [Fact]
        public void CmdLineParserTakesTheProfileSwitch()
        {
            TaskInfo task = NewTask();
            Assert.True(CmdLineParser.ParseParams(new[] { "/run", "-profile=\"Branch%20office\"" }, task));
            Assert.Equal("Branch%20office", task.Profile);
            Assert.True(CmdLineParser.ParseParams("-x -profile=Main", task));
            Assert.Equal("Main", task.Profile);
            Assert.False(CmdLineParser.ParseParams(new[] { "-profile=" }, task));
            Assert.False(CmdLineParser.ParseParams(new string[0], task));
            Assert.Equal("Main", task.Profile);
        }

        static TaskInfo NewTask()
        {
            TaskInfo task = TaskInfo.Default;
            task.Profile = "T" + Guid.NewGuid().ToString("N");
            task.CommonRepositoryPath = Run.TempDir();
            task.SmtpServer = "127.0.0.1";
            task.SmtpPort = 2525;
            task.SmtpSettings.From = "manager@example.test";
            task.SmtpSettings.Emails.Add("admin@example.test");
            return task;
        }

        static Filter NewFilter(string log, int id)
        {
            var filter = new Filter { EventLog = log, Flags = FilterFlags.EventIDIncluding, SaveToRepository = true };
            filter.EventID.Add(id);
            return filter;
        }

        static Rule NewRule(RuleType type, string log, int id)
        {
            var rule = new Rule { Name = type + " rule", Type = type };
            rule.CustomTemplate.Subject = "Alert #EVENT_ID# on #COMPUTER_NAME#";
            rule.IncludingFilters.Add(NewFilter(log, id));
            return rule;
        }

        static string Line(int record, int id, string source)
        {
            uint now = Repository.TimeToDWORD(DateTime.UtcNow);
            return "<RecordNumber>" + record + "</RecordNumber><TimeGenerated>" + now + "</TimeGenerated><TimeWritten>" + now
                + "</TimeWritten><EventID>" + id + "</EventID><EventType>1</EventType><EventCategory>0</EventCategory><EventSource>"
                + source + "</EventSource><Computer>SRV1</Computer><String>x</String>";
        }

        /// <summary>A collected repository file of SRV1 holding the lines; gives its path.</summary>
        static string RepositoryFile(TaskInfo task, string log, params string[] lines)
        {
            string folder = Path.Combine(task.FullRepositoryPath, "SRV1");
            Directory.CreateDirectory(folder);
            string stamp = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            string file = Path.Combine(folder, "SRV1_" + log + "_0_" + stamp + "_" + lines.Length + "_" + stamp + ".gz");
            using (var writer = new StreamWriter(new GZipStream(File.Create(file), CompressionMode.Compress)))
                foreach (string line in lines)
                    writer.WriteLine(line);
            return file;
        }

        /// <summary>EventLogFileProcessor.ProcessLogFile, as ReportJob runs it for a collected file.</summary>
        static void Process(string file, string name, TaskInfo task, OSInfo os)
        {
            Type type = typeof(CMailer).Assembly.GetType("EventLogFileProcessor");
            object processor = Activator.CreateInstance(type, new object[] { file, name, task, string.Empty, os });
            try
            {
                type.GetMethod("ProcessLogFile").Invoke(processor, null);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        static List<string> ReadLines(string file)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(new GZipStream(File.OpenRead(file), CompressionMode.Decompress)))
                for (string line; (line = reader.ReadLine()) != null;)
                    lines.Add(line);
            return lines;
        }

        static List<int> EventIds(string file)
        {
            return ReadLines(file).ConvertAll(l => (int)NewEventLogRecord.Parse(l).EventID);
        }

        static List<string> Sources(string file)
        {
            return ReadLines(file).ConvertAll(l => NewEventLogRecord.Parse(l).EventSource);
        }

        /// <summary>ElmDataBaseImporter's row for a Security record with the audit-success or audit-failure keyword bit.</summary>
        [Theory]
        [InlineData(0x20000000000000UL, "Audit Success")]
        [InlineData(0x10000000000000UL, "Audit Failure")]
        public void DatabaseImportLabelsAuditKeywordsAsTheirBitSays(ulong keywords, string label)
        {
            var table = new System.Data.DataTable();
            foreach (string column in new[] { "OpCode", "Keywords", "Level", "ActivityID", "RelatedActivityID", "Qualifiers", "VersionID", "Computer" })
                table.Columns.Add(column);
            System.Data.DataRow row = table.NewRow();
            NewEventLogRecord record = NewEventLogRecord.Parse(Line(1, 4624, "Security") + "<Keywords>Classic</Keywords><HKeywords>" + keywords + "</HKeywords>");
            typeof(ElmDataBaseImporter).GetMethod("FillAdvancedRows", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new ElmDataBaseImporter(), new object[] { row, record });
            Assert.Equal("Classic " + label, row["Keywords"]);
        }

        /// <summary>
        /// DBImporter's choice of repository files for a date range, on a repository of files only (the
        /// database lookups of the stored dates fail and are caught): a file that spans the start is taken.
        /// </summary>
        [Fact]
        public void DatabaseImportTakesTheFileThatSpansTheStartDate()
        {
            TaskInfo task = NewTask();
            DateTime from = DateTime.UtcNow.Date.AddDays(-2);
            string folder = Path.Combine(task.FullRepositoryPath, "SRV1");
            Directory.CreateDirectory(folder);
            var expected = new List<string>();
            foreach (int hour in new[] { -3, 2 })
            {
                string file = Path.Combine(folder, "SRV1_Application_" + (hour + 3) + "_" + from.AddHours(hour).ToString("yyyyMMddHHmmss")
                    + "_" + (hour + 9) + "_" + from.AddHours(hour + 6).ToString("yyyyMMddHHmmss") + ".gz");
                File.WriteAllText(file, string.Empty);
                expected.Add(file);
            }
            using (var importer = new DBImporter(new List<TaskInfo> { task }, string.Empty))
            {
                Type type = typeof(DBImporter);
                type.GetField("_dateFrom", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(importer, from);
                type.GetField("_dateTo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(importer, from.AddDays(1));
                type.GetField("_importer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(importer, new ElmDataBaseImporter());
                var paths = (List<string>)type.GetMethod("GetLogPaths", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(importer, null);
                paths.Sort(StringComparer.Ordinal);
                expected.Sort(StringComparer.Ordinal);
                Assert.Equal(expected, paths);
            }
        }
    }
}
