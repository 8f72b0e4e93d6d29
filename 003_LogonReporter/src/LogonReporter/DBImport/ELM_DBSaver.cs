using System.Collections.Generic;
using System.Data.SqlClient;
using EventManager;

namespace LogonReporter.DBImport
{
    /// <summary>
    /// Imports packed event files into the product database with the event manager's importer, set
    /// up from the database import settings of the product's profile.
    /// </summary>
    class ELM_DBSaver
    {
        readonly DBHelper dbHelper;
        readonly ElmDataBaseImporter importer = new ElmDataBaseImporter();

        public ELM_DBSaver(string profile, string productCode, bool writeDescriptions)
        {
            dbHelper = new DBHelper(profile, productCode);
            importer.BatchSize = dbHelper.BatchSize;
            importer.BulkCopyTimeout = dbHelper.BulkCopyTimeout;
            importer.DeadLockErrorCount = dbHelper.DeadLockErrorCount;
            importer.StoreRecDays = dbHelper.StoreRecDays;
            importer.StoreRecBlockSize = dbHelper.StoreRecBlockSize;
            importer.DeleteOldRecs = dbHelper.DeleteOldRecs;
            importer.WriteDescriptions = writeDescriptions;
        }

        public int TotalRecordsImported
        {
            get { return importer.TotalRecordsImported; }
        }

        public void AddLogPaths(List<string> logPaths)
        {
            importer.AddLogPaths(logPaths);
        }

        public void Run()
        {
            importer.Run(new SqlConnection(dbHelper.ConnectionString));
        }
    }
}
