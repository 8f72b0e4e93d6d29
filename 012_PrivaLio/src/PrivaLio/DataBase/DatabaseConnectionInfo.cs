/*
 * Holds database connection settings as plain properties with no validation or defaults; the
 * WindowsAuthentication flag sits beside the user name and password, and nothing here reads any
 * value.
 */
using System;

namespace PrivaLio.Database
{
	public class DatabaseConnectionInfo
	{
		private string _serverName;
		private string _databaseName;
		private string _userName;
		private string _password;
		private Boolean _windowsAuthentication;
		
		/// <summary>
		/// Virtual, like every property here, so a subclass can supply any value another way.
		/// </summary>
		public virtual string ServerName
		{
			get { return _serverName; }
			set { _serverName = value; }
		}

		public virtual string DatabaseName
		{
			get { return _databaseName; }
			set { _databaseName = value; }
		}

		public virtual Boolean WindowsAuthentication
		{
			get { return _windowsAuthentication; }
			set { _windowsAuthentication = value; }
		}

		public virtual string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		public virtual string Password
		{
			get { return _password; }
			set { _password = value; }
		}

	}
}
