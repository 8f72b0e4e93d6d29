// Stands in for the provider framework of the product's management console, which is not in the tree:
// the contracts between the console and a provider plug-in (EllaVan.ChangeReporterProviderInterfaces).
// The console itself, and what it keeps, is ChangeReporterConfigurator.cs beside this file.
using System.Collections.Generic;
using System.Xml.Serialization;
using EllaVan.ChangeReporterConfigurator;
using PrivaLio;
using PrivaLio.WizardFramework;
using sessioninterfaces;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    /// <summary>What a provider sees of one of its references to a managed object.</summary>
    public interface IChangeReporterProviderClientProxy
    {
        /// <summary>The console's ChangeReporterConfigurator that holds the reference.</summary>
        object ChangeReporterConfigurator { get; }
        string ManagedObjectName { get; }
        /// <summary>The provider's own settings for this managed object, as the provider saved them.</summary>
        string ProviderConfiguration { get; set; }
    }

    /// <summary>The entry class of a provider plug-in, which the console creates by the type its configuration names.</summary>
    public interface IChangeReporterProvider
    {
        IChangeReporterSessionProvider InitializeSessionProvider(IChangeReporterProviderClientProxy clientProxy);
        IChangeReporterSessionReportRunner InitializeSessionReportRunner(IChangeReporterProviderClientProxy clientProxy);
        IScheduleTasksNames ScheduleTasksNames { get; }
        IScheduleTaskCommandLineCreator ScheduleTaskCommandLineCreator { get; }
        WizardPage CreateWizardPage(WizardSheet wizard, IChangeReporterProviderClientProxy clientProxy);
        IQuickReportControl CreateQuickReportControl();
        ISessionControl CreateSessionControl();
    }

    /// <summary>The quick-report panel a provider shows for a reference.</summary>
    public interface IQuickReportControl
    {
        void Initialize(ProviderReference providerReference);
    }

    /// <summary>Makes the arguments of the scheduled task that runs the provider for a reference.</summary>
    public interface IScheduleTaskCommandLineCreator
    {
        string CreateTaskScheduleCommandLine(IChangeReporterProviderClientProxy clientProxy, string strTaskParameters);
    }

    /// <summary>
    /// A provider's settings object T, kept as XML text in the provider reference. Empty text
    /// loads DefaultConfiguration, and empty defaults give a new T.
    /// </summary>
    public class ProviderConfigurator<T> where T : new()
    {
        public T Configuration { get; set; }

        public virtual string DefaultConfiguration
        {
            get { return string.Empty; }
        }

        public ProviderConfigurator()
        {
            Configuration = new T();
        }

        public void Load(string configuration)
        {
            if (string.IsNullOrEmpty(configuration))
                configuration = DefaultConfiguration;
            Configuration = string.IsNullOrEmpty(configuration) ? new T() : XmlUtility.XmlStr2Obj<T>(configuration);
        }

        public string Save()
        {
            return XmlUtility.Obj2XmlStr(Configuration);
        }
    }

    /// <summary>A recipient of a provider's report mail; only checked ones get it.</summary>
    public class MailAddress
    {
        [XmlAttribute]
        public bool Checked;

        [XmlAttribute]
        public string Mail;
    }

    /// <summary>Base of a provider's settings that hold report recipients.</summary>
    public class MailRecipientsProvider
    {
        public List<MailAddress> MailAddresses = new List<MailAddress>();
    }
}
