/*
 * Builds database helpers configured with the operation timeout of an IDatabaseTimeout: a
 * DatabaseOperator from a provider name and connection string, and a SQLBulkCopyManager over an
 * existing connection. Each call reads the timeout once, when it builds the object.
 */
using sessioninterfaces.SRSConfigurationReporting.TemeoutManagement;
using System.Data.SqlClient;

namespace sessioninterfaces.SRSConfigurationReporting
{
	public class DatabaseToolsFactory
	{
		public static DatabaseOperator GetDatabaseOperator(string provider, string connectionString, IDatabaseTimeout dbTimeout)
		{
			return new DatabaseOperator(provider, connectionString, dbTimeout.OperationTimeout);
		}
		public static SQLBulkCopyManager GetBulkCopyManager(SqlConnection connection, IDatabaseTimeout dbTimeout)
		{
			return new SQLBulkCopyManager(connection) { OperationTimeout = dbTimeout.OperationTimeout };
		}
	}
}
