using System;
using System.Collections.Generic;
using Microsoft.Win32;
using PrivaLio;
using Xunit;

namespace Security.Tests
{
    /// <summary>The PrivaLio core the parts share: stored passwords, edition, licence, update check.</summary>
    public class PrivaLioCoreTests : IDisposable
    {
        // A product key of its own under the key the product reads, removed after each test.
        readonly string product = "SecurityTests_" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\EllaVan\" + product, false);
        }

        RegistryKey ProductKey()
        {
            return Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan\" + product);
        }

        [Fact]
        public void TaskFileKeepsThePasswordEncodedAndGivesItBack()
        {
            var ti = new IUTLib.CTaskInfo { strUserPassword = "P@ss#wörd~1", strSmtpPass = "smtp-secret" };

            string xml = XmlUtility.Obj2XmlStr(ti);
            var read = XmlUtility.XmlStr2Obj<IUTLib.CTaskInfo>(xml);

            Assert.DoesNotContain("P@ss#wörd~1", xml);
            Assert.DoesNotContain("smtp-secret", xml);
            Assert.Contains(ti.strCrptedPwd, xml);
            Assert.Equal("P@ss#wörd~1", read.strUserPassword);
            Assert.Equal("smtp-secret", read.strSmtpPass);
            Assert.Equal("older", XmlUtility.XmlStr2Obj<IUTLib.CTaskInfo>("<CTaskInfo><strSmtpPass>older</strSmtpPass></CTaskInfo>").strSmtpPass);
            Assert.DoesNotContain("smtp-secret", XmlUtility.Obj2XmlStr(new PrivaLio.ADInactUserTracker.CTaskInfo { strSmtpPass = "smtp-secret" }));
            Assert.Equal(string.Empty, AD_Utils.DecodeString("not encoded!"));
        }

        [Fact]
        public void FullVersionOnlyWithTheRegistryValue()
        {
            Assert.False(AD_Utils.IsFullVersion(product));

            using (RegistryKey key = ProductKey())
                key.SetValue("FullVersion", 1);
            Assert.True(AD_Utils.IsFullVersion(product));
        }

        [Fact]
        public void NothingStoredIsNoValidLicence()
        {
            var lh = new LicenseHelper(product, "Test product", new string[0], false, true);

            Assert.False(lh.CheckLicense());
            Assert.False(lh.IsEval());
            Assert.False(lh.isCommercial);
            Assert.False(lh.IsLicenseExpired);
            Assert.Equal(0, lh.GetDaysLeft());

            About.SetProductTypeAndStatus(lh);
            Assert.Equal(ProductType.Commercial, About.licenseProductType);
            Assert.Equal(ProductStatus.Unlicensed, About.licenseProductStatus);
            About.SetProductTypeAndStatus(new LicenseHelper(product, "Test product", new string[0], false, false));
            Assert.Equal(ProductType.Free, About.licenseProductType);
        }

        [Fact]
        public void TrialRunsForItsDaysThenExpires()
        {
            using (RegistryKey key = ProductKey())
                key.SetValue("EvaluationStart", DateTime.Now.AddDays(-10).ToString("yyyy-MM-dd"));
            var lh = new LicenseHelper(product, "Test product", new string[0], false, true);
            Assert.True(lh.CheckLicense());
            Assert.True(lh.IsEval());
            Assert.InRange(lh.GetDaysLeft(), 19, 20);

            using (RegistryKey key = ProductKey())
                key.SetValue("EvaluationStart", DateTime.Now.AddDays(-40).ToString("yyyy-MM-dd"));
            Assert.False(lh.CheckLicense());
            Assert.True(lh.IsLicenseExpired);
        }

        [Fact]
        public void StoredLicenceCodeIsNotTakenAsValid()
        {
            using (RegistryKey key = ProductKey())
            {
                key.SetValue("LicenseName", "Example Ltd");
                key.SetValue("LicenseCount", "25");
                key.SetValue("LicenseCode", "ABCD-1234");
            }
            var lh = new LicenseHelper(product, "Test product", new string[0], false, true);
            Assert.False(lh.CheckLicense());

            using (RegistryKey key = ProductKey())
                key.SetValue("LicenseExpires", DateTime.Now.AddYears(1).ToString("yyyy-MM-dd"));
            Assert.False(lh.CheckLicense());
            Assert.False(lh.IsEval());
        }

        [Fact]
        public void WildcardsMatchTheWholeValueIgnoringCase()
        {
            Assert.True(AD_Utils.IsInWildcards("Admin1", "adm*"));
            Assert.False(AD_Utils.IsInWildcards("xAdmin", "adm*"));
            Assert.True(AD_Utils.IsInWildcards(@"C:\Windows\System32", @"c:\windows\*"));
            Assert.True(AD_Utils.IsInWildcards("anything", " "));

            var captures = new List<string>();
            Assert.True(AD_Utils.IsInWildcards2("ms-Exch-Mailbox", "ms-*-*", captures));
            Assert.Equal(new[] { "Exch", "Mailbox" }, captures);
        }

        [Fact]
        public void EscapedValuesHoldNoDelimitersAndComeBack()
        {
            string value = "a#b~c%d\r\ne" + AdevtEvent.DUMP_DELIM_FIELD;
            string escaped = AD_Utils.EscapeString(value, false);

            Assert.Equal(-1, escaped.IndexOfAny("#~\r\n\x1f".ToCharArray()));
            Assert.Equal(value, AD_Utils.UnescapeString(escaped));
        }

        [Fact]
        public void PaginatedListSortsItemsAcrossPages()
        {
            var list = new PaginatedList(2);
            foreach (string s in new[] { "d", "b", "e", "a", "c" })
                list.Add(s);

            list.Sort(System.Collections.Comparer.DefaultInvariant);

            Assert.Equal(new[] { "a", "b", "c", "d", "e" }, System.Linq.Enumerable.Cast<string>(list));
        }

        [Fact]
        public void NoUpdateServerSetFindsNoUpdate()
        {
            Assert.True(Updater.IsUpdateOn(product));
            Assert.Equal(string.Empty, Updater.GenerateUpdateInfo("Test", product, "1.0.0", product));

            Updater.SetCheckUpdate(product, false);
            Assert.False(Updater.IsUpdateOn(product));
        }

        /// <summary>The start's check offers a newer version unless its key's NeverRemind names that version.</summary>
        [Fact]
        public void StartUpdateOffersANewerVersionUnlessTheUserSkippedIt()
        {
            var server = new System.Net.HttpListener();
            string url = "http://127.0.0.1:" + Run.FreePort() + "/";
            server.Prefixes.Add(url);
            server.Start();
            new System.Threading.Thread(() =>
            {
                byte[] answer = System.Text.Encoding.UTF8.GetBytes("<update><version>9.9</version><url>http://example.test/</url></update>");
                try
                {
                    while (true)
                    {
                        System.Net.HttpListenerResponse response = server.GetContext().Response;
                        response.OutputStream.Write(answer, 0, answer.Length);
                        response.Close();
                    }
                }
                catch (Exception)
                {
                    // Stop ends the wait.
                }
            }) { IsBackground = true }.Start();
            using (RegistryKey key = ProductKey())
            {
                key.SetValue("UpdateUrl", url);
                key.SetValue("NeverRemind", "9.9");
            }
            var offers = new List<string>();
            Run.WithMessageBoxes(() => { new Updater("Test", "code", "1.0", product, true, null).StartUpdate(null, false); return 0; }, offers.Add);
            Assert.Empty(offers);

            using (RegistryKey key = ProductKey())
                key.SetValue("NeverRemind", "9.8");
            Run.WithMessageBoxes(() => { new Updater("Test", "code", "1.0", product, true, null).StartUpdate(null, false); return 0; }, offers.Add);
            server.Stop();
            Assert.Single(offers);
        }
    }
}
