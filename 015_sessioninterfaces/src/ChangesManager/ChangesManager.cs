/*
 * Writes objects to disk with BinaryFormatter, optionally gzip-compressing the result in place,
 * and reads them back. When reading, it decides whether a file is compressed from its first two
 * bytes, not from its name. The short SaveChanges and ReadChanges overloads build a path under the
 * work directory set in the constructor, then hand off to the full-path overloads. The date
 * helpers list the changes files in a folder by parsing a timestamp out of each file name, and
 * filter such timestamps to a range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using PrivaLio;

namespace sessioninterfaces.ChangesManager
{
    /// <summary>
    /// Build changes files 
    /// </summary>
    public class ChangesManager
    {
        /// <summary>
        /// The single-argument save and read overloads append this to names, and so does
        /// GetChangesFileFullExt.
        /// </summary>
        public const string CHANGES_EXTENSION = ".changes";
        eSessionProvider _product;
        string _workDirectory = string.Empty;

        public ChangesManager(string pathtodump, eSessionProvider product_code)
        {
            _workDirectory = pathtodump;
            _product = product_code;
        }

        #region CompressFunctions

        /// <summary>
        /// Streams source into a gzip archive in 4096-byte chunks, replacing any archive that
        /// already exists.
        /// </summary>
        public static void Compess(string source, string archive)
        {
            if (File.Exists(archive))
            {
                File.Delete(archive);
            }
            using (FileStream inputStream = File.OpenRead(source))
            using (FileStream outputStream = File.Create(archive))
            using (GZipStream gZipStream = new GZipStream(outputStream, CompressionMode.Compress))
            {
                byte[] charbuf = new byte[4096];
                int cur;
                while ((cur = inputStream.Read(charbuf, 0, charbuf.Length)) != 0)
                {
                    gZipStream.Write(charbuf, 0, cur);
                }
                gZipStream.Dispose();
            }
        }

        #endregion

        #region SaveChanges
        /// <summary>
        /// Saves object to file. Name is constructed from dump_name and CHANGES_EXTENSION in the work directory. archive = false.
        /// </summary>
        public string SaveChanges<T>(T changes, string dump_name)
        {
            // The name gets CHANGES_EXTENSION, so dump_name "a" becomes a.changes inside the work
            // directory, matching what ReadChanges(dump_name) looks for.
            string fileName = Path.Combine(_workDirectory, dump_name + CHANGES_EXTENSION);
            return SaveChanges(changes, fileName, string.Empty, false);
        }
        /// <summary>
        /// Saves object to file dump_name in the work directory.
        /// </summary>
        /// <param name="arhive">If arhive is true - file will be archived into gzip</param>
        public string SaveChanges<T>(T changes, string dump_name, bool arhive)
        {
            // Unlike the two-argument overload, no extension is added, so dump_name must already
            // be the full file name a reader will ask for.
            string fileName = Path.Combine(_workDirectory, dump_name);
            return SaveChanges(changes, fileName, string.Empty, arhive);

        }

        /// <summary>
        /// Saves object to file based on the Fullname
        /// </summary>
        public string SaveChanges<T>(T changes, string fileName, string CHANGES_EXTENSION, bool archive)
        {
            BinaryFormatter format = new BinaryFormatter();

            // Create the file and write to it
            using (FileStream file = new FileStream(fileName, FileMode.Create))
            {
                format.Serialize(file, changes);
            }
            // Compression goes through a sibling file with ".md" appended, which is then moved
            // back over the original name. The returned path is therefore the same whether or not
            // the file was archived, and readers tell the two apart with IsFileCompressed.
            if (archive)
            {
                Compess(fileName, fileName + ".md");
                File.Delete(fileName);
                File.Move(fileName + ".md", fileName);
            }
            return fileName;
        }
        #endregion

        #region ReadChanges

        public T ReadChanges<T>(string dump_name)
        {
            dump_name = Path.Combine(_workDirectory, dump_name + CHANGES_EXTENSION);
            return ReadChanges<T>(dump_name, string.Empty);
        }

        public T ReadChanges<T>(string fileName, string CHANGES_EXTENSION)
        {
            object res = default(T);
            // A missing file is not an error: the caller gets default(T), for example null for a
            // class type.
            if (!File.Exists(fileName))
            {
                return default(T);
            }
            using (Stream stream = GetInputStrem(fileName))
            {
                BinaryFormatter format = new BinaryFormatter();
                // The cast throws InvalidCastException if the stored object is not a T.
                res = (T)format.Deserialize(stream);
            }
            return (T)res;

        }

        /// <summary>
        /// IsFileCompressed opens the file a second time to peek at its header, and File.OpenRead
        /// shares read access, so both opens succeed. The caller owns and must dispose the returned
        /// stream, which is either plain or wrapped in a decompressing GZipStream.
        /// </summary>
        private Stream GetInputStrem(string filename)
        {
            Stream inputChangesFile = File.OpenRead(filename);
            bool isZipped = IsFileCompressed(filename);
            if (!isZipped)
                return inputChangesFile;
            else
                return new GZipStream(inputChangesFile, CompressionMode.Decompress);
        }

        #endregion

        #region Dates

        public List<DateTime> GetfromDatetoDateChanges(List<DateTime> m_list, DateTime date1, DateTime date2)
        {
            List<DateTime> r_list = new List<DateTime>();
            foreach (DateTime dt in m_list)
            {
                try
                {
                    // The range is open at date1 and closed at date2: with date1 = D and date2 = D
                    // plus two days, a change at D is left out and one at D plus two days is kept.
                    if (dt > date1 && dt <= date2)
                        r_list.Add(dt);
                }
                catch (Exception) { }
            }
            return r_list;
        }

        public List<DateTime> GetAvailableChanges(string pathToDump, string prod_ext)
        {
            List<DateTime> Audits = new List<DateTime>();
            DateTime dt;
            // Matches names ending in prod_ext followed by ".changes"; the parser below receives
            // the same combined suffix.
            string[] _fileNames = Directory.GetFiles(pathToDump, "*" + GetChangesFileFullExt(prod_ext));
            foreach (string str in _fileNames)
            {
                try
                {
                    dt = AD_Utils.ParseDateTime(Path.GetFileName(str), GetChangesFileFullExt(prod_ext));
                    // If the parser returns DateTime.MinValue or throws, that file is left out and
                    // the scan goes on.
                    if (dt != DateTime.MinValue)
                        Audits.Add(dt);
                }
                catch (Exception) { }
            }
            return Audits;
        }

        #endregion

        #region Helpers
        public string GetChangesFileFullExt(string extension)
        {
            return extension + CHANGES_EXTENSION;
        }

        public string ConstructChangesFileName(DateTime dt, string extension)
        {
            string day = string.Empty;
            // Joins the AD_Utils timestamp part to the extension with an underscore;
            // CHANGES_EXTENSION is not added here.
            day = AD_Utils.ConstructFileName(dt) + "_" + extension;
            return day;
        }
        #endregion

        #region Archive
        /// <summary>
        /// Determines whether a file is compressed or not by the first 2 bytes in the file.
        /// </summary>
        /// <param name="filename">Compressed file.</param>
        /// <returns>true if file is compressed.</returns>
        public static bool IsFileCompressed(String filename)
        {
            int[] GZIP_MAGIC_FILE_HEADER = { 31, 139 };

            bool compressed = true;
            using (FileStream stream = File.OpenRead(filename))
            {
                foreach (int headerByte in GZIP_MAGIC_FILE_HEADER)
                {
                    // ReadByte returns -1 at end of file, so a file shorter than two bytes,
                    // including an empty one, counts as not compressed.
                    if (headerByte != stream.ReadByte())
                    {
                        compressed = false;
                        break;
                    }
                }
            }

            return compressed;
        }
        #endregion


    }
}
