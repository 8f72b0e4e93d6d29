using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MSTask;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// A scheduled task. Changes are stored by Save.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Property pages of a task.
        /// </summary>
        [Flags]
        public enum PropPages
        {
            Schedule = 2
        }

        private CTaskScheduler its;
        private string name;
        private CTask iTask;
        private TriggerList triggers;

        internal Task(CTaskScheduler its, string name, CTask iTask)
        {
            this.its = its;
            this.name = name;
            this.iTask = iTask;
            triggers = new TriggerList(iTask);
        }

        public TriggerList Triggers
        {
            get { return triggers; }
        }

        public string ApplicationName
        {
            get { return iTask.ApplicationName; }
            set { iTask.ApplicationName = value; }
        }

        public string Parameters
        {
            get { return iTask.Parameters; }
            set { iTask.Parameters = value; }
        }

        public string WorkingDirectory
        {
            get { return iTask.WorkingDirectory; }
            set { iTask.WorkingDirectory = value; }
        }

        public TaskFlags Flags
        {
            get { return (TaskFlags)iTask.Flags; }
            set { iTask.Flags = (uint)value; }
        }

        public TaskStatus Status
        {
            get { return (TaskStatus)iTask.Status; }
        }

        public string AccountName
        {
            get { return iTask.GetAccountInformation(); }
        }

        public string GetAccountInformation()
        {
            return iTask.GetAccountInformation();
        }

        public void SetAccountInformation(string accountName, string password)
        {
            iTask.SetAccountInformation(accountName, password);
        }

        public void Save()
        {
            iTask.Save();
        }

        public void Close()
        {
            iTask = null;
            triggers = null;
        }

        public void Delete()
        {
            its.Delete(name);
        }

        /// <summary>
        /// Shows the task's property pages, given by the Task Scheduler, in a property sheet.
        /// </summary>
        /// <returns>True if the pages changed the task.</returns>
        public bool DisplayPropertySheet(PropPages pages)
        {
            IObjectCallback pageProvider = (IObjectCallback)iTask;
            List<IntPtr> pageHandles = new List<IntPtr>();
            for (int page = 0; page < 3; page++)
            {
                if (((int)pages & (1 << page)) != 0)
                {
                    IntPtr pageHandle;
                    pageProvider.GetHandleFor(page, true, out pageHandle);
                    pageHandles.Add(pageHandle);
                }
            }
            SheetHeaderData header = new SheetHeaderData();
            header.Size = (uint)Marshal.SizeOf(typeof(SheetHeaderData));
            header.Caption = name;
            header.PageCount = (uint)pageHandles.Count;
            header.Pages = Marshal.AllocHGlobal(IntPtr.Size * pageHandles.Count);
            try
            {
                Marshal.Copy(pageHandles.ToArray(), 0, header.Pages, pageHandles.Count);
                return NativeSheet.PropertySheet(ref header) > 0;
            }
            finally
            {
                Marshal.FreeHGlobal(header.Pages);
            }
        }
    }
}
