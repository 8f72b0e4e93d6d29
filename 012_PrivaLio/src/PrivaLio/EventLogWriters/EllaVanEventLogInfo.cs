namespace PrivaLio.EventLogWriters
{
    /// <summary>
    /// Fields every event written for a managed object carries.
    /// </summary>
    public class EllaVanEventLogInfo
    {
        public string ManagedObject = string.Empty;
        public string WhereDetected = string.Empty;
    }

    /// <summary>
    /// Event log category of an event.
    /// </summary>
    public enum EllaVanEventCategory
    {
        GeneralCategory
    }

    /// <summary>
    /// General events; the value is the event ID.
    /// </summary>
    public enum GeneralEventType
    {
        evError,
        evWarning,
        evStopError,
        evStopWarning
    }
}
