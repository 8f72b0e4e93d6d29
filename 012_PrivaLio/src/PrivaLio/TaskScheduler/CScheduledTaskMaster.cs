using System;
using System.Resources;
using System.IO;
using System.Diagnostics;

namespace PrivaLio.TaskScheduler
{
    /// <summary>
    /// Summary description for CScheduledTaskMaster.
    /// </summary>
    /// 
    public class CScheduledTaskMaster
    {
        /// <summary>
        /// false by default - if the scheduled task will not be created after of an attempt to get it
        /// </summary>
        public static bool AutoCreateTask = false;

        /// <summary>
        /// When non-empty, CreateScheduledTask uses this as the application path and its folder as
        /// the working directory, overriding the arguments passed in.
        /// </summary>
        public static string product_exe_name = String.Empty;
        /// <summary>
        /// When true, a new task, or one with no triggers, gets a daily trigger at hour 3, minute
        /// 0.
        /// </summary>
        public static bool bSetTriggerForNCRMTasks = true;//should set trigger for newer OS, required for tasks from NCRM

        /// <summary>
        /// Must be set through SetJobName before any task call; GetJobName throws while it is
        /// empty.
        /// </summary>
        protected static string jobName = String.Empty;

        public static string GetReportWarningNoSnapshots()
        {
            return UiResources.GetText217();
        }

        /// <summary>
        /// Says if task was already created in previous sessions or not
        /// </summary>
        public static bool IsCreated
        {
            // Opens and closes the task only to test that it exists; never creates it.
            get
            {
                Task task = CScheduledTaskMaster.GetTask();
                if (task == null)
                    return false;
                task.Close();
                return true;
            }
        }

        /// <summary>
        /// Returns list of Triggers for the current task
        /// </summary>
        /// <returns></returns>
        public static Trigger[] GetTaskTriggersList()
        {
            //Open or create task
            Task task = CScheduledTaskMaster.GetOrCreateTask();
            //Create triggers list
            Trigger[] triggerList = new Trigger[task.Triggers.Count];
            for (int i = 0; i < task.Triggers.Count; i++)
            {
                triggerList[i] = task.Triggers[i];
            }
            return triggerList;
        }

        /// <summary>
        /// Show all pages (currently, "Schedule" only)
        /// </summary>
        public static bool ShowPages()
        {
            // Returns true whenever the task exists. Changes are saved only when
            // DisplayPropertySheet returns true.
            bool b = true;
            Task task = CScheduledTaskMaster.GetTask();
            if (task == null)
                return false;
            if (task.DisplayPropertySheet(Task.PropPages.Schedule))
                task.Save();
            return b;
        }

        /// <summary>
        /// Sets SetApplicatioName for the task (for an example, full or relative path to application file
        /// </summary>
        /// <param name="str"></param>
        public static void SetApplicatioName(string str)
        {
            // Throws when the task is missing and AutoCreateTask is false.
            Task task = GetOrCreateTask();
            // Null or empty falls back to the running program's path. If that lookup fails, the
            // old name stays and the task is still saved.
            if (str == null || str.Length == 0)
            {
                try
                {
                    string applicationName = GetApplicationPath();
                    task.ApplicationName = applicationName;
                }
                catch (Exception)
                {
                }
            }
            else
            {
                task.ApplicationName = str;
            }


            task.Save();
            task.Close();
        }

        /// <summary>
        /// Gets SetApplicatioName for the task (for an example, full or relative path to application file
        /// </summary>
        public static string GetApplicatioName()
        {
            Task task = GetOrCreateTask();
            string applicationName = task.ApplicationName;
            task.Close();
            return applicationName;
        }

        /// <summary>
        /// Sets SetWorkingDirectory for the task (for an example, full or relative path to work directory)
        /// </summary>
        /// <param name="str"></param>
        public static void SetWorkingDirectory(string str)
        {
            Task task = GetOrCreateTask();
            // Null or empty falls back to the folder of the running program's path.
            if (str == null || str.Length == 0)
            {
                try
                {
                    string exeName = GetApplicationPath();
                    task.WorkingDirectory = Path.GetDirectoryName(exeName);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                task.WorkingDirectory = str;
            }

            task.Save();
            task.Close();
        }

        /// <summary>
        /// Gets WorkingDirectory for the task (for an example, full or relative path to work directory
        /// </summary>
        public static string GetWorkingDirectory()
        {
            Task task = GetOrCreateTask();
            string workingDirectory = task.WorkingDirectory;
            task.Close();
            return workingDirectory;
        }

        public static string WorkingDirectory()
        {
            Task task = GetOrCreateTask();
            string applicationName = task.ApplicationName;
            task.Close();
            return applicationName;
        }

        /// <summary>
        /// Создает задачу в планировщике
        /// </summary>
        /// <returns>
        ///     <see cref="Task"/>
        /// </returns>
        protected static Task CreateTask()
        {
            // Creates and saves the task. The caller gets the open Task and must Close it.
            ScheduledTasks taskScheduler = new ScheduledTasks();
            Task task = taskScheduler.CreateTask(CScheduledTaskMaster.GetJobName());
            // Default trigger: daily at hour 3, minute 0, every 1 day.
            if (task.Triggers.Count == 0 && CScheduledTaskMaster.bSetTriggerForNCRMTasks)
            {
                Trigger defaultTrigger = new DailyTrigger(3, 0, 1);
                task.Triggers.Add(defaultTrigger);
            }

            // Path errors are ignored, so the task is still saved, only without application and
            // working directory.
            try
            {
                string bootFile = GetApplicationPath();
                task.WorkingDirectory = Path.GetDirectoryName(bootFile);
                task.ApplicationName = bootFile;
            }
            catch (Exception)
            {
            }
            task.Save();
            return task;
        }

        private static string GetApplicationPath()
        {
            string exeName = String.Empty;

            try
            {
                // GetEntryAssembly is null under an unmanaged host. The NullReferenceException
                // then falls back to the path of this code's own assembly.
                exeName = System.Reflection.Assembly.GetEntryAssembly().Location;
            }
            catch (Exception)
            {//No entry assembly set
                exeName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            }

            return exeName;

        }


        /// <summary>
        /// Открывает или создает задачу в планировщике
        /// </summary>
        /// <returns>Возвращает задачу</returns>
        protected static Task GetOrCreateTask()
        {
            // An existing task is returned as is; a new one is created only when AutoCreateTask is
            // true.
            Task task = GetTask();
            if (task == null && ! AutoCreateTask)
                throw new Exception("Scheduled task not exists");
            if (task != null)
                return task;

            return CreateTask();
        }


        /// <summary>
        /// Устанавливает параметры командной строки для задачи планировщика
        /// </summary>
        /// <param name="parameters">схема</param>
        public static void SetCmdLineParameters(string parameters)
        {
            Task task = GetOrCreateTask();
            task.Parameters = parameters;
            task.Save();
            task.Close();
        }

        /// <summary>
        /// Возвращает параметры командной строки текущего запуска
        /// </summary>
        /// <returns>
        ///     <see cref="System.String"/>
        /// </returns>
        public static string GetCmdLineParameters()
        {
            Task task = GetTask();
            if (task == null) return String.Empty;
            string parameters = task.Parameters;
            task.Close();
            return parameters;
        }

        /// <summary>
        /// устанавливает пользователя и пароль, под которым будет происходить запуск задачи
        /// </summary>
        /// <param name="login"></param>
        /// <param name="password"></param>
        public static void SetAccountInformation(string login, string password)
        {
            Task task = GetOrCreateTask();
            task.SetAccountInformation(login, password);
            task.Save();
            task.Close();
        }

        /// <summary>
        /// возвращает строку с именем и доменом пользователя, под которым будет происходить запуск задачи
        /// </summary>
        /// <returns></returns>
        public static string GetAccountInformation()
        {
            Task task = GetOrCreateTask();
            string info = String.Empty;

            info = task.GetAccountInformation();
            task.Save();
            task.Close();
            return info;
        }


        /// <summary>
        /// Set scheduled TaskStatus
        /// </summary>
        /// <param name="isTaskScheduled"></param>
        public static void SetTaskSheduledStatus(bool isTaskScheduled)
        {
            // Clears or sets only the Disabled flag and leaves other flags as they were.
            Task task = GetOrCreateTask();
            if (isTaskScheduled)
                task.Flags &= ~TaskFlags.Disabled;
            else
                task.Flags |= TaskFlags.Disabled;
            task.Save();
            task.Close();
        }

        /// <summary>
        /// Установка типа входа для учетной записи планировщика
        /// </summary>
        /// <param name="isPasswordBased">False - Запускается только если пользователь зарегистрирован в системе(LogonInteractive Process)</param>
        public static void SetTaskLogonType(bool isPasswordBased)
        {
            // True clears RunOnlyIfLoggedOn. False sets it, so the task runs only while the user
            // is logged on.
            Task task = CScheduledTaskMaster.GetOrCreateTask();
            if (isPasswordBased)
                task.Flags &= ~TaskFlags.RunOnlyIfLoggedOn;
            else
                task.Flags |= TaskFlags.RunOnlyIfLoggedOn;
            task.Save();
            task.Close();
        }

        public static bool GetTaskSheduledStatus()
        {
            Task task = CScheduledTaskMaster.GetOrCreateTask();
            // Reads the Disabled flag; the Disabled property reads Status instead.
            if (((int)task.Flags & (int)TaskFlags.Disabled) > 0)
            {
                task.Close();
                return false;
            }
            task.Close();
            return true;
        }


        /// <summary>
        /// Create scheduled task
        /// </summary>
        /// <returns></returns>
        public static bool CreateScheduledTask(ref string strErr)
        {
            // Calls CreateTask directly, so the task is created even when AutoCreateTask is false.
            bool bSucsess = false;
            try
            {
                Task task = CScheduledTaskMaster.GetTask();
                if (task == null)
                {
                    task = CScheduledTaskMaster.CreateTask();
                }
                task.Close();
            }
            catch (Exception e)
            {
                strErr = e.Message;
                Trace.TraceError("CScheduledTaskMaster.CreateScheduledTask(out string str) - " + e.Message + e.InnerException);
                Trace.TraceError("CScheduledTaskMaster.CreateScheduledTask(out string str) - " + e.StackTrace);
            }
            // Success means the task can be opened afterwards, not that no exception occurred.
            // strErr may be set even when true is returned.
            if (CScheduledTaskMaster.GetTask() != null)
                bSucsess = true;
            return bSucsess;
        }

        /// <summary>
        /// Removes every trigger and saves; returns false when no task exists.
        /// </summary>
        public static bool ClearTaskTriggers()
        {
            Task task = CScheduledTaskMaster.GetTask();
            if (task != null)
            {
                task.Triggers.Clear();
                task.Save();
                task.Close();
                return true;
            }

            return false;
        }

        public static bool CreateScheduledTask(string cmdLineParameters, bool isTaskScheduled, string strUserName, string strPass, ref string strErr)
        {
            return CreateScheduledTask(cmdLineParameters, isTaskScheduled, strUserName, strPass, null, null, ref strErr);
        }

        public static bool CreateScheduledTask(string cmdLineParameters, bool isTaskScheduled, string strUserName, string strPass, string applicName, string workingDirectory, ref string strErr)
        {
            // Shorter overloads use password logon, no start time, and interval and duration 0.
            return CreateScheduledTask(cmdLineParameters, isTaskScheduled, true, strUserName, strPass, applicName, workingDirectory, null, 0, 0, ref strErr);
        }

        public static bool CreateScheduledTask(string cmdLineParameters, bool isTaskScheduled, bool isPasswordLogonType, string strUserName, string strPass, string applicName, string workingDirectory, Nullable<DateTime> start, int interval, int duration, ref string strErr)
        {
            // The first exception skips the remaining steps and its message goes to strErr.
            // Success is still judged by reopening the task.
            bool bSucsess = false;
            try
            {
                Task task = CScheduledTaskMaster.GetTask();
                if (task == null)
                {
                    task = CScheduledTaskMaster.CreateTask();
                }
                // A start time replaces all triggers with one daily trigger at its hour and
                // minute. The date part is ignored, so 14:30 on any day gives hour 14, minute 30,
                // every day.
                if (start.HasValue)
                {
                    DateTime time = start.Value;
                    DailyTrigger triger = new DailyTrigger((short)time.Hour, (short)time.Minute, 1);
                    triger.DurationMinutes = duration;
                    triger.IntervalMinutes = interval;
                    task.Triggers.Clear();
                    task.Triggers.Add(triger);
                }
                else
                {
                    // Without a start time, existing triggers are kept. The default trigger is
                    // added only when there are none.
                    if (task.Triggers.Count == 0 && CScheduledTaskMaster.bSetTriggerForNCRMTasks)
                    {
                        Trigger defaultTrigger = new DailyTrigger(3, 0, 1);
                        task.Triggers.Add(defaultTrigger);
                    }
                }

                // Triggers whose DurationMinutes is -1 get 599940 instead. Errors in this step are
                // ignored so the remaining settings still apply.
                try
                {
                    Trigger[] triggersTmp = CScheduledTaskMaster.GetTaskTriggersList();
                    foreach (Trigger triggerObj in task.Triggers)
                    {
                        if (triggerObj.DurationMinutes == -1)
                        {
                            triggerObj.DurationMinutes = 599940;
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Saved and closed here because each Set call below reopens the task, changes one
                // setting and saves it on its own.
                task.Save();
                task.Close();
                CScheduledTaskMaster.SetTaskLogonType(isPasswordLogonType);
                if (cmdLineParameters != null && cmdLineParameters.Length > 0)
                    CScheduledTaskMaster.SetCmdLineParameters(cmdLineParameters);
                if (isTaskScheduled)
                    CScheduledTaskMaster.SetTaskSheduledStatus(isTaskScheduled);
                else
                    CScheduledTaskMaster.SetTaskSheduledStatus(isTaskScheduled);

                // The working directory keeps the trailing backslash, so "C:\App\run.exe" gives
                // "C:\App\". Without a backslash it is empty, and SetWorkingDirectory then uses
                // the running program's folder.
                if (product_exe_name != null && product_exe_name != string.Empty)
                {
                    workingDirectory = product_exe_name.Substring(0, product_exe_name.LastIndexOf("\\") + 1);
                    applicName = product_exe_name;
                }

                // Null names fall back to the running program's path and folder.
                CScheduledTaskMaster.SetApplicatioName(applicName);
                CScheduledTaskMaster.SetWorkingDirectory(workingDirectory);
                // The account is changed only for a non-empty user name.
                if (strUserName != null && strUserName.Length > 0)
                    SetAccountInformation(strUserName, strPass);

            }
            catch (Exception e)
            {
                strErr = e.Message;
                Trace.TraceError("CScheduledTaskMaster.CreateScheduledTask(out string str) - " + e.Message + e.InnerException);
                Trace.TraceError("CScheduledTaskMaster.CreateScheduledTask(out string str) - " + e.StackTrace);
            }
            if (CScheduledTaskMaster.GetTask() != null)
                bSucsess = true;
            return bSucsess;
        }

        /// <summary>
        /// Same as CreateScheduledTask, so it creates the task when missing.
        /// </summary>
        public static bool SetScheduledTaskInfo(string cmdLineParameters, bool isTaskScheduled, string strUserName, string strPass, ref string strErr)
        {
            return CreateScheduledTask(cmdLineParameters, isTaskScheduled, strUserName, strPass, null, null, ref strErr);
        }


        public static bool SetScheduledTaskInfo(string cmdLineParameters, bool isTaskScheduled, string strUserName, string strPass,
            DateTime start, int interval, int duration, ref string strErr)
        {
            return CreateScheduledTask(cmdLineParameters, isTaskScheduled, true, strUserName, strPass,
                null, null, start, interval, duration, ref strErr);
        }


        /// <summary>
        /// Gets instance of Task. 
        /// </summary>
        /// <returns>Task or null if it doesn't exists.</returns>
        protected static Task GetTask()
        {
            // ArgumentException means no task of this name and gives null. An empty job name
            // throws a plain Exception from GetJobName, which is not caught here.
            ScheduledTasks taskScheduler = null;
            Task task = null;
            try
            {
                taskScheduler = new ScheduledTasks();
                task = taskScheduler.OpenTask(CScheduledTaskMaster.GetJobName());
            }
            catch (System.ArgumentException)//PathName not exists
            {
            }
            return task;
        }


        /// <summary>
        /// Deletes a schedule task.
        /// </summary>
        public static void DeleteTask()
        {
            // All exceptions are swallowed, so a missing task or an unset job name is a silent
            // no-op.
            ScheduledTasks taskScheduler = null;
            Task task = null;
            try
            {
                taskScheduler = new ScheduledTasks();
                task = taskScheduler.OpenTask(CScheduledTaskMaster.GetJobName());
                task.Delete();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Determines whether job disabled in the scheduler
        /// </summary>
        /// <returns>True whether job disabled.</returns>
        public static bool Disabled
        {
            get
            {
                // Never creates the task; a missing task counts as not disabled.
                ScheduledTasks scheduledTasks = null;
                Task task = null;
                try
                {
                    scheduledTasks = new ScheduledTasks();
                    task = scheduledTasks.OpenTask(CScheduledTaskMaster.GetJobName());
                    if (task != null && (task.Status == TaskStatus.Disabled))
                        return true;
                }
                catch (System.ArgumentException)//PathName not exists
                {
                }
                return false;
            }
        }


        /// <summary>
        /// Returns Job name which is used to store schedule settings in the system.
        /// </summary>
        /// <returns>
        ///     <see cref="System.String"/>
        /// </returns>
        public static string GetJobName()
        {
            // A null name from SetJobName makes this throw NullReferenceException instead.
            if (jobName.Length == 0)
                throw new Exception("Job name is not setted");
            return jobName;
        }

        /// <summary>
        /// Sets Job name which is used to store schedule settings in the system.
        /// </summary>
        /// <param name="jobName">string</param>
        public static void SetJobName(string jobName)
        {
            CScheduledTaskMaster.jobName = jobName;
        }
    }//CScheduledTaskMaster
}//PrivaLio.TaskScheduler
