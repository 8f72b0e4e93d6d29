/*
 * Imports event database files found under a shared folder in the common application data
 * directory. The constructor scans the folder into groups, each holding a stack of files.
 * ImportEvents drains each stack: it packs every file into a sibling .adevt file, passes that to
 * ELM_DBSaver, then deletes the files. After each pass it rescans the folder and repeats while
 * files remain, for at most three passes per instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;
using PrivaLio;
using CollectEngineLib;

namespace LogonReporter.DBImport
{
	class DatabaseImporter
	{
		#region sec settings
		readonly string DbImportDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) 
            + @"\EllaVan\Logon Reporter\DbImport";
		private const string ProductCode = "Logon Reporter";
		#endregion 

        private class FileToImport
        {
            public string FileName = "";
            public bool done = false;

            public FileToImport(string filename)
            {
                FileName = filename;
            }
        }
        private class ManagedObjectDBFiles
        {
            /// <summary>
            /// A stack, so files are imported in reverse of the order the directory scan returned
            /// them; the worker locks on this instance while popping.
            /// </summary>
            public Stack<FileToImport> FilesList = new Stack<FileToImport>();
            public string MOName = "";

            public ManagedObjectDBFiles(string moname)
            {
                MOName = moname;
            }
        }

        const int DBVersion = 2; 

        List<ManagedObjectDBFiles> filesToImport;

        /// <summary>
        /// Counts ImportEvents calls on this instance and is not reset, so it caps how often
        /// ImportEvents rescans and repeats.
        /// </summary>
        int depth = 0;

        public DatabaseImporter()
        {
            LoadFilesToImport();
        }

		public void ImportEvents()
		{
            depth++;

            foreach (ManagedObjectDBFiles moDbFiles in filesToImport)
            {
                List<Thread> threads = new List<Thread>();
                // Each group gets its own thread, but that thread is joined before the next group
                // starts, so groups are processed one after another.
                threads.Add(new Thread(delegate(object unused) { ImportEventsInSingleThread(moDbFiles.FilesList, moDbFiles.MOName); }));
                threads[0].Start();
                
                foreach (Thread th in threads)
                    th.Join();
            }

            // The rescan picks up files that failed to import or arrived during the pass. Example:
            // files still present after passes 1 and 2 start passes 2 and 3; after pass 3 depth is
            // 3, so it stops even if files remain.
            filesToImport.Clear();
            LoadFilesToImport();

            if (filesToImport.Count > 0 && depth < 3)
            {
                ImportEvents();
            }
        }

        /// <summary>
        /// Returns true only when ELM_DBSaver.Run finishes without throwing; any exception is
        /// traced with its stack and yields false, so the caller keeps the source file for a later
        /// pass.
        /// </summary>
        bool importToDB(string logPath)
        {
            bool bret = false;

            string iniPath = Path.Combine(@"Default", @"Database Settings");
			bool arEnabled = DB_Utils.GetAREnabled(iniPath, ProductCode);

            Trace.TraceInformation("DB import " + (arEnabled ? "enabled." : "disabled."));

            List<string> logPaths = new List<string>();
            logPaths.Add(logPath);
			try
			{
				ELM_DBSaver impr = new ELM_DBSaver("", "", false);
				impr.AddLogPaths(logPaths);
				impr.Run();

				bret = true;
                Trace.TraceInformation("<<<<DB Import: {0} event log records were imported.", impr.TotalRecordsImported);
			}
			catch (Exception err)
			{
				string msg = "DB Import internal error: " + err.Message;
				Trace.TraceError(msg + "\r\n" + err.StackTrace);
			}

            return bret;
        }

        void ImportEventsInSingleThread(Stack<FileToImport> filesToImport, string moName)
        {
            while (filesToImport.Count > 0)
            {
                FileToImport fileToImport = null;

                // The count is checked again under the lock because the loop test above is outside
                // it, and another thread on the same stack could empty it first.
                lock(filesToImport)
                {
                    if (filesToImport.Count > 0)
                        fileToImport = filesToImport.Pop();
                }

                if (fileToImport != null)
                {
                    try
                    {
                        string sourceFile = fileToImport.FileName;
                        // The packed copy sits next to the source, e.g. a.adevt.db becomes
                        // a.adevt.db.adevt, which the scan pattern no longer matches.
                        string packedFile = sourceFile + ".adevt";
                        IFileCompress compress = new FileCompress();
                        compress.PackFile(sourceFile, packedFile);

                        // The source is deleted only after a successful import; each delete has
                        // its own try, so a failure on the packed file does not stop removal of
                        // the source.
                        if (importToDB(packedFile))
                        {
                            try
                            {
                                File.Delete(packedFile);
                            }
                            catch (Exception err)
                            {
                                Trace.TraceError("Error deleting tmp files: " + err);
                            }
							try
							{
								File.Delete(sourceFile);
							}
							catch (Exception err)
							{
								Trace.TraceError("Error deleting tmp files: " + err);
							}
                        }
                    }
                    catch (Exception fe)
                    {
                        Trace.TraceError("DB Import internal error: {0}", fe.Message);
                    }
                    finally
                    {
                        // Runs even when packing or import throws; with done false it removes the
                        // packed copy and leaves the source for the next scan.
                        DeleteFile(fileToImport);
                    }
                }
            }
        }

        void LoadFilesToImport()
        {
            filesToImport = new List<ManagedObjectDBFiles>();
            if (!Directory.Exists(DbImportDir)) Directory.CreateDirectory(DbImportDir);
            try
            {
                string[] evtsFiles = Directory.GetFiles(DbImportDir, "*adevt.db", SearchOption.AllDirectories);

                for (int i = 0; i < evtsFiles.Length; i++)
                {
                    string fullPath = evtsFiles[i];
                    // Groups by the import folder's own name rather than by the file's subfolder,
                    // so every file found lands in a single group.
                    ManagedObjectDBFiles moDbFiles = filesToImport.Find(x => x.MOName == Path.GetFileName(DbImportDir));
                    if (moDbFiles == null)
                    {
                        moDbFiles = new ManagedObjectDBFiles(Path.GetFileName(DbImportDir));
                        filesToImport.Add(moDbFiles);
                    }

                    moDbFiles.FilesList.Push(new FileToImport(fullPath));
                }
            }
            catch (Exception error)
            {
                // A failure leaves whatever was collected so far; an empty list makes ImportEvents
                // do nothing and not recurse.
                Trace.TraceError("Error occurred during getting files to import: " + error.ToString());
            }
        }

        void DeleteFile(FileToImport fileToImport)
        {
            string fileName = fileToImport.FileName;
            if (fileToImport.done)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception error)
                {
                    Trace.TraceError("Error occured during deleting adevt.db files: " + error.ToString());
                }
            }
            else{
                try
                {
                    File.Delete(fileName + ".adevt");
                }
                catch (Exception error)
                {
                    Trace.TraceError("Error occured during deleting adevt.db.adevt files: " + error.ToString());
                }            
            }
        }
    }
}
