/*
 * Loads and stores a USBBlockerState as XML through XmlSerializer. Reading by path opens the file
 * with shared read/write access and passes a StreamReader to the reader overload. That overload
 * deserializes the file and, on success, also replaces the public state field. Save writes that
 * same state field back under a lock, creating the target folder when the file does not exist.
 * Failures are traced and turned into a null result or a silent return rather than an exception.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Threading;

namespace PrivaLio.AgentState
{
    public enum OpenMode
    {
        Open,
        Create
    };

    public enum GPOConfiguration
    {
        Computer,
        User
    };

    public class StateManager
    {
        public USBBlockerState state = new USBBlockerState();

        FileStream fs;
        private readonly object saveLock = new object();
        public StateManager()
        {
        }


        /// <summary>
        /// Returns null for an empty path, a missing file or any open or parse error, and the
        /// streams are closed on both the success and the error path.
        /// </summary>
        public USBBlockerState ReadState(string pathState)
        {
            if (string.IsNullOrEmpty(pathState))
                return null;

            if (!File.Exists(pathState))
                return null;

            FileStream fs = null;
            StreamReader sr = null;
            USBBlockerState result = null;
            try
            {
                fs = new FileStream(pathState, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                sr = new StreamReader(fs);
                result = ReadState(sr);
                sr.Close();
                fs.Close();

            }
            catch (Exception exc)
            {
                Trace.TraceInformation(exc.ToString());
                if (sr != null)
                    sr.Close();

                if (fs != null)
                    fs.Close();

                return null;
            }

            return result;
        }

        /// <summary>
        /// On success this.state is overwritten, so a later Save writes what was just read; on
        /// failure the previous state stays in place.
        /// </summary>
        public USBBlockerState ReadState(StreamReader sr)
        {
            if (sr == null)
                return null;

            USBBlockerState state = null;

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(USBBlockerState));
                state = (USBBlockerState)xs.Deserialize(sr);
                this.state = state;
            }
            catch (Exception exc)
            {
                Trace.TraceInformation(exc.ToString());
                return null;
            }
            return state;
        }


        /// <summary>
        /// Does nothing for an empty path or a null state, and any error is traced and swallowed.
        /// </summary>
        public void Save(string destPathState)
        {
            lock (saveLock)
            try
            {

                if (string.IsNullOrEmpty(destPathState))
                    return;

                if (state == null)
                    return;

                //Создание папки для сохранения состояния агента, если ее нет.
                if (!File.Exists(destPathState))
                {
                    // For a bare file name Path.GetDirectoryName gives an empty string, which
                    // makes CreateDirectory throw and sends control to the catch.
                    Directory.CreateDirectory(Path.GetDirectoryName(destPathState));
                }

                XmlSerializer xs = new XmlSerializer(typeof(USBBlockerState));

                do
                {
                    Thread.Sleep(0);
                }
                while (fs != null);

                // FileMode.Create truncates an existing file, so the new XML replaces the old
                // content instead of being appended.
                fs = new FileStream(destPathState, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                xs.Serialize(fs, state);

                fs.Close();
                // Clearing the shared field ends the wait loop above for the next caller.
                this.fs = null;
                return;
            }
            catch (Exception exc)
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                Trace.TraceInformation("Save(" + destPathState + Environment.NewLine + exc.Message + exc.StackTrace);
                return;
            }
        }

    }
}
