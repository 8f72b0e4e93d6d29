using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Security.Tests
{
    public class LogonReporterTests
    {
        [Fact]
        public void QueuedFilesGoToTheDatabaseAndStayQueuedWhenItFails()
        {
            string queue = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EllaVan", "Logon Reporter", "DbImport", "tests-" + Guid.NewGuid().ToString("N"));
            string[] files = { Path.Combine(queue, "DC1adevt.db"), Path.Combine(queue, "sub", "DC2adevt.db") };
            foreach (string file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "<RecordNumber>1</RecordNumber><EventID>4624</EventID>\n");
            }
            // The database settings are values of HKLM itself in Mono's registry (README); the program
            // gets a registry of its own that points them at a server that hangs up.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int connections = 0;
            new Thread(() => { try { while (true) { server.AcceptTcpClient().Close(); Interlocked.Increment(ref connections); } } catch (SocketException) { } }) { IsBackground = true }.Start();
            string registry = Run.TempDir();
            Directory.CreateDirectory(Path.Combine(registry, "LocalMachine"));
            File.WriteAllText(Path.Combine(registry, "LocalMachine", "values.xml"),
                "<values><value name=\"DBServer\" type=\"string\">127.0.0.1," + ((IPEndPoint)server.LocalEndpoint).Port + "</value>"
                + "<value name=\"SQLDBName\" type=\"string\">EllaVan</value><value name=\"DBUserName\" type=\"string\">sa</value>"
                + "<value name=\"SecondsTimeOut\" type=\"int\">15</value></values>");
            try
            {
                var start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogonReporter.exe")) { UseShellExecute = false };
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process program = Process.Start(start))
                    Assert.True(program.WaitForExit(120000));

                Assert.NotEqual(0, connections);
                foreach (string file in files)
                {
                    Assert.True(File.Exists(file));
                    Assert.False(File.Exists(file + ".adevt"));
                }
            }
            finally
            {
                server.Stop();
                Directory.Delete(queue, true);
            }
        }
    }
}
