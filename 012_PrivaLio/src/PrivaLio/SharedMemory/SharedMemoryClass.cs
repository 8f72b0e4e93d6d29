using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace PrivaLio.SharedMemory
{
    /// <summary>
    /// One named object that several processes share: one process writes it (a "report now" flag,
    /// a task's progress), another reads it and removes it. Mono has no named file mappings, so on
    /// every system the object is kept in a file named after it in the folder
    /// PrivaLio.SharedMemory under the temp path, which every process of the user sees.
    /// A named mutex keeps writes and reads apart.
    /// </summary>
    public class SharedMemoryClass
    {
        private readonly string path;
        private readonly string mutexName;

        public SharedMemoryClass(string name)
        {
            string safeName = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
            path = Path.Combine(Path.Combine(Path.GetTempPath(), "PrivaLio.SharedMemory"), safeName + ".xml");
            mutexName = "PrivaLio.SharedMemory." + safeName.Replace('\\', '_');
        }

        /// <summary>
        /// The object stored under the name, or null when there is none.
        /// </summary>
        public object ReadFromSM<T>()
        {
            return Locked(() =>
            {
                if (!File.Exists(path))
                    return null;
                using (FileStream stream = File.OpenRead(path))
                    return new XmlSerializer(typeof(T)).Deserialize(stream);
            });
        }

        public void WriteToSM<T>(T value)
        {
            Locked(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream stream = File.Create(path))
                    new XmlSerializer(typeof(T)).Serialize(stream, value);
                return null;
            });
        }

        public void RemoveObject()
        {
            Locked(() =>
            {
                File.Delete(path);
                return null;
            });
        }

        private object Locked(Func<object> action)
        {
            using (Mutex mutex = new Mutex(false, mutexName))
            {
                try
                {
                    mutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                }
                try
                {
                    return action();
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
