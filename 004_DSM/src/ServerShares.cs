using System;
using System.Collections.Generic;
using DSM;

/// <summary>
/// The disks found for one entry of the server list (a server, a path on it or a share). ne holds
/// every disk found, nd is the server's name. A disk is alarmed (ContainsDisk) when its free space
/// is below the entry's threshold: a percentage of the disk's size, or in the full edition with
/// absolute mode, megabytes.
/// </summary>
public sealed class ServerShares
{
    public Dictionary<string, MemoryUsage> ne;
    public string nd;
    private string path;
    private List<string> alarmed = new List<string>();

    public ServerShares(string path, Dictionary<string, MemoryUsage> disks, CTaskInfo ti)
    {
        this.path = path;
        this.ne = disks;
        this.nd = path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)[0];

        // The free edition has percent thresholds only. MemoryUsage's first value is the free space.
        bool bPercent = ti.bPercent || !Program.IsFullVersion;
        int threshold = Convert.ToInt32(ti.ServerList[path]);
        foreach (KeyValuePair<string, MemoryUsage> disk in disks)
        {
            int free = bPercent ? disk.Value.UsagePercent() : disk.Value.UsedMegabytes();
            if (free < threshold)
                alarmed.Add(disk.Key);
        }
    }

    public string GetName()
    {
        return path;
    }

    public bool ContainsDisk(string key)
    {
        return alarmed.Contains(key);
    }
}
