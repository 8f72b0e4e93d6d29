using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Data;

using PrivaLio.Database;
using PrivaLio.Database.TimeoutManagement;
using PrivaLio.Synchronization;

namespace PrivaLio
{
    /// <summary>
    /// Static helpers for checking, upgrading, branding and cleaning up the product database; every
    /// connection is opened and closed within one call.
    /// </summary>
    public class DatabaseManager
    {
        public const string DBVERSION_TABLE_NAME = "[dbo].[DBVersion]";

        /// <summary>
        /// Every getter reads the registry afresh, so timeout changes take effect without a
        /// restart.
        /// </summary>
        private static IDatabaseTimeout cachedTimeout = new TimeoutRegistryReader();

        private static string ConnectionString(DatabaseConnectionInfo info)
        {
            return ConnectionString(info.ServerName, info.DatabaseName, info.WindowsAuthentication, info.UserName, info.Password);
        }

        private static string ConnectionString(string server, string db, bool integrated, string userName, string password)
        {
            string serverName = server;
            return ConnectionString(serverName, db, integrated, userName, password, cachedTimeout.ConnectionTimeout);
        }

        private static string ConnectionString(string server, string db, bool integrated, string userName, string password, int connectionTimeout)
        {
            SqlConnectionStringBuilder scb = new SqlConnectionStringBuilder();
            scb.DataSource = server;
            scb.InitialCatalog = db;
            scb.IntegratedSecurity = integrated;
            scb.UserID = userName;
            scb.Password = password;
            // Login timeout in seconds, taken from ConnectionTimeout rather than OperationTimeout.
            scb.ConnectTimeout = connectionTimeout;
            return scb.ConnectionString;
        }

        /// <summary>
        /// Checks if all the following parameters are equal for existing and required database 
        ///     1) version
        ///     2) product type
        /// </summary>
        public static bool CheckDatabaseStructure(string server, string databaseName, bool bIntegrated, string username,
                    string password, int databaseVersion, int productId)
        {
            List<int> productList = new List<int>(1);
            productList.Add(productId);

            return CheckDatabaseStructure(server, databaseName, bIntegrated, username,
                    password, databaseVersion, productList);
        }

        public static bool CheckDatabaseStructure(string server, string databaseName, bool bIntegrated, string username,
                    string password, int databaseVersion, List<int> productList)
        {
            bool bVersionOk = false;
            // Existence is checked against master first, so a missing database raises
            // DatabaseNotExistsException instead of a login failure.
            if (DatabaseExists(server, databaseName, bIntegrated, username, password))
            {
                // Although it is named connectionTimeout, this holds the operation timeout and is
                // used for the commands.
                int connectionTimeout = cachedTimeout.OperationTimeout;
                string connStr = ConnectionString(server, databaseName, bIntegrated, username, password);
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                	bVersionOk = IsSameStructure(conn, databaseName, databaseVersion, productList, connectionTimeout);
                }
            }
            else
            {
                throw new DatabaseNotExistsException(string.Format("Database '{0}' on server '{1}' does not exist",
                                                        databaseName, server));
            }
            return bVersionOk;
        }

        /// <summary>
        /// Returns true only when a product matches, or the table has no product rows, and the
        /// highest version is nonzero and at least the required one. Otherwise it returns false or
        /// throws IncompatibleDatabaseException.
        /// </summary>
        private static bool IsSameStructure(SqlConnection conn, string databaseName, int currentDbStructureVersion, List<int> productList, int connectionTimeout)
        {
            bool bVersionOk = false;

            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            if (TableExists(conn, connectionTimeout))
            {
                Dictionary<int, string> dbProductInfo = GetDBProductsInfo(conn, connectionTimeout);

                bool bSupportedProduct = false;
                
                if (dbProductInfo.Count > 0)
                {
                    foreach (int prodId in productList)
                    {
                        //First check that database is supported product
                        if (dbProductInfo.ContainsKey(prodId))
                        {
                            bSupportedProduct = true;
                            break; // at least one product matched
                        }
                    }
                }
                
                // When the version table has no product rows, any product is accepted.
                if (bSupportedProduct || dbProductInfo.Count == 0) // if product match or Legacy mode
                {
                    int dbVersion = GetDatabaseVersion(conn, connectionTimeout);
                    Trace.TraceInformation("Current database version: " + dbVersion);
                    // else check that version is same or at least more
                    bVersionOk = (dbVersion != 0) && (dbVersion >= currentDbStructureVersion);
                }
                else
                {
                    // The message names only the first product found, and which one that is
                    // depends on dictionary order.
                    Dictionary<int, string>.Enumerator productEnumerator = dbProductInfo.GetEnumerator();
                    productEnumerator.MoveNext();
                    throw new IncompatibleDatabaseException(
                        string.Format(UiResources.GetText59(),
                                                    productEnumerator.Current.Value));
                }
            }
            else
            {
                throw new IncompatibleDatabaseException(
                    string.Format(UiResources.GetText50(),
                                                    databaseName, DBVERSION_TABLE_NAME) );
            }
            return bVersionOk;
        }

        private static bool TableExists(string server, string db, bool bIntegrated, string username, string password)
        {
            bool bTableFound = false;

            string connStr = ConnectionString(server, db, bIntegrated, username, password);

            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                bTableFound = TableExists(conn, cachedTimeout.OperationTimeout);
            }

            return bTableFound;
        }

        private static bool TableExists(SqlConnection conn, int timeout)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            bool bTableFound = false;

            using (SqlCommand cmd = conn.CreateCommand())
            {
                // sysobjects with type 'U' means only a user table counts, not a view of the same
                // name.
                cmd.CommandText = "SELECT name FROM sysobjects WHERE type = 'U' AND id = OBJECT_ID(@tableName)";
                cmd.CommandTimeout = timeout;
                cmd.Parameters.AddWithValue("@tableName", DBVERSION_TABLE_NAME);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    bTableFound = reader.HasRows;
                }
            }

            return bTableFound;
        }

        private static Dictionary<int, string> GetDBProductsInfo(string server, string db, bool bIntegrated, string username, string password)
        {
            Dictionary<int, string> dbInfo = null;

            string connStr = ConnectionString(server, db, bIntegrated, username, password);

            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                dbInfo = GetDBProductsInfo(conn, cachedTimeout.OperationTimeout);
            }

            return dbInfo;
        }

        private static Dictionary<int, string> GetDBProductsInfo(SqlConnection conn, int timeout)
        {
            Dictionary<int, string> dbInfo = new Dictionary<int,string>();
            
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("select ProductID, ProductName from {0}", DBVERSION_TABLE_NAME);
                cmd.CommandTimeout = timeout;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object prodIdObj = reader.GetValue(0);
                        object prodNameObj = reader.GetValue(1);
                        try
                        {
                            int prodId = Convert.ToInt32(prodIdObj);
                            // A duplicate ProductID makes Add throw; the catch logs it as "not
                            // integer" and skips that row.
                            dbInfo.Add(prodId, prodNameObj.ToString());
                        }
                        catch (Exception ex)
                        {
                            // A null ProductID comes back as DBNull and is also logged and skipped
                            // here.
                            Trace.TraceError("Product Id in Database DBVersion table is not integer number: {0}. Ignored. {1}",
                                            prodIdObj.ToString(), ex.ToString());
                        }
                    }
                }
            }

            return dbInfo;
        }
        
        private static int GetDatabaseVersion(string server, string db, bool bIntegrated, string username, string password)
        {
            int version = 0;

            string connStr = ConnectionString(server, db, bIntegrated, username, password);
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                version = GetDatabaseVersion(conn, cachedTimeout.OperationTimeout);
            }

            return version;
        }

        private static int GetDatabaseVersion(SqlConnection conn, int timeout)
        {
            // An empty table gives -1, so IsSameStructure's check against the required version
            // fails for any positive requirement.
            int version = -1;

            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("select top 1 Version from {0} order by Version desc", DBVERSION_TABLE_NAME);
                cmd.CommandTimeout = timeout;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // A NULL Version makes Convert throw, and the exception goes to the
                        // caller.
                        version = Convert.ToInt32(reader.GetValue(0));
                    }
                }
            }

            return version;
        }

        ///<summary>
        /// Checks whether the database exists on the server
        /// </summary>
        /// <returns>Флаг - существует ли БД</returns>
        public static bool DatabaseExists(string server, string databaseName, bool bIntegrated, string username, string password)
        {
            bool bExist = false;

            // The database list lives in master, so this connects there rather than to the target
            // database.
            string connStr = ConnectionString(server, "master", bIntegrated, username, password);

            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();

                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select * from sysdatabases  where (name = @name)";
                    cmd.CommandTimeout = cachedTimeout.OperationTimeout;
                    cmd.Parameters.AddWithValue("@name", databaseName);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        bExist = reader.HasRows;
                    }
                }
            }

            return bExist;
        }

        /// <summary>
        /// Connects to the database and checks if the database exists, matches the current version and product type
        /// If these checks fail, updates the database version and reports about the result
        /// </summary>
        /// <param name="databaseVersion">DatabaseVersion to be compared to the version from the DBVersion table.
        /// If the DBVersion table is absent, it is assumed to be different.
        /// If there are no rows in the DBVersion table, the respective CR or FLM script is executed</param>
        /// <param name="scriptPath">The full path to the script to executed if the database needs to be updated</param>
        public static void CheckAndUpgradeDatabase(DatabaseConnectionInfo connectionInfo, int databaseVersion,
                                                ProductDatabaseInfo info, string scriptPath)
        {
            List<ProductDatabaseInfo> productsInfo = new List<ProductDatabaseInfo>(1);
            productsInfo.Add(info);
            CheckAndUpgradeDatabase(connectionInfo, databaseVersion, productsInfo, scriptPath);
        }

        /// <summary>
        /// Connects to the database and checks if the database exists, matches the current version and product type
        /// If these checks fail, updates the database version and reports about the result
        /// </summary>
        /// <param name="databaseVersion">DatabaseVersion to be compared to the version from the DBVersion table.
        /// If the DBVersion table is absent, it is assumed to be different.
        /// If there are no rows in the DBVersion table, the respective CR or FLM script is executed</param>
        /// <param name="scriptPath">The full path to the script to executed if the database needs to be updated</param>
        public static void CheckAndUpgradeDatabase(DatabaseConnectionInfo info, int databaseVersion,
                                                            IEnumerable<ProductDatabaseInfo> productsInfo, string scriptPath)
        {
            CheckAndUpgradeDatabase(info.ServerName, info.DatabaseName, info.WindowsAuthentication, info.UserName,
                                        info.Password, databaseVersion, productsInfo, scriptPath);
        }

        /// <summary>
        /// Connects to the database and checks if the database exists, matches the current version and product type
        /// If these checks fail, updates the database version and reports about the result
        /// </summary>
        /// <param name="databaseVersion">DatabaseVersion to be compared to the version from the DBVersion table.
        /// If the DBVersion table is absent, it is assumed to be different.
        /// If there are no rows in the DBVersion table, the respective CR or FLM script is executed</param>
        /// <param name="scriptPath">The full path to the script to executed if the database needs to be updated</param>
        public static void CheckAndUpgradeDatabase(string server, string databaseName, bool bIntegrated, string username,
                                                    string password, int databaseVersion, ProductDatabaseInfo info, string scriptPath)
        {
            List<ProductDatabaseInfo> productsInfo = new List<ProductDatabaseInfo>(1);
            productsInfo.Add(info);
            CheckAndUpgradeDatabase(server, databaseName, bIntegrated, username, password, databaseVersion, productsInfo, scriptPath);
        }

        /// <summary>
        /// Connects to the database and checks if the database exists, matches the current version and product type
        /// If these checks fail, updates the database version and reports about the result
        /// </summary>
        /// <param name="databaseVersion">DatabaseVersion to be compared to the version from the DBVersion table.
        /// If the DBVersion table is absent, it is assumed to be different.
        /// If there are no rows in the DBVersion table, the respective CR or FLM script is executed</param>
        /// <param name="scriptPath">The full path to the script to executed if the database needs to be updated</param>
        public static void CheckAndUpgradeDatabase(string server, string databaseName, bool bIntegrated, string username,
                                                    string password, int databaseVersion, IEnumerable<ProductDatabaseInfo> info, string scriptPath)
        {
            //sql connection settings
            string connStr = ConnectionString(server, databaseName, bIntegrated, username, password);
            bool bVersionOk = true;
            int connectionTimeout = cachedTimeout.OperationTimeout;
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                try
                {
                    List<int> productIdList = new List<int>();
                    foreach (ProductDatabaseInfo dbProd in info)
                        productIdList.Add(dbProd.ProductId);
                    
                    bVersionOk = TableExists(conn, connectionTimeout) &&
                        IsSameStructure(conn, databaseName, databaseVersion, productIdList, connectionTimeout);
                }
                catch (DatabaseNotExistsException) // if DB does not exists = its a problem to upgrade it
                {
                    // An incompatible product is not caught here, so it aborts the whole upgrade.
                    bVersionOk = false;
                }
                
                ///Если БД не совпадает с требуемым состоянием, то:
                ///
                ///получаем монопольно право выполнять операцию модификации БД + 
                ///обеспечиваем синхронизацию потоков 
                if (!bVersionOk)
                {
                    // The "Global\\" prefix makes the mutex shared by every session on the
                    // machine, so two processes never run the script on the same database at once.
                    string mutexName = "Global\\" + databaseName;
                    try
                    {
                        using (Mutex dbMutex = SynchronizationPrimitives.CreateMutex(mutexName))
                        {
                            // начало синхронизации
                            dbMutex.WaitOne();
                            try
                            {
                                UpgradeDatabase(conn, connectionTimeout, scriptPath);
                            }
                            finally
                            {
                                // конец синхронизации
                                dbMutex.ReleaseMutex();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Upgrade failures, including a missing script file, are logged and
                        // rethrown, so product rows are not written below.
                        Trace.TraceError(
                            string.Format("Exception in CheckAndUpgradeDatabase(). Database: {0}, Err: {1}, Err: {2}",
                                            databaseName, ex.Message, ex.StackTrace));
                        throw;
                    }
                }

                // Runs when no upgrade was needed or the upgrade succeeded, recording every given
                // product against this database.
                foreach (ProductDatabaseInfo product in info)
                {
                    DB_Utils.PopulateDBVersion(conn, product.ProductId, product.ProductName);
                }
            }
        }

        public static void UploadBranding(string server, string databaseName, bool bIntegrated, string username, string password,
                                        string LinkText, string LinkAction, byte[] ReportLogo)
        {
            // Clears every pooled connection in the process, not only those for this database.
            SqlConnection.ClearAllPools();

            string connStr = ConnectionString(server, databaseName, bIntegrated, username, password);
            int connectionTimeout = cachedTimeout.OperationTimeout;
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                UploadBranding(conn, connectionTimeout, LinkText, LinkAction, ReportLogo);
            }
        }

        private static void UploadBranding(SqlConnection conn, int connectionTimeout, string txt, string link, byte[] img)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            using (SqlCommand cmd = conn.CreateCommand()) //Procedure
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "EllaVan_SetReportLogo";
                cmd.Parameters.Add(new SqlParameter("@text", System.Data.SqlDbType.NVarChar));
                cmd.Parameters.Add(new SqlParameter("@url", System.Data.SqlDbType.NVarChar));
                cmd.Parameters.Add(new SqlParameter("@img", System.Data.SqlDbType.VarBinary));
                cmd.Parameters["@text"].Value = txt;
                cmd.Parameters["@url"].Value = link;
                // A null img or text is sent as SqlClient handles null values; these fields are
                // not converted to DBNull.
                cmd.Parameters["@img"].Value = img;

                cmd.CommandTimeout = connectionTimeout;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Executes the script file on the specified database
        /// </summary>
        /// <param name="scriptPath"></param>
        public static void UpgradeDatabase(string server, string databaseName, bool bIntegrated, string username, string password, string scriptPath)
        {
            //sql connection settings
            string connStr = ConnectionString(server, databaseName, bIntegrated, username, password);
            // The same machine-wide mutex name as in CheckAndUpgradeDatabase, so the two serialize
            // against each other.
            string mutexName = "Global\\" + databaseName;
            try
            {
                using (Mutex dbMutex = SynchronizationPrimitives.CreateMutex(mutexName))
                {
                    dbMutex.WaitOne();
                    try
                    {
                        using (SqlConnection conn = new SqlConnection(connStr))
                        {
                            conn.Open();
                            UpgradeDatabase(conn, cachedTimeout.OperationTimeout, scriptPath);
                        }
                    }
                    finally
                    {
                        // ReleaseMutex runs even if the script throws, so the handle is never
                        // closed while still owned.
                        dbMutex.ReleaseMutex();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(
                    string.Format("Exception in UpgradeDatabase(). Database: {0}, Err: {1}, Err: {2}",
                                    databaseName, ex.Message, ex.StackTrace));
                throw;
            }
        }

        /// <summary>
        /// The whole file runs as a single batch, so a script with GO separators fails here; any
        /// error propagates.
        /// </summary>
        private static void UpgradeDatabase(SqlConnection conn, int timeout, string scriptPath)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            using (SqlCommand cmd = conn.CreateCommand())
            {
                using (StreamReader sr = new StreamReader(File.OpenRead(scriptPath)))
                {
                    cmd.CommandText = sr.ReadToEnd();
                }
                cmd.CommandTimeout = timeout;
                cmd.ExecuteNonQuery();
            }
        }

        #region CleanUp
        /// <summary>
        /// Cleans up old data.
        /// </summary>
        /// <param name="storeRecDays">How long to store data in days</param>
        public static void DatabaseCleanUp(string server, string databaseName, bool bIntegrated, string username, string password,
                                            int storeRecDays)
        {
            DatabaseCleanUp(server, databaseName, bIntegrated, username, password, storeRecDays, null, null);
        }
        
        /// <summary>
        /// Cleans up old data.
        /// </summary>
        /// <param name="storeRecDays">How long to store data in days</param>
        public static void DatabaseCleanUp(string server, string databaseName, bool bIntegrated, string username, string password,
                                            int storeRecDays, string moName)
        {
            DatabaseCleanUp(server, databaseName, bIntegrated, username, password, storeRecDays, moName, null);
        }

        /// <summary>
        /// Cleans up old data.
        /// </summary>
        /// <param name="storeRecDays">How long to store data in days</param>
        public static void DatabaseCleanUp(string server, string databaseName, bool bIntegrated, string username, string password,
                                            int storeRecDays, int productCode)
        {
            DatabaseCleanUp(server, databaseName, bIntegrated, username, password, storeRecDays, null, productCode);
        }

        /// <summary>
        /// Cleans up old data.
        /// </summary>
        /// <param name="storeRecDays">How long to store data in days</param>
        public static void DatabaseCleanUp(string server, string databaseName, bool bIntegrated, string username, string password,
                                            int storeRecDays, string moName, int? productCode)
        {
            string connStr = ConnectionString(server, databaseName, bIntegrated, username, password);
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = "EllaVan_CleanUp";
                    cmd.Parameters.Add(new SqlParameter("@limitDate", System.Data.SqlDbType.DateTime));
                    // The cutoff is local now minus the days, converted to UTC; for example, 30
                    // days at 12:00 local on the 31st gives the 1st at 12:00 local, expressed in
                    // UTC.
                    cmd.Parameters["@limitDate"].Value = DateTime.Now.AddDays(-1 * storeRecDays).ToUniversalTime();
                    // Optional parameters are only added when they are supplied, so the
                    // procedure's own defaults apply otherwise.
                    if (moName != null)
                    {
                        cmd.Parameters.Add(new SqlParameter("@moName", System.Data.SqlDbType.NVarChar));
                        cmd.Parameters["@moName"].Value = moName;
                    }
                    if (productCode.HasValue)
                    {
                        cmd.Parameters.Add(new SqlParameter("@productCode", System.Data.SqlDbType.Int));
                        cmd.Parameters["@productCode"].Value = productCode;
                    }

                    cmd.CommandTimeout = cachedTimeout.OperationTimeout;
                    cmd.ExecuteNonQuery();
                }
            }
        }
        #endregion
    }
}
