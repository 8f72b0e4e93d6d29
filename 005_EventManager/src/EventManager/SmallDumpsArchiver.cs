/*
 * Merges the compressed small-dump files that one server keeps for one event log in the repository
 * into a single file, then does the same for the matching RCA files. Run lists the server folder,
 * parses each name into an AdevtFile, sorts them, drops those at or before an optional boundary
 * file, and writes every line of each unpacked file into one new file named for the first start
 * and the last end. The merged file is packed, the sources are deleted, and RCAJoiner repeats
 * these steps for RCA files, skipping those whose dump failed. Both methods add to the shared
 * _joinedFiles list and may set _resultFileName.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using RepositoryLib;
using ELMLib;
using System.IO;
using EventManager.RCA;
using CollectEngineLib;

namespace EventManager
{
    public class SmallDumpsArchiver
	{
		#region Properties
		/// <summary>
		/// When not empty, marks a boundary: files that compare at or before it are left out of
		/// both merges.
		/// </summary>
		private readonly string _fromfileName = string.Empty;
        /// <summary>
        /// Paths whose lines were copied, filled first by Run and then by RCAJoiner; every path in
        /// it is deleted once a packed result exists, and the list is not cleared between the two
        /// steps.
        /// </summary>
        private readonly List<string> _joinedFiles = new List<string>();
		private readonly string _logName = string.Empty;
		private readonly string _repositoryPath = string.Empty;
		private readonly string _serverName = string.Empty;
        /// <summary>
        /// Server name, an underscore and the result's file name; set on the early returns with
        /// fewer than two files and after a successful merge, and RCAJoiner may overwrite it.
        /// </summary>
        private string _resultFileName = string.Empty;

		public string RepositoryPath
		{
			get { return _repositoryPath; }
		}

		public string ServerName
		{
			get { return _serverName; }
		}

		public string LogName
		{
			get { return _logName; }
		}

        public string FromFileName
		{
			get { return _fromfileName; }
		}

        public string ResultFileName
        {
            get { return _resultFileName; }
        }

        public List<string> JoinedFiles
        {
            get { return _joinedFiles; }
        }

        #endregion

        /// <summary>
        /// Only stores the values; Run itself skips all work when the log, server or repository
        /// path is empty.
        /// </summary>
        public SmallDumpsArchiver( string repositoryPath, string serverName, string logName,string fromfileName )
		{
			_repositoryPath = repositoryPath;
			_serverName = serverName;
			_logName = logName;
			_fromfileName = fromfileName;
		}

		/// <summary>
		/// Entry for a callback that passes an AutoResetEvent as state; any other state returns at
		/// once without working or signalling, otherwise the event is set after the synchronous Run
		/// so a waiting thread can go on.
		/// </summary>
		public void Run( object state )
		{
			AutoResetEvent asyncEvent = state as AutoResetEvent;

			if ( null == asyncEvent )
			{
				return;
			}

			this.Run();
			asyncEvent.Set();
		}

		public void Run()
		{
            Tracer.TraceInfo( 10, string.Format( I18n.In.TheRepackingOfTheLogBeganMessage, _logName, _serverName ) );

            // All three values are needed for the folder path and search pattern; if any is null
            // or empty only the start trace is written.
            if ( !string.IsNullOrEmpty( _logName ) && !string.IsNullOrEmpty( _serverName ) && !string.IsNullOrEmpty( _repositoryPath ) )
            {
                string pathServer = Path.Combine( _repositoryPath, _serverName );

                List<string> rcaFailedFiles = new List<string>();

                // No server folder means nothing to merge; _resultFileName stays as it was.
                if ( !Directory.Exists( pathServer ) )
                {
                    return;
                }

                try
                {
                    // The log's value from LogsInfo.GetHashCode followed by the small-dump suffix
                    // constant, so only this log's files in the top folder match.
                    string search_pattern = LogsInfoManager.LogsInfo.GetHashCode( _logName ) + SmallDumps.RCSD_4_smdp_gz;
                    List<string> s2 = new List<string>( Directory.GetFiles( pathServer, search_pattern, SearchOption.TopDirectoryOnly ) );
                    List<string> s3 = new List<string>();

                    foreach ( string ss1 in s2 )
                    {
                        string ss2 = string.Empty;
                        // Only names containing ".rcsd" in any case are kept, and in each the
                        // log's hash value is replaced by server_log before it is parsed into an
                        // AdevtFile.
                        Match m = Regex.Match( ss1, "(.*)(\\.rcsd)(.*)", RegexOptions.IgnoreCase );
                        if ( m.Success )
                        {
                            ss2 = ss1.Replace( LogsInfoManager.LogsInfo.GetHashCode( _logName ), _serverName + "_" + _logName );
                            s3.Add( ss2 );
                        }
                    }

                    List<AdevtFile> allSmallDumpFiles = s3.ConvertAll( name => new AdevtFile( name ) );
                    // Sorting uses AdevtFile's own comparison, the same one used for the boundary,
                    // so the first and last items give the merged range.
                    allSmallDumpFiles.Sort();

                    if ( allSmallDumpFiles.Count == 0 )
                    {
                        return;
                    }

                    // [fd-1521]: ARGS
                    if ( !string.IsNullOrEmpty( _fromfileName ) )
                    {
                        AdevtFile fromFile = new AdevtFile( _fromfileName );
                        // A file equal to the boundary is also removed, so the boundary itself is
                        // not merged again.
                        allSmallDumpFiles.RemoveAll( x => x.CompareTo( fromFile ) <= 0 );
                    }

                    // With zero or one file left nothing is joined; the name here comes from the
                    // last path of the unsorted listing s2, not from the filtered list.
                    if ( allSmallDumpFiles.Count < 2 )
                    {
                        _resultFileName = _serverName + "_" + Path.GetFileName( s2[s2.Count - 1] );
                        return;
                    }

                    AdevtFile firstSmallDumpFile = allSmallDumpFiles[0];
                    AdevtFile lastSmallDumpFile = allSmallDumpFiles[allSmallDumpFiles.Count - 1];

                    // Describes the merged range, e.g. files covering records 1 to 100 and 101 to
                    // 250 give a file named for records 1 to 250 with the first start date and
                    // last end date.
                    AdevtFile samllDumpFile = new AdevtFile();
                    samllDumpFile.ComputerName = _serverName;
                    samllDumpFile.EventLogName = _logName;
                    samllDumpFile.StartDateTime = firstSmallDumpFile.StartDateTime;
                    samllDumpFile.StartRecordNumber = firstSmallDumpFile.StartRecordNumber;
                    samllDumpFile.EndDateTime = lastSmallDumpFile.EndDateTime;
                    samllDumpFile.EndRecordNumber = lastSmallDumpFile.EndRecordNumber;
                    // Built with the log's hash value rather than server_log, matching how names
                    // appear on disk.
                    string resultRepoFile = Path.Combine( pathServer, AdevtFile.CreateNewFileName( LogsInfoManager.LogsInfo.GetHashCode( samllDumpFile.EventLogName ), samllDumpFile.StartRecordNumber, samllDumpFile.StartDateTime, samllDumpFile.EndRecordNumber, samllDumpFile.EndDateTime ) );

                    int recordsCount = 0;
                    string fileName = string.Empty;
                    // Creates or overwrites the merged file; it holds plain text until packed
                    // below.
                    using ( StreamWriter sw = new StreamWriter( resultRepoFile ) )
                    {
                        foreach ( AdevtFile ss in allSmallDumpFiles )
                        {
                            try
                            {
                                // Rebuilds the on-disk path from the parsed parts, because the
                                // listed names carry server_log instead of the hash value.
                                fileName = Path.Combine( pathServer, AdevtFile.CreateNewFileName( LogsInfoManager.LogsInfo.GetHashCode( ss.EventLogName ), ss.StartRecordNumber, ss.StartDateTime, ss.EndRecordNumber, ss.EndDateTime ) );

                                CompressedFile f1 = new CompressedFile( fileName );
                                try
                                {
                                    // A returned path equal to the input is taken to mean the file
                                    // was not unpacked; throwing sends it to the per-file catch so
                                    // the other files still merge.
                                    string f = f1.BeginUsingWithSharpZipLib();
                                    if ( f == fileName )
                                    {
                                        throw new Exception( "File does not compressed" );
                                    }

                                    using ( StreamReader r = new StreamReader( f ) )
                                    {
                                        while ( !r.EndOfStream )
                                        {
                                            string t = r.ReadLine();
                                            sw.WriteLine( t );
                                            // Each line counts as one record in the success trace.
                                            recordsCount++;
                                        }
                                    }
                                    // Added only after all lines are copied, so a file that fails
                                    // part way is not deleted later.
                                    _joinedFiles.Add( fileName );
                                }
                                finally
                                {
                                    // Ends use of the unpacked copy whether reading succeeded or
                                    // threw.
                                    f1.StopUsing();
                                }
                            }
                            catch ( Exception exc1 )
                            {
                                // The path with the dump suffix swapped for the RCA suffix goes to
                                // RCAJoiner, which skips RCA files in this list.
                                rcaFailedFiles.Add( fileName.Replace( SmallDumps.RCSD_4_smdp_gz, SmallDumps.RCA_4_smdp_gz ) );
                                Trace.TraceWarning( "Join smalld-dumps(. 4.smdp.gz files) - FAILURE File: {0}", exc1 );
                            }
                        }
                    }

                    CollectEngineLib.IFileCompress fileCompress = new CollectEngineLib.FileCompressClass();
                    string resultRepoFile2 = resultRepoFile + EventLogFileExt.EventManagerExtension.ZIP_EXT;
                    fileCompress.PackFile( resultRepoFile, resultRepoFile2 );
                    // If packing left no archive, the sources and the plain merged file stay and
                    // RCAJoiner does not run.
                    if ( !File.Exists( resultRepoFile2 ) )
                    {
                        return;
                    }

                    // Sources are deleted only after the archive exists.
                    foreach ( string x in _joinedFiles )
                    {
                        File.Delete( x );
                    }

                    // The plain merged file is replaced by the packed one under the same name, so
                    // the result keeps its range-based name.
                    File.Delete( resultRepoFile );
                    File.Copy( resultRepoFile2, resultRepoFile );
                    File.Delete( resultRepoFile2 );

                    _resultFileName = _serverName + "_" + Path.GetFileName( resultRepoFile );
                    Tracer.TraceInfo( 10, string.Format( I18n.In.TheRepackingOfTheLogSucceededMessage, _serverName, _logName, recordsCount, _joinedFiles.Count ) );
                    // The RCA result name is the merged dump name with the suffix swapped, so both
                    // outputs share one range.
                    RCAJoiner( rcaFailedFiles, Path.GetFileName( resultRepoFile ).Replace( SmallDumps.RCSD_4_smdp_gz, SmallDumps.RCA_4_smdp_gz ) );
                }
                catch ( Exception e2 )
                {
                    // Any other failure, e.g. while listing, writing or deleting, ends the merge
                    // after tracing; files already deleted stay deleted.
                    Trace.TraceError( "Join smalld-dumps (. 4.smdp.gz files) - NOT COMPLETED Reason: " + e2.Message + "StackTrace: " + e2.StackTrace );
                }

            }
		}

        /// <summary>
        /// Repeats Run's steps for RCA files parsed as DescriptionFile, writing into fileName
        /// inside the server folder and skipping names listed in failedFiles.
        /// </summary>
        private void RCAJoiner( List<string> failedFiles, string fileName )
        {
            try
            {
                // Suppose, RCA storage is here:
                string pathServer = Path.Combine( _repositoryPath, _serverName );

                // Suppose, it is RCA storage files to join collections of rca
                string search_pattern = LogsInfoManager.LogsInfo.GetHashCode( _logName ) + SmallDumps.RCA_4_smdp_gz;
                List<string> rcaFiles = new List<string>( Directory.GetFiles( pathServer, search_pattern, SearchOption.TopDirectoryOnly ) );
                List<string> rcaFilesForJoin = new List<string>();

                foreach ( string name in rcaFiles )
                {
                    string name1 = name;
                    string tmpName = string.Empty;
                    Match m = Regex.Match( name1, "(.*)(\\.rca)(.*)", RegexOptions.IgnoreCase );
                    // A name is skipped when it lacks ".rca" or when its full listed path, before
                    // the hash value is replaced, is in failedFiles.
                    bool bm = !m.Success || failedFiles.Contains( name1 );
                    if ( bm )
                    {
                        continue;
                    }

                    tmpName = name1.Replace( LogsInfoManager.LogsInfo.GetHashCode( _logName ), _serverName + "_" + _logName );
                    rcaFilesForJoin.Add( tmpName );
                }

                List<DescriptionFile> allRcaFiles = rcaFilesForJoin.ConvertAll( name => new DescriptionFile( name ) );
                allRcaFiles.Sort();

                if ( allRcaFiles.Count == 0 )
                {
                    return;
                }

                // [fd-1521]: ARGS
                if ( !string.IsNullOrEmpty( _fromfileName ) )
                {
                    DescriptionFile d1 = new DescriptionFile( _fromfileName );
                    allRcaFiles.RemoveAll( x => x.CompareTo( d1 ) <= 0 );
                }

                // With fewer than two RCA files, _resultFileName is overwritten with the RCA name
                // and no RCA merge happens.
                if ( allRcaFiles.Count < 2 )
                {
                    _resultFileName = _serverName + "_" + fileName;
                    return;
                }

                string resultRcaFile = Path.Combine( pathServer, fileName );
                int recordsCount = 0;
                using ( StreamWriter outofs = new StreamWriter( resultRcaFile ) )
                {
                    foreach ( DescriptionFile rcaFile in allRcaFiles )
                    {
                        try
                        {
                            // Rebuilt from the parsed parts with the hash value, as in Run.
                            string oneRcaFile = Path.Combine( pathServer, DescriptionFile.CreateNewFileName( LogsInfoManager.LogsInfo.GetHashCode( rcaFile.EventLogName ), rcaFile.StartRecordNumber, rcaFile.StartDateTime, rcaFile.EndRecordNumber, rcaFile.EndDateTime ) );

                            CompressedFile f1 = new CompressedFile( oneRcaFile );
                            string f = f1.BeginUsingWithSharpZipLib();
                            if ( f == oneRcaFile )
                            {
                                throw new Exception( "File does not compressed" );
                            }
                            
                            using ( StreamReader r = new StreamReader( f ) )
                            {
                                while ( !r.EndOfStream )
                                {
                                    string t = r.ReadLine();
                                    outofs.WriteLine( t );
                                    recordsCount++;
                                }
                            }
                            // StopUsing and adding to _joinedFiles happen only when the whole file
                            // was read; on an exception neither runs.
                            f1.StopUsing();
                            _joinedFiles.Add( oneRcaFile );
                        }
                        catch ( Exception exc1 )
                        {
                            Trace.TraceWarning( "Join RCA (. 4.smdp.gz files) - FAILURE File: {0}", exc1 );
                        }
                    }
                }

                CollectEngineLib.IFileCompress fileCompress = new CollectEngineLib.FileCompressClass();
                string resultRepoFile2 = resultRcaFile + EventLogFileExt.EventManagerExtension.ZIP_EXT; 
                // Packs to a side file first, so the plain merged RCA file remains if no archive
                // appears.
                fileCompress.PackFile( resultRcaFile, resultRepoFile2 );
                if ( !File.Exists( resultRepoFile2 ) )
                {
                    return;
                }            

                // The loop also covers the dump paths Run added before.
                foreach ( string x in _joinedFiles )
                {
                    File.Delete( x );
                }

                File.Delete( resultRcaFile );
                // Puts the packed data back under the range-based RCA name.
                File.Copy( resultRepoFile2, resultRcaFile );
                File.Delete( resultRepoFile2 );
            }
            catch ( Exception e2 )
            {
                // Failures here are only traced; Run's dump result is already in place.
                Trace.TraceError( "Join RCA (. 4.smdp.gz files) - NOT COMPLETED Reason: " + e2.ToString() );
            }
        }
	}
}
