/*
 * Bulk-copies a set of DataTables into named destination tables over one shared SqlConnection,
 * inside a single transaction that is retried after SQL failures. Each pass reopens the connection
 * through TimeoutOpenSqlConnection, writes every table, and commits only when all writes succeed.
 * A failure rolls the pass back, and a counter decides between another pass and rethrowing.
 * Settings are plain properties; OperationTimeout and BulkCopyTimeout read and write the same
 * field.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;
using sessioninterfaces.SRSConfigurationReporting;

namespace sessioninterfaces.SRSConfigurationReporting
{
	public class SQLBulkCopyManager
	{
		/// <summary>
		/// Number of seconds given to SqlBulkCopy.BulkCopyTimeout on every pass; 300 by default.
		/// </summary>
		int bulkCopyTimeout;
		int blockSize;
		/// <summary>
		/// Limit for the failure counter in WriteToDatabase: once a SqlException brings the counter
		/// to this value, the error is rethrown.
		/// </summary>
		int deadLockErrorCount;
		bool deleteOldRecs;
		int storeRecDays;
		int storeRecBlockSize;
		SqlConnection connection;

		/// <summary>
		/// Keeps the caller's connection without opening it; WriteToDatabase opens it when needed
		/// and leaves it open afterwards.
		/// </summary>
		public SQLBulkCopyManager(SqlConnection connection)
		{
			this.connection = connection;
			this.bulkCopyTimeout = 300;
			this.blockSize = 4000;
			this.deadLockErrorCount = 3;
			this.deleteOldRecs = false;
			this.storeRecDays = -1;
			this.storeRecBlockSize = 50000;
		}
		public int OperationTimeout
		{
			get { return this.bulkCopyTimeout; }
			set { this.bulkCopyTimeout = value; }
		}
		
		/// <summary>
		/// Tables[i] goes to destinations[i], so destinations must have at least as many entries as
		/// Tables; any extra destinations are ignored.
		/// </summary>
		public void WriteToDatabase(DataTable[] Tables, string[] destinations)
		{
			int i;
			#region TIMEOUTED 
			SqlBulkCopy bc = null;
			// Counts failed passes, and each deadlock counts twice (see below).
			int deadLockCounter = 0;
			bool isSuccedded = false;
			// Counts rollbacks that failed with InvalidOperationException.
			int reconnectCounter = 0;
			IOpenConnectionOperation conn = new TimeoutOpenSqlConnection(this.connection);
			while (!isSuccedded)
			{
				// Called on every pass because a failed pass can leave the connection broken or
				// closed.
				conn.Open();
				// A single transaction covers all tables, so a failure on any one of them undoes
				// the others.
				using (SqlTransaction t = connection.BeginTransaction("Transaction"))
			{
				bc = new SqlBulkCopy(connection,
								SqlBulkCopyOptions.Default,
								t);
				try
				{
					bc.BulkCopyTimeout = this.bulkCopyTimeout;
					// The check sits inside the try, so a count mismatch goes through the catch:
					// it is counted and rolled back, then rethrown because it is not a
					// SqlException.
					if(Tables.GetLength(0) > destinations.GetLength(0))
						throw new Exception(NCMExceptions.StatusPublisherException);

					for (i = 0; i < Tables.GetLength(0); i++)
					{
						bc.DestinationTableName = destinations[i];
						bc.WriteToServer(Tables[i]);
					}
					// Runs only after every table has been written; this ends the loop.
					t.Commit();
					isSuccedded = true;
				}
				catch (Exception er)
				{
					// Counts every failure, whatever its type.
					deadLockCounter++;
					Trace.TraceError("Error while updating database data {0}, {1}, counter = {2}", er.GetType(), er.Message, deadLockCounter);

					try
					{
						// Rollback throws InvalidOperationException when the transaction is
						// already finished or the connection is no longer usable.
						t.Rollback();
					}
					catch (InvalidOperationException errorRollback)
					{
						Trace.TraceError("Error on database transaction RollBack {0}, {1}", errorRollback.GetType(), errorRollback.Message);

						reconnectCounter++;
						// After the fourth such rollback failure, the original error is rethrown.
						if (reconnectCounter > 3)
							throw er;

					}
					catch (Exception ex)
					{
						Trace.TraceError("Error on database transaction RollBack {0}, {1}", ex.GetType(), ex.Message);

						if (ex.GetType().Name == "COMException")
						{
							Trace.TraceError("Counter = {0}. External error occured. ComException {1}", deadLockCounter.ToString(), ((COMException)ex).ToString());
						}
						else
						{
							Trace.TraceError("Counter = {0}. Unknown error occured {1}", deadLockCounter.ToString(), ex.ToString());
						}

						if (ex.GetType().Name == "SqlException")
						{
							Trace.TraceError("SqlException {0}. Counter = {1} {2}", ((SqlException)ex).Number, deadLockCounter.ToString(), ((SqlException)ex).ToString());
						}

						// Any other rollback failure ends the method with the rollback error
						// rather than the original one.
						throw ex;
					}

					if (er.GetType().Name == "SqlException")
					{
						Trace.TraceError("Counter {0}. SqlException Error {1} SqlException.Number = {2}", deadLockCounter.ToString(), er.ToString(), ((SqlException)er).Number);

						// A deadlock adds a second count. With the default limit of 3, the first
						// deadlock takes the counter to 2 and the pass is retried; the second
						// takes it to 4 and the error is rethrown.
						if (((SqlException)er).Number == 1205)//SqlException.Number == 1205 is a dead lock
						{
							deadLockCounter++;
							Trace.TraceError("DeadLock error. DeadLockCounter = {0}", deadLockCounter.ToString());
						}

						// Rethrown at once, with no retry.
						if( ((SqlException)er).Number == 1105 )
						{
							Trace.TraceError("SqlException.Number = 1105: No more space avialbale for database insertion. Error = {0}", ((SqlException)er).ToString() );
							throw er;
						}
					}

					// Types are compared by name. Another SqlException counts once per pass: 1 and
					// 2 lead to retries, 3 is rethrown, so there are three passes in all. Any
					// non-SQL error is rethrown at once.
					if (er.GetType().Name == "SqlException")
					{
						if (deadLockCounter >= this.deadLockErrorCount) throw er;
					}
					else
					{
						throw er;
					}
				}
				finally
				{
					// Runs on every pass; the next pass builds a new SqlBulkCopy.
					if (bc != null)
						bc.Close();
				}
			}
			}
			#endregion
		}

		public int BulkCopyTimeout
		{
			get
			{
				return this.bulkCopyTimeout;
			}
			set
			{
				this.bulkCopyTimeout = value;
			}
		}

		public int BatchSize
		{
			get
			{
				return this.blockSize;
			}
			set
			{
				this.blockSize = value;
			}
		}

		public int DeadLockErrorCount
		{
			get
			{
				return this.deadLockErrorCount;
			}
			set
			{
				this.deadLockErrorCount = value;
			}
		}

		public bool DeleteOldRecs
		{
			get
			{
				return this.deleteOldRecs;
			}
			set
			{
				this.deleteOldRecs = value;
			}
		}

		public int StoreRecDays
		{
			get
			{
				return this.storeRecDays;
			}
			set
			{
				this.storeRecDays = value;
			}
		}
		public int StoreRecBlockSize
		{
			get { return this.storeRecBlockSize; }
			set { this.storeRecBlockSize = value; }
		}
	}
}
