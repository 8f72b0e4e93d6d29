// The management console's part for the inactive-users provider (011) and its set-up step (009),
// and no more: it loads the console's configuration (CHANGEREPORTER_CONFIG), puts the IUT provider on
// an organizational unit, opens the provider's wizard page and finishes it, saves, builds the
// provider's scheduled-task command line, shows the result pane and a session panel, then runs the
// set-up step. "IUTConsole <ou> [seconds]" (seconds: how long each window stays before the console
// goes on); "IUTConsole --delete <ou>" removes the OU again through the set-up step.
using System;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.IUTProvider.Forms;
using IUT2ConsoleSynchronization;
using Microsoft.ManagementConsole;
using PrivaLio.WizardFramework;
using sessioninterfaces;

static class Program
{
    static int seconds;

    /// <summary>Shows the window until the console goes on, then does that.</summary>
    static void ShowFor(Form form, Action then)
    {
        var timer = new Timer { Interval = Math.Max(1, seconds * 1000) };
        timer.Tick += delegate { timer.Stop(); then(); };
        form.Shown += delegate { timer.Start(); };
        form.ShowDialog();
    }

    static void Step(string what, Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.WriteLine("{0} stops: {1}: {2}", what, e.GetType().Name, e.Message);
            foreach (string frame in e.StackTrace.Split('\n'))
                if (frame.Contains("IUTLib") || frame.Contains("PrivaLio") || frame.Contains("LocalizedMessages"))
                {
                    Console.WriteLine("  " + frame.Trim());
                    break;
                }
        }
    }

    [STAThread]
    static void Main(string[] args)
    {
        Console.WriteLine("configuration: " + ChangeReporterConfigurator.ConfigurationFile);
        var sync = new NcmSynchronization { Account_Name = "CORP\\console", Account_Password = "console-password" };
        if (args[0] == "--delete")
        {
            sync.DeleteManagedObject(Shared_Methods.ConvertNormalToEncodedManObjName(args[1]));
            Console.WriteLine("the set-up step removed the IUT provider from " + args[1]);
            return;
        }
        if (args.Length > 1)
            seconds = int.Parse(args[1]);

        var configurator = new ChangeReporterConfigurator();
        configurator.Load();
        var ou = new ManagedObject { Name = Shared_Methods.ConvertNormalToEncodedManObjName(args[0]), DisplayName = args[0], TypeGUID = ManagedObjectGUID.OrganizationUnit };
        var reference = new ProviderReference { ProviderName = "IUT Provider", ManagedObjectName = ou.Name };
        ou.ProviderReferences.Add(reference);
        configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(ou);
        configurator.Attach(reference, ou);
        ou.TypeName = ManagedObject.ManagedObjectTypeDescriptor(ou, reference.ProviderInterfaces).TypeName;
        var provider = reference.ProviderInterfaces.Provider;

        using (var wizard = new WizardSheet { Text = "New managed object" })
        {
            wizard.Pages.Add(provider.CreateWizardPage(wizard, reference));
            ShowFor(wizard, () => wizard.OnFinishClick(wizard, EventArgs.Empty));
        }
        reference.IsFilledByUser = true;
        configurator.Save();
        Console.WriteLine("saved the IUT provider on " + ou.DisplayName);

        Step("task command line", () => Console.WriteLine("task command line: " + provider.ScheduleTaskCommandLineCreator.CreateTaskScheduleCommandLine(reference, string.Empty)));

        var sessions = provider.InitializeSessionProvider(reference).Sessions;
        Console.WriteLine("sessions of {0}: {1}", ou.DisplayName, sessions.Count);
        // With no session of the tracker to list, the panel shows a record made now.
        IChangeReporterSession session = sessions.Count > 0 ? sessions[0] : new IUTLib.OneSession { Name = DateTime.Now.ToString(), DateTimeGenerated = DateTime.Now, Status = SessionStatus.Warning, ErrorText = "No session was listed." };
        using (var console = new Form { Text = reference.ProviderDisplayName + " - " + ou.DisplayName, ClientSize = new System.Drawing.Size(840, 520) })
        {
            var view = new ProviderFormView();
            view.Initialize(new ScopeNode { Tag = reference }, new IUTControl { Dock = DockStyle.Fill });
            view.Show();
            var panel = (Control)provider.CreateSessionControl();
            panel.Dock = DockStyle.Bottom;
            ((ISessionControl)panel).Initialize(reference, session, null);
            console.Controls.Add(view.Control);
            console.Controls.Add(panel);
            ShowFor(console, console.Close);
        }

        Step("set-up step", sync.ProcessStoringConfiguration);
    }
}
