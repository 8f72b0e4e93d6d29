namespace PrivaLio.DataBase
{
    /// <summary>
    /// Change type of an audit event; its value is the event ID written to the event log.
    /// </summary>
    public enum EventLogChangeType
    {
    }
}
