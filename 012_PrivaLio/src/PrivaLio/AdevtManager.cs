using System;
using System.Collections.Generic;
using System.IO;

namespace PrivaLio
{
    /// <summary>
    /// Appends records to a ring of files, continuing the record number from the newest file and
    /// moving to the next file once the current one reaches the size limit.
    /// </summary>
    public class AdevtManager
    {
        public int rnLast = 0;       //Last Record Number (same as with AdevtEvent.RecordNumber)
        private List<string> fileNames;
        private string currFileName;
        private FileStream fs;
        private readonly object saveLock = new object();
        public string eventSource = string.Empty;

        public AdevtManager(List<string> adevtPathes)
        {
            if (adevtPathes == null) throw new ArgumentNullException("adevtPathes");
            if (adevtPathes.Count == 0)
                throw new ArgumentException("Adevt Path list is empty.", "adevtPathes");
            // Kept outside the loop so the trace message names the directory that failed.
            string path = string.Empty;
            try
            {
                //cerate adevt directories.
                foreach (string s in adevtPathes)
                {
                    path = Path.GetDirectoryName(s);
                    if(!Directory.Exists(path))
                    {
                        try
                        {
                            Directory.CreateDirectory(path);
                        }
                        catch (Exception) 
                        {
                            // One retry after a short wait; a second failure ends the loop, so
                            // later paths in the list get no directory.
                            System.Threading.Thread.Sleep(500);
                            if (!Directory.Exists(path))
                                Directory.CreateDirectory(path);
                            
                        }
                    }
                }
            }
            catch (Exception e) { System.Diagnostics.Trace.TraceInformation("[ADEVT] ERROR: create directory " + path + Environment.NewLine+ e.Message+e.StackTrace); }
            try
            {
                // The caller's list is kept, not copied, so changes to it later change the
                // rotation order.
                this.fileNames = adevtPathes;
                currFileName = getIndtexFileName();

                // Record numbers go on from the newest file, so numbering survives a restart.
                this.rnLast = getLastRecordNumber(currFileName);

            }
            catch (Exception e) 
            {
                System.Diagnostics.Trace.TraceInformation("[ADEVT] ERROR: " + currFileName + " rnLast=" + this.rnLast + Environment.NewLine + e.Message + e.StackTrace); 
            }
        }//AdEvtManager ctor

        /// <summary>
        /// Finds the newest file in  AdevtManager.fileList
        /// </summary>
        private string getIndtexFileName()
        {
            // Files that don't exist report an early fixed time from GetLastWriteTimeUtc, so any
            // existing file wins over them.
            if (fileNames.Count > 0)
            {
                currFileName = fileNames[0];
                DateTime newestDt = System.IO.File.GetLastWriteTimeUtc(currFileName);
                for (int i = 1; i < fileNames.Count; i++)
                {
                    DateTime t = System.IO.File.GetLastWriteTimeUtc(fileNames[i]);
                    if (newestDt < t)
                    {
                        newestDt = t;
                        currFileName = fileNames[i];
                    } 
                }
            }
            return currFileName;
        }//GetIndexFileName private method

        private int getLastRecordNumber(string filename)
        {
            int lastRn = 0;
            FileStream fi = null;
            StreamReader sr = null;
            try
            {
                if(File.Exists(filename))
                {
                    //read whole file.
                    fi = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    sr = new StreamReader(fi);
                    String currRead = sr.ReadToEnd();

                    //look for the last rn field
                    int pos = currRead.LastIndexOf("rn" + AdevtEvent.DUMP_DELIM_FIELDNAME);

                    string rs = "0";
                    if (pos > -1)
                    {
                        // Takes the 8 hex digits after the 4-character tag; a record cut short
                        // makes Substring throw, and the catch then resets the count to 0.
                        rs = currRead.Substring(pos+4, 8);
                    }
                    // A failed parse leaves lastRn at 0, so numbering restarts from 1.
                    int.TryParse(rs, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out lastRn);

                    sr.Close();
                    fi.Close();
                }
                else 
                {
                    System.Diagnostics.Trace.TraceInformation("[ADEVT] file does not exist: " + filename);
                }
            }
            catch (Exception e) 
            {
                System.Diagnostics.Trace.TraceInformation(e.ToString());
                if(sr != null) sr.Close();
                if(fi != null) fi.Close();               

                lastRn = 0;
            }
            return lastRn;
        }

        /*Check the current physical file (filename) and switch to next file if size of currents file
         * is more than file_max_size.
         * 
         */
        public bool SaveEvent(AdevtEvent adevt, int file_max_size)
        {
            bool ret = false;
            lock (saveLock)
            {
            if (adevt.eventSource.Length == 0 && eventSource.Length > 0)
                adevt.eventSource = eventSource;
            FileInfo currInfo = new FileInfo(currFileName);
            // With no file yet there is nothing to measure; the append below creates it.
            if (currInfo.Exists)
            {
                //check the size of current log file.
                //use the read in file with the filesize recreated by the switch rutine.
                swithIndexFile(currInfo, file_max_size);
            }
            // Incremented before writing, so a failed write still uses up the number.
            rnLast++;

            //build record bodi
            adevt.RecordNumber = rnLast;
            string record = adevt.BuildAdevtRecord();

            //save event to fileStream
            ret = saveEventRecord(adevt, record);
            }

            return ret;
        }//SaveEvent

        /// <summary>
        /// If the size of currfile is more than file_max_size,
        /// switch to next file of fileList
        /// (found by AdEvAppManager.getIndexFileName).
        /// Create next file. Delete old file and all for witch
        /// lastWriteTime less or equal this file lastWriteTime from fileList.
        /// </summary>
        /// <param name="currInfo"></param>
        /// <param name="aFile_max_size"></param>
        private void swithIndexFile(FileInfo currInfo, int file_max_size)
        {
            if (fileNames.Count == 0) return;

            //check the size of current file
            if ( currInfo.Length >= file_max_size )
            {
                int pos = fileNames.IndexOf(currFileName);
                // Wraps round to the start, so after the last file comes the first, which is the
                // oldest in the ring.
                pos = ( pos + 1 ) % fileNames.Count;
                //change the current log file.
                currFileName = fileNames[pos];
                
                //the write file - the oldest file - delete it
                if (!System.IO.File.Exists(currFileName)) return;
                if (delFile(currFileName))
                {
                    System.Diagnostics.Trace.TraceInformation("[ADEVT] Current file deleted: " + currFileName);
                    return;
                }

                //first try failed, then sleep and retry. 
                //Probably notification about file change is still being sent by desktop FS.
                System.Threading.Thread.Sleep(500);
                if (delFile(currFileName))
                {
                    System.Diagnostics.Trace.TraceInformation("[ADEVT] Current file deleted: " + currFileName);
                    return;
                }

                // If both deletes fail, writing goes on appending to the old contents of this
                // file.
                System.Diagnostics.Trace.TraceInformation("[ADEVT] ERROR. Couldn't delete current file: " + currFileName);
            }//file size
        }

        private static bool delFile(string fileName)
        {
            bool ret = true;
            try
            {
                System.IO.File.Delete(fileName);
            }
            catch (Exception e) 
            {
                ret = false;
                System.Diagnostics.Trace.TraceInformation("[ADEVT]delete file failed: " + fileName + " " + e.ToString());
            }
            return ret;
        }

        private bool saveEventRecord(AdevtEvent adevt, string record)
        {
            bool writeSuccessfuly = false;
            StreamWriter sw = null;
            try
            {
                //wait for accesss appliance
                bool result = false;
                // Waits up to 150 × 100 ms = 15 s for fs to be released; fs is only non-null while
                // a write is in progress.
                for (int i = 0; i < 150; i++)
                {
                    //check if we can use fs
                    if (fs == null)
                    {
                        result = true;
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                    }

                }
                //error if can't access file for writing
                if (!result)
                {
                    // The full record goes to the trace here, so the event is not lost entirely.
                    System.Diagnostics.Trace.TraceWarning("[ADEVT] Couldn't access file for writting: rn=" + record + " file:  " + currFileName);
                    return false;
                }
                
                //write into the file
                fs = new FileStream(this.currFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                sw = new StreamWriter(fs);
                sw.WriteLine(record);
                sw.Close(); sw = null;
                fs.Close(); fs = null;

                writeSuccessfuly = true;
            }
            catch (Exception e)
            {
                writeSuccessfuly = false;
                System.Diagnostics.Trace.TraceInformation(e.ToString());
                if (sw != null) { sw.Close(); sw = null; }
                if (fs != null) { fs.Close(); fs = null; }
            }

            return writeSuccessfuly;
        }//saveEventRecord private method

        public string GetAdevtRecordFromFile()
        {
            return string.Empty;
        }
    }//class AdevtManager
}
