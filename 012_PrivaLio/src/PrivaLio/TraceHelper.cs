using System;
using System.Diagnostics;
using System.IO;

namespace PrivaLio
{
    /// <summary>
    /// Sends the program's trace to a log file in the logs folder beside the executable. The
    /// level is the "TraceLevel" switch of the program's configuration file (Off when unset).
    /// </summary>
    public static class TraceHelper
    {
        private static readonly TraceSwitch traceSwitch = new TraceSwitch("TraceLevel", "Trace level of the product");

        public static TraceLevel TraceLevel
        {
            get { return traceSwitch.Level; }
        }

        public static void InitTracing()
        {
            InitTracingForMO(string.Empty);
        }

        /// <summary>
        /// As InitTracing, into a log of its own for the managed object: "Program_MO.log".
        /// </summary>
        public static void InitTracingForMO(string managedObject)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            Directory.CreateDirectory(folder);
            string name = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            if (!string.IsNullOrEmpty(managedObject))
                name += "_" + managedObject;
            TimestampedTraceListener listener = new TimestampedTraceListener();
            listener.Writer = new StreamWriter(Path.Combine(folder, name + ".log"), true);
            Trace.Listeners.Add(listener);
            Trace.AutoFlush = true;
        }
    }
}
