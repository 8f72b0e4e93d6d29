using System;
using System.Runtime.InteropServices;

namespace PrivaLio.ProcessCreator
{
    /// <summary>
    /// dwLogonFlags of CreateProcessWithLogonW.
    /// </summary>
    [Flags]
    public enum LogonFlags
    {
        WithProfile = 0x00000001,
        NetCredentialsOnly = 0x00000002
    }

    /// <summary>
    /// dwCreationFlags of CreateProcessWithLogonW.
    /// </summary>
    [Flags]
    public enum CreationFlags
    {
        Suspended = 0x00000004,
        NewConsole = 0x00000010,
        NewProcessGroup = 0x00000200,
        UnicodeEnvironment = 0x00000400,
        SeparateWowVdm = 0x00000800,
        DefaultErrorMode = 0x04000000
    }

    /// <summary>
    /// PROCESS_INFORMATION.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ProcessInfo
    {
        public IntPtr process;
        public IntPtr thread;
        public int processId;
        public int threadId;
    }

    /// <summary>
    /// STARTUPINFOW.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct StartupInfo
    {
        public int cb;
        public string reserved;
        public string desktop;
        public string title;
        public int x;
        public int y;
        public int xSize;
        public int ySize;
        public int xCountChars;
        public int yCountChars;
        public int fillAttribute;
        public int flags;
        public short showWindow;
        public short reserved2;
        public IntPtr reserved3;
        public IntPtr stdInput;
        public IntPtr stdOutput;
        public IntPtr stdError;
    }
}
