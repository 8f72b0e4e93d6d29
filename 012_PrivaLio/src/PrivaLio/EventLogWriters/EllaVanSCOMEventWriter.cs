/*
 * Base for writers that turn change data into event log entries for a product's event source. It
 * holds the delimiter and date mask that SCOMEventWriter also uses for time fields. Its static
 * WriteEvent sends a list of insertion strings to EllaVanEventLog.WriteEventWithParams unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using PrivaLio.ServerManagement;

namespace PrivaLio.EventLogWriters
{
    public abstract class EllaVanSCOMEventWriter
    {
        public const string InsertionStringsDelimeter = "\n";
        /// <summary>
        /// Format mask for the second text form of each time field written by
        /// SCOMEventWriter.writeTime.
        /// </summary>
        public const string DTMask = "yyyy-MM-dd HH:mm:sss";

        /// <summary>
        /// Each subclass decides how to turn its changes object into events for the given domain
        /// and product code.
        /// </summary>
        public abstract void WriteChangesToEventLog(object changes, string sDomainName, string sProductCode);

        public static void WriteEvent(List<string> data, string sProductCode, System.Diagnostics.EventLogEntryType auditType, 
            int eventId, int categoryID)
        {
            // The list order becomes the order of the insertion strings, so callers must keep the
            // positions the event message expects.
            EllaVanEventLog.WriteEventWithParams(sProductCode, eventId, categoryID, auditType,
                data.ToArray());
        }

        private static string[] deleteEmptyStrings(List<string> list)
        {
            return list.ToArray();
        }

        private static string[] parseDateTime(string Details)
        {
            string[] tmp = Details.Split(EllaVanSCOMEventWriter.InsertionStringsDelimeter.ToCharArray());
            string[] details = new string[tmp.Length + 1];

            for (int i = tmp.Length; i > 0; i--)
            {
                string param = tmp[i - 1];
                if (string.IsNullOrEmpty( param ))
                    details[i] = "";
                else 
                    if (string.Compare("minvalue", param, true) == 0)
                    {
                        details[i] =  ((DateTime)SqlDateTime.MinValue).ToString(EllaVanSCOMEventWriter.DTMask);
                    }
                    else
                        details[i] = tmp[i - 1];
            }
            details[0] = Details;
            return details;
        }
    }
}
