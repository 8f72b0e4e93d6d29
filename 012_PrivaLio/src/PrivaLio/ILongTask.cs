namespace PrivaLio
{
    /// <summary>
    /// Work that ProgressBarF.Do runs on a worker thread while its window is shown. RunTask does the
    /// work and ends it with ProgressBarF.Complete; CancelTask is called when the user presses Cancel.
    /// </summary>
    public interface ILongTask
    {
        void RunTask();
        void CancelTask();
    }
}
