using System;
using System.IO;
using MSTask;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// The tasks of the Task Scheduler.
    /// </summary>
    public class ScheduledTasks
    {
        private CTaskScheduler its = new CTaskScheduler();

        /// <summary>
        /// Names of all scheduled tasks.
        /// </summary>
        public string[] GetTaskNames()
        {
            return its.Enum();
        }

        /// <summary>
        /// Creates a new task; it is stored by Task.Save.
        /// </summary>
        public Task CreateTask(string name)
        {
            return new Task(its, name, its.NewWorkItem(name));
        }

        /// <summary>
        /// Opens a task.
        /// </summary>
        /// <returns>Task or null if it doesn't exist.</returns>
        public Task OpenTask(string name)
        {
            try
            {
                return new Task(its, name, its.Activate(name));
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }
    }
}
