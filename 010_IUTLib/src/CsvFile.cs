using System;
using System.IO;
using System.Globalization;

namespace IUTLib
{
    /// <summary>
    /// Represents a CSV file.
    /// </summary>
    public class CsvFile : IDisposable
    {
        private StreamWriter writer = null;
        private bool disposed = false;
        private string fileName = string.Empty;
        /// <summary>
        /// Follows the current culture's list separator so spreadsheets in that locale split the
        /// columns.
        /// </summary>
        private string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        /// <summary>
        /// Marks that the next value starts a line and must not be preceded by a separator.
        /// </summary>
        private bool isFirstLine = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvFile">CsvFile</see> class
        /// based on the specified file.
        /// </summary>
        /// <param name="outputFile">The file for writing.</param>
        public CsvFile(string outputFile)
        {
            fileName = outputFile;

            // Must run before the writer opens, so every line uses one separator.
            AvoidConflictsWithDecimalSeparator();
            // An existing file is replaced, not appended to; the error trace only records that.
            DeleteIfExists();

            writer = new StreamWriter(outputFile);
        }

        /// <summary>
        /// Gets the name of the CSV file.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Remove the CSV if there is one already.
        /// </summary>
        private void DeleteIfExists()
        {
            if (File.Exists(fileName))
            {
                System.Diagnostics.Trace.TraceError(string.Format("File {0} already exists", FileName));

                File.Delete(FileName);
            }
        }

        /// <summary>
        /// Appends the specified value to the end of the current file
        /// followed by list separator.
        /// </summary>
        /// <param name="value">The string to append to the file.</param>
        public void AppendValue(string value)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(ToString());
            }

            if (isFirstLine)
            {
                isFirstLine = false;
            }
            else
            {
                writer.Write(separator);
            }

            // Values holding the separator, a quote or a line break are quoted with inner quotes
            // doubled: a"b becomes "a""b".
            if (value.Contains(separator) || value.Contains("\"") || value.Contains(Environment.NewLine))
            {
                value = value.Replace("\"", "\"\"");
                value = "\"" + value + "\"";
            }

            writer.Write(value);
        }

        /// <summary>
        /// Adds a new line break.
        /// </summary>
        public void InsertNewLine()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(ToString());
            }

            writer.Write(Environment.NewLine);
            isFirstLine = true;
        }

        /// <summary>
        /// Ensures that if the decimal separator is the same as the list separator
        /// then the list separator will be assigned a comma.
        /// </summary>
        private void AvoidConflictsWithDecimalSeparator()
        {
            // With a comma decimal mark and a comma list separator, numbers would split into two
            // cells; the comma is used then instead.
            if (string.Equals(separator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
            {
                separator = ",";
            }
        }

        /// <summary>
        /// Releases all resources used by the <see cref="CsvFile">CsvFile</see> class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees all resources (managed and unmanaged) used by the <see cref="CsvFile">CsvFile</see> class.
        /// </summary>
        /// <param name="disposing">Specifies whether to release managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Safe to call more than once; only the first call acts.
            if (!this.disposed)
            {
                // The finalizer passes false, so the writer is never touched from the finalizer
                // thread.
                if (disposing)
                {
                    if (this.writer != null)
                    {
                        try
                        {
                            this.writer.Flush();
                            this.writer.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // Flush errors are logged, not thrown, so Dispose never fails on a
                            // full disk; data may be lost silently.
                            System.Diagnostics.Trace.TraceError("Writing to CSV file " +
                                this.fileName + " was failed because: " + ex);
                        }
                    }
                }
                this.disposed = true;
            }
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup
        /// operations before the <see cref="CsvFile">CsvFile</see> class will
        /// be reclaimed by garbage collection.
        /// </summary>
        ~CsvFile()
        {
            Dispose(false);
        }

        /// <summary>
        /// Closes the writer so that the file can be used.
        /// </summary>
        internal void CloseWriter()
        {
            // Marks the file disposed, so any later append or new line throws
            // ObjectDisposedException.
            if (!this.disposed && this.writer != null)
            {
                this.writer.Close();
                this.writer.Dispose();
                this.disposed = true;
            }
        }
    }
}
