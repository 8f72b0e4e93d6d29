using Microsoft.Win32;

namespace PrivaLio
{
    /// <summary>
    /// A job's settings key (HKLM\SOFTWARE\EllaVan\job).
    /// </summary>
    public class RegistryClass
    {
        private readonly string job;

        public RegistryClass(string job)
        {
            this.job = job;
        }

        /// <summary>
        /// Copies the settings the 32-bit installer stored for the job (under Wow6432Node) to the
        /// job's own key, each value only where the job's key lacks it.
        /// </summary>
        public void CopyCRSToDS()
        {
            CopyCRSToDS(null);
        }

        /// <summary>The same for the one value valueName, where the installer stored it (every value where null).</summary>
        public void CopyCRSToDS(string valueName)
        {
            using (RegistryKey source = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\EllaVan\" + job))
            {
                if (source == null || (valueName != null && source.GetValue(valueName) == null))
                    return;
                using (RegistryKey target = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan\" + job))
                {
                    foreach (string name in valueName == null ? source.GetValueNames() : new[] { valueName })
                        if (target.GetValue(name) == null)
                            target.SetValue(name, source.GetValue(name), source.GetValueKind(name));
                }
            }
        }
    }
}
