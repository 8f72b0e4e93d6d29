using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.IUTProvider.Forms;
using EllaVan.IUTProvider.IUTConfiguration;
using IUTLib;
using PrivaLio.WizardFramework;
using sessioninterfaces;

namespace EllaVan.IUTProvider
{
    /// <summary>
    /// The provider's entry class, which the console creates: it hands out the tracker's session
    /// list, report runner and task names (IUTLib) and the provider's own pages and panels.
    /// </summary>
    public class Provider : IChangeReporterProvider
    {
        public IChangeReporterSessionProvider InitializeSessionProvider(IChangeReporterProviderClientProxy clientProxy)
        {
            var sessions = new CollSess();
            sessions.Initialize(Shared_Methods.GetConsoleDefaultRepositaryPath(), clientProxy.ManagedObjectName, eSessionProvider.Provider);
            return sessions;
        }

        public IChangeReporterSessionReportRunner InitializeSessionReportRunner(IChangeReporterProviderClientProxy clientProxy)
        {
            return new ReportCreate();
        }

        public IScheduleTasksNames ScheduleTasksNames
        {
            get { return new SheduleTaskNames(); }
        }

        public IScheduleTaskCommandLineCreator ScheduleTaskCommandLineCreator
        {
            get { return new ScheduleTaskCommandLineCreator(); }
        }

        public WizardPage CreateWizardPage(WizardSheet wizard, IChangeReporterProviderClientProxy clientProxy)
        {
            return new ProviderWizardPage(wizard, clientProxy);
        }

        public IQuickReportControl CreateQuickReportControl()
        {
            return new QuickReportUserControl();
        }

        public ISessionControl CreateSessionControl()
        {
            return new SessionUserControl();
        }
    }
}
