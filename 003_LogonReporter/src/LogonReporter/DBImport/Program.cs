/*
 * Runs one database import pass per process and lets only one running instance import at a time.
 */
using System;
using System.Diagnostics;
using PrivaLio;
using System.Threading;

namespace LogonReporter.DBImport
{
	class Program
	{
        private static Mutex mutex;
       
        static void Main(string[] args)
		{
            bool createdNew;
            // Created already owned; createdNew is false when another process holds the name, and
            // this process then exits without importing.
            mutex = new Mutex(true, "RecordNLRSynchronizationDataBase", out createdNew);
            if (createdNew)
            {
                TraceHelper.InitTracingForMO("DB");
                
                try
                {
                    DatabaseImporter importer = new DatabaseImporter();
                    importer.ImportEvents();
                }
                catch (Exception err)
                {
                    Trace.TraceError("Internal error in DatabaseImporter: {0}", err.ToString());
                }
                finally
                {
                    // Releases the ownership taken at creation; only the process that created the
                    // mutex reaches this.
                    mutex.ReleaseMutex();
                }
            }
		}
    }

}
