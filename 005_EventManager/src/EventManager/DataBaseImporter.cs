/*
 * Reads compressed event-log files line by line, turns each line into rows of three in-memory
 * tables and bulk-copies those rows into SQL Server in batches. A caller queues paths with
 * AddLogPaths and may set EventsToDelete, pBar and the import parameters, then calls Run with a
 * connection that Run opens itself and disposes at the end. For each file, Run registers the
 * computer named by the file's parent directory and parses lines through ParseRecord. It resolves
 * missing user names from SIDs through a cache and Active Directory, then buffers each record, its
 * strings and optionally its description under one running RecordID. Once BatchSize records have
 * accumulated, WriteTables copies the three tables and the newly seen computers in one
 * transaction, retrying SQL errors, and ClearTables empties the buffers. A cancel set through
 * bCancel is noticed only while a progress bar is attached, and it ends Run quietly with the count
 * written so far.
 */
using System;
using System.Windows.Forms;

using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.IO;

using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;



using PrivaLio;
using RepositoryLib;
using ELMLib;


namespace EventManager
{
    /// <summary>
    /// Per-run buffers, the connection and the progress state live in fields, so one instance
    /// serves one Run at a time. m_hashOfSids and procComps are never cleared, so they persist
    /// across Run calls on the same instance.
    /// </summary>
    public class DataBaseImporter
    {
        #region Поля для фильтра по дате
        private DateTime m_bDate; //дата начала периода
        private DateTime m_eDate; //дата конца периода
        #endregion

        /// <summary>
        /// Maps a SID string to the resolved account name. Records with an empty SID are keyed as
        /// Repository.UnknownUserName, so they all share one lookup result.
        /// </summary>
        private Hashtable m_hashOfSids = new Hashtable();
        private bool m_bDateFilter = false;

        /// <summary>
        /// Computers first seen in the current batch. AddComputers writes them inside the batch
        /// transaction, and the list is cleared after that or by ClearTables.
        /// </summary>
        private List<ComputerRecord> m_comps;

        /// <summary>
        /// Holds the record.Computer values already queued into m_comps, so a computer is queued at
        /// most once for the life of the instance.
        /// </summary>
        private Dictionary<string, bool> procComps = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a computer (log directory) name to a begin/end date pair. Run passes an entry to
        /// WriteParametersToDB before that computer's first file and then removes it, so each entry
        /// is used at most once.
        /// </summary>
        private Dictionary<string, KeyValuePair<DateTime, DateTime>> m_eventParams = new Dictionary<string, KeyValuePair<DateTime, DateTime>>();


        private List<string> m_logPaths = new List<string>();  //Пути к логфайлам которые нужно будет импортировать
                                                      //предварительно добавить через AddLogPaths


        private DataTable dtRecords;  //Таблица с данными записей журнала событий
        private DataTable dtStrings;  //Таблица со строками записей журнала событий
        private DataTable dtDescriptions;  //Таблица с описанием событий

        private string[] m_sqlTables;  // SQL-таблицы для записи информации 
        private DataTable[] m_dTables;  // DataTable, соответсвующие SQL-таблицам 

        private ProgressBarF m_pBar;  //индикатор загрузки
        private object m_csSetCancel;  //для блокировки f-ии установки признака отмены
        private bool m_bCancel;       //Признак отмены выполняемого процесса
                                      //устанавливать через bCancel

        private int m_fileNum;        //номер обрабатываемого файла
        private long m_valToShow;     //пороговое значение прогресса для отображения прогреса
        private long m_lastPos;        //текущее положение прогресса
        private int m_currValShowed;  //текущий отображаемый процент прогресса
        private RepositoryLib.CompressedFile m_file;    //обрабатываемый файл логов
        private StreamReader m_sr;
        private SqlConnection m_cn;

        /// <summary>
        /// Running count of parsed, non-skipped records in the current Run. It also serves as the
        /// RecordID that links one record's rows across the three tables.
        /// </summary>
        private int m_totalRecs;

        #region Параметры импорта
        private int m_bulkCopyTimeout = 900;//Секунд от начала соединения до ввода строки в БД или ошибки timeout
        private int m_batchSize = 4000;     // Сколько за раз вводится строк в бд. 
        private int m_deadLockErrorNum = 5; //число неудачных попыток ввести данные из-за deadlock,
                                            // после которого будет возвращена ошибка
        private bool m_bDeleteOldRecs = false;//пропускать ли записи старше заданного числа дней.

        private bool m_bWriteDescriptions = false;//заполнять ли описания записей
        private int m_storeRecDays = -1;  //число дней в течение которых записи не считаются старыми

        private int m_storeRecBlockSize = 50000;
        #endregion

        private struct ComputerRecord
        {
            public string ComputerName;
            public string Domain;
            public int OsTypeFlag;
            public int OsType;
            public int VersionMajor;
            public int VersionMinor;
        }


        /// <summary>
        /// The table schemas are built only here. Run only clears rows, so the schemas survive
        /// across batches and runs.
        /// </summary>
        public DataBaseImporter()
        {
            InitializeDataTables();
        }

        #region Параметры импорта
        public int BulkCopyTimeout
        {
            get { return m_bulkCopyTimeout; }
            set { m_bulkCopyTimeout = value; }
        }
        /// <summary>
        /// BatchSize is compared with a count that is at least 1, so any value of 1 or less writes
        /// every record in its own transaction.
        /// </summary>
        public int BatchSize
        {
            get { return m_batchSize; }
            set { m_batchSize = value; }
        }

        public int DeadLockErrorCount
        {
            get { return m_deadLockErrorNum; }
            set { m_deadLockErrorNum = value; }
        }
        public bool DeleteOldRecs
        {
            get { return m_bDeleteOldRecs; }
            set { m_bDeleteOldRecs = value; }
        }
        public bool WriteDescriptions
        {
            get { return m_bWriteDescriptions; }
            set { m_bWriteDescriptions = value; }
        }
        public int StoreRecDays
        {
            get { return m_storeRecDays; }
            set { m_storeRecDays = value; }
        }
        public int StoreRecBlockSize
        {
            get { return m_storeRecBlockSize; }
            set { m_storeRecBlockSize = value; }
        }

        /// <summary>
        /// Counts every record buffered during the last Run, including records whose batch was
        /// never written because of an error or a cancel. Run's return value counts only rows whose
        /// WriteTables call returned.
        /// </summary>
        public int TotalRecordsImported
        {
            get { return m_totalRecs; }
        }
        #endregion
        /// <summary>
        /// List.Contains uses ordinal string equality, so a path that differs only in letter case
        /// is treated as a new file. Exact duplicates are logged and skipped.
        /// </summary>
        public void AddLogPaths(ICollection<string> log_paths)
        {
            foreach (string s in log_paths)
            {
                if (m_logPaths.Contains(s) == false)
                    m_logPaths.Add(s);
                else
                    Trace.TraceInformation("Evt file has already been added to the import list: '{0}'", s);
            }
        }
        /// <summary>
        /// Run never empties m_logPaths, so the queued paths are imported again by the next Run
        /// unless this is called.
        /// </summary>
        public void ClearLogPaths()
        {
            this.m_logPaths.Clear();
        }

        #region Методы и свойства, связанные с фильтром импорта по дате
        #region преобраз-е значения time_t и даты
        private static DateTime GetDateTime_StartValue()
        {
            return new DateTime(1970, 1, 1);
        }
        /// <summary>
        /// Treats the value as seconds after the 1970-01-01 start and returns a DateTime of
        /// unspecified kind; for example, 86400 gives exactly one day after the start value. Run
        /// stores this value as DateTimeWritten and its ToLocalTime conversion as DateTimeEvent;
        /// ToLocalTime treats an unspecified kind as UTC.
        /// </summary>
        private static DateTime GetDateTime_FromuintTime(uint time)
        {
            return GetDateTime_StartValue().AddSeconds(time);
        }
        #endregion

        public void SetDateFilter(DateTime bDate, DateTime eDate)
        {
            m_bDate = bDate;
            m_eDate = eDate;

            this.m_bDateFilter = true;
        }

        public void UnSetDateFilter()
        {
            m_bDateFilter = false;
        }

        /// <summary>
        /// The getter returns the same dictionary that Run removes entries from, so a caller's
        /// dictionary is emptied in place as its computers are processed.
        /// </summary>
        public Dictionary<string, KeyValuePair<DateTime, DateTime>> EventsToDelete
        {
            get { return this.m_eventParams; }
            set { this.m_eventParams = value; }
        }
        #endregion



        /// <summary>
        /// SqlBulkCopy here has no column mappings, so columns are matched by ordinal position. The
        /// order of the columns added below must therefore match the destination tables in the
        /// database.
        /// </summary>
        private void InitializeDataTables()
        {
            //Инициализация структуры таблиц для записи
            dtRecords = new DataTable("Records");
            dtRecords.CaseSensitive = true;
            dtRecords.Columns.Add("RecordID", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("ComputerNumber", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("ComputerName", Type.GetType("System.String"));
            dtRecords.Columns.Add("OSType", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("VersionMajor", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("VersionMinor", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("EventLog", Type.GetType("System.String"));
            dtRecords.Columns.Add("RecordNumber", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("Computer", Type.GetType("System.String"));
            dtRecords.Columns.Add("UserName", Type.GetType("System.String"));
            dtRecords.Columns.Add("UserDomain", Type.GetType("System.String"));
            dtRecords.Columns.Add("EventType", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("EventSource", Type.GetType("System.String"));
            dtRecords.Columns.Add("EventID", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("EventCategory", Type.GetType("System.String"));
            dtRecords.Columns.Add("DateTimeWritten", Type.GetType("System.DateTime"));
            dtRecords.Columns.Add("DateTimeEvent", Type.GetType("System.DateTime"));
            dtRecords.Columns.Add("LogonID", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("SID", Type.GetType("System.String"));
            dtRecords.Columns.Add("LogonType", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("ProcessID", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("MachineName", Type.GetType("System.String"));
            dtRecords.Columns.Add("Status", Type.GetType("System.Int32"));
            dtRecords.Columns.Add("Detail", Type.GetType("System.String"));

            dtStrings = new DataTable("Strings");
            dtStrings.CaseSensitive = true;
            dtStrings.Columns.Add("RecordID", Type.GetType("System.Int32"));
            dtStrings.Columns.Add("ComputerNumber", Type.GetType("System.Int32"));
            dtStrings.Columns.Add("StringNumber", Type.GetType("System.Int32"));
            dtStrings.Columns.Add("StringString", Type.GetType("System.String"));

            dtDescriptions = new DataTable("Descriptions");
            dtDescriptions.CaseSensitive = true;
            dtDescriptions.Columns.Add("RecordID", Type.GetType("System.Int32"));
            dtDescriptions.Columns.Add("ComputerNumber", Type.GetType("System.Int32"));
            dtDescriptions.Columns.Add("EventDescription", Type.GetType("System.String"));

            m_comps = new List<ComputerRecord>();

            // WriteTables pairs these two arrays by index: Records goes to EventRecords, Strings
            // to EventStrings and Descriptions to EventFullDescriptions. Reordering one array
            // without the other sends rows to the wrong table.
            m_sqlTables = new string[] { "EventRecords", "EventStrings", "EventFullDescriptions" };
            m_dTables = new DataTable[] { dtRecords, dtStrings, dtDescriptions };
        }

        /// <summary>
        /// Empties the three row buffers and the pending computer list, then forces a garbage
        /// collection. The SID cache and procComps are left as they are.
        /// </summary>
        private void ClearTables()
        {
            foreach (DataTable dt in m_dTables) dt.Rows.Clear();

            m_comps.Clear();
            GC.Collect();
        }

        private int AddComputer(string longName, DateTime time)
        {
            int res = 0;
            const string cnstCmdText = @"RepositoryWriter.AddComputer";
            using (SqlCommand cmd = new SqlCommand(cnstCmdText, m_cn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@LongName", SqlDbType.NVarChar, 255));
                cmd.Parameters.Add(new SqlParameter("@Domain", SqlDbType.NVarChar, 255));
                cmd.Parameters.Add(new SqlParameter("@time", SqlDbType.DateTime));
                cmd.Parameters.Add(new SqlParameter("@UTCTime", SqlDbType.DateTime));
                cmd.Parameters.Add(new SqlParameter("@Transaction", SqlDbType.UniqueIdentifier));

                cmd.Parameters["@LongName"].Value = longName;
                cmd.Parameters["@Domain"].Value = string.Empty;
                cmd.Parameters["@time"].Value = time;
                cmd.Parameters["@UTCTime"].Value = time.ToLocalTime();
                cmd.Parameters["@Transaction"].Value = System.DBNull.Value;


                cmd.Parameters.Add(new SqlParameter("@CompID", SqlDbType.Int, 4));
                cmd.Parameters["@CompID"].Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                // The cast needs the procedure to set @CompID. A DBNull output throws
                // InvalidCastException, which the per-file catch in Run logs before it skips the
                // file.
                int compNum = (int)cmd.Parameters["@CompID"].Value;
                res = compNum;
            }
            return res;
        }

        /// <summary>
        /// Runs on the batch transaction, so computer rows commit or roll back together with the
        /// bulk-copied event rows. One command is reused, and only its parameter values are
        /// overwritten for each computer.
        /// </summary>
        private void AddComputers(SqlTransaction trans)
        {
            //Вызываем процедуру записи нового компьютера в таблицу
            const string cnstCmdText = "RepositoryWriter.AddComputers";

            using (SqlCommand cmd = new SqlCommand(cnstCmdText, m_cn, trans))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@compName", SqlDbType.NVarChar, 255));
                cmd.Parameters.Add(new SqlParameter("@domain", SqlDbType.NVarChar, 255));
                cmd.Parameters.Add(new SqlParameter("@role", SqlDbType.Int));
                cmd.Parameters.Add(new SqlParameter("@osType", SqlDbType.Int));
                cmd.Parameters.Add(new SqlParameter("@vMajor", SqlDbType.Int));
                cmd.Parameters.Add(new SqlParameter("@vMinor", SqlDbType.Int));

                foreach (ComputerRecord c in m_comps)
                {
                    cmd.Parameters["@compName"].Value = c.ComputerName;
                    cmd.Parameters["@domain"].Value = c.Domain;
                    cmd.Parameters["@role"].Value = c.OsTypeFlag;
                    cmd.Parameters["@osType"].Value = c.OsType;
                    cmd.Parameters["@vMajor"].Value = c.VersionMajor;
                    cmd.Parameters["@vMinor"].Value = c.VersionMinor;

                    cmd.ExecuteNonQuery();
                }
            }
            // The list is cleared only after every call has succeeded. If one call throws,
            // WriteTables rolls back and the whole list is sent again on the next attempt.
            m_comps.Clear();
        }

        /// <summary>
        /// Copies the buffered tables and then the pending computers in one transaction, and
        /// repeats the whole attempt after a rollback. Non-SQL exceptions, including the plain
        /// Exception thrown by SetCancel, are rethrown at once, and so is SqlException 1105. Other
        /// SqlExceptions are retried until the failure counter reaches m_deadLockErrorNum.
        /// </summary>
        private void WriteTables()
        {
            //Пробуем записать данные
            bool bCanTry = true;
            // Each failed attempt adds one, and a 1205 deadlock adds one more. With the default
            // limit of 5, three deadlocks in a row (counter 2, 4, 6) or five other SQL errors (1
            // to 5) end the retries.
            int deadLockErr = 0;
            while (bCanTry)
            {
                // Both using clauses govern the try statement that follows. A fresh transaction
                // and bulk copy are therefore created for each attempt and disposed after its
                // catch, even when the catch rethrows.
                using (SqlTransaction trans = m_cn.BeginTransaction("ImportTransaction"))
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(m_cn, SqlBulkCopyOptions.Default, trans))

                try
                {
                    bulkCopy.BulkCopyTimeout = m_bulkCopyTimeout;

                    // A mismatch throws a plain Exception, which the catch below rethrows
                    // immediately because it is not a SqlException.
                    if (m_dTables.GetLength(0) > m_sqlTables.GetLength(0))
                    { throw new Exception("Clear invalid indices being implemented"); }

                    for (int i = 0; i < m_dTables.GetLength(0); i++)
                    {
                        bulkCopy.DestinationTableName = m_sqlTables[i];
                        bulkCopy.WriteToServer(m_dTables[i]);
                        // Lets a cancel stop the copy between tables. The resulting exception
                        // rolls the transaction back and ends WriteTables without a retry.
                        if (m_pBar != null) SetCancel();
                    }

                    AddComputers(trans);
                    trans.Commit();
                    bCanTry = false;
                }
                catch (Exception mainExp)
                {
                    //Rollback transaction
                    deadLockErr++;
                    Trace.TraceError("Exception during trans + {0}: {1}", mainExp.GetType(), mainExp.Message);
                    try
                    {
                        // A transaction already ended by the server has no connection and is not rolled back again.
                        if (trans.Connection != null) trans.Rollback();
                    }
                    catch (Exception rollbackEsc)
                    {
                        // If the rollback itself fails, the rollback exception propagates instead
                        // of the original one and no further attempts are made.
                        Trace.TraceError("Exception during trans.Rollback(): {0}: {1}", rollbackEsc.GetType(), rollbackEsc.Message);
                        if (mainExp.GetType().Name == "COMException")
                            Trace.TraceError("Attemp: " + Convert.ToString(deadLockErr) + "; Exception: "
                                + rollbackEsc.ToString());
                        else
                            Trace.TraceError("Attemp (exception): " + Convert.ToString(deadLockErr) + "; Exception: "
                                + rollbackEsc.ToString());

                        if (mainExp.GetType().Name == "SqlException")
                            Trace.TraceError("Attemp: " + Convert.ToString(deadLockErr) + "; Exception: "
                                + rollbackEsc.ToString());

                        throw rollbackEsc;
                    }

                    if (mainExp.GetType().Name == "SqlException")
                    {
                        Trace.TraceError("Attemp (SQLException): " + Convert.ToString(deadLockErr) + "; Exception: "
                            + ((System.Data.SqlClient.SqlException)mainExp).ToString());

                        // The counter was already raised once for this failure, so a deadlock
                        // counts twice toward the limit.
                        if (((System.Data.SqlClient.SqlException)mainExp).Number == 1205)// Err 1205: SQLServer deadlock
                        {
                            deadLockErr++;

                            Trace.TraceError("deadLockErr = " + Convert.ToString(deadLockErr));
                        }
                        // 1105 - filegroup is full
                        if (((System.Data.SqlClient.SqlException)mainExp).Number == 1105)
                        {
                            Trace.TraceError("SqlError is fatal. ExMsg: " + ((System.Data.SqlClient.SqlException)mainExp).ToString());
                            // This error is not retried, whatever DeadLockErrorCount allows.
                            throw mainExp;
                        }
                    }

                    if (mainExp.GetType().Name == "SqlException")
                    {
                        // When m_deadLockErrorNum is zero or negative this test never passes, so
                        // SqlExceptions other than 1105 are retried without limit.
                        if (m_deadLockErrorNum > 0 && deadLockErr >= m_deadLockErrorNum)
                        { throw mainExp; }
                    }
                    else { throw mainExp; }
                }
            }
        }
        /// <summary>
        /// Same as Run(connection, null): each log name comes from the parsed file name.
        /// </summary>
        public int Run(SqlConnection connection)
        {
            return this.Run(connection, null);
        }

        /// <summary>
        /// Returns the number of records handed to WriteTables calls that returned. When logs is
        /// given, logs[i] replaces the log name parsed from the i-th queued path. The connection
        /// must be closed on entry, because Open throws on an open connection. When at least one
        /// path is queued, the connection is also disposed on exit.
        /// </summary>
        public int Run(SqlConnection connection, List<string> logs)
        {
            // Resetting here makes RecordID values start from 0 again on every Run.
            m_totalRecs = 0;

            int retNum = 0;
            int numQueries = 0;

            int commited;
            string compName;
            string fileCompName;
            string LogName;
            uint EventID, EventCategory;
            DateTime RecordUtcDateTime, EndUtcDateTime;

            if (connection == null) throw new ArgumentNullException();
            m_cn = connection;
            try
            {
                // With an empty path list, Run returns 0 without opening or disposing the
                // connection.
                if (m_logPaths.Count == 0)
                {
                    Trace.TraceInformation("Can't process empty log list");
                }
                else
                {
                    if (pBar != null)
                    {
                        pBar.ShowTitle(Messages.ImportTitle());
                        pBar.ShowProgress(0, string.Empty);
                        pBar.max = 100;
                        m_fileNum = 0;
                    }
                    // Disposing this alias closes the caller's connection when the import ends,
                    // whether it ends normally or by an exception.
                    using (SqlConnection cn = m_cn)
                    {
                        Trace.TraceInformation("Opening connection");
                        cn.Open();
                        Trace.TraceInformation("Connection is open");

                        // numQueries is not reset per file, so one batch can span several files.
                        // The remainder is written after the loop.
                        for (int fileToProcIdx = 0; fileToProcIdx < m_logPaths.Count; fileToProcIdx++)
                        {
                            if (pBar != null)
                            {
                                // This check sits outside the per-file try. A cancel noticed here
                                // reaches Run's outer catch and ends the import, instead of being
                                // logged as a file error.
                                SetCancel();
                                m_fileNum++;
                                pBar.ShowTitle(string.Format(Messages.FileNumberFormat(), m_fileNum.ToString(),
                                    m_logPaths.Count.ToString()));
                                pBar.ShowProgress(0, Messages.OpeningFile());
                            }
                            // The inner catch logs and swallows any error from one file, and the
                            // loop moves on to the next file. Rows already buffered from the
                            // failed file stay buffered and go out with the next write.
                            try
                            {
                                try
                                {
                                    //Определяем имя компьютера по имени каталога
                                    string fileName = Path.GetFileName(m_logPaths[fileToProcIdx]);
                                    // The computer is named by the directory that holds the file:
                                    // for logs\PC01\Security.evt it is PC01.
                                    compName = Path.GetFileName(Path.GetDirectoryName(m_logPaths[fileToProcIdx]));

                                    // Supplies LogName and RecordUtcDateTime; RecordUtcDateTime is
                                    // passed to AddComputer below.
                                    RepositoryLib.Repository.ParseEventFileName(Path.GetFileName(m_logPaths[fileToProcIdx]),
                                        out fileCompName, out LogName, out EventID,
                                        out RecordUtcDateTime, out EventCategory, out EndUtcDateTime);

                                    // This runs before the computer is registered and before any
                                    // of its rows are buffered in this Run.
                                    if (m_eventParams.ContainsKey(compName))
                                    {
                                        WriteParametersToDB(compName, m_eventParams[compName].Key, m_eventParams[compName].Value);
                                        m_eventParams.Remove(compName);
                                    }

                                    // The returned number tags every Records, Strings and
                                    // Descriptions row produced from this file.
                                    commited = AddComputer(compName, RecordUtcDateTime);

                                    // logs is indexed in step with m_logPaths. A shorter list
                                    // throws ArgumentOutOfRangeException for the extra files, and
                                    // the per-file catch logs it.
                                    if (logs != null)
                                    {
                                        ELMLib.Tracer.TraceInfo(20, fileToProcIdx + ") LogName: " + fileName + "; LogRowValue: " + logs[fileToProcIdx]);
                                        LogName = logs[fileToProcIdx];
                                    }
                                    LogName = LogName.Replace(Repository.BlankSubstitute, Repository.Blank);

                                    //it's a fast variant but it works correctly only with usual names like Security.evt (if filename has dot - fail)
                                    string rawFileName = Path.GetFileNameWithoutExtension(m_logPaths[fileToProcIdx]);
                                    // For Security.evt this yields Security plus
                                    // FileNameParser.FileMask, and for a.b.evt only a is kept. A
                                    // name whose only dot is at position 0, such as .x.evt, is
                                    // kept whole as .x.
                                    if (rawFileName.IndexOf('.') > 0)
                                    {
                                        rawFileName = rawFileName.Substring(0, rawFileName.IndexOf('.')) + FileNameParser.FileMask;
                                    }
                                    else
                                    {
                                        rawFileName = rawFileName + FileNameParser.FileMask;
                                    }
                                    string fullPathToDescrFile = Path.Combine(Path.GetDirectoryName(m_logPaths[fileToProcIdx]), rawFileName);
                                    // Every record below is looked up in this cache by its
                                    // (EventSource, EventID) pair.
                                    EventDescriptionCache descCache = new EventDescriptionCache(fullPathToDescrFile);

                                    m_file = new RepositoryLib.CompressedFile(m_logPaths[fileToProcIdx]);
                                    // The reader wraps the decompressed stream. The finally block
                                    // below closes the reader and calls StopUsing on m_file,
                                    // whether the file succeeded or failed.
                                    m_sr = new StreamReader(m_file.BeginUsingWithSharpZipLib());
                                    if (m_pBar != null)
                                    {
                                        m_currValShowed = 0;
                                        // Each progress step is one hundredth of the stream
                                        // length. For a 2,000,000-byte stream, the bar advances by
                                        // one percent for every 20,000 bytes of reader position.
                                        m_valToShow = m_sr.BaseStream.Length / 100;
                                        m_lastPos = 0;

                                        pBar.ShowProgress(Messages.ReadingRecords());
                                    }

                                    // If the current user's domain parameters cannot be read,
                                    // goodADAccess becomes false and SIDs are stored as names
                                    // instead of being resolved.
                                    ADChangeSecure adSecure = new ADChangeSecure();
                                    RepositoryLib.NewEventLogRecord record = null;
                                    string adDomainAddress = string.Empty, adDomainAlias = string.Empty;
                                    bool goodADAccess = true;
                                    try
                                    {
                                        PrivaLio.AD_Utils.GetDomainParameters(Environment.UserDomainName.ToString(), ref adDomainAddress, ref adDomainAlias);
                                    }
                                    catch
                                    {
                                        goodADAccess = false;
                                    }

                                    // The cutoff is now minus StoreRecDays days, converted to UTC.
                                    // With StoreRecDays = 30 and DeleteOldRecs set, records
                                    // written more than 30 days ago are skipped. With the default
                                    // of -1, the cutoff lies one day ahead, so every record would
                                    // be skipped.
                                    DateTime StoreRecordsDaysFrom = DateTime.Now.AddDays(-1 * this.StoreRecDays);
                                    DateTime LastUtcTime = StoreRecordsDaysFrom.ToUniversalTime();
                                    ELMLib.Tracer.TraceInfo(0, string.Format("Parsing into table '{0}' file '{1}'", compName, LogName));
                                    while (m_sr.EndOfStream != true)
                                    {
                                        //Считываем строку с данными очередной записи журнала событий
                                        string str = m_sr.ReadLine();

                                        //Считываем информацию о записи журнала событий
                                        record = ParseRecord(str);
                                        // If ParseRecord throws, the per-file catch ends this file
                                        // and its remaining lines are not read. The time converted
                                        // from TimeWritten is compared with the UTC cutoff and is
                                        // later stored unchanged as DateTimeWritten.
                                        DateTime event_local_time = GetDateTime_FromuintTime(record.TimeWritten);

                                        //Выполняем фильтрацию записей
                                        if (DeleteOldRecs && event_local_time < LastUtcTime)
                                        {
                                            // A skipped record takes no RecordID and does not
                                            // count toward the batch.
                                            continue;
                                        }
                                        else
                                        {
                                            // When WriteDescriptions is on, a record without a
                                            // cache entry still gets a Descriptions row, holding
                                            // whatever FullDescription the record already has.
                                            ServerEntry evDescr = descCache.Find(new KeyValuePair<string, uint>(record.EventSource, record.EventID));
                                            if (evDescr != null && WriteDescriptions) record.CreateFullDescription(evDescr.Address);

                                            if (m_pBar != null)
                                            {
                                                SetCancel();
                                                // The bar advances by at most one percent per
                                                // record, even when the reader position has jumped
                                                // by several steps.
                                                if ((m_sr.BaseStream.Position - m_lastPos) >= m_valToShow)
                                                {
                                                    m_currValShowed++;

                                                    m_lastPos = m_sr.BaseStream.Position;
                                                    m_pBar.ShowProgress(m_currValShowed);
                                                }
                                            }

                                            DataRow row = dtRecords.NewRow();

                                            // This record's Strings and Descriptions rows reuse
                                            // the same m_totalRecs value. Together with
                                            // ComputerNumber, it ties the three tables together.
                                            row["RecordID"] = m_totalRecs;

                                            row["ComputerNumber"] = commited;

                                            row["OSType"] = record.OSType;

                                            row["VersionMajor"] = record.VersionMajor;
                                            row["VersionMinor"] = record.VersionMinor;
                                            row["EventLog"] = LogName;
                                            try
                                            {
                                                // RecordNumber values above Int32.MaxValue are
                                                // mapped to negative numbers so that they fit the
                                                // Int32 column.
                                                row["RecordNumber"] = record.RecordNumber > (long)Int32.MaxValue ? -(UInt32.MaxValue - record.RecordNumber) : record.RecordNumber;
                                            }
                                            catch
                                            {
                                                row["RecordNumber"] = 3;
                                            }
                                            row["Computer"] = record.Computer;
                                            string userName = record.UserName;

                                            string userDomain = record.UserDomain;
                                            // The domain default is applied before the SID lookup
                                            // below, which can overwrite both the name and the
                                            // domain with UnknownUserName.
                                            if (String.IsNullOrEmpty(userDomain)) userDomain = Repository.UnknownUserName;
                                            if (String.IsNullOrEmpty(userName))
                                            {
                                                // Only the first record with a given SID goes to
                                                // Active Directory. Later records, across files and
                                                // runs, read the cached name. The cache keeps only
                                                // the name, so the domain is recovered by the split
                                                // below each time.
                                                string currSID = String.IsNullOrEmpty(record.Sid) ? Repository.UnknownUserName : record.Sid;
                                                if (!m_hashOfSids.ContainsKey(currSID))
                                                {
                                                    // Without AD access, the SID string itself becomes
                                                    // the user name, or UnknownUserName when the SID is
                                                    // empty.
                                                    userName = goodADAccess ? adSecure.GetNameBySID(record.Sid, adDomainAddress) : currSID;
                                                    if (String.IsNullOrEmpty(userName)) { userName = userDomain = Repository.UnknownUserName; }
                                                    m_hashOfSids.Add(currSID, userName);
                                                }
                                                else
                                                {
                                                    userName = (string)m_hashOfSids[currSID];
                                                }
                                            }

                                            if (userName.Contains("\\"))
                                            {
                                                userDomain = userName.Split(new char[] { '\\' })[0];
                                                userName = userName.Split(new char[] { '\\' })[1];
                                            }

                                            if (String.IsNullOrEmpty(userDomain)) userDomain = Domain.GetCurrentDomain().Name;

                                            row["UserName"] = userName;
                                            row["UserDomain"] = userDomain;
                                            row["EventType"] = record.EventType;
                                            row["EventSource"] = record.EventSource;
                                            row["EventID"] = record.EventID;
                                            row["EventCategory"] = record.EventCategory;
                                            row["DateTimeWritten"] = event_local_time;
                                            // DateTimeWritten keeps the value converted from
                                            // TimeWritten, and DateTimeEvent holds the same
                                            // instant shifted to the importing machine's local
                                            // time.
                                            row["DateTimeEvent"] = event_local_time.ToLocalTime();
                                            // The hook runs after the standard columns are set and
                                            // before the row is added, so an override can
                                            // overwrite those columns or fill the remaining ones.
                                            this.FillAdvancedRows(row, record);
                                            dtRecords.Rows.Add(row);

                                            //Заполняем строку значений таблицы EventStringValue
                                            int currentString = 0;
                                            // Strings are numbered from 0 within each record, in
                                            // the order record.Strings yields them.
                                            foreach (string recString in record.Strings)
                                            {
                                                DataRow strRow = dtStrings.NewRow();

                                                strRow["RecordID"] = m_totalRecs;

                                                strRow["ComputerNumber"] = commited;
                                                strRow["StringNumber"] = currentString++;
                                                string recStr;
                                                recStr = recString;
                                                // Strings of 4000 characters or more are cut to 3995
                                                // characters plus "...", 3998 in total. For example,
                                                // a 5000-character string is stored as 3998
                                                // characters.
                                                if (!string.IsNullOrEmpty(recString) && recString.Length >= 4000)
                                                { recStr = recString.Remove(3995) + "..."; }
                                                // The literal values ?s and '' are stored as (none);
                                                // all other strings are stored as they are.
                                                strRow["StringString"] = recStr.Equals("?s") || recStr.Equals("''") ? @"(none)" : recStr;
                                                dtStrings.Rows.Add(strRow);
                                            }

                                            if (WriteDescriptions)
                                            {
                                                DataRow descRow = dtDescriptions.NewRow();

                                                descRow["RecordID"] = m_totalRecs;
                                                descRow["ComputerNumber"] = commited;
                                                descRow["EventDescription"] = record.FullDescription;

                                                dtDescriptions.Rows.Add(descRow);
                                            }

                                            // The set is keyed by record.Computer for the life of
                                            // the instance. A computer queued in an earlier batch
                                            // or Run is not sent to AddComputers again.
                                            if (procComps.ContainsKey(record.Computer) == false)
                                            {
                                                procComps.Add(record.Computer, true);
                                                ComputerRecord info;
                                                info.ComputerName = String.IsNullOrEmpty(record.LongCompName) ? record.Computer : record.LongCompName;
                                                info.VersionMajor = (int)record.VersionMajor;
                                                info.VersionMinor = (int)record.VersionMinor;
                                                info.Domain = record.Domain;

                                                // OSType becomes the role value whenever bit 8 is
                                                // set, and otherwise the role is 0. For example, 12
                                                // is kept as 12, while 4 becomes 0.
                                                info.OsTypeFlag = ((record.OSType & 8) == 8 || (record.OSType & 10) == 10) ? (int)record.OSType : 0;
                                                info.OsType = (int)record.OSType;

                                                m_comps.Add(info);
                                            }

                                            numQueries++; m_totalRecs++;

                                            // After m_batchSize records (4000 by default) the
                                            // buffers are written and cleared. The batch count
                                            // moves into retNum only when WriteTables returns.
                                            if (numQueries >= m_batchSize)
                                            {
                                                if (pBar != null)
                                                {
                                                    SetCancel();
                                                    pBar.ShowProgress(Messages.WritingRecords());
                                                }

                                                WriteTables();
                                                ClearTables();

                                                retNum += numQueries;
                                                numQueries = 0;
                                                if (pBar != null)
                                                {
                                                    pBar.ShowProgress(Messages.ReadingRecords());
                                                }
                                            }//end if portion writing
                                        }
                                    } // end while not end of log file
                                }
                                catch (Exception fileExp)
                                {
                                    // This catch also takes the cancel Exception thrown while a
                                    // file is being read. The next SetCancel call outside this try
                                    // then ends Run.
                                    Trace.TraceError("Error while importing file: {0}", fileExp.ToString());
                                }
                            }
                            finally
                            {
                                // m_sr and m_file are fields, so after a file fails to open they
                                // still refer to the previous file's objects, and those are closed
                                // again here.
                                if (m_sr != null)
                                    m_sr.Close();
                                if (m_file != null)
                                    m_file.StopUsing() ;
                            }
                        }// end for by all files

                        //writing the rest
                        if (numQueries != 0)
                        {
                            if (pBar != null)
                            {
                                SetCancel();
                                pBar.ShowTitle(Messages.WritingRecords());
                            }

                            // This write is outside the per-file catch. A failure here propagates
                            // out of Run unless a cancel has been requested.
                            WriteTables();
                            retNum += numQueries;
                        }
                    } // using sqlconnection
                }
            }
            catch (Exception ex)
            {
                // Once cancel is set, any exception is swallowed, even one unrelated to the
                // cancel, and Run returns the number of rows written so far.
                bool aa = bCancel;
                if (!aa) throw ex;
            }
            finally
            {
                // This runs on every exit, so buffered rows never carry over into the next Run.
                ClearTables();
            }

            return retNum;
        }

        /// <summary>
        /// Runs RepositoryDeleter.WriteDateFilterParameters for one computer name and date range on
        /// the open connection, outside any transaction. It logs the procedure's return value as
        /// the number of deleted rows.
        /// </summary>
        private void WriteParametersToDB(string name, DateTime bDate, DateTime eDate)
        {
            const string cnstCmdText = @"RepositoryDeleter.WriteDateFilterParameters";
            using (SqlCommand cmd = new SqlCommand(cnstCmdText, m_cn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // The timeout is 60 * 60 * 24 * 2 = 172800 seconds, that is, two days.
                cmd.CommandTimeout = 60 * 60 * 24 * 2;
                cmd.Parameters.Add(new SqlParameter("@LongName", SqlDbType.NVarChar));
                cmd.Parameters.Add(new SqlParameter("@bDate", SqlDbType.DateTime));
                cmd.Parameters.Add(new SqlParameter("@eDate", SqlDbType.DateTime));
                SqlParameter ret = new SqlParameter("@recDeleted", SqlDbType.Int);
                ret.Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add(ret);

                cmd.Parameters["@LongName"].Value = name;
                cmd.Parameters["@bDate"].Value = bDate;
                cmd.Parameters["@eDate"].Value = eDate;
                cmd.ExecuteNonQuery();

                Trace.TraceInformation("Number of rows deleted: '{0}' event '{1}'", ret.Value, name);
            }
        }

        #region Progress bar support

        /// <summary>
        /// Assigning a progress bar, even null, clears a pending cancel and creates the lock that
        /// bCancel uses. Until the first assignment, bCancel is read and written without locking.
        /// </summary>
        public ProgressBarF pBar
        {
            get
            {
                return m_pBar;
            }
            set
            {
                m_bCancel = false;
                m_csSetCancel = new object();
                m_pBar = value;
            }
        }
        /// <summary>
        /// Can be set from another thread to stop an import. Run polls it only through SetCancel,
        /// which it calls only when a progress bar is attached, and reads it once more in its outer
        /// catch.
        /// </summary>
        public bool bCancel
        {
            get
            {
                if (m_csSetCancel != null)
                {
                    lock (m_csSetCancel)
                    {
                        return m_bCancel;
                    }
                }
                else return m_bCancel;

            }
            set
            {
                if (m_csSetCancel != null)
                {
                    lock (m_csSetCancel)
                    {
                        m_bCancel = value;
                    }
                }
                m_bCancel = value;
            }
        }

        /// <summary>
        /// Throws a plain Exception when a cancel is pending. Run's outer catch checks bCancel to
        /// treat that exception as a cancel rather than an error.
        /// </summary>
        private void SetCancel()
        {
            if (bCancel)
            {
                Trace.TraceWarning("Exceprion due to cancel process importing");
                throw new Exception();
            }
        }
        #endregion


        #region override this methods to modify parser's behaviour

        /// <summary>
        /// Called once per line of the log file. Run reads TimeWritten, Strings, the identity
        /// members and the version members of the result, and an exception here ends the current
        /// file.
        /// </summary>
        protected virtual RepositoryLib.NewEventLogRecord ParseRecord(string record)
        {
            return RepositoryLib.NewEventLogRecord.Parse(record);
        }
        /// <summary>
        /// Receives the partly filled Records row. By default ComputerName, LogonID, SID,
        /// LogonType, ProcessID, MachineName, Status and Detail are left unset, so they go to the
        /// database as DBNull.
        /// </summary>
        protected virtual void FillAdvancedRows(DataRow eventRow, RepositoryLib.EventLogRecord record)
        {

        }
        #endregion
    }
}
