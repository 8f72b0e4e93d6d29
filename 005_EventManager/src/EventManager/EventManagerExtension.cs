namespace EventLogFileExt
{
    /// <summary>File extensions of the event manager's own files.</summary>
    internal static class EventManagerExtension
    {
        /// <summary>The extension of a packed file while it is being written.</summary>
        public const string ZIP_EXT = ".zip";
    }
}
