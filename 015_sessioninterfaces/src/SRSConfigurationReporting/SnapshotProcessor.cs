/*
 * Streams a snapshot file line by line into the database. Subclasses supply opening and closing of
 * the reader; each line goes through the SnapshotParser, and the results build up in a buffer. The
 * buffer is handed to ConfRepGeneralWorkflow.SaveSnapshotToDatabase when it reaches the record
 * limit, and whatever remains after the last line is written the same way.
 */
using System.Collections.Generic;
using System.IO;
using PrivaLio;
using System.Diagnostics;
using sessioninterfaces;

namespace sessioninterfaces.SRSConfigurationReporting
{
	public abstract class SnapshotProcessor
	{
		/// <summary>
		/// The subclass opens the file and returns a reader, which is stored in stream.
		/// </summary>
		protected abstract StreamReader GetStream(string fileName);
		/// <summary>
		/// Called from finally on every path, and also earlier for an empty file, so it must
		/// tolerate a repeated call.
		/// </summary>
		protected abstract void CloseStream();
		protected StreamReader stream;
		int maxRecordsForWriting;
		string domainName;
		ConfRepGeneralWorkflow saveToDB;
		SnapshotParser parser;
		/// <summary>
		/// The parser must not be null; its domain is copied once, here.
		/// </summary>
		public SnapshotProcessor(int mxRecords, ConfRepGeneralWorkflow writerToDB, SnapshotParser snapParser)
		{
			this.maxRecordsForWriting = mxRecords;
			this.saveToDB = writerToDB;
			this.parser = snapParser;
			this.domainName = parser.Domain;
		}
		public void SnapshotToDatabase(string fileName)
		{
			this.SnapshotToDatabase(fileName, domainName, saveToDB);
		}

		public void SnapshotToDatabase(string fileName, string domain, ConfRepGeneralWorkflow writerToDB)
		{
			int peek;
			List<IConfRepPropertyValue> pvals = new List<IConfRepPropertyValue>();
			try
			{
				stream = GetStream(fileName);
				peek = stream.Peek();
				// Peek returns -1 at the end of the stream, so an empty file is traced and nothing
				// is written.
				if (peek < 0)
				{
					Trace.TraceError(ConfParameterSources.EmptyFile, fileName);
					CloseStream();
				}
				else
				{
					// The session date is parsed from the file name before the first line is
					// parsed.
					parser.SessionDate = AD_Utils.ParseDateTime(fileName, string.Empty);
					string line = stream.ReadLine();
					while (line != null)
					{
						pvals.AddRange((IEnumerable<IConfRepPropertyValue>)parser.GetParsedObjectList(line));
						// A batch can go over the limit: with a limit of 1000 and 300 values per
						// line, the fourth line brings the count to 1200, and all 1200 are written
						// together.
						if (pvals.Count >= this.maxRecordsForWriting)
						{
							writerToDB.SaveSnapshotToDatabase(pvals);
							pvals.Clear();
							// Clearing the buffer and collecting garbage after each write keeps
							// memory at about one batch.
							AD_Utils.Perform_GC();
						}
						line = stream.ReadLine();
					}
					if (pvals.Count >= 0)
					{
						writerToDB.SaveSnapshotToDatabase(pvals);
						pvals.Clear();
						AD_Utils.Perform_GC();
					}
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				CloseStream();
			}
		}
	}
}
