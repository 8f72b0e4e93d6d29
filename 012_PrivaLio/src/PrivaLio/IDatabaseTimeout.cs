namespace PrivaLio
{
    /// <summary>
    /// Database timeouts in seconds: for opening connections and for SQL commands.
    /// </summary>
    public interface IDatabaseTimeout
    {
        int ConnectionTimeout { get; }

        int OperationTimeout { get; }
    }
}
