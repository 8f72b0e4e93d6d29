using System;
using System.Collections.Generic;
using sessioninterfaces;

namespace ELMLib
{
    public static class funcs
    {
        /// <summary>
        /// Name offered for an exported report: computer, log and the two dates.
        /// </summary>
        public static string EvtFileName(string computer, string eventLog, DateTime from, DateTime to)
        {
            return string.Format("{0}_{1}_{2:yyyyMMdd}-{3:yyyyMMdd}", computer, eventLog, from, to);
        }

        public static bool IsFlag(uint flags, uint flag)
        {
            return (flags & flag) == flag;
        }

        /// <summary>
        /// Licensed items are computers: one named in several profiles counts once.
        /// </summary>
        public static int GetLicensedItemsCount(List<LicensedItem> items)
        {
            Dictionary<string, bool> names = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            foreach (LicensedItem item in items)
                names[item.Name ?? string.Empty] = true;
            return names.Count;
        }
    }

    public static class ELM_reporting
    {
        /// <summary>
        /// Set while a report is written unattended, with no window to show.
        /// </summary>
        public static bool Quiet_mode_Reporting;
    }

    /// <summary>
    /// How the event manager's scheduled tasks are named.
    /// </summary>
    public class SheduleTaskNames : IScheduleTasksNames
    {
        public string MiddlePart
        {
            get { return "Event Log Manager"; }
        }

        public string OldTaskName
        {
            get { return "Event Log Manager"; }
        }

        public string LongTaskNameSuffix
        {
            get { return "_" + MiddlePart + "_Task"; }
        }

        public ProviderParameterStyle providerParameterStyle
        {
            get { return ProviderParameterStyle.WindowsAccount; }
        }

        public eSessionProvider providerEnum
        {
            get { return eSessionProvider.EventLogManager; }
        }
    }
}
