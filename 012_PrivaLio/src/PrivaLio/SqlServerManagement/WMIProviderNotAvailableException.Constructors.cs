using System;

namespace PrivaLio.SqlServerManagement
{
    /// <summary>
    /// The SQL Server WMI provider is not installed on the target machine.
    /// </summary>
    public partial class WMIProviderNotAvailableException
    {
        public WMIProviderNotAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
