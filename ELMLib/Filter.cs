using System;
using System.Collections.Generic;
using RepositoryLib;

namespace ELMLib
{
    /// <summary>
    /// Which of a filter's conditions apply. The values are the collector's own filter flags, so
    /// they are handed to its native filters unchanged.
    /// </summary>
    [Flags]
    public enum FilterFlags : uint
    {
        EventIDIncluding = 0x4,
        EventTypes = 0x8,
        Category = 0x10,
        SourceIncluding = 0x20,
        UserIncluding = 0x40,
        Computer = 0x80,
        StringsIncluding = 0x100,
        LevelIncluding = 0x400
    }

    /// <summary>
    /// Event types as an event record numbers them, combined as a mask.
    /// </summary>
    [Flags]
    public enum EventType : ushort
    {
        Error = 0x1,
        Warning = 0x2,
        Information = 0x4,
        SuccessAudit = 0x8,
        FailureAudit = 0x10
    }

    /// <summary>
    /// How a rule's filters go into the collector's native filter set.
    /// </summary>
    public enum FilterCollectionType
    {
        Default,
        Including,
        Excluding,
        NativeOnStart
    }

    /// <summary>
    /// One insertion-string condition: the string at the 1-based Index must match the wildcard
    /// String.
    /// </summary>
    public class InsertionString
    {
        public int Index;
        public string String = string.Empty;

        public InsertionString()
        {
        }

        public InsertionString(int index, string value)
        {
            Index = index;
            String = value;
        }
    }

    /// <summary>
    /// One filter of a rule: the event log it watches, the conditions that Flags switches on, and
    /// where matching events are kept.
    /// </summary>
    public class Filter : ICloneable
    {
        public Guid GUID = Guid.NewGuid();
        public string Name = string.Empty;
        public bool Enabled = true;
        public string EventLog = string.Empty;
        public FilterFlags Flags;
        public List<int> EventID = new List<int>();
        public EventType EventType;
        public NewEventLogRecord.EventTypeList FullEventType;
        public string Level = string.Empty;
        public ulong Keywords;
        public int EventCategory;
        public string Source = string.Empty;
        public string User = string.Empty;
        public string Computer = string.Empty;
        public List<InsertionString> InsertionStrings = new List<InsertionString>();
        public bool SaveToRepository = true;
        public bool SaveToDataBase;

        /// <summary>
        /// A copy with its own lists, keeping the GUID, so a clone stands for the same filter.
        /// </summary>
        public object Clone()
        {
            Filter copy = (Filter)MemberwiseClone();
            copy.EventID = new List<int>(EventID);
            copy.InsertionStrings = new List<InsertionString>();
            foreach (InsertionString s in InsertionStrings)
                copy.InsertionStrings.Add(new InsertionString(s.Index, s.String));
            return copy;
        }
    }
}
