/*
 * Collects event logs from several servers in parallel and returns one report per collected log,
 * plus a status report for a failed server. AddServer registers one ServerJob per distinct server
 * name. Collect clears the shared report list, queues every job on the thread pool and blocks
 * until each job signals its DoneEvent. Each worker picks an access mode from an INI file beside
 * the executable and reads the UseWMI registry flag. It then adds one engine task per filtered
 * log, resuming after the last record stored in the server's repository folder, runs the session
 * and turns each task result into a CollectReportEx appended under a lock. GetLogNames is a
 * separate static helper that runs a one-off session to list a server's enabled logs.
 */
namespace EventManager
{
	using System;

	using System.Collections.Generic;

	using System.Diagnostics;

	using System.IO;

	using System.Text.RegularExpressions;

	using System.Threading;

	using ELMLib;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;
	using PrivaLio;
	using CollectEngineLib;
	using EventCollectorLib;
	using RepositoryLib;

	/// <summary>
	/// Collect clears and refills the same _reports list and returns that list itself, so a later
	/// Collect call empties a list returned earlier.
	/// </summary>
	public class EventCollectorEx
	{
		/// <summary>
		/// Jobs stay registered across Collect calls; each one owns the DoneEvent its worker sets.
		/// </summary>
		private readonly List<ServerJob> _scanItems = new List<ServerJob>();
		private readonly List<CollectReportEx> _reports = new List<CollectReportEx>();
		/// <summary>
		/// Root folder; each server gets a subfolder named after it.
		/// </summary>
		private readonly string _repositoryPath = string.Empty;

		/// <summary>
		/// Chosen per server by GetCollectMode; Disabled makes the worker return without a session
		/// or a report.
		/// </summary>
		private enum CollectMode
		{
			NoAgentsOnly,
			UseAgentsOnly,
			Disabled
		}
		                         

		#region Constructors
		public EventCollectorEx( string perositoryPath )
		{
			this._repositoryPath = perositoryPath;
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// The duplicate check is exact, case-sensitive string equality; a repeated name is
		/// ignored, and the first call's useAgents and filters are kept.
		/// </summary>
		public void AddServer( string server, bool useAgents, Filters filters )
		{
			ServerJob settings = this._scanItems.Find( delegate( ServerJob item )
			{
				return item.ServerName == server;
			} );
			if( settings == null )
				this._scanItems.Add( new ServerJob( server, useAgents, filters ) );

		}

		
		/// <summary>
		/// Reports from different servers are appended as workers finish, so their order depends on
		/// thread timing, not on the order of AddServer calls.
		/// </summary>
		public List< CollectReportEx > Collect()
		{
			_reports.Clear();

			List< AutoResetEvent > waitHandles = new List< AutoResetEvent >( _scanItems.Count );

			foreach( ServerJob scanUnit in _scanItems )
			{
				waitHandles.Add( scanUnit.DoneEvent );
				// ThreadProc receives the job as its state object.
				ThreadPool.QueueUserWorkItem( ThreadProc, scanUnit );
			}

			WaitHandle[] handles = null;
			try
			{
				handles = waitHandles.ToArray();
			}
			catch( Exception ex )
			{
				Trace.TraceError( ex.Message );
				int i = 0;
				foreach( WaitHandle handle in handles )
				{
					if( handle == null )
						Trace.TraceError( "No." + i );
					else
						Trace.TraceInformation( "handle[" + handle.Handle );
					++i;
				}
			}
			// Waits on each handle in turn; returning means every job has set its event. Because
			// these are AutoResetEvents, each wait also resets its event for the next Collect.
			// With no servers this returns the empty list at once.
			if( handles.Length > 0 )
			{
				foreach( AutoResetEvent handle in handles )
				{
					WaitHandle.WaitAny( new WaitHandle[]{ handle } );
				}
			}
			
			return _reports;
		}

		
		/// <summary>
		/// Locking is required because several pool threads append reports concurrently.
		/// </summary>
		private void AddReport( CollectReportEx report )
		{
			lock ( this._reports )
			{
				_reports.Add( report );
			}
		}

		/// <summary>
		/// Returns (Name, DisplayName) pairs, with Name repeated when DisplayName is empty;
		/// disabled logs are never listed.
		/// </summary>
		public static List< KeyValuePair< string, string > > GetLogNames( string serverName, bool useAgents, bool countEmpty )
		{
			// Stays true unless the registry value exists and equals 0; a missing value defaults
			// to 1, and any read or cast error is swallowed, keeping true.
			bool useWMI = true;
			try
			{
				string subKeyName = Updater.GetKey( @"Software\CalleRen\EventLogAdmin\Event Log Combiner" );
				RegistryKey key = Registry.LocalMachine.OpenSubKey( subKeyName, true );
				if( key != null )
				useWMI = 0 != ( int ) key.GetValue( "UseWMI", 1 );
			}
			catch 
			{
			}

			ICollectEngine_3 engine = new CollectEngine_3Class();
			CollectSession session = engine.CreateSession( serverName, useAgents, true, useWMI );

			// A throwaway task with the temp folder as save path, position zero and no filter; of
			// its result, only LogInfoList is read.
			ITaskConfig task = new TaskConfigClass();
			task.SetSavePath( Path.GetTempPath() );
			task.SetEventLog( "event log" );
			task.SetLastPosition( 0, 0 );
			task.SetFilter( string.Empty );
			task.SeekLastFirstRun = false;
			task.PreferredAPI = 1;

			string taskCookie = task.Commit();

			string session_cookie1 = session.AddTask( taskCookie );

			// Run receives Program.ProductGuid with every "THREAD_NAME" removed and the result
			// trimmed, the same argument ThreadProc passes.
			session.Run( Program.ProductGuid.Replace( "THREAD_NAME", string.Empty ).Trim() );

			ITaskResult2 taskResult = new TaskResult2Class();
			taskResult.Init( session.GetTaskResult( session_cookie1 ) );

			List< KeyValuePair< string, string > > logNames = new List< KeyValuePair< string, string > >();
			foreach( object log in taskResult.LogInfoList as object[] )
			{
				ILogInfo info = ( ILogInfo )log;
				// Equivalent to Enabled && (countEmpty || NumOfRecords > 0): with countEmpty
				// false, an enabled log holding 0 records is skipped.
				if( ( info.Enabled && countEmpty )
				 || ( info.Enabled && !countEmpty && info.NumOfRecords > 0 ) )
				{
					if( !string.IsNullOrEmpty( info.DisplayName ) )
						logNames.Add( new KeyValuePair< string, string >( info.Name, info.DisplayName ) );
					else
						logNames.Add( new KeyValuePair< string, string >( info.Name, info.Name ) );
				}
			}
			return logNames;
		}

		/// <summary>
		/// Runs on a pool thread for one ServerJob; the finally block sets DoneEvent after normal
		/// completion, the Disabled early return or a caught exception, which lets Collect proceed.
		/// </summary>
		private void ThreadProc( object obj )
		{
			ServerJob scanUnit = null;

			try
			{
				try
				{
					if( ( scanUnit = obj as ServerJob ) == null )
						return;
				}
				catch( Exception castEx )
				{
					Tracer.TraceError( 0, StringResources.LookupString( -151550523 ) + castEx );
					throw;
				}

				Tracer.TraceInfo( 0, string.Concat( StringResources.LookupString( -151550471 ),
				                                    scanUnit.ServerName,
				                                    StringResources.LookupString( -151550588 ),
				                                    DateTime.Now.ToLongTimeString() ) );

				// E.g. root C:\Repo and server SRV1 give C:\Repo\SRV1\ with a trailing separator.
				string repositoryDir = string.Concat(this._repositoryPath, Path.DirectorySeparatorChar, scanUnit.ServerName, Path.DirectorySeparatorChar);

				//==============================================

				bool useAgents = false;

				// An INI entry for this server can override the caller's useAgents choice.
				CollectMode collectMode = GetCollectMode( scanUnit.ServerName, scanUnit.UseAgents ); // determining of ways of access
				// The finally block still logs the end time and signals DoneEvent, but no report
				// is added for a disabled server.
				if( collectMode == CollectMode.Disabled )
				{
					Tracer.TraceInfo( 0, string.Format( StringResources.LookupString( -151550567 ), scanUnit.ServerName ) );
					return;
				}
				if( collectMode == CollectMode.UseAgentsOnly )
				{
					useAgents = true;
					Tracer.TraceInfo( 0, string.Format( StringResources.LookupString( -151550647 ), scanUnit.ServerName ) );
				}

				//==============================================

				bool useWMI = true;
				// The same UseWMI lookup as in GetLogNames: only a stored 0 disables WMI.
				try  // getting use WMI value from registry
				{
					string subKeyName = Updater.GetKey( @"Software\CalleRen\EventLogAdmin\Event Log Combiner" );
					RegistryKey key = Registry.LocalMachine.OpenSubKey( subKeyName, true );
					if( key != null )
						useWMI = 0 != ( int ) key.GetValue( "UseWMI", 1 );
				}
				catch
				{
				}

				// creating the collecting engine
				ICollectEngine_3 engine = new CollectEngine_3Class();
				// implementation of scanning session
				CollectSession session = (CollectSession)engine.CreateSession( scanUnit.ServerName, useAgents, true, useWMI );

				//----------------------------------------------------

				List< string > sessionCookies = new List< string >();
				// adding task for each event log checked to be scanned
				foreach( IECEventLog log in scanUnit.EventFilters.EventLogs )
				{
					// Passed by ref to GetLastStoredEvent, which may replace them; the resulting
					// values become the task's start position.
					uint lastRecordNumber = 0;
					uint eventlogSize = uint.MaxValue;

					// Checked for each log so the folder exists before GetFiles; after the first
					// iteration it is already present.
					if( !Directory.Exists( repositoryDir ) )
						Directory.CreateDirectory( repositoryDir );

					var files = new List<string>( Directory.GetFiles( repositoryDir, string.Concat("*.",Repository._repositoryExt), SearchOption.TopDirectoryOnly ) );
					
					for (int i=0; i<files.Count; ++i)
					{
						string fileName = Path.GetFileName( files[ i ] );
						// The greedy dom group takes everything up to the last two underscores:
						// "A_B_C_D.ext" gives dom "A_B", dh "C", log "D".
						Match m = Regex.Match( fileName , "(?<dom>.+)_(?<dh>[^_\\.]+)_(?<log>.+)\\."+Repository._repositoryExt, RegexOptions.IgnoreCase );
						if( m.Success )
						{
							// Only the in-memory path list changes, not files on disk: in a
							// matching path the log's hash-code string becomes ServerName_LogName
							// with spaces removed, e.g. SRV1 and "Directory Service" give
							// "SRV1_DirectoryService".
							files[ i ] = files[ i ].Replace( ELMLib.LogsInfoManager.LogsInfo.GetHashCode( log.Name ), string.Concat(scanUnit.ServerName,"_",
																					  log.Name.Replace(" ","")));
						}
					}

					//=======================

					Repository.GetLastStoredEvent( repositoryDir
					                             , scanUnit.ServerName
					                             , log.Name.Replace(" ","")
					                             , ref lastRecordNumber
					                             , ref eventlogSize, false
					                             ,files); // getting the last collected record number

					Tracer.TraceInfo( 10, string.Format("Last collected record for log {0} = {1}",log.Name,lastRecordNumber ));

					ITaskConfig task = new TaskConfigClass();
					// initialization of task for the collecting engine
					
					string xmlConf = ELMLib.LogsInfoManager.LogsInfo.GetHashCode(log.Name);

					task.CollectEventResources( true );
					task.ResolveComputerName( true );
					task.UseCompactLogName(  xmlConf );
					
					task.ResolveSIDs = true;

					task.SetSavePath( repositoryDir );
					task.SetEventLog( log.Name );
					// Resumes where the repository left off.
					task.SetLastPosition( lastRecordNumber, eventlogSize );
					// The filter text is sent only when UseFilter is set; otherwise an empty
					// filter is used.
					task.SetFilter( scanUnit.EventFilters.UseFilter
					? scanUnit.EventFilters.ToString()
					: string.Empty );
					task.SeekLastFirstRun = false;
					// -------------------

					task.PreferredAPI = 1;
					
					// Cookies are stored in log order, so this server's reports later follow the
					// order of EventFilters.EventLogs.
					string taskCookie = task.Commit();

					// adding the task and storing the task cookie
					sessionCookies.Add( session.AddTask( taskCookie ) );
				}

				//----------------------------------------------------

				// starting the scanning process
				Stopwatch sw = new Stopwatch();
				sw.Start();
				// Timed by the stopwatch; task results are read only after Run returns.
				session.Run( Program.ProductGuid.Replace( "THREAD_NAME", string.Empty ).Trim() );
				sw.Stop();

				Tracer.TraceInfo( 3, "Scanning completed: " + sw.Elapsed );

				foreach( string cookie in sessionCookies )
				{
					// getting the results of scanning
					TaskResult taskResult = new TaskResultClass();
					taskResult.Init( session.GetTaskResult( cookie ) );

					//============================

					// preparing the report
					CollectReportEx report = new CollectReportEx();
					report.m_bLastEventFound = taskResult.LastEventFound;
					report.m_iErrorCode = taskResult.ErrorCode;
					report.m_strErrorText = taskResult.ErrorText.Trim();
					report.m_strEventFileName = taskResult.EventFileName.Trim();
					report.m_strEventLog = taskResult.EventLog.Trim();
					report.m_strServer = scanUnit.ServerName.Trim();
					report.m_strWarning = taskResult.Warning.Trim();
					report.m_tm = DateTime.Now;

					// Without computer info, m_osInfo keeps whatever CollectReportEx set up.
					if( taskResult.ComputerInfo != null )
					{
						ITaskComputerInfo info = taskResult.ComputerInfo;
						report.m_osInfo.Domain = info.Domain;
						report.m_osInfo.FullName = info.FullName;
						report.m_osInfo.Type = info.Type;
						report.m_osInfo.VersionMajor = info.VersionMajor;
						report.m_osInfo.VersionMinor = info.VersionMinor;
					}

					AddReport( report );
				}

			}
			catch( COMException comEx )
			{
				// preparing the report
				CollectReportEx report = new CollectReportEx();
				// Reports already added before the exception remain; this adds one extra entry
				// with error code -1 and log name "scan status".
				report.m_strServer = scanUnit.ServerName;
				report.m_iErrorCode = -1;
				report.m_strEventLog = "scan status";
				report.m_strErrorText = comEx.Message;

				AddReport( report );

				Tracer.TraceError( 0, "CATCHED EXCEPTION " + comEx.ToString() );
			}
			catch( Exception ex )
			{
				// Builds the same -1 "scan status" report as the COM branch, for any other
				// exception.
				CollectReportEx report = new CollectReportEx();
				report.m_strServer = scanUnit.ServerName;
				report.m_iErrorCode = -1;
				report.m_strEventLog = "scan status";
				report.m_strErrorText = ex.Message;

				AddReport( report );

				Tracer.TraceError( 0, "CATCHED EXCEPTION " + ex.ToString() );
			}
			finally
			{
				Tracer.TraceInfo( 0, string.Concat( StringResources.LookupString( -151520670 ),
				                                    scanUnit.ServerName,
				                                    StringResources.LookupString( -151550588 ),
				                                    DateTime.Now.ToLongTimeString() ) );
				// Set last, after the trace call, so Collect resumes only once this worker is
				// fully done.
				scanUnit.DoneEvent.Set();
			}
		}

		/// <summary>
		/// Reads nwElmrep.ini from the executable's folder, with lines of the form server=value and
		/// '#' for comments. Server names compare case-insensitively; 0 gives NoAgentsOnly, -1
		/// UseAgentsOnly and 1 Disabled. Any other value keeps the default derived from useAgents.
		/// E.g. "SRV1=1" disables SRV1.
		/// </summary>
		private CollectMode GetCollectMode(string serverName, bool useAgents)
		{
			CollectMode result = useAgents ? CollectMode.UseAgentsOnly : CollectMode.NoAgentsOnly;
			string commandLine = Process.GetCurrentProcess().MainModule.FileName;
			// Cuts the path at the last separator, leaving the directory without a trailing
			// separator, so the backslash is added explicitly below.
			commandLine = commandLine.Remove(commandLine.LastIndexOf(Path.DirectorySeparatorChar));
			commandLine += "\\nwElmrep.ini";

			if (File.Exists(commandLine))
			{
				
				var strReader = new StreamReader(commandLine, System.Text.Encoding.Default);
		
				// The do-while reads at least once; on an empty file ReadLine returns null and the
				// line is skipped.
				do 
				{
					string line = strReader.ReadLine();
					if (!string.IsNullOrEmpty(line))
					{
						line = line.Trim();
				      
						// A whitespace-only line becomes empty after Trim and is skipped here.
						if (line.Length == 0 || line[0] == '#')  continue;
						
						// Only the first two parts are used ("a=b=c" yields value "b"), and
						// neither part is trimmed, so "SRV1 = 1" matches no server.
						string[] keyValue = line.Split('=');
						
						if (keyValue.Length < 2) continue;
						
						if (0 == string.Compare(keyValue[ 0 ], serverName, true))
						{
							string value = keyValue[1];

							if (0 == string.Compare(value, "0", true))
							{
								result = CollectMode.NoAgentsOnly;
							}
							else if (0 == string.Compare(value, "-1", true))
							{
								result = CollectMode.UseAgentsOnly;
							}
							else if (0 == string.Compare(value, "1", true))
							{
								result = CollectMode.Disabled;
							}
							// Stops at the first line naming the server, even when its value is
							// unrecognised.
							break;
						}
					}
				}
				while (!strReader.EndOfStream);
				strReader.Close();
			}

			return result;
		}

		#endregion

		/// <summary>
		/// One registered server; DoneEvent starts unsignalled and is set once by the worker
		/// handling this job.
		/// </summary>
		private sealed class ServerJob
		{
			public readonly Filters EventFilters;
			public readonly string ServerName;
			public readonly bool UseAgents;
			public readonly AutoResetEvent DoneEvent = new AutoResetEvent( false );
			public List< string > PendingTasks = new List< string >();

			public ServerJob( string serverName, bool useAgents, Filters eventFilters )
			{
				ServerName = serverName;
				UseAgents = useAgents;
				EventFilters = eventFilters;
			}
		}
	}
}
