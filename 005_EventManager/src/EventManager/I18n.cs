namespace EventManager
{
    /// <summary>Texts of the repacking trace (SmallDumpsArchiver).</summary>
    internal static class I18n
    {
        internal static class In
        {
            /// <summary>{0}: log, {1}: server.</summary>
            public const string TheRepackingOfTheLogBeganMessage = "The repacking of the log {0} of {1} began.";
            /// <summary>{0}: server, {1}: log, {2}: records, {3}: files.</summary>
            public const string TheRepackingOfTheLogSucceededMessage = "The repacking of the log {1} of {0} succeeded: {2} records from {3} files.";
        }
    }
}
