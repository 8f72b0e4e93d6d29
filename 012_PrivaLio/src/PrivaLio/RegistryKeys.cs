using Microsoft.Win32;

namespace PrivaLio
{
    /// <summary>Values of a product's key (HKLM\SOFTWARE\EllaVan\product or its Wow6432Node copy).</summary>
    public static class RegistryKeys
    {
        /// <summary>The value from the product's key, else from its Wow6432Node copy; string.Empty where neither holds it.</summary>
        public static object ReadKey(string valueName, string product)
        {
            foreach (string root in new string[] { @"SOFTWARE\EllaVan\", @"SOFTWARE\Wow6432Node\EllaVan\" })
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey((root + product).TrimEnd('\\')))
                {
                    object value = key == null ? null : key.GetValue(valueName);
                    if (value != null)
                        return value;
                }
            }
            return string.Empty;
        }
    }
}
