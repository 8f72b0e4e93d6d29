using System;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for MonthlyTrigger.
    /// </summary>
    public class MonthlyTrigger : StartableTrigger
    {
        /// <summary>
        ///These are start Triggers.
        /// <see cref="SetTaskStartTime"/>
        /// <see cref="StartableTrigger"/>
        ///</summary>
        ///<param name="hour">hour from 0-23</param>
        ///<param name="minutes">minutes from 0-59</param>
        ///<param name="daysOfMonth">Days of the month to use (bits set from 0-30)</param>
        ///<param name="months">Months to monitor</param>
        public MonthlyTrigger(short hour, short minutes, int[] daysOfMonth, MonthsOfTheYear months)
        {
            // The day list becomes a bit mask through bitsFromDayList. A day outside 1 to 31
            // throws ArgumentException before Days is set.
            SetStartTime((ushort)hour, (ushort)minutes);
            _Trigger.TriggerType = TriggerType.TASK_TIME_TRIGGER_MONTHLYDATE;
            _Trigger.Type.MonthlyDate.Months = (ushort)months;
            _Trigger.Type.MonthlyDate.Days = (uint)bitsFromDayList(daysOfMonth);
        }// public MonthlyTrigger(short hour, short minutes, int[] daysOfMonth, MonthsOfTheYear months)

        /// <summary>
        /// Months that to run task.
        /// </summary>
        public MonthsOfTheYear Months
        {
            get { return (MonthsOfTheYear)(short)_Trigger.Type.MonthlyDate.Months; }
            set { _Trigger.Type.MonthlyDOW.Months = (ushort)(short)value; SyncTrigger(); }
        }


        /// <summary>
        /// Days of the month to use bits 0 - 31,
        /// </summary>
        public int[] Days
        {
            get { return getDayList((int)_Trigger.Type.MonthlyDate.Days); }
            set { _Trigger.Type.MonthlyDate.Days = (uint)bitsFromDayList(value); SyncTrigger(); }
        }
        // Returns a list of integers with a bit field of the specified input.
        private static int[] getDayList(int setDays)
        {
            int iTotal = 0;
            int i;
            // The first pass counts set bits to size the array; the second fills it. Both loops
            // stop once no higher bit is set, so 0 gives an empty array. For example, 16385 (bits
            // 0 and 14) gives {1, 15}, in ascending order.
            for (i = 0; (setDays >> i) > 0; i++)
                iTotal += (1 & (setDays >> i));
            int[] retList = new int[iTotal];

            iTotal = 0;
            for (int j = 0; (setDays >> j) > 0; j++)
            {
                if ((1 & (setDays >> j)) == 1)
                    retList[iTotal++] = j + 1;
            }
            return retList;
        }

        // Returns a bit field corresponding to the input list of integers.
        private static int bitsFromDayList(int[] daysList)
        {
            // Day n sets bit n-1, so {1, 15} gives 1 | 16384 = 16385. Duplicates set the same bit
            // once, and an empty list gives 0.
            int retVal = 0;
            foreach (int day in daysList)
            {
                if (day < 1 || day > 31)
                    throw new ArgumentException("Day must be between 1 and 31");
                retVal |= (1 << (day - 1));
            }
            return retVal;
        }
    }//public class MonthlyTrigger : StartableTrigger
}
