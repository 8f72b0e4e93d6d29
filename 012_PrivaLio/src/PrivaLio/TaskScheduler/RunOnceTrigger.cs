using System;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for RunOnceTrigger.
    /// </summary>
    public class RunOnceTrigger : StartableTrigger
    {
        /// <summary>
        /// Initializes new instance of the trigger class.
        /// </summary>
        /// <param name="runDateTime">Date and time to run a task.</param>
        public RunOnceTrigger(DateTime runDateTime)
        {
           // Date and time are taken from runDateTime as they stand, whatever its Kind. Seconds
           // and milliseconds are dropped.
           _Trigger.BeginYear = (ushort)runDateTime.Year;
           _Trigger.BeginMonth = (ushort)runDateTime.Month;
           _Trigger.BeginDay = (ushort)runDateTime.Day;
           SetStartTime((ushort)runDateTime.Hour, (ushort)runDateTime.Minute);
           _Trigger.TriggerType = TriggerType.TASK_TIME_TRIGGER_ONCE;
        }//public RunOnceTrigger(DateTime runDateTime)

    }

}
