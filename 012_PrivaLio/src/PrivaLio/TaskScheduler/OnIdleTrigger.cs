namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for OnIdleTrigger.
    /// </summary>
    public class OnIdleTrigger : Trigger
    {
        /// <summary>
        ///This is an Event Trigger run at idle.
        /// </summary>
        public OnIdleTrigger()
        {
            // Event trigger: only the trigger type is set, with no start time.
            _Trigger.TriggerType = TriggerType.TASK_EVENT_TRIGGER_ON_IDLE;
        }
    }//public class OnIdleTrigger : Trigger

}
