using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using PrivaLio.SharedMemory;

namespace PrivaLio
{
    /// <summary>
    /// Progress window for a long task. Do(task) shows the window and runs task.RunTask on a worker
    /// thread; the task reports through ShowTitle/ShowProgress and ends with Complete, which closes
    /// the window, so Do returns once the task has finished. Cancel sets doCancel and calls
    /// task.CancelTask. A quiet bar (ProgressBarF(true)) shows nothing and runs the task in Do.
    /// With ExportToSharedMemory_Progress set, the percentage done is also written to the shared
    /// memory object pbar_Export_Data_Variable_Name, for another process to show. An exception
    /// thrown by the task is traced and ends the run as Complete does.
    /// </summary>
    public class ProgressBarF : Form
    {
        public static ProgressBarStyle pbs = ProgressBarStyle.Blocks;
        public static bool ExportToSharedMemory_Progress;

        public int min;
        public int max = 100;
        public int current;
        public string title = string.Empty;
        public string currentText = string.Empty;
        public volatile bool doCancel;
        public string pbar_Export_Data_Variable_Name = string.Empty;

        private readonly bool quiet;
        private ILongTask task;
        private volatile bool completed;
        private int exportedPercent = -1;
        private Label labelText;
        private ProgressBar progressBar;
        private Button buttonCancel;

        public ProgressBarF()
            : this(false)
        {
        }

        public ProgressBarF(bool quiet)
        {
            this.quiet = quiet;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            labelText = new Label();
            progressBar = new ProgressBar();
            buttonCancel = new Button();
            SuspendLayout();
            labelText.AutoEllipsis = true;
            labelText.Location = new System.Drawing.Point(12, 9);
            labelText.Size = new System.Drawing.Size(354, 30);
            progressBar.Location = new System.Drawing.Point(12, 42);
            progressBar.Size = new System.Drawing.Size(354, 20);
            buttonCancel.Location = new System.Drawing.Point(291, 72);
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.Text = "Cancel";
            buttonCancel.Click += (sender, e) => Cancel();
            ClientSize = new System.Drawing.Size(378, 105);
            Controls.Add(labelText);
            Controls.Add(progressBar);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }

        public void Do(ILongTask longTask)
        {
            task = longTask;
            doCancel = false;
            completed = false;
            if (quiet)
            {
                RunTask();
                return;
            }
            Text = title;
            labelText.Text = currentText;
            progressBar.Style = pbs;
            UpdateBar();
            Shown += (sender, e) => new Thread(RunTask) { IsBackground = true }.Start();
            ShowDialog();
        }

        public void ShowTitle(string text)
        {
            title = text;
            OnUiThread(() => Text = title);
        }

        public void ShowProgress(int value, string text)
        {
            current = value;
            currentText = text;
            Export();
            OnUiThread(() =>
            {
                labelText.Text = currentText;
                UpdateBar();
            });
        }

        public void ShowProgress(int value)
        {
            ShowProgress(value, currentText);
        }

        public void ShowProgress(string text)
        {
            ShowProgress(current, text);
        }

        /// <summary>
        /// Ends the task's run: the window closes and the shared progress is removed. Further calls
        /// do nothing.
        /// </summary>
        public void Complete()
        {
            if (completed)
                return;
            completed = true;
            if (ExportToSharedMemory_Progress && !string.IsNullOrEmpty(pbar_Export_Data_Variable_Name))
                new SharedMemoryClass(pbar_Export_Data_Variable_Name).RemoveObject();
            OnUiThread(Close);
        }

        private void RunTask()
        {
            try
            {
                task.RunTask();
            }
            catch (Exception ex)
            {
                // A task may stop by throwing (a cancelled scan does); the caller reads its result
                // or its own cancel state after Do.
                Trace.TraceWarning("Long task ended with an exception: " + ex);
            }
            finally
            {
                Complete();
            }
        }

        private void Cancel()
        {
            if (doCancel || completed)
                return;
            doCancel = true;
            buttonCancel.Enabled = false;
            task.CancelTask();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window while the task runs cancels it; the window stays until the task
            // has stopped.
            if (!completed)
            {
                e.Cancel = true;
                Cancel();
            }
            base.OnFormClosing(e);
        }

        private void UpdateBar()
        {
            if (max <= min)
                return;
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = GetPercent();
        }

        private int GetPercent()
        {
            if (max <= min)
                return 0;
            long percent = ((long)current - min) * 100 / ((long)max - min);
            return (int)Math.Max(0, Math.Min(100, percent));
        }

        private void Export()
        {
            if (!ExportToSharedMemory_Progress || string.IsNullOrEmpty(pbar_Export_Data_Variable_Name))
                return;
            int percent = GetPercent();
            if (percent == exportedPercent)
                return;
            exportedPercent = percent;
            new SharedMemoryClass(pbar_Export_Data_Variable_Name).WriteToSM(percent);
        }

        private void OnUiThread(MethodInvoker action)
        {
            if (quiet || !IsHandleCreated || IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
    }
}
