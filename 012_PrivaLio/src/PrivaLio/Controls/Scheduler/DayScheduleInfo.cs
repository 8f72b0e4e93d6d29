/*
 * Schedule that runs every Day days counted from the start time: NextRun finds the first slot not
 * before the current time, and RunLosted checks whether the slot before it was skipped.
 */
using System;

namespace PrivaLio.Controls.Scheduler
{
	public class DayScheduleInfo : ScheduleDateBase
	{
		private int _days;
		public int Day
		{
			get
			{
				return _days;
			}
			set
			{
				_days = value;
			}
		}

		public override DateTime  NextRun(DateTime lastRunTime, DateTime startTime, DateTime currentTime)
		{
			TimeSpan diff = currentTime - startTime;
			// Whole elapsed days are rounded up to a multiple of the period: start Jan 1 10:00,
			// now Jan 8 09:00, period 3 gives 6 days, so Jan 7 10:00, which is still earlier and
			// becomes Jan 10 10:00.
			DateTime nextRun = startTime.AddDays( Math.Ceiling( (double)diff.Days / _days ) * _days );
			if( nextRun < currentTime  )
				nextRun = nextRun.AddDays( _days );
			return nextRun;
		}

		public override bool RunLosted(DateTime lastRunTime, DateTime startTime, DateTime currentTime)
		{
			// The previous slot is one period before the next; a last run older than that slot
			// means it was missed.
			DateTime ThisDate = NextRun(lastRunTime, startTime, currentTime).AddDays( -_days );
			return lastRunTime < ThisDate;
		}
		public override string ToString()
		{
			return string.Format( AppResources.DayScheduler, _days );
		}
	}
}
