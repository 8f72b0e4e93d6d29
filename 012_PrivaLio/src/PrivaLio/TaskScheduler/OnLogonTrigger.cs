namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for OnLogonTrigger.
    /// </summary>
    public class OnLogonTrigger : Trigger
    {
        public OnLogonTrigger()
        {
            // Only the trigger type is set; no start time is given.
            _Trigger.TriggerType = TriggerType.TASK_EVENT_TRIGGER_AT_LOGON;
        }
    }

}
