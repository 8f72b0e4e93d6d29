/*
 * Looks up a product's install folder in the local machine registry, trying the native view first
 * and then the 32-bit-on-64-bit view, and returns an empty string when neither key exists.
 */
using Microsoft.Win32;

namespace IUTLib
{
    public static class HelperFunc
    {
        public static string GetPath(string productcode)
        {
            string path = string.Empty;

            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Ellavan\\" + productcode);
            if (key == null)
                key = Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\Ellavan\\" + productcode);
            if (key != null)
            {
                path = key.GetValue("InstallPath", false).ToString();
            }
            return path;
        }
    }
}
