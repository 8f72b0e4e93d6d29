namespace sessioninterfaces.Sessions
{
    /// <summary>
    /// A session the session manager stores: its file name comes from these two values.
    /// </summary>
    public interface ISession
    {
        System.DateTime DateTimeGenerated { get; }
        eSessionProvider Provider { get; }
    }

    /// <summary>
    /// Change pending for a session until the next Save.
    /// </summary>
    public enum SessionState
    {
        Added,
        Removed
    }
}
