using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrivaLio;
using PrivaLio.AgentState;
using PrivaLio.EndConfigurationHelpInfo;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls;
using PrivaLio.EventLogWriters;
using Xunit;

namespace Security.Tests
{
    public class PrivaLioRestTests
    {
        [Fact]
        public void AgentStateRoundTripsThroughItsXmlFile()
        {
            string file = Path.Combine(Run.TempDir(), "state", "agent.xml");
            var state = new USBBlockerState();
            state.Installed = true;
            state.Configuration.UseBWLists = true;
            state.Configuration.BlackDevices.Add(new BWDevice("USB", BWDevParam.VendorID, "VID_0781", "stick"));

            Assert.True(new StateManager<USBBlockerState>(state).Save(file));
            USBBlockerState read = new StateManager<USBBlockerState>(null).ReadState(file);

            Assert.True(read.Installed);
            BWDevice device = read.Configuration.BlackDevices.Single();
            Assert.Equal("VID_0781", device.VendorID);
            Assert.Equal("", device.DeviceID);
            Assert.Equal(PrivaLio.UB.DeviceTypes.UB_INTELLIGENT_ALL_UNITS, read.Configuration.BlockDevClasses);
        }

        [Fact]
        public void AgentStateReadGivesNothingForAMissingOrBrokenFile()
        {
            string dir = Run.TempDir();
            string broken = Path.Combine(dir, "broken.xml");
            File.WriteAllText(broken, "<USBBlockerState><Installed>");
            var manager = new StateManager<PowerSavingState>(new PowerSavingState());

            Assert.Null(manager.ReadState(Path.Combine(dir, "none.xml")));
            Assert.Null(manager.ReadState(broken));
        }

        [Fact]
        public void AgentStateKeepsWhatItHeldWhenAReadFails()
        {
            string broken = Path.Combine(Run.TempDir(), "broken.xml");
            File.WriteAllText(broken, "<PowerSavingState><");
            var held = new PowerSavingState();
            var manager = new StateManager<PowerSavingState>(held);

            manager.ReadState(broken);
            Assert.Same(held, manager.state);
        }

        [Fact]
        public void PaginatedListSwapsFullPagesToDiskAndReadsThemBack()
        {
            var list = new PaginatedList(3);
            for (int i = 0; i < 10; i++)
                list.Add("item" + i);

            Assert.Equal(10, list.Count);
            Assert.Equal("item7", list[7]);
            Assert.Equal("item1", list[1]);
            Assert.Equal(Enumerable.Range(0, 10).Select(i => "item" + i), list.Cast<string>());
            list.RemoveAt(4);
            Assert.Equal(9, list.Count);
            Assert.Equal("item5", list[4]);
        }

        [Fact]
        public void PaginatedListIsEmptyAfterClear()
        {
            var list = new PaginatedList(3);
            for (int i = 0; i < 10; i++)
                list.Add("item" + i);

            list.Clear();
            Assert.Equal(0, list.Count);
        }

        [Fact]
        public void AdevtRecordsGoToTheNewestFileAndNumberingGoesOn()
        {
            string dir = Run.TempDir();
            var files = new List<string> { Path.Combine(dir, "a", "1.adevt"), Path.Combine(dir, "a", "2.adevt") };
            var manager = new AdevtManager(files) { eventSource = "Tests" };
            Assert.True(manager.SaveEvent(new AdevtEvent(EventLogEntryType.Warning, 4720, 2, "user1", "DOM"), 10000));
            Assert.True(manager.SaveEvent(new AdevtEvent(EventLogEntryType.Information, 4722, 2, "user2"), 10000));

            string text = File.ReadAllText(files[0]);
            Assert.Contains("id" + AdevtEvent.DUMP_DELIM_FIELDNAME + "4720" + AdevtEvent.DUMP_DELIM_FIELD, text);
            Assert.Contains("tp" + AdevtEvent.DUMP_DELIM_FIELDNAME + "2" + AdevtEvent.DUMP_DELIM_FIELD, text);
            Assert.Contains("src" + AdevtEvent.DUMP_DELIM_FIELDNAME + "Tests" + AdevtEvent.DUMP_DELIM_FIELD, text);
            Assert.Contains("ins2" + AdevtEvent.DUMP_DELIM_FIELDNAME + "DOM" + AdevtEvent.DUMP_DELIM_FIELD, text);
            Assert.Contains("rn" + AdevtEvent.DUMP_DELIM_FIELDNAME + "00000002", text);

            // A new manager on the same files (a restart) goes on from the last record number.
            var restarted = new AdevtManager(files);
            Assert.Equal(2, restarted.rnLast);
        }

        [Fact]
        public void AdevtFullFileSwitchesToTheNextFileOfTheRing()
        {
            string dir = Run.TempDir();
            var files = new List<string> { Path.Combine(dir, "1.adevt"), Path.Combine(dir, "2.adevt") };
            var manager = new AdevtManager(files);
            manager.SaveEvent(new AdevtEvent(EventLogEntryType.Error, 1, 0, "first"), 10);
            manager.SaveEvent(new AdevtEvent(EventLogEntryType.Error, 2, 0, "second"), 10);

            Assert.Contains("first", File.ReadAllText(files[0]));
            Assert.DoesNotContain("second", File.ReadAllText(files[0]));
            Assert.Contains("second", File.ReadAllText(files[1]));
        }

        [Fact]
        public void ScomAuditEventIsWrittenWithItsFieldsInOrder()
        {
            Run.UseLocalEventLog();
            string code = "SecTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var info = new EllaVanEventLogAuditInfo { ManagedObject = "mo", WhoChanged = "DOM\\admin", ObjectType = "user",
                ObjectPath = "CN=u", WhereDetected = "dc1", WhereChanged = "dc2", InternalObjectName = "u" };
            info.Details.Add("detail");

            new SCOMEventWriter().WriteEvent(info, EventLogEntryType.Warning, EllaVanEventCategory.GeneralCategory, code);

            EventLogEntry e = ReadEntry(code);
            Assert.Equal(EventLogEntryType.Warning, e.EntryType);
            string[] s = e.ReplacementStrings;
            Assert.Equal(12, s.Length);
            Assert.Equal("mo", s[0]);
            Assert.Equal(new[] { "DOM\\admin", "user", "CN=u", "dc1", "dc2", "u", "detail" }, s.Skip(5));
        }

        [Fact]
        public void ScomGeneralEventsCarryTheErrorFieldsOnlyForErrorsAndWarnings()
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Run.TempDir());
            string code = "SecTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var info = new GeneralCategoryEventInfo("mo", "DOM\\svc") { ErrorLocation = "here", ErrorMessageText = "broken" };

            new SCOMEventWriter().WriteEvent(GeneralEventType.evError, info, code);
            EventLogEntry error = ReadEntry(code);
            Assert.Equal(EventLogEntryType.Error, error.EntryType);
            Assert.Equal(new[] { "mo", Environment.MachineName, "DOM\\svc", "here", "broken" }, error.ReplacementStrings);

            string code2 = code + "b";
            new SCOMEventWriter().WriteEvent(GeneralEventType.evStopWarning, info, code2);
            EventLogEntry stop = ReadEntry(code2);
            Assert.Equal(EventLogEntryType.Warning, stop.EntryType);
            Assert.Equal(3, stop.ReplacementStrings.Length);
        }

        private static EventLogEntry ReadEntry(string source)
        {
            using (var log = new EventLog("Application"))
                return log.Entries.Cast<EventLogEntry>().Single(x => x.Source == source);
        }

        [Fact]
        public void EndConfigurationPanelGrowsByAFoldedOutPictureAndMovesWhatIsBelow()
        {
            var resources = new DialogResources { PlatformName = "AD", SampleChanges = "a user", ManagedObjectType = "domain",
                FirstEmail = new Bitmap(40, 30), RunButton = new Bitmap(40, 50) };
            Type type = typeof(InfoDialog).Assembly.GetType("PrivaLio.EndConfigurationHelpInfo.Forms.Controls.EnterpriseAutomaticallyRun");
            using (var panel = (Control)Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { resources }, null))
            {
                EndConfigurationHidePicture first = panel.Controls.OfType<EndConfigurationHidePicture>().Single(p => p.Image == resources.FirstEmail);
                Control step2 = panel.Controls["endConfigurationStep2"];
                int height = panel.Height, top = step2.Top;

                ClickLink(first);
                Assert.Equal(PictureStatus.Show, first.PictureStatus);
                Assert.Equal(height + 30, panel.Height);
                Assert.Equal(top + 30, step2.Top);

                ClickLink(first);
                Assert.Equal(height, panel.Height);
                Assert.Equal(top, step2.Top);
            }
        }

        private static void ClickLink(EndConfigurationHidePicture picture)
        {
            LinkLabel link = picture.Controls.OfType<LinkLabel>().Single();
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(null) });
        }

        [Fact]
        public void UpgradeDatabaseTellsTheCallerThatItFailed()
        {
            string script = Path.Combine(Run.TempDir(), "missing.sql");
            Assert.ThrowsAny<Exception>(() => DatabaseManager.UpgradeDatabase("127.0.0.1,1", "Reports", false, "sa", "pw", script));
        }
    }
}
