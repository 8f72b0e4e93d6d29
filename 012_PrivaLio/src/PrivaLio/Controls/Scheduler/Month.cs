namespace PrivaLio.Controls.Scheduler
{
    /// <summary>
    /// Months by their number in the year, so (int)Month.March is 3 and "3" parses to March;
    /// Default stands for no month.
    /// </summary>
    public enum Month
    {
        Default = 0,
        January,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
