/*
 * Scans a list of servers for disk or share space and records per-server results and failures.
 * ScanAllServers picks servers from the task's ServerList and passes each to ProcessServer, either
 * in turn or one thread per server. ProcessServer calls QueryDiskSpaces, which builds a WMI scope
 * and tries QueryDiskFreeSpace, falling back to QueryVolumes if that throws. Results go into
 * servers and diskSpaces under a lock on servers, and failures into m_BadServersInfoList under a
 * lock on that list. HasUnlistedShares and HasUnlistedErrorServers compare those results with
 * caller lists once the scan ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using DSM;
using PrivaLio;

public sealed class ShareScanner
{
    /// <summary>
    /// One recorded failure: the text to show and the server name or path it belongs to, which
    /// HasUnlistedErrorServers compares in lowercase.
    /// </summary>
    public sealed class ScanError
    {
        public string Message;
        public string ServerName;

        public ScanError(string message, string serverName)
        {
            this.Message = message;
            this.ServerName = serverName;
        }
    }
    /// <summary>
    /// SetLastError = true lets the new Win32Exception() created right after a false return pick up
    /// the Windows error code of this call.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceEx", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

    /// <summary>
    /// Failures from every server scan; each writer locks on this list itself, because
    /// ProcessServer may run on many threads at once.
    /// </summary>
    private List<ScanError> m_BadServersInfoList = new List<ScanError>();

    /// <summary>
    /// One ServerShares per scanned path that returned at least one disk; paths with no disks are
    /// never added.
    /// </summary>
    public List<ServerShares> servers = new List<ServerShares>();
    /// <summary>
    /// Keyed by server name, the StringTable.Get(-1598629648) separator and the disk key; the first
    /// entry for a key is kept and later ones are ignored.
    /// </summary>
    public Dictionary<string, MemoryUsage> diskSpaces = new Dictionary<string, MemoryUsage>();
    /// <summary>
    /// In the limited mode of ScanAllServers, receives every ServerList entry past the first ten,
    /// which are not scanned.
    /// </summary>
    public Hashtable serverTable = new Hashtable();
    public bool isBusy = false;

    private CTaskInfo m_taskInfo;

    public ShareScanner(CTaskInfo ti)
    {
        this.m_taskInfo = ti;
    }

    /// <summary>
    /// Static, so it applies to every instance; when true ScanAllServers starts one thread per
    /// server instead of scanning them in turn.
    /// </summary>
    internal static bool useThreads = false;

    /// <summary>
    /// Returns the live list rather than a copy, so callers see errors added by scans still
    /// running.
    /// </summary>
    public List<ScanError> GetErrors()
    {
        return this.m_BadServersInfoList;
    }
    public bool HasErrors()
    {
        return m_BadServersInfoList.Count > 0;
    }

    /// <summary>
    /// With no localPath, keeps the shortest provider seen for each drive: if drive "x" holds
    /// "abc\\def" (7 chars) and "abc" (3) arrives, 7 &gt; 3 so "abc" replaces it. With a localPath,
    /// only a provider equal to it, ignoring case, is added, and Add throws if that drive is
    /// already present.
    /// </summary>
    private static void FillDynamicDrivesList(SortedList<string, string> driveList, string provider, string drive, string localPath)
    {
        if (string.IsNullOrEmpty(localPath))
        {
            if (driveList.ContainsKey(drive))
            {
                if (driveList[drive].Length > provider.Length)
                {
                    Trace.TraceInformation(@"Dynamic Drives: Name: '{0}'  Key to add (Path): '{1}'  already exists in the drivelist.  Replaced the value: '{2}'", driveList[drive], provider, drive);
                    driveList[drive] = provider;
                }
            }
            else
                driveList.Add(drive, provider);
        }
        else
        {
            if (provider.Equals(localPath, StringComparison.InvariantCultureIgnoreCase))
                driveList.Add(drive, provider);
            Trace.TraceInformation(@"Dynamic Drives: Path: '{0}'", provider);
        }
    }

    /// <summary>
    /// Formats pathName into the query and builds a MemoryUsage from two properties of each
    /// returned row, parsed as doubles; with several rows the last wins, and with none the result
    /// is null. The trace reads characters 7 to 26 of pathName, so pathName must be at least 27
    /// characters long or Substring throws.
    /// </summary>
    private MemoryUsage QueryDriveSpace(ManagementScope scope, string pathName)
    {
        MemoryUsage logicalDisk = null;
        string query = string.Format(StringTable.Get(-1598635002), pathName);

        var queryObj = new ObjectQuery(query);
        var searcher = new ManagementObjectSearcher(scope, queryObj);
        var queryCollection = searcher.Get();

        Trace.TraceInformation(@"Query result for physical disks with Device ID '{0}': Result count: {1} Any data: {2}", pathName.Substring(7, 20) + "*", queryCollection.Count, queryCollection.Count > 0);

        foreach (ManagementObject drive in queryCollection)
        {
            logicalDisk = new MemoryUsage(double.Parse(drive[StringTable.Get(-1598634855)].ToString()), double.Parse(drive[StringTable.Get(-1598634775)].ToString()));
        }

        return logicalDisk;
    }

    // Get list of shares and their paths
    // and dynamic drives from server
    private SortedList<string, string> QueryShares(ManagementScope scope, string remoteName, string localPath)
    {
        // Starts at localPath and is cut to its parent directory after each pass of the loop
        // below.
        string directoryName = localPath;

        Trace.TraceInformation(@"Trying to query Win32_DirectoryContainsFile");
        var queryObj = new ObjectQuery(StringTable.Get(-1598634760));
        var searcher = new ManagementObjectSearcher(scope, queryObj);

        ManagementObjectCollection queryCollection = searcher.Get();
        Trace.TraceInformation(@"Query completed. Files: {0}", queryCollection.Count);

        // Maps a partition name to the provider path found for it; sorted by partition name.
        var drivesList = new SortedList<string, string>();
        // The body runs at least once; it repeats only while the query result is empty and a
        // parent directory is left, and with an empty localPath it stops after one pass.
        do
        {
            foreach (ManagementObject drive in queryCollection)
            {
                try
                {
                    var provider = drive[StringTable.Get(-1598634144)].ToString();
                    // Drops a fixed 22-character prefix and the closing quote from the reference
                    // string, swaps one separator string for another, then trims trailing
                    // backslashes and lowercases so paths compare case-insensitively.
                    provider = provider.Remove(0, 22).TrimEnd('"').Replace(StringTable.Get(-1598634128), StringTable.Get(-1598629648));
                    provider = provider.TrimEnd('\\').ToLower();

                    var partitionName = drive[StringTable.Get(-1598634167)].ToString();
                    // Same pattern with a 23-character prefix, leaving the lowercase partition
                    // name used as the list key.
                    partitionName = partitionName.Remove(0, 23).TrimEnd('"').ToLower();

                    FillDynamicDrivesList(drivesList, provider, partitionName, localPath);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(@"Error: {0}", ex.Message);
                    // Rethrowing lets one unreadable row abort the whole query, which makes
                    // QueryDiskSpaces fall back to QueryVolumes.
                    throw;
                }
            }

            if (string.IsNullOrEmpty(directoryName))
                break;

            directoryName = Path.GetDirectoryName(directoryName);
        }
        while (!string.IsNullOrEmpty(directoryName) && queryCollection.Count == 0);

        searcher.Dispose();
        Trace.TraceInformation(@"Query completed. Dynamic drive count: {0}", drivesList.Count);

        // An error is recorded only when a specific local path was asked for and no provider
        // matched it.
        if (drivesList.Count == 0 && !string.IsNullOrEmpty(localPath))
            lock (m_BadServersInfoList)
                m_BadServersInfoList.Add(new ScanError(string.Format(Messages.PathNotFound(), localPath, remoteName), remoteName));

        return drivesList;
    }

    /// <summary>
    /// Paths starting with the StringTable.Get(-1598634128) prefix are measured directly with
    /// GetDiskFreeSpaceEx and keyed by the path itself. Other paths are split into server and local
    /// path, and each partition from QueryShares is measured through WMI and keyed by its provider
    /// path.
    /// </summary>
    private Dictionary<string, MemoryUsage> QueryDiskFreeSpace(ManagementScope scope, string path)
    {
        var diskSpace = new Dictionary<string, MemoryUsage>();
        Trace.TraceInformation(StringTable.Get(-1598634112));

        if (path.StartsWith(StringTable.Get(-1598634128)))
        {
            ulong freeBytesAvailable, totalBytes, totalFreeBytes;
            if (!GetDiskFreeSpaceEx(path, out freeBytesAvailable, out totalBytes, out totalFreeBytes))
            {
                var error = new Win32Exception();
                Trace.TraceError(StringTable.Get(-1598634003) + path + StringTable.Get(-1598634033) + error.Message);
                throw error;
            }

            diskSpace.Add(path, new MemoryUsage(freeBytesAvailable, totalBytes));
            return diskSpace;
        }

        // Splits into at most two parts: parts[0] is the server, and parts[1], when present, is
        // the rest of the path, used as the local path after trailing backslashes are trimmed.
        string[] parts = path.Split(StringTable.Get(-1598629648).ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);
        string localPath = parts.Length <= 1 ? string.Empty : parts[1].TrimEnd('\\').Trim();

        SortedList<string, string> drivesList = QueryShares(scope, parts[0], localPath);
        foreach (KeyValuePair<string, string> drive in drivesList)
        {
            // A null result means the drive query returned no rows, so that drive is skipped.
            MemoryUsage logicalDisk = QueryDriveSpace(scope, drive.Key);
            if (logicalDisk == null)
                continue;

            // A size of -1 from QueryDriveSpace means the size is unknown; such drives are logged
            // and left out.
            if (logicalDisk.UsedBytes == -1d || logicalDisk.TotalBytes == -1d)
            {
                Trace.TraceInformation(StringTable.Get(-1598634025));
            }
            else if (Program.PathIndex.ContainsKey(parts[0].ToLower())
                && Array.IndexOf<string>(Program.PathIndex[parts[0].ToLower()], drive.Value.ToLower()) != -1)
            {
                // Program.PathIndex maps a lowercase server name to paths to exclude; a provider
                // path in that array is logged and not added.
                Trace.TraceInformation(StringTable.Get(-1598634369), drive.Value);
            }
            else
            {
                // Add throws if two partitions map to the same provider path, and that exception
                // ends this method.
                diskSpace.Add(drive.Value, logicalDisk);
                Trace.TraceInformation(string.Format(StringTable.Get(-1598634486), logicalDisk.UsedBytes, drive.Value, logicalDisk.TotalBytes));
            }
        }

        return diskSpace;
    }

    /// <summary>
    /// Fallback for QueryDiskFreeSpace. It handles prefix paths the same way, and for other paths
    /// runs a single WMI query built from the format, two field names and a condition, keying
    /// results by lowercase volume name.
    /// </summary>
    private Dictionary<string, MemoryUsage> QueryVolumes(ManagementScope scope, string path)
    {
        Trace.TraceInformation(StringTable.Get(-1598634334));
        var diskSpace = new Dictionary<string, MemoryUsage>();

        if (path.StartsWith(StringTable.Get(-1598634128)))
        {
            ulong freeBytesAvailable, totalBytes, totalFreeBytes;
            if (!GetDiskFreeSpaceEx(path, out freeBytesAvailable, out totalBytes, out totalFreeBytes))
            {
                var error = new Win32Exception();
                Trace.TraceError(StringTable.Get(-1598634003) + path + StringTable.Get(-1598634033) + error.Message);
                throw error;
            }

            if (diskSpace.ContainsKey(path))
                diskSpace[path] = new MemoryUsage(freeBytesAvailable, totalBytes);
            else
                diskSpace.Add(path, new MemoryUsage(freeBytesAvailable, totalBytes));
            return diskSpace;
        }

        string totalField = StringTable.Get(-1598634313);
        string extraField = StringTable.Get(-1598634366);
        string queryFormat = StringTable.Get(-1598634262);

        string[] parts = path.Split(StringTable.Get(-1598629648).ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);
        string localPath = parts.Length <= 1 ? string.Empty : parts[1].TrimEnd('\\').Trim();

        string condition = StringTable.Get(-1598634279);
        if (!string.IsNullOrEmpty(localPath))
        {
            // When a local path is given, only its root is kept, e.g. "d:\\data\\x" becomes
            // "d:\\", and the query is narrowed to that root.
            localPath = Path.GetPathRoot(localPath);
            condition = condition + StringTable.Get(-1598621393) + localPath + StringTable.Get(-1598621379);
        }

        string query = string.Format(queryFormat, totalField, extraField, condition);
        var queryObj = new ObjectQuery(query);
        Trace.TraceInformation(StringTable.Get(-1598621387));

        var searcher = new ManagementObjectSearcher(scope, queryObj);
        ManagementObjectCollection queryCollection = searcher.Get();

        string name = string.Empty;
        // These start and are reset for each volume to a marker value; if reading a property
        // throws, the marker stays and the check below skips the volume.
        string usedText = StringTable.Get(-1598629586);
        string totalText = StringTable.Get(-1598629586);

        foreach (ManagementObject volume in queryCollection)
        {
            usedText = StringTable.Get(-1598621413);
            totalText = StringTable.Get(-1598621413);

            try
            {
                usedText = volume[StringTable.Get(-1598634855)].ToString();
            }
            catch
            {
            }

            try
            {
                // If Name cannot be read, the volume is skipped.
                name = volume[StringTable.Get(-1598621424)].ToString();
            }
            catch
            {
                continue;
            }

            // Trailing backslashes are trimmed, e.g. "c:\\" becomes "c:", so names match the form
            // used for PathIndex lookups and keys.
            name = name.TrimEnd('\\');

            try
            {
                totalText = volume[totalField].ToString();
            }
            catch
            {
            }

            Trace.TraceInformation(string.Format(StringTable.Get(-1598621329), usedText, name, totalText));

            // A marker still in place means a size could not be read, so the volume is logged and
            // left out.
            if (usedText == StringTable.Get(-1598621413) || totalText == StringTable.Get(-1598621413))
            {
                Trace.TraceInformation(StringTable.Get(-1598634025));
            }
            else if (Program.PathIndex.ContainsKey(parts[0].ToLower())
                && Array.IndexOf<string>(Program.PathIndex[parts[0].ToLower()], name.ToLower()) != -1)
            {
                Trace.TraceInformation(StringTable.Get(-1598621272));
            }
            else
            {
                // Assigning through the indexer lets a repeated volume name overwrite the earlier
                // entry instead of throwing.
                diskSpace[name.ToLower()] = new MemoryUsage(double.Parse(usedText), double.Parse(totalText));
            }
        }

        searcher.Dispose();
        Trace.TraceInformation(StringTable.Get(-1598621309));

        // localPath here is already cut to its root, so the error message shows the root rather
        // than the full path asked for.
        if (diskSpace.Count == 0 && !string.IsNullOrEmpty(localPath))
            lock (m_BadServersInfoList)
                m_BadServersInfoList.Add(new ScanError(string.Format(Messages.PathNotFound(), localPath, parts[0]), parts[0]));

        return diskSpace;
    }

    /// <summary>
    /// Builds the scope string from a prefix, the server name (or StringTable.Get(-1598629068) when
    /// the path starts with a backslash) and a suffix, then queries. Any failure, including from
    /// both query methods, lands in the outer catch, which adds connectivity hints to the error and
    /// returns an empty dictionary.
    /// </summary>
    private Dictionary<string, MemoryUsage> QueryDiskSpaces(string path)
    {
        var diskSpace = new Dictionary<string, MemoryUsage>();
        try
        {
            ConnectionOptions connection = new ConnectionOptions();
            string server = StringTable.Get(-1598634128);

            // Split('\\')[0] is empty only when the path starts with a backslash; for "srv\\share"
            // it is "srv".
            if (string.IsNullOrEmpty(path.Split('\\')[0]))
                server += StringTable.Get(-1598629068);
            else
                server = server + path.Split('\\')[0];

            server += StringTable.Get(-1598621296);
            var scope = new ManagementScope(server, connection);

            try
            {
                diskSpace = QueryDiskFreeSpace(scope, path);
            }
            catch (Exception ex)
            {
                // Any exception from QueryDiskFreeSpace, including one rethrown from QueryShares,
                // switches to the single volume query.
                Trace.TraceWarning(string.Format(StringTable.Get(-1598621210), ex.Message));
                diskSpace = QueryVolumes(scope, path);
            }
        }
        catch (Exception ex)
        {
            // RemoveEmptyEntries skips leading backslashes, so "\\\\srv\\c" yields "srv".
            string serverName = path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)[0];
            string message = Messages.ServerScanError() + StringTable.Get(-1598621243) + serverName + StringTable.Get(-1598621230);

            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                // Port 135 is the RPC endpoint mapper used by remote WMI; if it accepts a
                // connection the message says so and no ping is sent.
                socket.Connect(serverName, 135);
                socket.Close();
                message = message + StringTable.Get(-1598621653) + Messages.RpcPortOpen();
            }
            catch
            {
                var ping = new Ping();
                try
                {
                    if (ping.Send(serverName).Status == IPStatus.Success)
                        message = message + StringTable.Get(-1598621653) + Messages.ServerReachable();
                    else
                        message = message + StringTable.Get(-1598621653) + Messages.ServerUnreachable();
                }
                catch (Exception pingEx)
                {
                    // Ping wraps underlying failures in a PingException, so the inner message,
                    // when present, is the more specific one.
                    if (pingEx.InnerException != null)
                        message = message + StringTable.Get(-1598621653) + pingEx.InnerException.Message;
                    else
                        message = message + StringTable.Get(-1598621653) + pingEx.Message;
                }
            }

            lock (m_BadServersInfoList)
                m_BadServersInfoList.Add(new ScanError(message, path));
            Trace.TraceError(message + StringTable.Get(-1598621661) + ex.Message);
        }

        return diskSpace;
    }

    /// <summary>
    /// Takes object so it can be a ParameterizedThreadStart; anything but a string is ignored.
    /// Prefix paths get a fixed server name, and all others use the text before the first
    /// backslash.
    /// </summary>
    internal void ProcessServer(object server)
    {
        if (server.GetType() != typeof(string))
            return;

        string path = server.ToString();
        string serverName;

        if (path.StartsWith(StringTable.Get(-1598634128)))
            serverName = StringTable.Get(-1598621643);
        else
            serverName = path.Split('\\')[0];

        // A PathIndex entry with an empty array excludes the whole server, while a non-empty array
        // only excludes the listed paths in the query methods.
        if (Program.PathIndex.ContainsKey(serverName) && Program.PathIndex[serverName].Length == 0)
            return;

        Dictionary<string, MemoryUsage> disks = QueryDiskSpaces(path);
        var shares = new ServerShares(path, disks, m_taskInfo);

        // Paths that returned no disks add nothing to servers or diskSpaces.
        if (disks.Count == 0)
            return;

        Trace.TraceInformation(StringTable.Get(-1598621671), shares.GetName());
        // servers and diskSpaces are plain collections shared by all threads when useThreads is
        // set, so they are updated under a lock.
        lock (servers)
        {
            servers.Add(shares);

            foreach (KeyValuePair<string, MemoryUsage> disk in disks)
            {
                string key = serverName + StringTable.Get(-1598629648) + disk.Key;
                // A disk is added only if ShareServer's ContainsDisk accepts it and its composed
                // key is not already present, so with duplicates the first server processed wins.
                if (shares.ContainsDisk(disk.Key) && !diskSpaces.ContainsKey(key))
                    diskSpaces.Add(key, disk.Value);
            }
        }
    }

    /// <summary>
    /// Returns true at the first diskSpaces key whose lowercase form is missing from knownShares,
    /// so knownShares needs lowercase entries; with no disks it returns false.
    /// </summary>
    public bool HasUnlistedShares(List<string> knownShares)
    {
        foreach (KeyValuePair<string, MemoryUsage> disk in this.diskSpaces)
        {
            if (!knownShares.Contains(disk.Key.ToLower()))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same check over the recorded errors' server names; with no errors it returns false.
    /// </summary>
    public bool HasUnlistedErrorServers(List<string> knownServers)
    {
        foreach (ScanError error in this.m_BadServersInfoList)
        {
            if (!knownServers.Contains(error.ServerName.ToLower()))
                return true;
        }
        return false;
    }

    //Builds list of available servers and their shares
    public void ScanAllServers(ProgressBarF pbar)
    {
        Trace.TraceInformation(@"------------Scanning servers from method Scan()...");

        try
        {
            Hashtable map = new Hashtable();

            // Limited mode scans only the first min(10, count) keys in Hashtable enumeration
            // order, which does not follow insertion order; with 14 servers, 10 are scanned and 4
            // go to serverTable.
            if (!Program.IsFullVersion)
            {
                int maxItemsCnt = Math.Min(10, m_taskInfo.ServerList.Count);
                IEnumerator keys = m_taskInfo.ServerList.Keys.GetEnumerator();

                for (int i = 0; i < maxItemsCnt; i++)
                {
                    keys.MoveNext();
                    map.Add(keys.Current, m_taskInfo.ServerList[keys.Current]);
                }

                while (keys.MoveNext())
                    serverTable.Add(keys.Current, m_taskInfo.ServerList[keys.Current]);
            }
            else
            {
                // Full mode scans the task's own ServerList table, not a copy.
                map = m_taskInfo.ServerList;
            }

            if (pbar != null)
            {
                pbar.max = map.Count;
                pbar.min = 0;
                pbar.ShowTitle(StringTable.Get(-1598621526));
                pbar.ShowProgress(0, string.Empty);
            }

            // Starts one thread per server with no cap, then polls each thread in start order
            // every 50 ms, checking for cancellation; the progress bar is not advanced on this
            // path.
            if (useThreads)
            {
                var threads = new List<Thread>();

                int ScanCount = map.Count;
                IEnumerator mapEnum = map.Keys.GetEnumerator();
                for (int i = 0; i < ScanCount; i++)
                {
                    mapEnum.MoveNext();

                    Trace.TraceInformation(string.Concat(StringTable.Get(-1598621556), mapEnum.Current, StringTable.Get(-1598621462), DateTime.Now.ToLongTimeString()));

                    var t = new Thread(new ParameterizedThreadStart(ProcessServer));
                    threads.Add(t);
                    t.Start(mapEnum.Current);
                }

                for (int i = 0; i < threads.Count; i++)
                {
                    Thread.Sleep(50);
                    while (threads[i].IsAlive)
                    {
                        CheckForCancellation(pbar);
                        Thread.Sleep(50);
                    }
                }
                Trace.TraceInformation(StringTable.Get(-1598621471) + DateTime.Now.ToLongTimeString());
            }
            else
            {
                IEnumerator mapEnum = map.Keys.GetEnumerator();
                // Progress is shown before each server and cancellation is checked only after it
                // finishes, so a cancel request waits for the current server.
                for (int i = 0; i < map.Count; i++)
                {
                    mapEnum.MoveNext();

                    if (pbar != null)
                    {
                        string progress_text = string.Format(StringTable.Get(-1598621504), mapEnum.Current.ToString(), i + 1, map.Count);
                        pbar.ShowProgress(i, progress_text);
                    }

                    Trace.TraceInformation(string.Concat(StringTable.Get(-1598620872), mapEnum.Current, StringTable.Get(-1598621462), DateTime.Now.ToLongTimeString()));

                    ProcessServer(mapEnum.Current);

                    Trace.TraceInformation(StringTable.Get(-1598620915) + DateTime.Now.ToLongTimeString());

                    CheckForCancellation(pbar);
                }
            }
        }
        catch (Exception e)
        {
            Trace.TraceError("ERROR: " + e.ToString());

            // Cancellation is recognised by comparing the message text with
            // Messages.ScanCancelled(), the same text CheckForCancellation throws; both cases are
            // rethrown.
            if (e.Message == Messages.ScanCancelled())
            {
                Trace.TraceInformation("Scan() was breaked by user! Good Bye! " + e.Message);
            }
            else
            {
                Trace.TraceError("ERROR in Scan() " + e.Message + " Stack trace: " + e.StackTrace);
            }

            throw;
        }

        Trace.TraceInformation(@"-----------End Thread");
    }

    /// <summary>
    /// Without a progress bar the scan cannot be cancelled; otherwise doCancel turns into an
    /// ApplicationException that ends ScanAllServers.
    /// </summary>
    private static void CheckForCancellation(ProgressBarF pbar)
    {
        if (pbar == null)
            return;

        if (pbar.doCancel)
        {
            Trace.TraceInformation(StringTable.Get(-1598620731));
            throw new ApplicationException(Messages.ScanCancelled());
        }
    }
}
