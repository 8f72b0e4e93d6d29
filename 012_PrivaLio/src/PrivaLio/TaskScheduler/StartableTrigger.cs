namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// A trigger that starts the task at a time, and may repeat it every IntervalMinutes for DurationMinutes.
    /// </summary>
    public abstract class StartableTrigger : Trigger
    {
        public int DurationMinutes
        {
            get { return (int)_Trigger.MinutesDuration; }
            set { _Trigger.MinutesDuration = (uint)value; SyncTrigger(); }
        }

        public int IntervalMinutes
        {
            get { return (int)_Trigger.MinutesInterval; }
            set { _Trigger.MinutesInterval = (uint)value; SyncTrigger(); }
        }
    }
}
