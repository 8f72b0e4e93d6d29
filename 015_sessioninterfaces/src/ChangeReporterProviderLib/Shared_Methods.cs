using System;
using System.Collections.Generic;
using PrivaLio;
using PrivaLio.TaskScheduler;
using sessioninterfaces;

namespace EllaVan.ChangeReporterProviderLib
{
    /// <summary>
    /// What the providers' programs share about their scheduled tasks.
    /// </summary>
    public static class Shared_Methods
    {
        /// <summary>The managed object (computer collection) a provider's profile has by default.</summary>
        public const string DefaultCompCollectionName = "Default";

        /// <summary>
        /// The scheduled task of a managed object: the task named "&lt;encoded name&gt;_..." (the long form
        /// GetShedTaskRealName reads back), or the name itself where there is none.
        /// </summary>
        public static string GetLongTaskName(string managedObject)
        {
            string prefix = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(managedObject) + "_";
            foreach (string task in new ScheduledTasks().GetTaskNames())
                if (task.StartsWith(prefix))
                    return task;
            return managedObject;
        }

        public static bool GetShedTaskRealName(bool isInteractive, IScheduleTasksNames names, string profile, ref string realName, out List<string> taskNames, bool isCommercial)
        {
            return GetShedTaskRealName(isInteractive, names, profile, ref realName, out taskNames, isCommercial, null);
        }

        /// <summary>
        /// Finds the provider's scheduled tasks: those named "&lt;managed object&gt;" + LongTaskNameSuffix,
        /// or holding the provider's middle part, or named as its old single task. taskNames gets
        /// their managed objects (the task name where it has no suffix); realName the task of the
        /// profile, or with no profile the only task, or among several the one whose parameters are
        /// this process's arguments (the task that started it). False when a run without a window
        /// finds no task to run. The edition and licence are not weighed here.
        /// </summary>
        public static bool GetShedTaskRealName(bool isInteractive, IScheduleTasksNames names, string profile, ref string realName, out List<string> taskNames, bool isCommercial, LicenseHelper licenseInfo)
        {
            taskNames = new List<string>();
            var found = new List<string>();
            var scheduled = new ScheduledTasks();
            foreach (string task in scheduled.GetTaskNames())
            {
                if (!task.Contains(names.MiddlePart) && task != names.OldTaskName)
                    continue;
                found.Add(task);
                taskNames.Add(task.EndsWith(names.LongTaskNameSuffix)
                    ? sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(task.Substring(0, task.Length - names.LongTaskNameSuffix.Length))
                    : task);
            }
            if (string.IsNullOrEmpty(profile))
            {
                if (found.Count == 1)
                    realName = found[0];
                else
                {
                    string[] args = Environment.GetCommandLineArgs();
                    foreach (string task in found)
                        if (scheduled.OpenTask(task).Parameters == string.Join(" ", args, 1, args.Length - 1))
                            realName = task;
                }
            }
            else
            {
                int i = taskNames.IndexOf(profile);
                if (i >= 0)
                    realName = found[i];
            }
            return isInteractive || !string.IsNullOrEmpty(realName);
        }
    }
}
