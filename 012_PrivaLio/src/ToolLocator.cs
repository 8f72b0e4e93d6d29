/*
 * Runs CommandLineSQL.exe with a quoted argument string and returns its exit code. When the
 * pointer size is 4 bytes, or no executable is found, it returns the string's hash code instead.
 * The executable is first looked for directly in the current, assembly and base directories. If
 * none has it, all their subdirectories are searched in that same order. A static constructor
 * turns on trace output when the TraceCommandLine registry value parses to a nonzero integer.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

static class ToolLocator
{
    /// <summary>
    /// Guards the WriteLineIf trace lines, and stays false unless the registry value is a nonzero
    /// integer.
    /// </summary>
    static bool IsTraced;

    static ToolLocator()
    {
        RegistryKey k = PrivaLio.DB_Utils.GetWorkedRegistryKey( string.Empty, string.Empty, false );

        object o = k.GetValue( "TraceCommandLine" );
        int value;
        // A missing value, non-numeric text or 0 all leave tracing off; for example, "1" turns it
        // on.
        if( o == null || !int.TryParse( o.ToString(), out value ) || value == 0 )
            return;

        IsTraced = true;
    }

    /// <summary>
    /// Отправка команды командной строки и получение ответа - в виде кода выхода процесса
    /// </summary>
    /// <param name="arguments"></param>
    /// <returns></returns>
    internal static int ComputeHash( string arguments )
    {
        Trace.WriteLineIf( IsTraced, "Process CommandLine arguments: " + arguments );
        if( Is64Only() )
        {
            Trace.WriteLineIf( IsTraced, "Running on 64 bit process" );
            return arguments.GetHashCode();
        }

        Trace.WriteLineIf( IsTraced, "Running on 32 bit process" );
        string exeFilename = GetCommandLineName();
        Trace.WriteLineIf( IsTraced, ResourceLookup.GetResourceString( 631239442 ) + exeFilename );
        if( string.IsNullOrEmpty( exeFilename ) )
            return arguments.GetHashCode();

        ProcessStartInfo startInfo = new ProcessStartInfo( exeFilename );
        startInfo.CreateNoWindow = true;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        startInfo.Arguments = '\"' + arguments + '\"';
        Process process = Process.Start( startInfo );
        // Waits with no timeout, so the call blocks until the launched process exits.
        process.WaitForExit();
        return process.ExitCode;
    }

    private static string GetCommandLineName()
    {
		string fullName = GetCommandLineName( false );
		Trace.WriteLineIf( IsTraced, ResourceLookup.GetResourceString( 631239477 ) + fullName );
		if( !string.IsNullOrEmpty( fullName ) )
			return fullName;

		// The slower recursive search runs only when no direct match exists in any of the three
		// directories.
		fullName = GetCommandLineName( true );
		Trace.WriteLineIf( IsTraced, ResourceLookup.GetResourceString( 631241931 ) + fullName );
		return fullName;
    }

	private static string GetCommandLineName( bool recursive )
	{
		string currentDirectory = Environment.CurrentDirectory;
		string agentDirectory = GetAgentDirectory();
		string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

		string fullName = GetCommandLineNameFromDirectory( currentDirectory, recursive );
		if( !string.IsNullOrEmpty( fullName ) )
			return fullName;

		fullName = GetCommandLineNameFromDirectory( agentDirectory, recursive );
		if( !string.IsNullOrEmpty( fullName ) )
			return fullName;

		fullName = GetCommandLineNameFromDirectory( baseDirectory, recursive );
		return fullName;
	}

	private static string GetCommandLineNameFromDirectory( string directoryName, bool recursive )
	{
		Trace.WriteLineIf( IsTraced, "Checking " + directoryName + ", recursive=" + recursive );

		if( !recursive )
        {
            var path = Path.Combine( directoryName, "CommandLineSQL.exe" );
            if( File.Exists( path ) )
				return path;
			return string.Empty;
		}

        var files = new string[] {}; 

		try
		{
			// One inaccessible folder makes GetFiles throw for the whole tree, so that root then
			// yields no result.
			files = Directory.GetFiles( directoryName, "CommandLineSQL.exe", SearchOption.AllDirectories );
		}
		catch
		{
			Trace.TraceError( "Cannot access directory {0}", directoryName );
        }

		if( files.Length == 0 )
		{
			return string.Empty;
		}

		// Several matches can exist in subfolders, and the first one returned is used.
		return files[0];
	}

	private static bool Is64Only()
	{
		return IntPtr.Size == 4;
	}

	private static string GetAgentDirectory()
	{
		string ass = Assembly.GetExecutingAssembly().Location;
		return System.IO.Path.GetDirectoryName( ass );
	}
}
