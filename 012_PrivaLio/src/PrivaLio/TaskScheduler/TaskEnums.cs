using System;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Task flags (TASK_FLAG_*).
    /// </summary>
    [Flags]
    public enum TaskFlags
    {
        Disabled = 0x4,
        RunOnlyIfLoggedOn = 0x2000
    }

    /// <summary>
    /// Task status (SCHED_S_TASK_*).
    /// </summary>
    public enum TaskStatus
    {
        Disabled = 0x41302
    }

    /// <summary>
    /// Trigger types (TASK_TRIGGER_TYPE).
    /// </summary>
    public enum TriggerType
    {
        TASK_TIME_TRIGGER_ONCE = 0,
        TASK_TIME_TRIGGER_DAILY = 1,
        TASK_TIME_TRIGGER_MONTHLYDATE = 3,
        TASK_TIME_TRIGGER_MONTHLYDOW = 4,
        TASK_EVENT_TRIGGER_ON_IDLE = 5,
        TASK_EVENT_TRIGGER_AT_SYSTEMSTART = 6,
        TASK_EVENT_TRIGGER_AT_LOGON = 7
    }

    /// <summary>
    /// Days of the week, one bit each from Sunday (TASK_SUNDAY).
    /// </summary>
    [Flags]
    public enum DaysOfTheWeek : short
    {
    }

    /// <summary>
    /// Months of the year, one bit each from January (TASK_JANUARY).
    /// </summary>
    [Flags]
    public enum MonthsOfTheYear : short
    {
    }

    /// <summary>
    /// Weeks of the month, TASK_FIRST_WEEK (1) to TASK_LAST_WEEK (5).
    /// </summary>
    public enum WhichWeek : short
    {
    }
}
