namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for OnSystemStartTrigger.
    /// </summary>
    public class OnSystemStartTrigger : Trigger
    {
        /// <summary>
        ///This is an Event Trigger run at system start.
        /// </summary>
        public OnSystemStartTrigger()
        {
            // Event trigger: only the trigger type is set, with no start time.
            _Trigger.TriggerType = TriggerType.TASK_EVENT_TRIGGER_AT_SYSTEMSTART;
        }
    }

}
