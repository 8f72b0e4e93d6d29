/*
 * Flattens audit records and general status records into ordered insertion strings and writes them
 * to the event log under a product code. Audit events use the record's ChangeType as the event id,
 * and each time field is written as two strings. General events use the GeneralEventType as the
 * id, always in GeneralCategory, with a severity derived from that type.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Diagnostics;
using PrivaLio.DataBase;
using PrivaLio.ServerManagement;
using System.Data.SqlTypes;

namespace PrivaLio.EventLogWriters
{
    public class SCOMEventWriter
    {
        private EllaVanSCOMEventWriter m_Writer = null;

        #region public functions
        /// <summary>
        /// Writes the event.
        /// </summary>
        /// <param name="data">The data.</param>
		/// <param name="auditType">Entry type of the audit.</param>
		/// <param name="categoryId">The category ID.</param>
		/// <param name="sProductCode">Code of the event Source</param>
        public void WriteEvent(EllaVanEventLogAuditInfo data, EventLogEntryType auditType, EllaVanEventCategory categoryId, string sProductCode)
        {
            // The fixed part is exactly 11 strings: ManagedObject, 2 x 2 time strings and six text
            // fields. Details are appended after them.
            List<string> eventStrings = new List<string>(11 + data.Details.Count);

            eventStrings.Add(data.ManagedObject);
            writeTime(eventStrings, data.TimeDetected);
            writeTime(eventStrings, data.TimeChanged);
            eventStrings.Add(data.WhoChanged);
            eventStrings.Add(data.ObjectType);
            eventStrings.Add(data.ObjectPath);
            eventStrings.Add(data.WhereDetected);
            eventStrings.Add(data.WhereChanged);
            eventStrings.Add(data.InternalObjectName);
            if (data.Details.Count > 0)
                eventStrings.InsertRange(eventStrings.Count, data.Details);

            // The numeric ChangeType value is the event id, so reports read positions 0 to 10 and
            // then the details.
            EllaVanEventLog.WriteEventWithParams(sProductCode, (int)data.ChangeType, (int)categoryId, auditType, eventStrings.ToArray());
        }

        private static void writeTime(List<string> eventStrings, DateTime dt)
        {
            // An unset time becomes one year after SqlDateTime.MinValue, which is 1754-01-01, so
            // readers get a date a SQL datetime column can hold.
            if (dt == DateTime.MinValue)
                dt = ((DateTime)SqlDateTime.MinValue).AddYears(1);

            // The first string is in local time with the current culture's default format. The
            // second, below, formats the value as stored.
            eventStrings.Add(dt.ToLocalTime().ToString());
            //обратная совместимость со старыми отчетами
            try
            {
                eventStrings.Add(dt.ToString(EllaVanSCOMEventWriter.DTMask));
            }
            catch
            {
                // Keeps two strings per time field even when formatting fails, so later positions
                // do not shift.
                eventStrings.Add(string.Empty);
            }
        }

        /// <summary>
        /// Writes the event.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="data">Extended data</param>
        /// <param name="sProductCode">Code of the event Source</param>
        public void WriteEvent(GeneralEventType eventType, GeneralCategoryEventInfo data, string sProductCode)
        {
            // A null record writes nothing and reports nothing.
            if (data == null)
                return;

            List<string> eventStrings = new List<string>();
            eventStrings.Add(data.ManagedObject);
            eventStrings.Add(data.WhereDetected);
            eventStrings.Add(data.UserNameUnderRunAs);
            // Only evError and evWarning add location and message, giving 5 strings. Other types,
            // including evStopError and evStopWarning, write 3.
            if (eventType == GeneralEventType.evError || eventType == GeneralEventType.evWarning)
            {
                eventStrings.Add(data.ErrorLocation);
                eventStrings.Add(data.ErrorMessageText);
            }
            // Types not listed in the switch stay Information.
            EventLogEntryType auditType = EventLogEntryType.Information;
            switch (eventType)
            {
                case GeneralEventType.evError:
                case GeneralEventType.evStopError:
                    auditType = EventLogEntryType.Error;
                    break;
                case GeneralEventType.evWarning:
                case GeneralEventType.evStopWarning:
                    auditType = EventLogEntryType.Warning;
                    break;
            }

            EllaVanEventLog.WriteEventWithParams(sProductCode, (Int32)eventType, (Int32)EllaVanEventCategory.GeneralCategory, auditType,
                              eventStrings.ToArray());
        }
        #endregion
    }
}
