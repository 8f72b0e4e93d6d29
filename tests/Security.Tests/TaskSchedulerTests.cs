using System;
using PrivaLio.TaskScheduler;
using Xunit;

namespace Security.Tests
{
    /// <summary>The product's scheduled task through CScheduledTaskMaster, kept by the Task Scheduler stand-in.</summary>
    public class TaskSchedulerTests
    {
        static string err;

        static void UseNewTask()
        {
            Environment.SetEnvironmentVariable("MSTASK_TASKS_DIR", Run.TempDir());
            CScheduledTaskMaster.SetJobName("Report " + Guid.NewGuid());
            err = string.Empty;
        }

        [Fact]
        public void DailyTaskIsReadBackChangedAndDeleted()
        {
            UseNewTask();
            Assert.True(CScheduledTaskMaster.SetScheduledTaskInfo("/profile:p1", true, "", "", new DateTime(2026, 1, 1, 4, 30, 0), 10, 1430, ref err));

            Assert.Equal("/profile:p1", CScheduledTaskMaster.GetCmdLineParameters());
            Assert.True(CScheduledTaskMaster.GetTaskSheduledStatus());
            DailyTrigger trigger = Assert.IsType<DailyTrigger>(Assert.Single(CScheduledTaskMaster.GetTaskTriggersList()));
            Assert.Equal(1, trigger.DaysInterval);
            Assert.Equal(10, trigger.IntervalMinutes);
            Assert.Equal(1430, trigger.DurationMinutes);

            CScheduledTaskMaster.SetCmdLineParameters("/profile:p2");
            CScheduledTaskMaster.SetTaskSheduledStatus(false);
            Assert.Equal("/profile:p2", CScheduledTaskMaster.GetCmdLineParameters());
            Assert.False(CScheduledTaskMaster.GetTaskSheduledStatus());
            Assert.True(CScheduledTaskMaster.Disabled);

            CScheduledTaskMaster.DeleteTask();
            Assert.False(CScheduledTaskMaster.IsCreated);
        }

        [Fact]
        public void UnlimitedDurationBecomesItsLongestValue()
        {
            UseNewTask();
            CScheduledTaskMaster.SetScheduledTaskInfo("/p", true, "", "", DateTime.Now, 10, -1, ref err);
            Assert.Equal(599940, CScheduledTaskMaster.GetTaskTriggersList()[0].DurationMinutes);
        }

        [Fact]
        public void MissingTaskIsReportedAsMissing()
        {
            UseNewTask();
            Assert.False(CScheduledTaskMaster.IsCreated);
            Assert.Equal(string.Empty, CScheduledTaskMaster.GetCmdLineParameters());
            Assert.False(CScheduledTaskMaster.ClearTaskTriggers());
            Assert.Throws<Exception>(() => CScheduledTaskMaster.GetTaskSheduledStatus());
        }

        [Fact]
        public void ClearTaskTriggersLeavesNoneAndANewSettingGetsTheDefaultDailyTrigger()
        {
            UseNewTask();
            CScheduledTaskMaster.SetScheduledTaskInfo("/p", true, "", "", DateTime.Now, 10, 1430, ref err);

            Assert.True(CScheduledTaskMaster.ClearTaskTriggers());
            Assert.Empty(CScheduledTaskMaster.GetTaskTriggersList());

            CScheduledTaskMaster.SetScheduledTaskInfo("/p", true, "", "", ref err);
            DailyTrigger trigger = Assert.IsType<DailyTrigger>(Assert.Single(CScheduledTaskMaster.GetTaskTriggersList()));
            Assert.Equal(0, trigger.IntervalMinutes);
            Assert.Equal("/p", CScheduledTaskMaster.GetCmdLineParameters());
        }
    }
}
