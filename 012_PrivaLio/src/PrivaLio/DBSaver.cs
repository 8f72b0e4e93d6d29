/*
 * Writes collected change data for several products into SQL Server tables, one snapshot per call.
 * SaveToDB opens a connection, makes sure the schema exists and stores the product ID, product
 * name and server name in instance fields. It then passes the payload to the Save method that
 * matches ProductId. Each Save method calls GetSnapshotId to create a product row or stop early,
 * inserts one parent row per changed object and child rows for its details, and reads each new
 * parent ID back from an output parameter. The optional progress bar drives both display and
 * cancellation: CheckCancel uses flgCurrectSave and iSnapshotID to delete the rows already
 * written, then throws an ApplicationException that the Save method catches and logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using PrivaLio.Database.TimeoutManagement;
using PrivaLio.DataBase.AD;
using PrivaLio.DataBase.CRVM;
using PrivaLio.DataBase.GP;
using PrivaLio.DataBase.FS;
using PrivaLio.DataBase.SQLCR;
using PrivaLio.DataBase.SC;
using PrivaLio.DataBase.SP;

namespace PrivaLio
{
    /// <summary>
    /// Keeps the state of one save in instance fields: the product, the server name, the current
    /// snapshot ID, the kind of save and the SQL text being built. One instance therefore runs one
    /// save at a time. SaveToDB or CheckDatabase must run before the private Save methods, because
    /// they set iProductID and sServerOrDomainName, which GetSnapshotId and the insert paths read.
    /// </summary>
    public class DBSaver
    {
        #region Enums
        /// <summary>
        /// Records which kind of save is running, so CheckCancel knows which tables to clear. The
        /// numbers match the ProductId values SaveToDB branches on; for example 1 selects
        /// SaveADChanges and 13 selects SaveSPReportStrings.
        /// </summary>
        public enum DataSaveflg
        {
            /// <summary>
            /// Value held outside a save. If CheckCancel ran with None, none of its delete branches
            /// would match and only the exception would be thrown.
            /// </summary>
            None = -1,
            /// <summary>
            /// Set by SaveADChanges; its cancel sequence also clears object property rows, because
            /// that path calls SaveObjectProps.
            /// </summary>
            AD = 1,
            CRVM = 2,
            /// <summary>
            /// Set by SaveGPChanges; its cancel sequence clears the two GPO tables instead of the
            /// snapshot property table.
            /// </summary>
            GP = 3,
            /// <summary>
            /// Set by SaveFSChanges, which SaveToDB reaches for ProductId 4 with an FSObjectDBSave
            /// payload.
            /// </summary>
            FS = 4,
            SQLCR = 5,
            /// <summary>
            /// Uses the same ADChanges payload type as AD but is saved by SaveECRChanges;
            /// CheckCancel clears the same four tables for both.
            /// </summary>
            ECR = 7,
            SCCR = 8,
            PAM = 9,
            NLR = 11,
            UB=12,
            /// <summary>
            /// Set by SaveSPReportStrings, which SaveToDB reaches for ProductId 13.
            /// </summary>
            SPCR=13,
            SSGM=14,
            EMA = 15,
            NCM = 16
        }
        #endregion

        #region GlobalVars

        /// <summary>
        /// Optional progress window. When it is null, no progress is shown and cancellation is
        /// never checked, because CheckCancel and ThrowIfCanceled both test pbar first. Each Save
        /// method resets its min and max to the number of items it is about to write.
        /// </summary>
        public ProgressBarF pbar;

        /// <summary>
        /// Backing field for isCanceled. It has an effect only while pbar is set.
        /// </summary>
        private bool CanceledflgVar;

        /// <summary>
        /// Product ID of the current save, stored by SaveToDB or CheckDatabase and written into
        /// every product and snapshot row. GetSnapshotId reads this field rather than a parameter,
        /// so it must be assigned before any Save method runs.
        /// </summary>
        private int iProductID;

        /// <summary>
        /// Supplies OperationTimeout, the command timeout in seconds used by the AD, ECR, GP
        /// container and object property statements. The other statements use fixed values of 120,
        /// 360 or 600 seconds, or the SqlCommand default.
        /// </summary>
        private IDatabaseTimeout dbtimeout = new TimeoutRegistryReader();

        /// <summary>
        /// Lets a caller request cancellation. The request takes effect the next time a Save loop
        /// calls CheckCancel, and only if pbar is set.
        /// </summary>
        public bool isCanceled
        {
            get { return CanceledflgVar; }
            set { CanceledflgVar = value; }
        }

        /// <summary>
        /// Message of the ApplicationException thrown on cancellation. Each Save method compares a
        /// caught message to this exact text to tell a cancel from a real error; a real error is
        /// rethrown.
        /// </summary>
        public string sTaskCanceled = ResourceLookup.GetResourceString(631205619);

        //Progress Vars
        public int currentProgressStage = 1;
        /// <summary>
        /// Read together with currentProgressStage. The stage text appears in the progress title
        /// only when this is above 1, so a single-stage save shows the plain title.
        /// </summary>
        public int maxProgressStage = 1;

        /// <summary>
        /// Product name of the current save, stored alongside the ID by SaveToDB and CheckDatabase.
        /// </summary>
        private string sProductName = string.Empty;
        /// <summary>
        /// Server or domain name of the current save. GetSnapshotId compares it with stored product
        /// rows and writes it into the new one. The SQL path writes it as the location of every
        /// change.
        /// </summary>
        private string sServerOrDomainName = string.Empty;

        /// <summary>
        /// Select template with one slot for the table name; GetSnapshotId puts a table name plus a
        /// condition into that slot. Filling a DataSet with it gives the adapter the table schema
        /// that NewRow needs.
        /// </summary>
        private string sSQLSelectTemplate = ResourceLookup.GetResourceString(631178273);
        /// <summary>
        /// Insert template taking four arguments: the table name, the column list, the parameter
        /// list and the identity column. The new ID comes back through the output parameter named
        /// after that column.
        /// </summary>
        private string sSQLInsertTemplate = ResourceLookup.GetResourceString(631178297);
        /// <summary>
        /// Insert template with three arguments and no returned ID; only SaveObjectProps uses it.
        /// </summary>
        private string sSQLInsertNoOutputTemplate = ResourceLookup.GetResourceString(631178629);
        /// <summary>
        /// Delete template taking a table list and a condition. The Delete*Records methods use it
        /// to undo a canceled save.
        /// </summary>
        private string sSQLDeleteTemplate = ResourceLookup.GetResourceString(631178669);

        /// <summary>
        /// Scratch SQL text shared by all inserts. Every insert path rebuilds it before creating
        /// its SqlCommand, so nothing built for one row carries over to the next.
        /// </summary>
        private string strSQLSelectCommand = string.Empty;
        private string strSQLInsertCommand = string.Empty;
        /// <summary>
        /// Filled by BuildColumnAndParamLists. The column list and the parameter list keep the same
        /// order, which is the order of the column-name array passed in.
        /// </summary>
        private string sColumnList = string.Empty;
        private string sParamList = string.Empty;

        /// <summary>
        /// ID of the product row being written, or -1 when no save is running. The Delete*Records
        /// methods build their conditions from it, so it is assigned before the first CheckCancel
        /// call in each Save loop.
        /// </summary>
        private int iSnapshotID = -1;

        /// <summary>
        /// Kind of save in progress. It is set right after GetSnapshotId succeeds and set back to
        /// None after a loop completes, so a cancel seen before that point deletes nothing.
        /// </summary>
        private DataSaveflg flgCurrectSave = DataSaveflg.None;

        #endregion

        #region DB_Consts

        /// <summary>
        /// Table with one row per product snapshot. From the code that fills it, the next three
        /// arrays describe its columns by index: 0 is the identity returned after the insert, 1 the
        /// product ID, 2 the snapshot time and 3 the server or domain name, up to 255 characters.
        /// </summary>
        private string strSnapshotsProductsTablename = ResourceLookup.GetResourceString(631237181);
        private string[] arSnapshotsProductsColumns = { ResourceLookup.GetResourceString(631237570), ResourceLookup.GetResourceString(631237165), ResourceLookup.GetResourceString(631178573), ResourceLookup.GetResourceString(631178582) };
        /// <summary>
        /// The name, type and max-length arrays of each table are parallel: index i in all three
        /// describes the same column. A max length of 0 marks a column that no Truncate call
        /// limits.
        /// </summary>
        private SqlDbType[] sarSnapshotsProductsTypes = { SqlDbType.Int, SqlDbType.Int, SqlDbType.DateTime, SqlDbType.NVarChar };
        private int[] iarSnapshotsProductsMaxLength = { 0, 0, 0, 255 };

        /// <summary>
        /// Table with one row per changed object. From the code that fills it: 0 is the returned
        /// identity, 1 the product ID, 2 the snapshot ID from GetSnapshotId, 3 the object path or
        /// name (1023), 4 the object type (254), 5 the change type, 6 who made the change (254), 7
        /// the location or server (254) and 8 the time of the change.
        /// </summary>
        private string strSnapshotsTablename = ResourceLookup.GetResourceString(631237352);
        private string[] arSnapshotsColumns = { ResourceLookup.GetResourceString(631237374), ResourceLookup.GetResourceString(631237165), ResourceLookup.GetResourceString(631237570), ResourceLookup.GetResourceString(631178597), ResourceLookup.GetResourceString(631178612), ResourceLookup.GetResourceString(631178503), ResourceLookup.GetResourceString(631178504), ResourceLookup.GetResourceString(631178514), ResourceLookup.GetResourceString(631178534) };
        private SqlDbType[] sarSnapshotsTypes = { SqlDbType.Int, SqlDbType.Int, SqlDbType.Int, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.Int, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.DateTime };
        private int[] iarSnapshotsMaxLength = { 0, 0, 0, 1023, 254, 0, 254, 254, 0 };

        /// <summary>
        /// Child rows of a snapshot row, one per changed property. Column 0 is the returned
        /// identity and 1 the parent row's ID. Columns 2 and 3 hold the short and full property
        /// names (254 each). Columns 4 and 5 hold the old and new values as NText with no limit,
        /// and 6 holds an integer flag.
        /// </summary>
        private string strSnapshotsAddPropertiesTablename = ResourceLookup.GetResourceString(631237263);
        private string[] arSnapshotsAddPropertiesColumns = { ResourceLookup.GetResourceString(631237273), ResourceLookup.GetResourceString(631237374), ResourceLookup.GetResourceString(631178539), ResourceLookup.GetResourceString(631178552), ResourceLookup.GetResourceString(631178954), ResourceLookup.GetResourceString(631178980), ResourceLookup.GetResourceString(631178999) };
        private SqlDbType[] sarSnapshotsAddPropertiesTypes = { SqlDbType.Int, SqlDbType.Int, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NText, SqlDbType.NText, SqlDbType.Int };
        private int[] iarSnapshotsAddPropertiesMaxLength = { 0, 0, 254, 254, 0, 0, 0 };

        /// <summary>
        /// Extra properties attached to a snapshot row by SaveObjectProps. Column 1 is the parent
        /// row ID, 2 the property key (255) and 3 the value (3072). Column 0 is left out of the
        /// insert and never read back.
        /// </summary>
        private string strObjectPropsTablename = ResourceLookup.GetResourceString(631237132);
        private string[] arObjectPropsColumns = { ResourceLookup.GetResourceString(631237149), ResourceLookup.GetResourceString(631237374), ResourceLookup.GetResourceString(631178539), ResourceLookup.GetResourceString(631241731) };
        private SqlDbType[] sarObjectPropsTypes = { SqlDbType.Int, SqlDbType.Int, SqlDbType.NVarChar, SqlDbType.NVarChar };
        private int[] iarObjectPropsMaxLength = { 0, 0, 255, 3072 };

        /// <summary>
        /// Child rows of a GP snapshot row, one per change container. Column 1 is the parent row
        /// ID, 2 the container's change type and 3 its path (1024). Columns 4 to 13 are ten header
        /// slots of 255 characters, so a container keeps at most ten headers.
        /// </summary>
        private string strGPOChangesTablename = ResourceLookup.GetResourceString(631237290);
        private string[] arGPOChangesColumns = { ResourceLookup.GetResourceString(631237187), ResourceLookup.GetResourceString(631237374), ResourceLookup.GetResourceString(631178503), ResourceLookup.GetResourceString(631178880), ResourceLookup.GetResourceString(631178899), ResourceLookup.GetResourceString(631178913), ResourceLookup.GetResourceString(631178935), ResourceLookup.GetResourceString(631178821), ResourceLookup.GetResourceString(631178827), ResourceLookup.GetResourceString(631178841), ResourceLookup.GetResourceString(631178863), ResourceLookup.GetResourceString(631178877), ResourceLookup.GetResourceString(631178755), ResourceLookup.GetResourceString(631178769) };
        private SqlDbType[] sarGPOChangesTypes = { SqlDbType.Int, SqlDbType.Int, SqlDbType.Int, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar };
        private int[] iarGPOChangesMaxLength = { 0, 0, 0, 1024, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };

        /// <summary>
        /// Rows under a GPO change row, one per setting detail. Column 1 is the GPO change ID, 2
        /// the detail's change type and 3 the setting name. Columns 4 to 12 are nine value slots.
        /// All text columns are limited to 400 characters.
        /// </summary>
        private string strGPOProperiesTablename = ResourceLookup.GetResourceString(631237211);
        private string[] arGPOProperiesColumns = { ResourceLookup.GetResourceString(631237238), ResourceLookup.GetResourceString(631178791), ResourceLookup.GetResourceString(631178503), ResourceLookup.GetResourceString(631178801), ResourceLookup.GetResourceString(631179204), ResourceLookup.GetResourceString(631179211), ResourceLookup.GetResourceString(631179230), ResourceLookup.GetResourceString(631179245), ResourceLookup.GetResourceString(631179248), ResourceLookup.GetResourceString(631179143), ResourceLookup.GetResourceString(631179146), ResourceLookup.GetResourceString(631179161), ResourceLookup.GetResourceString(631179180) };
        private SqlDbType[] sarGPOProperiesTypes = { SqlDbType.Int, SqlDbType.Int, SqlDbType.Int, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar, SqlDbType.NVarChar };
        private int[] iarGPOProperiesMaxLength = { 0, 0, 0, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400 };

        #endregion

        #region Constructor
        /// <summary>
        /// Does nothing; all setup comes from field initializers. The caller sets pbar, isCanceled
        /// and the progress stage fields after construction.
        /// </summary>
        public DBSaver ()
		{
		}
        #endregion

        #region SQLSaveFuncs

        /// <summary>
        /// Prepares the database for a product without saving data. It resolves the connection
        /// string, creates any missing structure, stores the product fields and records the
        /// version. The connection is closed when the method returns, so a later SaveToDB opens its
        /// own.
        /// </summary>
        public void CheckDatabase(int ProductId, string ProductName, string ServerOrDomainName)
        {
            string dbConnectString = string.Empty;

            // The connection string is looked up by product name. An empty result ends the call
            // with an exception before any connection is attempted.
            dbConnectString = DB_Utils.GetDBConnectString(ResourceLookup.GetResourceString(631238198), ProductName);

            if (string.IsNullOrEmpty(dbConnectString))
                throw new Exception(UiResources.GetText55());
            using (SqlConnection cn = new SqlConnection(dbConnectString))
            {
            cn.Open();
            DB_Utils.CreateDBStructure(cn);
            this.iProductID = ProductId;
            this.sProductName = ProductName;
            this.sServerOrDomainName = ServerOrDomainName;
            // Only the part of the product name before the first backslash is passed, so "A\B"
            // becomes "A". A name without a backslash is passed whole.
            DB_Utils.PopulateDBVersion(cn, ProductId, ProductName.Split('\\')[0]);
            }
        }

        /// <summary>
        /// Removes records older than the retention period configured in the registry.
        /// </summary>
        private void CleanupOldData(SqlConnection cn, string productName)
        {
            // The registry key name is derived from the product name. If the name starts with a
            // looked-up prefix (compared ignoring case), its first eight characters are dropped;
            // any other name is used as it is.
            string keyName = string.Empty;
            if (productName.StartsWith(ResourceLookup.GetResourceString(631231706), StringComparison.CurrentCultureIgnoreCase))
            {
                keyName = productName.Remove(0, 8);
            }
            else
            {
                keyName = productName;
            }

            // The key may be null. In that case the defaults below stay in place, cleanupEnabled
            // stays false and no procedure runs.
            RegistryKey key = DB_Utils.GetOrCreateWorkedRegistryKey(keyName, ResourceLookup.GetResourceString(631238198));
            int retentionDays = -1;
            bool cleanupEnabled = false;
            int batchSize = -1;
            if (key != null)
            {
                // Three settings are read: the on/off flag (default 0, meaning off), the retention
                // in days (default -1) and the batch size passed to the procedure (default 50000).
                cleanupEnabled = Convert.ToBoolean(key.GetValue(ResourceLookup.GetResourceString(631231591), 0));
                retentionDays = Convert.ToInt32(key.GetValue(ResourceLookup.GetResourceString(631231603), -1));
                batchSize = Convert.ToInt32(key.GetValue(ResourceLookup.GetResourceString(631179187), 50000));
                // A retention of -1 means none is configured. The key is closed and the method
                // returns, even if the flag is on.
                if (retentionDays == -1)
                {
                    key.Close();
                    return;
                }
                key.Close();
            }

            // The procedure runs only when the flag is on and a retention is configured.
            if (cleanupEnabled && retentionDays != -1)
            {
                string procedureName = ResourceLookup.GetResourceString(631179080);
                using (SqlCommand cmd = new SqlCommand(procedureName, cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter(ResourceLookup.GetResourceString(631210186), SqlDbType.DateTime));
                    cmd.Parameters.Add(new SqlParameter(ResourceLookup.GetResourceString(631179127), SqlDbType.Int));
                    // The procedure receives the current local time minus the retention days,
                    // converted to UTC. With a retention of 30, it gets the instant 30 days before
                    // now.
                    cmd.Parameters[ResourceLookup.GetResourceString(631210186)].Value = DateTime.Now.AddDays(-1 * retentionDays).ToUniversalTime();
                    // The batch size is passed unchanged; it is 50000 when the registry holds no
                    // value.
                    cmd.Parameters[ResourceLookup.GetResourceString(631179127)].Value = batchSize;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Entry point for one save. WhatSave must be the type that matches ProductId, or the cast
        /// in that branch throws an InvalidCastException. A ProductId with no branch below, such as
        /// 6 or 9, still gets the structure and version steps but writes no data.
        /// </summary>
        public void SaveToDB(object WhatSave, DateTime TimeOfSnapshot, int ProductId, string ProductName, string ServerOrDomainName)
        {
            string dbConnectString = string.Empty;

            dbConnectString = DB_Utils.GetDBConnectString(ResourceLookup.GetResourceString(631238198), ProductName);

            if (string.IsNullOrEmpty(dbConnectString))
                throw new Exception(UiResources.GetText55());

            // Shows the progress title before the connection opens. When more than one stage is
            // configured, a stage text built from currentProgressStage and maxProgressStage is
            // appended, for example stage 2 of 3. The bar is then reset to 0.
            if (pbar != null)
            {
                string stage = string.Empty;
                if (maxProgressStage > 1)
                {
                    stage = string.Format(UiResources.GetText167(), currentProgressStage.ToString(), maxProgressStage.ToString());
                }
                pbar.ShowTitle(UiResources.GetText168() + ResourceLookup.GetResourceString(631235848) + stage);
                pbar.ShowProgress(0, string.Empty);
            }

            Trace.TraceInformation(ResourceLookup.GetResourceString(631179014));
            // One connection serves the whole save. It is passed to every Save method and to
            // CheckCancel, so the deletes after a cancel run on the same connection. It is
            // disposed when the block ends, including when an exception leaves it.
            using (SqlConnection cn = new SqlConnection(dbConnectString))
            {
            cn.Open();
            DB_Utils.CreateDBStructure(cn);
            // These fields must be set before the Save method runs: GetSnapshotId reads iProductID
            // and sServerOrDomainName, and the insert paths copy them into rows.
            this.iProductID = ProductId;
            this.sProductName = ProductName;
            this.sServerOrDomainName = ServerOrDomainName;
            DB_Utils.PopulateDBVersion(cn, ProductId, ProductName.Split('\\')[0]);

            // The branches are separate ifs, but one ProductId matches at most one of them, so at
            // most one Save method runs per call.
            if (ProductId == 1)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631179040));
                ADChanges adChanges = null;
                adChanges = (ADChanges)WhatSave;
                SaveADChanges(adChanges, TimeOfSnapshot, cn);
            }
            if (ProductId == 2)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177425));
                CRVMChanges crvmChanges = null;
                crvmChanges = (CRVMChanges)WhatSave;
                SaveCRVMChanges(crvmChanges, TimeOfSnapshot, cn);
            }
            if (ProductId == 3)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177344));
                GPChanges gpChanges = null;
                gpChanges = (GPChanges)WhatSave;
                SaveGPChanges(gpChanges, TimeOfSnapshot, cn);
            }
            if (ProductId == 4)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177393));
                FSObjectDBSave fsSave = null;
                fsSave = (FSObjectDBSave)WhatSave;
                // The FS payload has two optional parts. Each part that is present gets the server
                // name stamped on it, because SaveFSChanges uses that name to shorten paths and
                // stores it as the location.
                if (fsSave.fsaccess != null)
                {
                    fsSave.fsaccess.strServerName = ServerOrDomainName;
                }
                if (fsSave.fschanges != null)
                {
                    fsSave.fschanges.strServerName = ServerOrDomainName;
                }
                SaveFSChanges(fsSave, TimeOfSnapshot, cn, ProductName);
            }
            if (ProductId == 5)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177319));
                SQLChanges sqlChanges = null;
                sqlChanges = (SQLChanges)WhatSave;
                SaveSQLChanges(sqlChanges, TimeOfSnapshot, cn);
            }
            // ProductId 7 uses an ADChanges payload but goes through SaveECRChanges, whose flag
            // column and error logging differ from SaveADChanges.
            if (ProductId == 7)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177236));
                ADChanges ecrChanges = null;
                ecrChanges = (ADChanges)WhatSave;
                SaveECRChanges(ecrChanges, TimeOfSnapshot, cn);
            }
            if (ProductId == 8)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177668));
                SCChanges scChanges = null;
                scChanges = (SCChanges)WhatSave;
                SaveSCChanges(scChanges, TimeOfSnapshot, cn, ProductName);
            }
            // ProductId 13 passes a collection of ReportString items rather than a change
            // container.
            if (ProductId == 13)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177719));
                ICollection<ReportString> reportStrings = (ICollection<ReportString>)WhatSave;
                SaveSPReportStrings(reportStrings, TimeOfSnapshot, cn);
            }
            }
        }

        /// <summary>
        /// Writes each report string as one snapshot row, plus one property row per ReportProperty.
        /// A null or empty collection is only logged. Those checks come before GetSnapshotId, so no
        /// product row is created for empty input.
        /// </summary>
        private void SaveSPReportStrings(ICollection<ReportString> reportStrings, DateTime TimeOfSnapshot, SqlConnection cn)
        {
            int snapshotId = 0;
            int progress = 0;
            int step = 1;

            if (reportStrings == null)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177569));
                return;
            }
            if (reportStrings.Count == 0)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177542));
                return;
            }
            // The count is logged before the snapshot lookup, so the trace shows how many items
            // were offered even when the snapshot turns out to exist already.
            Trace.TraceInformation(ResourceLookup.GetResourceString(631177638) + reportStrings.Count.ToString());

            try
            {
                snapshotId = 0;
                // A result of 0 means GetSnapshotId found a product row for this product and time
                // whose server field matches, and nothing is written.
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;

                // From here on, a cancel deletes this snapshot's rows. The flag and ID are set
                // only after the product row exists, so there is always a row for the deletes to
                // target.
                flgCurrectSave = DataSaveflg.SPCR;
                iSnapshotID = snapshotId;
                progress = 0;
                step = 1;
                // The bar is redrawn at most about a hundred times. When pbar.current starts at 0
                // and there are 250 items, step is 2: the bar updates on every second item and on
                // the last. With fewer than 200 items, step is 1 and every item updates it.
                if (pbar != null)
                {
                    pbar.min = 0;
                    pbar.max = reportStrings.Count;
                    if (pbar.max < 1)
                        pbar.max = 1;
                    // Counting starts from the bar's current value, not from 0.
                    progress = pbar.current;
                    step = pbar.max / 100;
                    if (step < 1)
                        step = 1;
                }

                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                foreach (ReportString report in reportStrings)
                {
                    // Checked before each item, so a cancel removes the rows already written for
                    // this snapshot and ends the loop through the exception caught at the bottom
                    // of this method.
                    CheckCancel(cn);
                    if (pbar != null)
                    {
                        progress++;
                        if (progress % step == 0 || progress == pbar.max)
                        {
                            pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                        }
                    }

                    // A missing time is replaced by today's date at midnight. The ReportString
                    // passed in is changed as a side effect.
                    if (report.When == DateTime.MinValue)
                    {
                        report.When = DateTime.Today;
                    }

                    BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                    string paramsWithoutTime = string.Empty;
                    if (sParamList.Contains(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]))
                    {
                        int timePos = sParamList.IndexOf(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]);
                        if (timePos >= 0)
                        {
                            paramsWithoutTime = sParamList.Remove(timePos - 1, arSnapshotsColumns[8].Length + 2);
                            if (!string.IsNullOrEmpty(paramsWithoutTime))
                            {
                                paramsWithoutTime = paramsWithoutTime.Insert(timePos - 1, ResourceLookup.GetResourceString(631177526));
                            }
                        }
                    }
                    strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, paramsWithoutTime, arSnapshotsColumns[0] });

                    // The select loads the table schema into a DataSet, with a looked-up text
                    // appended to the query. The values given to the new row are never sent,
                    // because the insert parameters below have no source column and carry their
                    // own values.
                    strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsTablename) + ResourceLookup.GetResourceString(631177530);
                    SqlDataAdapter da = new SqlDataAdapter();
                    da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                    DataSet ds = new DataSet();
                    da.Fill(ds, strSnapshotsTablename);
                    DataTable table = ds.Tables[strSnapshotsTablename];
                    // The row exists so that da.Update finds exactly one added row and runs the
                    // InsertCommand once. Rows loaded by Fill are unchanged, so they are not sent.
                    DataRow row = table.NewRow();
                    row[arSnapshotsColumns[1]] = 0;
                    row[arSnapshotsColumns[2]] = 0;
                    row[arSnapshotsColumns[3]] = 0;
                    row[arSnapshotsColumns[4]] = 0;
                    row[arSnapshotsColumns[5]] = 0;
                    row[arSnapshotsColumns[6]] = 0;
                    row[arSnapshotsColumns[7]] = 0;
                    if (report.When != DateTime.MinValue)
                    {
                        row[arSnapshotsColumns[8]] = DateTime.Now;
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, sParamList, arSnapshotsColumns[0] });
                    }
                    table.Rows.Add(row);

                    // Each parameter name is a looked-up prefix followed by the column name, which
                    // matches what BuildColumnAndParamLists wrote into the command text. Renaming
                    // a column therefore changes both sides together.
                    SqlCommand cmd = new SqlCommand(strSQLInsertCommand, cn);
                    SqlParameter par = null;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[1], sarSnapshotsTypes[1]);
                    // Product and snapshot IDs link this row to the product row created by
                    // GetSnapshotId. The delete methods rely on that link after a cancel.
                    par.Value = iProductID;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[2], sarSnapshotsTypes[2]);
                    par.Value = snapshotId;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[3], sarSnapshotsTypes[3]);
                    // The resource path is unescaped, turned from null into empty and cut to 1023
                    // characters.
                    par.Value = Truncate(NullToEmpty(AD_Utils.UnescapeString(report.ResourcePath)), iarSnapshotsMaxLength[3]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[4], sarSnapshotsTypes[4]);
                    // Event type and type go into the type column and the change type column as
                    // they are, with no truncation.
                    par.Value = report.EventType;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[5], sarSnapshotsTypes[5]);
                    par.Value = report.Type;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[6], sarSnapshotsTypes[6]);
                    // The who-changed column is always stored empty on this path.
                    par.Value = string.Empty;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[7], sarSnapshotsTypes[7]);
                    par.Value = Truncate(NullToEmpty(AD_Utils.UnescapeString(report.Server)), iarSnapshotsMaxLength[3]);
                    if (report.When != DateTime.MinValue)
                    {
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8], sarSnapshotsTypes[8]);
                        par.Value = report.When;
                    }
                    // Output parameter named after the identity column. The insert template
                    // returns the new row's ID through it, and the value is read right after
                    // Update.
                    SqlParameter outputId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[0], sarSnapshotsTypes[0]);
                    outputId.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(outputId);
                    da.InsertCommand = cmd;
                    try
                    {
                        // A failed insert is logged with this row's context and rethrown to the
                        // caller. No delete runs on this path, so rows written for earlier items
                        // remain.
                        da.Update(ds, strSnapshotsTablename);
                    }
                    catch (COMException comEx)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631177941));
                        Trace.TraceError(ResourceLookup.GetResourceString(631177978) + comEx.Message);
                        Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631177873), comEx.ErrorCode));
                        throw comEx;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631177941));
                        Trace.TraceError(ResourceLookup.GetResourceString(631205709) + ex.Message);
                        throw ex;
                    }

                    // ID of the new snapshot row, used as the parent ID of every property row
                    // below.
                    int objectId = Convert.ToInt32(outputId.Value);
                    foreach (ReportProperty property in report.Properties)
                    {
                        // Each property gets its own adapter, DataSet and command. The schema
                        // select is given a 120-second timeout.
                        da = new SqlDataAdapter();
                        strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsAddPropertiesTablename) + ResourceLookup.GetResourceString(631177530);
                        da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                        da.SelectCommand.CommandTimeout = 120;
                        ds = new DataSet();
                        da.Fill(ds, strSnapshotsAddPropertiesTablename);
                        table = ds.Tables[strSnapshotsAddPropertiesTablename];
                        row = table.NewRow();
                        row[arSnapshotsAddPropertiesColumns[1]] = 0;
                        row[arSnapshotsAddPropertiesColumns[2]] = 0;
                        row[arSnapshotsAddPropertiesColumns[3]] = 0;
                        row[arSnapshotsAddPropertiesColumns[4]] = 0;
                        row[arSnapshotsAddPropertiesColumns[5]] = 0;
                        row[arSnapshotsAddPropertiesColumns[6]] = 0;
                        table.Rows.Add(row);
                        // The column and parameter lists are rebuilt for the property table,
                        // overwriting the ones built for the snapshot row.
                        BuildColumnAndParamLists(arSnapshotsAddPropertiesColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsAddPropertiesTablename, sColumnList, sParamList, arSnapshotsAddPropertiesColumns[0] });
                        cmd = new SqlCommand(strSQLInsertCommand, cn);
                        da.SelectCommand.CommandTimeout = 120;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[1], sarSnapshotsAddPropertiesTypes[1]);
                        par.Value = objectId;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[2], sarSnapshotsAddPropertiesTypes[2]);
                        // Both name columns receive DisplayName, each cut to 254 characters.
                        par.Value = Truncate(NullToEmpty(property.DisplayName), iarSnapshotsAddPropertiesMaxLength[2]);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[3], sarSnapshotsAddPropertiesTypes[3]);
                        par.Value = Truncate(NullToEmpty(property.DisplayName), iarSnapshotsAddPropertiesMaxLength[3]);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[4], sarSnapshotsAddPropertiesTypes[4]);
                        // The old and new values go to NText columns, so they are unescaped but
                        // not truncated.
                        par.Value = AD_Utils.UnescapeString(NullToEmpty(property.From));
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[5], sarSnapshotsAddPropertiesTypes[5]);
                        par.Value = AD_Utils.UnescapeString(NullToEmpty(property.To));
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[6], sarSnapshotsAddPropertiesTypes[6]);
                        // The flag column is always 0 for report properties.
                        par.Value = 0;
                        SqlParameter outputPropId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[0], sarSnapshotsAddPropertiesTypes[0]);
                        outputPropId.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(outputPropId);
                        // Same single-row Update pattern as the parent insert; the output ID is
                        // added so the insert template can return it, though it is not read here.
                        da.InsertCommand = cmd;
                        try
                        {
                            da.Update(ds, strSnapshotsAddPropertiesTablename);
                        }
                        catch (COMException comEx)
                        {
                            Trace.TraceError(ResourceLookup.GetResourceString(631177900));
                            Trace.TraceError(ResourceLookup.GetResourceString(631177978) + comEx.Message);
                            Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631177873), comEx.ErrorCode));
                            throw comEx;
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(ResourceLookup.GetResourceString(631177900));
                            Trace.TraceError(ResourceLookup.GetResourceString(631205709) + ex.Message);
                            throw ex;
                        }
                    }
                }

                // Reached only when every item was written. The save state is cleared, so a later
                // cancel check deletes nothing.
                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177821));
            }
            catch (ApplicationException appEx)
            {
                // A cancel arrives here as the ApplicationException from ThrowIfCanceled. It is
                // logged as information and the method returns normally to SaveToDB. Any other
                // ApplicationException is logged and rethrown with its stack trace kept.
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631177730) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631216996) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves SC changes: one snapshot row per element, and property rows only for details that
        /// have an old or a new value. After the loop, CleanupOldData runs with the product name.
        /// Cleanup is reached only when the whole loop finishes, so a cancel or an error skips it.
        /// </summary>
        private void SaveSCChanges(SCChanges changes, DateTime TimeOfSnapshot, SqlConnection cn, string productName)
        {
            int snapshotId = 0;
            int progress = 0;
            int step = 1;
            // Zero-based positions of the current object and of its saved property. They are
            // written to the error log to locate a failing row, and propertyIndex restarts for
            // each object.
            long propertyIndex = -1L;
            long objectIndex = -1L;
            try
            {
                snapshotId = 0;
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;
                if (changes == null)
                    return;
                if (changes.changes.Count == 0)
                    return;

                flgCurrectSave = DataSaveflg.SCCR;
                iSnapshotID = snapshotId;
                progress = 0;
                step = 1;
                if (pbar != null)
                {
                    // Same scaling as in the other paths. For example, 1000 changes give a step of
                    // 10, so the bar moves every tenth element.
                    pbar.min = 0;
                    pbar.max = changes.changes.Count;
                    if (pbar.max < 1)
                        pbar.max = 1;
                    progress = pbar.current;
                    step = pbar.max / 100;
                    if (step < 1)
                        step = 1;
                }

                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                objectIndex = -1L;
                // Cancel and progress are handled before the element's rows are written, so a
                // cancel never leaves this element half-inserted.
                foreach (SCChangeElem elem in changes.changes)
                {
                    objectIndex++;
                    CheckCancel(cn);
                    if (pbar != null)
                    {
                        progress++;
                        if (progress % step == 0 || progress == pbar.max)
                        {
                            pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                        }
                    }

                    // The time is unknown only when neither the change nor the first snapshot date
                    // is set. The insert is then built without the time parameter: the time
                    // parameter is located in the list, and a span starting one character before
                    // it and two characters longer than the column name is removed. A looked-up
                    // text is inserted at that position.
                    if (elem.when == DateTime.MinValue && changes.dt_First_Snapshot == DateTime.MinValue)
                    {
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        string paramsWithoutTime = string.Empty;
                        if (sParamList.Contains(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]))
                        {
                            int timePos = sParamList.IndexOf(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]);
                            if (timePos >= 0)
                            {
                                paramsWithoutTime = sParamList.Remove(timePos - 1, arSnapshotsColumns[8].Length + 2);
                                if (!string.IsNullOrEmpty(paramsWithoutTime))
                                {
                                    paramsWithoutTime = paramsWithoutTime.Insert(timePos - 1, ResourceLookup.GetResourceString(631177526));
                                }
                            }
                        }
                        // The column list still names the time column, so the looked-up text
                        // inserted into the value list lines up with it.
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, paramsWithoutTime, arSnapshotsColumns[0] });
                    }

                    strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsTablename);
                    SqlDataAdapter da = new SqlDataAdapter();
                    da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                    DataSet ds = new DataSet();
                    da.Fill(ds, strSnapshotsTablename);
                    DataTable table = ds.Tables[strSnapshotsTablename];
                    DataRow row = table.NewRow();
                    row[arSnapshotsColumns[1]] = 0;
                    row[arSnapshotsColumns[2]] = 0;
                    row[arSnapshotsColumns[3]] = 0;
                    row[arSnapshotsColumns[4]] = 0;
                    row[arSnapshotsColumns[5]] = 0;
                    row[arSnapshotsColumns[6]] = 0;
                    row[arSnapshotsColumns[7]] = 0;
                    // In every other case the full parameter list, including the time, is used;
                    // exactly one of the two branches builds the command for each element.
                    if (elem.when != DateTime.MinValue || changes.dt_First_Snapshot != DateTime.MinValue)
                    {
                        row[arSnapshotsColumns[8]] = DateTime.Now;
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, sParamList, arSnapshotsColumns[0] });
                    }
                    table.Rows.Add(row);

                    SqlCommand cmd = new SqlCommand(strSQLInsertCommand, cn);
                    SqlParameter par = null;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[1], sarSnapshotsTypes[1]);
                    // Product ID and snapshot ID tie this row to the current product row; the
                    // delete methods find it through the snapshot ID.
                    par.Value = iProductID;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[2], sarSnapshotsTypes[2]);
                    par.Value = snapshotId;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[3], sarSnapshotsTypes[3]);
                    par.Value = Truncate(NullToEmpty(elem.strObjectPath), iarSnapshotsMaxLength[3]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[4], sarSnapshotsTypes[4]);
                    string objectType = string.Empty;
                    // The type gets its first letter upper-cased, so "folder" becomes "Folder". A
                    // missing type falls back to a looked-up text.
                    if (!string.IsNullOrEmpty(elem.strObjectType))
                    {
                        objectType = elem.strObjectType.Substring(0, 1).ToUpper() + elem.strObjectType.Substring(1);
                    }
                    else
                    {
                        objectType = ResourceLookup.GetResourceString(631177753);
                    }
                    par.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(objectType) ? string.Empty : objectType), iarSnapshotsMaxLength[4]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[5], sarSnapshotsTypes[5]);
                    // The change type is stored as given, without conversion.
                    par.Value = elem.ctChangeType;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[6], sarSnapshotsTypes[6]);
                    string whoChanged = string.Empty;
                    // Who changed: without audit data a looked-up text is stored. With audit data,
                    // the name built from hWhoChanged is used, or another looked-up text when that
                    // name is empty. The result is cut to 254 characters.
                    if (elem.Audit == null)
                    {
                        whoChanged = ResourceLookup.GetResourceString(631233240);
                    }
                    else
                    {
                        whoChanged = ADChanges.GetWhoChangedString(elem.hWhoChanged, true);
                        if (string.IsNullOrEmpty(whoChanged))
                        {
                            whoChanged = ResourceLookup.GetResourceString(631177775);
                        }
                    }
                    par.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(whoChanged) ? string.Empty : whoChanged), iarSnapshotsMaxLength[6]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[7], sarSnapshotsTypes[7]);
                    // The location column gets the change set's server name, or empty when there
                    // is none.
                    par.Value = NullToEmpty(string.IsNullOrEmpty(changes.strServerName) ? string.Empty : changes.strServerName);
                    if (elem.when != DateTime.MinValue || changes.dt_First_Snapshot != DateTime.MinValue)
                    {
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8], sarSnapshotsTypes[8]);
                        // The change's own time wins; the first snapshot date is the fallback. The
                        // outer condition guarantees that one of the two is set.
                        if (elem.when != DateTime.MinValue)
                        {
                            par.Value = elem.when;
                        }
                        else if (changes.dt_First_Snapshot != DateTime.MinValue)
                        {
                            par.Value = changes.dt_First_Snapshot;
                        }
                    }
                    // The new snapshot row ID is returned through this output parameter and
                    // becomes objectId below.
                    SqlParameter outputId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[0], sarSnapshotsTypes[0]);
                    outputId.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(outputId);
                    da.InsertCommand = cmd;
                    try
                    {
                        da.Update(ds, strSnapshotsTablename);
                    }
                    catch (COMException comEx)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631177778));
                        // The log names the element's position so a failing insert can be found in
                        // the input list.
                        Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631201902), objectIndex));
                        Trace.TraceError(ResourceLookup.GetResourceString(631177978) + comEx.Message);
                        Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631177873), comEx.ErrorCode));
                        throw comEx;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631177778));
                        Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631201902), objectIndex));
                        Trace.TraceError(ResourceLookup.GetResourceString(631205709) + ex.Message);
                        throw ex;
                    }

                    // ID of the new snapshot row, used as the parent ID of every property row
                    // below.
                    int objectId = Convert.ToInt32(outputId.Value);
                    propertyIndex = -1L;
                    // A detail whose old and new values are both empty produces no row and does
                    // not advance propertyIndex.
                    foreach (SCChangeDetails detail in elem.arrDetails)
                    {
                        if (!string.IsNullOrEmpty(detail.strOldVal) || !string.IsNullOrEmpty(detail.strNewVal))
                        {
                            propertyIndex++;
                            // A fresh adapter and DataSet are made for every saved detail, so each
                            // Update sees exactly one added row.
                            da = new SqlDataAdapter();
                            strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsAddPropertiesTablename);
                            da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                            ds = new DataSet();
                            da.Fill(ds, strSnapshotsAddPropertiesTablename);
                            table = ds.Tables[strSnapshotsAddPropertiesTablename];
                            row = table.NewRow();
                            row[arSnapshotsAddPropertiesColumns[1]] = 0;
                            row[arSnapshotsAddPropertiesColumns[2]] = 0;
                            row[arSnapshotsAddPropertiesColumns[3]] = 0;
                            row[arSnapshotsAddPropertiesColumns[4]] = 0;
                            row[arSnapshotsAddPropertiesColumns[5]] = 0;
                            row[arSnapshotsAddPropertiesColumns[6]] = 0;
                            table.Rows.Add(row);
                            BuildColumnAndParamLists(arSnapshotsAddPropertiesColumns, ref sColumnList, ref sParamList);
                            strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsAddPropertiesTablename, sColumnList, sParamList, arSnapshotsAddPropertiesColumns[0] });
                            cmd = new SqlCommand(strSQLInsertCommand, cn);
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[1], sarSnapshotsAddPropertiesTypes[1]);
                            par.Value = objectId;
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[2], sarSnapshotsAddPropertiesTypes[2]);
                            par.Value = Truncate(NullToEmpty(detail.strPropName), iarSnapshotsAddPropertiesMaxLength[2]);
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[3], sarSnapshotsAddPropertiesTypes[3]);
                            // The full-name column is always empty on this path.
                            par.Value = string.Empty;

                            string oldValue = string.Empty;
                            string newValue = string.Empty;
                            // For multi-value elements, both values are cleaned: two looked-up
                            // substrings are removed and a third is replaced with another
                            // looked-up text. Single values pass through unchanged.
                            if (Convert.ToInt32(elem.MultuValue) != 0)
                            {
                                if (!string.IsNullOrEmpty(detail.strNewVal))
                                {
                                    newValue = detail.strNewVal;
                                    newValue = newValue.Replace(ResourceLookup.GetResourceString(631178219), string.Empty);
                                    newValue = newValue.Replace(ResourceLookup.GetResourceString(631178237), string.Empty);
                                    newValue = newValue.Replace(ResourceLookup.GetResourceString(631199990), ResourceLookup.GetResourceString(631235982));
                                }
                                if (!string.IsNullOrEmpty(detail.strOldVal))
                                {
                                    oldValue = detail.strOldVal;
                                    oldValue = oldValue.Replace(ResourceLookup.GetResourceString(631178219), string.Empty);
                                    oldValue = oldValue.Replace(ResourceLookup.GetResourceString(631178237), string.Empty);
                                    oldValue = oldValue.Replace(ResourceLookup.GetResourceString(631199990), ResourceLookup.GetResourceString(631235982));
                                }
                            }
                            else
                            {
                                oldValue = detail.strOldVal;
                                newValue = detail.strNewVal;
                            }

                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[4], sarSnapshotsAddPropertiesTypes[4]);
                            // An old value flagged as empty, or empty after cleaning, is stored as
                            // an empty string; otherwise it is unescaped. These are NText columns,
                            // so nothing is cut.
                            par.Value = (detail.bOldEmpty || string.IsNullOrEmpty(oldValue)) ? string.Empty : AD_Utils.UnescapeString(oldValue);
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[5], sarSnapshotsAddPropertiesTypes[5]);
                            par.Value = (detail.bNewEmpty || string.IsNullOrEmpty(newValue)) ? string.Empty : AD_Utils.UnescapeString(newValue);
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[6], sarSnapshotsAddPropertiesTypes[6]);
                            // The element's multi-value setting is converted to an int and stored
                            // in the flag column.
                            par.Value = Convert.ToInt32(elem.MultuValue);
                            SqlParameter outputPropId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[0], sarSnapshotsAddPropertiesTypes[0]);
                            outputPropId.Direction = ParameterDirection.Output;
                            cmd.Parameters.Add(outputPropId);
                            da.InsertCommand = cmd;
                            try
                            {
                                da.Update(ds, strSnapshotsAddPropertiesTablename);
                            }
                            catch (COMException comEx)
                            {
                                Trace.TraceError(ResourceLookup.GetResourceString(631178118));
                                // The log gives both the element position and the property
                                // position, to pinpoint the failing detail.
                                Trace.TraceError(string.Concat(new object[] { ResourceLookup.GetResourceString(631201902), objectIndex, ResourceLookup.GetResourceString(631178052), propertyIndex }));
                                Trace.TraceError(ResourceLookup.GetResourceString(631177978) + comEx.Message);
                                Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631177873), comEx.ErrorCode));
                                throw comEx;
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceError(ResourceLookup.GetResourceString(631178118));
                                Trace.TraceError(string.Concat(new object[] { ResourceLookup.GetResourceString(631201902), objectIndex, ResourceLookup.GetResourceString(631178052), propertyIndex }));
                                Trace.TraceError(ResourceLookup.GetResourceString(631205709) + ex.Message);
                                throw ex;
                            }
                        }
                    }
                }

                // Cleanup runs only after every element was written; a cancel or an error skips
                // it.
                CleanupOldData(cn, productName);
                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177821));
            }
            catch (ApplicationException appEx)
            {
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631177730) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631216996) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves ProductId 7 data with the same layout as SaveADChanges: a snapshot row, property
        /// rows, then SaveObjectProps. The inserts are not wrapped in their own try blocks, so
        /// errors reach the caller without the extra position logging the AD path writes. The flag
        /// column is only 0 or 1.
        /// </summary>
        private void SaveECRChanges(ADChanges changes, DateTime TimeOfSnapshot, SqlConnection cn)
        {
            // Counter passed by reference to AD_Utils.Perform_GC, with 100 as the second argument,
            // after every property and every object. It starts at -1 for each save.
            long gcCounter = -1L;
            int snapshotId = 0;
            int progress = 0;
            int step = 1;
            try
            {
                if (changes != null && changes.changes != null)
                {
                    // The incoming count is logged before the snapshot lookup. The check guards
                    // against a null payload or list.
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631178066) + changes.changes.Count.ToString());
                }
                gcCounter = -1L;
                snapshotId = 0;
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;
                if (changes == null)
                    return;
                if (changes.changes.Count == 0)
                    return;

                flgCurrectSave = DataSaveflg.ECR;
                iSnapshotID = snapshotId;
                progress = 0;
                step = 1;
                if (pbar != null)
                {
                    pbar.min = 0;
                    pbar.max = changes.changes.Count;
                    if (pbar.max < 1)
                        pbar.max = 1;
                    progress = pbar.current;
                    step = pbar.max / 100;
                    if (step < 1)
                        step = 1;
                }

                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                foreach (ADChangeElem elem in changes.changes)
                {
                    CheckCancel(cn);
                    if (pbar != null)
                    {
                        progress++;
                        if (progress % step == 0 || progress == pbar.max)
                        {
                            pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                        }
                    }

                    // A change without a time is inserted without the time parameter, using the
                    // same span removal as the other paths: for a time column name of 10
                    // characters, 12 characters are removed starting one before the match, and a
                    // looked-up text is inserted there.
                    if (elem.when == DateTime.MinValue)
                    {
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        string paramsWithoutTime = string.Empty;
                        if (sParamList.Contains(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]))
                        {
                            int timePos = sParamList.IndexOf(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]);
                            if (timePos >= 0)
                            {
                                paramsWithoutTime = sParamList.Remove(timePos - 1, arSnapshotsColumns[8].Length + 2);
                                if (!string.IsNullOrEmpty(paramsWithoutTime))
                                {
                                    paramsWithoutTime = paramsWithoutTime.Insert(timePos - 1, ResourceLookup.GetResourceString(631177526));
                                }
                            }
                        }
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, paramsWithoutTime, arSnapshotsColumns[0] });
                    }

                    strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsTablename) + ResourceLookup.GetResourceString(631177530);
                    SqlDataAdapter da = new SqlDataAdapter();
                    da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                    // The schema select and the inserts on this path all use the configured
                    // OperationTimeout.
                    da.SelectCommand.CommandTimeout = dbtimeout.OperationTimeout;
                    DataSet ds = new DataSet();
                    da.Fill(ds, strSnapshotsTablename);
                    DataTable table = ds.Tables[strSnapshotsTablename];
                    DataRow row = table.NewRow();
                    row[arSnapshotsColumns[1]] = 0;
                    row[arSnapshotsColumns[2]] = 0;
                    row[arSnapshotsColumns[3]] = 0;
                    row[arSnapshotsColumns[4]] = 0;
                    row[arSnapshotsColumns[5]] = 0;
                    row[arSnapshotsColumns[6]] = 0;
                    row[arSnapshotsColumns[7]] = 0;
                    if (elem.when != DateTime.MinValue)
                    {
                        row[arSnapshotsColumns[8]] = DateTime.Now;
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, sParamList, arSnapshotsColumns[0] });
                    }
                    table.Rows.Add(row);

                    // The command text chosen above, with or without the time, must agree with
                    // whether the time parameter is added further down.
                    SqlCommand cmd = new SqlCommand(strSQLInsertCommand, cn);
                    cmd.CommandTimeout = dbtimeout.OperationTimeout;
                    SqlParameter par = null;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[1], sarSnapshotsTypes[1]);
                    par.Value = iProductID;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[2], sarSnapshotsTypes[2]);
                    par.Value = snapshotId;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[3], sarSnapshotsTypes[3]);
                    // The path is turned from null into empty, unescaped, then cut to 1023
                    // characters.
                    par.Value = Truncate(AD_Utils.UnescapeString(NullToEmpty(elem.strObjectPath)), iarSnapshotsMaxLength[3]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[4], sarSnapshotsTypes[4]);
                    string objectType = string.Empty;
                    if (!string.IsNullOrEmpty(elem.strObjectType))
                    {
                        objectType = elem.strObjectType.Substring(0, 1).ToUpper() + elem.strObjectType.Substring(1);
                    }
                    else
                    {
                        objectType = ResourceLookup.GetResourceString(631177753);
                    }
                    par.Value = Truncate(NullToEmpty(AD_Utils.UnescapeString(string.IsNullOrEmpty(objectType) ? string.Empty : objectType)), iarSnapshotsMaxLength[4]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[5], sarSnapshotsTypes[5]);
                    par.Value = elem.ctChangeType;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[6], sarSnapshotsTypes[6]);
                    // Who changed comes from hWhoChanged with no audit check. An empty result
                    // falls back to a looked-up text, and the value is unescaped.
                    string whoChanged = ADChanges.GetWhoChangedString(elem.hWhoChanged, true);
                    if (string.IsNullOrEmpty(whoChanged))
                    {
                        whoChanged = ResourceLookup.GetResourceString(631177775);
                    }
                    par.Value = AD_Utils.UnescapeString(NullToEmpty(string.IsNullOrEmpty(whoChanged) ? string.Empty : whoChanged));
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[7], sarSnapshotsTypes[7]);
                    par.Value = string.Empty;
                    // GetWhere may throw. In that case the error is logged and the location stays
                    // empty, so the row is still written. GetWhere is called once to test and once
                    // to read.
                    try
                    {
                        if (!string.IsNullOrEmpty(elem.GetWhere()))
                        {
                            string whereChanged = elem.GetWhere();
                            par.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(whereChanged) ? string.Empty : AD_Utils.UnescapeString(whereChanged)), iarSnapshotsMaxLength[7]);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631178104) + ex.ToString());
                        par.Value = string.Empty;
                    }
                    if (elem.when != DateTime.MinValue)
                    {
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8], sarSnapshotsTypes[8]);
                        par.Value = elem.when;
                    }
                    SqlParameter outputId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[0], sarSnapshotsTypes[0]);
                    outputId.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(outputId);
                    da.InsertCommand = cmd;
                    // Any insert error leaves this method directly and is not logged here.
                    da.Update(ds, strSnapshotsTablename);

                    // ID of the new snapshot row, used for every detail row and for
                    // SaveObjectProps.
                    int objectId = Convert.ToInt32(outputId.Value);
                    foreach (ADChangeDetails detail in elem.arrDetails)
                    {
                        da = new SqlDataAdapter();
                        strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsAddPropertiesTablename) + ResourceLookup.GetResourceString(631177530);
                        da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                        da.SelectCommand.CommandTimeout = dbtimeout.OperationTimeout;
                        ds = new DataSet();
                        da.Fill(ds, strSnapshotsAddPropertiesTablename);
                        table = ds.Tables[strSnapshotsAddPropertiesTablename];
                        row = table.NewRow();
                        row[arSnapshotsAddPropertiesColumns[1]] = 0;
                        row[arSnapshotsAddPropertiesColumns[2]] = 0;
                        row[arSnapshotsAddPropertiesColumns[3]] = 0;
                        row[arSnapshotsAddPropertiesColumns[4]] = 0;
                        row[arSnapshotsAddPropertiesColumns[5]] = 0;
                        row[arSnapshotsAddPropertiesColumns[6]] = 0;
                        table.Rows.Add(row);
                        BuildColumnAndParamLists(arSnapshotsAddPropertiesColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsAddPropertiesTablename, sColumnList, sParamList, arSnapshotsAddPropertiesColumns[0] });
                        cmd = new SqlCommand(strSQLInsertCommand, cn);
                        cmd.CommandTimeout = dbtimeout.OperationTimeout;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[1], sarSnapshotsAddPropertiesTypes[1]);
                        par.Value = objectId;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[2], sarSnapshotsAddPropertiesTypes[2]);
                        par.Value = Truncate(NullToEmpty(detail.strPropName), iarSnapshotsAddPropertiesMaxLength[2]);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[3], sarSnapshotsAddPropertiesTypes[3]);
                        par.Value = Truncate(NullToEmpty(detail.strPropName_Full), iarSnapshotsAddPropertiesMaxLength[3]);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[4], sarSnapshotsAddPropertiesTypes[4]);
                        // An old value flagged as empty, or an empty old value, is stored as
                        // empty; otherwise it is unescaped. The new value below follows the same
                        // rule.
                        par.Value = (detail.bOldEmpty || string.IsNullOrEmpty(detail.strOldVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strOldVal);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[5], sarSnapshotsAddPropertiesTypes[5]);
                        par.Value = (detail.bNewEmpty || string.IsNullOrEmpty(detail.strNewVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strNewVal);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[6], sarSnapshotsAddPropertiesTypes[6]);
                        // The flag is 1 for a multi-valued property and 0 otherwise.
                        par.Value = detail.bMulti ? 1 : 0;
                        SqlParameter outputPropId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[0], sarSnapshotsAddPropertiesTypes[0]);
                        outputPropId.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(outputPropId);
                        da.InsertCommand = cmd;
                        da.Update(ds, strSnapshotsAddPropertiesTablename);
                        AD_Utils.Perform_GC(ref gcCounter, 100L);
                    }
                    // Extra object properties are written after the detail rows, all pointing at
                    // the same snapshot row ID.
                    SaveObjectProps(objectId, elem.htObjProps, cn);
                    AD_Utils.Perform_GC(ref gcCounter, 100L);
                }

                // Normal completion clears the cancel state.
                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177821));
            }
            catch (ApplicationException appEx)
            {
                // Same handling as the other paths: a cancel is logged and swallowed, and any
                // other ApplicationException is logged with its stack and rethrown.
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631177730) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631216996) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes SQL changes through two reusable commands instead of DataAdapters. The object
        /// command returns the new row ID through ExecuteScalar, and the property command takes
        /// that ID as its parent. The parameters are created once with their types, and only their
        /// values change per item.
        /// </summary>
        private void SaveSQLChanges(SQLChanges changes, DateTime TimeOfSnapshot, SqlConnection cn)
        {
            int snapshotId = 0;
            int progress = 0;
            int step = 1;
            try
            {
                snapshotId = 0;
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;
                if (changes == null)
                    return;
                if (changes.changes.Count == 0)
                    return;

                // The flag and snapshot ID are set before the first CheckCancel, which here runs
                // after each object's rows rather than before.
                flgCurrectSave = DataSaveflg.SQLCR;
                iSnapshotID = snapshotId;
                progress = 0;
                step = 1;
                if (pbar != null)
                {
                    pbar.min = 0;
                    pbar.max = changes.changes.Count;
                    if (pbar.max < 1)
                        pbar.max = 1;
                    progress = pbar.current;
                    step = pbar.max / 100;
                    if (step < 1)
                        step = 1;
                }

                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                // Logs the number of elements about to be written.
                Trace.TraceInformation(string.Concat(ResourceLookup.GetResourceString(631178011), changes.changes.Count));

                // The command text comes from the resource table. CommandType stays at its
                // default, Text.
                SqlCommand cmdObject = new SqlCommand();
                cmdObject.CommandText = ResourceLookup.GetResourceString(631178037);
                cmdObject.Connection = cn;
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180317), SqlDbType.Int);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180332), SqlDbType.Int);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180351), SqlDbType.NVarChar);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180745), SqlDbType.NVarChar);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180763), SqlDbType.Int);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180783), SqlDbType.NVarChar);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180784), SqlDbType.NVarChar);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180679), SqlDbType.DateTime);
                cmdObject.Parameters.Add(ResourceLookup.GetResourceString(631180683), SqlDbType.NVarChar);

                // The property command shares the connection with the object command and is reused
                // for every detail of every element.
                SqlCommand cmdProperty = new SqlCommand();
                cmdProperty.CommandText = ResourceLookup.GetResourceString(631180708);
                cmdProperty.Connection = cn;
                cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631181019), SqlDbType.Int);
                cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631181035), SqlDbType.NVarChar);
                cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631181051), SqlDbType.NVarChar);
                cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631180948), SqlDbType.NText);
                cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631180961), SqlDbType.NText);
                cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631180979), SqlDbType.Int);

                // CheckCancel runs after an element and all its details are written. A cancel
                // therefore stops between elements, and the deletes then remove everything written
                // under this snapshot.
                foreach (SQLChangeElem elem in changes.changes)
                {
                    if (pbar != null)
                    {
                        progress++;
                        if (progress % step == 0 || progress == pbar.max)
                        {
                            pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                        }
                    }

                    // Product and snapshot IDs are reassigned on every element because the same
                    // parameter objects are reused.
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180317)].Value = iProductID;
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180332)].Value = snapshotId;
                    // The path is turned from null into empty, cut to 1023 characters and
                    // unescaped. Then everything up to and including the first colon is dropped,
                    // so "host:db.table" gives "db.table". A path without a colon is kept whole.
                    string objectPath = AD_Utils.UnescapeString(Truncate(NullToEmpty(elem.strObjectPath), iarSnapshotsMaxLength[3]));
                    int colonPos = objectPath.IndexOf(':');
                    if (colonPos > -1)
                    {
                        objectPath = objectPath.Substring(colonPos + 1);
                    }
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180351)].Value = objectPath;
                    // The first letter of the type is upper-cased. A missing type is stored as
                    // empty rather than as a looked-up default.
                    string objectType = string.IsNullOrEmpty(elem.strObjectType) ? string.Empty : elem.strObjectType.Substring(0, 1).ToUpper() + elem.strObjectType.Substring(1);
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180745)].Value = AD_Utils.UnescapeString(Truncate(objectType, iarSnapshotsMaxLength[4]));
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180763)].Value = elem.ctChangeType;
                    // Who changed comes straight from elem.who, cut to 254 characters. The
                    // location is the save's server or domain name, cut to 254 and unescaped.
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180783)].Value = Truncate(string.IsNullOrEmpty(elem.who) ? string.Empty : elem.who, iarSnapshotsMaxLength[6]);
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180784)].Value = AD_Utils.UnescapeString(Truncate(string.IsNullOrEmpty(sServerOrDomainName) ? string.Empty : sServerOrDomainName, iarSnapshotsMaxLength[7]));
                    // A change without a time gets the snapshot time that was passed to SaveToDB.
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180679)].Value = elem.when == DateTime.MinValue ? (object)TimeOfSnapshot : (object)elem.when;
                    cmdObject.Parameters[ResourceLookup.GetResourceString(631180683)].Value = elem.Workstation;
                    // ExecuteScalar returns the first column of the first row the command
                    // produces. That object is passed on unconverted as the parent ID of the
                    // detail rows.
                    object objectId = cmdObject.ExecuteScalar();

                    // Details of one element are written back to back with the same parent ID.
                    foreach (SQLChangeDetails detail in elem.arrDetails)
                    {
                        cmdProperty.Parameters[ResourceLookup.GetResourceString(631181019)].Value = objectId;
                        cmdProperty.Parameters[ResourceLookup.GetResourceString(631181035)].Value = Truncate(detail.strPropName, iarSnapshotsAddPropertiesMaxLength[2]);
                        // Both name parameters receive strPropName; only the first is cut to 254
                        // characters.
                        cmdProperty.Parameters[ResourceLookup.GetResourceString(631181051)].Value = detail.strPropName;
                        // Values flagged as empty, or empty strings, are stored as empty; the rest
                        // are unescaped. The NText parameters carry them uncut.
                        cmdProperty.Parameters[ResourceLookup.GetResourceString(631180948)].Value = (detail.bOldEmpty || string.IsNullOrEmpty(detail.strOldVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strOldVal);
                        cmdProperty.Parameters[ResourceLookup.GetResourceString(631180961)].Value = (detail.bNewEmpty || string.IsNullOrEmpty(detail.strNewVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strNewVal);
                        cmdProperty.Parameters[ResourceLookup.GetResourceString(631180979)].Value = detail.bMulti ? 1 : 0;
                        cmdProperty.ExecuteNonQuery();
                    }
                    CheckCancel(cn);
                }

                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
            }
            catch (ApplicationException appEx)
            {
                // A cancel is logged and the method returns normally; any other
                // ApplicationException is logged and rethrown.
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631180879) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631180908) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves AD changes. For each changed object it writes a snapshot row, one property row per
        /// detail, and then the object's extra properties through SaveObjectProps, all on the
        /// shared connection. A failed insert is logged with objectIndex and propertyIndex before
        /// being rethrown.
        /// </summary>
        private void SaveADChanges(ADChanges changes, DateTime TimeOfSnapshot, SqlConnection cn)
        {
            int snapshotId = 0;
            int progress = 0;
            int step = 1;

            // The incoming count is logged before anything else, guarded because the payload or
            // its list may be null.
            if (changes != null && changes.changes != null)
            {
                Trace.TraceInformation(ResourceLookup.GetResourceString(631180802) + changes.changes.Count.ToString());
            }

            long propertyIndex = -1L;
            long objectIndex = -1L;
            long gcCounter = -1L;
            try
            {
                snapshotId = 0;
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;
                if (changes == null)
                    return;
                if (changes.changes.Count == 0)
                    return;

                // The flag and ID are set only after a product row exists, so the AD cancel
                // sequence always has a snapshot ID to delete by.
                flgCurrectSave = DataSaveflg.AD;
                iSnapshotID = snapshotId;
                progress = 0;
                step = 1;
                if (pbar != null)
                {
                    pbar.min = 0;
                    pbar.max = changes.changes.Count;
                    if (pbar.max < 1)
                        pbar.max = 1;
                    progress = pbar.current;
                    step = pbar.max / 100;
                    if (step < 1)
                        step = 1;
                }

                // Object positions are zero-based and restart for each save.
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                objectIndex = -1L;
                foreach (ADChangeElem elem in changes.changes)
                {
                    objectIndex++;
                    CheckCancel(cn);
                    if (pbar != null)
                    {
                        progress++;
                        if (progress % step == 0 || progress == pbar.max)
                        {
                            pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                        }
                    }

                    // An object without a change time is inserted without the time parameter.
                    // BuildColumnAndParamLists puts the time column last with no trailing text, so
                    // the removal starts at the character just before the time parameter. If the
                    // time column name is 10 characters long, 12 characters are removed from that
                    // point and a looked-up text is inserted there.
                    if (elem.when == DateTime.MinValue)
                    {
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        string paramsWithoutTime = string.Empty;
                        if (sParamList.Contains(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]))
                        {
                            int timePos = sParamList.IndexOf(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]);
                            if (timePos >= 0)
                            {
                                paramsWithoutTime = sParamList.Remove(timePos - 1, arSnapshotsColumns[8].Length + 2);
                                if (!string.IsNullOrEmpty(paramsWithoutTime))
                                {
                                    paramsWithoutTime = paramsWithoutTime.Insert(timePos - 1, ResourceLookup.GetResourceString(631177526));
                                }
                            }
                        }
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, paramsWithoutTime, arSnapshotsColumns[0] });
                    }

                    // The schema select has a looked-up text appended and uses the configured
                    // timeout.
                    strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsTablename) + ResourceLookup.GetResourceString(631177530);
                    SqlDataAdapter da = new SqlDataAdapter();
                    da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                    da.SelectCommand.CommandTimeout = dbtimeout.OperationTimeout;
                    DataSet ds = new DataSet();
                    da.Fill(ds, strSnapshotsTablename);
                    DataTable table = ds.Tables[strSnapshotsTablename];
                    DataRow row = table.NewRow();
                    row[arSnapshotsColumns[1]] = 0;
                    row[arSnapshotsColumns[2]] = 0;
                    row[arSnapshotsColumns[3]] = 0;
                    row[arSnapshotsColumns[4]] = 0;
                    row[arSnapshotsColumns[5]] = 0;
                    row[arSnapshotsColumns[6]] = 0;
                    row[arSnapshotsColumns[7]] = 0;
                    if (elem.when != DateTime.MinValue)
                    {
                        row[arSnapshotsColumns[8]] = DateTime.Now;
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, sParamList, arSnapshotsColumns[0] });
                    }
                    table.Rows.Add(row);

                    // The insert uses the command text picked by whichever of the two time
                    // branches ran for this object.
                    SqlCommand cmd = new SqlCommand(strSQLInsertCommand, cn);
                    cmd.CommandTimeout = dbtimeout.OperationTimeout;
                    SqlParameter par = null;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[1], sarSnapshotsTypes[1]);
                    par.Value = iProductID;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[2], sarSnapshotsTypes[2]);
                    par.Value = snapshotId;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[3], sarSnapshotsTypes[3]);
                    // The path is unescaped first, then turned from null into empty and cut to
                    // 1023 characters.
                    par.Value = Truncate(NullToEmpty(AD_Utils.UnescapeString(elem.strObjectPath)), iarSnapshotsMaxLength[3]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[4], sarSnapshotsTypes[4]);
                    string objectType = string.Empty;
                    if (!string.IsNullOrEmpty(elem.strObjectType))
                    {
                        objectType = elem.strObjectType.Substring(0, 1).ToUpper() + elem.strObjectType.Substring(1);
                    }
                    else
                    {
                        objectType = ResourceLookup.GetResourceString(631177753);
                    }
                    // The type gets an upper-case first letter, or a looked-up default when
                    // missing. It is then unescaped and cut to 254 characters.
                    par.Value = Truncate(NullToEmpty(AD_Utils.UnescapeString(string.IsNullOrEmpty(objectType) ? string.Empty : objectType)), iarSnapshotsMaxLength[4]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[5], sarSnapshotsTypes[5]);
                    par.Value = elem.ctChangeType;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[6], sarSnapshotsTypes[6]);
                    string whoChanged = ADChanges.GetWhoChangedString(elem.hWhoChanged, true);
                    if (string.IsNullOrEmpty(whoChanged))
                    {
                        whoChanged = ResourceLookup.GetResourceString(631177775);
                    }
                    // Who changed falls back to a looked-up text when empty. It is then unescaped
                    // and cut to 254 characters.
                    par.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(whoChanged) ? string.Empty : AD_Utils.UnescapeString(whoChanged)), iarSnapshotsMaxLength[6]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[7], sarSnapshotsTypes[7]);
                    par.Value = string.Empty;
                    // An exception from GetWhere is logged and leaves the location empty, so one
                    // bad element does not stop the save.
                    try
                    {
                        if (!string.IsNullOrEmpty(elem.GetWhere()))
                        {
                            string whereChanged = elem.GetWhere();
                            par.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(whereChanged) ? string.Empty : AD_Utils.UnescapeString(whereChanged)), iarSnapshotsMaxLength[7]);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631178104) + ex.ToString());
                        par.Value = string.Empty;
                    }
                    // The time parameter is added only for a known time, matching the parameter
                    // list chosen above.
                    if (elem.when != DateTime.MinValue)
                    {
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8], sarSnapshotsTypes[8]);
                        par.Value = elem.when;
                    }
                    SqlParameter outputId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[0], sarSnapshotsTypes[0]);
                    outputId.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(outputId);
                    da.InsertCommand = cmd;
                    // Failures are logged with objectIndex and rethrown. They do not trigger the
                    // cancel deletes, so rows written so far remain.
                    try
                    {
                        da.Update(ds, strSnapshotsTablename);
                    }
                    catch (COMException comEx)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631180841));
                        Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631201902), objectIndex));
                        Trace.TraceError(ResourceLookup.GetResourceString(631177978) + comEx.Message);
                        Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631177873), comEx.ErrorCode));
                        throw comEx;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631180841));
                        Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631201902), objectIndex));
                        Trace.TraceError(ResourceLookup.GetResourceString(631205709) + ex.Message);
                        throw ex;
                    }

                    // ID of the new snapshot row, used as the parent ID of every detail row and of
                    // the extra properties.
                    int objectId = Convert.ToInt32(outputId.Value);
                    propertyIndex = -1L;
                    // Each detail gets its own adapter and DataSet so that Update inserts only
                    // that detail's row.
                    foreach (ADChangeDetails detail in elem.arrDetails)
                    {
                        propertyIndex++;
                        da = new SqlDataAdapter();
                        strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsAddPropertiesTablename) + ResourceLookup.GetResourceString(631177530);
                        da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                        da.SelectCommand.CommandTimeout = dbtimeout.OperationTimeout;
                        ds = new DataSet();
                        da.Fill(ds, strSnapshotsAddPropertiesTablename);
                        table = ds.Tables[strSnapshotsAddPropertiesTablename];
                        row = table.NewRow();
                        row[arSnapshotsAddPropertiesColumns[1]] = 0;
                        row[arSnapshotsAddPropertiesColumns[2]] = 0;
                        row[arSnapshotsAddPropertiesColumns[3]] = 0;
                        row[arSnapshotsAddPropertiesColumns[4]] = 0;
                        row[arSnapshotsAddPropertiesColumns[5]] = 0;
                        row[arSnapshotsAddPropertiesColumns[6]] = 0;
                        table.Rows.Add(row);
                        BuildColumnAndParamLists(arSnapshotsAddPropertiesColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsAddPropertiesTablename, sColumnList, sParamList, arSnapshotsAddPropertiesColumns[0] });
                        cmd = new SqlCommand(strSQLInsertCommand, cn);
                        cmd.CommandTimeout = dbtimeout.OperationTimeout;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[1], sarSnapshotsAddPropertiesTypes[1]);
                        par.Value = objectId;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[2], sarSnapshotsAddPropertiesTypes[2]);
                        par.Value = Truncate(NullToEmpty(detail.strPropName), iarSnapshotsAddPropertiesMaxLength[2]);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[3], sarSnapshotsAddPropertiesTypes[3]);
                        // Short and full property names are cut to 254 characters each.
                        par.Value = Truncate(NullToEmpty(detail.strPropName_Full), iarSnapshotsAddPropertiesMaxLength[3]);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[4], sarSnapshotsAddPropertiesTypes[4]);
                        par.Value = (detail.bOldEmpty || string.IsNullOrEmpty(detail.strOldVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strOldVal);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[5], sarSnapshotsAddPropertiesTypes[5]);
                        par.Value = (detail.bNewEmpty || string.IsNullOrEmpty(detail.strNewVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strNewVal);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[6], sarSnapshotsAddPropertiesTypes[6]);
                        // The flag is 1 for multi-valued details, 0 for single-valued ones, and 2
                        // when a single-valued detail has bShowOnlyPropName set.
                        par.Value = detail.bMulti ? 1 : 0;
                        if (!detail.bMulti && detail.bShowOnlyPropName)
                        {
                            par.Value = 2;
                        }
                        SqlParameter outputPropId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[0], sarSnapshotsAddPropertiesTypes[0]);
                        outputPropId.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(outputPropId);
                        da.InsertCommand = cmd;
                        try
                        {
                            da.Update(ds, strSnapshotsAddPropertiesTablename);
                        }
                        catch (COMException comEx)
                        {
                            Trace.TraceError(ResourceLookup.GetResourceString(631181286));
                            // The log records both positions, so a failing detail can be located
                            // inside a failing object.
                            Trace.TraceError(string.Concat(new object[] { ResourceLookup.GetResourceString(631201902), objectIndex, ResourceLookup.GetResourceString(631178052), propertyIndex }));
                            Trace.TraceError(ResourceLookup.GetResourceString(631177978) + comEx.Message);
                            Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631177873), comEx.ErrorCode));
                            throw comEx;
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(ResourceLookup.GetResourceString(631181286));
                            Trace.TraceError(string.Concat(new object[] { ResourceLookup.GetResourceString(631201902), objectIndex, ResourceLookup.GetResourceString(631178052), propertyIndex }));
                            Trace.TraceError(ResourceLookup.GetResourceString(631205709) + ex.Message);
                            throw ex;
                        }
                        // The same counter is advanced after each detail and again after each
                        // object.
                        AD_Utils.Perform_GC(ref gcCounter, 100L);
                    }
                    // Extra object properties are written after all detail rows of the object.
                    SaveObjectProps(objectId, elem.htObjProps, cn);
                    AD_Utils.Perform_GC(ref gcCounter, 100L);
                }

                // Normal completion clears the cancel state.
                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177821));
            }
            catch (ApplicationException appEx)
            {
                // Cancellation is logged as information and swallowed; any other
                // ApplicationException is logged with its stack and rethrown.
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631177730) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631216996) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves CRVM changes into the snapshot and property tables. The time parameter is always
        /// included, taken from the change or from the current time. This loop neither updates the
        /// progress bar nor calls CheckCancel.
        /// </summary>
        private void SaveCRVMChanges(CRVMChanges changes, DateTime TimeOfSnapshot, SqlConnection cn)
        {
            int snapshotId = 0;
            try
            {
                snapshotId = 0;
                if (changes != null && changes.changes != null)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631181220) + changes.changes.Count.ToString());
                }
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;
                if (changes == null)
                    return;
                if (changes.changes.Count == 0)
                    return;

                // The flag and snapshot ID are set here as in the other paths, for CheckCancel to
                // use.
                flgCurrectSave = DataSaveflg.CRVM;
                iSnapshotID = snapshotId;

                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                // One snapshot row per element, followed by one property row per detail.
                foreach (CRVMChangeElem elem in changes.changes)
                {
                    strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsTablename) + ResourceLookup.GetResourceString(631177530);
                    SqlDataAdapter da = new SqlDataAdapter();
                    da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                    DataSet ds = new DataSet();
                    da.Fill(ds, strSnapshotsTablename);
                    DataTable table = ds.Tables[strSnapshotsTablename];
                    DataRow row = table.NewRow();
                    row[arSnapshotsColumns[1]] = 0;
                    row[arSnapshotsColumns[2]] = 0;
                    row[arSnapshotsColumns[3]] = 0;
                    row[arSnapshotsColumns[4]] = 0;
                    row[arSnapshotsColumns[5]] = 0;
                    row[arSnapshotsColumns[6]] = 0;
                    row[arSnapshotsColumns[7]] = 0;
                    // The time column is always part of this command, so no trimming of the
                    // parameter list is needed.
                    row[arSnapshotsColumns[8]] = DateTime.Now;
                    BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                    strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, sParamList, arSnapshotsColumns[0] });
                    table.Rows.Add(row);

                    SqlCommand cmd = null;
                    cmd = new SqlCommand(strSQLInsertCommand, cn);
                    SqlParameter par = null;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[1], sarSnapshotsTypes[1]);
                    par.Value = iProductID;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[2], sarSnapshotsTypes[2]);
                    par.Value = snapshotId;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[3], sarSnapshotsTypes[3]);
                    // The path is turned from null into empty and cut to 1023 characters, without
                    // unescaping.
                    par.Value = Truncate(NullToEmpty(elem.strObjectPath), iarSnapshotsMaxLength[3]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[4], sarSnapshotsTypes[4]);
                    string objectType = string.Empty;
                    if (!string.IsNullOrEmpty(elem.strObjectType))
                    {
                        objectType = elem.strObjectType.Substring(0, 1).ToUpper() + elem.strObjectType.Substring(1);
                    }
                    else
                    {
                        objectType = ResourceLookup.GetResourceString(631177753);
                    }
                    par.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(objectType) ? string.Empty : objectType), iarSnapshotsMaxLength[4]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[5], sarSnapshotsTypes[5]);
                    par.Value = elem.ctChangeType;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[6], sarSnapshotsTypes[6]);
                    // Who changed comes from hWhoChanged, with a looked-up fallback when it is
                    // empty.
                    string whoChanged = ADChanges.GetWhoChangedString(elem.hWhoChanged, true);
                    if (string.IsNullOrEmpty(whoChanged))
                    {
                        whoChanged = ResourceLookup.GetResourceString(631177775);
                    }
                    par.Value = NullToEmpty(string.IsNullOrEmpty(whoChanged) ? string.Empty : whoChanged);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[7], sarSnapshotsTypes[7]);
                    par.Value = string.Empty;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8], sarSnapshotsTypes[8]);
                    // A change without a time gets the current local time.
                    if (elem.when != DateTime.MinValue)
                    {
                        par.Value = elem.when;
                    }
                    else
                    {
                        par.Value = DateTime.Now;
                    }
                    SqlParameter outputId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[0], sarSnapshotsTypes[0]);
                    outputId.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(outputId);
                    da.InsertCommand = cmd;
                    // Insert errors on this path are not caught here and go straight to the
                    // caller.
                    da.Update(ds, strSnapshotsTablename);

                    // ID of the new snapshot row, used as the parent of each detail row.
                    int objectId = Convert.ToInt32(outputId.Value);
                    foreach (CRVMChangeDetails detail in elem.arrDetails)
                    {
                        da = new SqlDataAdapter();
                        strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsAddPropertiesTablename) + ResourceLookup.GetResourceString(631177530);
                        da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                        ds = new DataSet();
                        da.Fill(ds, strSnapshotsAddPropertiesTablename);
                        table = ds.Tables[strSnapshotsAddPropertiesTablename];
                        row = table.NewRow();
                        row[arSnapshotsAddPropertiesColumns[1]] = 0;
                        row[arSnapshotsAddPropertiesColumns[2]] = 0;
                        row[arSnapshotsAddPropertiesColumns[3]] = 0;
                        row[arSnapshotsAddPropertiesColumns[4]] = 0;
                        row[arSnapshotsAddPropertiesColumns[5]] = 0;
                        row[arSnapshotsAddPropertiesColumns[6]] = 0;
                        table.Rows.Add(row);
                        BuildColumnAndParamLists(arSnapshotsAddPropertiesColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsAddPropertiesTablename, sColumnList, sParamList, arSnapshotsAddPropertiesColumns[0] });
                        cmd = new SqlCommand(strSQLInsertCommand, cn);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[1], sarSnapshotsAddPropertiesTypes[1]);
                        par.Value = objectId;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[2], sarSnapshotsAddPropertiesTypes[2]);
                        // The short-name column is filled only when strPropNameVMWare is present,
                        // and then it holds strPropName unescaped and cut to 254 characters. The
                        // full-name column always gets strPropNameVMWare, unescaped and cut to
                        // 254.
                        if (string.IsNullOrEmpty(detail.strPropNameVMWare))
                        {
                            par.Value = string.Empty;
                        }
                        else
                        {
                            par.Value = Truncate(NullToEmpty(AD_Utils.UnescapeString(detail.strPropName)), iarSnapshotsAddPropertiesMaxLength[2]);
                        }
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[3], sarSnapshotsAddPropertiesTypes[3]);
                        par.Value = Truncate(NullToEmpty(AD_Utils.UnescapeString(detail.strPropNameVMWare)), iarSnapshotsAddPropertiesMaxLength[3]);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[4], sarSnapshotsAddPropertiesTypes[4]);
                        par.Value = (detail.bOldEmpty || string.IsNullOrEmpty(detail.strOldVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strOldVal);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[5], sarSnapshotsAddPropertiesTypes[5]);
                        par.Value = (detail.bNewEmpty || string.IsNullOrEmpty(detail.strNewVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strNewVal);
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[6], sarSnapshotsAddPropertiesTypes[6]);
                        // The flag is 1 for multi-valued details and 0 otherwise.
                        par.Value = detail.bMulti ? 1 : 0;
                        SqlParameter outputPropId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsAddPropertiesColumns[0], sarSnapshotsAddPropertiesTypes[0]);
                        outputPropId.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(outputPropId);
                        da.InsertCommand = cmd;
                        da.Update(ds, strSnapshotsAddPropertiesTablename);
                    }
                }

                // Normal completion clears the cancel state.
                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
                Trace.TraceInformation(ResourceLookup.GetResourceString(631177821));
            }
            catch (ApplicationException appEx)
            {
                // A cancel is logged and swallowed; any other ApplicationException is logged and
                // rethrown.
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631181133) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631216996) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves GP changes three levels deep: a snapshot row per element, a GPO change row per
        /// container and a GPO property row per setting detail. Each child is keyed by the ID
        /// returned for its parent. The progress bar is re-scaled for each element's containers, so
        /// after the first element it counts containers rather than elements.
        /// </summary>
        private void SaveGPChanges(GPChanges changes, DateTime TimeOfSnapshot, SqlConnection cn)
        {
            int snapshotId = 0;
            long gcCounter = -1L;
            int progress = 0;
            int step = 1;
            try
            {
                if (changes != null && changes.changes != null)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631181164) + changes.changes.Count.ToString());
                }
                snapshotId = 0;
                gcCounter = -1L;
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;
                if (changes == null)
                    return;
                if (changes.changes.Count == 0)
                    return;

                // The GP cancel sequence clears the GPO property and change tables before the
                // snapshot and product rows.
                flgCurrectSave = DataSaveflg.GP;
                iSnapshotID = snapshotId;
                progress = 0;
                step = 1;
                if (pbar != null)
                {
                    pbar.min = 0;
                    pbar.max = changes.changes.Count;
                    if (pbar.max < 1)
                        pbar.max = 1;
                    progress = pbar.current;
                    step = pbar.max / 100;
                    if (step < 1)
                        step = 1;
                }

                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                foreach (GPChangeElem elem in changes.changes)
                {
                    CheckCancel(cn);
                    if (pbar != null)
                    {
                        progress++;
                        if (progress % step == 0 || progress == pbar.max)
                        {
                            pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                        }
                    }

                    // An element without a change time drops the time parameter with the same span
                    // removal as the other paths.
                    if (elem.WhenChanged == DateTime.MinValue)
                    {
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        string paramsWithoutTime = string.Empty;
                        if (sParamList.Contains(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]))
                        {
                            int timePos = sParamList.IndexOf(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8]);
                            if (timePos >= 0)
                            {
                                paramsWithoutTime = sParamList.Remove(timePos - 1, arSnapshotsColumns[8].Length + 2);
                                if (!string.IsNullOrEmpty(paramsWithoutTime))
                                {
                                    paramsWithoutTime = paramsWithoutTime.Insert(timePos - 1, ResourceLookup.GetResourceString(631177526));
                                }
                            }
                        }
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, paramsWithoutTime, arSnapshotsColumns[0] });
                    }

                    // Fixed timeouts apply on this level: 600 seconds for the schema select and
                    // 360 for the insert.
                    strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsTablename);
                    SqlDataAdapter da = new SqlDataAdapter();
                    da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                    da.SelectCommand.CommandTimeout = 600;
                    DataSet ds = new DataSet();
                    da.Fill(ds, strSnapshotsTablename);
                    DataTable table = ds.Tables[strSnapshotsTablename];
                    DataRow row = table.NewRow();
                    row[arSnapshotsColumns[1]] = 0;
                    row[arSnapshotsColumns[2]] = 0;
                    row[arSnapshotsColumns[3]] = 0;
                    row[arSnapshotsColumns[4]] = 0;
                    row[arSnapshotsColumns[5]] = 0;
                    row[arSnapshotsColumns[6]] = 0;
                    row[arSnapshotsColumns[7]] = 0;
                    if (elem.WhenChanged != DateTime.MinValue)
                    {
                        row[arSnapshotsColumns[8]] = DateTime.Now;
                        BuildColumnAndParamLists(arSnapshotsColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsTablename, sColumnList, sParamList, arSnapshotsColumns[0] });
                    }
                    table.Rows.Add(row);

                    SqlCommand cmd = null;
                    cmd = new SqlCommand(strSQLInsertCommand, cn);
                    cmd.CommandTimeout = 360;
                    SqlParameter par = null;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[1], sarSnapshotsTypes[1]);
                    par.Value = iProductID;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[2], sarSnapshotsTypes[2]);
                    par.Value = snapshotId;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[3], sarSnapshotsTypes[3]);
                    // The path column holds the GPO display name, unescaped and cut to 1023
                    // characters. The type column holds a fixed looked-up text.
                    par.Value = Truncate(AD_Utils.UnescapeString(NullToEmpty(elem.strGPODisplayName)), iarSnapshotsMaxLength[3]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[4], sarSnapshotsTypes[4]);
                    par.Value = ResourceLookup.GetResourceString(631181067);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[5], sarSnapshotsTypes[5]);
                    par.Value = elem.ctChangeType;
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[6], sarSnapshotsTypes[6]);
                    // GetWhoChangedStringForSRS is called up to twice. Its result is unescaped and
                    // cut to 254 characters.
                    par.Value = Truncate(AD_Utils.UnescapeString(NullToEmpty(string.IsNullOrEmpty(elem.GetWhoChangedStringForSRS()) ? string.Empty : elem.GetWhoChangedStringForSRS())), iarSnapshotsMaxLength[6]);
                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[7], sarSnapshotsTypes[7]);
                    par.Value = string.Empty;
                    try
                    {
                        if (!string.IsNullOrEmpty(elem.GetWhere()))
                        {
                            string whereChanged = elem.GetWhere();
                            par.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(whereChanged) ? string.Empty : AD_Utils.UnescapeString(whereChanged)), iarSnapshotsMaxLength[7]);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631178104) + ex.ToString());
                        par.Value = string.Empty;
                    }
                    // The time parameter is added only for a known change time, matching the
                    // parameter list chosen above.
                    if (elem.WhenChanged != DateTime.MinValue)
                    {
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[8], sarSnapshotsTypes[8]);
                        par.Value = elem.WhenChanged;
                    }
                    SqlParameter outputId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsColumns[0], sarSnapshotsTypes[0]);
                    outputId.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(outputId);
                    da.InsertCommand = cmd;
                    da.Update(ds, strSnapshotsTablename);

                    // ID of the new snapshot row, used as the parent of every container row.
                    int objectId = Convert.ToInt32(outputId.Value);
                    int containerProgress = 0;
                    int containerStep = 1;
                    // The bar is re-scaled to this element's containers. With 30 containers, step
                    // is 1 and each container redraws the bar; the element counter above keeps its
                    // own value.
                    if (pbar != null)
                    {
                        pbar.min = 0;
                        pbar.max = elem.arrGPChangeContainer.Count;
                        if (pbar.max < 1)
                            pbar.max = 1;
                        containerProgress = pbar.current;
                        containerStep = pbar.max / 100;
                        if (containerStep < 1)
                            containerStep = 1;
                    }

                    foreach (GPChangeContainer container in elem.arrGPChangeContainer)
                    {
                        CheckCancel(cn);
                        if (pbar != null)
                        {
                            containerProgress++;
                            if (containerProgress % containerStep == 0 || containerProgress == pbar.max)
                            {
                                pbar.ShowProgress(containerProgress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                            }
                        }

                        // Each container gets its own adapter and DataSet, using the configured
                        // timeout.
                        da = new SqlDataAdapter();
                        strSQLSelectCommand = string.Format(sSQLSelectTemplate, strGPOChangesTablename) + ResourceLookup.GetResourceString(631177530);
                        da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                        da.SelectCommand.CommandTimeout = dbtimeout.OperationTimeout;
                        ds = new DataSet();
                        da.Fill(ds, strGPOChangesTablename);
                        table = ds.Tables[strGPOChangesTablename];
                        row = table.NewRow();
                        row[arGPOChangesColumns[1]] = 0;
                        row[arGPOChangesColumns[2]] = 0;
                        row[arGPOChangesColumns[3]] = 0;
                        // The ten header columns are indexes 4 to 13. The values set on the row
                        // are not what gets sent; the parameters carry the data.
                        for (int i = 0; i <= 9; i++)
                        {
                            row[arGPOChangesColumns[i + 4]] = 0;
                        }
                        table.Rows.Add(row);
                        BuildColumnAndParamLists(arGPOChangesColumns, ref sColumnList, ref sParamList);
                        strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strGPOChangesTablename, sColumnList, sParamList, arGPOChangesColumns[0] });
                        cmd = new SqlCommand(strSQLInsertCommand, cn);
                        cmd.CommandTimeout = dbtimeout.OperationTimeout;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOChangesColumns[1], sarGPOChangesTypes[1]);
                        par.Value = objectId;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOChangesColumns[2], sarGPOChangesTypes[2]);
                        par.Value = container.ctChangeType;
                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOChangesColumns[3], sarGPOChangesTypes[3]);
                        // A path longer than 1024 characters is cut, and the result is then
                        // unescaped.
                        par.Value = AD_Utils.UnescapeString(FitsLength(container.Path, iarGPOChangesMaxLength[3]) ? container.Path : Truncate(container.Path, iarGPOChangesMaxLength[3]));

                        // At most ten headers are stored, in order, in columns 4 to 13. With 12
                        // headers the last two are dropped; with 3 headers, columns 7 to 13 get
                        // DBNull. A null header list sends DBNull for all ten.
                        int headerCount = 0;
                        if (container.Headers != null)
                        {
                            headerCount = container.Headers.Count;
                            if (headerCount > 10)
                                headerCount = 10;
                            if (headerCount != 0)
                            {
                                for (int i = 0; i < headerCount; i++)
                                {
                                    par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOChangesColumns[i + 4], sarGPOChangesTypes[i + 4]);
                                    // FitsLength leaves short, empty or null headers as they are;
                                    // only over-long headers are cut to 255 characters.
                                    par.Value = FitsLength(container.Headers[i], iarGPOChangesMaxLength[i + 4]) ? container.Headers[i] : Truncate(container.Headers[i], iarGPOChangesMaxLength[i + 4]);
                                }
                            }
                        }
                        // The command text lists all ten header columns, so every header parameter
                        // must exist. The unused ones are sent as DBNull.
                        for (int i = headerCount; i < 10; i++)
                        {
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOChangesColumns[i + 4], sarGPOChangesTypes[i + 4]);
                            par.Value = DBNull.Value;
                        }
                        SqlParameter outputChangeId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arGPOChangesColumns[0], sarGPOChangesTypes[0]);
                        outputChangeId.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(outputChangeId);
                        da.InsertCommand = cmd;
                        da.Update(ds, strGPOChangesTablename);

                        // ID of the new GPO change row, used as the parent of the setting rows
                        // below.
                        int gpoChangeId = Convert.ToInt32(outputChangeId.Value);
                        foreach (GPChangeDetails detail in container.arrGPChangeDetails)
                        {
                            // Cancel is also checked for each setting detail, so a large container
                            // can be interrupted partway through.
                            CheckCancel(cn);
                            // The schema select for the property table has a fixed 600-second
                            // timeout; its insert uses the SqlCommand default.
                            da = new SqlDataAdapter();
                            strSQLSelectCommand = string.Format(sSQLSelectTemplate, strGPOProperiesTablename);
                            da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                            da.SelectCommand.CommandTimeout = 600;
                            ds = new DataSet();
                            da.Fill(ds, strGPOProperiesTablename);
                            table = ds.Tables[strGPOProperiesTablename];
                            row = table.NewRow();
                            row[arGPOProperiesColumns[1]] = 0;
                            row[arGPOProperiesColumns[2]] = 0;
                            for (int i = 0; i < 10; i++)
                            {
                                row[arGPOProperiesColumns[i + 3]] = 0;
                            }
                            table.Rows.Add(row);
                            BuildColumnAndParamLists(arGPOProperiesColumns, ref sColumnList, ref sParamList);
                            strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strGPOProperiesTablename, sColumnList, sParamList, arGPOProperiesColumns[0] });
                            cmd = new SqlCommand(strSQLInsertCommand, cn);
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOProperiesColumns[1], sarGPOProperiesTypes[1]);
                            par.Value = gpoChangeId;
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOProperiesColumns[2], sarGPOProperiesTypes[2]);
                            // The change type enum is stored as its integer value.
                            par.Value = (int)detail.ctChangeType;
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOProperiesColumns[3], sarGPOProperiesTypes[3]);
                            // The setting name is kept whole up to 400 characters and cut beyond
                            // that.
                            par.Value = FitsLength(detail.strName, iarGPOProperiesMaxLength[3]) ? detail.strName : Truncate(detail.strName, iarGPOProperiesMaxLength[3]);

                            int valueCount = 0;
                            if (detail.Value != null)
                            {
                                // OldValue is padded with empty strings to the length of Value, so
                                // index i exists in both lists; this changes the detail object
                                // itself. With 2 old and 4 new values, two empty old entries are
                                // added.
                                if (detail.OldValue.Count < detail.Value.Count)
                                {
                                    for (int i = detail.OldValue.Count; i < detail.Value.Count; i++)
                                    {
                                        detail.OldValue.Add(string.Empty);
                                    }
                                }
                                // Up to nine values go into columns 4 to 12; any further values
                                // are dropped.
                                valueCount = detail.Value.Count;
                                if (valueCount > 9)
                                    valueCount = 9;
                                if (valueCount != 0)
                                {
                                    for (int i = 0; i < valueCount; i++)
                                    {
                                        par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOProperiesColumns[i + 4], sarGPOProperiesTypes[i + 4]);
                                        // For a modify, the slot holds the old value cut to 400.
                                        // When the old and new values differ, a looked-up
                                        // separator and the new value are appended (or a looked-up
                                        // text when the new value is empty), and the whole is cut
                                        // back to 400. Equal values store just the old value.
                                        if (detail.ctChangeType == DataBase.ChangeType.ctModify)
                                        {
                                            string oldText = string.IsNullOrEmpty(detail.OldValue[i]) ? string.Empty : detail.OldValue[i];
                                            if (FitsLength(oldText, iarGPOProperiesMaxLength[i + 4]))
                                            {
                                                par.Value = oldText;
                                            }
                                            else
                                            {
                                                par.Value = Truncate(oldText, iarGPOProperiesMaxLength[i + 4]);
                                            }
                                            if (string.Compare(detail.OldValue[i], detail.Value[i]) != 0)
                                            {
                                                par.Value = string.Concat(par.Value, ResourceLookup.GetResourceString(631181093), string.IsNullOrEmpty(detail.Value[i]) ? ResourceLookup.GetResourceString(631181102) : detail.Value[i]);
                                                par.Value = Truncate((string)par.Value, iarGPOProperiesMaxLength[i + 4]);
                                            }
                                        }
                                        else
                                        {
                                            // Other change types store the new value alone, cut to
                                            // 400 characters.
                                            par.Value = string.IsNullOrEmpty(detail.Value[i]) ? string.Empty : detail.Value[i];
                                            par.Value = Truncate((string)par.Value, iarGPOProperiesMaxLength[i + 4]);
                                        }
                                        // RemoveDuplicatePrefix runs on the stored text in both
                                        // branches, after truncation.
                                        string valueText = (string)par.Value;
                                        RemoveDuplicatePrefix(ref valueText);
                                        par.Value = valueText;
                                    }
                                }
                            }
                            // Unused value slots are sent as DBNull. For example, three values
                            // fill columns 4 to 6, and columns 7 to 12 get DBNull.
                            for (int i = valueCount; i < 9; i++)
                            {
                                par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arGPOProperiesColumns[i + 4], sarGPOProperiesTypes[i + 4]);
                                par.Value = DBNull.Value;
                            }
                            SqlParameter outputPropId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arGPOProperiesColumns[0], sarGPOProperiesTypes[0]);
                            outputPropId.Direction = ParameterDirection.Output;
                            cmd.Parameters.Add(outputPropId);
                            da.InsertCommand = cmd;
                            // Insert errors on this path propagate directly to the caller.
                            da.Update(ds, strGPOProperiesTablename);
                            AD_Utils.Perform_GC(ref gcCounter, 100L);
                        }
                    }
                    AD_Utils.Perform_GC(ref gcCounter, 100L);
                }

                // Normal completion clears the cancel state; this path writes no completion trace.
                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
            }
            catch (ApplicationException appEx)
            {
                // A cancel is logged and swallowed; any other ApplicationException is logged and
                // rethrown.
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631181106) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631216996) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves file system changes and accesses under one snapshot, using reusable commands.
        /// Either part may be null, and each part is written only when present: changes first with
        /// their detail rows, then one row per recorded access time. CleanupOldData runs only when
        /// both parts are present.
        /// </summary>
        private void SaveFSChanges(FSObjectDBSave fsSave, DateTime TimeOfSnapshot, SqlConnection cn, string productName)
        {
            int snapshotId = 0;
            int progress = 0;
            int step = 1;
            // Both parts are read from the payload before the try block; SaveToDB has already
            // stamped the server name on each part that is present.
            FSChanges changes = fsSave.fschanges;
            FSAccesses accesses = fsSave.fsaccess;
            try
            {
                snapshotId = 0;
                GetSnapshotId(TimeOfSnapshot, cn, ref snapshotId);
                if (snapshotId == 0)
                    return;

                // Unlike most other paths, there is no empty-list check, so a snapshot with
                // neither part still gets a product row and the flag.
                flgCurrectSave = DataSaveflg.FS;
                iSnapshotID = snapshotId;
                progress = 0;
                step = 1;
                if (pbar != null)
                {
                    pbar.min = 0;
                    // The bar is sized by the change count only, with 1 when there are no changes;
                    // the access loop below keeps advancing the same counter.
                    pbar.max = changes != null ? changes.changes.Count : 0;
                    if (pbar.max < 1)
                        pbar.max = 1;
                    progress = pbar.current;
                    step = pbar.max / 100;
                    if (step < 1)
                        step = 1;
                }

                Trace.TraceInformation(ResourceLookup.GetResourceString(631177479));
                Trace.TraceInformation(string.Concat(ResourceLookup.GetResourceString(631178011), changes != null ? changes.changes.Count : 0));
                Trace.TraceInformation(string.Concat(ResourceLookup.GetResourceString(631179475), accesses != null ? accesses.changes.Count : 0));
                Trace.TraceInformation(ResourceLookup.GetResourceString(631179500));

                int counter = 0;
                if (changes != null)
                {
                    // The change command is created once, and only its parameter values change per
                    // element.
                    SqlCommand cmdChange = new SqlCommand();
                    cmdChange.CommandText = ResourceLookup.GetResourceString(631179513);
                    cmdChange.Connection = cn;
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180317), SqlDbType.Int);
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180332), SqlDbType.Int);
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180351), SqlDbType.NVarChar);
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180745), SqlDbType.NVarChar);
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180763), SqlDbType.Int);
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180783), SqlDbType.NVarChar);
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180784), SqlDbType.NVarChar);
                    cmdChange.Parameters.Add(ResourceLookup.GetResourceString(631180679), SqlDbType.DateTime);

                    SqlCommand cmdProperty = new SqlCommand();
                    cmdProperty.CommandText = ResourceLookup.GetResourceString(631180708);
                    cmdProperty.Connection = cn;
                    cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631181019), SqlDbType.Int);
                    cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631181035), SqlDbType.NVarChar);
                    cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631181051), SqlDbType.NVarChar);
                    cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631180948), SqlDbType.NText);
                    cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631180961), SqlDbType.NText);
                    cmdProperty.Parameters.Add(ResourceLookup.GetResourceString(631180979), SqlDbType.Int);

                    foreach (FSChangeElem elem in changes.changes)
                    {
                        counter++;
                        // Progress is logged about ten times per list, at intervals of count / 10
                        // + 1. With 250 changes the log is written every 26th item; with fewer
                        // than 10 items, every item is logged.
                        if (counter % (changes.changes.Count / 10 + 1) == 0)
                        {
                            Trace.TraceInformation(string.Concat(ResourceLookup.GetResourceString(631179724), counter));
                        }
                        if (pbar != null)
                        {
                            progress++;
                            if (progress % step == 0 || progress == pbar.max)
                            {
                                pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                            }
                        }

                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180317)].Value = iProductID;
                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180332)].Value = snapshotId;
                        // The path has the server name removed and is cut to 1023 characters.
                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180351)].Value = Truncate(elem.GetPathWithoutServerName(elem.strObjectGuid, changes.strServerName), iarSnapshotsMaxLength[3]);
                        string objectType = string.IsNullOrEmpty(elem.strObjectType) ? string.Empty : elem.strObjectType.Substring(0, 1).ToUpper() + elem.strObjectType.Substring(1);
                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180745)].Value = Truncate(objectType, iarSnapshotsMaxLength[4]);
                        // A failed event stores the change type's number plus 3, so a change type
                        // of 1 is stored as 4; a successful event stores the change type
                        // unchanged.
                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180763)].Value = elem.ctEventType == DataBase.FS.EventType.etSuccess ? elem.ctChangeType : (DataBase.ChangeType)((int)elem.ctChangeType + 3);
                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180783)].Value = Truncate(elem.GetWhoChangedString(true), iarSnapshotsMaxLength[6]);
                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180784)].Value = Truncate(changes.strServerName, iarSnapshotsMaxLength[7]);
                        // A missing time is sent as DBNull.
                        cmdChange.Parameters[ResourceLookup.GetResourceString(631180679)].Value = elem.when == DateTime.MinValue ? DBNull.Value : (object)elem.when;
                        // The returned object is the parent ID for this element's detail rows.
                        object changeId = cmdChange.ExecuteScalar();

                        foreach (FSChangeDetails detail in elem.arrDetails)
                        {
                            cmdProperty.Parameters[ResourceLookup.GetResourceString(631181019)].Value = changeId;
                            cmdProperty.Parameters[ResourceLookup.GetResourceString(631181035)].Value = Truncate(detail.strPropName, iarSnapshotsAddPropertiesMaxLength[2]);
                            // The full-name parameter is always empty on this path.
                            cmdProperty.Parameters[ResourceLookup.GetResourceString(631181051)].Value = string.Empty;
                            cmdProperty.Parameters[ResourceLookup.GetResourceString(631180948)].Value = (detail.bOldEmpty || string.IsNullOrEmpty(detail.strOldVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strOldVal);
                            cmdProperty.Parameters[ResourceLookup.GetResourceString(631180961)].Value = (detail.bNewEmpty || string.IsNullOrEmpty(detail.strNewVal)) ? string.Empty : AD_Utils.UnescapeString(detail.strNewVal);
                            cmdProperty.Parameters[ResourceLookup.GetResourceString(631180979)].Value = detail.bMulti ? 1 : 0;
                            cmdProperty.ExecuteNonQuery();
                        }
                        // Cancel is checked after each element's rows are written.
                        CheckCancel(cn);
                    }
                }

                Trace.TraceInformation(ResourceLookup.GetResourceString(631179740));
                counter = 0;
                if (accesses != null)
                {
                    // The access command takes the same eight parameters as the change command but
                    // has its own command text.
                    SqlCommand cmdAccess = new SqlCommand();
                    cmdAccess.CommandText = ResourceLookup.GetResourceString(631179758);
                    cmdAccess.Connection = cn;
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180317), SqlDbType.Int);
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180332), SqlDbType.Int);
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180351), SqlDbType.NVarChar);
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180745), SqlDbType.NVarChar);
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180763), SqlDbType.Int);
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180783), SqlDbType.NVarChar);
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180784), SqlDbType.NVarChar);
                    cmdAccess.Parameters.Add(ResourceLookup.GetResourceString(631180679), SqlDbType.DateTime);

                    foreach (FSAccessElem elem in accesses.changes)
                    {
                        counter++;
                        if (counter % (accesses.changes.Count / 10 + 1) == 0)
                        {
                            Trace.TraceInformation(string.Concat(ResourceLookup.GetResourceString(631179724), counter));
                        }
                        if (pbar != null)
                        {
                            progress++;
                            if (progress % step == 0 || progress == pbar.max)
                            {
                                pbar.ShowProgress(progress, string.Format(UiResources.GetText166(), pbar.current.ToString()));
                            }
                        }

                        // One access element can produce several rows, one per time in
                        // GetWhenAccessedList, all with the same path, type and user.
                        foreach (DateTime whenAccessed in elem.GetWhenAccessedList())
                        {
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180317)].Value = iProductID;
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180332)].Value = snapshotId;
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180351)].Value = Truncate(elem.GetPathWithoutServerName(elem.strObjectGuid, accesses.strServerName), iarSnapshotsMaxLength[3]);
                            string objectType = string.IsNullOrEmpty(elem.strObjectType) ? string.Empty : elem.strObjectType.Substring(0, 1).ToUpper() + elem.strObjectType.Substring(1);
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180745)].Value = Truncate(objectType, iarSnapshotsMaxLength[4]);
                            // Access rows use fixed type codes: 7 for a successful access and 8
                            // otherwise.
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180763)].Value = elem.etEventType == DataBase.FS.EventType.etSuccess ? 7 : 8;
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180783)].Value = Truncate(elem.WhoChanged, iarSnapshotsMaxLength[6]);
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180784)].Value = Truncate(accesses.strServerName, iarSnapshotsMaxLength[7]);
                            cmdAccess.Parameters[ResourceLookup.GetResourceString(631180679)].Value = whenAccessed;
                            cmdAccess.ExecuteNonQuery();
                            // Cancel is checked after each access row, so a long list of times can
                            // be interrupted midway.
                            CheckCancel(cn);
                        }
                    }
                }

                if (changes != null && accesses != null)
                {
                    CleanupOldData(cn, productName);
                }
                // Normal completion clears the cancel state.
                flgCurrectSave = DataSaveflg.None;
                iSnapshotID = -1;
                Trace.TraceInformation(ResourceLookup.GetResourceString(631179555));
            }
            catch (ApplicationException appEx)
            {
                // A cancel is logged and swallowed; any other ApplicationException is logged and
                // rethrown.
                if (appEx.Message == sTaskCanceled)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631179983) + appEx.Message);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631180013) + appEx.Message + ResourceLookup.GetResourceString(631203638) + appEx.StackTrace);
                    throw;
                }
            }
        }
        #endregion

        #region Bulk Actions Interfaces
		/// <summary>
		/// Copies every table of a DataSet into the server table of the same name. Columns are
		/// mapped by name, so their order in the DataTable does not matter, but a column missing on
		/// the server makes WriteToServer fail.
		/// </summary>
		private void BulkCopyTables(DataSet s, SqlConnection cn)
		{
            DataTable t;
            SqlBulkCopy bulkCopy = new SqlBulkCopy(cn);
			bulkCopy.NotifyAfter = 10000;
            // Each WriteToServer call may run for up to 600 seconds.
            bulkCopy.BulkCopyTimeout = 600;
			foreach (DataTable tableX in s.Tables)
			{
                t = tableX;
                bulkCopy.DestinationTableName = t.TableName;
                // The mappings are cleared for each table, so one table's mappings do not carry
                // over to the next.
                bulkCopy.ColumnMappings.Clear();
				foreach (DataColumn columnX in t.Columns)
				{
                    bulkCopy.ColumnMappings.Add(columnX.ColumnName, columnX.ColumnName);
				}
                bulkCopy.WriteToServer(t);
			}
		}
		#endregion

        #region DB_EntriesInternalDBProcessers

        /// <summary>
        /// Gets a snapshot id to operate with. Returns 0 when the snapshot was already taken.
        /// </summary>
        private void GetSnapshotId(DateTime TimeOfSnapshot, SqlConnection cn, ref int iSnapshotId)
        {
            // Looks for existing product rows for iProductID and the snapshot time. The condition
            // is assembled from looked-up pieces and the product ID and time column names, and
            // both values are bound as parameters.
            SqlCommand cmd = cn.CreateCommand();
            string[] whereParts = new string[9];
            whereParts[0] = strSnapshotsProductsTablename;
            whereParts[1] = ResourceLookup.GetResourceString(631179904);
            whereParts[2] = arSnapshotsProductsColumns[1];
            whereParts[3] = ResourceLookup.GetResourceString(631179920);
            whereParts[4] = arSnapshotsProductsColumns[1];
            whereParts[5] = ResourceLookup.GetResourceString(631179940);
            whereParts[6] = arSnapshotsProductsColumns[2];
            whereParts[7] = ResourceLookup.GetResourceString(631179920);
            whereParts[8] = arSnapshotsProductsColumns[2];
            // The whole table-plus-condition text fills the select template's table slot.
            strSQLSelectCommand = string.Format(sSQLSelectTemplate, string.Concat(whereParts));
            cmd.CommandText = strSQLSelectCommand;

            SqlParameter pr = null;
            pr = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsProductsColumns[1], sarSnapshotsProductsTypes[1]);
            pr.Value = iProductID;
            pr = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsProductsColumns[2], sarSnapshotsProductsTypes[2]);
            pr.Value = TimeOfSnapshot;

            // The reader must be closed before the next command on this connection can run, and
            // both exit paths close it.
            SqlDataReader dataReader = cmd.ExecuteReader();
            bool rt = dataReader.HasRows;
            if (rt)
            {
                bool ff = false;
                object obj = null;
                string sval = null;
                // A stored row counts as the same snapshot when its third field is empty, equals a
                // looked-up text, or equals this save's server name. The first match ends the
                // search and the method reports 0. Rows for other servers do not block a new
                // snapshot.
                while (dataReader.Read())
                {
                    obj = dataReader.GetValue(1);
                    obj = dataReader.GetValue(2);
                    sval = obj.ToString();
                    if (sval == string.Empty || sval == ResourceLookup.GetResourceString(631179947) || sval == this.sServerOrDomainName)
                    {
                        ff = true;
                        break;
                    }
                }
                if (ff)
                {
                    Trace.TraceInformation(string.Concat(new object[] { strSnapshotsProductsTablename, ResourceLookup.GetResourceString(631179964), iProductID, ResourceLookup.GetResourceString(631179856), TimeOfSnapshot.ToString(), ResourceLookup.GetResourceString(631179876), sServerOrDomainName }));
                    iSnapshotId = 0;
                    dataReader.Close();
                    return;
                }
            }
            dataReader.Close();

            // For an unset time, the insert is built without the time parameter: the value part is
            // the product column name followed by a looked-up text instead of the parameter list.
            if (TimeOfSnapshot == DateTime.MinValue)
            {
                BuildColumnAndParamLists(arSnapshotsProductsColumns, ref sColumnList, ref sParamList);
                strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsProductsTablename, sColumnList, arSnapshotsProductsColumns[1] + ResourceLookup.GetResourceString(631179897), arSnapshotsProductsColumns[0] });
            }

            // A fresh select loads the schema so one new row can be added and inserted through the
            // adapter.
            SqlDataAdapter da = new SqlDataAdapter();
            strSQLSelectCommand = string.Format(sSQLSelectTemplate, strSnapshotsProductsTablename);
            da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
            DataSet ds = new DataSet();
            da.Fill(ds, strSnapshotsProductsTablename);
            DataTable mtb = ds.Tables[strSnapshotsProductsTablename];
            DataRow dr = mtb.NewRow();
            dr[arSnapshotsProductsColumns[1]] = 0;
            // For a real time, the full list is used and the time is bound below. The value given
            // to the row is not what gets sent.
            if (TimeOfSnapshot != DateTime.MinValue)
            {
                dr[arSnapshotsProductsColumns[2]] = DateTime.Now;
                BuildColumnAndParamLists(arSnapshotsProductsColumns, ref sColumnList, ref sParamList);
                strSQLInsertCommand = string.Format(sSQLInsertTemplate, new object[] { strSnapshotsProductsTablename, sColumnList, sParamList, arSnapshotsProductsColumns[0] });
            }
            mtb.Rows.Add(dr);

            SqlCommand insertCmd = new SqlCommand(strSQLInsertCommand, cn);
            pr = insertCmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsProductsColumns[1], sarSnapshotsProductsTypes[1]);
            pr.Value = iProductID;
            if (TimeOfSnapshot != DateTime.MinValue)
            {
                pr = insertCmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsProductsColumns[2], sarSnapshotsProductsTypes[2]);
                pr.Value = TimeOfSnapshot;
            }
            pr = insertCmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arSnapshotsProductsColumns[3], sarSnapshotsProductsTypes[3]);
            // The server name is cut to 255 characters, and null or empty is stored as empty.
            pr.Value = Truncate(NullToEmpty(string.IsNullOrEmpty(sServerOrDomainName) ? string.Empty : sServerOrDomainName), iarSnapshotsProductsMaxLength[3]);
            SqlParameter outputId = new SqlParameter(ResourceLookup.GetResourceString(631240303) + arSnapshotsProductsColumns[0], sarSnapshotsProductsTypes[0]);
            outputId.Direction = ParameterDirection.Output;
            insertCmd.Parameters.Add(outputId);
            da.InsertCommand = insertCmd;
            da.Update(ds, strSnapshotsProductsTablename);
            // The new identity comes back through the output parameter and becomes the snapshot ID
            // the caller checks against 0.
            iSnapshotId = Convert.ToInt32(outputId.Value);
        }

        /// <summary>
        /// Builds the column list and the parameter list for an insert, skipping the identity column.
        /// </summary>
        private void BuildColumnAndParamLists(string[] columns, ref string columnList, ref string paramList)
        {
            // For four columns A, B, C and D, index 0 is skipped and the lists hold B, C and D in
            // that order. Each column is wrapped in looked-up texts, and each parameter is the
            // looked-up prefix plus the column name. Only D, the last, gets the closing text and
            // no separator.
            string cols = string.Empty;
            string pars = string.Empty;
            // With a null array, both ref arguments are left unchanged and keep what the previous
            // insert built.
            if (columns != null)
            {
                // Starting at 1 leaves out the identity column at index 0, which the database
                // fills.
                for (int i = 1; i < columns.Length; i++)
                {
                    if (i != columns.Length - 1)
                    {
                        cols = cols + ResourceLookup.GetResourceString(631231392) + columns[i] + ResourceLookup.GetResourceString(631179788);
                        pars = pars + ResourceLookup.GetResourceString(631240303) + columns[i] + ResourceLookup.GetResourceString(631237632);
                    }
                    else
                    {
                        cols = cols + ResourceLookup.GetResourceString(631231392) + columns[i] + ResourceLookup.GetResourceString(631237101);
                        pars = pars + ResourceLookup.GetResourceString(631240303) + columns[i];
                    }
                }
                columnList = cols;
                paramList = pars;
            }
        }

        /// <summary>
        /// Turns null into an empty string and returns any other value unchanged, including
        /// whitespace.
        /// </summary>
        private string NullToEmpty(string value)
        {
            if (value == null)
                return string.Empty;
            return value;
        }

        /// <summary>
        /// Returns true for null, empty, or text of at most maxLength characters. Callers use it to
        /// decide whether Truncate is needed, so a null value passes through as null rather than
        /// becoming empty.
        /// </summary>
        private bool FitsLength(string value, int maxLength)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value.Length <= maxLength;
            }
            return true;
        }

        /// <summary>
        /// Returns the value itself when it is short enough, its first maxLength characters when it
        /// is longer, and an empty string for null or empty input; for example, "abcdef" with 4
        /// gives "abcd".
        /// </summary>
        private string Truncate(string value, int maxLength)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length <= maxLength)
                    return value;
                return value.Substring(0, maxLength);
            }
            return string.Empty;
        }

        #endregion

        #region DBCleaner interfaces

        /// <summary>
        /// Deletes the product row whose identity equals iSnapshotID. It runs last in every cancel
        /// sequence, after the rows that carry this ID. Any error is swallowed, so the remaining
        /// steps and the cancel exception still happen.
        /// </summary>
        private void DeleteSnapshotProductRecords(SqlConnection cn)
        {
            SqlCommand cmd = null;
            int deleted = 0;
            if (cn != null)
            {
                cmd = cn.CreateCommand();
                string tables = string.Empty;
                string condition = string.Empty;
                try
                {
                    tables = strSnapshotsProductsTablename;
                    // The ID is written into the SQL text as a number rather than bound as a
                    // parameter.
                    condition = arSnapshotsProductsColumns[0] + ResourceLookup.GetResourceString(631192005) + iSnapshotID.ToString();
                    cmd.CommandText = string.Format(sSQLDeleteTemplate, tables, condition);
                    deleted = cmd.ExecuteNonQuery();
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631179799) + strSnapshotsProductsTablename + ResourceLookup.GetResourceString(631239599) + deleted.ToString() + ResourceLookup.GetResourceString(631235848) + arSnapshotsProductsColumns[0] + ResourceLookup.GetResourceString(631235848) + iSnapshotID.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Removes the snapshot rows whose snapshot column holds iSnapshotID. It runs after their
        /// property and GPO child rows, because those are found by joining through these rows.
        /// </summary>
        private void DeleteSnapshotRecords(SqlConnection cn)
        {
            SqlCommand cmd = null;
            int deleted = 0;
            if (cn != null)
            {
                cmd = cn.CreateCommand();
                string tables = string.Empty;
                string condition = string.Empty;
                try
                {
                    tables = strSnapshotsTablename;
                    condition = arSnapshotsColumns[2] + ResourceLookup.GetResourceString(631192005) + iSnapshotID.ToString();
                    cmd.CommandText = string.Format(sSQLDeleteTemplate, tables, condition);
                    deleted = cmd.ExecuteNonQuery();
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631179799) + strSnapshotsTablename + ResourceLookup.GetResourceString(631239599) + deleted.ToString() + ResourceLookup.GetResourceString(631235848) + arSnapshotsColumns[2] + ResourceLookup.GetResourceString(631235848) + iSnapshotID.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Deletes property rows reached through the snapshot table. The condition selects the
        /// current snapshot's rows and links their identity to the property rows' parent column. It
        /// must run before DeleteSnapshotRecords, or the link has nothing left to match.
        /// </summary>
        private void DeleteSnapshotPropertyRecords(SqlConnection cn)
        {
            SqlCommand cmd = null;
            int deleted = 0;
            if (cn != null)
            {
                cmd = cn.CreateCommand();
                string tables = string.Empty;
                string condition = string.Empty;
                try
                {
                    // The table list joins the two table names with a looked-up text.
                    tables = strSnapshotsAddPropertiesTablename + ResourceLookup.GetResourceString(631179813) + strSnapshotsTablename;
                    condition = string.Concat(new object[] { strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[2], ResourceLookup.GetResourceString(631192005), iSnapshotID, ResourceLookup.GetResourceString(631179816), strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[0], ResourceLookup.GetResourceString(631192005), strSnapshotsAddPropertiesTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsAddPropertiesColumns[1] });
                    cmd.CommandText = string.Format(sSQLDeleteTemplate, tables, condition);
                    deleted = cmd.ExecuteNonQuery();
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631179799) + strSnapshotsAddPropertiesTablename + ResourceLookup.GetResourceString(631239599) + deleted.ToString() + ResourceLookup.GetResourceString(631179836) + iSnapshotID.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same join pattern for object property rows. It is used only in the AD and ECR cancel
        /// sequences, the paths that call SaveObjectProps.
        /// </summary>
        private void DeleteObjectPropsRecords(SqlConnection cn)
        {
            SqlCommand cmd = null;
            int deleted = 0;
            if (cn != null)
            {
                cmd = cn.CreateCommand();
                string tables = string.Empty;
                string condition = string.Empty;
                try
                {
                    tables = strObjectPropsTablename + ResourceLookup.GetResourceString(631179813) + strSnapshotsTablename;
                    condition = string.Concat(new object[] { strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[2], ResourceLookup.GetResourceString(631192005), iSnapshotID, ResourceLookup.GetResourceString(631179816), strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[0], ResourceLookup.GetResourceString(631192005), strObjectPropsTablename, ResourceLookup.GetResourceString(631237640), arObjectPropsColumns[1] });
                    cmd.CommandText = string.Format(sSQLDeleteTemplate, tables, condition);
                    deleted = cmd.ExecuteNonQuery();
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631179799) + strObjectPropsTablename + ResourceLookup.GetResourceString(631239599) + deleted.ToString() + ResourceLookup.GetResourceString(631179836) + iSnapshotID.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Deletes GPO change rows whose parent is one of the current snapshot's rows. It must run
        /// before DeleteSnapshotRecords for the same reason as the property delete.
        /// </summary>
        private void DeleteGPOChangeRecords(SqlConnection cn)
        {
            SqlCommand cmd = null;
            int deleted = 0;
            if (cn != null)
            {
                cmd = cn.CreateCommand();
                string tables = string.Empty;
                string condition = string.Empty;
                try
                {
                    tables = strGPOChangesTablename + ResourceLookup.GetResourceString(631179813) + strSnapshotsTablename;
                    condition = string.Concat(new object[] { strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[2], ResourceLookup.GetResourceString(631192005), iSnapshotID, ResourceLookup.GetResourceString(631179816), strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[0], ResourceLookup.GetResourceString(631192005), strGPOChangesTablename, ResourceLookup.GetResourceString(631237640), arGPOChangesColumns[1] });
                    cmd.CommandText = string.Format(sSQLDeleteTemplate, tables, condition);
                    deleted = cmd.ExecuteNonQuery();
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631179799) + strGPOChangesTablename + ResourceLookup.GetResourceString(631239599) + deleted.ToString() + ResourceLookup.GetResourceString(631179836) + iSnapshotID.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reaches two levels down: the condition chains the current snapshot's rows to GPO change
        /// rows and those to GPO property rows, so it must run before DeleteGPOChangeRecords. A
        /// null connection returns without doing anything.
        /// </summary>
        private void DeleteGPOPropertyRecords(SqlConnection cn)
        {
            SqlCommand cmd = null;
            int deleted = 0;
            string tables, condition;
            if (cn != null)
            {
                cmd = cn.CreateCommand();
                tables = string.Empty;
                condition = string.Empty;
            }
            else
            {
                return;
            }
            try
            {
                string[] tableParts = new string[5];
                tableParts[0] = strGPOProperiesTablename;
                tableParts[1] = ResourceLookup.GetResourceString(631179813);
                tableParts[2] = strSnapshotsTablename;
                tableParts[3] = ResourceLookup.GetResourceString(631237893);
                tableParts[4] = strGPOChangesTablename;
                tables = string.Concat(tableParts);
                // Each link in the chain compares a parent identity with a child's parent column,
                // in the same order as the table list.
                condition = string.Concat(new object[] { strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[2], ResourceLookup.GetResourceString(631192005), iSnapshotID, ResourceLookup.GetResourceString(631179816), strSnapshotsTablename, ResourceLookup.GetResourceString(631237640), arSnapshotsColumns[0], ResourceLookup.GetResourceString(631192005), strGPOChangesTablename, ResourceLookup.GetResourceString(631237640), arGPOChangesColumns[1], ResourceLookup.GetResourceString(631179816), strGPOChangesTablename, ResourceLookup.GetResourceString(631237640), arGPOChangesColumns[0], ResourceLookup.GetResourceString(631192005), strGPOProperiesTablename, ResourceLookup.GetResourceString(631237640), arGPOProperiesColumns[1] });
                cmd.CommandText = string.Format(sSQLDeleteTemplate, tables, condition);
                deleted = cmd.ExecuteNonQuery();
                Trace.TraceInformation(ResourceLookup.GetResourceString(631179799) + strGPOProperiesTablename + ResourceLookup.GetResourceString(631239599) + deleted.ToString() + ResourceLookup.GetResourceString(631179836) + iSnapshotID.ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Acts only on text that starts with a looked-up string. It then searches for a looked-up
        /// marker. When the marker sits at index 1 to 7, the prefix is the text up to and including
        /// the marker. If that prefix occurs again later in the text, every occurrence is removed,
        /// the leading one included. For example, with the marker at index 3, the first four
        /// characters form the prefix.
        /// </summary>
        private void RemoveDuplicatePrefix(ref string value)
        {
            if (!string.IsNullOrEmpty(value) && value.StartsWith(ResourceLookup.GetResourceString(631204538)))
            {
                int pos = 0;
                string prefix = string.Empty;
                string rest = string.Empty;
                pos = value.IndexOf(ResourceLookup.GetResourceString(631238436), 0);
                // A marker at index 0, beyond index 7 or missing leaves the prefix empty, so the
                // value is not changed.
                if (pos > 0 && pos < 8)
                {
                    prefix = value.Remove(pos + 1, value.Length - (pos + 1));
                    rest = value.Remove(0, pos + 1);
                }
                if (!string.IsNullOrEmpty(prefix) && !string.IsNullOrEmpty(rest) && rest.Contains(prefix))
                {
                    value = value.Replace(prefix, string.Empty);
                }
            }
        }

        /// <summary>
        /// Removes the records of the current snapshot when the task is canceled, then stops the task.
        /// </summary>
        private void CheckCancel(SqlConnection cn)
        {
            // Nothing happens without pbar. On a cancel, which rows are deleted depends on
            // flgCurrectSave: AD and ECR also clear object properties, GP clears GPO properties
            // and changes instead of snapshot properties, and the other kinds clear snapshot
            // properties. Every sequence ends with the snapshot rows and then the product row.
            if (pbar != null)
            {
                if (isCanceled || pbar.doCancel)
                {
                    if (flgCurrectSave == DataSaveflg.SQLCR)
                    {
                        DeleteSnapshotPropertyRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                    if (flgCurrectSave == DataSaveflg.FS)
                    {
                        DeleteSnapshotPropertyRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                    if (flgCurrectSave == DataSaveflg.AD)
                    {
                        DeleteObjectPropsRecords(cn);
                        DeleteSnapshotPropertyRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                    if (flgCurrectSave == DataSaveflg.GP)
                    {
                        DeleteGPOPropertyRecords(cn);
                        DeleteGPOChangeRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                    if (flgCurrectSave == DataSaveflg.CRVM)
                    {
                        DeleteSnapshotPropertyRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                    if (flgCurrectSave == DataSaveflg.ECR)
                    {
                        DeleteObjectPropsRecords(cn);
                        DeleteSnapshotPropertyRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                    if (flgCurrectSave == DataSaveflg.SCCR)
                    {
                        DeleteSnapshotPropertyRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                    if (flgCurrectSave == DataSaveflg.SPCR)
                    {
                        DeleteSnapshotPropertyRecords(cn);
                        DeleteSnapshotRecords(cn);
                        DeleteSnapshotProductRecords(cn);
                    }
                }
            }
            // Throws after the deletes. The Save methods recognise this exception by its message.
            ThrowIfCanceled();
        }

        /// <summary>
        /// Throws the cancel ApplicationException carrying sTaskCanceled when pbar exists and a
        /// cancel was requested through isCanceled or through the bar; otherwise it returns.
        /// </summary>
        private void ThrowIfCanceled()
        {
            if (pbar != null)
            {
                if (isCanceled || pbar.doCancel)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631180238));
                    throw new ApplicationException(sTaskCanceled);
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes each hashtable entry of an object's extra properties as rows in the object
        /// property table, all pointing at objectId. One key, matched against a looked-up name
        /// ignoring case, holds a list of strings and gets one row per item. Every other entry gets
        /// one row with its value's text, unescaped and cut to 3072 characters.
        /// </summary>
        private void SaveObjectProps(int objectId, Hashtable objectProps, SqlConnection cn)
        {
            foreach (DictionaryEntry entry in objectProps)
            {
                // A fresh adapter and DataSet are made for each entry, and Fill loads the schema
                // for NewRow.
                SqlDataAdapter da = new SqlDataAdapter();
                strSQLSelectCommand = string.Format(sSQLSelectTemplate, strObjectPropsTablename) + ResourceLookup.GetResourceString(631177530);
                da.SelectCommand = new SqlCommand(strSQLSelectCommand, cn);
                da.SelectCommand.CommandTimeout = dbtimeout.OperationTimeout;
                DataSet ds = new DataSet();
                da.Fill(ds, strObjectPropsTablename);
                DataTable table = ds.Tables[strObjectPropsTablename];

                if (string.Compare(entry.Key.ToString(), ResourceLookup.GetResourceString(631180266), true) == 0)
                {
                    List<string> values = null;
                    try
                    {
                        // The list key's value must be a List<string>. If the cast or any insert
                        // fails, the error is logged, the rest of that list is skipped and the
                        // loop moves to the next entry.
                        values = (List<string>)entry.Value;
                        SqlCommand cmd = null;
                        foreach (string value in values)
                        {
                            // Rows build up in the same table across items, but each Update
                            // accepts the row it inserted, so the next Update sends only the newly
                            // added row. A list of three strings gives three inserts with the same
                            // key.
                            DataRow row = table.NewRow();
                            row[arObjectPropsColumns[1]] = 0;
                            row[arObjectPropsColumns[2]] = 0;
                            row[arObjectPropsColumns[3]] = 0;
                            table.Rows.Add(row);
                            BuildColumnAndParamLists(arObjectPropsColumns, ref sColumnList, ref sParamList);
                            // No identity is read back, so the three-argument template without an
                            // output is used.
                            strSQLInsertCommand = string.Format(sSQLInsertNoOutputTemplate, strObjectPropsTablename, sColumnList, sParamList);
                            cmd = new SqlCommand(strSQLInsertCommand, cn);
                            cmd.CommandTimeout = dbtimeout.OperationTimeout;
                            SqlParameter par = null;
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arObjectPropsColumns[1], sarObjectPropsTypes[1]);
                            par.Value = objectId;
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arObjectPropsColumns[2], sarObjectPropsTypes[2]);
                            // The key is cut to 255 characters, and each list item is kept whole
                            // up to 3072 characters and cut beyond that.
                            par.Value = Truncate(entry.Key.ToString(), iarObjectPropsMaxLength[2]);
                            par = cmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arObjectPropsColumns[3], sarObjectPropsTypes[3]);
                            par.Value = FitsLength(value, iarObjectPropsMaxLength[3]) ? value : Truncate(value, iarObjectPropsMaxLength[3]);
                            da.InsertCommand = cmd;
                            da.Update(ds, strObjectPropsTablename);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631205709) + ex.ToString());
                    }
                    continue;
                }

                DataRow propRow = table.NewRow();
                propRow[arObjectPropsColumns[1]] = 0;
                propRow[arObjectPropsColumns[2]] = 0;
                propRow[arObjectPropsColumns[3]] = 0;
                table.Rows.Add(propRow);
                BuildColumnAndParamLists(arObjectPropsColumns, ref sColumnList, ref sParamList);
                strSQLInsertCommand = string.Format(sSQLInsertNoOutputTemplate, strObjectPropsTablename, sColumnList, sParamList);
                SqlCommand propCmd = new SqlCommand(strSQLInsertCommand, cn);
                SqlParameter propPar = null;
                propPar = propCmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arObjectPropsColumns[1], sarObjectPropsTypes[1]);
                propPar.Value = objectId;
                propPar = propCmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arObjectPropsColumns[2], sarObjectPropsTypes[2]);
                propPar.Value = Truncate(entry.Key.ToString(), iarObjectPropsMaxLength[2]);
                propPar = propCmd.Parameters.Add(ResourceLookup.GetResourceString(631240303) + arObjectPropsColumns[3], sarObjectPropsTypes[3]);
                // The value's text is unescaped, then kept whole up to 3072 characters and cut
                // beyond that.
                propPar.Value = FitsLength(AD_Utils.UnescapeString(entry.Value.ToString()), iarObjectPropsMaxLength[3]) ? AD_Utils.UnescapeString(entry.Value.ToString()) : Truncate(AD_Utils.UnescapeString(entry.Value.ToString()), iarObjectPropsMaxLength[3]);
                da.InsertCommand = propCmd;
                // Errors from this insert are not caught here and propagate to the calling Save
                // method.
                da.Update(ds, strObjectPropsTablename);
            }
        }
    } // class end

} // namespace end
