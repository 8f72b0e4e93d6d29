/*
 * Opens a shared SqlConnection with up to three attempts, pausing between failures. The pause
 * length comes from TimeoutSqlConnectionRegistryReader. A connection that is already open is left
 * alone.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;

namespace sessioninterfaces.SRSConfigurationReporting
{
	public class TimeoutOpenSqlConnection : IOpenConnectionOperation
	{
		private SqlConnection connection;
		/// <summary>
		/// Each instance has its own reader.
		/// </summary>
		private TimeoutSqlConnectionRegistryReader timeoutReader = new TimeoutSqlConnectionRegistryReader();

		public TimeoutOpenSqlConnection(SqlConnection connection)
		{
			this.connection = connection;
		}

		/// <summary>
		/// Blocks the calling thread during pauses and rethrows the last error once the attempts
		/// run out.
		/// </summary>
		public void Open()
		{
			int attemptsLeft = 3;
			// Read once per call, in milliseconds for Thread.Sleep; 10000 unless the registry
			// overrides it.
			int sleepTimeout = timeoutReader.ConnectionTimeout;
			while (true)
			{
				try
				{
					// A broken connection has to be closed before it can be opened again.
					if (connection.State == ConnectionState.Broken)
						connection.Close();
					if (connection.State == ConnectionState.Closed)
						connection.Open();
				}
				catch (Exception er)
				{
					attemptsLeft--;
					Trace.TraceError("Error while opening database connection {0}, {1}, attempts left = {2}", er.GetType(), er.Message, attemptsLeft);
					if (er is SqlException)
						Trace.TraceError("SqlException.Number = {0}", ((SqlException)er).Number);
					// With 3 attempts, the first two failures each lead to a pause and a retry,
					// and the third failure is rethrown.
					if (attemptsLeft <= 0)
						throw er;
					// A timeout of zero or below means the next attempt starts with no pause.
					if (sleepTimeout > 0)
						Thread.Sleep(sleepTimeout);
					continue;
				}
				break;
			}
		}
	}
}
