using System;

namespace PrivaLio
{
    /// <summary>
    /// Completion of a feature installation; Error is null when it succeeded.
    /// </summary>
    public class InstallationCompletedEventArgs : EventArgs
    {
        private readonly Exception error;

        public InstallationCompletedEventArgs(Exception error)
        {
            this.error = error;
        }

        public Exception Error
        {
            get { return this.error; }
        }
    }
}
