using System.IO;

namespace Security.Tests
{
    /// <summary>Helpers shared by the tests.</summary>
    static class Run
    {
        /// <summary>A fresh folder under the test run's temp folder.</summary>
        public static string TempDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "sec-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(d);
            return d;
        }
    }
}
