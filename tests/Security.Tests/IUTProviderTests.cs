using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.IUTProvider.Forms;
using EllaVan.IUTProvider.IUTConfiguration;
using IUT2ConsoleSynchronization;
using IUTLib;
using PrivaLio.WizardFramework;
using Xunit;

namespace Security.Tests
{
    /// <summary>011, the console's inactive-users provider, and 009, its set-up step, on the console stand-in.</summary>
    public class IUTProviderTests
    {
        /// <summary>A console configuration with the IUT provider installed, and an OU that it serves.</summary>
        static ChangeReporterConfigurator Console(out ProviderReference reference)
        {
            var configurator = new ChangeReporterConfigurator();
            configurator.Load();
            configurator.Configuration.MetaProviders.Add(new MetaProvider { Name = "IUT Provider", ProviderOrder = 1 });
            configurator.Configuration.MetaProviders.Add(new MetaProvider { Name = "Other Provider", ProviderOrder = 2 });
            configurator.Configuration.Settings.SMTPSettings.ServerName = "127.0.0.1";
            configurator.Configuration.Settings.SMTPSettings.Port = 2525;
            var ou = new ManagedObject { Name = "corp.example%2FSales", DisplayName = "corp.example/Sales", TypeGUID = ManagedObjectGUID.OrganizationUnit, TypeName = "OU" };
            reference = new ProviderReference { ProviderName = "IUT Provider", ManagedObjectName = ou.Name };
            ou.ProviderReferences.Add(reference);
            configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(ou);
            configurator.Attach(reference, ou);
            return configurator;
        }

        static T WithConfigurationFile<T>(Func<T> action)
        {
            Environment.SetEnvironmentVariable("CHANGEREPORTER_CONFIG", Path.Combine(Run.TempDir(), "console.xml"));
            try { return action(); }
            finally { Environment.SetEnvironmentVariable("CHANGEREPORTER_CONFIG", null); }
        }

        [Fact]
        public void ConfiguratorReadsBackWhatItSaved()
        {
            var defaults = new IUTConfigurator();
            defaults.Load(string.Empty);
            Assert.True(defaults.Configuration.IncludeUserAccts);
            Assert.Equal(new[] { 30, 40, 55, 80, 120, 360 }, new[] { defaults.Configuration.DayExpPeriod, defaults.Configuration.DaySendToManags,
                defaults.Configuration.DayPasswAccts, defaults.Configuration.DayDisableAccts, defaults.Configuration.DayPeriodMoveTo, defaults.Configuration.DayDeleteAccts });

            defaults.Configuration.DeleteTree = true;
            defaults.Configuration.IsUseCSV = true;
            defaults.Configuration.DayExpPeriod = 45;
            defaults.Configuration.LstOUs.Add("corp.example/Sales");
            defaults.Configuration.MailAddresses.Add(new MailAddress { Checked = true, Mail = "admin@corp.example" });
            string xml = defaults.Save();
            Assert.Contains("<DelTree>true</DelTree>", xml);
            Assert.Contains("<isUseCSV>true</isUseCSV>", xml);

            var back = new IUTConfigurator();
            back.Load(xml);
            Assert.True(back.Configuration.DeleteTree && back.Configuration.IsUseCSV);
            Assert.Equal(45, back.Configuration.DayExpPeriod);
            Assert.Equal(new[] { "corp.example/Sales" }, back.Configuration.LstOUs);
            Assert.Equal("admin@corp.example", back.Configuration.MailAddresses[0].Mail);
        }

        /// <summary>
        /// The builder's public call first needs the tracker's data folder, whose name is one of
        /// 010's hidden strings; the task settings it writes there are made by FillCTaskInfo.
        /// </summary>
        [Fact]
        public void TaskSettingsComeFromTheProviderAndTheConsole()
        {
            ProviderReference reference = null;
            WithConfigurationFile(() => Console(out reference));
            var settings = new IUTConfigurator();
            settings.Load(string.Empty);
            settings.Configuration.MailAddresses.Add(new MailAddress { Checked = true, Mail = " admin@corp.example " });
            settings.Configuration.MailAddresses.Add(new MailAddress { Checked = false, Mail = "off@corp.example" });
            settings.Configuration.DisableAccounts = true;
            reference.ProviderConfiguration = settings.Save();

            var fill = typeof(ScheduleTaskCommandLineCreator).GetMethod("FillCTaskInfo", BindingFlags.NonPublic | BindingFlags.Static);
            var ti = (CTaskInfo)fill.Invoke(null, new object[] { reference });
            Assert.Equal("corp.example", ti.strDomainName);
            Assert.True(ti.IsOu);
            Assert.Equal(new[] { "admin@corp.example" }, ti.lstAdminAddrs);
            Assert.True(ti.bDisableAccount);
            Assert.Equal("127.0.0.1", ti.strSmtpServer);
            Assert.Equal(2525, ti.nSmtpPort);
        }

        [Fact]
        public void WizardPageSavesTheSettingsOnFinish()
        {
            ProviderReference reference = null;
            WithConfigurationFile(() => Console(out reference));
            using (var sheet = new WizardSheet())
            {
                sheet.Pages.Add(new ProviderWizardPage(sheet, reference));
                sheet.Show();
                Application.DoEvents();
                sheet.OnFinishClick(sheet, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, sheet.DialogResult);
            }
            var saved = new IUTConfigurator();
            saved.Load(reference.ProviderConfiguration);
            Assert.Equal(sessioninterfaces.Shared_Methods.GetAdminDefaultMail(), saved.Configuration.MailAddresses[0].Mail);
            Assert.True(saved.Configuration.MailAddresses[0].Checked);
        }

        [Fact]
        public void SetupStepTakesOnlyItsProviderOffAndDropsTheObjectLeftWithout()
        {
            string remaining = WithConfigurationFile(() =>
            {
                ProviderReference reference;
                var configurator = Console(out reference);
                var ou = (ManagedObject)reference.ManagedObject;
                ou.ProviderReferences.Add(new ProviderReference { ProviderName = "Other Provider", ManagedObjectName = ou.Name });
                var domain = new ManagedObject { Name = "corp.example", TypeGUID = ManagedObjectGUID.OrganizationUnit };
                domain.ProviderReferences.Add(new ProviderReference { ProviderName = "IUT Provider", ManagedObjectName = domain.Name });
                var folder = new EllaVan.ChangeReporterConfigurator.Folder { Name = "Domains" };
                folder.ManagedObjects.Add(domain);
                configurator.Configuration.ConfigurationRoot.Folders.Add(folder);
                configurator.Save();

                new NcmSynchronization().DeleteManagedObject("corp.example%2FSales");
                new NcmSynchronization().DeleteManagedObject("corp.example");
                configurator.Load();
                var left = configurator.Configuration.ConfigurationRoot;
                Assert.Empty(left.Folders[0].ManagedObjects);
                return string.Join(",", left.ManagedObjects[0].ProviderReferences.ConvertAll(r => r.ProviderName));
            });
            Assert.Equal("Other Provider", remaining);
        }
    }
}
