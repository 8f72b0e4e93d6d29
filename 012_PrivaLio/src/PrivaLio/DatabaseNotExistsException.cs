using System;

namespace PrivaLio
{
    /// <summary>
    /// The database named in the connection settings is not on the server.
    /// </summary>
    public class DatabaseNotExistsException : Exception
    {
        public DatabaseNotExistsException(string message)
            : base(message)
        {
        }
    }
}
