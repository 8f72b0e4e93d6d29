using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PrivaLio.SRS
{
    /// <summary>
    /// Publishes the product's reports to a Reporting Services server: creates the data source and
    /// uploads every report definition under the local folder, showing the progress. Errors are
    /// listed in the error box; the user closes the form when they are shown.
    /// </summary>
    public class ReportUploadForm : ReportUploadFormBase
    {
        private BackgroundWorker worker = new BackgroundWorker();
        private StringBuilder errors = new StringBuilder();
        private string reportServer;
        private string folderName;
        private string dataSourceName;
        private string rdlPath;
        private string connectionString;
        private string userName;
        private string password;
        private string[] files;

        public ReportUploadForm()
        {
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(Upload);
            worker.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e)
            {
                ProgressValue = e.ProgressPercentage;
                ProgressText = (string)e.UserState;
            };
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UploadCompleted);
            OnCancel += delegate { worker.CancelAsync(); };
            Shown += delegate { worker.RunWorkerAsync(); };
        }

        /// <summary>
        /// Uploads the *.rdl files found under rdlPath into folderName on the server at
        /// reportServer, bound to the data source dataSourceName made in that folder from
        /// connectionString (with userName and password stored for it when a user is given).
        /// Returns false only when the user cancelled.
        /// </summary>
        public bool StartSRSConfig(IWin32Window owner, string reportServer, string folderName, string dataSourceName,
                                   string rdlPath, string connectionString, string userName, string password)
        {
            this.reportServer = reportServer;
            this.folderName = folderName;
            this.dataSourceName = dataSourceName;
            this.rdlPath = rdlPath;
            this.connectionString = connectionString;
            this.userName = userName;
            this.password = password;
            files = Directory.GetFiles(rdlPath, "*.rdl", SearchOption.AllDirectories);
            InitializeProgressBar(files.Length);
            ButtonType = ButtonType.Cancel;
            return ShowDialog(owner) == DialogResult.OK;
        }

        private void Upload(object sender, DoWorkEventArgs e)
        {
            using (SRS_Util srs = new SRS_Util())
            {
                try
                {
                    srs.Connect(reportServer);
                    srs.ValidateServer();
                    srs.ConfigureDataSource(dataSourceName, folderName, folderName, connectionString, userName, password);
                }
                catch (Exception ex)
                {
                    errors.AppendLine(ex.Message);
                    return;
                }
                for (int i = 0; i < files.Length; i++)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    string reportName = Path.GetFileNameWithoutExtension(files[i]);
                    worker.ReportProgress(i, reportName);
                    try
                    {
                        srs.UploadReportDefintion(rdlPath, files[i], folderName, reportName, "/" + folderName + "/" + dataSourceName);
                    }
                    catch (Exception ex)
                    {
                        errors.AppendLine(reportName + ": " + ex.Message);
                    }
                }
                worker.ReportProgress(files.Length, string.Empty);
            }
        }

        private void UploadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may already be closed by Cancel.
            if (!Visible)
                return;
            if (e.Cancelled)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            ButtonType = ButtonType.Close;
            if (errors.Length > 0)
                ErrorText = errors.ToString();
            else
                DialogResult = DialogResult.OK;
        }
    }
}
