namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// A trigger that starts the task at a time, and may repeat it every IntervalMinutes.
    /// </summary>
    public abstract class StartableTrigger : Trigger
    {
        public int IntervalMinutes
        {
            get { return (int)_Trigger.MinutesInterval; }
            set { _Trigger.MinutesInterval = (uint)value; SyncTrigger(); }
        }
    }
}
