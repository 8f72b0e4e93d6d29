namespace PrivaLio.DataBase.FS
{
    /// <summary>
    /// Outcome of an audited file system event.
    /// </summary>
    public enum EventType
    {
        etSuccess,
        etFailure
    }

    /// <summary>
    /// File system changes and accesses saved to the database together.
    /// </summary>
    public class FSObjectDBSave
    {
        public FSChanges fschanges;
        public FSAccesses fsaccess;
    }
}
