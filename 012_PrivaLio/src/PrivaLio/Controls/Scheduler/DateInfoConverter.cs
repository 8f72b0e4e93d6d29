/*
 * Static calendar helpers for the scheduler: joining a date with a clock time, counting week
 * starts in a month, month lengths, and distances between two times or two weekdays. Each public
 * distance method picks a forward or backward private helper by the search direction.
 */
using System;

namespace PrivaLio.Controls.Scheduler
{
	public class DateInfoConverter
	{
        public static DateTime UniteDateTime( DateTime date, DateTime time )
        {
            // Keeps the calendar day of date and the clock part of time; the rest of each is
            // dropped.
            return date.Date.Add( time.TimeOfDay );
        }

        public static int WeeksInMonth( int year, int month, DayOfWeek wkstart)
        {
            DateTime temp = new DateTime(year, month, 1);
            int dow = (int)temp.DayOfWeek;
            int start = (int)wkstart;
            // Days from the 1st until the first day on wkstart; a month starting Wednesday (3)
            // with Monday (1) as week start gives (1+7-3)%7 = 5.
            int days = (start + 7 - dow)%7;
            double weeks = (System.DateTime.DaysInMonth(year, month) - days) / 7.0;
            // Counts the days of the month that fall on wkstart: a 31-day month with 5 gives
            // (31-5)/7 = 3.71, rounded up to 4 (the 6th, 13th, 20th and 27th).
            return (int)Math.Ceiling(weeks);
        }

        public static int DaysInMonth( int year, int month )
        {
            // Uses the Gregorian calendar, matching the year and month values callers pass,
            // whatever the user's regional settings.
            return System.DateTime.DaysInMonth(year, month);
        }

        /// <summary>
        /// Both time helpers return the absolute difference, so the direction does not change the
        /// result.
        /// </summary>
        public static TimeSpan TimeDistance( DateTime day1, DateTime day2, SearchDirection direction )
        {
            TimeSpan result = new TimeSpan();
            if( direction == SearchDirection.Forward )
            {
                result = _timeDistForward( day1, day2 );
            }
            else
            {
                result = _timeDistBackward( day1, day2 );
            }
            return result;
        }
		public static int DayDistance( DayOfWeek day1, DayOfWeek day2, SearchDirection direction )
		{
			int result = 0;
			if( direction == SearchDirection.Forward )
			{
				result = _dayDistForward( day1, day2 );
			}
			else
			{
				result = _dayDistBackward( day1, day2 );
			}
			return result;
		}
		private static int _dayDistBackward( DayOfWeek day1, DayOfWeek day2 )
		{
			int result = 0;
			// Same weekday gives 7, so the result is 1..7; day1 Monday (1) and day2 Friday (5)
			// give 7+1-5 = 3.
			if( day2 < day1 )
			{
				result = (int)day1 - (int)day2;
			}
			else
			{
				result = 7 + (int)day1 - (int)day2;
			}
			return result;
		}
		private static TimeSpan _timeDistBackward( DateTime day1, DateTime day2 )
		{
			TimeSpan result = new TimeSpan();
			if( day2 < day1 )
			{
				result = day1 - day2;
			}
			else
			{
				result = day2 - day1;
			}
			return result;
		}
        private static TimeSpan _timeDistForward(DateTime day1, DateTime day2)
        {
            TimeSpan result = new TimeSpan();
            if (day2 <= day1)
            {
                result = day1 - day2;
            }
            else
            {
                result = day2 - day1;
            }
            return result;
        }
		private static int _dayDistForward( DayOfWeek day1, DayOfWeek day2 )
		{
			int result = 0;
			// Same weekday counts as a full week, so the result is 1..7; Friday (5) to Monday (1)
			// gives 7-5+1 = 3.
			if( day2 <= day1 )
			{
				result = 7 - (int)day1 + (int)day2;
			}
			else
			{
				result = (int)day2 - (int)day1;
			}
			return result;
        }
	}
}
