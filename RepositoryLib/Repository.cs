using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RepositoryLib
{
    /// <summary>
    /// The event repository: one folder per computer under the repository path, holding one
    /// gzip file of event records per collected piece of a log. A file is named
    /// "computer_log_firstRecord_firstTime_lastRecord_lastTime.gz": blanks in the log name
    /// are written as BlankSubstitute, the times are UTC as yyyyMMddHHmmss, and the file holds
    /// the records after firstRecord up to lastRecord. In the compact form the collector
    /// writes, one code with no '_' stands for "computer_log".
    /// </summary>
    public static class Repository
    {
        public const string _repositoryExt = "gz";
        public const string LogExtension = "." + _repositoryExt;
        public const string Blank = " ";
        public const string BlankSubstitute = "_";
        public const string UnknownUserName = "Unknown";

        private const string TimeFormat = "yyyyMMddHHmmss";
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Seconds since 1970-01-01 UTC (an event log DWORD time) as a UTC time.</summary>
        public static DateTime DWORDToTime(uint time)
        {
            return Epoch.AddSeconds(time);
        }

        /// <summary>A time as seconds since 1970-01-01 UTC; an unspecified kind counts as local.</summary>
        public static uint TimeToDWORD(DateTime time)
        {
            return (uint)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        /// <summary>True when date lies within from and to, both ends included.</summary>
        public static bool IsDateBetween(DateTime date, DateTime from, DateTime to)
        {
            return from <= date && date <= to;
        }

        /// <summary>
        /// Reads computer, log (blanks restored), record numbers and UTC times from a repository
        /// file name or path. Throws FormatException for a name not in that layout.
        /// </summary>
        public static void ParseEventFileName(string fileName, out string computer, out string eventLog,
            out uint firstRecord, out DateTime firstTime, out uint lastRecord, out DateTime lastTime)
        {
            string prefix = ParseRange(fileName, out firstRecord, out firstTime, out lastRecord, out lastTime);
            int split = prefix.IndexOf('_');
            if (split <= 0 || split == prefix.Length - 1)
                throw new FormatException("Not a repository file name: " + fileName);
            computer = prefix.Substring(0, split);
            eventLog = prefix.Substring(split + 1).Replace(BlankSubstitute, Blank);
        }

        /// <summary>
        /// A repository file name less its extension: the prefix ("computer_log", blanks already
        /// substituted, or a log's code), then the records and UTC times.
        /// </summary>
        public static string CreateEventFileNameBase(string prefix, uint firstRecord, DateTime firstTime,
            uint lastRecord, DateTime lastTime)
        {
            return string.Join("_", new string[] { prefix, firstRecord.ToString(CultureInfo.InvariantCulture),
                firstTime.ToUniversalTime().ToString(TimeFormat, CultureInfo.InvariantCulture),
                lastRecord.ToString(CultureInfo.InvariantCulture),
                lastTime.ToUniversalTime().ToString(TimeFormat, CultureInfo.InvariantCulture) });
        }

        /// <summary>The computer part of a repository file name: what stands before its first '_'.</summary>
        public static string GetComputerNameFromLogName(string fileName)
        {
            string name = Path.GetFileName(fileName);
            int split = name.IndexOf('_');
            return split > 0 ? name.Substring(0, split) : string.Empty;
        }

        /// <summary>The computers of a repository: the names of its subfolders.</summary>
        public static List<string> GetComputers(string repositoryPath)
        {
            List<string> computers = new List<string>();
            if (Directory.Exists(repositoryPath))
                foreach (string dir in Directory.GetDirectories(repositoryPath))
                    computers.Add(Path.GetFileName(dir));
            computers.Sort(StringComparer.OrdinalIgnoreCase);
            return computers;
        }

        /// <summary>Full paths of the repository files in one computer's folder.</summary>
        public static List<string> GetEventLogNames(string computerPath)
        {
            List<string> files = new List<string>();
            if (Directory.Exists(computerPath))
                files.AddRange(Directory.GetFiles(computerPath, "*" + LogExtension, SearchOption.TopDirectoryOnly));
            files.Sort(StringComparer.OrdinalIgnoreCase);
            return files;
        }

        /// <summary>
        /// Finds the highest last record stored for computer and log among files (or, with
        /// scanFolder, the files of path); log names match with blanks left out. When one is
        /// found, lastRecordNumber gets it and eventLogSize the number of records stored for the
        /// log; otherwise both are left as they are.
        /// </summary>
        public static void GetLastStoredEvent(string path, string computer, string eventLog,
            ref uint lastRecordNumber, ref uint eventLogSize, bool scanFolder, List<string> files)
        {
            if (scanFolder || files == null)
                files = GetEventLogNames(path);
            string wanted = eventLog.Replace(Blank, string.Empty);
            bool found = false;
            uint last = 0, count = 0;
            foreach (string file in files)
            {
                string fileComputer, fileLog;
                uint first, end;
                DateTime t1, t2;
                try
                {
                    ParseEventFileName(file, out fileComputer, out fileLog, out first, out t1, out end, out t2);
                }
                catch (FormatException)
                {
                    continue;
                }
                if (!string.Equals(fileComputer, computer, StringComparison.OrdinalIgnoreCase)
                    || !string.Equals(fileLog.Replace(Blank, string.Empty), wanted, StringComparison.OrdinalIgnoreCase))
                    continue;
                found = true;
                last = Math.Max(last, end);
                count += end - first;
            }
            if (found)
            {
                lastRecordNumber = last;
                eventLogSize = count;
            }
        }

        /// <summary>
        /// Deletes the repository files of one computer's folder whose last time is before
        /// olderThan (with deleteDescriptions, their ".description" files too) and returns the
        /// logs left: each file's log name, or the code of a compact name. Files whose names
        /// are not in the layout are left alone.
        /// </summary>
        public static List<string> ManageOldEvents(string computerPath, DateTime olderThan, bool deleteDescriptions)
        {
            List<string> remaining = new List<string>();
            DateTime limit = olderThan.ToUniversalTime();
            foreach (string file in GetEventLogNames(computerPath))
            {
                string prefix;
                uint first, last;
                DateTime firstTime, lastTime;
                try
                {
                    prefix = ParseRange(file, out first, out firstTime, out last, out lastTime);
                }
                catch (FormatException)
                {
                    continue;
                }
                if (lastTime < limit)
                {
                    File.Delete(file);
                    if (deleteDescriptions)
                        File.Delete(Path.ChangeExtension(file, null) + FileNameParser.FileMask);
                    continue;
                }
                int split = prefix.IndexOf('_');
                string log = split > 0 ? prefix.Substring(split + 1).Replace(BlankSubstitute, Blank) : prefix;
                if (!remaining.Contains(log))
                    remaining.Add(log);
            }
            return remaining;
        }

        /// <summary>
        /// Splits "prefix_firstRecord_firstTime_lastRecord_lastTime.gz" and returns the prefix. The name
        /// ends at the first '.' after its last '_', so ".adevt.db.adevt" or ".rcsd.4.smdp.gz" may follow.
        /// </summary>
        private static string ParseRange(string fileName, out uint firstRecord, out DateTime firstTime,
            out uint lastRecord, out DateTime lastTime)
        {
            string name = Path.GetFileName(fileName);
            int end = name.IndexOf('.', name.LastIndexOf('_') + 1);
            if (end >= 0)
                name = name.Substring(0, end);
            string[] parts = name.Split('_');
            int n = parts.Length;
            firstRecord = lastRecord = 0;
            firstTime = lastTime = DateTime.MinValue;
            if (n < 5
                || !uint.TryParse(parts[n - 4], NumberStyles.None, CultureInfo.InvariantCulture, out firstRecord)
                || !TryParseTime(parts[n - 3], out firstTime)
                || !uint.TryParse(parts[n - 2], NumberStyles.None, CultureInfo.InvariantCulture, out lastRecord)
                || !TryParseTime(parts[n - 1], out lastTime))
                throw new FormatException("Not a repository file name: " + fileName);
            return string.Join("_", parts, 0, n - 4);
        }

        private static bool TryParseTime(string text, out DateTime time)
        {
            return DateTime.TryParseExact(text, TimeFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time);
        }
    }

    /// <summary>Names of the files kept beside a repository file.</summary>
    public static class FileNameParser
    {
        /// <summary>What follows a repository file's name, less its extension, in its description file's name.</summary>
        public const string FileMask = ".description";
    }
}
