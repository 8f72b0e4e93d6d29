// Stands in for the filter-set COM component of the product's native event collector
// (EventCollectorLib: the filter set, its filters, logs and insertion strings). Like that
// component it edits a filter set kept in a file: Init reads the file (a missing or empty file
// is an empty set), Commit writes the set back, and ToString gives the set's XML, the text the
// collector is handed. It collects nothing itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace EventCollectorLib
{
    public interface IECEventLog
    {
        string Name { get; set; }
    }

    /// <summary>A log the set collects.</summary>
    public class EventLog : IECEventLog
    {
        public string Name { get; set; } = string.Empty;
    }

    public interface IECFilterIS
    {
        uint Index { get; set; }
        string String { get; set; }
    }

    /// <summary>An insertion-string condition: the mask the string at Index (from 1) must match.</summary>
    public class FilterIS : IECFilterIS
    {
        public uint Index { get; set; }
        public string String { get; set; } = string.Empty;
    }

    public interface IECFilterISEnum : IEnumerable
    {
    }

    internal class FilterISList : List<FilterIS>, IECFilterISEnum
    {
    }

    public interface IECFilter
    {
        string Guid { get; set; }
        string DisplayName { get; set; }
        string Description { get; set; }
        string EventLog { get; set; }
        string EventID { get; set; }
        uint EventType { get; set; }
        uint Flags { get; set; }
        uint DateFrom { get; set; }
        uint DateTo { get; set; }
        string Computer { get; set; }
        string User { get; set; }
        string EventSource { get; set; }
        uint EventCategory { get; set; }
        string Level { get; set; }
        long Keywords { get; set; }
        /// <summary>The insertion-string conditions; setting null clears them.</summary>
        IECFilterISEnum Strings { get; set; }
        /// <summary>Sets the mask of the string at index, adding the condition if it is new.</summary>
        void SetString(uint index, string mask);
    }

    /// <summary>One including or excluding filter of the set.</summary>
    public class Filter : IECFilter
    {
        private FilterISList strings = new FilterISList();
        /// <summary>The value AddIncludingFilterEx or AddExcludingFilterEx was given, kept for the collector.</summary>
        internal int Kind;

        public string Guid { get; set; } = System.Guid.NewGuid().ToString("B");
        public string DisplayName { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string EventLog { get; set; } = string.Empty;
        public string EventID { get; set; } = string.Empty;
        public uint EventType { get; set; }
        public uint Flags { get; set; }
        public uint DateFrom { get; set; }
        public uint DateTo { get; set; }
        public string Computer { get; set; } = string.Empty;
        public string User { get; set; } = string.Empty;
        public string EventSource { get; set; } = string.Empty;
        public uint EventCategory { get; set; }
        public string Level { get; set; } = string.Empty;
        public long Keywords { get; set; }

        public IECFilterISEnum Strings
        {
            get { return strings; }
            set
            {
                strings = new FilterISList();
                if (value != null)
                    foreach (FilterIS s in value)
                        strings.Add(s);
            }
        }

        public void SetString(uint index, string mask)
        {
            FilterIS s = strings.Find(delegate(FilterIS x) { return x.Index == index; });
            if (s == null)
                strings.Add(s = new FilterIS { Index = index });
            s.String = mask;
        }

        internal XElement ToXml()
        {
            XElement e = new XElement("Filter",
                new XAttribute("Guid", Guid), new XAttribute("DisplayName", DisplayName),
                new XAttribute("Description", Description), new XAttribute("EventLog", EventLog),
                new XAttribute("EventID", EventID), new XAttribute("EventType", EventType),
                new XAttribute("Flags", Flags), new XAttribute("DateFrom", DateFrom),
                new XAttribute("DateTo", DateTo), new XAttribute("Computer", Computer),
                new XAttribute("User", User), new XAttribute("EventSource", EventSource),
                new XAttribute("EventCategory", EventCategory), new XAttribute("Level", Level),
                new XAttribute("Keywords", Keywords), new XAttribute("Kind", Kind));
            foreach (FilterIS s in strings)
                e.Add(new XElement("String", new XAttribute("Index", s.Index), s.String));
            return e;
        }

        internal static Filter FromXml(XElement e)
        {
            Filter f = new Filter
            {
                Guid = (string)e.Attribute("Guid"), DisplayName = (string)e.Attribute("DisplayName"),
                Description = (string)e.Attribute("Description"), EventLog = (string)e.Attribute("EventLog"),
                EventID = (string)e.Attribute("EventID"), EventType = (uint)e.Attribute("EventType"),
                Flags = (uint)e.Attribute("Flags"), DateFrom = (uint)e.Attribute("DateFrom"),
                DateTo = (uint)e.Attribute("DateTo"), Computer = (string)e.Attribute("Computer"),
                User = (string)e.Attribute("User"), EventSource = (string)e.Attribute("EventSource"),
                EventCategory = (uint)e.Attribute("EventCategory"), Level = (string)e.Attribute("Level"),
                Keywords = (long)e.Attribute("Keywords"), Kind = (int)e.Attribute("Kind")
            };
            foreach (XElement s in e.Elements("String"))
                f.SetString((uint)s.Attribute("Index"), s.Value);
            return f;
        }
    }

    /// <summary>The filter set: the logs to collect, the including and excluding filters, and whether filtering is on.</summary>
    public class Filters
    {
        private readonly List<EventLog> logs = new List<EventLog>();
        private readonly List<Filter> including = new List<Filter>();
        private readonly List<Filter> excluding = new List<Filter>();
        private string file;

        public bool UseFilter { get; set; }
        public IEnumerable<EventLog> EventLogs { get { return logs.ToArray(); } }
        public IEnumerable<Filter> IncludingFilters { get { return including.ToArray(); } }
        public IEnumerable<Filter> ExcludingFilters { get { return excluding.ToArray(); } }

        /// <summary>Opens the set kept in file.</summary>
        public void Init(string file)
        {
            this.file = file;
            logs.Clear();
            including.Clear();
            excluding.Clear();
            UseFilter = false;
            if (!File.Exists(file) || new FileInfo(file).Length == 0)
                return;
            XElement root = XElement.Load(file);
            UseFilter = (bool)root.Attribute("UseFilter");
            foreach (XElement e in root.Elements("EventLog"))
                logs.Add(new EventLog { Name = (string)e.Attribute("Name") });
            foreach (XElement e in root.Elements("Including").Elements("Filter"))
                including.Add(Filter.FromXml(e));
            foreach (XElement e in root.Elements("Excluding").Elements("Filter"))
                excluding.Add(Filter.FromXml(e));
        }

        /// <summary>Writes the set to the file Init opened.</summary>
        public void Commit()
        {
            File.WriteAllText(file, ToString());
        }

        public Filter AddIncludingFilter() { return AddIncludingFilterEx(0); }
        public Filter AddExcludingFilter() { return AddExcludingFilterEx(0); }
        public Filter AddIncludingFilterEx(int kind) { return Add(including, kind); }
        public Filter AddExcludingFilterEx(int kind) { return Add(excluding, kind); }

        private static Filter Add(List<Filter> list, int kind)
        {
            Filter f = new Filter { Kind = kind };
            list.Add(f);
            return f;
        }

        public EventLog AddLog()
        {
            EventLog log = new EventLog();
            logs.Add(log);
            return log;
        }

        /// <summary>Removes the filter with this Guid from either list.</summary>
        public void RemoveFilter(string guid)
        {
            including.RemoveAll(delegate(Filter f) { return f.Guid == guid; });
            excluding.RemoveAll(delegate(Filter f) { return f.Guid == guid; });
        }

        public void RemoveLog(string name)
        {
            logs.RemoveAll(delegate(EventLog l) { return l.Name == name; });
        }

        /// <summary>The set as XML.</summary>
        public override string ToString()
        {
            XElement root = new XElement("Filters", new XAttribute("UseFilter", UseFilter));
            foreach (EventLog log in logs)
                root.Add(new XElement("EventLog", new XAttribute("Name", log.Name)));
            XElement inc = new XElement("Including"), exc = new XElement("Excluding");
            foreach (Filter f in including)
                inc.Add(f.ToXml());
            foreach (Filter f in excluding)
                exc.Add(f.ToXml());
            root.Add(inc, exc);
            return root.ToString();
        }
    }
}
