/*
 * Describes a weekly schedule as a map from weekday to an enabled flag and works out run times
 * from that map. NextRun searches forward from currentTime for the nearest enabled day. RunLosted
 * searches backward and reports whether that past occurrence came after the last run. Both share
 * FindNextNearestWeeklyDate, which relies on DateInfoConverter for the date arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivaLio.Collection;

namespace PrivaLio.Controls.Scheduler
{
    public class WeekScheduleInfo : ScheduleDateBase
    {
        #region Private Members

        /// <summary>
        /// Starts empty. FindNextNearestWeeklyDate indexes it by the current weekday, so it needs
        /// an entry for that day before a run time is asked for.
        /// </summary>
        private SerializableDictionary<DayOfWeek, bool> _days = new SerializableDictionary<DayOfWeek, bool>();

        #endregion

        #region Constructor

        public WeekScheduleInfo()
            : base()
        {
        }

        #endregion

        #region Public Properties

        public SerializableDictionary<DayOfWeek, bool> Days
        {
            get
            {
                return _days;
            }
            set
            {
                // Merges rather than replaces: incoming entries overwrite matching days, and days
                // missing from value keep their old flag.
                foreach ( KeyValuePair<DayOfWeek, bool> item in value )
                {
                    _days[item.Key] = item.Value;
                }
            }
        }

        #endregion

        #region Base Class Overrides

        public override DateTime NextRun( DateTime lastRunTime, DateTime startTime, DateTime currentTime )
        {
            // lastRunTime is not used here; only the forward search decides the next run.
            return FindNextNearestWeeklyDate( currentTime, startTime, this.Days, SearchDirection.Forward );
        }

        public override bool RunLosted( DateTime lastRunTime, DateTime startTime, DateTime currentTime )
        {
            // True when the latest scheduled occurrence before currentTime is later than
            // lastRunTime, that is, a run was due after the last one.
            return FindNextNearestWeeklyDate( currentTime, startTime, this._days, SearchDirection.Backward ) > lastRunTime;
        }

        public override string ToString()
        {
            List<string> selectedDays = new List<string>();
            foreach ( KeyValuePair<DayOfWeek, bool> item in _days )
            {
                if ( item.Value )
                {
                    // Keeps the first three letters of the enum name. For example, Monday and
                    // Friday enabled give "Weekly, Mon, Fri", listed in the dictionary's
                    // enumeration order.
                    selectedDays.Add( item.Key.ToString().Substring( 0, 3 ) );
                }
            }
            return String.Format( "Weekly, {0}", String.Join( ", ", selectedDays.ToArray() ) );
        }

        #endregion

        #region Private Methods

        private DateTime FindNextNearestWeeklyDate( DateTime currentTime, DateTime startTime, Dictionary<DayOfWeek, bool> days, SearchDirection direction )
        {
            DateTime res = DateInfoConverter.UniteDateTime( currentTime, startTime );
            // If today is enabled and today's candidate lies strictly ahead of currentTime
            // (forward) or strictly behind it (backward), that candidate is the answer. An exact
            // match with currentTime falls through to the search.
            if ( days[currentTime.DayOfWeek] )
            {
                if ( direction == SearchDirection.Forward && res > currentTime ||
                    direction == SearchDirection.Backward && res < currentTime )
                {
                    return res;
                }
            }
            // Starts at the largest span. A day replaces the current best only when it is strictly
            // nearer, so ties keep the earlier entry.
            TimeSpan nearest = new TimeSpan( Int64.MaxValue );
            int nearOffset = 0;
            foreach ( KeyValuePair<DayOfWeek, bool> item in this.Days )
            {
                if ( item.Value )
                {
                    int dayOffset = DateInfoConverter.DayDistance( currentTime.DayOfWeek, item.Key, direction );
                    DateTime temp = res.AddDays( direction == SearchDirection.Forward ? dayOffset : -dayOffset );
                    TimeSpan timeOffset = DateInfoConverter.TimeDistance( currentTime, temp, direction );
                    if ( timeOffset < nearest )
                    {
                        nearOffset = dayOffset;
                        nearest = timeOffset;
                    }
                }
            }
            // With no day enabled, nearOffset stays 0 and the unshifted candidate is returned.
            res = res.AddDays( direction == SearchDirection.Forward ? nearOffset : -nearOffset );
            return res;
        }

        private int DayWeekNumber( DayOfWeek value )
        {
            return ( int )value + ( value == 0 ? 1 : 0 ) * 7;
        }

        #endregion

        #region Public Properties and Methods

        public override bool IsValidSchedule
        {
            get
            {
                return ValidateDays( Days );
            }
        }

        public static bool ValidateDays( SerializableDictionary<DayOfWeek, bool> days )
        {
            bool res = false;
            foreach ( KeyValuePair<DayOfWeek, bool> item in days )
            {
                // ORs the flags together: any true flag gives true, and an empty dictionary gives
                // false.
                res |= item.Value;
            }

            return res;
        }

        #endregion
    }
}
