using System;
using System.Diagnostics;

namespace PrivaLio.ServerManagement
{
    /// <summary>
    /// Writes events with insertion strings, the form event monitoring reads field by field.
    /// </summary>
    public static class EllaVanEventLog
    {
        /// <summary>
        /// The product code is the event source. Failures to write go to Trace, as in CEventLog.
        /// </summary>
        public static void WriteEventWithParams(string sProductCode, int eventId, int categoryId, EventLogEntryType type, params string[] values)
        {
            try
            {
                EventInstance instance = new EventInstance(eventId, categoryId, type);
                EventLog.WriteEvent(sProductCode, instance, values);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("EllaVanEventLog.WriteEventWithParams: " + ex.Message + ex.StackTrace);
            }
        }
    }
}
