using System.IO;
using ICSharpCode.SharpZipLib.GZip;

namespace RepositoryLib
{
    /// <summary>A gzip repository file, unpacked to a temporary file while it is in use.</summary>
    public class CompressedFile
    {
        private readonly string path;
        private string unpacked;

        public CompressedFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Unpacks the file and returns the unpacked copy's path; a file that is not gzip gives
        /// back its own path.
        /// </summary>
        public string BeginUsingWithSharpZipLib()
        {
            StopUsing();
            string temp = Path.GetTempFileName();
            try
            {
                using (Stream input = new GZipInputStream(File.OpenRead(path)))
                using (Stream output = File.Create(temp))
                    input.CopyTo(output);
            }
            catch (GZipException)
            {
                File.Delete(temp);
                return path;
            }
            unpacked = temp;
            return unpacked;
        }

        /// <summary>Deletes the unpacked copy.</summary>
        public void StopUsing()
        {
            if (unpacked != null)
                File.Delete(unpacked);
            unpacked = null;
        }
    }
}
