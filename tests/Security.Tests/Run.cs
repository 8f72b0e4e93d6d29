using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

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

        /// <summary>Runs the action while a timer closes each modal box it opens, handing on the box's text.</summary>
        public static T WithMessageBoxes<T>(Func<T> action, Action<string> seen)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                        if (f.Modal)
                        {
                            var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            seen(text == null ? f.Text : (string)text.GetValue(f));
                            f.Close();
                            return;
                        }
                };
                timer.Start();
                return action();
            }
        }

        /// <summary>A loopback port that nothing listens on now.</summary>
        public static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
