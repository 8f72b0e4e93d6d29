/*
 * Imports event log files from a profile's repository folder into a SQL database for a date range
 * the user picks. btnOk_Click turns the picked dates into UTC day bounds, checks the database
 * version and calls AutoImport. AutoImport creates the structure if needed, configures an
 * ElmDataBaseImporter and gets its files from GetLogPaths. GetLogPaths widens the range using the
 * time spans in file names and each log's range already in the database, and records a deletion
 * window per log. The import then runs through RunTask under a progress bar, after a named mutex
 * wait behind a waiting form, and AutoImport blocks on _taskCompleted before reporting error,
 * cancel or success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ELMLib;
using System.Diagnostics;
using PrivaLio;
using sessioninterfaces;

namespace EventManager
{
    public class DBImporter : Form, ILongTask
    {
        #region  Fields
        /// <summary>
        /// Task of the selected profile; it stays Default until cbProfiles_SelectedIndexChanged
        /// runs, and it stays Default when no tasks were passed.
        /// </summary>
        TaskInfo _profile = TaskInfo.Default;
        /// <summary>
        /// Index-aligned with the cbProfiles items, because FillProfiles adds one item per task in
        /// list order; cbProfiles_SelectedIndexChanged relies on this.
        /// </summary>
        readonly List<TaskInfo> _tasks;
        /// <summary>
        /// Set by RunTask when the import ends, with or without an error; AutoImport waits on it
        /// after starting the progress bar.
        /// </summary>
        readonly ManualResetEvent _taskCompleted;

        /// <summary>
        /// Start of the From day, converted to UTC in btnOk_Click.
        /// </summary>
        DateTime _dateFrom;
        /// <summary>
        /// End of the To day (23:59:59), converted to UTC in btnOk_Click.
        /// </summary>
        DateTime _dateTo;
        /// <summary>
        /// Created on the first AutoImport and reused afterwards; RunTask, CancelTask and
        /// IsCanceled all dereference it, so they need AutoImport to have run first.
        /// </summary>
        ElmDataBaseImporter _importer;
        /// <summary>
        /// Filled by RunTask on failure and cleared by AutoImport once shown; empty means success
        /// or cancel.
        /// </summary>
        string _errorMessage;
        /// <summary>
        /// Named mutex from AutoImport, waited on by WaitWorker_DoWork when this process did not
        /// create it.
        /// </summary>
        Mutex _importMutex;
        #endregion

        private Button btnOk;
        private Button btnCancel;
        private Button btnSourceLogName;
        private PictureBox pbIcon;
        private Label lblFileName;
        private Label lblTitle;
        private Label lblInfo;
        private DateTimePicker dtFrom;
        private Label label1;
        private Label label2;
        private DateTimePicker dtTo;
        private ComboBox cbProfiles;
        private Label lblProfile;
        WaitingForm _waitingForm = new WaitingForm();
        /// <summary>
        /// Keyed by the encoded profile name (TaskInfo.Profile), while cbProfiles shows the decoded
        /// form, so lookups convert the displayed name back.
        /// </summary>
        Dictionary<string, LogsInfoManager> _logsInfoManagers = new Dictionary<string, LogsInfoManager>();
        /// <summary>
        /// Filled by GetLogPaths in step with the returned paths and passed to the importer in
        /// RunTask.
        /// </summary>
        List<string> _servers = new List<string>();

        BackgroundWorker _waitWorker = new BackgroundWorker();
        private IContainer components = null;

        /// <summary>
        /// Setting SelectedIndex to 0 fires cbProfiles_SelectedIndexChanged, which sets _profile
        /// and updates btnOk. With no tasks the settings button is disabled and _profile stays
        /// Default. Any exception here, such as a duplicate profile in FillLogsInfoManagers, shows
        /// an error and closes the form.
        /// </summary>
        public DBImporter(List<TaskInfo> tasksInfo, string profile)
        {
            _tasks = tasksInfo;
            _waitWorker.DoWork += WaitWorker_DoWork;

            // The completion handler closes the modal waiting form, which ends the ShowDialog call
            // in AutoImport.
            _waitWorker.RunWorkerCompleted += (o, e) =>
            {
                _waitingForm.Close();
            };

            InitializeComponent();

            try
            {
                About.AppendSystemMenu(Handle.ToInt32());
                pbIcon.Image = Messages.Importer().ToBitmap();

                if (tasksInfo.Count > 0)
                {
                    FillLogsInfoManagers();
                    FillProfiles();
                    cbProfiles.SelectedIndex = 0;
                }
                else
                {
                    btnSourceLogName.Enabled = false;
                }               

                _taskCompleted = new ManualResetEvent(false);
    
                _errorMessage = string.Empty;

                CheckDBVersionBeforeSaveProductChanges();

                // Selects the task whose decoded profile name equals profile; if several match,
                // the last one wins because the loop does not stop.
                if (!string.IsNullOrEmpty(profile))
                {
                    for (int i = 0; i < tasksInfo.Count; i++)
                    {
                        if(tasksInfo[i].Profile.ConvertEncodedManObjNameToNormal() == profile)                        
                            cbProfiles.SelectedIndex = i;
                    }
                }                
            }
            catch (Exception ex)
            {
                var T = string.Format(Messages.IeInitializeFail(), Environment.UserDomainName, ex.Message);
                MessageBox.Show(T, Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// The argument is the created flag from AutoImport. When false, another holder owns the
        /// named mutex, so this worker blocks until it can acquire it and the waiting form stays
        /// open until then. When true it returns at once. Failures are only traced, and the import
        /// goes on.
        /// </summary>
        private void WaitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool flag = (bool)e.Argument;
            try
            {
                if (!flag)
                    _importMutex.WaitOne();
            }
            catch (Exception ex)
            {
                Tracer.TraceError(0, "Error occurred while waiting for opened importer " + ex);
            }            
        }

        void FillProfiles()
        {
            foreach (var item in _tasks)
            {
                cbProfiles.Items.Add(item.Profile.ConvertEncodedManObjNameToNormal());
            }
        }

        /// <summary>
        /// Only raises the importer's flag; IsCanceled reads it back after the run.
        /// </summary>
        public void CancelTask()
        {
            _importer.bCancel = true;
        }

        /// <summary>
        /// Runs the import on the selected profile's connection with the file list and _servers
        /// prepared by AutoImport. On failure the exception message is kept for AutoImport to show;
        /// for a SqlException with number 1105 it is replaced by the CommandTimeout text. The
        /// progress bar is completed and _taskCompleted set after the catch, so AutoImport's wait
        /// ends even when the import throws.
        /// </summary>
        public void RunTask()
        {            
            try
            {
                var dbHelper = new DBHelper(_profile.Profile, Program.ProductGuid);
                _importer.WriteDescriptions = elm_lib.GetWriteDescriptionsState(_profile.Profile);
                var sqlConn = new SqlConnection(dbHelper.ConnectionString);
                _importer.Run(sqlConn, _servers);
            }
            catch (Exception ex)
            {
                _errorMessage = ex.Message;
                // Compares by type name rather than with a type test before casting.
                if (ex.GetType().Name == "SqlException")
                {
                    if (((SqlException)ex).Number == 1105)
                    {
                        _errorMessage = Messages.CommandTimeout();
                    }
                }
            }
            _importer.pBar.Complete();
            _taskCompleted.Set();
        }

        /// <summary>
        /// Opens the database configuration, using the last folder name of the repository path as
        /// part of the job name, then checks again so btnOk reflects the new settings.
        /// </summary>
        void _btnSourceLogName_Click(object sender, EventArgs e)
        {
            var folderName = Path.GetFileName(_profile.FullRepositoryPath);
            DB_Utils.ConfigureDB(StringResources.LookupString(-151542164), Program.JobName + StringResources.LookupString(-151541894) + folderName, TopMost, Program.ParallelLimit, Program.RetryCount, (object)this, false);
            CheckDBVersionBeforeSaveProductChanges();
        }

        /// <summary>
        /// Enables OK only when DB_Utils reports the database for the selected profile as usable;
        /// it runs at startup, on every profile change and after configuration.
        /// </summary>
        void CheckDBVersionBeforeSaveProductChanges()
        {
            var isAccessible = DB_Utils.CheckDBVersionBeforeSaveProductChanges(Program.ScriptName, Program.JobName + StringResources.LookupString(-151541894) + _profile.Profile, Program.ParallelLimit);
            btnOk.Enabled = isAccessible;            
        }

        /// <summary>
        /// Lets the base class handle the message first. A system command message (274,
        /// WM_SYSCOMMAND) with command value 775 opens the About box. Errors from either step are
        /// shown, not thrown.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
                if (m.Msg == 274 && m.WParam.ToInt32() == 775)
                    About.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the earliest start time among repository files whose span strictly contains
        /// requiredDate, or requiredDate if none does; the result is never later than requiredDate.
        /// Example: requiredDate 1 Mar 00:00 and a file spanning 28 Feb to 2 Mar give 28 Feb.
        /// defaultDate is not read. The repository folder is created if missing, so an absent
        /// folder yields no files.
        /// </summary>
        DateTime GetDateFilter(DateTime requiredDate, DateTime defaultDate)
        {
            var date = requiredDate;
            if (!Directory.Exists(_profile.FullRepositoryPath))
            {
                Directory.CreateDirectory(_profile.FullRepositoryPath);
            }

            var files = Directory.GetFiles(_profile.FullRepositoryPath, "*" + RepositoryLib.Repository.LogExtension, SearchOption.AllDirectories);
            foreach (var file in files)
            {
                string computer = null, logname = null;
                uint id = 0, endId = 0;
                DateTime startTime = DateTime.MinValue, endTime = DateTime.MinValue;
                RepositoryLib.Repository.ParseEventFileName(file, out computer, out logname, out id, out startTime, out endId, out endTime);
                if (requiredDate > startTime && requiredDate < endTime && date > startTime)
                    date = startTime;
            }
            return date;
        }

        /// <summary>
        /// Chooses which repository files to import and prepares _servers and the importer's
        /// EventsToDelete. A file's log name is its parent folder name. Its times come from its
        /// older name when the profile's LogsInfoManager knows one, otherwise from the current
        /// path. For each log, the database's start and end dates are fetched once and cached. A
        /// file is kept when it overlaps the chosen range and lies inside that range widened by the
        /// database dates and by GetDateFilter. Files that throw, such as unparsable names, are
        /// traced and skipped.
        /// </summary>
        List<string> GetLogPaths()
        {
            string sourceFile = null;
            uint id = 0, endId = 0;
            DateTime endTime = DateTime.MinValue, startTime = DateTime.MinValue;

            DBHelper dBHelper = new DBHelper(_profile.Profile, Program.ProductGuid);
            _servers.Clear();
            var logPaths = new List<string>();
            var conpServer = string.Empty;
            if (!Directory.Exists(_profile.FullRepositoryPath))
            {
                Directory.CreateDirectory(_profile.FullRepositoryPath);
            }

            var files = Directory.GetFiles(_profile.FullRepositoryPath, "*" + RepositoryLib.Repository.LogExtension, SearchOption.AllDirectories);
            var outdatedLogDates = new Dictionary<string, DateWindow>();
            var requiredDate = GetDateFilter(_dateFrom, _dateTo);
            // Because GetDateFilter never returns a later date, startDate is in effect
            // requiredDate, which is _dateFrom or an earlier file start.
            var startDate = _dateFrom > requiredDate ? requiredDate : _dateFrom;

            foreach (var file in files)
            {
                try
                {
                    var oldFile = Path.GetFileName(file);
                    var logname = Path.GetFileName(Path.GetDirectoryName(file));

                    // Uses the manager of the profile shown in the combo box; if its key is
                    // missing, the lookup throws and the file is skipped by the catch below.
                    oldFile = _logsInfoManagers[cbProfiles.SelectedItem.ToString().ConvertNormalToEncodedManObjName()].GetOldFileName(oldFile, logname);
                    if (string.IsNullOrEmpty(oldFile))
                        oldFile = file;
                    RepositoryLib.Repository.ParseEventFileName(oldFile, out sourceFile, out conpServer, out id, out startTime, out endId, out endTime);

                    var curOutdatedLogStartDate = _dateFrom;
                    var curOutdatedLogEndDate = _dateTo;

                    // Queries the database only for the first file of each log name; later files
                    // of the same log reuse the cached DateWindow.
                    if (!outdatedLogDates.ContainsKey(logname))
                    {
                        curOutdatedLogStartDate = GetOutdatedLogStartDate(dBHelper.ConnectionString, _dateFrom, logname);
                        curOutdatedLogEndDate = GetOutdatedLogEndDate(dBHelper.ConnectionString, _dateTo, logname);
                        outdatedLogDates.Add(logname, new DateWindow(curOutdatedLogStartDate, curOutdatedLogEndDate));
                    }
                    else
                    {
                        curOutdatedLogStartDate = outdatedLogDates[logname].Start;
                        curOutdatedLogEndDate = outdatedLogDates[logname].End;
                    }

                    // Widens the window: the earlier of the database start and startDate, and the
                    // later of the database end and _dateTo. Example: range 1–31 Mar, database
                    // 5–20 Mar, startDate 28 Feb give 28 Feb to 31 Mar 23:59:59.
                    var curOutdatedLogReqStartDate = curOutdatedLogStartDate < startDate ? curOutdatedLogStartDate : startDate;
                    var curOutdatedLogReqEndDate = curOutdatedLogEndDate > _dateTo ? curOutdatedLogEndDate : _dateTo;

                    // Besides lying in the widened window, the file must start before _dateTo and
                    // end after _dateFrom. A file from 28 Feb to 2 Mar passes with the window
                    // above; a file from 1 Apr fails startTime < _dateTo.
                    if (startTime >= curOutdatedLogReqStartDate && startTime < _dateTo && endTime <= curOutdatedLogReqEndDate && endTime > _dateFrom)
                    {                        
                        Tracer.TraceInfo(20,
                            string.Format(StringResources.LookupString(-151548593),
                            file, curOutdatedLogReqStartDate, curOutdatedLogReqEndDate,
                            startTime, endTime));
                        logPaths.Add((file));
                        // _servers stays parallel to logPaths, one log name per file (the second
                        // part of its original name), and the importer writes it as the file's log.
                        _servers.Add(conpServer);
                        
                        // Only the first kept file of a log sets its deletion window; later files
                        // of that log leave it unchanged.
                        if (!_importer.EventsToDelete.ContainsKey(logname))
                            _importer.EventsToDelete.Add(logname, new KeyValuePair<DateTime, DateTime>(curOutdatedLogReqStartDate, curOutdatedLogReqEndDate));                        
                    }
                    else
                    {
                        Tracer.TraceInfo(20, 
                            string.Format(StringResources.LookupString(-151548627), 
                            file, curOutdatedLogReqStartDate, curOutdatedLogReqEndDate, 
                            startTime, endTime));
                    }
                }
                catch (Exception) 
                {
                    System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151551243) + file);  
                }
            }
            return logPaths;
        }

        /// <summary>
        /// Cached start and end dates per log name in GetLogPaths; the constructor overwrites the
        /// Now initializers.
        /// </summary>
        private sealed class DateWindow
        {
            public DateTime Start = DateTime.Now;
            public DateTime End = DateTime.Now;

            public DateWindow(DateTime start, DateTime end)
            {
                Start = start;
                End = end;
            }
        }

        /// <summary>
        /// Ends early without importing when the user declines the retention warning or when no
        /// file qualifies. Any exception is traced with its stack and shown.
        /// </summary>
        void AutoImport()
        {
            List<string> logPaths = null;
            bool isActual = false;
            System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151551341) + _dateFrom + StringResources.LookupString(-151548748) + _dateTo);
            try
            {
                var dbHelper = new DBHelper(_profile.Profile, Program.ProductGuid);

                using (var sqlCommand = new SqlConnection(dbHelper.ConnectionString))
                {
                    sqlCommand.Open();
                    System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151551412));
                    // Checks the version again with a retry count, and creates the structure on
                    // the open connection when the database is not current.
                    isActual = DB_Utils.CheckDBVersionBeforeSaveProductChanges(Program.ScriptName, Program.JobName + StringResources.LookupString(-151541894) + _profile.Profile, 0, Program.RetryCount);
                    if (!isActual)
                        DB_Utils.CreateDBStructure(sqlCommand);
                    System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151551381));
                }
               
                if (_importer == null)
                {
                    _importer = new ElmDataBaseImporter();
                }
                else
                {
                    // A reused importer drops the previous run's paths; its EventsToDelete entries
                    // are not cleared here, and GetLogPaths adds only log names not yet present.
                    _importer.ClearLogPaths();
                }

                // Must run after the importer exists, because GetLogPaths writes into
                // _importer.EventsToDelete.
                logPaths = GetLogPaths();
                
                _importer.BatchSize = dbHelper.BatchSize;
                _importer.BulkCopyTimeout = dbHelper.BulkCopyTimeout;
                _importer.DeadLockErrorCount = dbHelper.DeadLockErrorCount;
                _importer.StoreRecDays = dbHelper.StoreRecDays;
                _importer.DeleteOldRecs = dbHelper.DeleteOldRecs;

                _importer.SetDateFilter(_dateFrom, _dateTo);
                _importer.AddLogPaths(logPaths);

                if (logPaths.Count > 0)
                {
                    // Retention cutoff: local midnight today, converted to UTC, minus
                    // StoreRecDays. Example: today 10 Apr and 30 days give 11 Mar; a From date of
                    // 1 Mar then triggers the warning when DeleteOldRecs is on.
                    DateTime today = DateTime.Now;
                    today = today.Date;
                    today = today.ToUniversalTime();
                    var oldestDate = today.AddDays(-dbHelper.StoreRecDays);
                    if (dbHelper.DeleteOldRecs && (oldestDate > _dateFrom || oldestDate > _dateTo))
                    {
                        var message = Messages.DeleteAutoDBUpdateFailestoreByDate();
                        today = oldestDate.ToLocalTime();
                        var result = MessageBox.Show(string.Format(message, today.ToShortDateString()),
                                                     Messages.AutoImportAllToEllaVan(),
                                                     MessageBoxButtons.YesNo,
                                                     MessageBoxIcon.Warning);
                        // On decline, resets the pickers to the last StoreRecDays days and returns
                        // without importing.
                        if (result != DialogResult.Yes)
                        {
                            dtTo.Value = DateTime.Now;
                            dtFrom.Value = DateTime.Now.AddDays(-dbHelper.StoreRecDays);                                
                            return;
                        }
                    }

                    var created = false;
                    // The created flag tells the wait worker whether it must block on the mutex;
                    // the waiting form stays modal until that worker completes. The mutex is
                    // disposed when the using block ends.
                    using (_importMutex = elm_lib.CreateMutex(true, StringResources.LookupString(-151551475), out created))
                    {
                        _waitWorker.RunWorkerAsync(created);
                        _waitingForm.ShowDialog(this);

                        // RunTask sets _taskCompleted when it finishes, and WaitOne blocks here
                        // until then; the progress bar is disposed afterwards.
                        using (_importer.pBar = new ProgressBarF())
                        {
                            _importer.pBar.Do(this);
                            _taskCompleted.WaitOne();
                        }
                    }

                    // Errors take precedence over cancel; the message is cleared so the next run
                    // starts empty.
                    if (_errorMessage.Length > 0)
                    {
                        MessageBox.Show(_errorMessage, Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _errorMessage = string.Empty;
                        return;
                    }
                    else if (IsCanceled())
                    {

                        MessageBox.Show(Messages.OperationCanceled(), Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    else
                    {                        
                        System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151551447), _importer.TotalRecordsImported);
                        MessageBox.Show(Messages.EventsImportCompleted(), Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show(Messages.NoEventsToImport(), Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                return;
            }
            catch (Exception exc)
            {
                Trace.TraceError(exc.StackTrace);
                MessageBox.Show(exc.Message, Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        DateTime GetOutdatedLogStartDate(string connectionString, DateTime defaultDate, string logname)
        {
            var commandString = "SELECT MIN(datetime) FROM {0}_events_fixed WHERE logname=@logname";

            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    using (var command = new SqlCommand(commandString, connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add(new SqlParameter("@logname", SqlDbType.NVarChar, 255));
                        command.Parameters.Add(new SqlParameter("@mindate", SqlDbType.DateTime));
                        command.Parameters["@logname"].Value = logname;
                        command.Parameters["@mindate"].Value = defaultDate;
                        command.Parameters.Add(new SqlParameter("@RETURN_VALUE", SqlDbType.DateTime));
                        command.Parameters["@RETURN_VALUE"].Direction = ParameterDirection.Output;
                        command.ExecuteNonQuery();
                        if (command.Parameters["@RETURN_VALUE"].Value is DateTime)
                            defaultDate = (DateTime)command.Parameters["@RETURN_VALUE"].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(StringResources.LookupString(-151551087), ex.Message);
            }
            return defaultDate;
        }

        /// <summary>
        /// Works like GetOutdatedLogStartDate, but the output parameter name comes from a string
        /// resource, and the fallback from GetLogPaths is _dateTo.
        /// </summary>
        DateTime GetOutdatedLogEndDate(string connectionString, DateTime defaultDate, string logname)
        {
            var commandString = "SELECT MAX(datetime) FROM {0}_events_fixed WHERE logname=@logname";
            var returnValueName = StringResources.LookupString(-151551205);

            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    using (var command = new SqlCommand(commandString, connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add(new SqlParameter("@logname", SqlDbType.NVarChar, 255));
                        command.Parameters.Add(new SqlParameter("@mindate", SqlDbType.DateTime));
                        command.Parameters["@logname"].Value = logname;
                        command.Parameters["@mindate"].Value = defaultDate;
                        command.Parameters.Add(new SqlParameter(returnValueName, SqlDbType.DateTime));
                        command.Parameters[returnValueName].Direction = ParameterDirection.Output;
                        command.ExecuteNonQuery();
                        if (command.Parameters[returnValueName].Value is DateTime)
                            defaultDate = (DateTime)command.Parameters[returnValueName].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(StringResources.LookupString(-151551192), ex.Message);
            }
            return defaultDate;
        }

        /// <summary>
        /// Throws if no import has run yet, because _importer is still null.
        /// </summary>
        public bool IsCanceled()
        {
            return _importer.bCancel;
        }

        /// <summary>
        /// Builds one LogsInfoManager per task keyed by its encoded profile and loads each computer
        /// found in the task's repository. A duplicate profile makes Dictionary.Add throw, which
        /// the constructor catches.
        /// </summary>
        void FillLogsInfoManagers()
        {
            foreach (var item in _tasks)
            {
                _logsInfoManagers.Add(item.Profile, new LogsInfoManager(item.FullRepositoryPath));
                var logPaths = RepositoryLib.Repository.GetComputers(item.FullRepositoryPath);
                foreach (var comp in logPaths)
                    _logsInfoManagers[item.Profile].Load(comp);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It wires OK, Cancel, Settings and the profile list's selection change,
        /// and makes OK and Cancel the form's accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DBImporter));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSourceLogName = new System.Windows.Forms.Button();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.dtFrom = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dtTo = new System.Windows.Forms.DateTimePicker();
            this.cbProfiles = new System.Windows.Forms.ComboBox();
            this.lblProfile = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(268, 191);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(268, 240);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSourceLogName
            // 
            this.btnSourceLogName.Location = new System.Drawing.Point(268, 162);
            this.btnSourceLogName.Name = "btnSourceLogName";
            this.btnSourceLogName.Size = new System.Drawing.Size(75, 23);
            this.btnSourceLogName.TabIndex = 3;
            this.btnSourceLogName.Text = "Settings...";
            this.btnSourceLogName.UseVisualStyleBackColor = true;
            this.btnSourceLogName.Click += new System.EventHandler(this._btnSourceLogName_Click);
            // 
            // pbIcon
            // 
            this.pbIcon.BackColor = System.Drawing.SystemColors.Control;
            this.pbIcon.Location = new System.Drawing.Point(7, 12);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(32, 32);
            this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbIcon.TabIndex = 32;
            this.pbIcon.TabStop = false;
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(13, 169);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(237, 13);
            this.lblFileName.TabIndex = 55;
            this.lblFileName.Text = "Configure database connection for importing logs to";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(13, 250);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(191, 13);
            this.lblTitle.TabIndex = 52;
            this.lblTitle.Text = "Press OK to start importing AD changes to the database.";
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(50, 12);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(293, 45);
            this.lblInfo.TabIndex = 51;
            this.lblInfo.Text = "If filtering AD events by date, select the date range below. Otherwise, all events" +
                " will be imported.";
            // 
            // dtFrom
            // 
            this.dtFrom.Checked = false;
            this.dtFrom.Location = new System.Drawing.Point(114, 93);
            this.dtFrom.Name = "dtFrom";
            this.dtFrom.Size = new System.Drawing.Size(229, 20);
            this.dtFrom.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 97);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 59;
            this.label1.Text = "From:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 130);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 13);
            this.label2.TabIndex = 60;
            this.label2.Text = "To:";
            // 
            // dtTo
            // 
            this.dtTo.Location = new System.Drawing.Point(114, 126);
            this.dtTo.Name = "dtTo";
            this.dtTo.Size = new System.Drawing.Size(229, 20);
            this.dtTo.TabIndex = 2;
            // 
            // comboBox1
            // 
            this.cbProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProfiles.FormattingEnabled = true;
            this.cbProfiles.Location = new System.Drawing.Point(114, 60);
            this.cbProfiles.Name = "comboBox1";
            this.cbProfiles.Size = new System.Drawing.Size(229, 21);
            this.cbProfiles.TabIndex = 76;
            this.cbProfiles.SelectedIndexChanged += new System.EventHandler(this.cbProfiles_SelectedIndexChanged);
            // 
            // lblProfile
            // 
            this.lblProfile.AutoSize = true;
            this.lblProfile.Location = new System.Drawing.Point(12, 64);
            this.lblProfile.Name = "lblProfile";
            this.lblProfile.Size = new System.Drawing.Size(89, 13);
            this.lblProfile.TabIndex = 75;
            this.lblProfile.Text = "Configure profile";
            // 
            // DBImporter
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(355, 276);
            this.Controls.Add(this.cbProfiles);
            this.Controls.Add(this.lblProfile);
            this.Controls.Add(this.dtTo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dtFrom);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSourceLogName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "DBImporter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure EventDB Importer";
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Turns the pickers into whole local days converted to UTC. Example: From 5 Mar 14:30
        /// becomes 5 Mar 00:00 local, and To 7 Mar 09:00 becomes 7 Mar 23:59:59 local. A To day
        /// before the From day gives a negative span and an error; the same day is allowed.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            var dFrom = dtFrom.Value;
            _dateFrom = dFrom.Subtract(dFrom.TimeOfDay);
            _dateFrom = _dateFrom.ToUniversalTime();
            var dTo = dtTo.Value;
            _dateTo = dTo.Subtract(dTo.TimeOfDay);
            _dateTo = _dateTo.Add(new TimeSpan(23, 59, 59));
            _dateTo = _dateTo.ToUniversalTime();
            var dt = _dateTo - _dateFrom;
            if (dt.Ticks < 0)
            {
                MessageBox.Show(Messages.BadTimeDiapazone(), Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Clears pooled connections so the version check opens new physical connections.
            SqlConnection.ClearAllPools();
            var isActual = DB_Utils.CheckDBVersionBeforeSaveProductChanges(Program.ScriptName, Program.JobName + StringResources.LookupString(-151541894) + _profile.Profile, Program.ParallelLimit);
            if (isActual)
            {
                try
                {
                    AutoImport();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // When the database is not usable, the cancel message includes the reason text
                // from DB_Utils.UncompatibleDB if there is one.
                var nc = DB_Utils.UncompatibleDB;
                if (!string.IsNullOrEmpty(nc))
                    MessageBox.Show(Messages.OperationCanceled() + Messages.OperationFailReason() + nc, Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show(Messages.OperationCanceled(), Messages.AutoImportAllToEllaVan(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Ignores index -1; otherwise it picks the task at the same index and updates btnOk for
        /// it.
        /// </summary>
        void cbProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbProfiles.SelectedIndex >= 0)
            {
                _profile = _tasks[cbProfiles.SelectedIndex];
                CheckDBVersionBeforeSaveProductChanges();
            }
        }
    }
}
