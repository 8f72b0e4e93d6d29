using System.Collections.Generic;
using System.IO;
using PrivaLio;
using RepositoryLib;

namespace ELMLib
{
    /// <summary>
    /// The collector names a server's repository files after a short code of the log instead of
    /// "server_log" (UseCompactLogName). This keeps, per server, which log each code stands for, in
    /// "&lt;server&gt;.logsinfo.xml" at the top of the repository, and turns a coded file name back into
    /// the name the repository parses.
    /// </summary>
    public class LogsInfoManager
    {
        /// <summary>
        /// A log's name and the name it is shown under.
        /// </summary>
        public class Pair
        {
            public string LogName = string.Empty;
            public string DisplayName = string.Empty;

            public Pair()
            {
            }

            public Pair(string logName, string displayName)
            {
                LogName = logName;
                DisplayName = displayName;
            }
        }

        /// <summary>
        /// The logs of one server, keyed by their code.
        /// </summary>
        public class LogsInfo
        {
            public readonly Dictionary<string, Pair> Logs = new Dictionary<string, Pair>();

            public void AddLog(string logName, string displayName)
            {
                Logs[GetHashCode(logName)] = new Pair(logName, displayName);
            }

            /// <summary>
            /// The code of a log: "L" and eight hex digits of a hash of its name, the same in every run.
            /// </summary>
            public static string GetHashCode(string logName)
            {
                uint hash = 2166136261;
                foreach (char c in logName.ToLowerInvariant())
                    hash = (hash ^ c) * 16777619;
                return "L" + hash.ToString("X8");
            }
        }

        readonly string repositoryPath;
        readonly Dictionary<string, LogsInfo> servers = new Dictionary<string, LogsInfo>();

        public LogsInfoManager(string repositoryPath)
        {
            this.repositoryPath = repositoryPath;
        }

        public void Load(string server)
        {
            LogsInfo info = new LogsInfo();
            string file = GetFile(server);
            if (File.Exists(file))
            {
                foreach (Pair pair in XmlUtility.XmlStr2Obj<List<Pair>>(XmlUtility.ReadFromFile(file)))
                    info.AddLog(pair.LogName, pair.DisplayName);
            }
            servers[server] = info;
        }

        public void SaveAll()
        {
            Directory.CreateDirectory(repositoryPath);
            foreach (KeyValuePair<string, LogsInfo> server in servers)
                XmlUtility.WriteToFile(XmlUtility.Obj2XmlStr(new List<Pair>(server.Value.Logs.Values)), GetFile(server.Key));
        }

        public LogsInfo GetInfo(string server)
        {
            LogsInfo info;
            if (!servers.TryGetValue(server, out info))
            {
                info = new LogsInfo();
                servers.Add(server, info);
            }
            return info;
        }

        /// <summary>
        /// The repository name of a coded file ("server_log" in place of the code, blanks of the log
        /// written as the repository writes them), or an empty string when the name starts with no
        /// code known for the server.
        /// </summary>
        public string GetOldFileName(string fileName, string server)
        {
            foreach (KeyValuePair<string, Pair> log in GetInfo(server).Logs)
            {
                if (fileName.StartsWith(log.Key + "_"))
                    return server + "_" + log.Value.LogName.Replace(Repository.Blank, Repository.BlankSubstitute) + fileName.Substring(log.Key.Length);
            }
            return string.Empty;
        }

        string GetFile(string server)
        {
            return Path.Combine(repositoryPath, server + ".logsinfo.xml");
        }
    }
}
