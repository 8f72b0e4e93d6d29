/*
 * Wraps the kernel32 calls that turn WOW64 file system redirection off and back on, so a 32-bit
 * process can reach the real System32 folder. Call the disable wrapper first, then pass the
 * pointer it filled to the revert wrapper; any exception from either call is traced and returned
 * as false.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PrivaLio
{
    public static class System32SysWow64Redirect
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr Wow64FsEnableRedirection);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr Wow64FsEnableRedirection);

        /// <summary>
        /// Ptr receives the saved redirection state, which must be passed unchanged to
        /// Wow64RevertWow64FsRedirect.
        /// </summary>
        public static bool Wow64DisableWow64FsRedirect(ref IntPtr Ptr)
        {
            bool returnValue = false;
            try
            {
                // A plain false return leaves its reason in the last Win32 error, because
                // SetLastError is set.
                returnValue = Wow64DisableWow64FsRedirection(ref Ptr);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Wow64DisableWow64FsRedirection failed with exception:" + ex.ToString());
                returnValue = false;
            }
            return returnValue;
        }
        public static bool Wow64RevertWow64FsRedirect(IntPtr Ptr)
        {
            bool returnValue = false;
            try
            {
                // Restores the state saved by the matching disable call.
                returnValue = Wow64RevertWow64FsRedirection(Ptr);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Wow64RevertWow64FsRedirect failed with exception:" + ex.ToString());
                returnValue = false;
            }
            return returnValue;
        }

    }
}
