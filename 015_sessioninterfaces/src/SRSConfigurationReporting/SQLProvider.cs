/*
 * Holds one public, writable static string that names the SQL provider as "sql".
 */
namespace sessioninterfaces.SRSConfigurationReporting
{
	public static class SQLProvider
	{
		public static string sProvider = "sql";
	}
}
