/*
 * Writes entries to the Windows event log through one shared EventLog, under the source name held
 * in the static SourceID. GetInstance lazily creates both the singleton and that EventLog. Each
 * LogEvent overload copies SourceID onto the EventLog just before writing, so a SetSourceId call
 * takes effect on the next entry. Failed writes are caught and reported through Trace, and the
 * message itself is also traced when non-empty so it still reaches some output.
 */
using System;
using System.Diagnostics;

namespace PrivaLio
{
    public class CEventLog
    {
        #region Constants

        /// <summary>
        /// Static, so every caller shares one source name; it is read at write time, not when the
        /// instance is created.
        /// </summary>
        public static string SourceID = "EllaVanReports";
        protected static CEventLog s_pInstance = null;
        protected static EventLog systemLog = null;

        #endregion

        public static void SetSourceId(string source)
        {
            try
            {
                SourceID = source;
            }
            catch(Exception ex)
            {
                Trace.TraceWarning(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only this method creates systemLog. If LogEvent runs while it is still null, the write
        /// throws and the catch only traces it.
        /// </summary>
        public static CEventLog GetInstance()
        {
            try
            {
                if (s_pInstance == null)
                    s_pInstance = new CEventLog();
            
                if (systemLog == null)
                    systemLog = new EventLog();
            }
            catch(Exception ex)
            {
                Trace.TraceWarning(ex.Message + ex.StackTrace);
            }
            return s_pInstance;
        }

        public void LogEvent(EventLogEntryType eType, string eMessage)
        {
            // Uses event ID 0 and category 0 for callers that need neither.
            LogEvent(eType,eMessage,0,0);
        }

        public void LogEvent(EventLogEntryType eType, string eMessage,int eID,short category)
        {
            try
            {
                // WriteEntry registers the source if it does not exist yet, which needs rights the
                // process may lack; that case surfaces as the SecurityException caught below.
                systemLog.Source = CEventLog.SourceID;
                systemLog.WriteEntry(eMessage, eType, eID, category);
            }
            catch (System.Security.SecurityException se)
            {
                Trace.TraceWarning("CEventLog.LogEvent: " + se.Message);
                if (!String.IsNullOrEmpty(eMessage))
                {
                    Trace.TraceInformation("CEventLog.LogEvent WriteEntry: " + eMessage);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("CEventLog.LogEvent: " + ex.Message + ex.StackTrace);
                if (!String.IsNullOrEmpty(eMessage))
                {
                    Trace.TraceInformation("CEventLog.LogEvent WriteEntry: " + eMessage);
                }
            }
        }
        /// <summary>
        /// Matching is exact and case-sensitive: "error", an unknown word or null all fall to
        /// default and are written as Information.
        /// </summary>
        public void LogEvent(string entrytype, string entrymessage)
        {
            EventLogEntryType eventType;
            try
            {
                systemLog.Source = CEventLog.SourceID;
                switch (entrytype)
                {
                    case "Information": 
                        eventType = EventLogEntryType.Information;
                        break;
                    case "Warning": 
                        eventType = EventLogEntryType.Warning;
                        break;
                    case "Error": 
                        eventType = EventLogEntryType.Error;
                        break;
                    default: 
                        eventType = EventLogEntryType.Information;
                        break;
                }

                systemLog.WriteEntry(entrymessage, eventType);
            }
            catch (System.Security.SecurityException se)
            {
                Trace.TraceWarning("CEventLog.LogEvent(N): " + se.Message);
                if (!String.IsNullOrEmpty(entrymessage))
                {
                    Trace.TraceInformation("CEventLog.LogEvent WriteEntry: " + entrymessage);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("CEventLog.LogEvent(N): " + ex.Message + ex.StackTrace);
                if (!String.IsNullOrEmpty(entrymessage))
                {
                    Trace.TraceInformation("CEventLog.LogEvent WriteEntry: " + entrymessage);
                }
            }
        }
    }
}
