using System;
using System.Runtime.InteropServices;
using MSTask;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// A trigger of a task: its TASK_TRIGGER data, kept in the task's trigger once added to a task.
    /// </summary>
    public abstract class Trigger
    {
        internal TASK_TRIGGER _Trigger;
        private CTaskTrigger iTaskTrigger;

        protected Trigger()
        {
            _Trigger.TriggerSize = (ushort)Marshal.SizeOf(typeof(TASK_TRIGGER));
            DateTime today = DateTime.Today;
            _Trigger.BeginYear = (ushort)today.Year;
            _Trigger.BeginMonth = (ushort)today.Month;
            _Trigger.BeginDay = (ushort)today.Day;
        }

        /// <summary>
        /// Creates the trigger for a task's stored trigger.
        /// </summary>
        internal static Trigger CreateTrigger(CTaskTrigger iTaskTrigger)
        {
            TASK_TRIGGER data;
            GCHandle pinned = GCHandle.Alloc(iTaskTrigger.Data, GCHandleType.Pinned);
            try
            {
                data = (TASK_TRIGGER)Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(TASK_TRIGGER));
            }
            finally
            {
                pinned.Free();
            }

            Trigger trigger;
            switch (data.TriggerType)
            {
                case TriggerType.TASK_TIME_TRIGGER_ONCE:
                    trigger = new RunOnceTrigger(DateTime.Today);
                    break;
                case TriggerType.TASK_TIME_TRIGGER_DAILY:
                    trigger = new DailyTrigger(0, 0, 1);
                    break;
                case TriggerType.TASK_TIME_TRIGGER_MONTHLYDATE:
                    trigger = new MonthlyTrigger(0, 0, new int[0], 0);
                    break;
                case TriggerType.TASK_TIME_TRIGGER_MONTHLYDOW:
                    trigger = new MonthlyDOWTrigger(0, 0, 0, 0, 0);
                    break;
                case TriggerType.TASK_EVENT_TRIGGER_ON_IDLE:
                    trigger = new OnIdleTrigger();
                    break;
                case TriggerType.TASK_EVENT_TRIGGER_AT_SYSTEMSTART:
                    trigger = new OnSystemStartTrigger();
                    break;
                case TriggerType.TASK_EVENT_TRIGGER_AT_LOGON:
                    trigger = new OnLogonTrigger();
                    break;
                default:
                    throw new NotSupportedException("Trigger type " + data.TriggerType);
            }
            trigger._Trigger = data;
            trigger.iTaskTrigger = iTaskTrigger;
            return trigger;
        }

        /// <summary>
        /// Joins the trigger to a task's trigger (null: to none) and stores its data there.
        /// </summary>
        internal void Bind(CTaskTrigger iTaskTrigger)
        {
            this.iTaskTrigger = iTaskTrigger;
            SyncTrigger();
        }

        /// <summary>
        /// Stores the trigger data in the task's trigger, if the trigger is in a task.
        /// </summary>
        protected void SyncTrigger()
        {
            if (iTaskTrigger == null)
                return;
            int size = Marshal.SizeOf(typeof(TASK_TRIGGER));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(_Trigger, buffer, false);
                byte[] data = new byte[size];
                Marshal.Copy(buffer, data, 0, size);
                iTaskTrigger.Data = data;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// For how long after each start the task is started again.
        /// </summary>
        public int DurationMinutes
        {
            get { return (int)_Trigger.MinutesDuration; }
            set { _Trigger.MinutesDuration = (uint)value; SyncTrigger(); }
        }

        protected void SetStartTime(ushort hour, ushort minutes)
        {
            _Trigger.StartHour = hour;
            _Trigger.StartMinute = minutes;
            SyncTrigger();
        }
    }
}
