using System.Runtime.InteropServices;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// The Task Scheduler 1.0 TASK_TRIGGER record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TASK_TRIGGER
    {
        public ushort TriggerSize;
        public ushort Reserved1;
        public ushort BeginYear;
        public ushort BeginMonth;
        public ushort BeginDay;
        public ushort EndYear;
        public ushort EndMonth;
        public ushort EndDay;
        public ushort StartHour;
        public ushort StartMinute;
        public uint MinutesDuration;
        public uint MinutesInterval;
        public uint Flags;
        public TriggerType TriggerType;
        public TRIGGER_TYPE_UNION Type;
        public ushort Reserved2;
        public ushort RandomMinutesInterval;
    }

    /// <summary>
    /// The data of each trigger type, all at one place.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct TRIGGER_TYPE_UNION
    {
        [FieldOffset(0)]
        public DAILY Daily;
        [FieldOffset(0)]
        public MONTHLYDATE MonthlyDate;
        [FieldOffset(0)]
        public MONTHLYDOW MonthlyDOW;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DAILY
    {
        public ushort DaysInterval;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MONTHLYDATE
    {
        public uint Days;
        public ushort Months;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MONTHLYDOW
    {
        public ushort WhichWeek;
        public ushort DaysOfTheWeek;
        public ushort Months;
    }
}
