using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using PrivaLio;
using PrivaLio.Collection;
using PrivaLio.ConfigureDBWizard;
using PrivaLio.Controls.Scheduler;
using Xunit;

namespace Security.Tests
{
    /// <summary>Its tests open forms, so they run while no other test does.</summary>
    [CollectionDefinition("Forms of the database set-up", DisableParallelization = true)]
    public class DbSetupForms { }

    /// <summary>
    /// DB_Utils keeps the database settings in the registry; the key paths are hidden ids, so on
    /// this build every product's settings share one key. The tests clear the values they use.
    /// </summary>
    [Collection("Forms of the database set-up")]
    public class DbSettingsTests : IDisposable
    {
        static readonly string[] Values = { "DBServer", "SQLDBName", "DBUserName", "DBPassword", "DBIntegratedSecurity",
                                            DB_Utils.SQL_TIMEOUT_PARAM, "ShowDBConfigureDialog", "ARenabled" };

        public DbSettingsTests() { Dispose(); }

        public void Dispose()
        {
            using (RegistryKey key = DB_Utils.GetOrCreateWorkedRegistryKey("Test", "DataBase"))
                foreach (string v in Values)
                    key.DeleteValue(v, false);
        }

        [Fact]
        public void SettingsWrittenThroughDbUtilsComeBackAsConnectionString()
        {
            DB_Utils.SetSQLServer("DataBase", "Ellavan Test", @"srv\inst");
            DB_Utils.SetSQLDatabase("DataBase", "Ellavan Test", "auditdb");
            DB_Utils.SetDBIntegratedSecurity("DataBase", "Ellavan Test", false);
            DB_Utils.SetDBUserName("DataBase", "Ellavan Test", "sa");
            DB_Utils.SetDBPassword("DataBase", "Ellavan Test", AD_Utils.EncodeString("p@ss"));

            string server = null, db = null, user = null, pwd = null;
            bool integrated = true;
            string cs = DB_Utils.GetDBConnectString("DataBase", "Ellavan Test", ref server, ref db, ref user, ref pwd, ref integrated);

            Assert.Equal(@"data source=srv\inst;database=auditdb;User ID=sa;Password=p@ss;Connect Timeout=15;", cs);
            Assert.False(integrated);
            Assert.Equal("auditdb", DB_Utils.GetSQLDatabase("DataBase", "Test"));
        }

        [Fact]
        public void EventManagersKeyAndTimeoutNameReachTheSameSettings()
        {
            // 005 reads the timeout from the key of the product code and passes KEY_DB_PATH + code.
            DB_Utils.SetSQLServer("Profile1", "{code}", "srv");
            DB_Utils.SetSQLDatabase("Profile1", "{code}", "db");
            DB_Utils.SetDBIntegratedSecurity("Profile1", "{code}", true);
            DB_Utils.SetRegistryDBSetting("Profile1", "{code}", DB_Utils.SQL_TIMEOUT_PARAM, 30);

            string server = null, db = null, user = null, pwd = null;
            bool integrated = false;
            Assert.Equal("data source=srv;database=db;Integrated Security=SSPI;Connect Timeout=30;",
                DB_Utils.GetDBConnectString("Profile1", DB_Utils.KEY_DB_PATH + "{code}", ref server, ref db, ref user, ref pwd, ref integrated, 0));
            Assert.Equal(30, DB_Utils.GetWorkedRegistryKey("{code}", "Profile1", false).GetValue(DB_Utils.SQL_TIMEOUT_PARAM));
        }

        [Fact]
        public void NoServerOrNoAccountGivesNoConnectionString()
        {
            string server = null, db = null, user = null, pwd = null;
            bool integrated = false;
            DB_Utils.SetSQLDatabase("DataBase", "Test", "db");
            Assert.Equal(string.Empty, DB_Utils.GetDBConnectString("DataBase", "Test", ref server, ref db, ref user, ref pwd, ref integrated));
            DB_Utils.SetSQLServer("DataBase", "Test", "srv");
            Assert.Equal(string.Empty, DB_Utils.GetDBConnectString("DataBase", "Test", ref server, ref db, ref user, ref pwd, ref integrated));
        }

        [Fact]
        public void WizardIsShownUntilSetUpThenTheDialog()
        {
            Assert.Equal(1, DB_Utils.GetShowDBConfigureDialog("DataBase", "Ellavan Test"));
            Assert.Equal(1, DB_Utils.GetShowDBConfigureDialog("DataBase", "Ellavan Test"));
            DB_Utils.SetShowDBConfigureDialog("DataBase", "Ellavan Test", 0);
            Assert.Equal(0, DB_Utils.GetShowDBConfigureDialog("DataBase", "Ellavan Test"));
        }

        [Fact]
        public void WizardDatabasePageStoresTheSettingsAndEndsOnFinish()
        {
            // MMC_Default: the page keeps no database name and creates none, so no SQL Server is needed.
            using (Wizard wiz = DB_Utils.ConfigureDB_Wizard("DataBase", "Ellavan Test", false, 3, 1, false, true, "Ellavan Test"))
            {
                wiz.Show();
                wiz.SetActivePage(WizardPages.StepThree);
                Find<TextBox>(wiz, "txtServer").Text = "sqlhost";
                Find<CheckBox>(wiz, "chkWinAuth").Checked = true;
                Find<Button>(wiz, "m_NextButton").PerformClick();

                Assert.True(wiz.Success);
                Assert.True(Find<Control>(wiz, "FinishPage").Visible);
                Assert.True(Find<Button>(wiz, "m_Finish").Visible);
                Assert.False(Find<Button>(wiz, "m_NextButton").Visible);
                Assert.Equal("sqlhost", DB_Utils.GetSQLServer("DataBase", "Ellavan Test"));
                Assert.True(DB_Utils.GetDBIntegratedSecurity("DataBase", "Ellavan Test"));
                Assert.Equal(0, DB_Utils.GetShowDBConfigureDialog("DataBase", "Ellavan Test"));
                wiz.Hide();
            }
        }

        [Fact]
        public void WizardDatabasePageRefusesAnEmptyServer()
        {
            using (Wizard wiz = DB_Utils.ConfigureDB_Wizard("DataBase", "Ellavan Test", false, 3, 1, false, true, "Ellavan Test"))
            {
                wiz.Show();
                wiz.SetActivePage(WizardPages.StepThree);
                var shown = new System.Collections.Generic.List<string>();
                // The page's warning box is closed as soon as it opens.
                Run.WithMessageBoxes(() => { Find<Button>(wiz, "m_NextButton").PerformClick(); return 0; }, shown.Add);

                Assert.Single(shown);
                Assert.True(Find<Control>(wiz, "StepThreePage").Visible);
                Assert.Null(DB_Utils.GetRegistryDBSetting("DataBase", "Ellavan Test", "DBServer"));
                wiz.Hide();
            }
        }

        [Fact]
        public void ReportIsPublishedThroughTheReportServersSoapService()
        {
            // A local listener answers as the report server: no item exists yet, and every
            // report has one data source.
            const string ns = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";
            int port = Run.FreePort();
            var calls = new System.Collections.Generic.List<string>();
            var http = new System.Net.HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            var server = new System.Threading.Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = http.GetContext();
                        string action = ctx.Request.Headers["SOAPAction"].Trim('"').Split('/').Last();
                        string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                        lock (calls) calls.Add(action == "SetItemDataSources" ? action + " " + body : action);
                        string inner = action == "GetItemDataSources"
                            ? "<DataSources><DataSource><Name>ds</Name><DataSourceReference><Reference>/old</Reference></DataSourceReference></DataSource></DataSources>"
                            : action == "FindItems" ? "<Items/>" : string.Empty;
                        byte[] reply = System.Text.Encoding.UTF8.GetBytes(
                            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                            "<" + action + "Response xmlns=\"" + ns + "\">" + inner + "</" + action + "Response></soap:Body></soap:Envelope>");
                        ctx.Response.ContentType = "text/xml; charset=utf-8";
                        ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            server.IsBackground = true;
            server.Start();

            string rdl = Run.TempDir();
            File.WriteAllText(Path.Combine(rdl, "Logons.rdl"), "<Report/>");
            using (var srs = new PrivaLio.SRS.SRS_Util())
            {
                srs.Connect("http://127.0.0.1:" + port + "/ReportServer");
                srs.ValidateServer();
                srs.ConfigureDataSource("AuditDS", "Audit", "Audit", "data source=srv;initial catalog=db;", string.Empty, string.Empty);
                srs.UploadReportDefintion(rdl, Path.Combine(rdl, "Logons.rdl"), "Audit", "Logons", "/Audit/AuditDS");
            }
            http.Stop();

            Assert.Equal(new[] { "ListChildren", "FindItems", "CreateFolder", "CreateDataSource", "FindItems", "FindItems", "CreateFolder",
                                 "CreateReport", "GetItemDataSources", "SetItemDataSources" },
                         calls.Select(c => c.Split(' ')[0]).ToArray());
            Assert.Contains("<Reference>/Audit/AuditDS</Reference>", calls.Last());
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }
    }

    public class SchedulerTests
    {
        static SerializableDictionary<Month, bool> Months(params Month[] on)
        {
            var d = new SerializableDictionary<Month, bool>();
            foreach (Month m in Enum.GetValues(typeof(Month)))
                d[m] = on.Contains(m);
            return d;
        }

        [Fact]
        public void MonthlyRunSkipsUnselectedAndShortMonths()
        {
            var s = new MonthScheduleInfo { DayOfMonth = 31, Months = Months(Month.March, Month.April, Month.June, Month.July) };
            Assert.Equal(new DateTime(2025, 7, 31, 9, 0, 0),
                s.NextRun(new DateTime(2025, 3, 31, 9, 0, 0), new DateTime(2025, 1, 1, 9, 0, 0), new DateTime(2025, 4, 1)));
            Assert.Equal("Monthly, day 31 of Mar, Apr, Jun, Jul", s.ToString());
            Assert.False(new MonthScheduleInfo { DayOfMonth = 31, Months = Months(Month.April) }.IsValidSchedule);
        }

        [Fact]
        public void MonthlyRunCountsGregorianMonthLengthsWhateverTheCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try
            {
                var s = new MonthScheduleInfo { DayOfMonth = 29, Months = Months(Month.February) };
                Assert.Equal(new DateTime(2024, 2, 29, 9, 0, 0),
                    s.NextRun(new DateTime(2024, 2, 1, 9, 0, 0), new DateTime(2024, 1, 1, 9, 0, 0), new DateTime(2024, 2, 1)));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WeeklyRunTakesTheNearestSelectedDay()
        {
            var s = new WeekScheduleInfo();
            foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
                s.Days[d] = d == DayOfWeek.Monday || d == DayOfWeek.Friday;
            DateTime start = new DateTime(2025, 1, 1, 9, 0, 0), now = new DateTime(2025, 1, 8, 10, 0, 0); // a Wednesday

            Assert.Equal(new DateTime(2025, 1, 10, 9, 0, 0), s.NextRun(now, start, now));
            Assert.False(s.RunLosted(new DateTime(2025, 1, 6, 9, 0, 0), start, now));
            Assert.True(s.RunLosted(new DateTime(2025, 1, 3, 9, 0, 0), start, now));
        }

        [Fact]
        public void DailyRunRoundsUpToThePeriod()
        {
            var s = new DayScheduleInfo { Day = 3 };
            Assert.Equal(new DateTime(2025, 1, 10, 10, 0, 0),
                s.NextRun(DateTime.MinValue, new DateTime(2025, 1, 1, 10, 0, 0), new DateTime(2025, 1, 8, 12, 0, 0)));
            Assert.Equal("Daily, every 3 day(s)", s.ToString());
        }

        [Fact]
        public void ScheduleComesBackFromXml()
        {
            var info = new ScheduleInfoSerializable
            {
                StartTime = new DateTime(2025, 1, 1, 3, 0, 0), StartDate = new DateTime(2025, 1, 1), LastRun = new DateTime(2025, 2, 1, 3, 0, 0),
                ScheduleDateInfo = new MonthScheduleInfo { DayOfMonth = 15, Months = Months(Month.February, Month.November) }
            };
            var ser = new XmlSerializer(typeof(ScheduleInfoSerializable));
            var w = new StringWriter();
            ser.Serialize(w, info);
            var back = (ScheduleInfoSerializable)ser.Deserialize(new StringReader(w.ToString()));

            var m = Assert.IsType<MonthScheduleInfo>(back.ScheduleDateInfo);
            Assert.Equal(15, m.DayOfMonth);
            Assert.True(m.Months[Month.November]);
            Assert.False(m.Months[Month.March]);
            Assert.Equal(info.LastRun, back.LastRun);
        }

        [Fact]
        public void SchedulerControlBuildsTheScheduleOfTheChosenEditor()
        {
            using (var c = new SchedulerUserControl())
            {
                c.ScheduleDateInfo = new DayScheduleInfo { Day = 4 };
                Assert.Equal(SchedulerUserControl.DAY_CONTROL_ID, c.SelectedItem);
                Assert.Equal(4, Assert.IsType<DayScheduleInfo>(c.ScheduleDateInfo).Day);

                c.SelectedItem = SchedulerUserControl.WEEK_CONTROL_ID;
                Assert.IsType<WeekScheduleInfo>(c.ScheduleDateInfo);
            }
        }
    }
}
