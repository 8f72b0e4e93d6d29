/*
 * Formats a DateTime as a sortable yyyyMMdd_HHmmss stamp for file names.
 */
using System;

namespace PrivaLio.Common
{
    public static class FileNameGenerator
    {
        public static string GenerateFromDate(DateTime dt)
        {
            return dt.ToString("yyyyMMdd_HHmmss");
        }
    }
}
