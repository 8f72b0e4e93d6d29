using System;

namespace PrivaLio
{
    /// <summary>
    /// The database belongs to another product or has no version table.
    /// </summary>
    public class IncompatibleDatabaseException : Exception
    {
        public IncompatibleDatabaseException(string message)
            : base(message)
        {
        }
    }
}
