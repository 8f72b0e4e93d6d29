/*
 * Checks whether a SQL Server instance has the TCP/IP protocol enabled, using a WMI-based server
 * manager. If it is off, the code asks the user, then enables it and restarts the SQL Server
 * service. The synchronous path sets a wait cursor and runs the check; any exception is stored in
 * the field behind IsError and Exception and shown in a message box. The async path builds the
 * manager through a background worker, passing inputs and the result in a ConnectionContext, then
 * runs the same check on the calling thread. WaitForRemoteConnectionsAllowed separately polls a
 * caller-supplied check with retries.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using PrivaLio.BackgroundWork;

namespace PrivaLio.SqlServerManagement
{
    public class SqlServerManagementController
    {
        /// <summary>
        /// Set only by SaveTheException and never cleared in this class, so after one failed
        /// synchronous check IsError stays true for this controller's lifetime.
        /// </summary>
        private Exception _exception = null;

        /// <summary>
        /// Passes empty user name and password to the full overload.
        /// </summary>
        public void CheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName)
        {
            CheckAllowRemoteConnectionsSqlServerSettings(owner, caption, sqlServerName, string.Empty, string.Empty);
        }

        /// <summary>
        /// Exceptions do not reach the caller here: they are stored for IsError and Exception and
        /// shown as an error box.
        /// </summary>
        public void CheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName, string userName, string password)
        {   
            string serverName = string.Empty;
            // Kept so that both the catch block and the finally block can put the original cursor
            // back.
            Cursor currentCursor = Cursor.Current;
            try
            {                
                Cursor.Current = Cursors.WaitCursor;
                
                serverName = sqlServerName;                
                DoCheckAllowRemoteConnectionsSqlServerSettings(owner, caption, serverName, userName, password);
            }
            catch (Exception e)
            {
                SaveTheException(e);
                // Restored before the message box so the dialog is not shown under the wait
                // cursor; the finally block restores it again, which has no further effect.
                Cursor.Current = currentCursor;
                MessageBox.Show(owner, e.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);              
            }
            finally
            {
                Cursor.Current = currentCursor;
            }            
        }

        public void AsyncCheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName)
        {
            AsyncCheckAllowRemoteConnectionsSqlServerSettings(owner, caption, sqlServerName, string.Empty, string.Empty);
        }

        /// <summary>
        /// Unlike the synchronous overload, this one catches nothing: a null manager becomes an
        /// ArgumentException, and errors from the check or the prompt propagate to the caller.
        /// </summary>
        public void AsyncCheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName, string userName, string password)
        {
            var backgroundWorker = BackgroundWorkerCreator.Create<ConnectionContext>();
            backgroundWorker.ShowWaitProgress(caption, string.Format(DialogTextResources.GetSecondaryText(), sqlServerName), owner);
            
            // Carries the inputs into the worker lambda and brings the created manager back out.
            var args = new ConnectionContext();
            args.SetServerName(sqlServerName);
            args.SetUserName(userName);
            args.SetPassword(password);

            backgroundWorker.DoWork((a) => { a.SetServerManagement(GetSqlServerWmiInstance(a.GetServerName(), a.GetUserName(), a.GetPassword())); }, args);

            // The result is read right after DoWork returns; null means the lambda stored no
            // manager.
            if (args.GetServerManagement() == null)
            {
                throw new ArgumentException(string.Format(DialogTextResources.GetPrimaryText(), sqlServerName));
            }

            DoCheckAllowRemoteConnectionsSqlServerSettings(owner, caption, args.GetServerManagement());
        }

        /// <summary>
        /// Returns without prompting when TCP/IP is already on, and changes nothing if the user
        /// answers No; otherwise it enables TCP/IP and then restarts the service.
        /// </summary>
        private void DoCheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, IServerManager sqlServerInstance)
        {
            var isTcpIpEnabled = sqlServerInstance.IsServerProtocolEnabled(ServerProtocolType.TCPIP);
            if (isTcpIpEnabled)
            {
                return;
            }

            if (!AskUserToEnableRemoteConnectionsSqlServerSettings(owner, caption, sqlServerInstance.ServerName, sqlServerInstance.SqlServiceDisplayName))
            {
                return;
            }
            bool enableTcpIp = true;
            sqlServerInstance.EnableServerProtocol(ServerProtocolType.TCPIP, enableTcpIp);
            // The restart comes after the protocol change so that the service starts up again with
            // TCP/IP enabled.
            sqlServerInstance.RestartSqlServerService();
        }

        private void DoCheckAllowRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName, string userName, string password)
        {
            IServerManager sqlServerInstance = GetSqlServerWmiInstance(sqlServerName, userName, password);

            DoCheckAllowRemoteConnectionsSqlServerSettings(owner, caption, sqlServerInstance);
        }

        /// <summary>
        /// Tries the 64-bit WMI provider first; only WMIProviderNotAvailableException triggers the
        /// 32-bit attempt. Any other exception, or a failure of the 32-bit attempt, propagates.
        /// </summary>
        private IServerManager GetSqlServerWmiInstance(string sqlServerName, string userName, string password)
        {
            IServerManager sqlServerInstance = null;
            try
            {
                sqlServerInstance = GetSqlServerWmiInstance64(sqlServerName, userName, password);
            }
            catch (WMIProviderNotAvailableException)
            {
                sqlServerInstance = GetSqlServerWmiInstance32(sqlServerName, userName, password);
            }
            return sqlServerInstance;
        }

        /// <summary>
        /// Only these two SqlException numbers count as a lost connection that
        /// WaitForRemoteConnectionsAllowed retries; any other number is rethrown there.
        /// </summary>
        private bool CheckDuringConnectionLostException(SqlException ex)
        {
            return ex.Number == 10054 || ex.Number == 233;
        }

        public delegate bool CheckRemoteConnections();

        /// <summary>
        /// Calls func up to five times and stops at the first true. After a false result or a
        /// lost-connection exception it sleeps 2000 ms, so five failures cost about 10 seconds. It
        /// returns normally even if func never returned true.
        /// </summary>
        public void WaitForRemoteConnectionsAllowed(CheckRemoteConnections func)
        {
            for (int i = 0; i < 5; i++)
            {
                bool result = false;
                try
                {
                    result = func();
                    if (result)
                    {
                        break;
                    }
                }
                catch (SqlException e)
                {
                    if (!CheckDuringConnectionLostException(e))
                    {
                        throw;
                    }
                }

                // Reached only after a false result or a swallowed exception, because success
                // breaks out of the loop first.
                Thread.Sleep(2000);
            }
        }

        private bool AskUserToEnableRemoteConnectionsSqlServerSettings(IWin32Window owner, string caption, string sqlServerName, string sqlServiceDisplayName)
        {
            string message = string.Format(DialogTextResources.GetQuaternaryText(), sqlServerName, sqlServiceDisplayName);
            DialogResult dr = MessageBox.Show(owner, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Only Yes allows the protocol change; No returns false.
            return dr == DialogResult.Yes;
        }

        /// <summary>
        /// The architecture must be set before Connect. The availability check runs after
        /// connecting, and the x64-to-x32 fallback depends on one of these calls throwing
        /// WMIProviderNotAvailableException.
        /// </summary>
        private IServerManager GetSqlServerWmiInstance(string sqlServerName, string userName, string password, WMIProviderArchitecture wmiProviderArchitecture)
        {
            IServerManager sqlServerInstance = new SqlServerWMIManagement();
            sqlServerInstance.ProviderArchitecture = wmiProviderArchitecture;
            sqlServerInstance.Connect(sqlServerName, userName, password);
            sqlServerInstance.CheckWMIProviderAvailability();
            return sqlServerInstance;
        }

        private IServerManager GetSqlServerWmiInstance64(string sqlServerName, string userName, string password)
        {
            return GetSqlServerWmiInstance(sqlServerName, userName, password, WMIProviderArchitecture.x64);
        }

        private IServerManager GetSqlServerWmiInstance32(string sqlServerName, string userName, string password)
        {
            return GetSqlServerWmiInstance(sqlServerName, userName, password, WMIProviderArchitecture.x32);
        }

        public bool IsError
        {
            // Reflects only failures caught by the synchronous overloads; the async path never
            // stores exceptions.
            get { return Exception != null; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        private void SaveTheException(Exception ex)
        {
            _exception = ex;
        }

        /// <summary>
        /// Plain holder filled before DoWork, read inside the worker lambda, and written with the
        /// resulting manager for the caller to check afterwards.
        /// </summary>
        private sealed class ConnectionContext
        {
            private string _serverName;
            private string _userName;
            private string _password;
            private IServerManager _serverManagement;

            public string GetServerName()
            {
                return _serverName;
            }

            public void SetServerName(string value)
            {
                _serverName = value;
            }

            public string GetUserName()
            {
                return _userName;
            }

            public void SetUserName(string value)
            {
                _userName = value;
            }

            public string GetPassword()
            {
                return _password;
            }

            public void SetPassword(string value)
            {
                _password = value;
            }

            public IServerManager GetServerManagement()
            {
                return _serverManagement;
            }

            public void SetServerManagement(IServerManager value)
            {
                _serverManagement = value;
            }
        }
    }
}
