namespace SyslogLib
{
    /// <summary>
    /// The .NET Remoting contract of the product's syslog service: the event manager asks the running
    /// service, over an IPC channel, to hand over the syslog messages it has stored as adevt files.
    /// </summary>
    public interface ISyslogCommunication
    {
        /// <summary>
        /// Writes the pending syslog messages out as adevt files in the syslog folder of each profile;
        /// false when the service could not write them.
        /// </summary>
        bool GetAdevtFiles();
    }
}
