/*
 * Tells whether User Account Control is on by reading the EnableLUA policy value from the local
 * machine registry.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;

using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

using System.Diagnostics;

using PrivaLio;

namespace Wix3Lib
{
    static class ComputerInstall
    {
        internal static bool IsUACEnabled
        {
            get
            {
                try
                {
                    string RegistryKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
                    using (RegistryKey systemKey = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
                    {
                        // True only when the value's text is exactly "1". A missing key gives
                        // false, and a missing value falls back to 0, which also gives false.
                        if (null != systemKey &&
                            "1" == systemKey.GetValue("EnableLUA", 0).ToString())
                        {
                            return true;
                        }
                    }

                    return false;
                }
                catch (Exception exc)
                {
                    Trace.WriteLine("Error during UAC checking: " + exc.ToString());
                    return false;
                }
            }
        }
    }
}
