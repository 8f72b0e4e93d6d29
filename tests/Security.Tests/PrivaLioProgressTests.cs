using System;
using System.Threading;
using Microsoft.Win32;
using PrivaLio;
using PrivaLio.BackgroundWork;
using PrivaLio.SharedMemory;
using Xunit;

namespace Security.Tests
{
    [Collection("WinForms")]
    public class PrivaLioProgressTests
    {
        class Task : ILongTask
        {
            public Action<Task> Work;
            public ProgressBarF Bar;
            public readonly ManualResetEvent Cancelled = new ManualResetEvent(false);
            public int? SharedPercent;
            public void RunTask() { Work(this); }
            public void CancelTask() { Cancelled.Set(); }
        }

        [Fact]
        public void DoReturnsWhenTheTaskCompletesAndExportsItsProgress()
        {
            string name = "progress-" + Guid.NewGuid();
            ProgressBarF.ExportToSharedMemory_Progress = true;
            try
            {
                using (var bar = new ProgressBarF { pbar_Export_Data_Variable_Name = name, max = 200 })
                {
                    var task = new Task { Bar = bar };
                    task.Work = t =>
                    {
                        t.Bar.ShowTitle("Import");
                        t.Bar.ShowProgress(50, "Reading records");
                        t.SharedPercent = (int?)new SharedMemoryClass(name).ReadFromSM<int>();
                        t.Bar.Complete();
                    };
                    bar.Do(task);
                    Assert.Equal(25, task.SharedPercent);
                    Assert.False(bar.Visible);
                    Assert.False(bar.doCancel);
                }
                Assert.Null(new SharedMemoryClass(name).ReadFromSM<int>());
            }
            finally
            {
                ProgressBarF.ExportToSharedMemory_Progress = false;
            }
        }

        [Fact]
        public void ClosingTheWindowCancelsTheTaskWhichMayStopByThrowing()
        {
            using (var bar = new ProgressBarF())
            {
                bool cancelled = false, openUntilStopped = false;
                var task = new Task { Bar = bar };
                task.Work = t =>
                {
                    t.Bar.BeginInvoke((Action)t.Bar.Close);
                    cancelled = t.Cancelled.WaitOne(10000);
                    openUntilStopped = t.Bar.Visible;
                    throw new ApplicationException("scan cancelled");
                };
                bar.Do(task);
                Assert.True(cancelled);
                Assert.True(openUntilStopped);
                Assert.True(bar.doCancel);
            }
        }

        [Fact]
        public void QuietBarRunsTheTaskOnTheCallingThread()
        {
            int caller = Thread.CurrentThread.ManagedThreadId, ran = 0;
            var bar = new ProgressBarF(true);
            bar.Do(new Task { Work = t => ran = Thread.CurrentThread.ManagedThreadId });
            Assert.Equal(caller, ran);
        }

        [Fact]
        public void LongOperationStartedOnAThreadWithoutContextReportsSuccess()
        {
            var worker = new LongOperationWorker<int>();
            var done = new ManualResetEvent(false);
            worker.SuccessEvent += (s, e) => done.Set();
            var starter = new Thread(() => worker.DoWork(n => { }, 1));
            starter.Start();
            starter.Join();
            Assert.True(done.WaitOne(10000));
        }

        [Fact]
        public void SharedMemoryFlagIsReadOnceAfterRemoval()
        {
            string name = "report-now-" + Guid.NewGuid();
            new SharedMemoryClass(name).WriteToSM(true);
            var reader = new SharedMemoryClass(name);
            Assert.Equal(true, reader.ReadFromSM<bool>());
            reader.RemoveObject();
            Assert.Null(reader.ReadFromSM<bool>());
        }

        [Fact]
        public void ReportGeneratorReportsTheProgressTheRunExports()
        {
            string name = "quick-report-" + Guid.NewGuid();
            var generator = new SharedMemoryReportGenerator(name, 1);
            string status = null;
            ManualResetEvent progressed = new ManualResetEvent(false), done = new ManualResetEvent(false);
            generator.DoWork += (s, e) =>
            {
                new SharedMemoryClass(name).WriteToSM(40);
                Thread.Sleep(1500);
            };
            generator.ProgressChanged += (s, e) =>
            {
                status = ((PercentCompletedEventArgs)e.UserState).Status;
                progressed.Set();
            };
            generator.RunWorkerComleted += (s, e) => done.Set();
            generator.RunWorkerAsync();
            Assert.True(progressed.WaitOne(10000));
            Assert.Equal("40%", status);
            Assert.True(done.WaitOne(10000));
        }

        [Fact]
        public void PrivateDataReadsBackPerKeyAndEmptyRemovesIt()
        {
            var password = new LSA_Utils("test-pw-" + Guid.NewGuid());
            var other = new LSA_Utils("test-other-" + Guid.NewGuid());
            password.SavePrivateData("s3cret");
            Assert.Equal("s3cret", password.ReadPrivateData());
            Assert.Equal(string.Empty, other.ReadPrivateData());
            password.SavePrivateData(string.Empty);
            Assert.Equal(string.Empty, password.ReadPrivateData());
        }

        [Fact]
        public void RegistryX64ReportsAMissingKeyAsErrorTwo()
        {
            var missing = new RegistryX64(RegistryHive.CurrentUser, @"Software\NoSuchKey" + Guid.NewGuid(),
                RegistryX64.ACCESS_REGISTRY.KEY_QUERY_VALUE | RegistryX64.ACCESS_REGISTRY.KEY_WOW64_64KEY);
            Assert.Null(missing.OpenedKey);
            Assert.Equal(2, missing.ErrorCode);
            Assert.NotEmpty(missing.ErrorMessage);
        }
    }
}
