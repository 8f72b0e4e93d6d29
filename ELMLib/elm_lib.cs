using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using PrivaLio.AgentsHelper;

namespace ELMLib
{
    /// <summary>
    /// Where the event manager keeps its data, and the per-profile settings of the database import.
    /// Settings are read from HKLM\SOFTWARE\EllaVan\Event Log Manager; data lives under the common
    /// application data folder.
    /// </summary>
    public static class elm_lib
    {
        /// <summary>
        /// Subkey of a profile's key that holds the database import settings.
        /// </summary>
        public const string DbImporterRegistryKey = "DBImporter";

        internal const string RegistryKey = @"SOFTWARE\EllaVan\Event Log Manager";

        const string SyslogServiceName = "EllaVan Syslog";

        /// <summary>
        /// The event manager's data folder: statistics, quiet-report parameters and one folder per
        /// profile.
        /// </summary>
        public static string GetELMWorkingDir()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EllaVan"), "Event Log Manager");
        }

        /// <summary>
        /// The profile's own data folder (settings, notifier state, alert times, error lists).
        /// </summary>
        public static string GetPathToDataFolder(string profile)
        {
            return Path.Combine(GetELMWorkingDir(), profile);
        }

        /// <summary>
        /// Folder that receives the database files whose import is deferred, one subfolder per
        /// profile: the "ImportPath" value, else "DbImport" in the working folder.
        /// </summary>
        public static string GetImportToDbPath()
        {
            string path = Convert.ToString(ReadValue(RegistryKey, "ImportPath", string.Empty));
            return string.IsNullOrEmpty(path) ? Path.Combine(GetELMWorkingDir(), "DbImport") : path;
        }

        /// <summary>
        /// 1 defers every import to the import folder; 0 (the default) imports at once.
        /// </summary>
        public static int GetImportToDbMode(string profile)
        {
            return Convert.ToInt32(ReadValue(ProfileImportKey(profile), "ImportMode", 0));
        }

        /// <summary>
        /// Whether the full event descriptions go to the database too (off by default).
        /// </summary>
        public static bool GetWriteDescriptionsState(string profile)
        {
            return Convert.ToBoolean(ReadValue(ProfileImportKey(profile), "WriteDescriptions", 0));
        }

        /// <summary>
        /// Makes the running syslog service read its settings again by restarting it.
        /// </summary>
        public static void UpdateSyslogService()
        {
            ServiceHelper service = new ServiceHelper(Environment.MachineName, SyslogServiceName);
            service.StopService();
            service.RunService(true);
        }

        public static Mutex CreateMutex(bool initiallyOwned, string name, out bool createdNew)
        {
            return new Mutex(initiallyOwned, name, out createdNew);
        }

        static string ProfileImportKey(string profile)
        {
            return RegistryKey + "\\" + profile + "\\" + DbImporterRegistryKey;
        }

        internal static object ReadValue(string keyName, string valueName, object defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                return key == null ? defaultValue : key.GetValue(valueName, defaultValue);
            }
        }
    }
}
