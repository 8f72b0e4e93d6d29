using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DSM;
using PrivaLio;
using Xunit;

namespace Security.Tests
{
    /// <summary>004 DSM, the disk-space monitor, as the free edition (no licence stored).</summary>
    public class DsmTests
    {
        static CTaskInfo NewProfile()
        {
            var ti = new CTaskInfo(false) { ProfilePath = Run.TempDir(), ProfileName = "servers" };
            ti.strSmtpServer = "127.0.0.1";
            ti.strSmtpUser = "dsm@example.test";
            return ti;
        }

        /// <summary>
        /// Opens the settings form for the profile on its own thread, lets the test change its boxes, clicks Save and
        /// closes each box that then opens, handing on its text; false when Save did not return within a minute.
        /// </summary>
        static bool SaveInTheSettingsForm(CTaskInfo ti, Action<Form> edit, Action<string> seen)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new TaskSettingsForm(ti))
                    {
                        form.Show();
                        edit(form);
                        Run.WithMessageBoxes(() => { ((Button)form.Controls.Find("ctrlSave", true)[0]).PerformClick(); return 0; }, seen);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            bool done = thread.Join(60000);
            Assert.Null(error);
            return done;
        }

        [Fact]
        public void SavingSkipsAServerRowWithNoName()
        {
            CTaskInfo ti = NewProfile();
            ti.bTaskScheduled = false;
            ti.ServerList.Add("", 10);
            ti.ServerList.Add("srv1", 10);
            Assert.True(SaveInTheSettingsForm(ti, form => { }, t => { }));
            Assert.Equal(new object[] { "srv1" }, ti.ServerList.Keys.Cast<object>().ToArray());
        }

        [Fact]
        public void SavingWithScheduledCheckingOffAndNoPortAsksForThePort()
        {
            CTaskInfo ti = NewProfile();
            ti.bTaskScheduled = false;
            ti.ServerList.Add("srv1", 10);
            string shown = null;
            Assert.True(SaveInTheSettingsForm(ti, form => form.Controls.Find("ctrlSmtpPort", true)[0].Text = "", t => shown = t));
            Assert.Equal("Enter the SMTP server and port.", shown);
        }

        [Fact]
        public void ProfileIsReadBackFromTheScheduledTaskCommandLine()
        {
            CTaskInfo ti = NewProfile();
            ti.ServerList.Add("srv1", 10);
            ti.ServerList.Add(@"srv2\d:\data", 25);
            ti.nSmtpPort = 2525;
            ti.lstAdminAddrs.Add("admin@example.test");
            ti.strSmtpPass = "smtp-secret";
            string error;
            Assert.True(CTaskInfo.SaveToProfile(ti, out error));
            Assert.DoesNotContain("smtp-secret", System.IO.File.ReadAllText(System.IO.Path.Combine(ti.ProfilePath, "servers.xml")));

            CTaskInfo loaded = new CTaskInfo(false);
            Assert.True(ReportSettingsParser.TryLoadProfile(ReportSettingsParser.GetProfileFile(ti), ref loaded));
            Assert.Equal("servers", loaded.ProfileName);
            Assert.Equal("10", loaded.ServerList["srv1"]);
            Assert.Equal("25", loaded.ServerList[@"srv2\d:\data"]);
            Assert.Equal(2525, loaded.nSmtpPort);
            Assert.Equal("dsm@example.test", loaded.strSmtpUser);
            Assert.Equal("smtp-secret", loaded.strSmtpPass);
            Assert.Equal(new object[] { "admin@example.test" }, loaded.lstAdminAddrs.ToArray());
        }

        [Fact]
        public void ArgumentsSetTheTaskAndFullVersionOnesAreIgnored()
        {
            CTaskInfo ti = NewProfile();
            string[] args = { "-ServerList=srv1,10;a%2Cb,20", "-SmtpServer=mail.test", "-SmtpPort=25", "-NotifyAddress=a@x.test;b@x.test",
                              "-Statistics=false", "-FullReport=true", "-ReportAddress=r@x.test" };
            Assert.True(ReportSettingsParser.ApplyArguments(args, ti));
            Assert.Equal(10, ti.ServerList["srv1"]);
            Assert.Equal(20, ti.ServerList["a,b"]);
            Assert.Equal("mail.test", ti.strSmtpServer);
            Assert.Equal(25, ti.nSmtpPort);
            Assert.Equal(new object[] { "a@x.test", "b@x.test" }, ti.lstAdminAddrs.ToArray());
            Assert.True(ti.bPercent);
            Assert.False(ti.bFullReport);
            Assert.Empty(ti.lstFullReportAddrs);

            // A bad server entry empties the list; the first bad argument stops the rest.
            Assert.True(ReportSettingsParser.ApplyArguments(new[] { "-ServerList=srv1" }, ti));
            Assert.Empty(ti.ServerList);
            Assert.False(ReportSettingsParser.ApplyArguments(new[] { "-SmtpUser=u@x.test", "SmtpPort=26", "-SmtpServer=other" }, ti));
            Assert.Equal("u@x.test", ti.strSmtpUser);
            Assert.Equal("mail.test", ti.strSmtpServer);
            Assert.False(ReportSettingsParser.ApplyArguments(new[] { "-SmtpPort" }, ti));
            Assert.False(ReportSettingsParser.ApplyArguments(new[] { "-Colour=red" }, ti));
        }

        [Fact]
        public void DiskIsAlarmedBelowItsServersThresholdInPercentOnly()
        {
            CTaskInfo ti = NewProfile();
            ti.ServerList.Add(@"srv1\d:\data", "10");
            var disks = new Dictionary<string, MemoryUsage>
            {
                { "c:", new MemoryUsage(999, 10000) },   // 9.99 % free
                { "d:", new MemoryUsage(1000, 10000) },  // 10 % free
                { "e:", new MemoryUsage(5000, 10000) },
            };
            var shares = new ServerShares(@"srv1\d:\data", disks, ti);
            Assert.Equal("srv1", shares.nd);
            Assert.True(shares.ContainsDisk("c:"));
            Assert.False(shares.ContainsDisk("d:"));
            Assert.False(shares.ContainsDisk("e:"));

            // The free edition has no absolute (megabyte) threshold: 999 bytes free stay 9 %.
            ti.bPercent = false;
            Assert.True(new ServerShares(@"srv1\d:\data", disks, ti).ContainsDisk("c:"));
        }

        [Fact]
        public void ReportNamesTheServersTheFreeEditionLeftOut()
        {
            CTaskInfo ti = NewProfile();
            var scanner = new ShareScanner(ti);
            var disks = new Dictionary<string, MemoryUsage> { { "c:", new MemoryUsage(1, 100) } };
            scanner.servers.Add(new ServerShares("srv1", disks, ti));
            scanner.diskSpaces.Add(@"srv1\c:", disks["c:"]);
            scanner.GetErrors().Add(new ShareScanner.ScanError("no answer", "srv2"));
            scanner.serverTable.Add("srv11", 10);

            string report = new CommandRunner(ti).DocumentToString(scanner, true, true);
            Assert.Contains("srv11", report);
        }

        [Fact]
        public void ScheduledRunScansAndMailsTheAdministrators()
        {
            Run.UseLocalEventLog();
            CTaskInfo ti = NewProfile();
            ti.ServerList.Add("localhost", 10);
            ti.nSmtpPort = Run.FreePort();
            string admin = "admin-" + Guid.NewGuid().ToString("N") + "@example.test";
            ti.lstAdminAddrs.Add(admin);
            string error;
            Assert.True(CTaskInfo.SaveToProfile(ti, out error));
            Program.License = new LicenseHelper(Program.ProductRegistryKey, "DSM", new string[0], true, Program.IsFullVersion);

            // As the scheduler passes the task's command line: split at the space.
            new CommandRunner().Run(ReportSettingsParser.GetProfileFile(ti).Split(new[] { ' ' }, 2));

            // Nothing listens on the profile's SMTP port, so the notice of the failed mail names the address.
            using (var log = new EventLog("Application"))
                Assert.Contains(log.Entries.Cast<EventLogEntry>(), e => e.Message.StartsWith("Could not send the notification to " + admin));
        }

        /// <summary>The full edition, as the product reads it from its registry key at the start.</summary>
        [Fact]
        public void ThresholdTypedIntoTheListShowsInItsColumnInTheFullEdition()
        {
            string productKey = Program.ProductRegistryKey, testKey = "SecurityTests_" + Guid.NewGuid().ToString("N");
            try
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan\" + testKey))
                    key.SetValue("FullVersion", 1);
                Program.ProductRegistryKey = testKey;
                Program.IsFullVersion = AD_Utils.IsFullVersion(Program.ProductRegistryKey);
                CTaskInfo ti = NewProfile();
                ti.bTaskScheduled = true;  // the server list is usable only while the scheduled task is on
                ti.ServerList.Add("srv1", 10);
                string column = null;
                bool editorShown = true;
                Assert.True(SaveInTheSettingsForm(ti, form =>
                {
                    var list = (ListView)form.Controls.Find("ctrlList", true)[0];
                    Application.DoEvents();
                    list.Items[0].Selected = true;
                    // The click on the selected row opens the editor in the strip right of the server column; Mono's list
                    // gives that strip no width, so the editor is opened here as the click opens it.
                    typeof(TaskSettingsForm).GetMethod("StartEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { 0 });
                    TextBox editor = list.Controls.OfType<TextBox>().Single();
                    editor.Text = "42";
                    form.Controls.Find("ctrlSmtpServer", true)[0].Focus();
                    column = list.Items[0].SubItems[1].Text;
                    editorShown = editor.Visible;
                }, t => { }));
                Assert.Equal("42", column);
                Assert.False(editorShown);
            }
            finally
            {
                Program.IsFullVersion = false;
                Program.ProductRegistryKey = productKey;
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\EllaVan\" + testKey, false);
            }
        }
    }
}
