namespace PrivaLio.Controls.Scheduler
{
    /// <summary>
    /// How many month boxes are ticked. MonthsForm and MonthlyGroupBoxUserControl name the same
    /// three states differently.
    /// </summary>
    public enum MonthSelection
    {
        None,
        SelectedDays,
        All,
        NoChecked = None,
        Inderminate = SelectedDays,
        AllChecked = All
    }
}
