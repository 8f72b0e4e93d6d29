using System;

namespace PrivaLio.SharedMemory
{
    /// <summary>
    /// Progress of a report run in another process, as SharedMemoryReportGenerator reports it.
    /// </summary>
    public class PercentCompletedEventArgs : EventArgs
    {
        public PercentCompletedEventArgs(string status)
        {
            Status = status;
        }

        public string Status { get; private set; }
    }
}
