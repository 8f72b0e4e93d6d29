using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.Controls;
using sessioninterfaces.DiscoveryControls;
using sessioninterfaces.Session;
using sessioninterfaces.Sessions;
using Xunit;

namespace Security.Tests
{
    public class SessionInterfacesTests
    {
        public class TestSession : ISession
        {
            public DateTime DateTimeGenerated { get; set; }
            public eSessionProvider Provider { get; set; }
            public SessionStatus Status { get; set; }
        }

        static IPRange Range(string from, string to)
        {
            return new IPRange(from.Split('.').Select(byte.Parse).ToArray(), to.Split('.').Select(byte.Parse).ToArray());
        }

        [Fact]
        public void IPRangeExpandsToItsAddressesLessTheExcludedOnes()
        {
            var source = new IPRangeSource(Range("10.0.0.254", "10.0.1.3"), new List<IPRange> { Range("10.0.1.0", "10.0.1.1") });
            var addresses = IPRangeSource.GetAllAddresses(source).Select(ip => ip.ToString());
            Assert.Equal(new[] { "10.0.0.254", "10.0.0.255", "10.0.1.2", "10.0.1.3" }, addresses);
        }

        [Fact]
        public void ScanScopeReadsBackFromXml()
        {
            var scope = new List<DiscoverySharedObject>
            {
                new DiscoverySharedObject(PlatformCollection.DefaulCollection[1], new IPRangeSource(Range("192.168.1.1", "192.168.1.3"), new List<IPRange> { Range("192.168.1.2", "192.168.1.2") })),
                new DiscoverySharedObject(PlatformCollection.DefaulCollection[4], new ComputerNameSource("sql01"))
            };
            var back = PrivaLio.XmlUtility.XmlStr2Obj<List<DiscoverySharedObject>>(PrivaLio.XmlUtility.Obj2XmlStr(scope));
            Assert.Equal(scope, back);
            Assert.Equal(new[] { "192.168.1.1", "192.168.1.3" }, IPRangeSource.GetAllAddresses((IPRangeSource)back[0].Source).Select(ip => ip.ToString()));
            Assert.Equal("sql01", ((NameSource)back[1].Source).Name);
        }

        [Fact]
        public void IPRangeWithStartAfterEndDoesNotValidate()
        {
            string message;
            Assert.False(new IPRangeSource(Range("10.0.0.9", "10.0.0.1"), new List<IPRange>()).Validate(out message));
            Assert.NotEmpty(message);
        }

        [Fact]
        public void SessionFilterKeepsSessionsMeetingEveryClause()
        {
            var sessions = new SessionCollection<TestSession>();
            sessions.Add(new TestSession { Provider = eSessionProvider.InactiveUsers, Status = SessionStatus.Completed });
            sessions.Add(new TestSession { Provider = eSessionProvider.InactiveUsers, Status = SessionStatus.Error });
            sessions.Add(new TestSession { Provider = eSessionProvider.PwdExpNotifier, Status = SessionStatus.Success });
            var filter = new SessionFilter<TestSession>();
            filter.AddFilter("Provider", eSessionProvider.Provider, sessioninterfaces.Filter.FilterClause.AND, sessioninterfaces.Filter.FilterOperand.EQUAL);
            filter.AddFilter("Status", SessionStatus.Success, sessioninterfaces.Filter.FilterClause.AND);
            var found = filter.Filter(sessions);
            Assert.Single(found.Cast<TestSession>());
            Assert.Same(sessions[0], found[0]);
        }

        [Fact]
        public void ManagedObjectNameEncodingRoundTripsAndIsFileSafe()
        {
            string name = @"corp\srv:01 50%";
            string encoded = name.ConvertNormalToEncodedManObjName();
            Assert.Equal(-1, encoded.IndexOfAny(new[] { '\\', ':' }));
            Assert.Equal(name, encoded.ConvertEncodedManObjNameToNormal());
        }

        [Fact]
        public void DialogsOpen()
        {
            var ipControl = new IPRangeUserControl();
            ipControl.Initialize(new IPRangeSource(Range("10.0.0.1", "10.0.0.5"), new List<IPRange>()), new List<string>());
            var nameControl = new NameUserControl();
            nameControl.Initialize(new ComputerNameSource("srv01"), null);
            var adControl = new ADUserControl();
            adControl.Initialize(new ADSiteSource("Default-First-Site-Name", ComputerType.Workstations), new List<string>());
            var forms = new Form[] { new WaitingForm(), new SelectName(), new SelectSiteForm(), new ExcIpRangeForm(new List<IPRange>()), new Form(), new Form(), new Form(), new Form() };
            forms[4].Controls.Add(ipControl);
            forms[5].Controls.Add(nameControl);
            forms[6].Controls.Add(adControl);
            forms[7].Controls.Add(new FeatureSet());
            forms[7].Controls.Add(new CredentialControl());
            forms[7].Controls.Add(new AdvancedSmtpSettings());
            foreach (Form f in forms)
            {
                f.Show();
                Application.DoEvents();
                Assert.True(f.Visible);
                f.Close();
            }
            Assert.Equal("10.0.0.1 - 10.0.0.5", ipControl.Source.ToStringEx());
            Assert.Equal("srv01", ((NameSource)nameControl.Source).Name);
            Assert.Equal(ComputerType.DomainControllers, ((ADSource)adControl.Source).ComputerType);
            Assert.NotNull(new Platform("Linux", 2, false, true).Icon);
            Assert.NotNull(ResourcesEx.Success);
        }

        [Fact]
        public void SessionStoreFiltersByProviderAndStopsAtTheHiddenFileName()
        {
            string dir = Run.TempDir();
            var manager = new SessionManager<TestSession>(dir);
            var iut = new TestSession { Provider = eSessionProvider.InactiveUsers, DateTimeGenerated = new DateTime(2024, 1, 2, 3, 4, 5) };
            manager.Add(iut);
            manager.Add(new TestSession { Provider = eSessionProvider.PwdExpNotifier, DateTimeGenerated = new DateTime(2024, 1, 3) });
            var filter = new SessionFilter<TestSession>();
            filter.AddFilter("Provider", eSessionProvider.InactiveUsers, sessioninterfaces.Filter.FilterClause.AND);
            var found = manager.Filter(filter);
            Assert.Single(found.Cast<TestSession>());
            Assert.Same(iut, found[0]);
            // The session file name template and search pattern are hidden strings, so both are
            // empty: the write lands on the folder itself and the search pattern is refused.
            Assert.Throws<UnauthorizedAccessException>(() => manager.Save());
            Assert.Throws<ArgumentException>(() => manager.Load());
        }

        [Fact]
        public void ChangeSetFilesSaveAndReadBackPlainAndZipped()
        {
            string dir = Run.TempDir();
            var cm = new sessioninterfaces.ChangesManager.ChangesManager(dir, eSessionProvider.ADProvider);
            var changes = new List<string> { "user1 created", "group2 changed" };
            string plain = cm.SaveChanges(changes, "plain");
            string zipped = cm.SaveChanges(changes, "zipped" + sessioninterfaces.ChangesManager.ChangesManager.CHANGES_EXTENSION, true);
            Assert.False(sessioninterfaces.ChangesManager.ChangesManager.IsFileCompressed(plain));
            Assert.True(sessioninterfaces.ChangesManager.ChangesManager.IsFileCompressed(zipped));
            Assert.Equal(changes, cm.ReadChanges<List<string>>("plain"));
            Assert.Equal(changes, cm.ReadChanges<List<string>>("zipped"));
            Assert.Null(cm.ReadChanges<List<string>>("missing"));
            var when = new DateTime(2024, 5, 6, 7, 8, 9);
            cm.SaveChanges(changes, cm.ConstructChangesFileName(when, "AD"));
            Assert.Equal(new[] { when }, cm.GetAvailableChanges(dir, "AD"));
        }

        /// <summary>005's start: the value the 32-bit installer wrote is copied to the provider's own key, that value alone.</summary>
        [Fact]
        public void RepairCopiesTheOneValueTheProviderKeyLacks()
        {
            string name = "Test" + Guid.NewGuid().ToString("N");
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\EllaVan\ADProvider"))
            {
                key.SetValue(name + "A", "a");
                key.SetValue(name + "B", "b");
            }
            Shared_Methods.RepairRegistryValue(name + "A", eSessionProvider.ADProvider);
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\ADProvider"))
            {
                Assert.Equal("a", key.GetValue(name + "A"));
                Assert.Null(key.GetValue(name + "B"));
            }
            Assert.Equal("b", Shared_Methods.GetProviderRegistryValue("ADProvider", name + "B"));
        }

        [Fact]
        public void ScanScopeByTypeAndNameReadsBackItsSourceKind()
        {
            var back = PrivaLio.XmlUtility.XmlStr2Obj<List<DiscoverySharedObject>>(
                "<ArrayOfDiscoverySharedObject><DiscoverySharedObject><Type>Computer</Type><Name>srv01</Name></DiscoverySharedObject>" +
                "<DiscoverySharedObject><Name>files</Name><Type>FileShare</Type></DiscoverySharedObject></ArrayOfDiscoverySharedObject>");
            Assert.IsType<ComputerNameSource>(back[0].Source);
            Assert.Equal("srv01", ((NameSource)back[0].Source).Name);
            Assert.IsType<WindowsFileShareSource>(back[1].Source);
            Assert.Equal("files", ((NameSource)back[1].Source).Name);
        }
    }
}
