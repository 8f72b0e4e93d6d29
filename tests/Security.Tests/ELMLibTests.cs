using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CollectEngineLib;
using ELMLib;
using RepositoryLib;
using sessioninterfaces.ComputerCollectionTypes;
using Xunit;

namespace Security.Tests
{
    public class ELMLibTests
    {
        [Fact]
        public void SavedProfileLoadsBackAndAnUnknownOneGetsTheDefaults()
        {
            string profile = "tests-" + Guid.NewGuid().ToString("N");
            try
            {
                TaskInfo task = TaskInfo.Default;
                task.Profile = profile;
                task.SmtpServer = "127.0.0.1";
                task.SmtpPort = 2525;
                task.SmtpSettings.Emails.Add("admin@example.org");
                task.DailyReportTime = new TimeSpan(6, 30, 0);
                task.SharedObjectList.Add(new DiscoverySharedObject(PlatformCollection.DefaulCollection[3], new ComputerNameSource("SRV1")));
                Rule rule = new Rule { Name = "logons", Type = RuleType.RealTime };
                rule.IncludingFilters.Add(new Filter { EventLog = "Security", Flags = FilterFlags.EventIDIncluding, EventID = { 4624, 4625 } });
                task.RuleCollection.Add(rule);
                task.Save();

                TaskInfo loaded = TaskInfo.Load(profile);
                Assert.Equal(new TimeSpan(6, 30, 0), loaded.DailyReportTime);
                Assert.Equal("admin@example.org", loaded.SmtpSettings.Emails.Single());
                Assert.Equal(2525, loaded.SmtpPort);
                Assert.Equal("SRV1", ((NameSource)loaded.SharedObjectList.Single().Source).Name);
                Filter filter = loaded.RuleCollection.Single().IncludingFilters.Single();
                Assert.Equal(new[] { 4624, 4625 }, filter.EventID);
                Assert.Equal(rule.IncludingFilters[0].GUID, filter.GUID);
                Assert.Equal(Path.Combine(loaded.CommonRepositoryPath, profile), loaded.FullRepositoryPath);

                TaskInfo unknown = TaskInfo.Load(profile + "-none");
                Assert.Equal(profile + "-none", unknown.Profile);
                Assert.Empty(unknown.RuleCollection);
            }
            finally
            {
                Directory.Delete(elm_lib.GetPathToDataFolder(profile), true);
            }
        }

        [Fact]
        public void ClonedRuleMatchesTheOriginalButKeepsItsOwnFilters()
        {
            Rule rule = new Rule { Name = "r", AdminEmails = { "a@example.org" } };
            rule.IncludingFilters.Add(new Filter { EventLog = "*", EventID = { 1 }, InsertionStrings = { new InsertionString(1, "x*") } });
            rule.CustomTemplate.Subject = "#" + CustomAlertTemplateAvalibleWords.COMPUTER_NAME + "#";

            Rule clone = (Rule)rule.Clone();
            Filter copy = clone.IncludingFilters[0];
            Assert.Equal(rule.IncludingFilters[0].GUID, copy.GUID);
            Assert.Equal("x*", copy.InsertionStrings[0].String);
            copy.EventLog = "Security";
            copy.EventID.Add(2);
            copy.InsertionStrings[0].String = "y";
            clone.AdminEmails.Clear();
            clone.CustomTemplate.Subject = "SRV1";

            Assert.Equal("*", rule.IncludingFilters[0].EventLog);
            Assert.Equal(new[] { 1 }, rule.IncludingFilters[0].EventID);
            Assert.Equal("x*", rule.IncludingFilters[0].InsertionStrings[0].String);
            Assert.Single(rule.AdminEmails);
            Assert.Equal("#COMPUTER_NAME#", rule.CustomTemplate.Subject);
        }

        [Fact]
        public void SavedLogCodesNameTheirRepositoryFilesAgain()
        {
            string repository = Run.TempDir();
            LogsInfoManager manager = new LogsInfoManager(repository);
            manager.Load("SRV1");
            manager.GetInfo("SRV1").AddLog("Directory Service", "Directory Service log");
            manager.SaveAll();

            LogsInfoManager again = new LogsInfoManager(repository);
            again.Load("SRV1");
            string code = LogsInfoManager.LogsInfo.GetHashCode("Directory Service");
            Assert.Equal("Directory Service log", again.GetInfo("SRV1").Logs[code].DisplayName);
            string name = again.GetOldFileName(code + "_10_20240101000000_12_20240102000000.gz", "SRV1");
            string computer, log;
            uint first, last;
            DateTime t1, t2;
            Repository.ParseEventFileName(name, out computer, out log, out first, out t1, out last, out t2);
            Assert.Equal("SRV1", computer);
            Assert.Equal("Directory Service", log);
            Assert.Equal(12u, last);
            Assert.Equal(string.Empty, again.GetOldFileName("Lzzz_10_20240101000000_12_20240102000000.gz", "SRV1"));
        }

        [Fact]
        public void CollectorStandInWritesWhatTheRepositoryReadsAndResumesAfterIt()
        {
            Run.UseLocalEventLog();
            string source = "ElmTests" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string logName = "Elm Tests Log";
            EventLog.CreateEventSource(source, logName);
            EventLog.WriteEntry(source, "first", EventLogEntryType.Warning, 4625, 3);
            EventLog.WriteEntry(source, "second <b>", EventLogEntryType.Error, 7, 1);
            string folder = Run.TempDir();
            string code = LogsInfoManager.LogsInfo.GetHashCode(logName);

            TaskResultClass result = Collect(folder, logName, code, 0);
            Assert.Equal(0, result.ErrorCode);
            LogsInfoManager names = new LogsInfoManager(folder);
            names.GetInfo(Environment.MachineName).AddLog(logName, logName);
            string computer, log;
            uint first, last;
            DateTime t1, t2;
            Repository.ParseEventFileName(names.GetOldFileName(result.EventFileName, Environment.MachineName), out computer, out log, out first, out t1, out last, out t2);
            Assert.Equal(logName, log);
            Assert.Equal(0u, first);

            CompressedFile file = new CompressedFile(Path.Combine(folder, result.EventFileName));
            List<NewEventLogRecord> records = File.ReadAllLines(file.BeginUsingWithSharpZipLib()).Select(NewEventLogRecord.Parse).ToList();
            file.StopUsing();
            Assert.Equal(new uint[] { 4625, 7 }, records.Select(r => r.EventID));
            Assert.Equal((uint)EventLogEntryType.Warning, records[0].EventType);
            Assert.Equal(source, records[0].EventSource);
            Assert.Equal("second <b>", records[1].Strings.Single());
            Assert.Equal(last, (uint)records[1].RecordNumber);

            TaskResultClass again = Collect(folder, logName, code, last);
            Assert.True(again.LastEventFound);
            Assert.Equal(string.Empty, again.EventFileName);
        }

        static TaskResultClass Collect(string folder, string logName, string code, uint lastRecord)
        {
            CollectSession session = new CollectEngine_3Class().CreateSession(Environment.MachineName, false, true, false);
            ITaskConfig task = new TaskConfigClass();
            task.SetSavePath(folder);
            task.SetEventLog(logName);
            task.SetLastPosition(lastRecord, 0);
            task.UseCompactLogName(code);
            string cookie = session.AddTask(task.Commit());
            session.Run("tests");
            TaskResultClass result = new TaskResultClass();
            result.Init(session.GetTaskResult(cookie));
            return result;
        }
    }
}
