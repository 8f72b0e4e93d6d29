using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Wix3Lib
{
    static class Win32SDK
    {
        // A scheduled task logs its account on as a batch job.
        private const int LOGON32_LOGON_BATCH = 4;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// True when the account logs on the way the scheduled task will run it; otherwise
        /// errorDetails holds the system's reason.
        /// </summary>
        public static bool CheckSchedTaskAccount(string domain, string user, string password, out string errorDetails)
        {
            IntPtr token;
            if (!LogonUser(user, domain, password, LOGON32_LOGON_BATCH, LOGON32_PROVIDER_DEFAULT, out token))
            {
                errorDetails = new Win32Exception(Marshal.GetLastWin32Error()).Message;
                return false;
            }
            CloseHandle(token);
            errorDetails = string.Empty;
            return true;
        }
    }
}
