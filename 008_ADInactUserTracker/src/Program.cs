using System;
using System.Diagnostics;
using IUTLib;
using PrivaLio;

namespace ADInactUserTracker
{
    /// <summary>
    /// Start of the tracker. Its scheduled task runs it with CmdLineParser's switches
    /// (-domainname=corp -smtpserv=mail ...) or with -profile="name": tracing, licence and edition,
    /// the event-log source and the default list files beside the program, then one run.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The tracker's key under HKLM\Software\EllaVan, where its other settings live too.
        /// </summary>
        private const string ProductRegistryKey = "Inactive Users Tracker";

        internal static LicenseHelper MLh;
        internal static bool MbFullVersion;
        internal static int TraceLevel;
        internal static bool WriteEventLog = true;

        [STAThread]
        private static void Main(string[] args)
        {
            TraceHelper.InitTracing();
            TraceLevel = (int)TraceHelper.TraceLevel;
            Trace.TraceInformation("command line: " + string.Join(" ", args));

            MbFullVersion = AD_Utils.IsFullVersion(ProductRegistryKey);
            MLh = new LicenseHelper(ProductRegistryKey, Properties.Resources.STR_Inactive_User_Tracker, new string[0], false, MbFullVersion);
            // As the product's other scheduled programs do, the full edition runs only under a
            // valid licence or trial.
            if (MbFullVersion && !MLh.CheckLicense())
            {
                Trace.TraceError("The full version has no valid licence.");
                return;
            }
            CmdLineParser.MbFullVersion = MbFullVersion;

            CEventLog.SetSourceId(ProductRegistryKey);
            CheckFilesClass.CheckUsingFiles(new[] { "filter.txt", "omitdclist.txt", "omitoulist.txt" });

            new CNotifier().Run(args);
        }
    }
}
