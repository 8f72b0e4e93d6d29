namespace PrivaLio.SqlServerManagement
{
    /// <summary>
    /// Network protocols of an SQL Server instance.
    /// </summary>
    public enum ServerProtocolType
    {
        SharedMemory,
        NamedPipes,
        TCPIP,
        VIA
    }

    /// <summary>
    /// Bitness of the SQL Server WMI provider to connect to.
    /// </summary>
    public enum WMIProviderArchitecture
    {
        x32,
        x64
    }
}
