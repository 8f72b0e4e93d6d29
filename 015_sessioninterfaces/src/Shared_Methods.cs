using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using PrivaLio;

namespace sessioninterfaces
{
    /// <summary>
    /// Helpers shared by the providers: managed object names, provider settings in the registry,
    /// report and repository paths.
    /// </summary>
    public static class Shared_Methods
    {
        private static readonly char[] EncodedChars = "%\\/:*?\"<>|".ToCharArray();

        /// <summary>
        /// Managed object names become file and task names, so characters a file name cannot hold
        /// are written as %XX.
        /// </summary>
        public static string ConvertNormalToEncodedManObjName(this string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            StringBuilder sb = new StringBuilder();
            foreach (char c in name)
            {
                if (Array.IndexOf(EncodedChars, c) >= 0)
                    sb.AppendFormat("%{0:X2}", (int)c);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static string ConvertEncodedManObjNameToNormal(this string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            return Uri.UnescapeDataString(name);
        }

        /// <summary>
        /// Name of the shared variable through which the provider's report generator tells its
        /// progress.
        /// </summary>
        public static string GetProviderVariable(eSessionProvider provider)
        {
            return provider.ToString();
        }

        public static string GetProviderProductCode(eSessionProvider provider)
        {
            return provider.ToString();
        }

        /// <summary>
        /// Reads a value of the product's key in HKLM (also under Wow6432Node); empty when absent.
        /// </summary>
        public static string GetProviderRegistryValue(string productCode, string valueName)
        {
            return RegistryKeys.ReadKey(valueName, productCode).ToString();
        }

        /// <summary>
        /// A value the 32-bit installer wrote under Wow6432Node is copied to the provider's own key
        /// when that key lacks it.
        /// </summary>
        public static void RepairRegistryValue(string valueName, eSessionProvider provider)
        {
            new RegistryClass(GetProviderProductCode(provider)).CopyCRSToDS(valueName);
        }

        public static string GetProviderSubscriptionFilePath(string managedObjectName, eSessionProvider provider)
        {
            return Path.Combine(Path.Combine(Path.Combine(GetConsoleDefaultRepositaryPath(), ResourcesEx.SubscriptionFolderName),
                GetProviderProductCode(provider)), managedObjectName + ".xml");
        }

        /// <summary>
        /// Reads the version from the computer's registry; Unknown when it cannot be read.
        /// </summary>
        public static WindowsVersion GetWindowsVersion(string computerName)
        {
            try
            {
                using (RegistryKey hklm = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, computerName))
                using (RegistryKey key = hklm.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion"))
                {
                    switch (Convert.ToString(key.GetValue("CurrentVersion")))
                    {
                        case "5.2": return WindowsVersion._2003;
                        case "6.0": return WindowsVersion._vista;
                        case "6.1": return WindowsVersion._7;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("GetWindowsVersion({0}): {1}", computerName, e.Message);
            }
            return WindowsVersion.Unknown;
        }

        public static string GetConsoleDefaultRepositaryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EllaVan");
        }

        /// <summary>
        /// The console core is installed beside this assembly.
        /// </summary>
        public static string GetEMC_CorePath()
        {
            return Path.GetDirectoryName(typeof(Shared_Methods).Assembly.Location);
        }

        public static void Perform_GC()
        {
            AD_Utils.Perform_GC();
        }

        public static string RemoveHTMLTags(string text)
        {
            return Regex.Replace(text, "<[^>]*>", string.Empty);
        }

        /// <summary>
        /// Ends the report generator a session report was started with.
        /// </summary>
        public static void Kill_Session_Process(eSessionProvider provider)
        {
            foreach (Process p in Process.GetProcessesByName("reportcreater"))
            {
                try { p.Kill(); }
                catch (Exception e) { Trace.TraceError("Kill_Session_Process: " + e.Message); }
            }
        }

        /// <summary>
        /// The current user at the user's domain, as the tools propose for a first recipient.
        /// </summary>
        public static string GetAdminDefaultMail()
        {
            string domain = Environment.GetEnvironmentVariable("USERDOMAIN");
            return !string.IsNullOrEmpty(domain) ? string.Format("{0}@{1}", Environment.UserName, domain.ToLower()) : "user@domain";
        }
    }

    /// <summary>
    /// Report viewing for the event log manager.
    /// </summary>
    public static class ELM_Methods
    {
        /// <summary>
        /// Parameters of an unattended report, read from the file the console leaves for it.
        /// </summary>
        public class QuietReporingFile
        {
            public string MO_name;
            public string compname;
            public string eventlog;
            public string start_date;
            public string end_date;
            public string ReportPath;
        }

        /// <summary>
        /// The viewer's name is one of the hidden strings, so the file goes to the shell.
        /// </summary>
        public static void RunELMReportFileViewer(string reportFileName)
        {
            Process.Start(new ProcessStartInfo(reportFileName) { UseShellExecute = true });
        }
    }

    /// <summary>
    /// Holder of hidden strings; they are not in the tree.
    /// </summary>
    internal static class AUX
    {
        public static readonly string iv_PGXLSX = string.Empty;
        public static readonly string iv_EMC_ASSSM = string.Empty;
        public static readonly string iv_EMC_INCMIH = string.Empty;
        public static readonly string iv_ERR_GETCF = string.Empty;
    }

    /// <summary>
    /// Holder of hidden strings; they are not in the tree.
    /// </summary>
    internal static class RESXP
    {
        public static readonly string iv_SM_TEMPLATE = string.Empty;
        public static readonly string iv_SM_XML = string.Empty;
    }
}
