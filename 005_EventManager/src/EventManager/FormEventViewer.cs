/*
 * Builds a report file of event-log records for one site, computer and event log over a chosen
 * date range, reading compressed log files from each site's repository. Picking a site fills the
 * computer list, picking a computer fills the event-log list, and OK runs two passes over the
 * matching files: a count pass that sizes the progress bar and a write pass that runs as the
 * progress bar's task through RunTask. The write pass feeds each text line to EvtFile, which
 * writes binary records and patches its header on Close. The UI side blocks on a ManualResetEvent
 * until RunTask signals, and cancellation goes through a mutex-guarded flag. In quiet mode the
 * static param_ fields stand in for user choices and message boxes become trace output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.IO;

using PrivaLio;
using sessioninterfaces;
using RepositoryLib;
using ELMLib;
using Repository = RepositoryLib.Repository;

namespace EventManager
{
    public partial class FormEventViewer : Form, ILongTask
    {
        /// <summary>
        /// Guards doCancel, which StopProcess sets and DoCancel reads from the write loop.
        /// </summary>
        private readonly Mutex mutex = new Mutex();
        /// <summary>
        /// Reset before each report and set by RunTask; CreateEvtFile(string) waits on it, so
        /// RunTask must reach Set on every path or the caller blocks.
        /// </summary>
        private readonly ManualResetEvent waiter = new ManualResetEvent(false);
        /// <summary>
        /// Cancel request for the current report; read and written only under mutex.
        /// </summary>
        private bool doCancel;

        /// <summary>
        /// Set true whenever there is nothing to report: no computers, no log files for a computer,
        /// an empty event-log list on OK, or an exception while listing computers.
        /// </summary>
        public static bool no_data;
        
        /// <summary>
        /// Quiet-mode inputs, read by PopulateComputers when Quiet_Mode_Rep_Creating is true: the
        /// date range, the computer name and the event log name with spaces written as underscores.
        /// </summary>
        public static DateTime param_date1;
        public static DateTime param_date2;
        public static string param_SERVER_NAME;
        public static string param_Event_log;
        /// <summary>
        /// When true, the dialog reports without user input: no save dialog, no message boxes in
        /// the main paths, and the progress bar is built with its quiet constructor.
        /// </summary>
        public static bool Quiet_Mode_Rep_Creating = false;
        public static string Quiet_Mode_Rep_Provider;
        public static string param_file_path;
        
        ProgressBarF pbar;
        /// <summary>
        /// Full paths of the log files of the selected computer, refilled on each computer change
        /// and walked by both passes of CreateEvtFile(bool).
        /// </summary>
        private List<String> eventLogFullPaths = new List<String>();
        /// <summary>
        /// Error message from the write pass, empty when it succeeded; shown or traced by
        /// CreateEvtFile(string).
        /// </summary>
        private string replog = string.Empty;
        private string selectedEventLog = string.Empty;
        private string saveFile = string.Empty;
        
        private DateTime startDate;
        private DateTime endDate;
        /// <summary>
        /// Paths of reports written by this dialog, created on first successful report.
        /// </summary>
        private List<String> ListReportFiles;
        
        private List<ELMLib.TaskInfo> _tasksInfo = new List<ELMLib.TaskInfo>();
        /// <summary>
        /// One log manager per profile key, used to map a repository file name back to a name that
        /// ParseEventFileName can read.
        /// </summary>
        private Dictionary<string, LogsInfoManager> _mgr = new Dictionary<string, LogsInfoManager>();

        private string _path;
        private string _site;
        /// <summary>
        /// Snapshot of the computer combo text used by the write pass instead of the control.
        /// </summary>
        private string selectedComputer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormEventViewer"/> class.
        /// </summary>
        /// <param name="tasksInfo">The tasks info.</param>
        /// <param name="profile">The profile.</param>
        public FormEventViewer(List<ELMLib.TaskInfo> tasksInfo, string profile)
        {
            InitializeComponent();
            About.AppendSystemMenu(Handle.ToInt32());
            // The picker starts at the current date and time, so the default range begins two days
            // earlier.
            dateTimePicker_fr.Value = dateTimePicker_fr.Value.AddDays(-2);
            
            _tasksInfo = tasksInfo;

            if (tasksInfo.Count > 0)
            {
                BuildLogs();
                BuildSiteDescription();
                // Setting the index raises site_SelectedValueChanged, which fills the computer and
                // event-log lists and, in quiet mode, writes the report right away.
                site.SelectedIndex = 0;
            }
            
            ValidateForm();

            if (!String.IsNullOrEmpty(profile))
            {
                // Site items were added in _tasksInfo order, so index i names task i; if several
                // tasks match, the last one stays selected, and each change refills the lists
                // again.
                for (int i = 0; i < tasksInfo.Count; i++)
                {
                    if (Shared_Methods.ConvertEncodedManObjNameToNormal(tasksInfo[i].Profile) == profile)
                        site.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// The quiet report: the form of the given tasks with no profile chosen; it writes the
        /// report while it is built (PopulateComputers), from the static param_ fields.
        /// </summary>
        public FormEventViewer(List<ELMLib.TaskInfo> tasksInfo) : this(tasksInfo, string.Empty)
        {
        }

        /// <summary>
        /// Refills the computer list for the current _path; selecting index 0 raises
        /// comboBox_computer_SelectedValueChanged, which fills the event-log list, so the
        /// quiet-mode lookups below find their items.
        /// </summary>
        private void PopulateComputers()
        {
            try
            {
                List<String> computers;

                // Both lists are cleared so a site with no computers leaves no stale choices
                // behind.
                this.comboBox_computer.Items.Clear();
                this.comboBox_eventlog.Items.Clear();

                computers = Repository.GetComputers(this._path); // get list of computers, which correspond directories in the repository
                if (computers.Count == 0)
                {
                    no_data = true;
                    System.Diagnostics.Trace.TraceInformation(StringResources.LookupString(-151547974) + this._path);
                }
                else
                {
                    System.Diagnostics.Trace.TraceInformation(computers.Count + StringResources.LookupString(-151548076) + this._path);

                    foreach (String s in computers)
                    {
                        this.comboBox_computer.Items.Add(s);
                    }
                
                    no_data = false;
                    // Raises comboBox_computer_SelectedValueChanged for the first computer.
                    this.comboBox_computer.SelectedIndex = 0;
                }

                if (Quiet_Mode_Rep_Creating == true)
                {
                    this.dateTimePicker_fr.Value = param_date1;
                    this.dateTimePicker_to.Value = param_date2;
                    // IndexOf returns -1 for a name not in the list, which clears the selection;
                    // button_ok_Click then stops early if no event logs were loaded.
                    this.comboBox_computer.SelectedIndex = this.comboBox_computer.Items.IndexOf(param_SERVER_NAME);
                    // Event-log items are shown with spaces, so the underscore form of the
                    // parameter is converted to match.
                    this.comboBox_eventlog.SelectedIndex = this.comboBox_eventlog.Items.IndexOf(param_Event_log.Replace("_", " "));
                    // Runs the OK path directly; it reads the quiet flag itself, so the save
                    // dialog is skipped.
                    button_ok_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure while listing the repository is shown to the user and leaves the
                // form marked as having no data.
                MessageBox.Show(ex.Message, Messages.ErrorCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                no_data = true;
            }
        }

        /// <summary>
        /// Adds one item per task, in list order; site_SelectedValueChanged relies on item index
        /// equaling task index.
        /// </summary>
        private void BuildSiteDescription()
        {
            foreach (TaskInfo task in _tasksInfo)
                site.Items.Add(Shared_Methods.ConvertEncodedManObjNameToNormal(task.Profile));
        }

        /// <summary>
        /// Loads, for every task, a log manager with each computer found under its repository.
        /// </summary>
        private void BuildLogs()
        {
            foreach (TaskInfo task in _tasksInfo)
            {
                // Dictionary.Add throws on a repeated key, so two tasks with the same profile make
                // construction fail.
                _mgr.Add(task.Profile, new LogsInfoManager(task.FullRepositoryPath));
                List<string> computers = Repository.GetComputers(task.FullRepositoryPath);

                foreach (string pc in computers)
                    _mgr[task.Profile].Load(pc);
            }
        }

        /// <summary>
        /// Cancels the task.
        /// </summary>
        public void CancelTask()
        {
            this.StopProcess();
        }

        /// <summary>
        /// Runs the task.
        /// </summary>
        public void RunTask()
        {
            // Task body for the progress bar: runs the write pass and always signals waiter, even
            // on an exception, whose message lands in replog.
            int logs = 0;
            try
            {
                logs = this.CreateEvtFile(false);
            }
            catch (Exception ex)
            {
                replog = ex.Message;
            }

            // Complete is called on both success and failure so the progress window can finish.
            pbar.Complete();

            // No lines read means nothing to report; max 0 tells CreateEvtFile(string) to delete
            // the file and report no events or a cancel.
            if (logs == 0)
                pbar.max = 0;

            this.waiter.Set();
        }
        
        /// <summary>
        /// Rebuilds the event-log list from the selected computer's files: each name is mapped by
        /// the site's log manager, parsed, and its log name is added once with underscores shown as
        /// spaces.
        /// </summary>
        private void comboBox_computer_SelectedValueChanged(object sender, EventArgs e)
        {
            if ((comboBox_computer.SelectedIndex >= 0))
            {
                this.selectedComputer = comboBox_computer.SelectedItem.ToString();
            }

            // The computer's folder is the repository path joined to the computer name through a
            // resource string; if the folder is missing, both lists keep their current state.
            if (Directory.Exists(_path + StringResources.LookupString(-151541894) + comboBox_computer.Text))
            {
                
                this.eventLogFullPaths = Repository.GetEventLogNames(_path + StringResources.LookupString(-151541894) + comboBox_computer.Text); 

                comboBox_eventlog.Items.Clear();

                if (this.eventLogFullPaths.Count != 0)
                {
                    foreach (string path in this.eventLogFullPaths)
                    {
                        try
                        {
                            string eventlog = Path.GetFileName(path); //get file name from full path
                            // The manager is keyed by the encoded profile, so the displayed site
                            // name is converted first; an empty result means no mapping, and the
                            // full path is parsed instead.
                            eventlog = _mgr[Shared_Methods.ConvertNormalToEncodedManObjName(site.SelectedItem.ToString())].GetOldFileName(eventlog, comboBox_computer.SelectedItem.ToString());
                            if (string.IsNullOrEmpty(eventlog))
                                eventlog = path;

                            string eventlogName;
                            string backEencoding;
                            uint dwNColumn;
                            DateTime tmCurDateFrom;
                            uint dwNRecord;
                            DateTime tmCurDateTo;

                            Repository.ParseEventFileName(eventlog, out eventlogName, out backEencoding, out dwNColumn, out tmCurDateFrom, out dwNRecord, out tmCurDateTo);
                        
                            backEencoding = backEencoding.Replace("_", " ");
                            // Several files usually belong to one log, so a name already listed is
                            // skipped.
                            if (!comboBox_eventlog.Items.Contains(backEencoding))
                                comboBox_eventlog.Items.Add(backEencoding);
                            // Resetting to the first item on every pass keeps a valid selection
                            // once any name has been added.
                            comboBox_eventlog.SelectedIndex = 0;
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(StringResources.LookupString(-151548044) + ex.ToString());
                        }  
                       
                    }

                    // Validation runs only when the event comes from a control whose Tag is null,
                    // so calls with a null sender skip it.
                    if (sender is System.Windows.Forms.Control && ((sender as System.Windows.Forms.Control).Tag == null))
                        ValidateForm();
                }
                else
                {
                    // A computer without log files leaves nothing to report, so OK is disabled.
                    comboBox_eventlog.Items.Clear();
                    no_data = true;
                    button_ok.Enabled = false;

                }
            }
        }

        /// <summary>
        /// Normalises the date range, rejects an inverted one, asks for a target file unless in
        /// quiet mode, writes the report, and opens it in the viewer only if the file exists
        /// afterwards.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            int curIndex = comboBox_eventlog.SelectedIndex;

            if (comboBox_eventlog.Items.Count == 0)
            {
                no_data = true;
                button_ok.Enabled = false;
                return;
            }

            // TrimmedDate rebuilds the value from its calendar date's short date string plus a
            // resource suffix, so the start's time of day comes from that suffix.
            dateTimePicker_fr.Value = TrimmedDate(dateTimePicker_fr.Value);

            DateTime tmCurDate = dateTimePicker_to.Value;
            // The end becomes one second before the trimmed value of the following day; for
            // example an end of the 5th at 14:00 becomes the 6th trimmed, minus one second.
            tmCurDate = TrimmedDate(tmCurDate.AddDays(1));
            dateTimePicker_to.Value = tmCurDate.Subtract(new TimeSpan(0, 0, 1));
            TimeSpan ts = dateTimePicker_to.Value - dateTimePicker_fr.Value;
            
            // A negative span means the start is after the end; nothing is written.
            if (ts.Ticks < 0)
            {
                if (Quiet_Mode_Rep_Creating != true)
                    MessageBox.Show(
                        Messages.InvalidDateRange(),
                        Messages.ReportCaption(), MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                else
                    Trace.TraceError(StringResources.LookupString(-151548102) +
                                     Messages.InvalidDateRange());
                return;
            }

            // The default file name is built from the computer, the log name with spaces back to
            // underscores, and both dates, plus a resource suffix.
            SaveFileDialog sfdialog = new SaveFileDialog()
                                          {
                                              Filter =
                                                  StringResources.LookupString(-151548707),
                                              Title = Messages.SaveReportTitle(),
                                              FileName =
                                                  funcs.EvtFileName(
                                                      comboBox_computer.Text,
                                                      comboBox_eventlog.Text.Replace(" ", "_"),
                                                      dateTimePicker_fr.Value, dateTimePicker_to.Value) +
                                                  StringResources.LookupString(-151548772)
                                          };

            try
            {
                // Quiet mode writes to param_file_path; otherwise a cancelled save dialog writes
                // nothing.
                if (Quiet_Mode_Rep_Creating == true)
                {
                    this.CreateEvtFile(param_file_path);

                }
                else
                {
                    if (DialogResult.OK == sfdialog.ShowDialog())
                        this.CreateEvtFile(sfdialog.FileName);
                }
            }
            catch (Exception sddd)
            {
                Trace.TraceError(sddd.StackTrace);
                if (Quiet_Mode_Rep_Creating != true)
                {
                    MessageBox.Show(sddd.Message, Messages.ReportCaption(), MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    
                }
                else
                {
                    Trace.TraceError(StringResources.LookupString(-151548102) + sddd.Message);
                }
                return;
            }

            // The dialog's file name is used even when nothing was saved, so the existence test
            // below decides whether a report was produced.
            string outputFileName = sfdialog.FileName;
            if (this.ListReportFiles == null)
            {
                this.ListReportFiles = new List<string>();
            }
            // The file is absent when the dialog was cancelled or the report was deleted for
            // having no events.
            if (File.Exists(outputFileName) == false)
            {
                return;
            }
            this.ListReportFiles.Add(outputFileName);

            try
            {
                // Only interactive runs open the finished report.
                if (Quiet_Mode_Rep_Creating == false)
                    Reporting.ReportViewApplicationRun(outputFileName);

            }
            catch (Exception exp6)
            {
                MessageBox.Show(exp6.Message, Messages.ReportCaption(), MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            }
        }

        private void comboBox_eventlog_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        /// <summary>
        /// OK is enabled only when both a computer and an event log show text.
        /// </summary>
        private void ValidateForm()
        {
            button_ok.Enabled = (comboBox_computer.Text.Length > 0) && (comboBox_eventlog.Text.Length > 0);
        }

        /// <summary>
        /// Keeps the date and takes the time of day from a resource suffix, parsed by
        /// Convert.ToDateTime under the current culture.
        /// </summary>
        private DateTime TrimmedDate(DateTime time)
        {
            DateTime time2 = Convert.ToDateTime(time.Date.Date.ToShortDateString() + StringResources.LookupString(-151548783));
            return time2;
        }

        /// <summary>
        /// Copies the choices into fields, sizes the progress bar with a count pass, runs the write
        /// pass through the progress bar and waits for it, then reports the outcome.
        /// </summary>
        private void CreateEvtFile(string app)
        {
            object[] args = new object[4];
            args[0] = StringResources.LookupString(-151548767);
            args[1] = dateTimePicker_fr.Value;
            args[2] = StringResources.LookupString(-151548748);
            args[3] = dateTimePicker_to.Value;
            Trace.TraceInformation(String.Concat(args));
            
            try
            {
                this.waiter.Reset();
                
                // Percent signs in the chosen path are written as underscores in the file that is
                // created.
                this.saveFile = app.Replace('%', '_');
                // The passes read these fields rather than the controls.
                this.selectedEventLog = comboBox_eventlog.Text;
                this.startDate = dateTimePicker_fr.Value;
                this.endDate = dateTimePicker_to.Value;
                this.replog = string.Empty;
                this.doCancel = false;
                
                // Interactive runs publish progress through shared memory under the event
                // manager's provider variable; quiet runs use the quiet progress bar.
                if (Quiet_Mode_Rep_Creating != true)
                {
                    ProgressBarF.ExportToSharedMemory_Progress = true;
                    this.pbar = new ProgressBarF();
                    this.pbar.pbar_Export_Data_Variable_Name = Shared_Methods.GetProviderVariable(eSessionProvider.EventManager);
                }
                else
                {
                    this.pbar = new ProgressBarF(true);
                }
                this.pbar.min = 0;
                // Count pass; 0 means no matching files, so no work runs.
                this.pbar.max = this.CreateEvtFile(true);
                this.pbar.current = 0;
                
                this.pbar.title = Messages.ProductCaption();
                
                this.pbar.currentText = Messages.ProgressText();
                
                
                ELM_reporting.Quiet_mode_Reporting = Quiet_Mode_Rep_Creating;
                    
                if (this.pbar.max != 0)
                {

                    this.pbar.Do(this);
                    // Blocks until RunTask sets waiter.
                    waiter.WaitOne();
                }
                
                // max is also 0 here when the write pass read no lines or wrote no record, set by
                // RunTask or CreateEvtFile(bool).
                if (this.pbar.max == 0)
                {
                    // Removes any empty report; File.Delete does nothing if the file was never
                    // created.
                    File.Delete(app);
                    if (Quiet_Mode_Rep_Creating != true)
                        MessageBox.Show(this.pbar.doCancel ? Messages.ReportCanceled() : Messages.NoEventsFound(), Messages.ReportCaption(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    
                    return;
                }
                this.pbar = null;

                if (Quiet_Mode_Rep_Creating != true)
                {
                    if (this.replog.Length > 0)
                    {
                        MessageBox.Show(this.replog, Messages.ReportCaption(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // A report cut short by CancelTask still counts as written but gets a
                        // cancel message.
                        if (this.DoCancel())
                        {
                            MessageBox.Show(Messages.ReportCreationCanceled(), Messages.ReportCaption(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);    
                        }
                        else
                        {
                            MessageBox.Show(Messages.ReportCreated(), Messages.ReportCaption(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk); 
                        }
                    }
                }
                else
                {
                    if(this.replog.Length > 0)
                        Trace.TraceError(StringResources.LookupString(-151548856) + this.replog);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.StackTrace);
                MessageBox.Show(ex.Message, Messages.ErrorCaption(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            return;
        }

        /// <summary>
        /// Called through CancelTask; the write loop sees the flag on its next line.
        /// </summary>
        private void StopProcess()
        {
            this.mutex.WaitOne();
            this.doCancel = true;
            this.mutex.ReleaseMutex();
        }

        /// <summary>
        /// Reads the cancel flag under the mutex.
        /// </summary>
        private bool DoCancel()
        {
            bool doCancel;
            this.mutex.WaitOne();
            doCancel = this.doCancel;
            this.mutex.ReleaseMutex();
            return doCancel;
        }

        /// <summary>
        /// With calc_only true, returns an estimated record count over matching files; otherwise
        /// writes every line of those files into the report at saveFile and returns the number of
        /// lines read.
        /// </summary>
        private int CreateEvtFile(bool calc_only)
        {
            string eventlogName;
            string backEencoding;
            uint dwReserved;
            DateTime dtStart;
            uint dwRecords;
            DateTime dtStop;
            string eventlog;
            EvtFile evtfile = null;
            
            // For example, matching files whose two parsed counts differ by 0 and then by 5 give 1
            // and then 6: a first file with no difference still yields a nonzero count, so the
            // write pass runs.
            int retval = 0;
            int ProgressCounter =  0;

            // The count pass creates no file.
            if (calc_only == false)
                evtfile = new EvtFile(this.saveFile, this.startDate.ToUniversalTime(), this.endDate.ToUniversalTime());
                
            foreach (string path in this.eventLogFullPaths)
            {
                
                try
                {
                    
                eventlog = Path.GetFileName(path);
               
                // Same name mapping as the computer combo, keyed by the encoded form of the stored
                // site name.
                eventlog = _mgr[Shared_Methods.ConvertNormalToEncodedManObjName(_site)].GetOldFileName(eventlog, this.selectedComputer);
                if (string.IsNullOrEmpty(eventlog))
                    eventlog = path;
                
                Repository.ParseEventFileName(eventlog, out eventlogName, out backEencoding, out dwReserved, out dtStart, out dwRecords, out dtStop);

                // Log names are compared case-insensitively with underscores read as spaces,
                // matching the combo text.
                if (0 == string.Compare(backEencoding.Replace("_", " "), this.selectedEventLog, true))
                {
                    
                    // A file is used when its time span and the report range overlap in any way:
                    // either file end inside the range, or either range end inside the file; for
                    // example a file spanning the 1st to the 10th matches a range of the 3rd to
                    // the 4th through the third test.
                    if (Repository.IsDateBetween(dtStart.ToLocalTime(),
                                                 this.startDate, this.endDate) ||
                        Repository.IsDateBetween(dtStop.ToLocalTime(),
                                                 this.startDate, this.endDate) ||
                        Repository.IsDateBetween(
                            this.startDate,
                            dtStart.ToLocalTime(), dtStop.ToLocalTime()) ||
                        Repository.IsDateBetween(
                            this.endDate,
                            dtStart.ToLocalTime(), dtStop.ToLocalTime()))
                    {
                        if (calc_only == true)
                        {
                            if (dwRecords - dwReserved == 0 && retval == 0)
                                retval = 1;

                            retval = retval + (int) (dwRecords - dwReserved);
                        }    
                        else
                        {
                            CompressedFile file = new CompressedFile(path);

                            // A returned path equal to the original means nothing was unpacked,
                            // and the file is skipped.
                            string extPath = file.BeginUsingWithSharpZipLib();
                            if (path != extPath)
                            {
                                StreamReader sr = new StreamReader(extPath);

                                // Each line is one text record; a cancel stops reading after the
                                // current line, and the progress counter advances per line read,
                                // whether or not EvtFile keeps it.
                                while (sr.EndOfStream == false && this.DoCancel() == false)
                                {
                                    this.pbar.ShowProgress(++ProgressCounter);
                                    evtfile.AddLogRecord(sr.ReadLine());
                                }
                                sr.Close();
                            }
                            file.StopUsing();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // A failing file is traced and skipped; the rest are still processed.
                Trace.TraceWarning(StringResources.LookupString(-151548845), new object[] { path, ex.ToString() });
            }

            }
            
            if (evtfile != null)
            {
                // The record number starts at 1 and rises with each kept record, so 1 means none
                // passed the date filter; max 0 makes the caller delete the file.
                if (evtfile.m_uCurRN <= 1)
                {
                    this.pbar.max = 0;
                }
                evtfile.Close();
            }

            // Count pass returns the estimate; write pass returns lines read, which RunTask checks
            // for 0.
            return calc_only == true ? retval : ProgressCounter;
        }

        /// <summary>
        /// Writes binary event records to a file: a fixed header table first, then one record per
        /// kept line, then a trailer table, then the header again with totals filled in.
        /// </summary>
        public class EvtFile
        {
            readonly BinaryWriter bw;
            readonly FileStream fs;
            readonly DateTime start;
            readonly DateTime end;

            /// <summary>
            /// The arrays are readonly references but their elements are updated as records are
            /// added, and both are written out again on Close.
            /// </summary>
            readonly uint[] EOL =
                {
                    0x28, 0x11111111, 0x22222222, 0x33333333, 0x44444444,
                    0x30, 0x30, 0xFFFFFFFF, 0xFFFFFFFF, 0x28
                };
            readonly uint[] FEOF =
                {
                    0x30, 0x654C664C, 0x1, 0x1,  0x30, 0x30,
                    0xFFFFFFFF, 0xFFFFFFFF, 0x58, 0x0, 0x0, 0x30
                };

            /// <summary>
            /// FileMode.Create replaces an existing file; the header is written now as a
            /// placeholder of the same size so Close can overwrite it in place.
            /// </summary>
            public EvtFile(string strFileName, DateTime tmCurDateFrom, DateTime tmCurDateTo)
            {
                this.fs = new FileStream(strFileName, FileMode.Create);
                this.bw = new BinaryWriter(this.fs, Encoding.Unicode);
                this.start = tmCurDateFrom;
                this.end = tmCurDateTo;
                foreach (uint dw in this.FEOF)
                {
                    bw.Write(dw);
                }
            }

            /// <summary>
            /// Must be called once, after the last record: appends the trailer, then rewrites the
            /// header at offset 0 with its updated values and closes the file.
            /// </summary>
            public void Close()
            {
                foreach (uint dw in this.EOL)
                {
                    bw.Write(dw);
                }

                // Overwrites exactly the bytes written by the constructor, since the header array
                // never changes length.
                this.bw.Seek(0, SeekOrigin.Begin);

                foreach (uint dw1 in this.FEOF)
                {
                    bw.Write(dw1);

                }

                this.bw.Close();
                this.fs.Close();
            }

            /// <summary>
            /// Parses one text record and, if its date lies strictly between start and end, writes
            /// it with the next record number; a record that fails to parse is traced and skipped
            /// without using a number.
            /// </summary>
            public void AddLogRecord(String strRecord)
            {
                try
                {
                    NewEventLogRecord evtRecord = NewEventLogRecord.Parse(strRecord);
                    // Both bounds are exclusive, so a record exactly at start or end is dropped.
                    if (evtRecord.evtDate > start && evtRecord.evtDate < end)
                    {
                        curNewEventLogRecord = evtRecord;
                        // The cast wraps past int.MaxValue to a negative value, which the next
                        // test turns positive.
                        curNewEventLogRecord.RecordNumber = (int)m_uCurRN;
                        if (curNewEventLogRecord.RecordNumber < 0)
                        {
                            curNewEventLogRecord.RecordNumber = -curNewEventLogRecord.RecordNumber;
                        }
                        {


                            // The first kept record stores its number in the header and trailer.
                            if (m_uCurRN == 1)
                            {
                                this.FEOF[7] = m_uCurRN;
                                this.EOL[8] = m_uCurRN;
                            }

                            uint iSize = this.WriteWindows2000Record();

                            // Two header entries accumulate the total bytes of records written.
                            this.FEOF[8] = this.FEOF[8] + (uint)iSize;
                            this.FEOF[5] = this.FEOF[5] + (uint)iSize;

                            // Header and trailer always hold the number the next record would get.
                            m_uCurRN++;
                            this.FEOF[6] = m_uCurRN;
                            this.EOL[7] = m_uCurRN;
                        }

                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning(StringResources.LookupString(-151549544), ex.ToString());
                }

            }

            /// <summary>
            /// Writes a string as UTF-16 through the writer's Unicode encoding, followed by a
            /// two-byte zero, so it takes (Length + 1) * 2 bytes for plain characters.
            /// </summary>
            private void WriteString(string w)
            {
                this.bw.Write(w.ToCharArray(), 0, w.ToCharArray().Length);
                this.bw.Write(System.Convert.ToUInt16(0x0));

            }

            /// <summary>
            /// Next record number; stays 1 while no record has been kept.
            /// </summary>
            public uint m_uCurRN = 1;
            NewEventLogRecord curNewEventLogRecord = new NewEventLogRecord();

            /// <summary>
            /// Writes one record and returns its byte length, written both first and last in the
            /// record; for example source "App", computer "PC1", no SID and strings "a" and "bc"
            /// give 0x38 + 8 + 8 + 0 + 10 = 82, padding 2 and length 88.
            /// </summary>
            private uint WriteWindows2000Record()
            {

                uint uiTemp1 =
                    (uint) ((curNewEventLogRecord.EventSource.Length + 1) * 2);
                //sSource.Length 
                uint uiTemp2 =
                    (uint) ((curNewEventLogRecord.Computer.Length + 1) * 2);
                //sComputerName.Length 
                uint uiTemp3 = 0;
                // Fixed 0x38 plus the source and computer byte counts; written later as a field.
                uint uiTemp4 = 0x38 + uiTemp2 + uiTemp1;
                byte[] btSIDBuf = null;

                // A SID that cannot be parsed is left out, and its length stays 0.
                if (curNewEventLogRecord.Sid.Length > 0)
                    try
                    {
                        System.Security.Principal.SecurityIdentifier si =
                            new System.Security.Principal.SecurityIdentifier(
                                curNewEventLogRecord.Sid);

                        btSIDBuf = new byte[si.BinaryLength];

                        si.GetBinaryForm(btSIDBuf, 0);

                        uiTemp3 = (uint)si.BinaryLength;

                    }
                    catch (Exception)
                    {
                    }


                // Adds the SID length, giving the value written just before uiTemp3.
                uint uiTemp5 = uiTemp4 + uiTemp3; //учет SID
                uint uiTemp6 = 0;

                if (curNewEventLogRecord.Strings.Count > 0)
                    foreach (String s in curNewEventLogRecord.Strings)
                    {
                        uiTemp6 = uiTemp6 + (uint)((s.Length + 1) * 2);
                    }


                // Sum of the fixed 0x38 and all variable parts before padding.
                uint uiLength = 0x38 + uiTemp1 + uiTemp2 + uiTemp3 + uiTemp6;
                // Pads to a multiple of 4; when the sum is already a multiple of 4 this gives 4,
                // so four zero bytes are still written.
                uint uiTemp7 = 4 - uiLength % 4;

                // The extra 4 covers the closing copy of the length.
                uiLength = uiLength + uiTemp7 + 4;
                // The length must equal the bytes written below; changing any written field means
                // changing this sum.
                this.bw.Write(uiLength);
                this.bw.Write(this.FEOF[1]);
                this.bw.Write(curNewEventLogRecord.RecordNumber);
                this.bw.Write(curNewEventLogRecord.TimeGenereted);
                this.bw.Write(curNewEventLogRecord.TimeWritten);
                this.bw.Write(curNewEventLogRecord.EventID);
                this.bw.Write((ushort)curNewEventLogRecord.EventType);
                this.bw.Write(System.Convert.ToUInt16(curNewEventLogRecord.Strings.Count));
                this.bw.Write(curNewEventLogRecord.EventCategory);
                this.bw.Write(System.Convert.ToUInt16(0));
                this.bw.Write(System.Convert.ToUInt32(0));
                this.bw.Write(uiTemp5);
                this.bw.Write(uiTemp3);
                this.bw.Write(uiTemp4);
                this.bw.Write(System.Convert.ToUInt32(0));
                this.bw.Write(System.Convert.ToUInt32(0));
                WriteString(curNewEventLogRecord.EventSource);

                WriteString(curNewEventLogRecord.Computer);

                // The SID bytes follow the computer string only when one was parsed.
                if (null != btSIDBuf)
                    this.bw.Write(btSIDBuf);
                

                if (curNewEventLogRecord.Strings.Count > 0)
                    foreach (String s in curNewEventLogRecord.Strings)
                        WriteString(s);


                // Pads with uiTemp7 zero bytes, as counted in uiLength.
                if (uiTemp7 != 0)
                    for (int i = 0; i < uiTemp7; i++)
                        this.bw.Write(System.Convert.ToByte(0));

                this.bw.Write(uiLength);
                return uiLength;
            }



        }

        /// <summary>
        /// Marks the link visited and opens the service page; a failure to start it is ignored.
        /// </summary>
        private void serviceLinkLabel_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            (sender as LinkLabel).LinkVisited = true;

            try
            {
                Process.Start(Messages.ServicePageUrl());

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Marks the link visited and opens the product page; a failure to start it is ignored.
        /// </summary>
        private void linkLabel2_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            (sender as LinkLabel).LinkVisited = true;

            try
            {
                Process.Start(Messages.ProductPageUrl());

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the report browser for the selected site, if the program is a full version and the
        /// lookup for that job and profile reports it enabled; otherwise explains why not, and
        /// traces any error.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel1.LinkVisited = true;

            try
            {
                if (Program.IsFullVersion)
                {
                    string prof = string.Empty;
                    
                    // With no sites the profile stays empty and the lookup uses the job name alone
                    // plus the separator.
                    if (site.Items.Count > 0)
                    {
                        
                        prof = Shared_Methods.ConvertNormalToEncodedManObjName((string) site.SelectedItem);
                    }
                    
                    if (PrivaLio.DB_Utils.GetAREnabled(StringResources.LookupString(-151542164), Program.JobName + StringResources.LookupString(-151541894) + prof))
                    {
                        
                        // The lookup returns a folder prefix to which the executable name is
                        // appended.
                        Process.Start(PrivaLio.DB_Utils.GetDBReportManager(StringResources.LookupString(-151542164), Program.JobName + StringResources.LookupString(-151541894) + prof) + "explorer.exe");
                    }
                    else
                    {
                        MessageBox.Show(
                            Messages.AdvancedReportingDisabled(),
                            Messages.ProductCaption(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show(
                        Messages.FullVersionRequired(),
                        Messages.ProductCaption(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);    
                }

            }
            catch (Exception ex)
            {
                Trace.TraceError(StringResources.LookupString(-151548418), new object[] { ex.ToString() });
            }
        }
        
        /// <summary>
        /// Also wired to the form's LocationChanged and the list's DropDownClosed, so the tooltip
        /// does not stay behind after the form moves or the list closes.
        /// </summary>
        private void comboBox_eventlog_Leave(object sender, EventArgs e)
        {
            this.toolTip1.Hide(this.comboBox_eventlog);
        }

        /// <summary>
        /// Runs default processing first, then shows the About box for a message whose WParam is
        /// 775; exceptions are swallowed so none escape the message loop.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            IntPtr wp;
            bool validMessage;

            try
            {
                base.WndProc(ref m);

                wp = m.WParam;
                validMessage = wp.ToInt32() == 775;

                if (validMessage)
                {
                    About.Show();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the icon and switches the event-log list to owner drawing, so long names can be
        /// shown in a tooltip.
        /// </summary>
        private void FormEventViewer_Load(object sender, EventArgs e)
        {
            pictureBox_appicon.Image = Messages.ApplicationIcon().ToBitmap();
this.comboBox_eventlog.DrawMode = DrawMode.OwnerDrawFixed;
        this.comboBox_eventlog.DrawItem += (s, e1) =>
        {
        // Index -1 is drawn when nothing is selected; there is no text to draw.
        if (e1.Index < 0)
            return;
        string text = this.comboBox_eventlog.GetItemText(this.comboBox_eventlog.Items[e1.Index]);

        e1.DrawBackground();

        e1.Graphics.DrawString(
            text,
            e1.Font,
            (e1.State & DrawItemState.Selected) == DrawItemState.Selected ?
                Brushes.White : Brushes.Black,
            new Point(e1.Bounds.X, e1.Bounds.Y));

        // Names longer than 43 characters get a tooltip with the full text under the highlighted
        // item; highlighting a shorter one hides it.
        if ((e1.State & DrawItemState.Selected) == DrawItemState.Selected && text.Length > 43)
        {
                toolTip1.Show(text, this.comboBox_eventlog, e1.Bounds.Left, e1.Bounds.Bottom);
        }
        else
        {
            if ((e1.State & DrawItemState.Selected) == DrawItemState.Selected && text.Length <= 43)
                toolTip1.Hide(this.comboBox_eventlog);
        }
    };
        this.comboBox_eventlog.DropDownClosed += new EventHandler(comboBox_eventlog_Leave);
        this.comboBox_eventlog.SelectedIndexChanged += new EventHandler(comboBox_eventlog_SelectedIndexChanged);
        }

        private void comboBox_computer_SelectedValueChanged_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Points the form at the selected task's repository; site index equals task index because
        /// items were added in task order. Then refills the lists and revalidates.
        /// </summary>
        private void site_SelectedValueChanged(object sender, EventArgs e)
        {
            if (site.SelectedIndex >= 0)
            {
                _path = _tasksInfo[site.SelectedIndex].FullRepositoryPath;
                _site = site.SelectedItem.ToString();
            }
            // Runs even when nothing is selected, reusing the previous path.
            PopulateComputers();
            ValidateForm();
        }
    }
}
