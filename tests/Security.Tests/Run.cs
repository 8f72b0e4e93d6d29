using System;
using System.IO;

// Tests share process-wide settings (environment, registry, event log): one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>Helpers shared by the tests.</summary>
    static class Run
    {
        static readonly string eventLogDir = TempDir();

        /// <summary>Points Mono's local event log at one folder for the whole run (tests run in parallel).</summary>
        public static void UseLocalEventLog()
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLogDir);
        }

        /// <summary>A fresh folder under the test run's temp folder.</summary>
        public static string TempDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "sec-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(d);
            return d;
        }
    }
}
