namespace EventManager
{
    /// <summary>
    /// Texts the event manager shows and mails.
    /// </summary>
    internal static class Messages
    {
        internal static string ImportTitle()
        {
            return "Importing events to the database";
        }

        /// <summary>{0}: the file's number, {1}: the number of files.</summary>
        internal static string FileNumberFormat()
        {
            return "File {0} of {1}";
        }

        internal static string OpeningFile()
        {
            return "Opening file...";
        }

        internal static string ReadingRecords()
        {
            return "Reading records...";
        }

        internal static string WritingRecords()
        {
            return "Writing records...";
        }
    }
}
