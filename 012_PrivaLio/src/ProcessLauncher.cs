using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Starts an external process with parameters
/// </summary>
internal sealed class ProcessLauncher {
	private List<string> scriptsParams;
	private string executeProgram;
	private string scriptName;

	/// <summary>
	/// Class constructor
	/// </summary>
	/// <param name="scriptsParams"></param>
	/// <param name="executeProgram"></param>
	/// <param name="scriptName"></param>
	public ProcessLauncher( List<string> scriptsParams, string executeProgram,
		string scriptName ) {
		// The list is stored by reference, so later changes by the caller show up here.
		this.scriptsParams = scriptsParams;
		this.executeProgram = executeProgram;
		this.scriptName = scriptName;
	}

	/// <summary>
	/// Returns the parameters
	/// </summary>
	public List<string> GetParameters() {
		return this.scriptsParams;
	}

	/// <summary>
	/// Sets the parameters
	/// </summary>
	public void SetParameters( List<string> value ) {
		this.scriptsParams = value;
	}

	/// <summary>
	/// Returns the server name
	/// </summary>
	public string GetServerName() {
		// The "server name" accessors read and write executeProgram, and the "database name" ones
		// scriptName; the names differ from the fields.
		return this.executeProgram;
	}

	/// <summary>
	/// Sets the server name
	/// </summary>
	public void SetServerName( string value ) {
		this.executeProgram = value;
	}

	/// <summary>
	/// Returns the database name
	/// </summary>
	public string GetDatabaseName() {
		return this.scriptName;
	}

	/// <summary>
	/// Sets the database name
	/// </summary>
	public void SetDatabaseName( string value ) {
		this.scriptName = value;
	}

	/// <summary>
	/// Run process
	/// </summary>
	/// <param name="info"></param>
	public static void Execute( ProcessLauncher info ) {
		try {
			ProcessStartInfo startInfo = new ProcessStartInfo();
			string Parameters = String.Empty;
			// Parameters are joined with single spaces; a null or empty list yields an empty
			// string, e.g. {"-a","b"} gives "-a b".
			if( info.GetParameters() != null && info.GetParameters().Count > 0 ) {
				foreach( string itemParam in info.GetParameters() ) {
					// An empty item at the start keeps Parameters empty, so the next item is not
					// preceded by a space.
					if( string.IsNullOrEmpty( Parameters ) ) {
						Parameters = itemParam;
					} else {
						Parameters = Parameters + " " + itemParam;
					}
				}
			}

			startInfo.Arguments = String.Format( ResourceLookup.GetResourceString( 631186452 ),
				ResourceLookup.GetResourceString( 631234730 ) + info.GetServerName(),
				ResourceLookup.GetResourceString( 631234907 ) + info.GetDatabaseName() + ResourceLookup.GetResourceString( 631234907 ),
				Parameters );
			Trace.TraceInformation( "RunScript argument is: " + startInfo.Arguments.ToString() );
			startInfo.FileName = @"powershell.exe";
			startInfo.CreateNoWindow = true;
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			startInfo.RedirectStandardOutput = false;
			startInfo.UseShellExecute = false;
			Process proc = new System.Diagnostics.Process();
			proc.StartInfo = startInfo;
			proc.Start();
			// Waits at most 10 seconds; on timeout the error is traced and the process is killed.
			bool result = proc.WaitForExit( 10000 );
			if( !result ) {
				Trace.TraceError( ResourceLookup.GetResourceString( 631212852 ) + info.GetServerName() );
				proc.Kill();
			}
		} catch( Exception ex ) {
			string msg = String.Format( "An error occurred while executing the script {0}\r\n",
				info.GetServerName() ) + ex.Message;
			throw new Exception( msg, ex );
		}
	}
}
