namespace PrivaLio
{
    /// <summary>Values of a product's key (HKLM\SOFTWARE\EllaVan\product or its Wow6432Node copy).</summary>
    public static class RegistryKeys
    {
        /// <summary>The value, or string.Empty where the key or value is absent.</summary>
        public static object ReadKey(string valueName, string product)
        {
            using (Microsoft.Win32.RegistryKey key = LicenseHelper.OpenProductKey(product, false))
                return key == null ? string.Empty : key.GetValue(valueName, string.Empty);
        }
    }
}
