/*
 * Declares Kernel32 imports that lock a global memory handle to get a pointer and then unlock it
 * again.
 */
using System;
using System.Runtime.InteropServices;

namespace PrivaLio.DirectoryObjectPicker
{
    internal class PInvoke
    {
        [DllImport("Kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr hMem);
        [DllImport("Kernel32.dll")]
        public static extern bool GlobalUnlock(IntPtr hMem);
    }
}
