using System;
using System.Collections;
using System.Collections.Generic;
using MSTask;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// The triggers of a task.
    /// </summary>
    public class TriggerList : IEnumerable
    {
        private CTask iTask;
        private List<Trigger> list = new List<Trigger>();

        internal TriggerList(CTask iTask)
        {
            this.iTask = iTask;
            foreach (CTaskTrigger iTaskTrigger in iTask.Triggers)
                list.Add(Trigger.CreateTrigger(iTaskTrigger));
        }

        public int Count
        {
            get { return list.Count; }
        }

        public Trigger this[int index]
        {
            get { return list[index]; }
        }

        /// <summary>
        /// Adds the trigger to the task.
        /// </summary>
        public void Add(Trigger trigger)
        {
            trigger.Bind(iTask.CreateTrigger());
            list.Add(trigger);
        }

        /// <summary>
        /// Removes all triggers from the task.
        /// </summary>
        public void Clear()
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                iTask.DeleteTrigger(i);
                list[i].Bind(null);
            }
            list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
