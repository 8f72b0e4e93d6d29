/*
 * Loads database-import and event-retention settings for one product and profile from the local
 * machine registry and builds the SQL Server connection string through DB_Utils. The constructor
 * reads the settings at once, and RefreshData reads them again. Missing or zero import values are
 * replaced by defaults, which are also written back to the registry. ShrinkDB and DeleteOldEvents
 * each build a new connection string and open their own connection, so they do not depend on the
 * cached ConnectionString. Old events are deleted only while DeleteOldRecs is true and
 * StoreRecDays is not -1.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Data;
using Microsoft.Win32;
using PrivaLio;

namespace EventManager
{
	public class DBHelper
	{
		readonly string _ProductCode, _Profile;
		string mConnectionString;
		bool mDeleteOldRecs;

		/// <summary>
		/// These defaults apply only until ReadRegistry runs, and ReadRegistry writes the same
		/// numbers back when the registry holds zero or nothing.
		/// </summary>
		int mBulkCopyTimeout = 900;
		int mBatchSize = 4000;
		int mDeadLockErrorCount = 5;
        // Number of events saved in one block
        int mStoreRecBlockSize = 50000;


		/// <summary>
		/// A value of -1 makes DeleteOldEvents skip deletion, but ReadRegistry falls back to 14
		/// when the registry value is absent.
		/// </summary>
		int mStoreRecDays = -1;


		public DBHelper( string profile, string productCode )
		{
			_Profile = profile;
			_ProductCode = productCode;

			ReadRegistry();
		}

		public int BulkCopyTimeout
		{
			get
			{
				return mBulkCopyTimeout;
			}
		}

		public int BatchSize
		{
			get
			{
				return mBatchSize;
			}
		}

		public int DeadLockErrorCount
		{
			get
			{
				return mDeadLockErrorCount;
			}
		}

		public string ConnectionString
		{
			get
			{
				return mConnectionString;
			}
		}

		public bool DeleteOldRecs {
			get
			{
				return mDeleteOldRecs;
			}
			set
			{
				mDeleteOldRecs = value;
			}
		}


		public int StoreRecDays
		{
			get
			{
				return mStoreRecDays;
			}
			set
			{
				mStoreRecDays = value;
			}
		}

        public int StoreRecBlockSize
        {
            set
            {
                mStoreRecBlockSize = value;
            }
            get
            {
                return mStoreRecBlockSize;
            }
        }

        public void RefreshData()
        {
            ReadRegistry();
        }

        public void ShrinkDB()
		{
			string cmdText = "DBCC SHRINKDATABASE (N'" + 
                InstallSettings.HeaderDatabase + "' )";
			using( SqlConnection cn = new SqlConnection( GetDBConnectString() ) )
			{
				cn.Open();

                using (SqlCommand sqlCommand = new SqlCommand(cmdText, cn))
				{
					// The text is a DBCC statement, so it is run with CommandType.Text and sent
					// to the server as a batch.
					sqlCommand.CommandType = CommandType.Text;
					// The timeout is 86400 seconds, one full day.
					sqlCommand.CommandTimeout = 86400;

					sqlCommand.ExecuteNonQuery();

					Trace.TraceInformation( "Header Database has been shrunk successfully." );
				}
			}
		}

		public void DeleteOldEvents()
		{
			string cmdText = "DeleteRecByOldDate";

			if( DeleteOldRecs && StoreRecDays != -1 )
			{
				using( SqlConnection cn = new SqlConnection( GetDBConnectString() ) )
				{
					cn.Open();

                    using (SqlCommand sqlCommand = new SqlCommand(cmdText, cn))
					{
						sqlCommand.CommandType = CommandType.StoredProcedure;
						// The timeout is 172800 seconds, two days.
						sqlCommand.CommandTimeout = 172800;

						sqlCommand.Parameters.Add( new SqlParameter( "@StoreRecDate", SqlDbType.DateTime ) );
						SqlParameter retVal = new SqlParameter( "@Ret_Val", SqlDbType.Int );
						retVal.Direction = ParameterDirection.ReturnValue;
						sqlCommand.Parameters.Add( retVal );

						// The cutoff is the current time minus StoreRecDays days, sent as UTC. For
						// example, with StoreRecDays 14, events older than 14 days before now are
						// affected.
						sqlCommand.Parameters[ "@StoreRecDate" ].Value = DateTime.Now.AddDays( -1 * StoreRecDays ).ToUniversalTime();

						sqlCommand.ExecuteNonQuery();

						// retVal holds a value only after ExecuteNonQuery returns, so it is logged
						// here rather than earlier.
						Trace.TraceInformation( "Events with local time before {0} have been deleted successfully.", retVal.Value );
					}
				}
			}
		}

		private void ReadRegistry()
		{
			// This caches the connection string for the ConnectionString property, and RefreshData
			// refreshes it along with the other settings.
			mConnectionString = GetDBConnectString();
            string[] parameters = 
{
InstallSettings.ProductsRegistryKey,
                _ProductCode,
                InstallSettings.SeparatorRegistryKey,
                _Profile,
                InstallSettings.SeparatorRegistryKey,
                ELMLib.elm_lib.DbImporterRegistryKey};
			// The path is the products key, product code, separator, profile, separator and
			// importer key, joined with no other characters.
			string keyString = string.Concat( parameters );

			// The key is opened writable because defaults may be written back, and it is created
			// when it does not exist.
			RegistryKey dbImport = Registry.LocalMachine.OpenSubKey( keyString, true );
			if( dbImport == null )
			{
				dbImport = Registry.LocalMachine.CreateSubKey( keyString );
			}

			using( dbImport )
			{
				// Passing 0 as the default makes an absent value and a stored zero look the same.
				// The unboxing cast succeeds only when the stored value is a DWORD.
				mBulkCopyTimeout = (int) dbImport.GetValue( InstallSettings.BulkCopyTimeout, 0 );
				if( mBulkCopyTimeout == 0 )
				{
					Trace.TraceWarning( "The {0} value is absent in the registry or is equal to zero. Increasing of timeout is disabled.", keyString );
					mBulkCopyTimeout = 900;
					dbImport.SetValue( InstallSettings.BulkCopyTimeout, mBulkCopyTimeout );
				}

				mBatchSize = (int) dbImport.GetValue( InstallSettings.DBImportBacthSize, 0 );
				if( mBatchSize == 0 )
				{
					Trace.TraceWarning( "The {0} value is absent in the registry or is equal to zero. Default value will be used.", keyString );
					mBatchSize = 4000;
					dbImport.SetValue( InstallSettings.DBImportBacthSize, mBatchSize );
				}

				mDeadLockErrorCount = (int) dbImport.GetValue( InstallSettings.DBImportDeadLockErrorCount, 0 );
				if( mDeadLockErrorCount == 0 )
				{
					Trace.TraceWarning( "The {0} value is absent in the registry or is equal to zero. Default value will be used.", keyString );
					mDeadLockErrorCount = 5;
					dbImport.SetValue( InstallSettings.DBImportDeadLockErrorCount, mDeadLockErrorCount );
				}

			}

			// CreateSubKey opens the key if it exists or creates it. Missing values become true,
			// 14 days and 50000, and Convert also accepts string-typed values.
			using( RegistryKey dbOptionskey = Registry.LocalMachine.CreateSubKey( 
				String.Concat( 
				InstallSettings.ProductsRegistryKey,
				_ProductCode, 
				InstallSettings.SeparatorRegistryKey,
				_Profile, 
                InstallSettings.MonitorSettingsRegistryKey ),
				RegistryKeyPermissionCheck.ReadSubTree ) )
			{
				if( dbOptionskey != null )
				{
					mDeleteOldRecs = Convert.ToBoolean( dbOptionskey.GetValue( InstallSettings.DeleteOldRecs, 1 ) );
					mStoreRecDays = Convert.ToInt32( dbOptionskey.GetValue( InstallSettings.StoreRecDays, 14 ) );
					mStoreRecBlockSize = Convert.ToInt32( dbOptionskey.GetValue( InstallSettings.StoreRecBlockSize, 50000 ) );
				}
			}
		}

		private string GetDBConnectString()
		{
			string password = string.Empty;
			string login = string.Empty;
			string server = string.Empty;
			string database = string.Empty;
			bool windowsAuthorization = false;

			// Sixty seconds is used unless the registry holds a timeout that parses as an integer.
			int connectionTimeout = 60;

			string keyName = _Profile +InstallSettings.MonitorSettingsRegistryKey;
			RegistryKey llmonSettings = DB_Utils.GetWorkedRegistryKey(
				_ProductCode,
				keyName,
				false );

			if( llmonSettings != null )
			{
				// When the timeout value is missing, 60 is written through the key's full name and
				// connectionTimeout keeps its default. Otherwise the value's text is parsed, and
				// non-numeric text leaves the timeout at 60.
				if( llmonSettings.GetValue( DB_Utils.SQL_TIMEOUT_PARAM ) == null )
				{
					Registry.SetValue( llmonSettings.Name, DB_Utils.SQL_TIMEOUT_PARAM, 60 );
				}
				else
				{
					int timeout;
					if( int.TryParse( llmonSettings.GetValue( DB_Utils.SQL_TIMEOUT_PARAM, string.Empty ).ToString(), out timeout ) )
					{
						connectionTimeout = timeout;
					}
				}
			}

			// The server, database, login, password and authentication locals are passed by ref,
			// but only the returned string is used afterwards.
			string retVal = DB_Utils.GetDBConnectString(
				_Profile +InstallSettings.MonitorSettingsRegistryKey,
				DB_Utils.KEY_DB_PATH + _ProductCode,
				ref server,
				ref database,
				ref login,
				ref password,
				ref windowsAuthorization,
				connectionTimeout );

			return retVal;

		}
	}
}
