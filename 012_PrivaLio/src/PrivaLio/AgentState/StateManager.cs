/*
 * Loads and saves one object of type T as XML and keeps the current object in the public state
 * field. A path read opens the file and hands a StreamReader to the overload that deserializes and
 * replaces state. A failed open or parse is traced and yields default(T) without replacing state.
 * Save writes state to a file under a per-instance lock; it creates the target directory first and
 * retries that once after a short pause.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;

namespace PrivaLio.AgentState {

    public class StateManager<T> {
        public T state;
        /// <summary>
        /// Holds the stream of a save in progress and is reset to null once that stream closes or
        /// fails; Save waits for it to be null before writing.
        /// </summary>
        FileStream unsavedFileStateStream;
        readonly object saveLock = new object();

        public StateManager(T SerializableObject) {
            state = SerializableObject;
        }

        /// <summary>
        /// Returns default(T) for an empty path or a missing file. The file is opened with
        /// FileShare.ReadWrite, so it can be read while another handle has it open for writing.
        /// </summary>
        public T ReadState(string pathState) {
            if (string.IsNullOrEmpty(pathState))
                return default(T);

            if (!File.Exists(pathState))
                return default(T);

            FileStream fs = null;
            StreamReader sr = null;

            T objRes = default(T);
            try {
                fs = new FileStream(pathState, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                sr = new StreamReader(fs);
                objRes = ReadState(sr);
                sr.Close();
                fs.Close();
            }
            catch (Exception e) {
                System.Diagnostics.Trace.TraceInformation(e.ToString());

                if (sr != null)
                    sr.Close();
                if (fs != null)
                    fs.Close();
                return default(T);
            }
            return objRes;
        }

        public T ReadState(StreamReader sr) {
            if (sr == null)
                return default(T);
            XmlSerializer deSerializer = null;
            // Deserialize the reader into the object
            T objRes = default(T);
            try {
                deSerializer = new XmlSerializer(typeof(T));
                objRes = (T)deSerializer.Deserialize(sr);
                // Only a successful parse replaces state, so the previous object survives a bad
                // file.
                state = objRes;
            }
            catch (Exception e) {
                System.Diagnostics.Trace.TraceInformation(e.ToString());
                return default(T);
            }
            return state;
        }

        /// <summary>
        /// Returns true once the whole object is written, and false when the wait times out or any
        /// write step throws. Only an empty path or a null state throws to the caller.
        /// </summary>
        public bool Save(string destPathState) {
            if(string.IsNullOrEmpty(destPathState))
                throw new ArgumentNullException(ResourceLookup.GetResourceString(631197000));

            if(state == null)
                throw new NullReferenceException(ResourceLookup.GetResourceString(631197028));
            bool ret = false;
            lock (saveLock) {
            try {
                String strDestDir = Path.GetDirectoryName(destPathState);
                if (!Directory.Exists(strDestDir)) {
                    try {
                        Directory.CreateDirectory(strDestDir);
                    } catch (Exception e) {
                        Trace.TraceError(ResourceLookup.GetResourceString(631196936) + e.ToString());
                        // After a failed create, the directory is checked once more after 500 ms
                        // and the second CreateDirectory runs if it is still missing. If that call
                        // throws too, the outer catch turns it into a false result.
                        System.Threading.Thread.Sleep(500);
                        if (!Directory.Exists(strDestDir)) { //if still not exist - throw error
                            Directory.CreateDirectory(strDestDir);
                        }
                    }
                }

                bool bCanSave = false;
                // Waits up to 150 × 100 ms = 15 s for another save on this instance to finish. The
                // save runs under saveLock, so only one thread writes at a time.
                for (int i=0; i < 150; i++) {
                    if (unsavedFileStateStream == null) {
                        bCanSave = true;
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }

                if (!bCanSave) {
                    System.Diagnostics.Trace.TraceWarning(ResourceLookup.GetResourceString(631196981) + destPathState);
                    return false;
                }

                // FileMode.Create truncates an existing file, so the old content is gone as soon
                // as the stream opens.
                unsavedFileStateStream = new FileStream(destPathState, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
                XmlSerializer agentStateSerializer = new XmlSerializer(typeof(T));
                agentStateSerializer.Serialize(unsavedFileStateStream, this.state);
                unsavedFileStateStream.Close();
                unsavedFileStateStream = null;
                ret = true;
            }
            catch (Exception e) {
                ret = false;
                // Closing and clearing the stream here lets the next Save pass the wait loop
                // instead of timing out.
                if (unsavedFileStateStream != null) {
                    unsavedFileStateStream.Close();
                    unsavedFileStateStream = null;
                }
                System.Diagnostics.Trace.TraceInformation(ResourceLookup.GetResourceString(631197407) + destPathState + Environment.NewLine + e.Message + e.StackTrace);
            }
            }
            return ret;
        }
    }
}
