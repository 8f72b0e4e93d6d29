using System;
using System.Management;

namespace PrivaLio.FSCR
{
    public class VssWMI
    {
        /// <summary>
        /// Get Windows Version
        /// </summary>
        public static string getVersionOS(string server)
        {
            string ver = string.Empty;
            // Queries the remote root\CIMV2 namespace under the current process credentials. Only
            // the first Win32_OperatingSystem instance is read, and the result is empty if none is
            // returned.
            ManagementObjectSearcher moUser = new ManagementObjectSearcher(GetShadowNamespace(server), "Select * from Win32_OperatingSystem");
            foreach (ManagementObject moResult in moUser.Get())
            {
                ver = (string)moResult["Version"];
                break;
            }
            return ver;
        }
        // Static method to create a shadow copy.
        public static string createShadow(string server, string volume)
        {
            string a = string.Empty;

            // Get the Win32_ShadowCopy WMI class...

            ManagementClass moClass = new ManagementClass(GetShadowNamespace(server), "Win32_ShadowCopy", null);

            // Get the input parameters for the create method.

            ManagementBaseObject inParams = moClass.GetMethodParameters("Create");

            // Set volume and context parameters.

            inParams.SetPropertyValue("Volume", volume);
            // ClientAccessible sets the shadow copy's VSS context. Create reports failure through
            // its return value, which is not checked here; a null or empty ShadowID is the only
            // failure detected.
            inParams.SetPropertyValue("Context", "ClientAccessible");

            // Execute the create method passing the input parameters.

            ManagementBaseObject outParams = moClass.InvokeMethod("Create", inParams, null);
            // Read the shadow ID.

            a = (string)outParams["ShadowID"];
            // A null or empty ShadowID is treated as a failure.
            if (string.IsNullOrEmpty(a))
                throw new Exception();
            return a;
        }
        public static void deleteShadow(string server, string shadowId)
        {
            // The ID is escaped so that quotes or backslashes cannot end the WQL string literal
            // early. Only the first match is deleted; no match does nothing.
            ManagementObjectSearcher moUser = new ManagementObjectSearcher(GetShadowNamespace(server), "select * from Win32_ShadowCopy where ID=\"" + EscapeWql(shadowId) + "\"");
            foreach (ManagementObject moResult in moUser.Get())
            {
                moResult.Delete();
                break;
            }
            return;
        }
        public static string getShadowDevice(string server, string shadowId)
        {
            string res = string.Empty;
            ManagementObjectSearcher moUser = new ManagementObjectSearcher(GetShadowNamespace(server), "select * from Win32_ShadowCopy where ID=\"" + EscapeWql(shadowId) + "\"");
            foreach (ManagementObject moResult in moUser.Get())
            {
                // Returns an empty string when no shadow copy has this ID.
                res = (string)moResult["DeviceObject"];
                break;
            }
            return res;
        }

        public static string GetShadowNamespace(string server)
        {
            return "\\\\" + server + "\\root\\CIMV2";
        }

        static string EscapeWql(string value)
        {
            if (value == null)
                return string.Empty;
            // Backslashes are doubled first; escaping the quotes first would double the
            // backslashes added for them.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }

}
