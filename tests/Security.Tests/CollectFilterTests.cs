using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using CollectFilterLib;
using CollectFilterLib.Filters;
using RepositoryLib;
using Xunit;

namespace Security.Tests
{
    /// <summary>002's filter dialogs and the repository layouts of RepositoryLib.</summary>
    public class CollectFilterTests
    {
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void DwordTimesAreSecondsSince1970Utc()
        {
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), Repository.DWORDToTime(0));
            DateTime t = new DateTime(2024, 3, 1, 8, 30, 15, DateTimeKind.Utc);
            Assert.Equal(1709281815u, Repository.TimeToDWORD(t));
            Assert.Equal(t, Repository.DWORDToTime(Repository.TimeToDWORD(t)));
            Assert.Equal(Repository.TimeToDWORD(t), Repository.TimeToDWORD(t.ToLocalTime()));
        }

        /// <summary>A repository file, 003's packed import file and 005's small dump.</summary>
        [Theory]
        [InlineData(".gz")]
        [InlineData(".adevt.db.adevt")]
        [InlineData(".rcsd.4.smdp.gz")]
        public void RepositoryFileNameGivesComputerLogRecordsAndUtcTimes(string ending)
        {
            string computer, log;
            uint first, last;
            DateTime start, end;
            Repository.ParseEventFileName(Path.Combine("repo", "PC1", "PC1_Directory_Service_10_20240301080000_15_20240302093000" + ending),
                out computer, out log, out first, out start, out last, out end);
            Assert.Equal("PC1", computer);
            Assert.Equal("Directory Service", log);
            Assert.Equal(10u, first);
            Assert.Equal(15u, last);
            Assert.Equal(new DateTime(2024, 3, 1, 8, 0, 0, DateTimeKind.Utc), start);
            Assert.Equal(DateTimeKind.Utc, end.Kind);
            Assert.Equal("PC1", Repository.GetComputerNameFromLogName("PC1_Directory_Service_10_20240301080000_15_20240302093000.gz"));
        }

        [Theory]
        [InlineData("Security.gz")]
        [InlineData("PC1_Security_1x_20240301080000_15_20240302093000.gz")]
        [InlineData("PC1_Security_10_20241301080000_15_20240302093000.gz")]
        [InlineData("a1b2c3_10_20240301080000_15_20240302093000.gz")]
        public void OtherNamesAreRefused(string name)
        {
            string computer, log;
            uint first, last;
            DateTime start, end;
            Assert.Throws<FormatException>(() => Repository.ParseEventFileName(name, out computer, out log, out first, out start, out last, out end));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(3, true)]
        [InlineData(5, true)]
        [InlineData(6, false)]
        [InlineData(0, false)]
        public void IsDateBetweenIncludesBothEnds(int day, bool inside)
        {
            DateTime from = new DateTime(2024, 3, 1), to = new DateTime(2024, 3, 5);
            Assert.Equal(inside, Repository.IsDateBetween(from.AddDays(day - 1), from, to));
        }

        [Fact]
        public void CollectionResumesAfterTheLastRecordStoredForTheLog()
        {
            var files = new System.Collections.Generic.List<string> {
                "PC1_Security_0_20240301080000_40_20240301090000.gz", "PC1_Security_40_20240301090000_55_20240301100000.gz",
                "PC1_System_0_20240301080000_900_20240301090000.gz", "PC2_Security_0_20240301080000_70_20240301090000.gz", "notes.gz" };
            uint last = 0, size = uint.MaxValue;
            Repository.GetLastStoredEvent("unused", "pc1", "Security", ref last, ref size, false, files);
            Assert.Equal(55u, last);
            Assert.Equal(55u, size);
            last = 0; size = uint.MaxValue;
            Repository.GetLastStoredEvent("unused", "PC1", "Application", ref last, ref size, false, files);
            Assert.Equal(0u, last);
            Assert.Equal(uint.MaxValue, size);
        }

        [Fact]
        public void HousekeepingDeletesFilesEndedBeforeTheLimitAndNamesTheLogsLeft()
        {
            string dir = Run.TempDir();
            foreach (string name in new[] { "PC1_Security_0_20240101080000_5_20240102080000", "PC1_DNS_Server_0_20240101080000_5_20240301080000", "a1b2_0_20240101080000_5_20240102080000" })
                File.WriteAllText(Path.Combine(dir, name + ".gz"), "");
            File.WriteAllText(Path.Combine(dir, "PC1_Security_0_20240101080000_5_20240102080000.description"), "");

            var left = Repository.ManageOldEvents(dir, new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc), true);

            Assert.Equal(new[] { "DNS Server" }, left.ToArray());
            Assert.Equal(new[] { "PC1_DNS_Server_0_20240101080000_5_20240301080000.gz" },
                System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(Directory.GetFiles(dir), Path.GetFileName)));
        }

        [Fact]
        public void RecordWrittenToARepositoryFileIsParsedBack()
        {
            // One line as the collector writes it, with the OS elements the event manager puts
            // before <Computer> (with the closing tags that earlier versions wrote).
            string line = "<RecordNumber>3000000000</RecordNumber><TimeGenerated>1709281815</TimeGenerated><TimeWritten>1709281816</TimeWritten>"
                + "<EventID>4624</EventID><EventType>8</EventType><EventCategory>12544</EventCategory><EventSource>Security-Auditing</EventSource>"
                + "<Version>1</Version><MajorVersion>6</Version><OSType>18</Version><OSDomain>corp</Version><OSFullName>pc1.corp.test</Version>"
                + "<Computer>PC1</Computer><Sid>S-1-5-18</Sid><UserName>alice</UserName><UserDomain>CORP</UserDomain>"
                + "<String>alice</String><String>a &lt;b&gt; &amp; c</String><Level>0</Level><Keywords>Audit Success</Keywords><HKeywords>9007199254740992</HKeywords>";
            string dir = Run.TempDir();
            string path = Path.Combine(dir, "PC1_Security_0_20240301080000_1_20240301083016.gz");
            using (var gz = new GZipStream(File.Create(path), CompressionMode.Compress))
            using (var w = new StreamWriter(gz))
                w.WriteLine(line);

            CompressedFile file = new CompressedFile(path);
            string unpacked = file.BeginUsingWithSharpZipLib();
            Assert.NotEqual(path, unpacked);
            NewEventLogRecord r = NewEventLogRecord.Parse(File.ReadAllLines(unpacked)[0]);
            file.StopUsing();
            Assert.False(File.Exists(unpacked));

            Assert.Equal(-1294967296, r.RecordNumber);
            Assert.Equal(4624u, r.EventID);
            Assert.Equal(NewEventLogRecord.EventTypeList.SuccessAudit, (NewEventLogRecord.EventTypeList)r.EventType);
            Assert.Equal((ushort)12544, r.EventCategory);
            Assert.Equal("PC1", r.Computer);
            Assert.Equal(new[] { "alice", "a <b> & c" }, r.Strings.ToArray());
            Assert.Equal(6u, r.VersionMajor);
            Assert.Equal(18u, r.OSType);
            Assert.Equal("pc1.corp.test", r.LongCompName);
            Assert.Equal(9007199254740992UL, r.HKeywords);
            Assert.Equal(Repository.DWORDToTime(1709281815), r.evtDate);
            r.CreateFullDescription("An account was logged on: %1 (%2) %3");
            Assert.Equal("An account was logged on: alice (a <b> & c) %3", r.FullDescription);
            Assert.Throws<FormatException>(() => NewEventLogRecord.Parse("not a record"));

            // A file that is not gzip hands back its own path.
            File.WriteAllText(path, line);
            Assert.Equal(path, new CompressedFile(path).BeginUsingWithSharpZipLib());
        }

        [Theory]
        [InlineData("4624", true)]
        [InlineData("46a4", false)]
        [InlineData("", false)]
        public void FilterPropSavesOnlyEventIdsThatAreNumbers(string ids, bool saved)
        {
            var filters = new EventCollectorLib.Filters();
            EventCollectorLib.Filter filter = filters.AddIncludingFilter();
            using (var dlg = new FormFilterProp(filter, filters))
            {
                dlg.Show();
                Field<TextBox>(dlg, "TextBox_Filter").Text = "Logons";
                Field<ComboBox>(dlg, "ComboBox_Event_logs").Text = "Security";
                Field<CheckBox>(dlg, "CheckBox_Event_id").Checked = true;
                Field<TextBox>(dlg, "TextBox_Event_id").Text = ids;
                int boxes = 0;
                Run.WithMessageBoxes(() => { Field<Button>(dlg, "Button_OK").PerformClick(); return 0; }, t => boxes++);
                Assert.Equal(saved ? 0 : 1, boxes);
                Assert.Equal(saved ? ids : string.Empty, filter.EventID);
                Assert.Equal(saved ? 4u : 0u, filter.Flags);
            }
        }

        [Fact]
        public void FormFiltersAddsALogThatCommitKeepsInTheFile()
        {
            string file = Path.Combine(Run.TempDir(), "filters.xml");
            var filters = new EventCollectorLib.Filters();
            filters.Init(file);
            using (var form = new FormFilters(filters))
            using (var timer = new Timer { Interval = 100 })
            {
                form.Show();
                // The add-log dialog is answered as soon as it opens.
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                        if (f is FormFiltersAddLog)
                        {
                            Field<ComboBox>(f, "comboBoxLog").Text = "Application";
                            Field<Button>(f, "buttonOk").PerformClick();
                            return;
                        }
                };
                timer.Start();
                Field<Button>(form, "buttonLogAdd").PerformClick();
                timer.Stop();
            }
            filters.Commit();

            var reopened = new EventCollectorLib.Filters();
            reopened.Init(file);
            Assert.Equal(new[] { "Application" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(reopened.EventLogs, l => l.Name)));
        }
    }
}
