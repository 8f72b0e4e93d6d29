namespace EventManager
{
    /// <summary>
    /// The operating system of a collected server as the collector reports it; EventLogFileProcessor
    /// writes it into each event line.
    /// </summary>
    public class OSInfo
    {
        public string Domain = string.Empty;
        public string FullName = string.Empty;
        public int Type;
        public int VersionMajor;
        public int VersionMinor;
    }
}
