using System;
using System.Xml.Serialization;

namespace PrivaLio.Controls.Scheduler
{
    /// <summary>
    /// XmlInclude lets an XmlSerializer built for this base type write and read the three listed
    /// subclasses. A new subclass must be added here, or serialization fails.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DayScheduleInfo))]
    [XmlInclude(typeof(WeekScheduleInfo))]
    [XmlInclude(typeof(MonthScheduleInfo))]
    public abstract class ScheduleDateBase
    {
        /// <summary>
        /// Узнать следующее время запуска события
        /// </summary>
        /// <param name="lastRunTime">Последнее время запуска события</param>
        /// <param name="startTime">Стартовое время события</param>
        /// <param name="currentTime">Текущее время</param>
        public abstract DateTime NextRun(DateTime lastRunTime, DateTime startTime, DateTime currentTime);

        /// <summary>
        /// Определить пропущено ли было время запуска события
        /// </summary>
        /// <param name="lastRunTime">Последнее время запуска события</param>
        /// <param name="startTime">Стартовое время события</param>
        /// <param name="currentTime">Текущее время</param>
        public abstract bool RunLosted(DateTime lastRunTime, DateTime startTime, DateTime currentTime);

        /// <summary>
        /// Возвращает значение, указывающее является ли такое событие допустимым.
        /// </summary>
        public virtual bool IsValidSchedule
        {
            // Schedules are valid by default. Subclasses override this to reject settings.
            get { return true; }
        }
    }
}
