/*
 * Declares the platform-invoke entry points and marshaling types used to set or change a Windows
 * account password through Netapi32. It also declares LogonUser for checking credentials and
 * CloseHandle for releasing the token handle that LogonUser returns. No logic lives here: callers
 * pass the strings and read the returned status.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native methods designed to perform the password changes
/// </summary>
internal static class  NativeMethods
    {
        #region Structures
        
        /// <summary>
        /// Sequential Unicode layout, so the single string field is marshaled as a pointer to a
        /// wide string, which is the buffer NetUserSetInfo receives by ref.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PasswordInfo
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Password;
        }

        #endregion

        #region Return codes enum

        /// <summary>
        /// Status codes are returned directly by the Netapi32 functions; a code that is not listed
        /// still arrives as its raw integer cast to this enum.
        /// </summary>
        public enum NetApiStatus
        {

            NERR_Success = 0,
            NERR_Access_Denied = 5,
            NERR_Invalid_Password = 86,
            NERR_InvalidComputer = 2351,
            NERR_NotPrimary = 2226,
            NERR_UserNotFound = 2221,
            NERR_PasswordTooShort = 2245,
            NERR_DomainUnavailable = 1351
            
        }
        #endregion

        #region netutil dll methods

        /// <summary>
        /// On failure parm_err receives the index of the offending parameter; what buf must hold
        /// depends on the level passed.
        /// </summary>
        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern NetApiStatus NetUserSetInfo([MarshalAs(UnmanagedType.LPWStr)] string servername, [MarshalAs(UnmanagedType.LPWStr)] string username, int level, ref PasswordInfo buf, ref int parm_err);

        [DllImport("Netapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern NetApiStatus NetUserChangePassword(string domain, string username, string oldpassword, string newpassword);

        /// <summary>
        /// The strings are passed as IntPtr, so the caller must allocate and free the unmanaged
        /// strings itself; on success phToken receives a handle that must be released with
        /// CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LogonUser(IntPtr lpszUserName, IntPtr lpszDomain, IntPtr lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        #endregion
    }
