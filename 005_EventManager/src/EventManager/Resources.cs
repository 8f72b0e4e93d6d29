namespace EventManager
{
    /// <summary>Texts added to an event's keywords on its import into the database.</summary>
    internal static class Resources
    {
        public static string AuditFailure { get { return " Audit Failure"; } }
        public static string AuditSuccess { get { return " Audit Success"; } }
    }
}
