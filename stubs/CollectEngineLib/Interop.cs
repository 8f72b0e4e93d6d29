// The interop surface of the product's native event collector (a COM server that reads the event
// logs of remote Windows machines), in the shape the type-library importer gives it: an interface per
// object and an "...Class" that creates it. The classes here are the stand-in of CollectEngine.cs.
using System;
using System.Runtime.InteropServices;

namespace CollectEngineLib
{
    public interface ICollectEngine_3
    {
        CollectSession CreateSession(string serverName, bool useAgents, bool useEventLogApi, bool useWMI);
    }

    /// <summary>
    /// One collecting task: which log to read, from which record on, where to save what it reads.
    /// Commit gives the task's settings as the text that CollectSession.AddTask takes.
    /// </summary>
    public interface ITaskConfig
    {
        void SetSavePath(string path);
        void SetEventLog(string eventLog);
        void SetLastPosition(uint lastRecordNumber, uint eventLogSize);
        void SetFilter(string filter);
        void CollectEventResources(bool collect);
        void ResolveComputerName(bool resolve);
        void UseCompactLogName(string compactName);
        bool ResolveSIDs { get; set; }
        bool SeekLastFirstRun { get; set; }
        int PreferredAPI { get; set; }
        string Commit();
    }

    /// <summary>
    /// The result of one task, read from the text CollectSession.GetTaskResult gives.
    /// </summary>
    public interface TaskResult
    {
        void Init(string taskResult);
        bool LastEventFound { get; }
        int ErrorCode { get; }
        string ErrorText { get; }
        string Warning { get; }
        string EventLog { get; }
        string EventFileName { get; }
        ITaskComputerInfo ComputerInfo { get; }
    }

    /// <summary>
    /// The logs the collected computer has, from the same result text.
    /// </summary>
    public interface ITaskResult2
    {
        void Init(string taskResult);
        /// <summary>An object[] of ILogInfo.</summary>
        object LogInfoList { get; }
    }

    public interface ILogInfo
    {
        string Name { get; }
        string DisplayName { get; }
        bool Enabled { get; }
        uint NumOfRecords { get; }
    }

    public interface ITaskComputerInfo
    {
        string Domain { get; }
        string FullName { get; }
        int Type { get; }
        int VersionMajor { get; }
        int VersionMinor { get; }
    }

    public interface IFileCompress
    {
        void PackFile(string sourceFile, string packedFile);
    }

    [ComImport, Guid("6D3C5A52-6B0E-4C61-9E0A-5B7E2C0F4A11"), CoClass(typeof(FileCompressClass))]
    public interface FileCompress : IFileCompress
    {
    }
}
