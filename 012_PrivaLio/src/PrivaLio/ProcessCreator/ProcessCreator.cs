/*
 * Declares Win32 calls for starting a process under other logon credentials, waiting on it,
 * reading its exit code and closing handles, plus the related constants.
 */
using System;
using System.Runtime.InteropServices;

namespace PrivaLio.ProcessCreator
{
    public class ProcessCreator
    {
        /// <summary>
        /// CharSet.Unicode with ExactSpelling binds to the W export directly; SetLastError lets
        /// callers read the Win32 error after a false return.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool CreateProcessWithLogonW(
               String principal,
               String authority,
               String password,
               LogonFlags logonFlags,
               String appName,
               String cmdLine,
               CreationFlags creationFlags,
               System.IntPtr environmentBlock,
               String currentDirectory,
               ref StartupInfo startupInfo,
               out ProcessInfo processInfo);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetExitCodeProcess(IntPtr process,
        ref uint exitCode);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint WaitForSingleObject(IntPtr handle,
        uint milliseconds);

        [DllImport("kernel32", SetLastError = true)]
        public extern static IntPtr GetStdHandle(
        IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr h);

        /// <summary>
        /// INFINITE, for WaitForSingleObject to wait with no timeout.
        /// </summary>
        public static uint Infinite = 0xFFFFFFFF;
        /// <summary>
        /// STARTF_USESTDHANDLES, which tells the new process to use the standard handles given in
        /// StartupInfo.
        /// </summary>
        public static int Startf_UseStdHandles = 0x00000100;
        /// <summary>
        /// STD_OUTPUT_HANDLE and, below, STD_ERROR_HANDLE, for GetStdHandle.
        /// </summary>
        public static int StdOutputHandle = -11;
        public static int StdErrorHandle = -12;
    }
}
