/*
 * Produces a session report by starting an external report-creator executable from the product's
 * install folder and waiting for it to exit. Initialize only records the target path. Run removes
 * any old file, raises status changes through OnChangeStatus, and judges success only by whether
 * the file exists after the process ends. Failures and exceptions are not thrown to the caller:
 * they become the Failed status, with errorText set.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
 

using sessioninterfaces;
 
namespace IUTLib
{
    public class ReportCreate : IChangeReporterSessionReportRunner
    {
        public delegate void ReportRunnerProgressStatusEvent(SessionReportRunnerStatus status);

        private string _strReportFilePath;

        /// <summary>
        /// Текст ошибки, если таковая разразилась (прим)
        /// </summary>
        private string _errorText = string.Empty;
        /// <summary>
        /// Status starts as Failed, so it reports failure until Run succeeds.
        /// </summary>
        private SessionReportRunnerStatus _status = SessionReportRunnerStatus.Failed;
        private ReportRunnerProgressStatusEvent OnChangeStatusEvent;

        public ReportCreate()
        {
        }

        // Summary:
        //     Initialize parameters must be passed for report before run
        //
        // Parameters:
        //   firstSession:
        //     first session which must be checked
        //
        //   secondSession:
        //     second session which must be checked
        //
        //   strReportFilePath:
        //     Report file name which must be crated.
        //
        //   fromInterval:
        //     Specifies the beggining of time interval in which the changes must be checked and represented.
        //
        //   toInterval:
        //     Specifies the end of time interval in which the changes must be checked and represented.
        public void Initialize(IChangeReporterSession firstSession, 
            IChangeReporterSession secondSession, 
            string strReportFilePath, 
            DateTime fromInterval, 
            DateTime toInterval, 
            object obj)
        {
            // Only the path is kept; the sessions, the interval and the extra object are not used.
            this._strReportFilePath = strReportFilePath;
        }

        // Summary:
        //     Returns the string which describes the type of error occured
        public string errorText
        {
            get { return _errorText; }
        }

        // Summary:
        //     Run report
        public void Run()
        {
            try
            {
                // The old file is removed first, so a file found afterwards can only come from
                // this run.
                if (File.Exists(_strReportFilePath))
                    File.Delete(_strReportFilePath);

                _status = SessionReportRunnerStatus.Running;
                if (OnChangeStatusEvent != null)
                    OnChangeStatusEvent(this.Status);
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.WorkingDirectory = HelperFunc.GetPath(sPRODUCT_CODE.IUT);
                // Every ".csv" in the path is removed before it is passed on; for example, a path
                // ending in report.csv is passed as ending in report.
                string strShortReportFilePath = _strReportFilePath.Replace(".csv", "");
                string product_code = CollSess.managedObjectName;
                startInfo.FileName = "reportcreater.exe";
                // The directory and file name are joined by plain concatenation, so the install
                // path must end in a separator for this check to find the executable.
                if (!File.Exists(startInfo.WorkingDirectory + startInfo.FileName))
                    throw new Exception("Internal error: file ReportCreater.exe not found.");
                // The arguments are the product code, the quoted shortened path and the encoded
                // managed object name, separated by spaces.
                startInfo.Arguments = sPRODUCT_CODE.IUT + " " + "\"" + strShortReportFilePath + "\"" + " " + sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(product_code);
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                System.Diagnostics.Process proc = System.Diagnostics.Process.Start(startInfo);
                // This blocks the calling thread until the process exits, with no timeout.
                proc.WaitForExit();

                if (File.Exists(_strReportFilePath))
                {
                    _status = SessionReportRunnerStatus.Success;
                    if (OnChangeStatusEvent != null)
                        OnChangeStatusEvent(this.Status);
                }
                else
                {
                    _status = SessionReportRunnerStatus.Failed;
                    _errorText = "Error while creating the report. Check specified parameters. \n" + startInfo.Arguments.Substring(7);
                    if (OnChangeStatusEvent != null)
                        OnChangeStatusEvent(this.Status);
                }
            }
            catch (Exception exp)
            {
                _status = SessionReportRunnerStatus.Failed;
                _errorText = "Error while creating the report. Check specified parameters. \n" + exp.Message;
                if (OnChangeStatusEvent != null)
                    OnChangeStatusEvent(this.Status);
            }

        }

        public void Stop()
        {
            // Stop only reports Canceled and deletes the file; it does not end a process that Run
            // has started.
            _status = SessionReportRunnerStatus.Canceled;
            if (OnChangeStatusEvent != null)
                OnChangeStatusEvent(SessionReportRunnerStatus.Canceled);

            File.Delete(_strReportFilePath);

        }
        public event ReportRunnerProgressStatusEvent OnChangeStatus
        {
            // Adding and removing handlers is synchronized on the instance, so concurrent
            // subscriptions do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { OnChangeStatusEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { OnChangeStatusEvent -= value; }
        }
        public SessionReportRunnerStatus Status
        {
            get { return _status; }
        }
    }
}
