using System;
using System.Collections.Generic;
using System.IO;
using PrivaLio;

namespace ELMLib
{
    /// <summary>
    /// Counts, per repository, the events sent as alerts, kept in the repository and imported to the
    /// database since the last daily report; kept in an XML file between runs.
    /// </summary>
    public class EventsStatistic
    {
        public class Entry
        {
            public string Repository = string.Empty;
            public int Alerts;
            public int RepositoryEvents;
            public int DBEvents;
        }

        readonly string path;
        List<Entry> entries = new List<Entry>();

        public EventsStatistic(string path)
        {
            this.path = path;
            if (File.Exists(path))
                entries = XmlUtility.XmlStr2Obj<List<Entry>>(XmlUtility.ReadFromFile(path));
        }

        public void AddInfoAboutAlerts(string repository, int count)
        {
            GetEntry(repository).Alerts += count;
        }

        public void AddInfoAboutRepository(string repository, int count)
        {
            GetEntry(repository).RepositoryEvents += count;
        }

        public void AddInfoAboutDatabase(string repository, int count)
        {
            GetEntry(repository).DBEvents += count;
        }

        public int GetTotalAlertsCount()
        {
            return Total(delegate(Entry e) { return e.Alerts; });
        }

        public int GetTotalRepositoryEventsCount()
        {
            return Total(delegate(Entry e) { return e.RepositoryEvents; });
        }

        public int GetTotalDBEventsCount()
        {
            return Total(delegate(Entry e) { return e.DBEvents; });
        }

        public void Clear()
        {
            entries.Clear();
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            XmlUtility.WriteToFile(XmlUtility.Obj2XmlStr(entries), path);
        }

        int Total(Converter<Entry, int> count)
        {
            int total = 0;
            foreach (Entry entry in entries)
                total += count(entry);
            return total;
        }

        Entry GetEntry(string repository)
        {
            Entry entry = entries.Find(delegate(Entry e) { return e.Repository == repository; });
            if (entry == null)
            {
                entry = new Entry();
                entry.Repository = repository;
                entries.Add(entry);
            }
            return entry;
        }
    }
}
