using System;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for MonthlyDOWTrigger.
    /// </summary>
    public class MonthlyDOWTrigger : StartableTrigger
    {

        /// <summary>
        ///These are start Triggers.
        /// <see cref="SetTaskStartTime"/>
        /// <see cref="StartableTrigger"/>
        ///</summary>
        ///<param name="hour">hour from 0-23</param>
        ///<param name="minutes">minutes from 0-59</param>
        ///<param name="daysOfTheWeek">Days of the week to run task</param>
        ///<param name="whichWeeks">When should we run in the month</param>
        ///<param name="months">Months to monitor</param>
        public MonthlyDOWTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks, MonthsOfTheYear months)
        {
            // Enum and short arguments are stored by their numeric value cast to ushort. Only the
            // property setters call SyncTrigger; the constructor does not.
            SetStartTime((ushort)hour, (ushort)minutes);
            _Trigger.TriggerType = TriggerType.TASK_TIME_TRIGGER_MONTHLYDOW;
            _Trigger.Type.MonthlyDOW.WhichWeek = (ushort)whichWeeks;
            _Trigger.Type.MonthlyDOW.DaysOfTheWeek = (ushort)daysOfTheWeek;
            _Trigger.Type.MonthlyDOW.Months = (ushort)months;
        }//public MonthlyDOWTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks,MonthsOfTheYear months)

        /// <summary>
        /// During which weeks shoud the task run.
        /// </summary>
        public short WhichWeeks
        {
            get { return (short)_Trigger.Type.MonthlyDOW.WhichWeek; }
            set { _Trigger.Type.MonthlyDOW.WhichWeek = (ushort)value; SyncTrigger(); }
        }

        /// <summary>
        /// On what days should the task run.
        /// </summary>
        public DaysOfTheWeek WeekDays
        {
            // The round trip through short and ushort keeps the low 16 bits of the enum value.
            get { return (DaysOfTheWeek)(short)_Trigger.Type.MonthlyDOW.DaysOfTheWeek; }
            set { _Trigger.Type.MonthlyDOW.DaysOfTheWeek = (ushort)(short)value; SyncTrigger(); }

        }

        /// <summary>
        /// In what months should it run.
        /// </summary>
        public MonthsOfTheYear Months
        {
            get { return (MonthsOfTheYear)(short)_Trigger.Type.MonthlyDOW.Months; }
            set { _Trigger.Type.MonthlyDOW.Months = (ushort)(short)value; SyncTrigger(); }
        }

    }
}
