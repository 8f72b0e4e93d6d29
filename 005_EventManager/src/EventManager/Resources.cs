namespace EventManager
{
    /// <summary>
    /// Texts added to an event's keywords in the database for audit results.
    /// </summary>
    internal static class Resources
    {
        internal const string AuditFailure = " Audit Failure";
        internal const string AuditSuccess = " Audit Success";
    }
}
