/*
 * Recognizes the WMI failure raised when the SQL Server WMI provider is missing, and rethrows it
 * as this exception wrapping the original.
 */
using System;

namespace PrivaLio.SqlServerManagement
{
    public partial class WMIProviderNotAvailableException : Exception
    {
        static readonly string SourceProviderNotAvailable = ResourceLookup.GetResourceString(631189532);

        /// <summary>
        /// True only for an exact FileNotFoundException, not a subclass, whose Source equals the
        /// resource string.
        /// </summary>
        public static bool CheckProviderNotAvailable(Exception exc)
        {
            if (typeof(System.IO.FileNotFoundException) == exc.GetType()
                && SourceProviderNotAvailable == exc.Source)
                return true;
            return false;
        }

        public static void ThrowExceptionProviderNotAvailable(Exception exc)
        {
            throw new WMIProviderNotAvailableException(DialogTextResources.GetQuinaryText(), exc);
        }
    }
}
