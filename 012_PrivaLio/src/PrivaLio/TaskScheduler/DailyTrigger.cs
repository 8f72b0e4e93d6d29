using System;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for DailyTrigger.
    /// </summary>
    public class DailyTrigger : StartableTrigger
    {
        /// <summary>
        ///These are start Triggers.
        /// <see cref="SetTaskStartTime"/>
        /// <see cref="StartableTrigger"/>
        ///</summary>
        ///<param name="hour">hour from 0-23</param>
        ///<param name="minutes">minutes from 0-59</param>
        ///<param name="daysInterval">daysInterval from 1-366</param>
        public DailyTrigger(short hour, short minutes, short daysInterval)
        {
            // Short arguments are cast to ushort, so a negative value wraps, e.g. -1 becomes
            // 65535. The constructor only fills _Trigger; the property setter also calls
            // SyncTrigger.
            SetStartTime((ushort)hour, (ushort)minutes);
            _Trigger.TriggerType = TriggerType.TASK_TIME_TRIGGER_DAILY;
            _Trigger.Type.Daily.DaysInterval = (ushort)daysInterval;
        }//public DailyTrigger(short hour, short minutes, short daysInterval)

        /// <summary>
        /// On what days should the task run.
        /// </summary>
        public short DaysInterval
        {
            get { return (short)_Trigger.Type.Daily.DaysInterval; }
            set { _Trigger.Type.Daily.DaysInterval = (ushort)value; SyncTrigger(); }
        }
    }//public class DailyTrigger : StartableTrigger

}
