using System;
using System.Collections.Generic;
using System.IO;

namespace EventManager
{
    /// <summary>
    /// The message templates the collector stored beside a log file (its ".description" file), by
    /// event source and event ID. Each line is "source&lt;TAB&gt;event ID&lt;TAB&gt;entry", the entry in
    /// ServerEntry's "#Field_n~value" form with the template in Field_11. A missing file gives an
    /// empty cache.
    /// </summary>
    internal sealed class EventDescriptionCache
    {
        readonly Dictionary<KeyValuePair<string, uint>, ServerEntry> entries = new Dictionary<KeyValuePair<string, uint>, ServerEntry>();

        public EventDescriptionCache(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                uint eventId;
                if (parts.Length == 3 && uint.TryParse(parts[1], out eventId))
                    entries[new KeyValuePair<string, uint>(parts[0], eventId)] = ServerEntry.Parse(parts[2], 0, true);
            }
        }

        /// <summary>The entry of a source and event ID, or null.</summary>
        public ServerEntry GetEntry(KeyValuePair<string, uint> sourceAndId)
        {
            ServerEntry entry;
            return entries.TryGetValue(sourceAndId, out entry) ? entry : null;
        }

        public ServerEntry Find(KeyValuePair<string, uint> sourceAndId)
        {
            return GetEntry(sourceAndId);
        }
    }
}
