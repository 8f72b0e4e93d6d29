/*
 * Turns a text event record into a NewEventLogRecord and copies its extended fields into the
 * import row. Both methods override DataBaseImporter hooks. FillAdvancedRows casts its record to
 * NewEventLogRecord, so it expects records of that type, such as those ParseRecord produces.
 */
namespace EventManager
{
    using System.Data;
    using PrivaLio;
    using RepositoryLib;

    /// <summary>
    ///     Implements importing from ELM
    /// </summary>
    public class ElmDataBaseImporter: DataBaseImporter
    {
        #region method  ParseRecord(...)

        /// <summary>
        /// All parsing is left to NewEventLogRecord.Parse; the concrete type it returns is what
        /// FillAdvancedRows later casts to.
        /// </summary>
        protected override NewEventLogRecord ParseRecord(string record)
        {
            NewEventLogRecord record1 = NewEventLogRecord.Parse(record);
            return record1;
        }

        #endregion
        #region method  FillAdvRows(...)

        protected override void FillAdvancedRows(DataRow eventRow, EventLogRecord record)
        {
            // A direct cast, so a record of any other EventLogRecord subtype throws
            // InvalidCastException here instead of yielding null.
            NewEventLogRecord newRecord = (NewEventLogRecord) record;
            eventRow["OpCode"] = newRecord.OpCode;

            // Bit 0x20000000000000 (audit success) is tested before 0x10000000000000 (audit
            // failure), so a record carrying both flags gets only the audit-success suffix.
            if ((newRecord.HKeywords & 0x20000000000000) == 0x20000000000000)
            {
                eventRow["Keywords"] = newRecord.Keywords + Resources.AuditSuccess;
            }
            else if ((newRecord.HKeywords & 0x10000000000000) == 0x10000000000000)
            {
                eventRow["Keywords"] = newRecord.Keywords + Resources.AuditFailure;
            }
            else
                eventRow["Keywords"] = newRecord.Keywords;

            // A negative Level leaves the Level column untouched, so it keeps whatever the row
            // already held.
            if (newRecord.Level >= 0)
                eventRow["Level"] = newRecord.Level;

            eventRow["ActivityID"] = newRecord.ActivityID;
            eventRow["RelatedActivityID"] = newRecord.RelatedActivityID;
            eventRow["Qualifiers"] = newRecord.Qualifiers;
            eventRow["VersionID"] = newRecord.VersionID;
            // The long computer name wins; when it is null or empty, the base record's Computer
            // value is written instead.
            eventRow["Computer"] = string.IsNullOrEmpty(newRecord.LongCompName) ? record.Computer : newRecord.LongCompName;
        }

        #endregion
    }
}
