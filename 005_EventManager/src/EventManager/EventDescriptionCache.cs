using System.Collections.Generic;
using System.IO;

/// <summary>
/// The event descriptions collected beside a repository file (its ".description" file): one
/// ServerEntry line per event source and ID ("#Field_0~source#Field_8~id#Field_11~description").
/// A missing file or an empty path gives an empty cache.
/// </summary>
internal sealed class EventDescriptionCache
{
    private readonly Dictionary<KeyValuePair<string, uint>, ServerEntry> entries = new Dictionary<KeyValuePair<string, uint>, ServerEntry>();

    public EventDescriptionCache(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return;
        foreach (string line in File.ReadAllLines(path))
        {
            if (line.Trim().Length == 0)
                continue;
            ServerEntry entry = ServerEntry.Parse(line, 0, true);
            entries[new KeyValuePair<string, uint>(entry.Title, entry.Number)] = entry;
        }
    }

    /// <summary>The entry for an event source and ID, or null.</summary>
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
