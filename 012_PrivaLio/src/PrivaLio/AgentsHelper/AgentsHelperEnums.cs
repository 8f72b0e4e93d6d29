namespace PrivaLio.AgentsHelper
{
    /// <summary>
    /// Action the service control manager takes when a service fails.
    /// </summary>
    public enum FailureAction
    {
        none,
        restart
    }

    /// <summary>
    /// Return value of the WMI service methods.
    /// </summary>
    public enum ServiceReturnCode
    {
    }
}
