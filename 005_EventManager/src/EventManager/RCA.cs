using System;
using RepositoryLib;

namespace EventManager.RCA
{
    /// <summary>Name endings of the small dump files and their cause-analysis files.</summary>
    public static class SmallDumps
    {
        public const string RCSD_4_smdp_gz = ".rcsd.4.smdp.gz";
        public const string RCA_4_smdp_gz = ".rca.4.smdp.gz";
    }

    /// <summary>
    /// A small dump file named as a repository file ("computer_log_firstRecord_firstTime_lastRecord_lastTime")
    /// followed by its ending; files sort by first record, then first time.
    /// </summary>
    public class AdevtFile : IComparable<AdevtFile>
    {
        public string ComputerName = string.Empty;
        public string EventLogName = string.Empty;
        public uint StartRecordNumber;
        public DateTime StartDateTime;
        public uint EndRecordNumber;
        public DateTime EndDateTime;

        public AdevtFile()
        {
        }

        /// <summary>Reads the parts of the name; throws FormatException for another layout.</summary>
        public AdevtFile(string name)
        {
            Repository.ParseEventFileName(name, out ComputerName, out EventLogName,
                out StartRecordNumber, out StartDateTime, out EndRecordNumber, out EndDateTime);
        }

        public int CompareTo(AdevtFile other)
        {
            int result = StartRecordNumber.CompareTo(other.StartRecordNumber);
            return result != 0 ? result : StartDateTime.CompareTo(other.StartDateTime);
        }

        public static string CreateNewFileName(string log, uint startRecord, DateTime startTime, uint endRecord, DateTime endTime)
        {
            return Repository.CreateEventFileNameBase(log, startRecord, startTime, endRecord, endTime) + SmallDumps.RCSD_4_smdp_gz;
        }

    }

    /// <summary>The cause-analysis file that goes with a small dump file: the same name, another ending.</summary>
    public class DescriptionFile : AdevtFile
    {
        public DescriptionFile(string name) : base(name)
        {
        }

        public static new string CreateNewFileName(string log, uint startRecord, DateTime startTime, uint endRecord, DateTime endTime)
        {
            return Repository.CreateEventFileNameBase(log, startRecord, startTime, endRecord, endTime) + SmallDumps.RCA_4_smdp_gz;
        }
    }
}
