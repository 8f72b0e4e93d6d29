using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace RepositoryLib
{
    /// <summary>
    /// One event of a repository file, with the fields of a classic event log record. Times are
    /// DWORD times (see Repository.DWORDToTime).
    /// </summary>
    public class EventLogRecord
    {
        public int RecordNumber;
        public uint TimeGenereted;
        public uint TimeWritten;
        public uint EventID;
        public uint EventType;
        public ushort EventCategory;
        public string EventSource = string.Empty;
        public string Computer = string.Empty;
        public string Sid = string.Empty;
        public string UserName = string.Empty;
        public string UserDomain = string.Empty;
        public List<string> Strings = new List<string>();
        public string FullDescription = string.Empty;
        /// <summary>TimeGenereted as a UTC time.</summary>
        public DateTime evtDate;

        /// <summary>Fills FullDescription from a message text whose %1, %2... stand for the insertion strings.</summary>
        public void CreateFullDescription(string message)
        {
            FullDescription = Regex.Replace(message ?? string.Empty, @"%(\d+)", delegate(Match m)
            {
                int i = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                return i >= 1 && i <= Strings.Count ? Strings[i - 1] : m.Value;
            });
        }
    }

    /// <summary>
    /// An event as the collector stores it: one line of a repository file, each field an element
    /// such as "&lt;EventID&gt;4624&lt;/EventID&gt;", text XML-escaped, numbers in decimal, one
    /// "&lt;String&gt;" element per insertion string in order. A field's value is the text after
    /// its opening tag, so a closing tag is not checked.
    /// </summary>
    public class NewEventLogRecord : EventLogRecord
    {
        [Flags]
        public enum EventTypeList
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            SuccessAudit = 8,
            FailureAudit = 16,
            Critical = 32,
            Unknown = 64
        }

        public int Level;
        public string Keywords = string.Empty;
        public ulong HKeywords;
        public int OpCode;
        public string ActivityID = string.Empty;
        public string RelatedActivityID = string.Empty;
        public int Qualifiers;
        public int VersionID;
        public uint OSType;
        public uint VersionMajor;
        public uint VersionMinor;
        public string Domain = string.Empty;
        public string LongCompName = string.Empty;

        private static readonly Regex Field = new Regex(@"<(\w+)>([^<]*)", RegexOptions.Compiled);

        /// <summary>Reads one line; throws FormatException for a line with no field or a bad number.</summary>
        public static NewEventLogRecord Parse(string line)
        {
            NewEventLogRecord r = new NewEventLogRecord();
            MatchCollection fields = Field.Matches(line ?? string.Empty);
            if (fields.Count == 0)
                throw new FormatException("Not an event record: " + line);
            foreach (Match f in fields)
            {
                string v = WebUtility.HtmlDecode(f.Groups[2].Value);
                switch (f.Groups[1].Value)
                {
                    case "RecordNumber": r.RecordNumber = unchecked((int)uint.Parse(v, CultureInfo.InvariantCulture)); break;
                    case "TimeGenerated": r.TimeGenereted = uint.Parse(v, CultureInfo.InvariantCulture); break;
                    case "TimeWritten": r.TimeWritten = uint.Parse(v, CultureInfo.InvariantCulture); break;
                    case "EventID": r.EventID = uint.Parse(v, CultureInfo.InvariantCulture); break;
                    case "EventType": r.EventType = uint.Parse(v, CultureInfo.InvariantCulture); break;
                    case "EventCategory": r.EventCategory = ushort.Parse(v, CultureInfo.InvariantCulture); break;
                    case "EventSource": r.EventSource = v; break;
                    case "Computer": r.Computer = v; break;
                    case "Sid": r.Sid = v; break;
                    case "UserName": r.UserName = v; break;
                    case "UserDomain": r.UserDomain = v; break;
                    case "String": r.Strings.Add(v); break;
                    case "Level": r.Level = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "Keywords": r.Keywords = v; break;
                    case "HKeywords": r.HKeywords = ulong.Parse(v, CultureInfo.InvariantCulture); break;
                    case "OpCode": r.OpCode = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "ActivityID": r.ActivityID = v; break;
                    case "RelatedActivityID": r.RelatedActivityID = v; break;
                    case "Qualifiers": r.Qualifiers = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "VersionID": r.VersionID = int.Parse(v, CultureInfo.InvariantCulture); break;
                    // The computer's OS, which the event manager puts in before <Computer>.
                    case "Version": r.VersionMinor = uint.Parse(v, CultureInfo.InvariantCulture); break;
                    case "MajorVersion": r.VersionMajor = uint.Parse(v, CultureInfo.InvariantCulture); break;
                    case "OSType": r.OSType = uint.Parse(v, CultureInfo.InvariantCulture); break;
                    case "OSDomain": r.Domain = v; break;
                    case "OSFullName": r.LongCompName = v; break;
                }
            }
            r.evtDate = Repository.DWORDToTime(r.TimeGenereted);
            return r;
        }
    }
}
