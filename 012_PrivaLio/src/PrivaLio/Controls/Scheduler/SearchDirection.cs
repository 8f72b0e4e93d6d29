namespace PrivaLio.Controls.Scheduler
{
    /// <summary>
    /// Whether a date search goes on from a moment (Forward) or back from it (Backward).
    /// </summary>
    public enum SearchDirection
    {
        Forward,
        Backward
    }
}
