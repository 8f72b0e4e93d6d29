/*
 * Starts the program: it turns on tracing, finds out whether the full version is present, loads
 * the mail profile and reads only the first argument. For -scheduled in the free version, or for a
 * failed license check in the full version, it can send a notice and exit. Otherwise it sets up
 * the About data and either restarts its own executable with -isadmin (for -silent) or runs
 * MainForm. The static fields IsFullVersion, License and IsSilentMode hold state shared with other
 * classes; MailDialog reads IsFullVersion. License must be built before ConfigureAbout, which
 * reads it.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Net.Mail;

using PrivaLio;


internal static class FeatureFlags
{
    /// <summary>
    /// Puts a new line, the managed thread id and the local time before each WriteLine(string)
    /// message; other Write overloads pass text through unchanged.
    /// </summary>
    public sealed class TimestampedTraceListener : TextWriterTraceListener
    {
        public TimestampedTraceListener( string Filename )
            : base( Filename )
        {
        }

        public override void WriteLine( string message )
        {
            string strMsg = Environment.NewLine + "Thread ID: " + 
                System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + 
                " Date: " + DateTime.Now.ToString() + " Message: " + message;

            base.WriteLine( strMsg );
        }
    }

    /// <summary>
    /// Stays null until Main creates it.
    /// </summary>
    public static LicenseHelper License;
    public static bool IsSilentMode = false;
    public static bool IsFullVersion = false;
    public static bool es = false; // a bare member, hidden as its strings are: left at its default

    /// <summary>
    /// Main method
    /// </summary>
    [STAThread]
    static void Main( string[] args )
    {
        try
        {
            // for tracing
            TraceHelper.InitTracing();

            string strAppCode  = "BPRFull";
            string strAppTitle = "BPR";
            
            IsFullVersion = AD_Utils.IsFullVersion( strAppCode );

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );

            // Only args[0] is checked; any further arguments are ignored.
            IsSilentMode = ( args.Length > 0 ) && ( args[ 0 ] == "-silent" );

            // Both -silent and -scheduled clear this flag before it is passed to LicenseHelper.
            bool bSetUacSupport = true;

            if ( args.Length > 0 && args[ 0 ] == "-silent" )
                bSetUacSupport = false;

            MailProfile profile = new MailProfile();
            profile.LoadFromFile();

            // In the free version, a scheduled run sends a notice and returns before any license
            // or UI work.
            if ( args.Length > 0 && args[ 0 ] == "-scheduled" )
            {
                bSetUacSupport = false;

                if ( !IsFullVersion )
                {
                    Notifier notifier = new Notifier();
                    notifier.Send( profile, "Scheduled reports are not available in the free version." );
                    System.Diagnostics.Trace.TraceInformation( "Scheduled run skipped in free version mode" );
                    return;
                }

                profile.IsVerified = true;
            }

            // LicenseHelper gets this fixed argument, not the program's own arguments.
            string[] args2 = new string[ 1 ]; args2[ 0 ] = "-silencedll";

            License = new LicenseHelper( strAppCode, strAppTitle, args2, bSetUacSupport, IsFullVersion );

            // The free version skips the license check entirely.
            if ( IsFullVersion )
            {
                if ( !License.CheckLicense() )
                {
                    if ( profile.IsVerified )
                    {
                        Notifier notifier = new Notifier();
                        notifier.Send( profile, "The license check failed. The scheduled report was not created." );
                        System.Diagnostics.Trace.TraceInformation( "License check failed in scheduled mode" );
                    }
                    return;
                }
            }

            ConfigureAbout();

            // The restarted process gets -isadmin, which matches no branch here, so it goes on to
            // Application.Run.
            if ( args.Length > 0 && args[ 0 ] == "-silent" )
            {
                string locn = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                System.Diagnostics.Process.Start( locn, "-isadmin" );
                return;
            }

            Application.Run( new MainForm( profile ) );

        }
        catch ( Exception ex )
        {
            // Catches any exception from startup or from the MainForm message loop, traces it,
            // then shows it with its stack trace.
            string strErr = "Application caused following error: " + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine;
            System.Diagnostics.Trace.TraceInformation( strErr );
            MessageBox.Show( strErr,
                             Templates.TEXT_ERROR_FATAL,
                             MessageBoxButtons.OK, MessageBoxIcon.Hand );
        }
    }


    public static void ConfigureAbout()
    {
        About.SetProductInfoByAssembly();
        About.iconImage = Templates.BPRIcon.ToBitmap();
        About.SetProductTypeAndStatus( License );
        // For example, the full version gives "BPRv2Full" and the free version "BPRv2Free".
        About.productCode = "BPRv2" + ( IsFullVersion ? "Full" : "Free" );
        About.SetUrlsDefault( "BPRv2" );
        About.SetTechSupportDefault();
        About.bShowUpdSettingsBtn = true;
        About.SetCheckLicenseInfo( License );
    }
}
