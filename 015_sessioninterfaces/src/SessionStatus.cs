namespace sessioninterfaces
{
    /// <summary>
    /// Outcome of a session. Complete and Completed are older names of Success.
    /// </summary>
    public enum SessionStatus
    {
        Success = 0,
        Complete = Success,
        Completed = Success,
        Warning = 1,
        Error = 2,
        Failed = 3,
        Unable = 4,
        Unexisted = 5
    }

    /// <summary>
    /// State of a report run.
    /// </summary>
    public enum SessionReportRunnerStatus
    {
        Running,
        Success,
        Failed,
        Canceled
    }

    /// <summary>
    /// How the provider is opened for a managed object.
    /// </summary>
    public enum ProviderParameterStyle
    {
        WindowsAccount
    }

    /// <summary>
    /// Windows version of a scanned computer.
    /// </summary>
    public enum WindowsVersion
    {
        Unknown = 0,
        _2003,
        _vista,
        _7
    }
}
