/*
 * Schedule that runs on a fixed day of the month, only in months flagged true, at the clock time
 * of startTime. NextRun and RunLosted both walk forward month by month from the month of the last
 * run, skipping months that are unflagged or shorter than the chosen day. The month step used
 * throughout turns 12 into 1 and adds a year, and adds one to any other month. ToString and
 * ValidateMonths read the same flag map.
 */
using System;
using PrivaLio.Collection;

namespace PrivaLio.Controls.Scheduler
{
	public class MonthScheduleInfo : ScheduleDateBase
	{
		private int _day = 0;
		private SerializableDictionary<Month, bool> _months = new SerializableDictionary<Month,bool>(); 
		public MonthScheduleInfo()
		{
		}
		public int DayOfMonth
		{
			get
			{
				return _day;
			}
			set
			{
				_day = value;
			}
		}
		public SerializableDictionary<Month, bool> Months
		{
			get
			{
				return _months;
			}
			set
			{
				// Merges into the existing map: keys in value add or overwrite, and keys missing
				// from value keep their old flag.
				foreach( System.Collections.Generic.KeyValuePair<Month, bool> el in value )
				{
					if( !_months.ContainsKey( el.Key ) )
					{
						_months.Add( el.Key, el.Value );
					}
					else
					{
						_months[el.Key] = el.Value;
					}
				}
			}
		}
		public override DateTime  NextRun(DateTime lastRunTime, DateTime startTime, DateTime currentTime)
		{
			int year = lastRunTime.Year;
			int month = lastRunTime.Month;
			DateTime next = lastRunTime;
            // A day above 31 can never fit any month, so it fails before the month walk starts.
            if (_day > 31)
            {
                throw new ArgumentOutOfRangeException(String.Format(AppResources.DaysInMonth, _day.ToString()));
            }
            // Flags are looked up under the Month whose numeric value equals the month number,
            // since the number's text is parsed into the enum.
            while (!_months[(Month)Enum.Parse(typeof(Month), month.ToString())] || DateInfoConverter.DaysInMonth(year, month) < _day)
            {
                year += month / 12;
				// For month 12 the year grows by one and the month becomes 13/13 + 13%13 = 1; for
				// month 5 it becomes 0 + 6 = 6.
				month = (month + 1) / 13 + (month + 1 ) % 13;
			}
            // The first usable month can still lie before currentTime; the loop below moves on
            // until the candidate is not earlier.
            next = new DateTime(year, month, _day, startTime.Hour, startTime.Minute,
                                            startTime.Second);
            while (next < currentTime)
            {
                year += month / 12;
                month = (month + 1) / 13 + (month + 1) % 13;
                while (!_months[(Month)Enum.Parse(typeof(Month), month.ToString())] || DateInfoConverter.DaysInMonth(year, month) < _day)
                {
                    year += month / 12;
                    month = (month + 1) / 13 + (month + 1) % 13;
                }
                next = new DateTime(year, month, _day, startTime.Hour,
                                              startTime.Minute, startTime.Second);
			}
			return next;
		}

		public override bool RunLosted(DateTime lastRunTime, DateTime startTime, DateTime currentTime)
		{
			bool result = false;
			int year = lastRunTime.Year;
			int month = lastRunTime.Month;
            if (_day > 31)
            {
                throw new ArgumentOutOfRangeException(String.Format(AppResources.DaysInMonth, _day.ToString()));
            }
            DateTime dt = DateTime.Now;
			// The walk stops at the first usable month whose date is not before currentTime; a
			// usable date passed on the way that is after the last run counts as a missed run.
			while( !_months[(Month)Enum.Parse( typeof(Month), month.ToString() )] ||
                   (DateInfoConverter.DaysInMonth( year, month ) < _day) ||
                                new DateTime( year, month, _day, startTime.Hour,
                                              startTime.Minute, startTime.Second ) < currentTime)
			{
                if (_months[(Month)Enum.Parse(typeof(Month), month.ToString())] && DateInfoConverter.DaysInMonth(year, month) >= _day)
                {
                    dt = new DateTime(year, month, _day, startTime.Hour,
                                      startTime.Minute, startTime.Second);
                    // Both comparisons are strict, so a date equal to lastRunTime is the last run
                    // itself and is not missed.
                    if (dt < currentTime && dt > lastRunTime)
                    {
                        result = true;
                        return result;
                    }
                }
				year += month / 12;
				month = (month + 1) / 13 + (month + 1 ) % 13;
			}
			return result;
		}
		public override string ToString()
		{
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            foreach (System.Collections.Generic.KeyValuePair<Month, bool> kvp in _months)
            {
                if (kvp.Key != Month.Default && kvp.Value)
                {
                    // Shows each flagged month as the first three letters of its enum name,
                    // leaving out Default.
                    names.Add(kvp.Key.ToString().Substring(0, 3));
                }
            }
            return String.Format( AppResources.EveryMonth, _day, string.Join( AppResources.MonthsDeviderString, names.ToArray() ) );
        }
		public override bool IsValidSchedule
		{
			get
			{
				return ValidateMonths(_day, Months);
			}
        }
        public static bool ValidateMonths(int day, SerializableDictionary<Month,bool> months)
        {
            bool res = false;
            foreach (System.Collections.Generic.KeyValuePair<Month, bool> kvp in months )
			{
				if( kvp.Key != Month.Default && kvp.Value )
				{
					// February is measured in the current year, so day 29 with only February
					// flagged is valid only in a leap year.
					int days = DateInfoConverter.DaysInMonth( DateTime.Now.Year, (int)kvp.Key );
					// Valid when at least one flagged month is long enough; an empty map or one
					// with nothing flagged gives false.
					res |= days >= day;
				}
			}
			return res;
        }
    }
}
