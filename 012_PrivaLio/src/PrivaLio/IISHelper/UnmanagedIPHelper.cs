namespace PrivaLio.IISHelper.IPHelper
{
    using System;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;

    /// <summary>
    /// iphlpapi declarations for reading the IPv4 TCP table with owning process IDs.
    /// </summary>
    public static class UnmanagedIPHelper
    {
        public const int AF_INET = 2;

        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern uint GetExtendedTcpTable(IntPtr tcpTable, ref int tcpTableLength, bool sort, int ipVersion, TcpTableType tcpTableType, int reserved);

        /// <summary>
        /// TCP_TABLE_CLASS.
        /// </summary>
        public enum TcpTableType
        {
            OwnerPidAll = 5
        }

        /// <summary>
        /// MIB_TCPROW_OWNER_PID; ports are in network byte order, one byte per field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TcpRow
        {
            public TcpState state;
            public uint localAddr;
            public byte localPort1;
            public byte localPort2;
            public byte localPort3;
            public byte localPort4;
            public uint remoteAddr;
            public byte remotePort1;
            public byte remotePort2;
            public byte remotePort3;
            public byte remotePort4;
            public int owningPid;
        }

        /// <summary>
        /// MIB_TCPTABLE_OWNER_PID: the row count followed by the rows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TcpTable
        {
            public uint length;
            public TcpRow row;
        }
    }
}
