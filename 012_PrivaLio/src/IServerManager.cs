/*
 * Contract for managing a SQL Server instance: connect by machine, instance and server name, query
 * or toggle its network protocols, restart its service and check WMI provider availability.
 */
using PrivaLio.SqlServerManagement;

internal interface IServerManager
{
	void Connect( string machineName, string instanceName, string serverName );
	void EnableServerProtocol( ServerProtocolType protocol, bool enable );
	bool IsServerProtocolEnabled( ServerProtocolType protocol );
	bool ProtocolExists( ServerProtocolType protocol );
	void RestartSqlServerService();
	void CheckWMIProviderAvailability();
	string SqlServiceDisplayName
	{
		get;
	}
	string SqlServiceName
	{
		get;
	}
	string InstanceName
	{
		get;
	}
	string MachineName
	{
		get;
	}
	string ServerName
	{
		get;
	}
	/// <summary>
	/// The only settable member, so callers can change the provider architecture after creation.
	/// </summary>
	WMIProviderArchitecture ProviderArchitecture
	{
		get;
		set;
	}
}
