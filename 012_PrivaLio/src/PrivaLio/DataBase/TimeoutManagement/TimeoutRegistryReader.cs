/*
 * Supplies database timeouts in seconds by reading two named settings through DB_Utils on every
 * property get, without caching. A missing, non-numeric or negative value falls back to 30 for
 * connecting or 1800 for operations.
 */
using System;
using System.Diagnostics;

namespace PrivaLio.Database.TimeoutManagement
{
    /// <summary>
    /// Database timeouts reader from registry. Used for SQL commands, opening connections, operations in SP.
    /// </summary>
    public class TimeoutRegistryReader : IDatabaseTimeout
    {
        private const int DEFAULT_CONNECTION_TIMEOUT = 30;
        private const int DEFAULT_OPERATION_TIMEOUT = 1800;

        #region IDatabaseTimeout Members

        public int ConnectionTimeout
        {
            get { return ConvertValueToUnsingnedInteger(GetSetting(ResourceLookup.GetResourceString(631195127)), DEFAULT_CONNECTION_TIMEOUT); }
        }

        public int OperationTimeout
        {
            get { return ConvertValueToUnsingnedInteger(GetSetting(ResourceLookup.GetResourceString(631161204)), DEFAULT_OPERATION_TIMEOUT); }
        }

        #endregion

        /// <summary>
        /// The input is an object because the stored setting may not be a string. "45" gives 45 and
        /// "0" gives 0, while null, "abc" or "-5" give the default.
        /// </summary>
        private int ConvertValueToUnsingnedInteger(object val, int defaultValue)
        {
            int result = defaultValue;
            if (val != null)
            {
                try
                {
                    string valStr = val.ToString();
                    if (!int.TryParse(valStr, out result) || result < 0)
                        result = defaultValue;
                }
                catch (Exception ex)
                {
                    // Only ToString can throw here, and result still holds the default, so the
                    // warning is the only effect.
                    Trace.TraceWarning(ResourceLookup.GetResourceString(631161102), ex.ToString());
                }
            }
            return result;
        }

        private object GetSetting(string name)
        {
            return DB_Utils.GetRegistryDBSetting(ResourceLookup.GetResourceString(631161543), ResourceLookup.GetResourceString(631165819), name);
        }
    }
}
