// Stands in for the Windows Task Scheduler 1.0 service (mstask.dll's CTaskScheduler and the task and
// trigger objects it hands out). Like that service it keeps one "<name>.job" file per task in a Tasks
// folder, so a task saved by one program is found by another. The folder is the environment variable
// MSTASK_TASKS_DIR, else "Tasks" under the user's local application data. It keeps each trigger's
// TASK_TRIGGER record as given; it starts no task, so it keeps no password.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace MSTask
{
    /// <summary>The scheduler: lists, opens, creates and deletes tasks.</summary>
    public class CTaskScheduler
    {
        private static string TasksFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("MSTASK_TASKS_DIR");
                if (String.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tasks");
                return dir;
            }
        }

        private static string JobPath(string name)
        {
            return Path.Combine(TasksFolder, name + ".job");
        }

        public string[] Enum()
        {
            if (!Directory.Exists(TasksFolder))
                return new string[0];
            List<string> names = new List<string>();
            foreach (string file in Directory.GetFiles(TasksFolder, "*.job"))
                names.Add(Path.GetFileNameWithoutExtension(file));
            return names.ToArray();
        }

        public CTask Activate(string name)
        {
            string path = JobPath(name);
            if (!File.Exists(path))
                throw new FileNotFoundException("The task does not exist", path);
            CTask task;
            using (FileStream stream = File.OpenRead(path))
                task = (CTask)new XmlSerializer(typeof(CTask)).Deserialize(stream);
            task.path = path;
            return task;
        }

        public CTask NewWorkItem(string name)
        {
            string path = JobPath(name);
            if (File.Exists(path))
                throw new COMException("The task already exists", unchecked((int)0x80070050));
            CTask task = new CTask();
            task.path = path;
            return task;
        }

        public void Delete(string name)
        {
            string path = JobPath(name);
            if (!File.Exists(path))
                throw new FileNotFoundException("The task does not exist", path);
            File.Delete(path);
        }
    }

    /// <summary>A task: its program, settings and triggers, written to its file by Save.</summary>
    public class CTask
    {
        private const uint TASK_FLAG_DISABLED = 0x4;
        private const int SCHED_S_TASK_DISABLED = 0x41302;
        private const int SCHED_S_TASK_HAS_NOT_RUN = 0x41303;
        private const int SCHED_S_TASK_NO_VALID_TRIGGERS = 0x41307;

        internal string path;

        public string ApplicationName = String.Empty;
        public string Parameters = String.Empty;
        public string WorkingDirectory = String.Empty;
        public uint Flags;
        public string AccountName;
        public List<CTaskTrigger> Triggers = new List<CTaskTrigger>();

        public int Status
        {
            get
            {
                if ((Flags & TASK_FLAG_DISABLED) != 0)
                    return SCHED_S_TASK_DISABLED;
                if (Triggers.Count == 0)
                    return SCHED_S_TASK_NO_VALID_TRIGGERS;
                return SCHED_S_TASK_HAS_NOT_RUN;
            }
        }

        public CTaskTrigger CreateTrigger()
        {
            CTaskTrigger trigger = new CTaskTrigger();
            Triggers.Add(trigger);
            return trigger;
        }

        public void DeleteTrigger(int index)
        {
            Triggers.RemoveAt(index);
        }

        public void SetAccountInformation(string accountName, string password)
        {
            AccountName = accountName;
        }

        public string GetAccountInformation()
        {
            if (AccountName == null)
                throw new COMException("The task's account information is not set", unchecked((int)0x8004130F));
            return AccountName;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                new XmlSerializer(typeof(CTask)).Serialize(stream, this);
        }
    }

    /// <summary>A trigger of a task: its TASK_TRIGGER record.</summary>
    public class CTaskTrigger
    {
        public byte[] Data;
    }
}
