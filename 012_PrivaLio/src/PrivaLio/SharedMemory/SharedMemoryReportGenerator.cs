using System.ComponentModel;
using System.Threading.Tasks;

namespace PrivaLio.SharedMemory
{
    /// <summary>
    /// Runs DoWork (which starts a report run in another process and waits for it) in the
    /// background. Meanwhile, every pollSeconds, it reads the percentage that the other process's
    /// progress bar exports to the shared memory object variableName (see
    /// ProgressBarF.ExportToSharedMemory_Progress) and raises ProgressChanged with a
    /// PercentCompletedEventArgs when it has changed. RunWorkerComleted follows the run.
    /// </summary>
    public class SharedMemoryReportGenerator
    {
        private readonly string variableName;
        private readonly int pollSeconds;
        private readonly BackgroundWorker worker = new BackgroundWorker();
        private int lastPercent;

        public event DoWorkEventHandler DoWork;
        public event ProgressChangedEventHandler ProgressChanged;
        public event RunWorkerCompletedEventHandler RunWorkerComleted;

        public SharedMemoryReportGenerator(string variableName, int pollSeconds)
        {
            this.variableName = variableName;
            this.pollSeconds = pollSeconds;
            worker.WorkerReportsProgress = true;
            worker.DoWork += OnDoWork;
            worker.ProgressChanged += (sender, e) =>
            {
                if (ProgressChanged != null)
                    ProgressChanged(this, e);
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                if (RunWorkerComleted != null)
                    RunWorkerComleted(this, e);
            };
        }

        public void RunWorkerAsync()
        {
            worker.RunWorkerAsync();
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            SharedMemoryClass progress = new SharedMemoryClass(variableName);
            // A value left by an earlier run is not this run's progress.
            progress.RemoveObject();
            lastPercent = -1;
            Task run = Task.Run(() =>
            {
                if (DoWork != null)
                    DoWork(this, e);
            });
            while (!((System.IAsyncResult)run).AsyncWaitHandle.WaitOne(pollSeconds * 1000))
                ReportProgress(progress);
            run.GetAwaiter().GetResult();
        }

        private void ReportProgress(SharedMemoryClass progress)
        {
            object value = progress.ReadFromSM<int>();
            if (value == null || (int)value == lastPercent)
                return;
            lastPercent = (int)value;
            worker.ReportProgress(lastPercent, new PercentCompletedEventArgs(lastPercent + "%"));
        }
    }
}
